using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace TalveVio
{
    /// <summary>
    /// View model for the live data page of the RSS-2-300 W velocity radar. It builds one icon per
    /// reading, the velocity, tilt angle and radar signal plots, and the CSV recording.
    /// OnDeviceDataReceived is called for every reading; plot changes run on the UI thread.
    /// </summary>
    public class W_NewDataPage_ViewModel : RSS_NewDataPage_ViewModel
    {
        /// <summary>
        /// Set by InitIcons. InitGraphs and the recording functions dereference it, so InitIcons
        /// has to run first.
        /// </summary>
        public W_NewDataPage DataPage;

        #region Fields and properties

        public App_Plot_ViewModel PlotVelocity
        {
            get { return _PlotVelocity; }
            set
            {
                _PlotVelocity = value;
                OnPropertyChanged(nameof(PlotVelocity));
            }
        }
        public App_Plot_ViewModel PlotAngle
        {
            get { return _PlotAngle; }
            set
            {
                _PlotAngle = value;
                OnPropertyChanged(nameof(PlotAngle));
            }
        }
        public App_Plot_ViewModel PlotRadarSignals
        {
            get { return _PlotRadarSignals; }
            set
            {
                _PlotRadarSignals = value;
                OnPropertyChanged(nameof(PlotRadarSignals));
            }
        }

        #endregion

        #region The data page

        protected override List<DeviceProperty> PageProperties
        {
            get { return DataPage.Properties; }
        }

        protected override App_SerialInterface PageSerialInterface
        {
            get { return DataPage.SerialInterface; }
        }

        protected override Button RecordButton
        {
            get { return DataPage.button_record; }
        }

        protected override App_Plot_ViewModel.RadarTypeEnum RadarType
        {
            get { return App_Plot_ViewModel.RadarTypeEnum.W; }
        }

        protected override bool IsDataPageOf(object tabsPage)
        {
            return tabsPage is W_TabsPage && ((W_TabsPage)tabsPage).NewDataPage._viewModel == this;
        }

        #endregion

        // init icons for the readings of the device
        public void InitIcons(W_NewDataPage dataPage)
        {
            DataPage = dataPage;

            Canvas background = dataPage.Resources["background_water"] as Canvas;

            foreach (DeviceProperty dp in dataPage.Properties)
            {
                if (dp.GetType() == DevicePropertyType.Data && IsIconRead(dp.GetIdentification()))
                {
                    Canvas icon = dataPage.Resources[dataPage.GetCanvasName(dp.GetIdentification(), false)] as Canvas;

                    InitIcon(dp, background, icon);
                }
            }

            // Added after all property icons so the expand button is always the last item.
            Icons.Add(new App_DataIconExpandButton_ViewModel(this) { ExpandButtonContent = "⮞⮞" });
            App_LocalizationProvider.SetContentID(DataPage.button_record, "t_start_recording_data");
        }

        // send empty data to icons to paint them
        public void InitIcon(DeviceProperty dp, Canvas background, Canvas icon)
        {
            // A value sent in parts gets one icon, made from its integer part.
            if (dp.GetIdentification().Contains("_dec_part"))
                return;

            AddIcon(dp, dp.GetIdentification(), background, icon);
        }

        #region Graphs

        /// <summary>
        /// Builds the flow velocity, tilt angle and radar signal graphs.
        /// </summary>
        public void InitGraphs()
        {
            // series 0 is the average velocity, series 1 the current velocity
            PlotVelocity = NewPlot("t_flow_velocity_graph_title", new[] { "t_average_velocity_series_title", "t_current_velocity_series_title" }, 1, mw.Wunits);
            InitAngleGraph();
            // The average SNR is drawn on the first axis in dB, the signal level on the second.
            PlotRadarSignals = NewPlot("t_radar_signals_graph_title", new[] { "t_avg_snr_series_title", "t_signal_level_series_title" }, 2, null);

            // Every plot gets a reference back to this view model for zoom, timeout and index.
            foreach (object graph in Graphs)
            {
                if (graph is App_Plot_ViewModel plot)
                {
                    plot.W_Parent = this;
                }
            }
        }

        private void InitAngleGraph()
        {
            PlotAngle = NewPlotSeries("t_tilt_angle_graph_title", new[] { "t_tilt_angle_graph_title" }, 1);

            PlotAngle.SetYAxisSeparators(1, PlotAngle.Series1Title + " [°]", "");
            // The tilt axis is fixed from 0 to 360 degrees.
            PlotAngle.SetMinMaxAxis(0, 0, 360.0, 90.0);
            PlotAngle.InitLastValues(PlotAngle.Series.Count);

            Graphs.Add(PlotAngle);
        }

        #endregion

        #region OnDataReceived functions

        protected override string ShowValueAndUnit(App_DataIconValueAndUnit_ViewModel icon, string Identifier, string data, int deviceIndex)
        {
            string measurementUnit = "";
            double doubleValue = 0;

            if (Identifier.Contains("_velocity") && !Identifier.Contains("_snr"))
            {
                ShowVelocity(icon, Identifier, data, deviceIndex, out measurementUnit);
            }
            else if (Identifier.Contains("_snr"))
            {
                icon.PropValue = App_DataPage.GetSNRText(data, IsModbus);
                measurementUnit = "dB";

                // Only the average SNR feeds the radar signal graph.
                if ((Identifier == "# average_snr" || Identifier == "# average_velocity_snr") && App_RegexFloatMatch.IsFloat(icon.PropValue, out doubleValue))
                {
                    PlotValue(PlotRadarSignals, 0, doubleValue, "", "", false);
                }
            }
            else
            {
                icon.PropValue = data;
            }

            return measurementUnit;
        }

        protected override void PlotTiltAngle(double value)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                PlotAngle.LastValues[0] = value;
                PlotAngle.SetMinMaxValue(0, value);
            });
        }

        #endregion

        #region Data Logging and Exporting Functions

        /// <summary>
        /// Name, value and unit of the icon for a property, or false when it has no icon. Every
        /// property is looked up on its own, so written is not used.
        /// </summary>
        protected override bool GetIconTexts(string identifier, List<string> written, out string name, out string value, out string unit)
        {
            if (!FindIconTexts(identifier, out name, out value, out unit, out bool valueOnly))
                return false;

            // "3.5°" is written as "3.5" with the unit "deg".
            if (valueOnly && value != null && value.Contains("°"))
            {
                value = value.Replace("°", "");
                unit = "deg";
            }
            return true;
        }

        #endregion
    }
}
