/*
 * Shows live device readings on a WPF page and adds this page's slot to each per-page list kept on
 * the main window. The constructor loads the XAML, takes the view model from DataContext, sets up
 * its icons and graphs, and only then attaches a handler to every data-type property. Each reading
 * event is passed to the UI thread, where the view model handles it. GetCanvasName and GetHelpName
 * turn a reading identifier into a resource base name, with a separate name in snow mode for
 * distance, level and standard deviation.
 */
using LiveCharts;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_NewDataPage.xaml
    /// </summary>
    public partial class WL_NewDataPage : Page
    {
        /// <summary>
        /// Keeps a reference to the passed properties list rather than copying it, so the subscribe
        /// and unsubscribe loops walk whatever that list holds when they are called.
        /// </summary>
        public WL_NewDataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties)
        {
            // Must run first: the XAML load comes before DataContext is read as the view model
            // further down.
            this.InitializeComponent();

            this.SerialInterface = serialInterface;
            this.Properties = properties;

            // The page stays subscribed to this static event, and each raise refreshes the view
            // model's localized text.
            App_MainWindow.LanguageChanged += new Action(this.OnLanguageChanged);

            // Adding elements to all lists in App_MainWindow
            mw.DirectionFilters.Add("");
            // Each list gets exactly one entry per constructed page, appended at the end, so the
            // lists stay the same length as each other. The defaults are empty strings, checksum
            // count 0, CheckChecksum true, max velocity 2500 and the three flags false.
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0); // at the start, 0
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500); // default value
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);


            // Throws InvalidCastException if the XAML set a DataContext of another type. If
            // DataContext is null, _viewModel is null and the next line throws.
            _viewModel = (WL_NewDataPage_ViewModel)this.DataContext;
            _viewModel.InitIcons(this);
            _viewModel.InitGraphs();

            // Runs after the view model is ready, so a reading cannot reach the handler while
            // _viewModel is still unset.
            SubscribeToNewData();

        }

        public readonly WL_NewDataPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;

        /// <summary>
        /// Field initializers run before the constructor body, so mw is already set when the lists
        /// above are filled. Casting assumes the application's main window is an App_MainWindow.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Calling this twice attaches the handler twice, and each reading is then handled twice.
        /// Pair it with UnscubscribeFromNewData.
        /// </summary>
        public void SubscribeToNewData()
        {
            // Subscribe to data properties
            foreach (var prop in Properties)
            {
                // GetType here resolves to a member of DeviceProperty returning a PropertyType,
                // not Object.GetType, since the result is compared with DevicePropertyType.Data; only
                // data properties raise readings, so only they get the handler.
                if (prop.GetType() == DevicePropertyType.Data)
                {
                    prop.NewPropertyData += this.DeviceProperty_NewPropertyData;
                }
            }
        }

        /// <summary>
        /// Uses the same Data-type filter as SubscribeToNewData, so it removes exactly what that
        /// method added. Removing a handler that is not attached has no effect.
        /// </summary>
        public void UnscubscribeFromNewData()
        {
            // Unsubscribe
            foreach (var prop in Properties)
            {
                if (prop.GetType() == DevicePropertyType.Data)
                {
                    prop.NewPropertyData -= this.DeviceProperty_NewPropertyData;
                }
            }
        }
        /// <summary>
        /// Events whose sender is not a DeviceProperty are ignored.
        /// </summary>
        private void DeviceProperty_NewPropertyData(object sender, EventArgs e)
        {
            var dP = sender as DeviceProperty;

            if (dP != null)
            {
                // Invoke is synchronous: the thread that raised the event waits until the view
                // model has handled the reading on the UI thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    _viewModel.OnDeviceDataReceived(dP);
                }));
            }
        }

        /// <summary>
        /// For example, "# current_velocity" gives "CurrentVelocity_canvas". An unknown identifier
        /// gives just "_canvas".
        /// </summary>
        public string GetCanvasName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_canvas";
        }

        public string GetHelpName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_help";
        }

        /// <summary>
        /// Matching is exact and case-sensitive. The _int_part and _dec_part variants share their
        /// parent's name. The snow flag only matters for distance, level and std_dev identifiers;
        /// every other case ignores it.
        /// </summary>
        private string GetFileName(string identifier, bool snow)
        {
            string fileName = "";
            switch (identifier)
            {
                case "# current_velocity": fileName = "CurrentVelocity"; break;
                case "# current_velocity_int_part": fileName = "CurrentVelocity"; break;
                case "# current_velocity_dec_part": fileName = "CurrentVelocity"; break;

                case "# average_velocity": fileName = "AverageVelocity"; break;
                case "# average_velocity_int_part": fileName = "AverageVelocity"; break;
                case "# average_velocity_dec_part": fileName = "AverageVelocity"; break;

                case "# tilt_angle": fileName = "Angle"; break;
                case "# x_tilt_angle": fileName = "XAngle"; break;
                case "# y_tilt_angle": fileName = "YAngle"; break;

                case "# flow_direction": fileName = "Direction"; break;
                case "# signal_level": fileName = "SignalLevel"; break;
                case "# pga_gain": fileName = "PGAGain"; break;

                case "# current_snr": fileName = "CurrentSNR"; break;
                case "# current_velocity_snr": fileName = "CurrentSNR"; break;
                case "# average_snr": fileName = "AverageSNR"; break;
                case "# average_velocity_snr": fileName = "AverageSNR"; break;

                case "# qos_signal": fileName = "QoSSignal"; break;
                case "# qos_angle": fileName = "QoSAngleVibrations"; break;

                // Example: "# current_distance" with snow true gives "CurrentDistanceSnow", so
                // GetHelpName returns "CurrentDistanceSnow_help".
                case "# current_distance":
                    if (!snow) fileName = "CurrentDistance";
                    else fileName = "CurrentDistanceSnow";
                    break;
                case "# current_distance_int_part":
                    if (!snow) fileName = "CurrentDistance";
                    else fileName = "CurrentDistanceSnow";
                    break;
                case "# current_distance_dec_part":
                    if (!snow) fileName = "CurrentDistance";
                    else fileName = "CurrentDistanceSnow";
                    break;

                case "# average_distance":
                    if (!snow) fileName = "AverageDistance";
                    else fileName = "AverageDistanceSnow";
                    break;
                case "# average_distance_int_part":
                    if (!snow) fileName = "AverageDistance";
                    else fileName = "AverageDistanceSnow";
                    break;
                case "# average_distance_dec_part":
                    if (!snow) fileName = "AverageDistance";
                    else fileName = "AverageDistanceSnow";
                    break;

                case "# device_temp": fileName = "DeviceTemperature"; break;

                case "# current_level":
                    if (!snow) fileName = "CurrentLevel";
                    else fileName = "CurrentLevelSnow";
                    break;
                case "# current_level_int_part":
                    if (!snow) fileName = "CurrentLevel";
                    else fileName = "CurrentLevelSnow";
                    break;
                case "# current_level_dec_part":
                    if (!snow) fileName = "CurrentLevel";
                    else fileName = "CurrentLevelSnow";
                    break;

                case "# average_level":
                    if (!snow) fileName = "AverageLevel";
                    else fileName = "AverageLevelSnow";
                    break;
                case "# average_level_int_part":
                    if (!snow) fileName = "AverageLevel";
                    else fileName = "AverageLevelSnow";
                    break;
                case "# average_level_dec_part":
                    if (!snow) fileName = "AverageLevel";
                    else fileName = "AverageLevelSnow";
                    break;



                case "# snr": fileName = "SNR"; break;
                case "# level_snr": fileName = "SNR"; break;
                // The only identifier without the "# " prefix; it maps to itself.
                case "SNR_error": fileName = "SNR_error"; break;

                case "# std_dev":
                    if (!snow) fileName = "StandardDeviation";
                    else fileName = "StandardDeviationSnow";
                    break;

                case "# discharge": fileName = "Discharge"; break;
                case "# discharge_int_part": fileName = "Discharge"; break;
                case "# discharge_dec_part": fileName = "Discharge"; break;

                case "# significant_wave_height": fileName = "WaveHeight"; break;
                case "# zero_up_crossing_period": fileName = "CrossingPeriod"; break;

                // All five total volume identifiers map to one shared name.
                case "# total_volume": fileName = "TotalVolume"; break;
                case "# total_volume1": fileName = "TotalVolume"; break;
                case "# total_volume2": fileName = "TotalVolume"; break;
                case "# total_volume3": fileName = "TotalVolume"; break;
                case "# total_volume4": fileName = "TotalVolume"; break;

                case "# cross_section_area": fileName = "Area"; break;
                case "# cross_section_area_int_part": fileName = "Area"; break;
                case "# cross_section_area_dec_part": fileName = "Area"; break;
                // An unmatched identifier leaves fileName empty, so the callers return only their
                // suffix.
                default: break;

            }
            return fileName;
        }

        /// <summary>
        /// Raised through the static App_MainWindow.LanguageChanged event subscribed in the
        /// constructor.
        /// </summary>
        private void OnLanguageChanged()
        {
            _viewModel.RefreshLocalization();
        }
    }
}
