/*
 * Exports per-level flow-profiler measurements from a serial device to XML files and imports such
 * files back into the device, in one window whose export or import panel is chosen at
 * construction. On export, the button handler reads each level's text and scrollbar count from the
 * UI and converts levels and distances to millimetres. A BackgroundWorker then runs Export, which
 * requests each level's values over the serial port and serializes one LevelDPFMeasurements file
 * per level. On import, the handler deserializes the chosen files on the UI thread, and a
 * BackgroundWorker runs Import, which sends each level's point and then its values in chunks of
 * 20. Both paths detach the SerialInterface timer handler before serial traffic, reattach it on
 * every exit, and report progress through a separate progress window driven by dispatcher calls.
 */
using LiveCharts;
using LiveCharts.Wpf;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Xml.Serialization;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for DynamicFlowProfilerImportExportAllWindow.xaml
    /// </summary>
    public partial class DynamicFlowProfilerImportExportAllWindow : Window
    {
        private DynamicFlowProfilerPage DynamicFlowProfilerPage;
        /// <summary>
        /// Keeps the page, serial interface and sensor height for later use; importExport only
        /// picks which panel is visible, so one instance serves one direction.
        /// </summary>
        public DynamicFlowProfilerImportExportAllWindow(DynamicFlowProfilerPage dynamicFlowProfilePage, SerialInterface serialInterface, double sensorHeight, ImportExportEnum importExport)
        {
            InitializeComponent();
            DynamicFlowProfilerPage = dynamicFlowProfilePage;
            SerialInterface = serialInterface;
            SensorHeight = sensorHeight;

            // The hint is appended to whatever text the XAML already gives the warning block, so
            // it appears after that warning.
            textblock_importWarning.Text += "\n\nExisting measurements can be cleared before importing the new measurements by closing this window" +
                " and clicking the 'Reset all measurements' button next to the 'Import measurements' button.";

            if (importExport == ImportExportEnum.Export)
            {
                stackpanel_export.Visibility = Visibility.Visible;
                stackpanel_import.Visibility = Visibility.Collapsed;
            }
            else
            {
                stackpanel_export.Visibility = Visibility.Collapsed;
                stackpanel_import.Visibility = Visibility.Visible;

                // The import window's height is fitted to the title, warning and cancel button
                // plus their bottom margins, with 30 pixels added; this relies on those elements
                // having explicit Height values.
                this.Height = textblock_titleImport.Height + textblock_titleImport.Margin.Bottom + textblock_importWarning.Height + textblock_importWarning.Margin.Bottom + button_cancelImport.Height + 30;
            }

            // The main window is cast to MainWindow because its unit tables, formatting helper and
            // selected device are used during export and import; making it the owner keeps this
            // window above it.
            mw = (MainWindow)Application.Current.MainWindow;
            this.Owner = mw;
        }

        /// <summary>
        /// Its SerialPort carries every device command here, and its timer's OnTimedEvent handler
        /// is detached while a transfer runs.
        /// </summary>
        private SerialInterface SerialInterface;
        /// <summary>
        /// Sensor height in the device's current level unit; each level's distance is SensorHeight
        /// minus the level.
        /// </summary>
        private double SensorHeight;
        private MainWindow mw;

        /// <summary>
        /// Mirrors a level's count scrollbar into its label: the scrollbar's parent panel holds, as
        /// its second child, a panel whose second child is the label. Convert.ToInt32 rounds halves
        /// to even, so 2.5 shows as 2.
        /// </summary>
        public void scrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var scrollbar = (ScrollBar)sender;
            ((TextBlock)((StackPanel)((StackPanel)scrollbar.Parent).Children[1]).Children[1]).Text = Convert.ToInt32(scrollbar.Value).ToString();
        }

        /// <summary>
        /// Delegate types used to queue Blur, progress updates and the progress window onto the
        /// dispatcher from the background workers.
        /// </summary>
        public delegate void BlurWindowDelegate();
        /// <summary>
        /// Export and Import queue this through the dispatcher because they run off the UI thread.
        /// </summary>
        public void Blur()
        {
            this.Effect = new BlurEffect();
        }

        /// <summary>
        /// Created by ShowProgressBar and used by UpdateProgressbar, so a progress update must be
        /// dispatched after ShowProgressBar has run.
        /// </summary>
        private BytesTransferredProgressBar MeasurementsProgressBar;

        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
        /// <summary>
        /// Runs on the UI thread through the dispatcher, once per measurement; currentValue is the
        /// running count over all levels, not within one level.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }

        public delegate void OpenCloseProgressBarDelegate(string text, int maximum);
        /// <summary>
        /// Each call creates a fresh progress window and replaces the reference; both the main
        /// window and this one are blurred while it shows.
        /// </summary>
        public void ShowProgressBar(string text, int maximum)
        {
            MeasurementsProgressBar = new BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            MeasurementsProgressBar.progressBar_bytes.Maximum = maximum;

            mw.Effect = new BlurEffect();
            this.Effect = new BlurEffect();
            MeasurementsProgressBar.Show();
        }
        /// <summary>
        /// The parameters let this share OpenCloseProgressBarDelegate with ShowProgressBar; it
        /// closes the current progress window if one was opened.
        /// </summary>
        public void CloseProgressBar(string text, int maximum)
        {
            if (MeasurementsProgressBar != null)
            {
                MeasurementsProgressBar.Close();
            }
        }

        /// <summary>
        /// Closes without exporting; the main window's blur is cleared and focus is returned to it.
        /// </summary>
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Full path chosen in the save dialog; Export derives one file name per level from it.
        /// </summary>
        string ExportStrFilePath;

        /// <summary>
        /// Units of the selected device when export starts; they are written into every exported
        /// file.
        /// </summary>
        string LevelUnit;
        string VelocityUnit;

        /// <summary>
        /// Per-level arrays filled in the order of stackpanel_levels: levels and distances as
        /// formatted strings in the device unit, their whole-millimetre strings, and the requested
        /// counts.
        /// </summary>
        string[] Levels;
        string[] LevelsInMm;
        string[] Distances;
        string[] DistancesInMm;
        double SensorHeightInMm;
        string[] Cnts;
        /// <summary>
        /// Total requested measurements over all levels, used as the progress maximum in Export;
        /// each export click adds to it.
        /// </summary>
        int MsrCnt;
        /// <summary>
        /// Multipliers from the device units to millimetres; left at 1 when the unit already is mm
        /// or mm/s.
        /// </summary>
        double LevelRatio = 1;
        double VelocityRatio = 1;
        /// <summary>
        /// Collects the export plan from the UI, then asks for a file and starts Export on a
        /// BackgroundWorker; nothing is sent to the device unless a path is chosen.
        /// </summary>
        private void button_export_Clicked(object sender, RoutedEventArgs e)
        {
            LevelUnit = mw.LXunits[mw.SelectedDeviceIndex];
            VelocityUnit = mw.Wunits[mw.SelectedDeviceIndex];

            if (LevelUnit != "mm")
            {
                // Example: if GetUnitRatio returned 10, a level of 50 would be stored as 500 in
                // LevelsInMm.
                LevelRatio = mw.GetUnitRatio(LevelUnit, "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
            }
            if (VelocityUnit != "mm/s")
            {
                VelocityRatio = mw.GetUnitRatio("mm/s", VelocityUnit, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
            }

            int levelCnt = stackpanel_levels.Children.Count;

            Levels = new string[levelCnt];
            LevelsInMm = new string[levelCnt];
            Distances = new string[levelCnt];
            DistancesInMm = new string[levelCnt];
            Cnts = new string[levelCnt];

            for (int iLevel = 0; iLevel < levelCnt; iLevel++)
            {
                var spLevel = (StackPanel)stackpanel_levels.Children[iLevel];
                // The level label is read as a number followed by a space and then the unit; only
                // the first token is parsed.
                var levelStrArr = ((TextBlock)spLevel.Children[0]).Text.Split(new string[] { " " }, StringSplitOptions.None);
                double level = 0;
                RegexFloatMatch.IsFloat(levelStrArr[0], out level);
                Levels[iLevel] = mw.formatLevelStringForChannelProfile(level);
                // Convert.ToInt32 rounds to the nearest integer with halves to even, so 12.5 mm
                // becomes 12.
                int levelMm = Convert.ToInt32(level * LevelRatio);
                LevelsInMm[iLevel] = levelMm.ToString();

                // Computed in the device unit before conversion; a sensor height of 2000 and a
                // level of 500 give 1500.
                double distance = (SensorHeight - level);
                Distances[iLevel] = mw.formatLevelStringForChannelProfile(distance);

                // In mm the distance is already in millimetres, so only other units are
                // multiplied.
                if (LevelUnit != "mm")
                {
                    distance *= LevelRatio;
                    SensorHeightInMm = SensorHeight * LevelRatio;
                }

                int distanceMm = Convert.ToInt32(distance);
                DistancesInMm[iLevel] = distanceMm.ToString();

                // The count comes from the scrollbar in the row's second panel; a count of 0 makes
                // Export skip the device request for that level.
                int cnt = Convert.ToInt32(((ScrollBar)((StackPanel)spLevel.Children[1]).Children[0]).Value);
                MsrCnt += cnt;
                Cnts[iLevel] = cnt.ToString();
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.Filter = "XML-File | *.xml";

            if (dlg.ShowDialog() == true)
            {
                // The chosen path is rebuilt by joining its directory and file name with a
                // backslash.
                var filepath = System.IO.Path.GetFileName(dlg.FileName);
                var directorypath = System.IO.Path.GetDirectoryName(dlg.FileName);
                string Path = directorypath + "\\" + filepath;
                ExportStrFilePath = Path;

                // Export's bool return becomes the Result read in bgw_export_RunWorkerCompleted,
                // and an exception thrown inside it arrives there as e.Error.
                BackgroundWorker bgw_export = new BackgroundWorker();
                bgw_export.RunWorkerCompleted += bgw_export_RunWorkerCompleted;
                bgw_export.DoWork += (object s, DoWorkEventArgs arg) =>
                {
                    var br = Export();
                    if (br)
                    {
                        arg.Result = true;
                        return;
                    }
                    else
                    {
                        arg.Result = false;
                        return;
                    }
                };

                bgw_export.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each level it requests the stored values by distance in
        /// mm, parses the reply, scales values with VelocityRatio and writes one XML file; it
        /// returns false as soon as a level gets no OK reply, keeping files already written for
        /// earlier levels.
        /// </summary>
        private bool Export()
        {
            var dispatcher = Application.Current.Dispatcher;

            var progressDelegate = new UpdateProgressDelegate(UpdateProgressbar);
            var progressBarDelegate = new OpenCloseProgressBarDelegate(ShowProgressBar);
            var blurDelegate = new BlurWindowDelegate(Blur);

            // Blur and the progress window are queued with BeginInvoke, so the worker does not
            // wait for the UI thread here.
            dispatcher.BeginInvoke(blurDelegate, new object[] { });

            // Detached before the first request so the timer's elapsed events no longer call
            // OnTimedEvent during the transfer; bgw_export_RunWorkerCompleted reattaches it.
            SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;
            Thread.Sleep(500);

            // Queued before any progress update, so MeasurementsProgressBar exists when
            // UpdateProgressbar first runs.
            dispatcher.BeginInvoke(progressBarDelegate, new object[] { "Preparing to export measurements...", MsrCnt });
            Thread.Sleep(100);

            int cntAll = 0;

            for (int iDist = 0; iDist < Distances.Length; iDist++)
            {
                // Stays null for a level whose count is 0, and that null is what gets serialized
                // for the level.
                double[] measurements = null;
                double doubleVal = 0;
                // The distance is parsed back from its millimetre string and converted to an
                // integer again for the command.
                RegexFloatMatch.IsFloat(DistancesInMm[iDist], out doubleVal);
                int intVal = Convert.ToInt32(doubleVal);

                // Example: a distance of 1500 mm and a count of 30 give "#dfp_print_msrs=1500,30r"
                // followed by a newline.
                string getString = "#dfp_print_msrs=" + intVal.ToString() + "," + Cnts[iDist] + "r" + "\n";

                string recString = "";
                int cnt = 500;

                if (Convert.ToInt32(Cnts[iDist]) != 0)
                {
                    // The exchange runs on the UI thread via Invoke, so the worker blocks until it
                    // ends; the input buffer is cleared and a second waited before writing, so the
                    // reply is read from an emptied buffer.
                    this.Dispatcher.Invoke(() =>
                    {
                        SerialInterface.SerialPort.DiscardInBuffer();
                        Thread.Sleep(1000);

                        this.SerialInterface.SerialPort.Write(getString);
                        recString += this.SerialInterface.SerialPort.ReadExisting();
                        // Polls every 50 ms for at most 500 rounds, about 25 seconds; a reply
                        // containing "#Error" discards what was read and resends the same request.
                        while (!recString.Contains("#dfp_print_msrs:OK") && cnt > 0)
                        {
                            if (recString.Contains("#Error"))
                            {
                                recString = "";
                                this.SerialInterface.SerialPort.Write(getString);
                            }

                            recString += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;
                            Thread.Sleep(50);
                        }
                    });

                    // Without the OK marker the export stops here and returns false.
                    if (!recString.Contains("#dfp_print_msrs:OK"))
                    {
                        return false;
                    }

                    // The reply is cut at each "#dfp_print_msrs:" marker; a segment containing ';'
                    // carries its values after the first ';' as a comma-separated list.
                    var recStrArrayOne = recString.Split(new string[] { "#dfp_print_msrs:" }, StringSplitOptions.None);

                    int measCnt = 0;
                    measurements = new double[Convert.ToInt32(Cnts[iDist])];
                    for (int iStr = 0; iStr < recStrArrayOne.Length; iStr++)
                    {
                        if (recStrArrayOne[iStr].Contains(";"))
                        {
                            var measurementsArray = recStrArrayOne[iStr].Split(new string[] { ";" }, StringSplitOptions.None);
                            var measurementsArrayStr = measurementsArray[1].Split(new string[] { "," }, StringSplitOptions.None);
                            // The last comma-separated field of each segment is not parsed, and
                            // measCnt never exceeds the requested count; if fewer values arrive,
                            // the remaining entries stay 0.
                            for (int i = 0; i < measurementsArrayStr.Length - 1 && measCnt < measurements.Length; i++)
                            {
                                // Progress is set synchronously with Invoke, showing this level's
                                // position and the overall count cntAll+1 of MsrCnt.
                                dispatcher.Invoke(progressDelegate, new object[] { "Exporting measurements for level " + Levels[iDist] + " " + LevelUnit + ": " + (measCnt + 1).ToString() + "/" + Cnts[iDist], cntAll + 1, MsrCnt });
                                double measurement = 0;
                                RegexFloatMatch.IsFloat(measurementsArrayStr[i], out measurement);
                                // Values are multiplied by VelocityRatio before being stored, so
                                // files hold them in the converted unit.
                                measurements[measCnt] = measurement * VelocityRatio;
                                measCnt++;
                                cntAll++;
                                Thread.Sleep(50);
                            }
                        }
                    }
                }
                
                // One record per level; distance and level are parsed back from their formatted
                // strings in the device unit.
                var ldm = new LevelDPFMeasurements();
                ldm.sensorHeight = SensorHeight;
                RegexFloatMatch.IsFloat(Distances[iDist], out ldm.distance);
                RegexFloatMatch.IsFloat(Levels[iDist], out ldm.level);
                ldm.levelUnit = LevelUnit;
                ldm.velocityUnit = VelocityUnit;
                ldm.measurements = measurements;

                // "data.xml" with level 250 mm becomes "data_250mm.xml". Only a final ".xml" in
                // any letter case is replaced.
                var basePath = ExportStrFilePath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? ExportStrFilePath.Substring(0, ExportStrFilePath.Length - 4) : ExportStrFilePath;
                // Each level gets its own file, and an existing file with that name is
                // overwritten.
                var sw = new System.IO.StreamWriter(basePath + "_" + LevelsInMm[iDist] + "mm.xml");
                XmlSerializer xml = null;
                // A serializer construction failure is rethrown as a plain Exception, which the
                // worker reports as e.Error, so the completion handler shows the failure message.
                try
                { xml = new XmlSerializer(ldm.GetType()); }
                catch
                {
                    throw new Exception();
                }
                xml.Serialize(sw, ldm);
                sw.Close();

                // Each level's array, null included, is also kept in AllMeasurements for the
                // lifetime of this window.
                AllMeasurements.Add(measurements);
            }

            return true;
        }

        /// <summary>
        /// Runs on the UI thread after Export. The short-circuit || reads e.Result only when
        /// e.Error is null, since reading Result after a worker exception throws.
        /// </summary>
        private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var progressBarDelegate = new OpenCloseProgressBarDelegate(CloseProgressBar);
            // Closing the progress window is queued, so it happens after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(progressBarDelegate, new object[] { "", 0 });
            if (e.Error != null || !((bool)e.Result))
            {
                // In both outcomes this window closes first, then the message shows over a blurred
                // main window, which is unblurred and activated once the message returns.
                mw.Effect = new BlurEffect();
                this.Close();
                MessageBoxWindow.Show("", "Failed to export all measurements, please try again.");
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                mw.Effect = new BlurEffect();
                this.Close();
                MessageBoxWindow.Show("", "All measurements successfully exported.");
                mw.Effect = null;
                mw.Activate();
            }
            // Reattached in both outcomes, undoing the detach done in Export.
            SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Export only appends to this list, one entry per level in order.
        /// </summary>
        private System.Collections.Generic.List<double[]> AllMeasurements = new System.Collections.Generic.List<double[]>();

        /// <summary>
        /// Detaches the timer handler, deserializes every chosen file on the UI thread, counts the
        /// values, then hands the records to Import on a BackgroundWorker. Each exit reattaches the
        /// handler: dialog cancel here, a bad file in the catch, and otherwise
        /// bgw_import_RunWorkerCompleted.
        /// </summary>
        public void button_okImport_Clicked(object sender, RoutedEventArgs e)
        {
            SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;

            LevelDPFMeasurements levelDPFMeasurements = new LevelDPFMeasurements();
            XmlSerializer xml = null;
            try
            { xml = new XmlSerializer(levelDPFMeasurements.GetType()); }
            catch
            {
                throw new Exception();
            }

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "XML-File | *.xml";
            // Several levels can be imported in one run; files are processed in the order the
            // dialog returns them.
            dlg.Multiselect = true;
            if (dlg.ShowDialog() == true)
            {
                Effect = new BlurEffect();

                int levelCnt = 0;
                int fileCnt = dlg.FileNames.Length;
                LevelDPFMeasurements[] allMeasurements = new LevelDPFMeasurements[fileCnt];
                foreach (var FileName in dlg.FileNames)
                {
                    var filepath = System.IO.Path.GetFileName(FileName);
                    var directorypath = System.IO.Path.GetDirectoryName(FileName);
                    string Path = directorypath + "\\" + filepath;
                    var sr = new StreamReader(Path);

                    try
                    {
                        // Any deserialization error aborts the whole import before anything is
                        // sent to the device, even when earlier files were read.
                        levelDPFMeasurements = (LevelDPFMeasurements)xml.Deserialize(sr);
                    }
                    catch
                    {
                        sr.Close();
                        this.mw.Effect = new BlurEffect();
                        MessageBoxWindow.Show("", "Cannot import file " + filepath + " because it is not in the correct format!");
                        this.Close();
                        this.mw.Effect = null;
                        SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
                        return;
                    }

                    allMeasurements[levelCnt] = levelDPFMeasurements;
                    levelCnt++;

                    sr.Close();
                }

                // Total values across all files, skipping records without values; it is the
                // progress maximum in Import.
                int allMsrCnt = 0;
                for (int iLevels = 0; iLevels < allMeasurements.Length; iLevels++)
                {
                    if (allMeasurements[iLevels].measurements != null)
                    {
                        allMsrCnt += allMeasurements[iLevels].measurements.Length;
                    }
                }

                BackgroundWorker bgw_import = new BackgroundWorker();
                bgw_import.RunWorkerCompleted += bgw_import_RunWorkerCompleted;
                bgw_import.DoWork += (object s, DoWorkEventArgs arg) =>
                {
                    var br = Import(allMeasurements, allMsrCnt);
                    if (br)
                    {
                        arg.Result = true;
                        return;
                    }
                    else
                    {
                        arg.Result = false;
                        return;
                    }
                };

                bgw_import.RunWorkerAsync();
            }
            else
            {
                SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
            }
        }

        /// <summary>
        /// Runs on the worker thread. For each record it converts the distance to mm, sets it as a
        /// custom level point, then sends the values in chunks of 20 per "#dfp_save_msr=" command.
        /// A failure does not stop the loop: br becomes false and stays false while the remaining
        /// levels are still sent.
        /// </summary>
        private bool Import(LevelDPFMeasurements[] allMeasurements, int allMsrCnt)
        {
            var dispatcher = Application.Current.Dispatcher;

            var progressDelegate = new UpdateProgressDelegate(UpdateProgressbar);
            var progressBarDelegate = new OpenCloseProgressBarDelegate(ShowProgressBar);
            var blurDelegate = new BlurWindowDelegate(Blur);

            bool br = true;

            dispatcher.BeginInvoke(blurDelegate, new object[] { });

            // Reset for every record, because each file carries its own units.
            double LevelRatio = 1;
            double VelocityRatio = 1;

            dispatcher.BeginInvoke(progressBarDelegate, new object[] { "Preparing to import measurements...", allMsrCnt });

            int cntAll = 0;
            for (int iLevel = 0; iLevel < allMeasurements.Length; iLevel++)
            {
                LevelDPFMeasurements levelDPFMeasurements = allMeasurements[iLevel];
                LevelRatio = 1;
                VelocityRatio = 1;

                if (levelDPFMeasurements.levelUnit != "mm")
                {
                    LevelRatio = mw.GetUnitRatio(levelDPFMeasurements.levelUnit, "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                }
                if (levelDPFMeasurements.velocityUnit != "mm/s")
                {
                    VelocityRatio = mw.GetUnitRatio(levelDPFMeasurements.velocityUnit, "mm/s", MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
                }

                // The device point is the stored distance, not the level, in mm; with a ratio of
                // 10 a distance of 150 becomes 1500.
                double height = levelDPFMeasurements.distance;
                height *= LevelRatio;

                // A record without values still passes through the loop but sends nothing to the
                // device.
                if (levelDPFMeasurements.measurements != null)
                {
                    double[] measurements = new double[levelDPFMeasurements.measurements.Length];
                    // With a ratio of 1 the deserialized array is used directly instead of a
                    // scaled array.
                    if (VelocityRatio != 1)
                    {
                        for (int iMsr = 0; iMsr < levelDPFMeasurements.measurements.Length; iMsr++)
                        {
                            measurements[iMsr] = VelocityRatio * levelDPFMeasurements.measurements[iMsr];
                        }
                    }
                    else
                    {
                        measurements = levelDPFMeasurements.measurements;
                    }

                    // Invariant culture keeps '.' as the decimal separator whatever the system
                    // locale.
                    string setString = "#set_dfp_custom_lvl_point=" + height.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";

                    string recString = "";
                    int cnt = 100;

                    // Resends every 50 ms until OK appears or 100 tries pass, about 5 seconds;
                    // replies accumulate in recString across tries.
                    this.Dispatcher.Invoke(() =>
                    {
                        while (!recString.Contains("#set_dfp_custom_lvl_point:OK") && cnt > 0)
                        {
                            this.SerialInterface.SerialPort.Write(setString);
                            Thread.Sleep(50);
                            recString += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;
                        }
                    });

                    // If the point is not confirmed, this level's values are not sent.
                    if (!recString.Contains("#set_dfp_custom_lvl_point:OK"))
                    {
                        br = false ? false : false;
                    }

                    else
                    {
                        int measurementsCount = measurements.Length;

                        // Example: 45 values give 2 full chunks and a remainder of 5, so three
                        // commands carry 20, 20 and 5 values.
                        int chunkSize = 20;
                        int numberOfChunks = measurementsCount / chunkSize;
                        int extraChunkSize = measurementsCount % chunkSize;
                        string saveString = "";

                        for (int curChunk = 0; curChunk < numberOfChunks; curChunk++)
                        {
                            saveString = "#dfp_save_msr=";
                            for (int iMsr = 0; iMsr < chunkSize; iMsr++)
                            {
                                string infoString = "Importing measurements for level " + levelDPFMeasurements.level.ToString() + " "
                                    + levelDPFMeasurements.levelUnit + ": " + ((curChunk * chunkSize) + iMsr + 1).ToString() + "/" + measurementsCount.ToString();
                                // Progress is queued per value with BeginInvoke, paced by the 50
                                // ms pause; cntAll counts values over all levels.
                                dispatcher.BeginInvoke(progressDelegate, new object[] { infoString, cntAll + 1, allMsrCnt });
                                // Values are comma-separated, and the last value of the chunk ends
                                // with a CR LF instead.
                                if (iMsr < chunkSize - 1)
                                {
                                    saveString += measurements[(int)(curChunk * chunkSize) + iMsr].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                                    cntAll++;
                                }
                                else
                                {
                                    saveString += measurements[(int)(curChunk * chunkSize) + iMsr].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
                                    cntAll++;
                                }
                                Thread.Sleep(50);
                            }

                            recString = "";
                            cnt = 100;

                            // Clears the input buffer, waits a second, writes the chunk, then
                            // polls every 50 ms up to 100 times for "#dfp_save_msr:OK".
                            this.Dispatcher.Invoke(() =>
                            {
                                SerialInterface.SerialPort.DiscardInBuffer();
                                Thread.Sleep(1000);

                                this.SerialInterface.SerialPort.Write(saveString);
                                recString = this.SerialInterface.SerialPort.ReadExisting();
                                while (!recString.Contains("#dfp_save_msr:OK") && cnt > 0)
                                {
                                    recString += this.SerialInterface.SerialPort.ReadExisting();
                                    cnt--;
                                    Thread.Sleep(50);
                                }
                            });

                            // A chunk without OK marks the import failed, but the next chunk is
                            // still sent.
                            if (!recString.Contains("#dfp_save_msr:OK"))
                            {
                                br = false ? false : false;
                            }
                        }

                        // The remainder goes out in one final shorter command built the same way.
                        if (extraChunkSize != 0)
                        {
                            saveString = "#dfp_save_msr=";
                            for (int iMsr = numberOfChunks * chunkSize; iMsr < measurementsCount; iMsr++)
                            {
                                string infoString = "Importing measurements for level " + levelDPFMeasurements.level.ToString() + " "
                                    + levelDPFMeasurements.levelUnit + ": " + (iMsr + 1).ToString() + " / " + measurementsCount.ToString();
                                dispatcher.BeginInvoke(progressDelegate, new object[] { infoString, cntAll + 1, allMsrCnt });
                                if (iMsr < measurementsCount - 1)
                                {
                                    saveString += measurements[iMsr].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                                    cntAll++;
                                }
                                else
                                {
                                    saveString += measurements[iMsr].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
                                    cntAll++;
                                }
                                Thread.Sleep(50);
                            }

                            recString = "";
                            cnt = 100;

                            this.Dispatcher.Invoke(() =>
                            {
                                SerialInterface.SerialPort.DiscardInBuffer();
                                Thread.Sleep(1000);


                                this.SerialInterface.SerialPort.Write(saveString);
                                recString = this.SerialInterface.SerialPort.ReadExisting();
                                while (!recString.Contains("#dfp_save_msr:OK") && cnt > 0)
                                {
                                    recString += this.SerialInterface.SerialPort.ReadExisting();
                                    cnt--;
                                    Thread.Sleep(50);
                                }
                            });

                            if (!recString.Contains("#dfp_save_msr:OK"))
                            {
                                br = false ? false : false;
                            }
                            else
                            {
                                // Keeps br unchanged; each level that finished sending is followed
                                // by a 500 ms pause.
                                br = br ? true : false;
                                Thread.Sleep(500);
                            }
                        }

                        else
                        {
                            br = br ? true : false;
                            Thread.Sleep(500);
                        }
                    }
                }
                else
                {
                    // Even with no values the progress text is updated, showing 0 / 0 for that
                    // level.
                    string infoString = "Importing measurements for level " + levelDPFMeasurements.level.ToString() + " "
                    + levelDPFMeasurements.levelUnit + ": 0 / 0";
                    dispatcher.BeginInvoke(progressDelegate, new object[] { infoString, cntAll + 1, allMsrCnt });
                    br = br ? true : false;
                    Thread.Sleep(500);
                }
            }
            return br;
        }

        /// <summary>
        /// Runs on the UI thread after Import; unlike export, the message shows before this window
        /// closes, and the page's ClearStackpanel runs for both outcomes.
        /// </summary>
        private void bgw_import_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var progressBarDelegate = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Application.Current.Dispatcher.BeginInvoke(progressBarDelegate, new object[] { "", 0 });
            if (e.Error != null || !((bool)e.Result))
            {
                this.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Failed to import all measurements, please try again.");
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                this.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Successfully imported all measurements.");
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }

            DynamicFlowProfilerPage.ClearStackpanel();
            // Undoes the detach done in button_okImport_Clicked.
            SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Closes without reading any file; the timer handler has not been detached at this point.
        /// </summary>
        public void button_cancelImport_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
