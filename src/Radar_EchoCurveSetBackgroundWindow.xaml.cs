using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// FUNCTION: Window used on radar sensor. Used to enter background value distance.
    /// NOTE: Linked with Radar_EchoCurveSetBackgroundWindow.xaml Interaction logic.
    /// </summary>
    public partial class Radar_EchoCurveSetBackgroundWindow : Window
    {
        /// <summary>
        /// Cast once at construction. This assumes the application's main window is an
        /// App_MainWindow.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

        #region Initialization and TextBox validation
        /// <summary>
        /// default function (window initialization).
        /// </summary>
        public Radar_EchoCurveSetBackgroundWindow(App_SerialInterface serialInterface, int modbusID, string unit)
        {
            this.InitializeComponent();
            // Owner must be set after InitializeComponent and before the window is shown. It also
            // makes WindowStartupLocation="CenterOwner" centre the dialog on the main window.
            this.Owner = App.Current.MainWindow;//forces window to stay on top of main window -> don't click on main window when app starting
            this.textblock_unit.Text = unit;
            Interface = serialInterface;
            ModbusID = modbusID;
        }
        #endregion

        private App_SerialInterface Interface;
        private int ModbusID;

        #region Window buttons

        /// <summary>
        /// CONTROLS: Button "Cancel"
        /// RESULT: closes this window and focuses the main window.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Activate(); //window focus
            mw.Effect = null;
            mw.Activate(); //window focus
        }

        /// <summary>
        /// CONTROLS: Button "Save Background"
        /// RESULT: sends save background commands to connected sensor trough serial interface with provided value as argument.
        /// </summary>
        private void button_set_Clicked(object sender, RoutedEventArgs e)
        {
            //check textbox inputs
            double dOut;
            // dOut is only meaningful when IsFloat returns true. On failure the dialog stays open
            // so the user can correct the text.
            if (!App_RegexFloatMatch.IsFloat(textbox_distance.Text, out dOut)) //check the textbox input
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format"), App_MessageBoxWindow.MessageBoxButton.OK);
                this.Effect = null;
                mw.Activate(); //window focus
                return;
            }

            //check the interface connection type
            if (Interface.Connection == App_SerialInterface.ConnectionType.Port)
            {
                // Stale bytes left in the input buffer would otherwise be read as the reply to the
                // command written next.
                Interface.SerialPort.DiscardInBuffer(); //clears serialport buffer so no garbage stays

                //send save background command to backup background file
                Interface.SerialPort.Write("#save_background=" + dOut.ToString(CultureInfo.DefaultThreadCurrentCulture) + "\r\n");
            }
            else
            {
                // Convert.ToInt32 rounds to the nearest even integer, so 2.5 becomes 2 and 3.5
                // becomes 4. A distance that is negative or above 65535 is refused as a wrong
                // input; Convert.ToByte throws OverflowException for IDs outside 0–255.
                int iDistance;
                ushort usDistance;
                try
                {
                    iDistance = Convert.ToInt32(dOut);
                    usDistance = Convert.ToUInt16(iDistance);
                }
                catch (OverflowException)
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format"), App_MessageBoxWindow.MessageBoxButton.OK);
                    this.Effect = null;
                    mw.Activate(); //window focus
                    return;
                }
                Interface.SendModbusWriteRequest(Convert.ToByte(ModbusID), 0x0038 /*56*/, usDistance); //writes new background distance
            }

            this.Close();

            //apply effect and show messagebox
            mw.Effect = new BlurEffect();
            // The confirmation is shown after the command is sent, without waiting for any reply
            // from the sensor.
            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_background_set"), App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;

            //on main window
            mw.Activate();
        }
        #endregion
    }
}
