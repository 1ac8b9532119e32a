/*
 * Backs a page that shows live device readings. The constructor stores the serial interface and
 * the property list, and adds one default entry to each of the main window's shared per-page
 * lists. It then takes the view model from the DataContext, prepares icons and graphs, and only
 * after that subscribes to the data events. Each data event is passed synchronously through the
 * page's Dispatcher to the view model. Language changes go to the view model's localization
 * refresh. The name helpers turn a device identifier into base names for canvas and help
 * resources.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Windows.Threading;

using Path = System.IO.Path;
using Color = System.Windows.Media.Color;
using Brushes = System.Windows.Media.Brushes;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for W_NewDataPage.xaml
    /// </summary>
    public partial class W_NewDataPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// Set before the constructor body runs. The cast throws InvalidCastException if the
        /// application's main window is not an App_MainWindow.
        /// </summary>
        readonly private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        public readonly W_NewDataPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;

        public W_NewDataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties)
        {
            this.InitializeComponent();
            SerialInterface = serialInterface;
            Properties = properties;

            // LanguageChanged is static, so this instance's handler runs on every language change
            // raised through App_MainWindow.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // Every list below gets exactly one new entry each time a page is built, so they all
            // grow in step. The defaults are empty strings, a zero count, true, 2500, and false
            // flags.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500);
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);

            // The DataContext must already be a W_NewDataPage_ViewModel once InitializeComponent
            // has run. Any other type makes this cast throw, and a null value fails at the next
            // call.
            _viewModel = (W_NewDataPage_ViewModel)DataContext;
            
            // Icons and graphs are set up before subscribing, so the view model's graphs exist by
            // the time the first reading is forwarded.
            _viewModel.InitIcons(this);
            _viewModel.InitGraphs();

            SubscribeToNewData();
        }

        /// <summary>
        /// Attaches the handler only to properties whose GetType() equals DevicePropertyType.Data;
        /// other types are skipped. Calling this twice attaches the handler twice, so each event
        /// would then be forwarded twice.
        /// </summary>
        public void SubscribeToNewData()
        {
            foreach (DeviceProperty prop in Properties)
            {
                if (prop.GetType() == DevicePropertyType.Data)
                    prop.NewPropertyData += DeviceProperty_NewPropertyData;

            }
        }

        /// <summary>
        /// Mirrors SubscribeToNewData over the current Properties list and removes one attachment
        /// per Data property per call. Properties added to the list after subscribing stay
        /// attached.
        /// </summary>
        public void UnscubscribeFromNewData()
        {
            foreach (DeviceProperty prop in Properties)
            {
                if (prop.GetType() == DevicePropertyType.Data)
                    prop.NewPropertyData -= DeviceProperty_NewPropertyData;
            }
        }

        /// <summary>
        /// Senders that are not DeviceProperty are ignored. Dispatcher.Invoke blocks the raising
        /// thread until the view model has handled the reading on the page's dispatcher thread.
        /// </summary>
        private void DeviceProperty_NewPropertyData(object sender, EventArgs e)
        {
            if (sender is DeviceProperty deviceProperty)
            {
                Dispatcher.Invoke(() => _viewModel.OnDeviceDataReceived(deviceProperty));
            }
        }

        /// <summary>
        /// Appends "_canvas" to the mapped base name. For example, "# tilt_angle" gives
        /// "Angle_canvas", and an unknown identifier gives just "_canvas".
        /// </summary>
        public string GetCanvasName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_canvas";
        }

        /// <summary>
        /// Appends "_help" to the mapped base name. For example, "# discharge_dec_part" with either
        /// snow value gives "Discharge_help".
        /// </summary>
        public string GetHelpName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_help";
        }

        /// <summary>
        /// Maps an identifier to a base name by exact, case-sensitive match. The plain, _int_part
        /// and _dec_part variants of one quantity share a name. The snow flag changes the result
        /// only for the distance, level and std_dev identifiers, which add a "Snow" suffix.
        /// </summary>
        private string GetFileName(string identifier, bool snow)
        {
            string result = "";

            switch (identifier)
            {
                case "# current_velocity":
                    result = "CurrentVelocity";
                    break;
                case "# current_velocity_int_part":
                    result = "CurrentVelocity";
                    break;
                case "# current_velocity_dec_part":
                    result = "CurrentVelocity";
                    break;
                case "# average_velocity":
                    result = "AverageVelocity";
                    break;
                case "# average_velocity_int_part":
                    result = "AverageVelocity";
                    break;
                case "# average_velocity_dec_part":
                    result = "AverageVelocity";
                    break;
                case "# tilt_angle":
                    result = "Angle";
                    break;
                case "# x_tilt_angle":
                    result = "XAngle";
                    break;
                case "# y_tilt_angle":
                    result = "YAngle";
                    break;
                case "# flow_direction":
                    result = "Direction";
                    break;
                case "# signal_level":
                    result = "SignalLevel";
                    break;
                case "# pga_gain":
                    result = "PGAGain";
                    break;
                case "# current_snr":
                    result = "CurrentSNR";
                    break;
                // The velocity SNR identifiers share the base names of the plain current and
                // average SNR identifiers.
                case "# current_velocity_snr":
                    result = "CurrentSNR";
                    break;
                case "# average_snr":
                    result = "AverageSNR";
                    break;
                case "# average_velocity_snr":
                    result = "AverageSNR";
                    break;
                case "# qos_signal":
                    result = "QoSSignal";
                    break;
                case "# qos_angle":
                    result = "QoSAngleVibrations";
                    break;
                case "# current_distance":
                    // With snow true this gives "CurrentDistanceSnow"; with snow false it gives
                    // "CurrentDistance".
                    if (snow) result = "CurrentDistanceSnow"; else result = "CurrentDistance";
                    break;
                case "# current_distance_int_part":
                    if (snow) result = "CurrentDistanceSnow"; else result = "CurrentDistance";
                    break;
                case "# current_distance_dec_part":
                    if (snow) result = "CurrentDistanceSnow"; else result = "CurrentDistance";
                    break;
                case "# average_distance":
                    if (snow) result = "AverageDistanceSnow"; else result = "AverageDistance";
                    break;
                case "# average_distance_int_part":
                    if (snow) result = "AverageDistanceSnow"; else result = "AverageDistance";
                    break;
                case "# average_distance_dec_part":
                    if (snow) result = "AverageDistanceSnow"; else result = "AverageDistance";
                    break;
                case "# device_temp":
                    result = "DeviceTemperature";
                    break;
                case "# current_level":
                    if (snow) result = "CurrentLevelSnow"; else result = "CurrentLevel";
                    break;
                case "# current_level_int_part":
                    if (snow) result = "CurrentLevelSnow"; else result = "CurrentLevel";
                    break;
                case "# current_level_dec_part":
                    if (snow) result = "CurrentLevelSnow"; else result = "CurrentLevel";
                    break;
                case "# average_level":
                    if (snow) result = "AverageLevelSnow"; else result = "AverageLevel";
                    break;
                case "# average_level_int_part":
                    if (snow) result = "AverageLevelSnow"; else result = "AverageLevel";
                    break;
                case "# average_level_dec_part":
                    if (snow) result = "AverageLevelSnow"; else result = "AverageLevel";
                    break;
                // "# snr" and "# level_snr" both map to "SNR".
                case "# snr":
                    result = "SNR";
                    break;
                case "# level_snr":
                    result = "SNR";
                    break;
                // This identifier has no "# " prefix and maps to itself unchanged.
                case "SNR_error":
                    result = "SNR_error";
                    break;
                case "# std_dev":
                    if (snow) result = "StandardDeviationSnow"; else result = "StandardDeviation";
                    break;
                case "# discharge":
                    result = "Discharge";
                    break;
                case "# discharge_int_part":
                    result = "Discharge";
                    break;
                case "# discharge_dec_part":
                    result = "Discharge";
                    break;
                case "# significant_wave_height":
                    result = "WaveHeight";
                    break;
                case "# zero_up_crossing_period":
                    result = "CrossingPeriod";
                    break;
                // The plain total volume identifier and its numbered variants 1 to 4 all share
                // "TotalVolume".
                case "# total_volume":
                    result = "TotalVolume";
                    break;
                case "# total_volume1":
                    result = "TotalVolume";
                    break;
                case "# total_volume2":
                    result = "TotalVolume";
                    break;
                case "# total_volume3":
                    result = "TotalVolume";
                    break;
                case "# total_volume4":
                    result = "TotalVolume";
                    break;
                case "# cross_section_area":
                    result = "Area";
                    break;
                case "# cross_section_area_int_part":
                    result = "Area";
                    break;
                case "# cross_section_area_dec_part":
                    result = "Area";
                    break;
            }

            // Returns an empty string when no case matched, so callers then get only the bare
            // suffix.
            return result;
        }

        /// <summary>
        /// Runs through the static App_MainWindow.LanguageChanged event subscribed in the
        /// constructor.
        /// </summary>
        private void OnLanguageChanged()
        {
            _viewModel.RefreshLocalization();
        }
    }
}
