/*
 * Exports a level's stored velocity measurements from a device over a serial link into an XML
 * file, or imports such a file back to the device, depending on the mode the constructor was
 * given. Each direction opens a file dialog on the UI thread and then runs a BackgroundWorker; the
 * serial exchanges are marshalled back to the window's dispatcher with Invoke, and progress is
 * shown in a separate BytesTransferredProgressBar window. While a transfer runs, OnTimedEvent is
 * detached from SerialInterface.timer, and each completion handler attaches it again. Export first
 * fills DynamicFlowProfilerLevel.originalMeasurements and then serializes a LevelDPFMeasurements
 * record; import deserializes that record and sends its values in blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace TalveVio
{
    public partial class DynamicFlowProfilerImportExportWindow : Window
    {
        /// <summary>
        /// Main window of the application; used as owner, for its blur effect, and for the unit
        /// lists indexed by SelectedDeviceIndex.
        /// </summary>
        private MainWindow mw;
        private DynamicFlowProfilerTablePage DynamicFlowProfilerTablePage;
        private DynamicFlowProfilerLevel DynamicFlowProfilerLevel;
        private SerialInterface SerialInterface;
        /// <summary>
        /// Starts at the level's status5 value and then follows the scrollbar; it is the count
        /// requested on export and the count shown in the success message.
        /// </summary>
        private int MsrCnt;
        /// <summary>
        /// Null until ShowProgressBar creates it; UpdateProgressbar needs it to exist, and
        /// CloseProgressBar checks it for null.
        /// </summary>
        private BytesTransferredProgressBar MeasurementsProgressBar;
        /// <summary>
        /// Set by the export button handler before its worker starts, and read by
        /// bgw_export_RunWorkerCompleted to write the XML.
        /// </summary>
        private string ExportStrFilePath;
        /// <summary>
        /// Set only by Import when the file holds no values, so bgw_import_RunWorkerCompleted can
        /// show the zero-measurements message instead of the generic failure.
        /// </summary>
        private bool NoMeasurements;

        /// <summary>
        /// The status5 value is the largest count that can be exported, and the slider starts at
        /// half of it by integer division; for example, 101 gives a starting count of 50. Import
        /// mode shows the warning panel and returns early, and export mode shows the export panel.
        /// </summary>
        public DynamicFlowProfilerImportExportWindow(DynamicFlowProfilerTablePage dynamicFlowProfilerTablePage, SerialInterface serialInterface, ImportExportEnum importExport)
        {
            InitializeComponent();
            mw = (MainWindow)Application.Current.MainWindow;
            Owner = mw;
            this.DynamicFlowProfilerTablePage = dynamicFlowProfilerTablePage;
            this.DynamicFlowProfilerLevel = this.DynamicFlowProfilerTablePage.DynamicFlowProfilerLevel;
            this.SerialInterface = serialInterface;
            MsrCnt = Convert.ToInt32(this.DynamicFlowProfilerLevel.status5);
            textblock_msrCntMinValue.Text = "0";
            textblock_msrCntMaxValue.Text = MsrCnt.ToString();
            textblock_msrCntCurrentValue.Text = (MsrCnt / 2).ToString();
            scrollbar_msrCnt.Maximum = MsrCnt;
            scrollbar_msrCnt.Value = MsrCnt / 2;
            string title = "Level = " + this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit;
            textblock_titleExport.Text = title;
            textblock_titleWarning.Text = title;
            textblock_warning.Text += "\n\nExisting measurements can be cleared before importing the new measurements by closing this window and clicking the 'Reset' button above the 'Import measurements' button.";
            if (importExport == ImportExportEnum.Import)
            {
                stackpanel_export.Visibility = Visibility.Collapsed;
                stackpanel_warning.Visibility = Visibility.Visible;
                return;
            }
            stackpanel_warning.Visibility = Visibility.Collapsed;
            stackpanel_export.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Convert.ToInt32 rounds the double to the nearest integer (ties to even, so 12.5 becomes
        /// 12), keeping MsrCnt whole.
        /// </summary>
        private void scrollbar_msrCnt_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollBar = (ScrollBar)sender;
            MsrCnt = Convert.ToInt32(scrollBar.Value);
            textblock_msrCntCurrentValue.Text = MsrCnt.ToString();
        }

        /// <summary>
        /// Removes the blur that ShowProgressBar or a failure path put on the main window, then
        /// gives it focus back.
        /// </summary>
        private void button_close_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Posted from the worker through BlurWindowDelegate, because an effect can only be set on
        /// the window's own thread.
        /// </summary>
        public void Blur()
        {
            this.Effect = new BlurEffect();
        }

        /// <summary>
        /// Precondition: ShowProgressBar must already have run, since this writes straight into
        /// MeasurementsProgressBar.
        /// </summary>
        public void UpdateProgressbar(string text, double currentValue, double maxValue)
        {
            MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            MeasurementsProgressBar.textblock_percent.Text = text;
        }

        /// <summary>
        /// Blurs both the main window and this one, then shows the progress window without
        /// blocking.
        /// </summary>
        public void ShowProgressBar(string text)
        {
            MeasurementsProgressBar = new BytesTransferredProgressBar();
            MeasurementsProgressBar.textblock_percent.Text = text;
            mw.Effect = new BlurEffect();
            this.Effect = new BlurEffect();
            MeasurementsProgressBar.Show();
        }

        /// <summary>
        /// Shares OpenCloseProgressBarDelegate with ShowProgressBar so both can be posted through
        /// the dispatcher.
        /// </summary>
        public void CloseProgressBar(string text)
        {
            if (MeasurementsProgressBar != null)
            {
                MeasurementsProgressBar.Close();
            }
        }

        /// <summary>
        /// The worker result is true only when Export returns true; an exception thrown by Export
        /// arrives in e.Error of the completed handler.
        /// </summary>
        private void button_ok_export_Clicked(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "XML-File | *.xml";
            if (saveFileDialog.ShowDialog() == true)
            {
                string fileName = Path.GetFileName(saveFileDialog.FileName);
                string directory = Path.GetDirectoryName(saveFileDialog.FileName);
                // The chosen path is rebuilt from its directory and file name, joined with a
                // backslash.
                ExportStrFilePath = directory + "\\" + fileName;
                BackgroundWorker worker = new BackgroundWorker();
                worker.RunWorkerCompleted += bgw_export_RunWorkerCompleted;
                worker.DoWork += (s, arg) =>
                {
                    if (Export())
                    {
                        arg.Result = true;
                        return;
                    }
                    arg.Result = false;
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the worker thread and asks the device for the last MsrCnt values at the current
        /// level's distance. It parses the reply and stores the values, converted to the selected
        /// velocity unit, in originalMeasurements; it returns false when no OK reply arrives.
        /// </summary>
        private bool Export()
        {
            Dispatcher dispatcher = Application.Current.Dispatcher;
            UpdateProgressDelegate updateProgress = new UpdateProgressDelegate(UpdateProgressbar);
            OpenCloseProgressBarDelegate showProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
            BlurWindowDelegate blurWindow = new BlurWindowDelegate(Blur);
            dispatcher.BeginInvoke(blurWindow);
            // Stops the timer from calling OnTimedEvent while this exchange uses the port;
            // bgw_export_RunWorkerCompleted adds the handler back.
            this.SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;
            Thread.Sleep(500);
            dispatcher.BeginInvoke(showProgressBar, "Preparing to export measurements...");
            Thread.Sleep(100);
            List<double> values = new List<double>();
            double level = 0d;
            double sensorHeight = 0d;
            RegexFloatMatch.IsFloat(this.DynamicFlowProfilerLevel.level, out level);
            RegexFloatMatch.IsFloat(this.DynamicFlowProfilerLevel.sensorHeight, out sensorHeight);
            // Distance from the sensor down to the level; for example, sensorHeight 2.5 and level
            // 1.0 give 1.5 in the selected level unit. It is then scaled by GetUnitRatio into mm.
            double distance = sensorHeight - level;
            double levelRatio = 1d;
            if (mw.LXunits[mw.SelectedDeviceIndex] != "mm")
            {
                levelRatio = mw.GetUnitRatio(mw.LXunits[mw.SelectedDeviceIndex], "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
            }
            distance *= levelRatio;
            // Invariant culture keeps '.' as the decimal separator whatever the PC's locale,
            // giving for instance "#dfp_print_msrs=1500,50\r\n".
            string getString = "#dfp_print_msrs=" + distance.ToString(CultureInfo.InvariantCulture) + "," + MsrCnt.ToString() + "\r\n";
            string recString = "";
            // Bounds polling to 500 reads 50 ms apart, about 25 seconds, before the exchange is
            // given up.
            int cnt = 500;
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Drops bytes already waiting so that only the reply to this command is searched
                // for the OK marker.
                this.SerialInterface.SerialPort.DiscardInBuffer();
                Thread.Sleep(1000);
                this.SerialInterface.SerialPort.Write(getString);
                recString += this.SerialInterface.SerialPort.ReadExisting();
                while (!recString.Contains("#dfp_print_msrs:OK") && cnt > 0)
                {
                    // On an error reply the command is written again once and the text read so
                    // far is cleared.
                    if (recString.Contains("#Error"))
                    {
                        recString = "";
                        this.SerialInterface.SerialPort.Write(getString);
                    }
                    recString += this.SerialInterface.SerialPort.ReadExisting();
                    cnt--;
                    Thread.Sleep(50);
                }
            }));
            if (!recString.Contains("#dfp_print_msrs:OK"))
            {
                return false;
            }
            // The reply is cut at each "#dfp_print_msrs:" marker. Every piece holding a ';' is
            // read as a data line, and the text after its first ';' is split on commas. The last
            // field is skipped, so "12;1.5,2.5,\r\n" yields 1.5 and 2.5.
            string[] responses = recString.Split(new string[] { "#dfp_print_msrs:" }, StringSplitOptions.None);
            int exported = 0;
            for (int i = 0; i < responses.Length; i++)
            {
                if (responses[i].Contains(";"))
                {
                    string[] parts = responses[i].Split(new string[] { ";" }, StringSplitOptions.None);
                    string[] valueStrings = parts[1].Split(new string[] { "," }, StringSplitOptions.None);
                    for (int j = 0; j < valueStrings.Length - 1; j++)
                    {
                        // Invoke waits for the UI update; together with the 50 ms sleep, 50 values
                        // take at least 2.5 seconds.
                        dispatcher.Invoke(updateProgress, "Exporting measurement " + exported.ToString() + "/" + MsrCnt.ToString(), exported, MsrCnt);
                        double value = 0d;
                        RegexFloatMatch.IsFloat(valueStrings[j], out value);
                        values.Add(value);
                        exported++;
                        Thread.Sleep(50);
                    }
                }
            }
            // Replaces any earlier array on the shared level object; the export completion handler
            // and the table read it from there.
            this.DynamicFlowProfilerLevel.originalMeasurements = new double[values.Count];
            double velocityRatio = 1d;
            if (mw.Wunits[mw.SelectedDeviceIndex] != "mm/s")
            {
                // The ratio is taken from mm/s to the selected unit, the opposite direction from
                // the level ratio above.
                velocityRatio = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
            }
            for (int i = 0; i < values.Count; i++)
            {
                this.DynamicFlowProfilerLevel.originalMeasurements[i] = velocityRatio * values[i];
            }
            return true;
        }

        /// <summary>
        /// e.Error is tested first because reading e.Result after the worker threw would rethrow
        /// that exception. Both branches close this window.
        /// </summary>
        private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OpenCloseProgressBarDelegate closeProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Application.Current.Dispatcher.BeginInvoke(closeProgressBar, "");
            if (e.Error != null || !(bool)e.Result)
            {
                mw.Effect = new BlurEffect();
                Close();
                MessageBoxWindow.Show("", "Failed to export measurements, please try again.");
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                // The record takes its height, level and units from the level's current strings,
                // and the values from the array Export just filled.
                LevelDPFMeasurements levelMeasurements = new LevelDPFMeasurements();
                double sensorHeight = 0d;
                double level = 0d;
                double distance = 0d;
                RegexFloatMatch.IsFloat(this.DynamicFlowProfilerLevel.sensorHeight, out sensorHeight);
                RegexFloatMatch.IsFloat(this.DynamicFlowProfilerLevel.level, out level);
                // Recomputed here in the level's own unit, unlike the mm distance that was sent to
                // the device.
                distance = sensorHeight - level;
                levelMeasurements.sensorHeight = sensorHeight;
                levelMeasurements.distance = distance;
                levelMeasurements.level = level;
                levelMeasurements.levelUnit = this.DynamicFlowProfilerLevel.levelUnit;
                levelMeasurements.velocityUnit = this.DynamicFlowProfilerLevel.velocityUnit;
                levelMeasurements.measurements = this.DynamicFlowProfilerLevel.originalMeasurements;
                StreamWriter writer = new StreamWriter(ExportStrFilePath);
                XmlSerializer serializer = null;
                try
                {
                    serializer = new XmlSerializer(levelMeasurements.GetType());
                }
                catch
                {
                    throw new Exception();
                }
                // XmlSerializer writes each public field of LevelDPFMeasurements as an element.
                serializer.Serialize(writer, levelMeasurements);
                writer.Close();
                mw.Effect = new BlurEffect();
                Close();
                MessageBoxWindow.Show("", "Last " + MsrCnt.ToString() + " measurements corresponding to level " + this.DynamicFlowProfilerLevel.level + " " + this.DynamicFlowProfilerLevel.levelUnit + " successfully exported.");
                mw.Effect = null;
                mw.Activate();
            }
            // Runs on both success and failure, undoing the detach done in Export.
            this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// The serializer is created before the dialog so that a type problem surfaces before any
        /// file is chosen.
        /// </summary>
        private void button_ok_import_Clicked(object sender, RoutedEventArgs e)
        {
            LevelDPFMeasurements measurements = new LevelDPFMeasurements();
            XmlSerializer serializer = null;
            try
            {
                serializer = new XmlSerializer(measurements.GetType());
            }
            catch
            {
                throw new Exception();
            }
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "XML-File | *.xml";
            if (openFileDialog.ShowDialog() == true)
            {
                this.Effect = new BlurEffect();
                string fileName = Path.GetFileName(openFileDialog.FileName);
                string filePath = Path.GetDirectoryName(openFileDialog.FileName) + "\\" + fileName;
                try
                {
                    using StreamReader reader = new StreamReader(filePath);
                    // DTDs are rejected and no external resources are resolved while the file is
                    // read.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    XmlReader xmlReader = XmlReader.Create(reader, settings);
                    measurements = (LevelDPFMeasurements)serializer.Deserialize(xmlReader);
                }
                catch
                {
                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Cannot import file because it is not in the correct format!");
                    Close();
                    mw.Effect = null;
                    return;
                }
                // Detached before the worker starts; bgw_import_RunWorkerCompleted attaches it
                // again.
                this.SerialInterface.timer.Elapsed -= this.SerialInterface.OnTimedEvent;
                BackgroundWorker worker = new BackgroundWorker();
                worker.RunWorkerCompleted += bgw_import_RunWorkerCompleted;
                worker.DoWork += (s, arg) =>
                {
                    if (Import(measurements))
                    {
                        arg.Result = true;
                        return;
                    }
                    arg.Result = false;
                };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Converts the file's distance to mm and its values to mm/s, the reverse direction from
        /// export. It then sets a custom level point on the device and sends the values in blocks
        /// of 20. It returns false at the first step without an OK reply; blocks already sent stay
        /// sent.
        /// </summary>
        private bool Import(LevelDPFMeasurements measurements)
        {
            string setString;
            string recString;
            int cnt;
            Dispatcher dispatcher = Application.Current.Dispatcher;
            UpdateProgressDelegate updateProgress = new UpdateProgressDelegate(UpdateProgressbar);
            OpenCloseProgressBarDelegate showProgressBar = new OpenCloseProgressBarDelegate(ShowProgressBar);
            BlurWindowDelegate blurWindow = new BlurWindowDelegate(Blur);
            dispatcher.BeginInvoke(blurWindow);
            double levelRatio = 1d;
            double velocityRatio = 1d;
            if (measurements.levelUnit != "mm")
            {
                levelRatio = mw.GetUnitRatio(measurements.levelUnit, "mm", MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
            }
            if (measurements.velocityUnit != "mm/s")
            {
                velocityRatio = mw.GetUnitRatio(measurements.velocityUnit, "mm/s", MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
            }
            dispatcher.BeginInvoke(showProgressBar, "Preparing to import measurements...");
            double distance = measurements.distance;
            distance *= levelRatio;
            if (measurements.measurements != null && measurements.measurements.Length > 0)
            {
                double[] values = new double[measurements.measurements.Length];
                // When no conversion is needed, the file's array is used as is rather than copied.
                if (velocityRatio != 1d)
                {
                    for (int i = 0; i < measurements.measurements.Length; i++)
                    {
                        values[i] = velocityRatio * measurements.measurements[i];
                    }
                }
                else
                {
                    values = measurements.measurements;
                }
                // For example, a distance of 1.5 m becomes 1500 mm and is sent as
                // "#set_dfp_custom_lvl_point=1500\r\n".
                setString = "#set_dfp_custom_lvl_point=" + distance.ToString(CultureInfo.InvariantCulture) + "\r\n";
                recString = "";
                cnt = 5;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Up to five attempts, each rewriting the command and waiting one second, with
                    // replies accumulated across attempts.
                    while (!recString.Contains("#set_dfp_custom_lvl_point:OK") && cnt > 0)
                    {
                        this.SerialInterface.SerialPort.Write(setString);
                        Thread.Sleep(1000);
                        recString += this.SerialInterface.SerialPort.ReadExisting();
                        cnt--;
                    }
                }));
                if (!recString.Contains("#set_dfp_custom_lvl_point:OK"))
                {
                    return false;
                }
                // For example, 45 values give two full blocks of 20 plus a final block of 5.
                int total = values.Length;
                int blockSize = 20;
                int blockCount = total / blockSize;
                int remainder = total % blockSize;
                string saveString = "";
                for (int block = 0; block < blockCount; block++)
                {
                    saveString = "#dfp_save_msr=";
                    for (int j = 0; j < blockSize; j++)
                    {
                        int index = block * blockSize + j;
                        // BeginInvoke does not wait for the UI, unlike the Invoke used in Export.
                        dispatcher.BeginInvoke(updateProgress, "Importing measurement " + (index + 1).ToString() + "/" + total.ToString(), index + 1, total);
                        if (j < blockSize - 1)
                        {
                            saveString = saveString + values[index].ToString(CultureInfo.InvariantCulture) + ",";
                        }
                        else
                        {
                            // The last value of a block ends the line with CRLF instead of a
                            // comma, so each block is one command line.
                            saveString = saveString + values[index].ToString(CultureInfo.InvariantCulture) + "\r\n";
                        }
                        Thread.Sleep(50);
                    }
                    recString = "";
                    cnt = 5;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Clears stale input so that an OK left over from the previous block
                        // cannot be mistaken for this block's reply.
                        this.SerialInterface.SerialPort.DiscardInBuffer();
                        Thread.Sleep(750);
                        this.SerialInterface.SerialPort.Write(saveString);
                        recString = this.SerialInterface.SerialPort.ReadExisting();
                        // After the first read, up to five more reads 500 ms apart.
                        while (!recString.Contains("#dfp_save_msr:OK") && cnt > 0)
                        {
                            recString += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;
                            Thread.Sleep(500);
                        }
                    }));
                    if (!recString.Contains("#dfp_save_msr:OK"))
                    {
                        return false;
                    }
                }
                // Sends the leftover values after the full blocks, using longer waits than the
                // full blocks.
                if (remainder != 0)
                {
                    saveString = "#dfp_save_msr=";
                    for (int index = blockCount * blockSize; index < total; index++)
                    {
                        dispatcher.BeginInvoke(updateProgress, "Importing measurement " + (index + 1).ToString() + " / " + total.ToString(), index + 1, total);
                        if (index < total - 1)
                        {
                            saveString = saveString + values[index].ToString(CultureInfo.InvariantCulture) + ",";
                        }
                        else
                        {
                            saveString = saveString + values[index].ToString(CultureInfo.InvariantCulture) + "\r\n";
                        }
                        Thread.Sleep(50);
                    }
                    recString = "";
                    cnt = 5;
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.SerialInterface.SerialPort.DiscardInBuffer();
                        Thread.Sleep(1000);
                        this.SerialInterface.SerialPort.Write(saveString);
                        recString = this.SerialInterface.SerialPort.ReadExisting();
                        while (!recString.Contains("#dfp_save_msr:OK") && cnt > 0)
                        {
                            recString += this.SerialInterface.SerialPort.ReadExisting();
                            cnt--;
                            Thread.Sleep(1000);
                        }
                    }));
                    if (!recString.Contains("#dfp_save_msr:OK"))
                    {
                        return false;
                    }
                }
                return true;
            }
            // A missing or empty array sends nothing to the device, not even the level point.
            NoMeasurements = true;
            return false;
        }

        /// <summary>
        /// e.Error is checked before e.Result for the same reason as in the export handler.
        /// </summary>
        private void bgw_import_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OpenCloseProgressBarDelegate closeProgressBar = new OpenCloseProgressBarDelegate(CloseProgressBar);
            Application.Current.Dispatcher.BeginInvoke(closeProgressBar, "");
            if (e.Error != null || !(bool)e.Result)
            {
                this.Effect = new BlurEffect();
                if (NoMeasurements)
                {
                    MessageBoxWindow.Show("", "The file contains 0 measurements.");
                }
                else
                {
                    MessageBoxWindow.Show("", "Failed to import measurements, please try again.");
                }
                Close();
                mw.Effect = null;
                mw.Activate();
            }
            else
            {
                // The table is refreshed before the success message so it reflects the imported
                // values.
                this.DynamicFlowProfilerTablePage.RefreshTable(false);
                this.Effect = new BlurEffect();
                MessageBoxWindow.Show("", "Measurements imported successfully.");
                Close();
                mw.Effect = null;
                mw.Activate();
            }
            // Restores the timer handler detached by the import button handler.
            this.SerialInterface.timer.Elapsed += this.SerialInterface.OnTimedEvent;
        }

        /// <summary>
        /// Closes without transferring anything and clears the main window's blur.
        /// </summary>
        private void button_cancelImport_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// The XML file's shape: XmlSerializer reads and writes these public fields using the
        /// implicit parameterless constructor. On import, levelUnit and velocityUnit decide how
        /// distance and measurements are converted.
        /// </summary>
        public class LevelDPFMeasurements
        {
            public double sensorHeight;
            public double distance;
            public double level;
            public string levelUnit;
            public string velocityUnit;
            public double[] measurements;
        }

        /// <summary>
        /// These delegates let the worker-thread code post Blur, ShowProgressBar, CloseProgressBar
        /// and UpdateProgressbar to the dispatcher.
        /// </summary>
        public delegate void BlurWindowDelegate();

        public delegate void OpenCloseProgressBarDelegate(string text);

        public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
    }
}
