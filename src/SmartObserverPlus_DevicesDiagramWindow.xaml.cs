/*
 * Draws a diagram of instruments and the buses they connect to. The constructor blurs the main
 * window, makes it the owner, and adds one canvas per instrument, built from a template and
 * stacked 65 units apart. For each canvas, AddInstrumentToCanvas fills in the name and description
 * and passes the template's connector lines and dots to the four Draw methods. Those methods move
 * the connectors to the X position of the chosen power line or data port and turn that bus line
 * white. The diagram canvas and all its bus lines are lengthened whenever a new instrument would
 * fall below the current bottom, and the blur is removed when the window closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace TalveVio
{
    public partial class SmartObserverPlus_DevicesDiagramWindow : Window
    {
        /// <summary>
        /// Holds the application's main window cast to App_MainWindow; it becomes this window's
        /// owner and carries the blur while this window is open.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        /// <summary>
        /// Holds the caller's list object as passed; its order decides the vertical order of
        /// instruments, and it is only read in the constructor.
        /// </summary>
        List<SOPInstrument> Instruments;

        /// <summary>
        /// Fixed X coordinate lookup read by the Draw methods. Each bus has a _line value, used as
        /// X2 of an instrument's connector line, and an _ellipse value, used as Canvas.Left of its
        /// junction dot. The ellipse value sits a few units left of the line value, and the
        /// negative power values lie left of the instrument canvas origin.
        /// </summary>
        double pwr1_line = -163;
        double pwr1_ellipse = -168;
        double pwr2_line = -120;
        double pwr2_ellipse = -124.5;
        double pwr3_line = -77;
        double pwr3_ellipse = -82;
        double modbusA_line = 387;
        double modbusA_ellipse = 382.5;
        double modbusB_line = 413;
        double modbusB_ellipse = 408.5;
        double modbusC_line = 439;
        double modbusC_ellipse = 434.5;
        double modbus1_line = 465;
        double modbus1_ellipse = 460.5;
        double modbus2_line = 491;
        double modbus2_ellipse = 486.5;
        double sdi121_line = 542;
        double sdi121_ellipse = 536.5;
        double sdi122_line = 561;
        double sdi122_ellipse = 556.5;
        double digitalIn1_line = 614;
        double digitalIn1_ellipse = 609;
        double digitalIn2_line = 636;
        double digitalIn2_ellipse = 631.5;
        double digitalIn3_line = 660;
        double digitalIn3_ellipse = 655.5;
        double digitalIn4_line = 683;
        double digitalIn4_ellipse = 678;
        double analogIn1_line = 740;
        double analogIn1_ellipse = 735;
        double analogIn2_line = 762;
        double analogIn2_ellipse = 757;
        double analogIn3_line = 786;
        double analogIn3_ellipse = 781;
        double analogIn4_line = 808;
        double analogIn4_ellipse = 804;
        double rs2321_line = 866;
        double rs2321_ellipse = 859;
        double rs2322_line = 885;
        double rs2322_ellipse = 879;


        /// <summary>
        /// Builds only the XAML layout: no owner, blur or instruments are set, so the diagram shows
        /// the bus lines alone and no blur needs clearing on close.
        /// </summary>
        public SmartObserverPlus_DevicesDiagramWindow()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Sets the owner before the window is shown so that WindowStartupLocation="CenterOwner"
        /// has a window to center on. The blur stays on the main window until this window closes.
        /// Instruments are stacked top to bottom in list order, so an empty list draws
        /// only the bus lines.
        /// </summary>
        public SmartObserverPlus_DevicesDiagramWindow(List<SOPInstrument> instruments)
        {
            InitializeComponent();

            this.Owner = mw;
            mw.Effect = new BlurEffect();
            // Clearing the blur here covers every way of closing, including the title bar, not
            // only the close button.
            this.Closed += (s, e) => { mw.Effect = null; mw.Activate(); };

            Instruments = instruments;

            for (int i = 0; i < Instruments.Count; i++)
            {
                AddInstrumentToCanvas(i, Instruments[i]);
            }
        }

        /// <summary>
        /// LoadContent creates a fresh element tree on each call, so every instrument gets its own
        /// canvas and named elements. Only direct children of the template's root canvas are
        /// examined; each must be a FrameworkElement or the cast throws. Types are matched exactly
        /// with GetType, so a subclass of TextBlock, Line or Ellipse is skipped. Children whose
        /// name matches none of the expected names keep their template state.
        /// </summary>
        private void AddInstrumentToCanvas(int index, SOPInstrument instrument)
        {
            var datatemplate = (DataTemplate)this.Resources["datatemplate_canvas_instrument"];
            var new_canvas = (Canvas)datatemplate.LoadContent();

            for (int i = 0; i < new_canvas.Children.Count; i++)
            {
                FrameworkElement ui_element = (FrameworkElement)new_canvas.Children[i];

                //Instrument name and description
                if (ui_element.GetType() == typeof(TextBlock))
                {
                    TextBlock tb = (TextBlock)ui_element;
                    
                    if(tb.Name == "textblock_instrumentName")
                    {
                        tb.Text = instrument.Type;
                    }
                    else if(tb.Name == "textblock_instrumentDesc")
                    {
                        tb.Text = instrument.Description;
                    }
                }

                //Draw instrument lines/ellipses
                else if (ui_element.GetType() == typeof(Line))
                {
                    Line line = (Line)ui_element;

                    // The power connector and the data connector are handled independently, so an
                    // instrument can be drawn with one, both or neither moved.
                    if (line.Name == "line_instrument_pwr")
                    {
                        DrawPwrLine(instrument.PowerLine, line);
                    }
                    else if (line.Name == "line_instrument_data")
                    {
                        DrawDataLine(instrument.InstrumentInterface, line);
                    }
                }

                else if (ui_element.GetType() == typeof(Ellipse))
                {
                    Ellipse ellipse = (Ellipse)ui_element;

                    if (ellipse.Name == "ellipse_instrument_pwr")
                    {
                        DrawPwrEllipse(instrument.PowerLine, ellipse);
                    }
                    else if (ellipse.Name == "ellipse_instrument_data")
                    {
                        DrawDataEllipse(instrument.InstrumentInterface, ellipse);
                    }
                }
            }

            // The canvas is added before its Top is set; its height is read below to decide
            // whether the diagram must grow.
            canvas_diagram.Children.Add(new_canvas);

            // Rows start 50 units from the top and are 65 apart: index 0 sits at 50, index 1 at
            // 115, index 3 at 245.
            double y_pos = index * 65 + 50;

            Canvas.SetTop(new_canvas, y_pos);

            if (y_pos + new_canvas.Height > canvas_diagram.Height)
            {
                canvas_diagram.Height = y_pos + new_canvas.Height + 50;

                // All twenty bus lines are lengthened together, including unused ones, so they
                // stay the same length.
                line_pwr1.Y2 = y_pos + new_canvas.Height + 30;
                line_pwr2.Y2 = y_pos + new_canvas.Height + 30;
                line_pwr3.Y2 = y_pos + new_canvas.Height + 30;
                line_modbusA.Y2 = y_pos + new_canvas.Height + 30;
                line_modbusB.Y2 = y_pos + new_canvas.Height + 30;
                line_modbusC.Y2 = y_pos + new_canvas.Height + 30;
                line_modbus1.Y2 = y_pos + new_canvas.Height + 30;
                line_modbus2.Y2 = y_pos + new_canvas.Height + 30;
                line_sdi121.Y2 = y_pos + new_canvas.Height + 30;
                line_sdi122.Y2 = y_pos + new_canvas.Height + 30;
                line_digitalIn1.Y2 = y_pos + new_canvas.Height + 30;
                line_digitalIn2.Y2 = y_pos + new_canvas.Height + 30;
                line_digitalIn3.Y2 = y_pos + new_canvas.Height + 30;
                line_digitalIn4.Y2 = y_pos + new_canvas.Height + 30;
                line_analogIn1.Y2 = y_pos + new_canvas.Height + 30;
                line_analogIn2.Y2 = y_pos + new_canvas.Height + 30;
                line_analogIn3.Y2 = y_pos + new_canvas.Height + 30;
                line_analogIn4.Y2 = y_pos + new_canvas.Height + 30;
                line_rs2321.Y2 = y_pos + new_canvas.Height + 30;
                line_rs2322.Y2 = y_pos + new_canvas.Height + 30;
            }
        }


        /// <summary>
        /// POWER_LINE_NONE hides the connector; the other three values show it, set its end to that
        /// power line's X and turn the shared power bus white. The white stroke stays for the life
        /// of the window, so a bus is white if any instrument uses it. Values outside these four
        /// leave the connector as the template drew it.
        /// </summary>
        private void DrawPwrLine(PowerLine powerLine, Line line)
        {
            switch(powerLine)
            {
                case PowerLine.POWER_LINE_NONE:
                    line.Visibility = Visibility.Hidden;
                    break;

                case PowerLine.POWER_LINE_1:
                    line.Visibility = Visibility.Visible;
                    line.X2 = pwr1_line;
                    line_pwr1.Stroke = System.Windows.Media.Brushes.White;
                    break;

                case PowerLine.POWER_LINE_2:
                    line.Visibility = Visibility.Visible;
                    line.X2 = pwr2_line;
                    line_pwr2.Stroke = System.Windows.Media.Brushes.White;
                    break;

                case PowerLine.POWER_LINE_3:
                    line.Visibility = Visibility.Visible;
                    line.X2 = pwr3_line;
                    line_pwr3.Stroke = System.Windows.Media.Brushes.White;
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Mirrors DrawPwrLine for the junction dot, positioning it with Canvas.Left instead of X2,
        /// and leaves the bus stroke alone because DrawPwrLine has already set it.
        /// </summary>
        private void DrawPwrEllipse(PowerLine powerLine, Ellipse ellipse)
        {
            switch (powerLine)
            {
                case PowerLine.POWER_LINE_NONE:
                    ellipse.Visibility = Visibility.Hidden;
                    break;

                case PowerLine.POWER_LINE_1:
                    ellipse.Visibility = Visibility.Visible;
                    Canvas.SetLeft(ellipse, pwr1_ellipse);
                    break;

                case PowerLine.POWER_LINE_2:
                    ellipse.Visibility = Visibility.Visible;
                    Canvas.SetLeft(ellipse, pwr2_ellipse);
                    break;

                case PowerLine.POWER_LINE_3:
                    ellipse.Visibility = Visibility.Visible;
                    Canvas.SetLeft(ellipse, pwr3_ellipse);
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// Chooses the port by interface type, then casts Config to the matching config class.
        /// Config must be of that class for the given Type, or the cast throws
        /// InvalidCastException. The matched port sets the connector end X and whitens that bus. An
        /// unmatched type or port leaves the template position, and visibility is never changed
        /// here.
        /// </summary>
        private void DrawDataLine(Interface instrumentInterface, Line line)
        {
            switch (instrumentInterface.Type)
            {
                case InterfaceType.MODBUS:
                    // Modbus has five targets: three dedicated ports and two Modbus-over-RS232
                    // ports. Each target has its own bus line, separate from the plain RS232
                    // buses.
                    switch (((ConfigModbus)instrumentInterface.Config).Port)
                    {
                        case PortModbus.PORT_MODBUS_1:
                            line.X2 = modbusA_line;
                            line_modbusA.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortModbus.PORT_MODBUS_2:
                            line.X2 = modbusB_line;
                            line_modbusB.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortModbus.PORT_MODBUS_3:
                            line.X2 = modbusC_line;
                            line_modbusC.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortModbus.PORT_MODBUS_RS232_1:
                            line.X2 = modbus1_line;
                            line_modbus1.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortModbus.PORT_MODBUS_RS232_2:
                            line.X2 = modbus2_line;
                            line_modbus2.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.SDI_12:
                    // Only ports 1 and 2 are matched; any other SDI-12 port value falls through
                    // the inner switch unchanged.
                    switch (((ConfigSdi12)instrumentInterface.Config).Port)
                    {
                        case PortSdi12.PORT_SDI_12_1:
                            line.X2 = sdi121_line;
                            line_sdi121.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortSdi12.PORT_SDI_12_2:
                            line.X2 = sdi122_line;
                            line_sdi122.Stroke = System.Windows.Media.Brushes.White;
                            break;
                    }
                    break;

                case InterfaceType.ANALOG_IN:
                    switch (((ConfigAnalogIn)instrumentInterface.Config).Port)
                    {
                        case PortAnalog.PORT_ANALOG_1:
                            line.X2 = analogIn1_line;
                            line_analogIn1.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortAnalog.PORT_ANALOG_2:
                            line.X2 = analogIn2_line;
                            line_analogIn2.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortAnalog.PORT_ANALOG_3:
                            line.X2 = analogIn3_line;
                            line_analogIn3.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortAnalog.PORT_ANALOG_4:
                            line.X2 = analogIn4_line;
                            line_analogIn4.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.DIGITAL_IN:
                    switch (((ConfigDigitalIn)instrumentInterface.Config).Port)
                    {
                        case PortDigital.PORT_DIGITAL_1:
                            line.X2 = digitalIn1_line;
                            line_digitalIn1.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortDigital.PORT_DIGITAL_2:
                            line.X2 = digitalIn2_line;
                            line_digitalIn2.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortDigital.PORT_DIGITAL_3:
                            line.X2 = digitalIn3_line;
                            line_digitalIn3.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortDigital.PORT_DIGITAL_4:
                            line.X2 = digitalIn4_line;
                            line_digitalIn4.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.RS_232:
                    // As with SDI-12, only two ports are matched; other values leave the connector
                    // unchanged.
                    switch (((ConfigRS232)instrumentInterface.Config).Port)
                    {
                        case PortRS232.PORT_RS232_1:
                            line.X2 = rs2321_line;
                            line_rs2321.Stroke = System.Windows.Media.Brushes.White;
                            break;

                        case PortRS232.PORT_RS232_2:
                            line.X2 = rs2322_line;
                            line_rs2322.Stroke = System.Windows.Media.Brushes.White;
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        
        /// <summary>
        /// Same type and port dispatch and cast rules as DrawDataLine, but it only sets the dot's
        /// Canvas.Left and touches no bus stroke. The two methods must stay in step, or a dot will
        /// not sit at the end of its line.
        /// </summary>
        private void DrawDataEllipse(Interface instrumentInterface, Ellipse ellipse)
        {
            switch (instrumentInterface.Type)
            {
                case InterfaceType.MODBUS:
                    switch (((ConfigModbus)instrumentInterface.Config).Port)
                    {
                        case PortModbus.PORT_MODBUS_1:
                            Canvas.SetLeft(ellipse, modbusA_ellipse);
                            break;

                        case PortModbus.PORT_MODBUS_2:
                            Canvas.SetLeft(ellipse, modbusB_ellipse);
                            break;

                        case PortModbus.PORT_MODBUS_3:
                            Canvas.SetLeft(ellipse, modbusC_ellipse);
                            break;

                        case PortModbus.PORT_MODBUS_RS232_1:
                            Canvas.SetLeft(ellipse, modbus1_ellipse);
                            break;

                        case PortModbus.PORT_MODBUS_RS232_2:
                            Canvas.SetLeft(ellipse, modbus2_ellipse);
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.SDI_12:
                    switch (((ConfigSdi12)instrumentInterface.Config).Port)
                    {
                        case PortSdi12.PORT_SDI_12_1:
                            Canvas.SetLeft(ellipse, sdi121_ellipse);
                            break;

                        case PortSdi12.PORT_SDI_12_2:
                            Canvas.SetLeft(ellipse, sdi122_ellipse);
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.ANALOG_IN:
                    switch (((ConfigAnalogIn)instrumentInterface.Config).Port)
                    {
                        case PortAnalog.PORT_ANALOG_1:
                            Canvas.SetLeft(ellipse, analogIn1_ellipse);
                            break;

                        case PortAnalog.PORT_ANALOG_2:
                            Canvas.SetLeft(ellipse, analogIn2_ellipse);
                            break;

                        case PortAnalog.PORT_ANALOG_3:
                            Canvas.SetLeft(ellipse, analogIn3_ellipse);
                            break;

                        case PortAnalog.PORT_ANALOG_4:
                            Canvas.SetLeft(ellipse, analogIn4_ellipse);
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.DIGITAL_IN:
                    switch (((ConfigDigitalIn)instrumentInterface.Config).Port)
                    {
                        case PortDigital.PORT_DIGITAL_1:
                            Canvas.SetLeft(ellipse, digitalIn1_ellipse);
                            break;

                        case PortDigital.PORT_DIGITAL_2:
                            Canvas.SetLeft(ellipse, digitalIn2_ellipse);
                            break;

                        case PortDigital.PORT_DIGITAL_3:
                            Canvas.SetLeft(ellipse, digitalIn3_ellipse);
                            break;

                        case PortDigital.PORT_DIGITAL_4:
                            Canvas.SetLeft(ellipse, digitalIn4_ellipse);
                            break;

                        default:
                            break;
                    }
                    break;

                case InterfaceType.RS_232:
                    switch (((ConfigRS232)instrumentInterface.Config).Port)
                    {
                        case PortRS232.PORT_RS232_1:
                            Canvas.SetLeft(ellipse, rs2321_ellipse);
                            break;

                        case PortRS232.PORT_RS232_2:
                            Canvas.SetLeft(ellipse, rs2322_ellipse);
                            break;
                    }
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// The blur is cleared and the main window reactivated here and also whenever the
        /// window closes by any other way.
        /// </summary>
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // Close raises Closed, so the constructor's handler has already cleared the blur and
            // activated the main window before the next two lines run.
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
