/*
 * Maps device data identifiers to icon resource names and sends a totalizer reset through the
 * serial interface passed to the constructor. GetCanvasName and GetHelpName both build on
 * GetFileName and add a fixed suffix, so a canvas and its help entry always share the same base
 * name. The snow flag only changes the result for distance, level and standard deviation
 * identifiers, where it picks a "Snow" variant. The reset button handler picks a plain text
 * command or a Modbus write depending on the connection type at the moment of the click.
 */
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace TalveVio
{
    public partial class App_DataIconPage : Page
    {
        /// <summary>
        /// Set once in the constructor; the reset handler reads its Connection on every click, so a
        /// connection type changed later is honoured without rebuilding the page.
        /// </summary>
        private App_SerialInterface SerialInterface;

        /// <summary>
        /// The interface is stored after InitializeComponent, so the handlers can use it once the
        /// page is shown.
        /// </summary>
        public App_DataIconPage(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            SerialInterface = serialInterface;
        }

        /// <summary>
        /// Example: ("# tilt_angle", false) gives "Angle" plus the suffix, so "Angle_canvas".
        /// </summary>
        public string GetCanvasName(string identifier,bool snow)
        {
            return GetFileName(identifier,snow) + "_canvas";
        }

        /// <summary>
        /// Example: ("# current_level", true) gives "CurrentLevelSnow", so "CurrentLevelSnow_help".
        /// </summary>
        public string GetHelpName(string identifier, bool snow)
        {
            return GetFileName(identifier,snow) + "_help";
        }

        /// <summary>
        /// Matching is exact and case-sensitive, including the leading "# ". An identifier with no
        /// case leaves the name empty, so the public callers then return just "_canvas" or "_help".
        /// The _int_part and _dec_part forms of a value map to the same base name as the whole
        /// value, so all three share one icon.
        /// </summary>
        private string GetFileName(string identifier, bool snow)
        {
            string iconName = "";
            switch (identifier)
            {
                // The flow-rate identifiers ignore the snow flag.
                case "# current_velocity": //flow rate
                    iconName = "CurrentVelocity";
                    break;
                case "# current_velocity_int_part":
                    iconName = "CurrentVelocity";
                    break;
                case "# current_velocity_dec_part":
                    iconName = "CurrentVelocity";
                    break;
                case "# average_velocity":
                    iconName = "AverageVelocity";
                    break;
                case "# average_velocity_int_part":
                    iconName = "AverageVelocity";
                    break;
                case "# average_velocity_dec_part":
                    iconName = "AverageVelocity";
                    break;
                case "# tilt_angle":
                    iconName = "Angle";
                    break;
                case "# x_tilt_angle":
                    iconName = "XAngle";
                    break;
                case "# y_tilt_angle":
                    iconName = "YAngle";
                    break;
                case "# flow_direction":
                    iconName = "Direction";
                    break;
                case "# signal_level":
                    iconName = "SignalLevel";
                    break;
                case "# pga_gain":
                    iconName = "PGAGain";
                    break;
                case "# current_snr":
                    iconName = "CurrentSNR";
                    break;
                case "# current_velocity_snr":
                    iconName = "CurrentSNR";
                    break;
                case "# average_snr":
                    iconName = "AverageSNR";
                    break;
                case "# average_velocity_snr":
                    iconName = "AverageSNR";
                    break;
                case "# qos_signal":
                    iconName = "QoSSignal";
                    break;
                case "# qos_angle":
                    iconName = "QoSAngleVibrations";
                    break;
                // From here on, distance, level and std_dev identifiers use the snow flag to
                // choose between two names. Identifiers such as device_temp, snr and discharge in
                // between do not.
                case "# current_distance": //level
                    if (snow) iconName = "CurrentDistanceSnow";
                    else iconName = "CurrentDistance";
                    break;
                case "# current_distance_int_part":
                    if (snow) iconName = "CurrentDistanceSnow";
                    else iconName = "CurrentDistance";
                    break;
                case "# current_distance_dec_part":
                    if (snow) iconName = "CurrentDistanceSnow";
                    else iconName = "CurrentDistance";
                    break;
                case "# average_distance":
                    if (snow) iconName = "AverageDistanceSnow";
                    else iconName = "AverageDistance";
                    break;
                case "# average_distance_int_part":
                    if (snow) iconName = "AverageDistanceSnow";
                    else iconName = "AverageDistance";
                    break;
                case "# average_distance_dec_part":
                    if (snow) iconName = "AverageDistanceSnow";
                    else iconName = "AverageDistance";
                    break;
                case "# device_temp":
                    iconName = "DeviceTemperature";
                    break;
                case "# current_level":
                    if (snow) iconName = "CurrentLevelSnow";
                    else iconName = "CurrentLevel";
                    break;
                case "# current_level_int_part":
                    if (snow) iconName = "CurrentLevelSnow";
                    else iconName = "CurrentLevel";
                    break;
                case "# current_level_dec_part":
                    if (snow) iconName = "CurrentLevelSnow";
                    else iconName = "CurrentLevel";
                    break;
                case "# average_level":
                    if (snow) iconName = "AverageLevelSnow";
                    else iconName = "AverageLevel";
                    break;
                case "# average_level_int_part":
                    if (snow) iconName = "AverageLevelSnow";
                    else iconName = "AverageLevel";
                    break;
                case "# average_level_dec_part":
                    if (snow) iconName = "AverageLevelSnow";
                    else iconName = "AverageLevel";
                    break;
                case "# snr":
                    iconName = "SNR";
                    break;
                case "# level_snr":
                    iconName = "SNR";
                    break;
                // This is the only case without the "# " prefix, so the prefixed form "#
                // SNR_error" falls through to an empty name.
                case "SNR_error":
                    iconName = "SNR_error";
                    break;
                case "# std_dev":
                    if (snow) iconName = "StandardDeviationSnow";
                    else iconName = "StandardDeviation";
                    break;
                case "# discharge": //discharge
                    iconName = "Discharge";
                    break;
                case "# discharge_int_part":
                    iconName = "Discharge";
                    break;
                case "# discharge_dec_part":
                    iconName = "Discharge";
                    break;
                case "# significant_wave_height":
                    iconName = "WaveHeight";
                    break;
                case "# zero_up_crossing_period":
                    iconName = "CrossingPeriod";
                    break;
                case "# total_volume":
                    iconName = "TotalVolume";
                    break;
                // The numbered totalizer identifiers 1 to 4 share the one "TotalVolume" name with
                // the unnumbered one.
                case "# total_volume1":
                    iconName = "TotalVolume";
                    break;
                case "# total_volume2":
                    iconName = "TotalVolume";
                    break;
                case "# total_volume3":
                    iconName = "TotalVolume";
                    break;
                case "# total_volume4":
                    iconName = "TotalVolume";
                    break;
                case "# cross_section_area":
                    iconName = "Area";
                    break;
                case "# cross_section_area_int_part":
                    iconName = "Area";
                    break;
                case "# cross_section_area_dec_part":
                    iconName = "Area";
                    break;
            }
            // Returns an empty string when no case matched, never null.
            return iconName;
        }

        /// <summary>
        /// Field initializers run before the constructor body. If the application's main window is
        /// not an App_MainWindow when the page is created, this cast throws InvalidCastException
        /// and construction fails.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        private void button_totalizerReset_Clicked(object sender, RoutedEventArgs e)
        {
            // A text (RS-232) connection gets the text command; any other takes the Modbus path.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                // The command ends in carriage return and line feed; the text is written to the
                // port exactly as given.
                SerialInterface.SerialPort.Write("#totalizer_reset\r\n");
            }
            else
            {
                // The Modbus unit id is narrowed to a byte before the call. The 68 and 1 are
                // passed to the write function as given.
                SerialInterface.ModbusWriteFunction((byte)SerialInterface.ModbusID, 68, 1);
            }
        }
    }
}
