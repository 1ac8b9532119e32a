/*
 * Maps a metric's display name to a file-name stem and builds canvas and help resource names from
 * it. It also handles a totalizer-reset button that sends a reset command to the selected device.
 * Serial text is used for RS-232 connections and a Modbus register write otherwise. The connection
 * type is read from the selected device's ConnectedDevicesPage in the main window.
 */
using System;
using System.Windows.Controls;

namespace TalveVio
{
    public partial class DataIconPage : Page
    {
        private SerialInterface SerialInterface;
        private readonly MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;

        public DataIconPage(SerialInterface serialInterface)
        {
            InitializeComponent();
            SerialInterface = serialInterface;
        }

        /// <summary>
        /// For example, "Average velocity" gives "AverageVelocity_canvas".
        /// </summary>
        public string GetCanvasName(string name)
        {
            return this.GetFileName(name) + "_canvas";
        }

        /// <summary>
        /// Uses the same stem as GetCanvasName, so a metric's canvas and help names always share a
        /// prefix.
        /// </summary>
        public string GetHelpName(string name)
        {
            return this.GetFileName(name) + "_help";
        }

        /// <summary>
        /// Matching is exact and case-sensitive. An unlisted name falls through to "", so callers
        /// get "_canvas" or "_help" with no stem. Several display names share one stem: both SNR
        /// velocity names map to the same CurrentSNR or AverageSNR stems, and "SNR" and "Level SNR"
        /// both map to "SNR".
        /// </summary>
        private string GetFileName(string name)
        {
            string result = "";
            switch (name)
            {
                case "Current velocity":
                    result = "CurrentVelocity";
                    break;
                case "Average velocity":
                    result = "AverageVelocity";
                    break;
                case "Tilt angle":
                    result = "Angle";
                    break;
                case "X tilt angle":
                    result = "XAngle";
                    break;
                case "Y tilt angle":
                    result = "YAngle";
                    break;
                case "Flow direction":
                    result = "Direction";
                    break;
                case "Signal level":
                    result = "SignalLevel";
                    break;
                case "PGA gain":
                    result = "PGAGain";
                    break;
                case "Current SNR":
                    result = "CurrentSNR";
                    break;
                case "Current velocity SNR":
                    result = "CurrentSNR";
                    break;
                case "Average SNR":
                    result = "AverageSNR";
                    break;
                case "Average velocity SNR":
                    result = "AverageSNR";
                    break;
                case "QoS - signal":
                    result = "QoSSignal";
                    break;
                case "QoS - angle, vibrations":
                    result = "QoSAngleVibrations";
                    break;
                case "Current distance":
                    result = "CurrentDistance";
                    break;
                case "Average distance":
                    result = "AverageDistance";
                    break;
                case "Device temperature":
                    result = "DeviceTemperature";
                    break;
                case "Current level":
                    result = "CurrentLevel";
                    break;
                case "Average level":
                    result = "AverageLevel";
                    break;
                case "SNR":
                    result = "SNR";
                    break;
                case "Level SNR":
                    result = "SNR";
                    break;
                case "Standard deviation":
                    result = "StandardDeviation";
                    break;
                case "Discharge":
                    result = "Discharge";
                    break;
                case "Significant wave height":
                    result = "WaveHeight";
                    break;
                case "Zero up-crossing period":
                    result = "CrossingPeriod";
                    break;
                case "Total volume":
                    result = "TotalVolume";
                    break;
                case "Cross-section area":
                    result = "Area";
                    break;
            }
            return result;
        }

        private void button_totalizerReset_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Uses SelectedDeviceIndex to pick the device's frame, so that index must point at an
            // existing child of stackpanel_ConnectedDevices, or the lookup throws.
            ConnectedDevicesPage connectedDevicesPage = (ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content;
            // The transport is chosen by the text shown on the device page; any text without
            // "RS-232" takes the Modbus path.
            if (connectedDevicesPage.textblock_connection.Text.Contains("RS-232"))
            {
                // Text command terminated with CR LF for the serial protocol.
                SerialInterface.SerialPort.Write("#totalizer_reset\r\n");
            }
            else
            {
                // Writes the value 1 to register 68 at the device's Modbus address, cast to a byte
                // as the function expects.
                SerialInterface.ModbusWriteFunction((byte)SerialInterface.ModbusID, 68, 1);
            }
        }
    }
}
