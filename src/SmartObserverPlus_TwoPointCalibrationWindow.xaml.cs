/*
 * Lets the user enter two pairs of reported and converted values, previews the resulting line on a
 * small graph, and on confirm writes the matching multiplier and offset into the owning
 * add-measurement window. Each text change calls ShowGraph, which parses all four boxes, sorts the
 * axis labels and picks the rising or falling line canvas before PositionTextblocksOnCanvas places
 * the labels. The calibrate handler picks the multiplier and offset boxes, and the unit-conversion
 * checkbox, by the owner's instrument interface type. Both closing handlers leave the main window
 * blurred, clear the owner's blur and hand focus back to the owner.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    public partial class SmartObserverPlus_TwoPointCalibrationWindow : Window
    {
        /// <summary>
        /// Captured when the window is constructed; the closing handlers blur it again while the
        /// owner window regains focus.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Assigned only by the constructor that takes the owner window; the unit label, the
        /// calibration and both closing handlers read it.
        /// </summary>
        private SmartObserverPlus_AddMeasurementWindow Win;
        public SmartObserverPlus_TwoPointCalibrationWindow()
        {
            InitializeComponent();
        }

        public SmartObserverPlus_TwoPointCalibrationWindow(SmartObserverPlus_AddMeasurementWindow win)
        {
            InitializeComponent();

            // Setting Owner keeps this window above the add-measurement window it was opened from.
            this.Owner = win;
            Win = win;
            // Appends the owner's unit in brackets, e.g. a unit of mm gives " [mm]".
            textblock_unit.Text = " [" + Win.Unit + "]";
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // Sizes the window to fit the three input columns and the graph canvas side by side,
            // plus fixed margins; ActualWidth and ActualHeight are only measured once loading has
            // laid out the content.
            this.Width = 20d + stackpanel_points.ActualWidth + 10d + stackpanel_reported.ActualWidth + 10d + stackpanel_converted.ActualWidth + 10d + canvas_background.Width + 20d;
            this.Height = 20d + textblock_help.ActualHeight + textblock_help.Margin.Bottom + stackpanel_convert.ActualHeight + 20d + 20d + 20d;

            // Draws the graph for the initial text, since text changes before loading were
            // skipped.
            ShowGraph();
        }

        private void ShowGraph()
        {
            // Skipping until loaded keeps label positioning from using unmeasured zero widths;
            // OnLoad calls this again once layout is done.
            if (IsLoaded)
            {
                double reportedPoint1 = 0d;
                double reportedPoint2 = 0d;

                double convertedPoint1 = 0d;
                double convertedPoint2 = 0d;

                // If any of the four boxes fails to parse, the graph and labels keep their
                // previous state.
                if (App_RegexFloatMatch.IsFloat(textbox_p1Reported.Text, out reportedPoint1) && App_RegexFloatMatch.IsFloat(textbox_p2Reported.Text, out reportedPoint2) &&
                App_RegexFloatMatch.IsFloat(textbox_p1Converted.Text, out convertedPoint1) && App_RegexFloatMatch.IsFloat(textbox_p2Converted.Text, out convertedPoint2))
                {

                    // Axis labels always show the smaller value as min; the rising canvas shows
                    // when both pairs are ordered the same way and the falling one when they are
                    // opposite, e.g. reported 4 to 20 with converted 100 to 0 shows the falling
                    // line. Equal converted values take this branch.
                    if (convertedPoint2 >= convertedPoint1)
                    {
                        textblock_ymin.Text = convertedPoint1.ToString();
                        textblock_ymax.Text = convertedPoint2.ToString();

                        if (reportedPoint1 < reportedPoint2)
                        {
                            textblock_xmin.Text = reportedPoint1.ToString();
                            textblock_xmax.Text = reportedPoint2.ToString();
                            canvas_positive.Visibility = Visibility.Visible;
                            canvas_negative.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            textblock_xmin.Text = reportedPoint2.ToString();
                            textblock_xmax.Text = reportedPoint1.ToString();
                            canvas_negative.Visibility = Visibility.Visible;
                            canvas_positive.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        textblock_ymin.Text = convertedPoint2.ToString();
                        textblock_ymax.Text = convertedPoint1.ToString();
                        if (reportedPoint1 < reportedPoint2)
                        {
                            textblock_xmin.Text = reportedPoint1.ToString();
                            textblock_xmax.Text = reportedPoint2.ToString();
                            canvas_negative.Visibility = Visibility.Visible;
                            canvas_positive.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            textblock_xmin.Text = reportedPoint2.ToString();
                            textblock_xmax.Text = reportedPoint1.ToString();
                            canvas_positive.Visibility = Visibility.Visible;
                            canvas_negative.Visibility = Visibility.Hidden;
                        }
                    }
                    PositionTextblocksOnCanvas();
                }
            }
        }

        private void PositionTextblocksOnCanvas()
        {
            // The tick lines come from the XAML, so labels are placed by their coordinates rather
            // than by the entered numbers.
            double y1 = ymin_tick.Y1;
            double y2 = ymax_tick.Y1;

            double x1 = xmin_tick.X1;
            double x2 = xmax_tick.X1;

            // Vertical placement is offset by half the label's width, not its height; the x labels
            // below are centered horizontally on their ticks.
            Canvas.SetTop(textblock_ymin, y1 + (textblock_ymin.ActualWidth / 2));
            Canvas.SetTop(textblock_ymax, y2 + (textblock_ymax.ActualWidth / 2));

            Canvas.SetLeft(textblock_xmin, x1 - (textblock_xmin.ActualWidth / 2));
            Canvas.SetLeft(textblock_xmax, x2 - (textblock_xmax.ActualWidth / 2));

            // Axis titles sit midway between the two ticks, e.g. ticks at x 40 and 200 with a
            // 60-wide title give a left of 40 + 80 - 30 = 90.
            double ylabelY = y2 + ((y1 - y2) / 2) + (textblock_ylabel.ActualWidth / 2);
            double xlabelX = x1 + ((x2 - x1) / 2) - (textblock_xlabel.ActualWidth / 2);

            Canvas.SetTop(textblock_ylabel, ylabelY);
            Canvas.SetLeft(textblock_xlabel, xlabelX);
        }

        private void button_calibrate_Clicked(object sender, RoutedEventArgs e)
        {
            double reportedPoint1 = 0d;
            double reportedPoint2 = 0d;

            double convertedPoint1 = 0d;
            double convertedPoint2 = 0d;

            if (App_RegexFloatMatch.IsFloat(textbox_p1Reported.Text, out reportedPoint1) &&
                App_RegexFloatMatch.IsFloat(textbox_p2Reported.Text, out reportedPoint2) &&
                App_RegexFloatMatch.IsFloat(textbox_p1Converted.Text, out convertedPoint1) &&
                App_RegexFloatMatch.IsFloat(textbox_p2Converted.Text, out convertedPoint2))
            {

                // Line through the two (reported, converted) points: reported 4 and 20 mapped to 0
                // and 100 give multiplier -100 / -16 = 6.25 and offset 0 - 6.25 * 4 = -25, so 20 *
                // 6.25 - 25 = 100.
                double multiplier = (convertedPoint1 - convertedPoint2) / (reportedPoint1 - reportedPoint2);
                double offset = convertedPoint1 - (multiplier * reportedPoint1);

                var multiplierTextbox = GetTextBox("#multiplier", Win.Instrument);
                var offsetTextbox = GetTextBox("#offset", Win.Instrument);

                multiplierTextbox.Text = multiplier.ToString();
                // GetTextBox returns null for the digital input offset, so that interface gets
                // only the multiplier.
                if (offsetTextbox != null)
                {
                    offsetTextbox.Text = offset.ToString();
                }

                // Analog and digital inputs get null here and have no checkbox to tick.
                var unitConversionCheckbox = GetCheckBox(Win.Instrument);

                if (unitConversionCheckbox != null)
                {
                    unitConversionCheckbox.IsChecked = true;
                }

                // After closing, the main window is blurred and the owner loses its blur as focus
                // returns to it.
                Close();
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                Win.Effect = null;
                Win.Activate();
            }
            else
            {
                // On bad input the window stays open; it is blurred around the message call and
                // refocused afterwards.
                Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", "All values must be numbers!");
                Effect = null;
                this.Activate();
            }
        }

        private CheckBox GetCheckBox(SOPInstrument instrument)
        {
            // For an interface type not listed below, a fresh checkbox not shown anywhere is
            // returned, so ticking it leaves the owner unchanged.
            CheckBox box = new CheckBox();
            switch (instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    box = Win.checkbox_sdi12UnitConversion;
                    break;

                case InterfaceType.MODBUS:
                    box = Win.checkbox_modbusUnitConversion;
                    break;

                case InterfaceType.ANALOG_IN:
                    box = null;
                    break;

                case InterfaceType.DIGITAL_IN:
                    box = null;
                    break;
            }
            return box;
        }


        private TextBox GetTextBox(string identifier, SOPInstrument instrument)
        {
            // An identifier other than the two below, or an unlisted interface type, yields a
            // fresh TextBox not shown anywhere; the digital input offset yields null.
            TextBox box = new TextBox();
            switch (instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    if (identifier == "#multiplier")
                    {
                        box = Win.textbox_sdi12Multiplier;
                    }
                    else if (identifier == "#offset")
                    {
                        box = Win.textbox_sdi12Offset;
                    }
                    break;

                case InterfaceType.MODBUS:
                    if (identifier == "#multiplier")
                    {
                        box = Win.textbox_modbusMultiplier;
                    }
                    else if (identifier == "#offset")
                    {
                        box = Win.textbox_modbusOffset;
                    }
                    break;

                case InterfaceType.ANALOG_IN:
                    if (identifier == "#multiplier")
                    {
                        box = Win.textbox_analogInMultiplier;
                    }
                    else if (identifier == "#offset")
                    {
                        box = Win.textbox_analogInOffset;
                    }
                    break;

                case InterfaceType.DIGITAL_IN:
                    if (identifier == "#multiplier")
                    {
                        box = Win.textbox_digitalInMultiplier;
                    }
                    else if (identifier == "#offset")
                    {
                        box = null;
                    }
                    break;
            }
            return box;
        }

        /// <summary>
        /// Redraws on every text change; before loading ShowGraph ignores the call.
        /// </summary>
        private void textChanged(object sender, TextChangedEventArgs e)
        {
            ShowGraph();
        }

        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            Win.Effect = null;
            Win.Activate();
        }
    }
}
