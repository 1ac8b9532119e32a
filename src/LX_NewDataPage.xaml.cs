/*
 * A WPF page that shows live values from one device reached through an App_SerialInterface, and
 * maps device property identifiers to base names for canvas and help resources. The constructor
 * stores its arguments and appends one default entry to each of the main window's per-page lists.
 * It then takes the view model from the DataContext, sets up icons and graphs, and subscribes to
 * NumberVariable properties. Each new value is forwarded to the view model on the page's
 * dispatcher thread. GetCanvasName and GetHelpName build on GetFileName, whose result depends on
 * the snow flag for distance, level and standard deviation identifiers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TalveVio;
using Microsoft.Win32;
using System.Windows.Media.Media3D;
using System.Linq.Expressions;
using System.Security.Policy;
using System;
using System.Net.Sockets;
using System.Windows.Resources;
using System.IO.Ports;
using System.Threading;
using System.ComponentModel.Design.Serialization;
using static System.CodeDom.CodeTypeReferenceExpression;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;

namespace TalveVio
{
    public partial class LX_NewDataPage : Page
    {
        /// <summary>
        /// Resolved during field initialization, before the constructor body runs; the cast throws
        /// if the application's main window is not an App_MainWindow.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Taken from the DataContext in the constructor and assumed non-null by every handler
        /// below.
        /// </summary>
        public readonly LX_NewDataPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;
        /// <summary>
        /// Chooses the snow variants of the distance, level and standard deviation names when
        /// passed to GetCanvasName or GetHelpName.
        /// </summary>
        public bool IsSnow;



        public LX_NewDataPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, bool isSnow)
        {
            // Must run before the DataContext is read, because it builds the XAML the view model
            // may come from.
            this.InitializeComponent();

            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.IsSnow = isSnow;

            // LanguageChanged is a static event, so the handler is attached to the type rather
            // than to a window instance.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // Each page appends exactly one default entry to every one of these main window lists,
            // so each list grows by one for every page constructed, whatever the page shows.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500.0);
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);


            // The explicit cast throws if the DataContext has another type; if it is null, the
            // InitIcons call below throws instead.
            this._viewModel = (LX_NewDataPage_ViewModel)this.DataContext;
            this._viewModel.InitIcons(this);
            this._viewModel.InitGraphs();


            // Subscribing last ensures the view model and graphs are initialised before the first
            // value can arrive.
            this.SubscribeToNewData();
        }

        public void SubscribeToNewData()
        {
            // Only properties whose GetType() returns DevicePropertyType.NumberVariable get the
            // handler; all other kinds are skipped. Calling this twice attaches the handler twice,
            // so each value would be processed twice.
            foreach (DeviceProperty property in this.Properties)
            {
                if (property.GetType() == DevicePropertyType.NumberVariable)
                {
                    property.NewPropertyData += this.DeviceProperty_NewPropertyData;
                }
                else
                    continue;
            }
        }

        /// <summary>
        /// Uses the same filter as SubscribeToNewData, so each handler attached there is detached
        /// here.
        /// </summary>
        public void UnscubscribeFromNewData()
        {
            foreach (DeviceProperty property in this.Properties)
            {
                if (property.GetType() == DevicePropertyType.NumberVariable)
                {
                    property.NewPropertyData -= this.DeviceProperty_NewPropertyData;
                }
                else
                    continue;
            }
        }

        private void DeviceProperty_NewPropertyData(object sender, EventArgs e)
        {
            // Events whose sender is not a DeviceProperty are ignored.
            DeviceProperty dP = sender as DeviceProperty;
            if (dP != null)
            {
                // Dispatcher.Invoke runs the update on the page's UI thread and blocks the raising
                // thread until the view model has finished with the value.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _viewModel.OnDeviceDataReceived(dP);
                }));
            }
        }

        /// <summary>
        /// For example, "# current_distance" with snow true gives "CurrentDistanceSnow_canvas". An
        /// unknown identifier gives just "_canvas".
        /// </summary>
        public string GetCanvasName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_canvas";
        }
        /// <summary>
        /// Uses the same mapping as GetCanvasName with the suffix "_help", so "# discharge" gives
        /// "Discharge_help".
        /// </summary>
        public string GetHelpName(string identifier, bool snow)
        {
            return GetFileName(identifier, snow) + "_help";
        }
        /// <summary>
        /// Matching is exact and case-sensitive. The whole value, its "_int_part" and "_dec_part"
        /// pieces, and numbered variants such as "# total_volume1" to "# total_volume4" all
        /// collapse to one base name. Any identifier not listed returns the empty string.
        /// </summary>
        private string GetFileName(string identifier, bool snow)
        {
            string s = "";
            switch (identifier) 
            {
                // The current and average velocity entries share a base name with their int and
                // dec parts and ignore the snow flag.
                case "# current_velocity":
                    s = "CurrentVelocity";
                    break;
                case "# current_velocity_int_part":
                    s = "CurrentVelocity";
                    break;
                case "# current_velocity_dec_part":
                    s = "CurrentVelocity";
                    break;
                case "# average_velocity":
                    s = "AverageVelocity";
                    break;
                case "# average_velocity_int_part":
                    s = "AverageVelocity";
                    break;
                case "# average_velocity_dec_part":
                    s = "AverageVelocity";
                    break;
                case "# tilt_angle":
                    s = "Angle";
                    break;
                case "# x_tilt_angle":
                    s = "XAngle";
                    break;
                case "# y_tilt_angle":
                    s = "YAngle";
                    break;
                case "# flow_direction":
                    s = "Direction";
                    break;
                case "# signal_level":
                    s = "SignalLevel";
                    break;
                case "# pga_gain":
                    s = "PGAGain";
                    break;
                case "# current_snr":
                    s = "CurrentSNR";
                    break;
                // "# current_snr" and "# current_velocity_snr" give the same name, and the average
                // pair below does the same.
                case "# current_velocity_snr":
                    s = "CurrentSNR";
                    break;
                case "# average_snr":
                    s = "AverageSNR";
                    break;
                case "# average_velocity_snr":
                    s = "AverageSNR";
                    break;
                case "# qos_signal":
                    s = "QoSSignal";
                    break;
                case "# qos_angle":
                    s = "QoSAngleVibrations";
                    break;
                case "# current_distance":
                    // Here and in the level and standard deviation cases below, the snow flag
                    // appends "Snow" to the base name. The other cases ignore the flag.
                    if (snow)
                        s = "CurrentDistanceSnow";
                    else
                        s = "CurrentDistance";
                    break;
                case "# current_distance_int_part":
                    if (snow)
                        s = "CurrentDistanceSnow";
                    else
                        s = "CurrentDistance";
                    break;
                case "# current_distance_dec_part":
                    if (snow)
                        s = "CurrentDistanceSnow";
                    else
                        s = "CurrentDistance";
                    break;
                case "# average_distance":
                    if (snow)
                        s = "AverageDistanceSnow";
                    else
                        s = "AverageDistance";
                    break;
                case "# average_distance_int_part":
                    if (snow)
                        s = "AverageDistanceSnow";
                    else
                        s = "AverageDistance";
                    break;
                case "# average_distance_dec_part":
                    if (snow)
                        s = "AverageDistanceSnow";
                    else
                        s = "AverageDistance";
                    break;
                case "# device_temp":
                    s = "DeviceTemperature";
                    break;
                case "# current_level":
                    if (snow)
                        s = "CurrentLevelSnow";
                    else
                        s = "CurrentLevel";
                    break;
                case "# current_level_int_part":
                    if (snow)
                        s = "CurrentLevelSnow";
                    else
                        s = "CurrentLevel";
                    break;
                case "# current_level_dec_part":
                    if (snow)
                        s = "CurrentLevelSnow";
                    else
                        s = "CurrentLevel";
                    break;
                case "# average_level":
                    if (snow)
                        s = "AverageLevelSnow";
                    else
                        s = "AverageLevel";
                    break;
                case "# average_level_int_part":
                    if (snow)
                        s = "AverageLevelSnow";
                    else
                        s = "AverageLevel";
                    break;
                case "# average_level_dec_part":
                    if (snow)
                        s = "AverageLevelSnow";
                    else
                        s = "AverageLevel";
                    break;
                // Both "# snr" and "# level_snr" map to "SNR".
                case "# snr":
                    s = "SNR";
                    break;
                case "# level_snr":
                    s = "SNR";
                    break;
                // This key has no "# " prefix and maps to itself.
                case "SNR_error":
                    s = "SNR_error";
                    break;
                case "# std_dev":
                    if (snow)
                        s = "StandardDeviationSnow";
                    else
                        s = "StandardDeviation";
                    break;
                case "# discharge":
                    s = "Discharge";
                    break;
                case "# discharge_int_part":
                    s = "Discharge";
                    break;
                case "# discharge_dec_part":
                    s = "Discharge";
                    break;
                case "# significant_wave_height":
                    s = "WaveHeight";
                    break;
                case "# zero_up_crossing_period":
                    s = "CrossingPeriod";
                    break;
                // Every numbered total volume identifier maps to the same "TotalVolume" name as
                // the plain one.
                case "# total_volume":
                    s = "TotalVolume";
                    break;
                case "# total_volume1":
                    s = "TotalVolume";
                    break;
                case "# total_volume2":
                    s = "TotalVolume";
                    break;
                case "# total_volume3":
                    s = "TotalVolume";
                    break;
                case "# total_volume4":
                    s = "TotalVolume";
                    break;
                case "# cross_section_area":
                    s = "Area";
                    break;
                case "# cross_section_area_int_part":
                    s = "Area";
                    break;
                case "# cross_section_area_dec_part":
                    s = "Area";
                    break;
            }
            return s;
        }
        /// <summary>
        /// Raised through the static App_MainWindow.LanguageChanged event; the view model then
        /// refreshes its localized text.
        /// </summary>
        private void OnLanguageChanged()
        {
            _viewModel.RefreshLocalization();
        }
    }
}
