/*
 * A window that moves level-profile measurements between the device on a serial port and an XML
 * file, in one of two modes chosen at construction. Export asks the device to print the chosen
 * number of measurements for the current level, parses the reply into the level object, and then
 * serializes it with the level's units. Import deserializes such a file, converts its distance and
 * values to mm and mm/s, and sends them to the device in batches. Both run their serial dialogue
 * on a BackgroundWorker and take the interface's timer and receive handlers off the port while the
 * dialogue runs. The completion handlers put those handlers back.
 */
using LiveCharts.Wpf.Charts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_DFPImportExportWindow.xaml
    /// </summary>
    public partial class WL_DFPImportExportWindow : Window
    {
        /// <summary>
        /// Main window. It is blurred while dialogs are shown, and its unit lists and unit-ratio
        /// lookup drive every conversion below.
        /// </summary>
        App_MainWindow mw;
        WL_DFPTablePage WL_DFPTablePage;
        DynamicFlowProfilerLevel DynamicFlowProfilerLevel;
        App_SerialInterface SerialInterface;

        /// <summary>
        /// Number of measurements to request on export. It starts from the level's status5 value
        /// and is replaced by the scrollbar position whenever the user moves it. The request
        /// command and the success message both use the current value.
        /// </summary>
        int MsrCnt;
        /// <summary>
        /// Created only by ShowProgressBar. UpdateProgressbar and CloseProgressBar act on whichever
        /// instance it last created.
        /// </summary>
        App_BytesTransferredProgressBar MeasurementsProgressBar;
        /// <summary>
        /// Set by the export click handler before the worker starts, and read by
        /// bgw_export_RunWorkerCompleted when it writes the XML.
        /// </summary>
        string ExportStrFilePath;
        /// <summary>
        /// Set by Import when the file has no measurements array. The import completion handler
        /// reads it to choose between the "no measurements" and the general failure message.
        /// </summary>
        bool NoMeasurements;

        public WL_DFPImportExportWindow(WL_DFPTablePage dynamicFlowProfilerTablePage, App_SerialInterface serialInterface, ImportExportEnum importExport)
        {
            InitializeComponent();
            mw = (App_MainWindow)Application.Current.MainWindow;
            this.Owner = mw;

            this.WL_DFPTablePage = dynamicFlowProfilerTablePage;
            this.DynamicFlowProfilerLevel = this.WL_DFPTablePage.DynamicFlowProfilerLevel;
            this.SerialInterface = serialInterface;

            // The full count becomes the scrollbar maximum, and the start position is half of it
            // by integer division, e.g. 101 gives 50.
            this.MsrCnt = Convert.ToInt32(DynamicFlowProfilerLevel.status5);
            textblock_msrCntMinValue.Text = "0";
            textblock_msrCntMaxValue.Text = MsrCnt.ToString();
            textblock_msrCntCurrentValue.Text = (MsrCnt / 2).ToString();

            scrollbar_msrCnt.Maximum = MsrCnt;
            scrollbar_msrCnt.Value = MsrCnt / 2;

            string title = App_LocalizationProvider.GetLocalizedString("t_level") + " = " + DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit;
            textblock_titleExport.Text = title;
            textblock_titleWarning.Text = title;

            // Appends a second localized sentence to whatever warning text the XAML already holds.
            textblock_warning.Text += "\n\n" + App_LocalizationProvider.GetLocalizedString("t_msrs_can_be_cleared2");

            // Only one panel is visible: the warning panel for import, the range panel for export.
            if (importExport == ImportExportEnum.Import)
            {
                this.stackpanel_export.Visibility = Visibility.Collapsed;
                this.stackpanel_warning.Visibility = Visibility.Visible;
            }
            else
            {
                this.stackpanel_warning.Visibility = Visibility.Collapsed;
                this.stackpanel_export.Visibility = Visibility.Visible;
            }
        }

        private void scrollbar_msrCnt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar sb = (ScrollBar)sender;
            // Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
            // even neighbour, so 50.5 becomes 50.
            MsrCnt = Convert.ToInt32(sb.Value);
            textblock_msrCntCurrentValue.Text = MsrCnt.ToString();
        }

        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            // The main window's blur is cleared and focus returned after this window closes.
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        public void Blur()
        {
            // Called through the dispatcher from the worker, because the Effect property may only
            // be set on the UI thread.
            this.Effect = new BlurEffect();
        }

        public delegate void BlurWindowDelegate();

        /// <summary>
        /// Expects ShowProgressBar to have run already. Both calls are queued on the same
        /// dispatcher at normal priority, and the show call is queued first.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            this.MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            this.MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            this.MeasurementsProgressBar.textblock_percent.Text = text;
        }

        //Delegate used to update the progress bar window
        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);

        public void ShowProgressBar(string text)
        {
            // ShowDialog blocks this call until the bar is closed, but it pumps a nested message
            // loop. Later dispatcher work therefore still runs while the bar is open, including
            // progress updates, the serial polling and CloseProgressBar.
            this.MeasurementsProgressBar = new App_BytesTransferredProgressBar();
            this.MeasurementsProgressBar.textblock_percent.Text = text;

            mw.Effect = new BlurEffect();
            this.Effect = new BlurEffect();
            this.MeasurementsProgressBar.ShowDialog();
        }

        public void CloseProgressBar(string text)
        {
            // The text argument is ignored. If no bar was ever created, nothing happens.
            if (this.MeasurementsProgressBar != null)
            {
                this.MeasurementsProgressBar.Close();
            }
        }

        //Delegate used to open or close the progress bar window
        public delegate void OpenCloseProgressBarDelegate(string text);

        void button_ok_export_Clicked(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "XML-File | *.xml";

            if (sfd.ShowDialog() == true)
            {
                string filename = System.IO.Path.GetFileName(sfd.FileName);
                string directory = System.IO.Path.GetDirectoryName(sfd.FileName);
                this.ExportStrFilePath = directory + "\\" + filename;

                BackgroundWorker bgw_export = new BackgroundWorker();
                bgw_export.RunWorkerCompleted += bgw_export_RunWorkerCompleted;
                // Runs on a thread-pool thread. Only the boolean outcome crosses to the completion
                // handler, through arg.Result.
                bgw_export.DoWork += (s, arg) =>
                {
                    if (this.Export())
                    {
                        arg.Result = true;
                    }
                    else
                    {
                        arg.Result = false;
                    }
                };

                bgw_export.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Returns false when the device never confirms the request. In that case
        /// originalMeasurements is left untouched. On success, originalMeasurements holds the
        /// parsed values converted from mm/s to the selected velocity unit.
        /// </summary>
        private bool Export()
        {
            //Delegate declaration
            Dispatcher disp = Application.Current.Dispatcher;
            var delegateUpdateProgress = new UpdateProgressDelegate(UpdateProgressbar);
            var delegateOpenCloseProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
            var delegateBlurWindow = new BlurWindowDelegate(Blur);

            //Window blurring
            disp.BeginInvoke(delegateBlurWindow, null);

            //Stop timer to be able to write on receive port
            this.SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;
            // The interface's own receive handler is taken off, so it does not run on the replies
            // that this method collects itself with ReadExisting. The completion handler adds it
            // back.
            this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataReceivedHandler;

            //Wait for timer to finish
            Thread.Sleep(500);

            //Open progress bar window
            disp.BeginInvoke(delegateOpenCloseProgressBar, App_LocalizationProvider.GetLocalizedString("t_preparing_to_export_msrs") + "...");
            // A short pause after queuing the progress bar, before the serial dialogue begins.
            Thread.Sleep(100);

            //Get Measurements from interface
            List<double> measurementsList = new List<double>();

            string strCmd = "";
            string strReceived = "";

            double levelInDevice = 0;
            double sensorHeight = 0;

            // level and sensorHeight are strings. The device is addressed by distance from the
            // sensor, so e.g. a sensor height of 2.0 and a level of 0.5 give 1.5.
            App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.level, out levelInDevice);
            App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.sensorHeight, out sensorHeight);
            levelInDevice = sensorHeight - levelInDevice;

            double unitRatio = 1;
            // The distance is converted to mm for the device. If the ratio returned for the
            // displayed unit were 1000, the 1.5 would become 1500.
            if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
            {
                unitRatio = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
            }
            levelInDevice *= unitRatio;

            // The payload is the distance in mm followed by the requested count.
            strCmd = "#dfp_print_msrs=" + levelInDevice.ToString() + "," + MsrCnt.ToString() + "r\n";
            strReceived = "";

            int cnt = 500;
            // This runs synchronously on the UI thread, so the worker waits here. Pending input is
            // discarded first so that a stale "OK" from earlier traffic cannot satisfy the check.
            // Polling stops at the OK or after 500 passes of 50 ms, about 25 s. The command is
            // written again, and the text received so far cleared, when it contains "#Error".
            this.Dispatcher.Invoke(() =>
            {
                SerialInterface.SerialPort.DiscardInBuffer();
                Thread.Sleep(1000);

                SerialInterface.SerialPort.Write(strCmd);
                strReceived += SerialInterface.SerialPort.ReadExisting();

                while (!strReceived.Contains("#dfp_print_msrs:OK") && (cnt > 0))
                {
                    if (strReceived.Contains("#Error"))
                    {
                        strReceived = "";
                        SerialInterface.SerialPort.Write(strCmd);
                    }
                    strReceived += SerialInterface.SerialPort.ReadExisting();
                    cnt--;

                    Thread.Sleep(50);
                }
            });

            // If the loop ran out of passes without the confirmation, nothing is parsed.
            if (!strReceived.Contains("#dfp_print_msrs:OK"))
            {
                return false;
            }

            // The reply is cut at every command echo. Only chunks containing ';' carry data, and
            // the text after the first ';' is a comma list. For example, "x;1.5,2.0,\r\n" yields
            // "1.5", "2.0" and a trailing remainder.
            string[] lines = strReceived.Split(new[] { "#dfp_print_msrs:" }, StringSplitOptions.None);
            int count = 0;

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Contains(";"))
                {
                    string[] lineParts = lines[i].Split(new[] { ";" }, StringSplitOptions.None);

                    string[] msrs = lineParts[1].Split(new[] { "," }, StringSplitOptions.None);
                    // The last comma-separated element is skipped. It is the remainder after the
                    // final comma, such as the line ending in the example above.
                    for (int j = 0; j < msrs.Length - 1; j++)
                    {
                        // A synchronous Invoke, so the bar shows each count before the value is
                        // added. The 50 ms pause per value means 200 values take about 10 s.
                        disp.Invoke(delegateUpdateProgress, App_LocalizationProvider.GetLocalizedString("t_exporting_measurement") + " " + count.ToString() + "/" + MsrCnt.ToString(), count, MsrCnt);
                        double value = 0;
                        App_RegexFloatMatch.IsFloat(msrs[j], out value);
                        measurementsList.Add(value);
                        count++;
                        Thread.Sleep(50);
                    }
                }
            }

            // The array is sized by the number of values actually parsed, which can differ from
            // MsrCnt.
            DynamicFlowProfilerLevel.originalMeasurements = new double[measurementsList.Count];

            // The ratio runs from mm/s to the selected velocity unit, the opposite direction of
            // the level conversion above. Stored values are therefore in the unit the table shows.
            double unitRatioInverted = 1;
            if (mw.Wunits[mw.SelectedDeviceIndex] != "mm/s")
            {
                unitRatioInverted = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
            }

            for (int i = 0; i < measurementsList.Count; i++)
            {
                DynamicFlowProfilerLevel.originalMeasurements[i] = unitRatioInverted * measurementsList[i];
            }

            return true;
        }

        /// <summary>
        /// Raised on the UI thread, because the worker was started from a UI click handler. It puts
        /// the serial handlers back on every path.
        /// </summary>
        private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var delegateOpenCloseProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Application.Current.Dispatcher.BeginInvoke(delegateOpenCloseProgressBar, "");

            // Error is tested first, because reading e.Result after DoWork threw would raise an
            // exception of its own.
            if (e.Error != null || !(bool)e.Result)
            {
                mw.Effect = new BlurEffect();
                this.Close();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_msrs_fail"));
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                LevelDPFMeasurements exportMeasurements = new LevelDPFMeasurements();

                double sensorHeight = 0;
                double currentLevelInDevice = 0;
                double distance = 0;

                // The distance is recomputed here in the displayed level unit, not in mm. The file
                // stores display-unit values together with their unit names, which Import uses to
                // convert back to mm and mm/s.
                App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.sensorHeight, out sensorHeight);
                App_RegexFloatMatch.IsFloat(DynamicFlowProfilerLevel.level, out currentLevelInDevice);
                distance = sensorHeight - currentLevelInDevice;

                exportMeasurements.sensorHeight = sensorHeight;
                exportMeasurements.distance = distance;
                exportMeasurements.level = currentLevelInDevice;
                exportMeasurements.levelUnit = DynamicFlowProfilerLevel.levelUnit;
                exportMeasurements.velocityUnit = DynamicFlowProfilerLevel.velocityUnit;
                exportMeasurements.measurements = DynamicFlowProfilerLevel.originalMeasurements;

                try
                {
                    // StreamWriter with only a path creates the file or overwrites an existing
                    // one.
                    StreamWriter sw3 = new StreamWriter(this.ExportStrFilePath);
                    XmlSerializer xs3 = new XmlSerializer(exportMeasurements.GetType());
                    xs3.Serialize(sw3, exportMeasurements);
                    sw3.Close();

                    mw.Effect = new BlurEffect();
                    this.Close();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_last") + " " + MsrCnt.ToString() + " " + App_LocalizationProvider.GetLocalizedString("t_msrs_corresponding_to") + " " + DynamicFlowProfilerLevel.level + " " + DynamicFlowProfilerLevel.levelUnit + " " + App_LocalizationProvider.GetLocalizedString("t_exported_successfully"));
                    mw.Effect = null;
                    mw.Activate();
                }
                catch (Exception)
                {
                    // On a write failure, this window stays open and only the message is shown.
                    App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_msrs_fail"));
                    mw.Effect = null;
                }
            }

            //Restart timer
            this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
            this.SerialInterface.SerialPort.DataReceived += this.SerialInterface.DataReceivedHandler;
        }

        void button_ok_import_Clicked(object sender, RoutedEventArgs e)
        {
            // Only the timer handler is taken off here. Import removes the receive handler itself,
            // just before talking to the device.
            this.SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;

            //Open Dialog
            LevelDPFMeasurements measurements = new LevelDPFMeasurements();

            XmlSerializer xs2 = null;
            try
            {
                xs2 = new XmlSerializer(measurements.GetType());
            }
            catch
            {
                throw new Exception();
            }

            Microsoft.Win32.OpenFileDialog sfd = new Microsoft.Win32.OpenFileDialog();
            sfd.Filter = "XML-File | *.xml";

            if (sfd.ShowDialog() == true)
            {
                this.Effect = new BlurEffect();
                string filename = System.IO.Path.GetFileName(sfd.FileName);
                string directory = System.IO.Path.GetDirectoryName(sfd.FileName);
                string strFilePath = directory + "\\" + filename;

                try
                {
                    // The reader is disposed before the worker starts, whether or not
                    // deserialization succeeds.
                    using (StreamReader sr2 = new StreamReader(strFilePath))
                    {
                        measurements = (LevelDPFMeasurements)xs2.Deserialize(sr2);
                    }
                }
                catch
                {
                    // An unreadable or wrongly shaped file ends the import here. The timer is
                    // restored because no worker will run to do it.
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_file_not_in_correct_format_for_import"));
                    this.Close();
                    mw.Effect = null;
                    this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
                    return;
                }

                BackgroundWorker bgw_import = new BackgroundWorker();
                bgw_import.RunWorkerCompleted += bgw_import_RunWorkerCompleted;
                bgw_import.DoWork += (s, arg) =>
                {
                    if (this.Import(measurements))
                    {
                        arg.Result = true;
                    }
                    else
                    {
                        arg.Result = false;
                    }
                };

                bgw_import.RunWorkerAsync();
            }
            else
            {
                // Cancelling the file dialog leaves this window open and restores the timer.
                this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
            }
        }

        /// <summary>
        /// Sends the file's distance as a custom level point, then sends the measurements in
        /// commands of 20 values each. It returns false on the first step the device does not
        /// confirm, and no later batch is sent after that. It also returns false when the file has
        /// no measurements array.
        /// </summary>
        private bool Import(LevelDPFMeasurements measurements)
        {
            //Delegate declaration
            Dispatcher disp = Application.Current.Dispatcher;
            var delegateUpdateProgress = new UpdateProgressDelegate(UpdateProgressbar);
            var delegateOpenCloseProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
            var delegateBlurWindow = new BlurWindowDelegate(Blur);

            //Window blurring
            disp.BeginInvoke(delegateBlurWindow, null);

            //Open progress bar window
            disp.BeginInvoke(delegateOpenCloseProgressBar, App_LocalizationProvider.GetLocalizedString("t_preparing_to_import_msrs") + "...");

            double translationRatio = 1;
            double measurementsRatio = 1;

            // These are the inverse of Export's conversions. The file's level unit is scaled to mm
            // and its velocity unit to mm/s, the units the device works in.
            if (measurements.levelUnit != "mm")
            {
                translationRatio = mw.GetUnitRatio(measurements.levelUnit, "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
            }

            if (measurements.velocityUnit != "mm/s")
            {
                measurementsRatio = mw.GetUnitRatio(measurements.velocityUnit, "mm/s", App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
            }

            double distanceTranslation = measurements.distance;
            distanceTranslation *= translationRatio;

            if (measurements.measurements != null)
            {
                double[] dANew = new double[measurements.measurements.Length];
                // With a ratio of 1, the file's own array is used directly, and the freshly
                // allocated one is discarded.
                if (measurementsRatio != 1)
                {
                    for (int i = 0; i < measurements.measurements.Length; i++)
                    {
                        dANew[i] = measurementsRatio * measurements.measurements[i];
                    }
                }
                else
                {
                    dANew = measurements.measurements;
                }

                this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataReceivedHandler;

                // The device receives the distance in mm.
                string setMsrStr = "#set_dfp_custom_lvl_point=" + distanceTranslation.ToString() + "\r\n";
                string strReceived = "";

                int cnt = 100;
                this.Dispatcher.Invoke(() =>
                {
                    // Unlike the batch loops below, this one writes the command again on every
                    // pass. That is up to 100 writes 50 ms apart, about 5 s, until the
                    // confirmation appears.
                    while (!strReceived.Contains("#set_dfp_custom_lvl_point:OK") && (cnt > 0))
                    {
                        this.SerialInterface.SerialPort.Write(setMsrStr);
                        Thread.Sleep(50);
                        strReceived += this.SerialInterface.SerialPort.ReadExisting();
                        cnt--;
                    }
                });

                if (!strReceived.Contains("#set_dfp_custom_lvl_point:OK"))
                {
                    return false;
                }

                // nrOfGroupsOfMsrs is the number of values per command, not a group count. For
                // example, 47 values give 2 full commands (indices 0–19 and 20–39) and a remainder
                // of 7 (indices 40–46).
                int msrsNrOfInputs = dANew.Length;
                int nrOfGroupsOfMsrs = 20;

                int nrOfGroups = msrsNrOfInputs / nrOfGroupsOfMsrs;
                int nrOfExtraInputs = msrsNrOfInputs % nrOfGroupsOfMsrs;

                string cmd_str = "";

                for (int i = 0; i < nrOfGroups; i++)
                {
                    cmd_str = "#dfp_save_msr=";
                    for (int j = 0; j < nrOfGroupsOfMsrs; j++)
                    {
                        // The progress figure is 1-based, so the first value shows 1/47.
                        disp.BeginInvoke(delegateUpdateProgress, App_LocalizationProvider.GetLocalizedString("t_importing_msr") + " " + (((i * nrOfGroupsOfMsrs) + j + 1).ToString() + "/" + msrsNrOfInputs.ToString()), (i * nrOfGroupsOfMsrs) + j + 1, msrsNrOfInputs);
                        // Values are comma-separated, and the last one in the command ends with
                        // CRLF. InvariantCulture makes the decimal separator a '.' whatever the
                        // PC's locale.
                        if (j < nrOfGroupsOfMsrs - 1)
                        {
                            cmd_str += dANew[i * nrOfGroupsOfMsrs + j].ToString(CultureInfo.InvariantCulture) + ",";
                        }
                        else
                        {
                            cmd_str += dANew[i * nrOfGroupsOfMsrs + j].ToString(CultureInfo.InvariantCulture) + "\r\n";
                        }
                        // The 50 ms per value means building one 20-value command takes about 1 s
                        // before it is sent.
                        Thread.Sleep(50);
                    }
                    strReceived = "";

                    cnt = 100;
                    this.Dispatcher.Invoke(() =>
                    {

                        this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataReceivedHandler;

                        // Leftover input is dropped and the code waits 1 s, so an earlier
                        // confirmation cannot satisfy this batch's check.
                        this.SerialInterface.SerialPort.DiscardInBuffer();

                        Thread.Sleep(1000);

                        this.SerialInterface.SerialPort.Write(cmd_str);
                        strReceived = this.SerialInterface.SerialPort.ReadExisting();

                        // The batch is written only once. The loop just keeps reading, for up to
                        // 100 passes of 50 ms, about 5 s.
                        while (!strReceived.Contains("#dfp_save_msr:OK") && (cnt > 0))
                        {
                            strReceived += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;

                            Thread.Sleep(50);
                        }
                    });

                    if (!strReceived.Contains("#dfp_save_msr:OK"))
                    {
                        return false;
                    }
                }

                // Sends the values left after the full commands, in the same format and with the
                // same wait. For 47 values, this is indices 40 to 46 in one command.
                if (nrOfExtraInputs != 0)
                {
                    cmd_str = "#dfp_save_msr=";
                    for (int i = nrOfGroups * nrOfGroupsOfMsrs; i < msrsNrOfInputs; i++)
                    {
                        // This progress text puts spaces around the slash, unlike the full-batch
                        // text.
                        disp.BeginInvoke(delegateUpdateProgress, App_LocalizationProvider.GetLocalizedString("t_importing_msr") + " " + (i + 1).ToString() + " / " + msrsNrOfInputs.ToString(), i + 1, msrsNrOfInputs);
                        if (i < msrsNrOfInputs - 1)
                        {
                            cmd_str += dANew[i].ToString(CultureInfo.InvariantCulture) + ",";
                        }
                        else
                        {
                            cmd_str += dANew[i].ToString(CultureInfo.InvariantCulture) + "\r\n";
                        }
                        Thread.Sleep(50);
                    }
                    strReceived = "";

                    cnt = 100;
                    this.Dispatcher.Invoke(() =>
                    {
                        this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataReceivedHandler;

                        this.SerialInterface.SerialPort.DiscardInBuffer();

                        Thread.Sleep(1000);

                        this.SerialInterface.SerialPort.Write(cmd_str);
                        strReceived = this.SerialInterface.SerialPort.ReadExisting();

                        while (!strReceived.Contains("#dfp_save_msr:OK") && (cnt > 0))
                        {
                            strReceived += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;

                            Thread.Sleep(50);
                        }
                    });

                    if (!strReceived.Contains("#dfp_save_msr:OK"))
                    {
                        return false;
                    }

                    return true;
                }

                return true;
            }
            else
            {
                // An array that is present but empty does not come here. It sends the level point,
                // no batches, and returns true.
                this.NoMeasurements = true;
                return false;
            }
        }

        /// <summary>
        /// Raised on the UI thread. The window is closed and the timer handler is added back after
        /// both outcomes.
        /// </summary>
        private void bgw_import_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var delegateOpenCloseProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Application.Current.Dispatcher.BeginInvoke(delegateOpenCloseProgressBar, "");

            if (e.Error != null || !(bool)e.Result)
            {
                this.Effect = new BlurEffect();
                // NoMeasurements tells a file without measurements apart from a device that did
                // not confirm.
                if (this.NoMeasurements)
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_file_has_0_msrs"));
                }
                else
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_import_msrs_fail"));
                }
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }
            else
            {               
                // The table page is refreshed before the success message, which is shown before
                // the window closes.
                this.WL_DFPTablePage.RefreshTable(false);

                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_import_msrs_success"));
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }

            //Restart timer
            this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
            // Import took the receive handler off the port when it had values to send; it is put
            // back once (removing first keeps it single when Import never took it off).
            this.SerialInterface.SerialPort.DataReceived -= this.SerialInterface.DataReceivedHandler;
            this.SerialInterface.SerialPort.DataReceived += this.SerialInterface.DataReceivedHandler;
        }

        /// <summary>
        /// Method <c>button_cancelImport_Clicked</c> closes the window and sets the main window effect to null.
        /// <param name="sender"> Sender object </param>
        /// <param name="e"> Event arguments</param>
        /// <returns> [Void] </returns>
        /// <remarks> Method is called when cancel button is clicked. </remarks>
        /// </summary>
        void button_cancelImport_Clicked(object sender, RoutedEventArgs e)
        {
            Close();            
            this.mw.Effect = null;
            this.mw.Activate();
        }

    }
}
