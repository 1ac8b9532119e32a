/*
 * Exports the measurements a device holds for each chosen level to one XML file per level, and
 * sends such files back to the device, over the serial link. The click handlers gather levels,
 * counts and files on the UI thread. A BackgroundWorker then runs Export or Import, which route
 * every serial write, read and progress update back through the dispatcher. The serial interface's
 * timer and DataReceived handlers are detached for each transfer, and the completion handlers
 * attach them again. Levels move between the device's display unit and millimetres, and velocities
 * between mm/s and the display unit, through ratios from the main window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Security.AccessControl;
using System.Timers;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace TalveVio
{
	/// <summary>
	/// Interaction logic for WL_DFPImportExportAllWindow.xaml
	/// </summary>
	public partial class WL_DFPImportExportAllWindow : Window
	{

		WL_DFPPage WL_DFPPage;
        App_SerialInterface SerialInterface;
        double SensorHeight;
		App_MainWindow mw;
		App_BytesTransferredProgressBar MeasurementsProgressBar;
		string ExportStrFilePath;
		string LevelUnit = "";
		string VelocityUnit = "";
		/// <summary>
		/// Levels through Cnts are parallel arrays with one entry per level row, filled by the
		/// export click and read by Export on the worker thread.
		/// </summary>
		string[] Levels;
		string[] LevelsInMm;
		string[] Distances;
		string[] DistancesInMm;
		double SensorHeightInMm;
		string[] Cnts;
		/// <summary>
		/// Sum of the requested counts over all rows, used as the export progress maximum; each
		/// export click adds to it.
		/// </summary>
		int MsrCnt = 0;
		List<double[]> AllMeasurements = new List<double[]>();
		/// <summary>
		/// Display level unit to mm; stays 1 when the unit is already mm.
		/// </summary>
		double LevelRatio = 1;
		/// <summary>
		/// mm/s to display velocity unit; note the direction is the reverse of LevelRatio.
		/// </summary>
		double VelocityRatio = 1;

		/// <summary>
		/// Any importExport value other than Export shows the import panel.
		/// </summary>
		public WL_DFPImportExportAllWindow(WL_DFPPage dynamicFlowProfilePage, App_SerialInterface serialInterface, double sensorHeight, ImportExportEnum importExport)
		{
			InitializeComponent();
			this.WL_DFPPage = dynamicFlowProfilePage;
			this.SerialInterface = serialInterface;
			this.SensorHeight = sensorHeight;
			// Appends the localized note after a blank line to the warning text the window starts
			// with.
			textblock_importWarning.Text += "\n\n" + App_LocalizationProvider.GetLocalizedString("t_msrs_can_be_cleared");
			textblock_importWarning.Visibility = Visibility.Visible;
            if (importExport == ImportExportEnum.Export)
            {
                stackpanel_export.Visibility = Visibility.Visible;
                stackpanel_import.Visibility = Visibility.Collapsed;
            }
            else
			{
                stackpanel_export.Visibility = Visibility.Collapsed;
                stackpanel_import.Visibility = Visibility.Visible;
            }
			this.mw = (App_MainWindow)Application.Current.MainWindow;
			// Owning the window by the main window keeps it above the main window.
			this.Owner = mw;
		}

		public void textblock_importWarning_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Fits the height to title, warning and button plus 30, then centres on the main
			// window. With title 30, margins 10 and 10, warning 80 and button 40, the height is
			// 200 and Top is mw.Top + mw.Height/2 - 100.
			this.Height = textblock_titleImport.Height + textblock_titleImport.Margin.Bottom + textblock_importWarning.ActualHeight + textblock_importWarning.Margin.Bottom + button_cancelImport.Height + 30;
			this.Top = mw.Top + mw.Height / 2 - this.Height / 2;
			this.Left = mw.Left + mw.Width / 2 - this.Width / 2;
		}

		public void scrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			ScrollBar scrollbar = (ScrollBar)sender;
			// Relies on the row layout: the scrollbar sits first in a StackPanel whose second
			// child is a StackPanel holding the value TextBlock at index 1.
			TextBlock textblock_valueDisplay = (TextBlock)((StackPanel)((StackPanel)scrollbar.Parent).Children[1]).Children[1];
			// Convert.ToInt32 rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
			textblock_valueDisplay.Text = Convert.ToInt32(scrollbar.Value).ToString();
		}

		public delegate void BlurWindowDelegate();
		public void Blur()
		{
            this.Effect = new BlurEffect();
        }

		public delegate void UpdateProgressDelegate(string text, double value, double maxValue);
		/// <summary>
		/// Must run on the UI thread, so the worker calls it through the dispatcher after
		/// ShowProgressBar has created the bar.
		/// </summary>
		public void UpdateProgressbar(string text, double currentValue, double maxValue)
		{
            this.MeasurementsProgressBar.progressBar_bytes.Maximum = maxValue;
            this.MeasurementsProgressBar.progressBar_bytes.Value = currentValue;
            this.MeasurementsProgressBar.textblock_percent.Text = text;
        }

		public delegate void OpenCloseProgressBarDelegate(string text, int maximum);
		/// <summary>
		/// ShowDialog is modal, so this call returns only when the bar closes. Callers queue it
		/// with BeginInvoke so the worker is not held, and later dispatcher calls run inside the
		/// dialog's message loop.
		/// </summary>
		public void ShowProgressBar(string text, int maximum)
		{
			MeasurementsProgressBar = new TalveVio.App_BytesTransferredProgressBar();
			MeasurementsProgressBar.textblock_percent.Text = text;
			MeasurementsProgressBar.progressBar_bytes.Maximum = maximum;
			mw.Effect = new BlurEffect();
            this.Effect = new BlurEffect();
			MeasurementsProgressBar.ShowDialog();
		}

		/// <summary>
		/// The parameters are unused and are there to match OpenCloseProgressBarDelegate. The null
		/// check covers a close before any bar was shown.
		/// </summary>
		public void CloseProgressBar(string text, int maximum)
		{
			if(MeasurementsProgressBar != null)
			{
				MeasurementsProgressBar.Close();
            }
		}

		private void button_close_Clicked(object sender, RoutedEventArgs e)
		{
			this.Close();
			mw.Effect = null;
			mw.Activate();
        }

		private void button_export_Clicked(object sender, RoutedEventArgs e)
		{
			LevelUnit = mw.LXunits[mw.SelectedDeviceIndex];
			VelocityUnit = mw.Wunits[mw.SelectedDeviceIndex];
			if(LevelUnit != "mm")
			{
				// Converts a display level to mm. With a ratio of 10, a level of 12.5 becomes 125.
				LevelRatio = mw.GetUnitRatio(LevelUnit, "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
			}
			if(VelocityUnit != "mm/s")
			{
                // Arguments run from mm/s to the display unit, so the ratio scales device readings
                // into the unit the file records.
                VelocityRatio = mw.GetUnitRatio("mm/s", VelocityUnit, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
            }
            int levelCnt = stackpanel_levels.Children.Count;
			Levels = new string[levelCnt];
			LevelsInMm = new string[levelCnt];
			Distances = new string[levelCnt];
			DistancesInMm = new string[levelCnt];
			Cnts = new string[levelCnt];
            for (int i = 0; i < levelCnt; i++)
			{
				StackPanel levelStack = (StackPanel)stackpanel_levels.Children[i];
				// The first space-separated token of the row's label is read as the level in the
				// display unit.
				String[] tmp = ((TextBlock)levelStack.Children[0]).Text.Split(' ');
				double level = 0;
				App_RegexFloatMatch.IsFloat(tmp[0], out level);
				Levels[i] = mw.formatLevelStringForChannelProfile(level);
				// Rounded to whole mm for the file name suffix; 12.46 at ratio 10 gives 124.6,
				// which becomes 125.
				int levelInt = Convert.ToInt32(level * LevelRatio);
				LevelsInMm[i] = (levelInt).ToString();
				// Distance from the sensor down to the level, in the display unit; a sensor height
				// of 200 and a level of 12.5 give 187.5.
				double distance = SensorHeight - level;
				Distances[i] = mw.formatLevelStringForChannelProfile(distance);
				// When the unit is mm, the distance is already in mm and is only rounded below.
				if (LevelUnit != "mm")
				{
					distance = distance * LevelRatio;
					SensorHeightInMm = SensorHeight * LevelRatio;
                }
				int distanceInt = Convert.ToInt32(distance);
				DistancesInMm[i] = (distanceInt).ToString();
				// The row's second child holds the count scrollbar first.
				ScrollBar scrollbar = (ScrollBar)((StackPanel)levelStack.Children[1]).Children[0];
				int cnt = Convert.ToInt32(scrollbar.Value);
				MsrCnt = MsrCnt + cnt;
				Cnts[i] = cnt.ToString();
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "XML-File | *.xml";

            bool? showDialog = sfd.ShowDialog();
            if (showDialog == true)
            {
                string folderName = System.IO.Path.GetFileName(sfd.FileName);
                string fullPath = System.IO.Path.GetDirectoryName(sfd.FileName);
                // Rebuilt from folder and name; Export derives one file per level from this base.
                ExportStrFilePath = fullPath + "\\" + folderName;

                // The worker is started on the UI thread, so the completion handler runs there.
                BackgroundWorker exportWorker = new BackgroundWorker();
                exportWorker.RunWorkerCompleted += bgw_export_RunWorkerCompleted;
                exportWorker.DoWork += delegate (object s, DoWorkEventArgs args)
                {
                    bool ok = Export();
                    if (ok)
                    {
                        args.Result = true;
                    }
                    else
                    {
                        args.Result = false;
                    }

                };
                exportWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// For each level it requests the stored values, parses them and writes that level's XML
        /// file before moving on, so files for earlier levels remain if a later one fails. Returns
        /// false when a reply never shows OK or a file write throws.
        /// </summary>
        private bool Export()
        {
			Dispatcher dispatcher = Application.Current.Dispatcher;
			UpdateProgressDelegate UpdateProgress = new UpdateProgressDelegate(UpdateProgressbar);
			OpenCloseProgressBarDelegate ShowProgress = new OpenCloseProgressBarDelegate(ShowProgressBar);
			BlurWindowDelegate BlurWindow = new BlurWindowDelegate(Blur);

			dispatcher.BeginInvoke(BlurWindow);

            // Detached for the whole transfer; the completion handler attaches both again on
            // success and on failure.
            SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
            SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
            Thread.Sleep(500);

			// Queued with BeginInvoke, so the modal progress bar opens without holding the worker.
			dispatcher.BeginInvoke(ShowProgress, App_LocalizationProvider.GetLocalizedString("t_preparing_to_export_msrs") + "...", MsrCnt);
			Thread.Sleep(100);

			int msrCntCounter = 0;

            for (int i = 0; i < Distances.Length; i++)
            {
                #region get and read
                double[] ms = null;

				double Distance = 0.0;
				App_RegexFloatMatch.IsFloat(DistancesInMm[i], out Distance);


                //get and read meassurements at level.
                int cnt = 500;
                // Requests cnt values at a whole-mm distance; 1875 mm and 10 values give
                // "#dfp_print_msrs=1875,10r\n".
                int distanceInt = Convert.ToInt32(Distance);
                string getString = "#dfp_print_msrs=" + distanceInt.ToString() + "," + Cnts[i] + "r" + "\n";
                string recString = "";


				LevelDPFMeasurements LayerMeasurements;

				string filePath;
				// A count of zero sends no request, so ms stays null and the file is still written
				// with no measurements.
				if (Convert.ToInt32(Cnts[i]) != 0)
				{
					// The exchange runs on the UI thread while the worker waits, holding that
					// thread for up to about 26 s (1 s plus the poll).
					this.Dispatcher.Invoke(() =>
					{
						// Drops bytes left in the buffer so the reply starts after this request.
						SerialInterface.SerialPort.DiscardInBuffer();
						Thread.Sleep(1000);
						SerialInterface.SerialPort.Write(getString);
						recString += SerialInterface.SerialPort.ReadExisting();

						// Polls up to 500 times at 50 ms, about 25 s, until the OK marker appears.
						// On "#Error" the text gathered so far is dropped and the request is resent.
						while (!recString.Contains("#dfp_print_msrs:OK") && cnt > 0)
						{
							if (recString.Contains("#Error"))
							{
								recString = "";
                                SerialInterface.SerialPort.Write(getString);
							}
							recString += SerialInterface.SerialPort.ReadExisting();
							cnt--;
							Thread.Sleep(50);
                        }
					});

					if (recString.Contains("#dfp_print_msrs:OK"))
					{
						// Cuts the reply at each "#dfp_print_msrs:" prefix so each piece can be
						// checked for values.
						string[] getSplit = recString.Split(new string[] { "#dfp_print_msrs:" }, StringSplitOptions.None);
						int msrCntFor = 0;

						// Sized to the requested count; values beyond it are dropped.
						ms = new double[Convert.ToInt32(Cnts[i])];
						for (int j = 0; j < getSplit.Length; j++)
						{
							// Only pieces with a ';' carry values: the text between the first and
							// second ';' is split on commas and the last piece is dropped. So
							// ";1.5,2.0,\n" yields 1.5 and 2.0.
							if (getSplit[j].Contains(";"))
							{
								string[] split0 = getSplit[j].Split(new string[] { ";" }, StringSplitOptions.None);
								string[] split1 = split0[1].Split(new string[] { "," }, StringSplitOptions.None);
								for (int k = 0; k < split1.Length - 1 && msrCntFor < ms.Length; k++)
								{
									// Synchronous progress update per value, plus 50 ms each, so
									// 100 values take at least 5 s.
									dispatcher.Invoke(UpdateProgress, App_LocalizationProvider.GetLocalizedString("t_exporting_msrs_for_level") + " " + Levels[i] + " " + LevelUnit + ": " + (msrCntFor + 1).ToString() + "/" + Cnts[i], msrCntCounter + 1, MsrCnt);

									double allMsrs = 0;
									App_RegexFloatMatch.IsFloat(split1[k], out allMsrs);
									ms[msrCntFor] = allMsrs * VelocityRatio;
									msrCntFor++;
									msrCntCounter++;
									System.Threading.Thread.Sleep(50);
								}
							}
						}
					}
					else
					{
						// No OK within the poll ends the export; earlier levels' files stay on
						// disk.
						return false;
					}
				}

				// Heights, distance and level are stored in the display level unit. Distance and
				// level are parsed back from the formatted strings, so they carry that formatting.
				LayerMeasurements = new LevelDPFMeasurements();
				LayerMeasurements.sensorHeight = SensorHeight;
				App_RegexFloatMatch.IsFloat(Distances[i], out LayerMeasurements.distance);
				App_RegexFloatMatch.IsFloat(Levels[i], out LayerMeasurements.level);
				LayerMeasurements.levelUnit = LevelUnit;
				LayerMeasurements.velocityUnit = VelocityUnit;
				LayerMeasurements.measurements = ms;

				// Replaces a final ".xml" in any letter case, e.g. "run.xml" at 125 mm becomes
				// "run_125mm.xml".
				filePath = (ExportStrFilePath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? ExportStrFilePath.Substring(0, ExportStrFilePath.Length - 4) : ExportStrFilePath) + "_" + LevelsInMm[i] + "mm.xml";

                try
				{
					StreamWriter writer = new StreamWriter(filePath);
					XmlSerializer xser = new XmlSerializer(LayerMeasurements.GetType());
					xser.Serialize(writer, LayerMeasurements);
					writer.Close();
					// Collects each level's array once its file is written.
					AllMeasurements.Add(ms);
				}
				catch (Exception)
				{
					// Shows the error on the main window through the UI thread. The completion
					// handler then shows a second failure message.
					dispatcher.Invoke(() =>
					{
						App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
						mw.Effect = new BlurEffect();
						App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_msrs_fail"), App_MessageBoxWindow.MessageBoxButton.OK);
						mw.Effect = null;
					});
					return false;
				}

				#endregion
			}
			return true;
		}

		/// <summary>
		/// Closes the progress bar asynchronously, reports the outcome, closes this window and
		/// re-attaches the serial handlers on both paths.
		/// </summary>
		private void bgw_export_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
			OpenCloseProgressBarDelegate CloseProgress = new OpenCloseProgressBarDelegate(CloseProgressBar);
			Application.Current.Dispatcher.BeginInvoke(CloseProgress, "", 0);
            // An exception thrown in Export counts as failure.
            if (e.Error != null || !(bool)e.Result)
            {
                mw.Effect = new BlurEffect();
                Close();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_all_msrs_fail"));
                mw.Effect = null;
                mw.Activate();
                SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
                return;
            }
            mw.Effect = new BlurEffect();
            Close();

            // When the device's update flag is set, success marks the profile exported, clears the
            // flag, hides the page warning and resets the tab label's brush and weight.
            if (mw.WLUpdateClicked[mw.SelectedDeviceIndex])
            {
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_all_msrs_success2"));
                mw.WLDFPExported[mw.SelectedDeviceIndex] = true;
                mw.WLUpdateClicked[mw.SelectedDeviceIndex] = false;
                WL_DFPPage.textblock_warning.Visibility = Visibility.Collapsed;
                WL_TabsPage tabsPage = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                tabsPage.textblock_dfp.Foreground = tabsPage.selectedBrush;
                tabsPage.textblock_dfp.FontWeight = FontWeights.Normal;
            }
            else
            {
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_all_msrs_success"));
            }


            mw.Effect = null;
            mw.Activate();

            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
        }

        /// <summary>
        /// Reads every selected file before touching the device, so one unreadable file stops the
        /// import before any command is sent.
        /// </summary>
        public void button_okImport_Clicked(object sender, RoutedEventArgs e)
        {

            #region import

            LevelDPFMeasurements LayerMeasurements = new LevelDPFMeasurements();
            XmlSerializer xser = null;

            #region measurement deserialization
            try
            {
                // Built before the dialog opens; the catch rethrows a plain Exception without the
                // cause.
                xser = new XmlSerializer(LayerMeasurements.GetType());

            }
            catch
            {
                throw new Exception();
            }
            #endregion


            #region import folder
            OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "XML-File | *.xml";
			// Several files can be chosen, and they are sent in the order the dialog returns them.
			dlg.Multiselect = true;

			bool? result = dlg.ShowDialog();
			if (result == true)
			{

				this.Effect = new BlurEffect();
				
                int i = 0;
				int fileCnt = dlg.FileNames.Length;
				LevelDPFMeasurements[] allMeasurements = new LevelDPFMeasurements[fileCnt];
                foreach (string Files in dlg.FileNames)
                {
                    string fileName = System.IO.Path.GetFileName(Files);
                    // The reader is closed after the parse, and also when a bad file ends the import.
                    StreamReader reader = new StreamReader(System.IO.Path.GetDirectoryName(Files) + "\\" + fileName);
                    try
                    {
                        LayerMeasurements = (LevelDPFMeasurements)xser.Deserialize(reader);
                    }
                    catch
                    {
                        reader.Close();
                        mw.Effect = new BlurEffect();
						App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_cannot_import_file") + " " + fileName + " " + App_LocalizationProvider.GetLocalizedString("t_not_in_correct_format"));
						this.Close();
						mw.Effect = null;
                        return;
                    }
					allMeasurements[i] = LayerMeasurements;
					i++;
                    reader.Close();
                }

                int allMsrCnt = 0;
                // Total progress maximum; null arrays add nothing, so files with 45, null and 20
                // values give 65.
                for (int i2 = 0; i2 < allMeasurements.Length; i2++)
				{
					if (allMeasurements[i2].measurements != null)
					{
						allMsrCnt += allMeasurements[i2].measurements.Length;
					}
				}

                // Stops polling and the receive handler so the replies are read directly with
                // ReadExisting. A cancelled dialog or an unreadable file leaves both running.
                SerialInterface.timer.Elapsed -= SerialInterface.OnTimedEvent;
                SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
				// Completion runs on the UI thread, where it re-attaches the handlers detached
				// above.
				BackgroundWorker importWorker = new BackgroundWorker();
                importWorker.RunWorkerCompleted += bgw_import_RunWorkerCompleted;
                importWorker.DoWork += delegate (object s, DoWorkEventArgs args)
                {
                    bool ok = Import(allMeasurements, allMsrCnt);
                    if (ok)
                    {
                        args.Result = true;
                    }
                    else
                    {
                        args.Result = false;
                    }

                };
                importWorker.RunWorkerAsync();

            }
            #endregion


            #endregion
        }

		/// <summary>
		/// Per file it sets the device's level point, then sends that level's values in chunks of
		/// 20. Each exchange runs on the UI thread through Invoke. Any missing OK makes the result
		/// false, but the remaining chunks and files are still sent.
		/// </summary>
		private bool Import(LevelDPFMeasurements[] allMeasurements, int allMsrCnt)
		{
			Dispatcher dispatcher = Application.Current.Dispatcher;
			UpdateProgressDelegate updateProgress = new UpdateProgressDelegate(UpdateProgressbar);
			OpenCloseProgressBarDelegate ShowProgress = new OpenCloseProgressBarDelegate(ShowProgressBar);
			BlurWindowDelegate BlurWindow = new BlurWindowDelegate(Blur);

			bool ok = true;
			dispatcher.BeginInvoke(BlurWindow);

			// Locals that shadow the export fields and are reset for each file.
			double LevelRatio = 1;
			double VelocityRatio = 1;
			dispatcher.BeginInvoke(ShowProgress, App_LocalizationProvider.GetLocalizedString("t_preparing_to_import_msrs") + "...", allMsrCnt);
			
			int cnt = 0;
            for (int a = 0; a < allMeasurements.Length; a++)
			{
				LevelDPFMeasurements ms = allMeasurements[a];
				LevelRatio = 1;
				VelocityRatio = 1;
				if (ms.levelUnit != "mm")
				{
					// The file's level unit is converted to mm, as the device expects.
					LevelRatio = mw.GetUnitRatio(ms.levelUnit, "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
				}
				if (ms.velocityUnit != "mm/s")
				{
					// Converts from the file's unit to mm/s, the reverse of the export ratio, so
					// an exported file comes back in mm/s.
					VelocityRatio = mw.GetUnitRatio(ms.velocityUnit, "mm/s", App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
				}
				double DistanceInMm = ms.distance;
				// Distance in mm sent as is, with its fraction and in invariant format, e.g.
				// 7.05 m at 1000 becomes "7050".
				DistanceInMm *= LevelRatio;
				// A level with null measurements sends no commands, not even its level point; only
				// the progress text changes.
				if (ms.measurements != null)
				{
					double[] velocity_ms_in_mm_per_s = new double[ms.measurements.Length];
					if (VelocityRatio != 1)
					{
						for (int v = 0; v < ms.measurements.Length; v++)
						{
							velocity_ms_in_mm_per_s[v] = VelocityRatio * ms.measurements[v];
						}
					}
					else
					{
						// With ratio 1 the file's own array is sent unchanged.
						velocity_ms_in_mm_per_s = ms.measurements;
					}

					// Repeated for each level; removing a handler that is not attached has no
					// effect.
					SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;

					//write channel profile and go to level
					string setString = "#set_dfp_custom_lvl_point=" + DistanceInMm.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
					string recString = "";
					int cnt2 = 100;
					this.Dispatcher.Invoke(() =>
					{
						// Resends the command every 50 ms up to 100 times, about 5 s, adding each
						// read to the same reply text without first clearing the buffer.
						while (!recString.Contains("#set_dfp_custom_lvl_point:OK") && cnt2 > 0)
						{
							SerialInterface.SerialPort.Write(setString);
							Thread.Sleep(50);
							recString += SerialInterface.SerialPort.ReadExisting();
							cnt2--;
						}
                    });

					if (!recString.Contains("#set_dfp_custom_lvl_point:OK"))
					{
						// Marks the import failed; the loop still goes on to the next file.
						ok = false ? true : false;

					}
					else
					{
						//write measurements
						int get_count = ms.measurements.Length;
						if (get_count != 0)
						{
							// Values go out 20 per command; 45 values give reps 2 and rest 5, so
							// the chunks are 20, 20 and 5.
							int stackN = 20;
							int reps = get_count / stackN;
							int rest = get_count % stackN;
							string saveString = "";
							for (int r = 0; r < reps; r++)
							{
								saveString = "#dfp_save_msr=";
								for (int i2 = 0; i2 < stackN; i2++)
								{
									string TMP = App_LocalizationProvider.GetLocalizedString("t_importing_msrs_for_level") + " " + ms.level.ToString() + " " + ms.levelUnit + ": " + (r * stackN + i2 + 1).ToString() + "/" + get_count.ToString();
									dispatcher.BeginInvoke(updateProgress, TMP, cnt + 1, allMsrCnt);
									// Commas go between values and CRLF ends the chunk.
									if (i2 < stackN - 1)
									{
										saveString = saveString + velocity_ms_in_mm_per_s[r * stackN + i2].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
										cnt++;
									}
									else
									{
										saveString = saveString + velocity_ms_in_mm_per_s[r * stackN + i2].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
										cnt++;
									}
									// 100 ms per value, so building a full chunk takes about 2 s.
									Thread.Sleep(100);
								}
								recString = "";
								cnt2 = 500;

								// Clears the buffer, waits 1 s, sends the chunk, then polls up to
								// 500 times at 100 ms, about 50 s, for the OK.
								this.Dispatcher.Invoke(() =>
								{
									SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
									SerialInterface.SerialPort.DiscardInBuffer();
									Thread.Sleep(1000);
									SerialInterface.SerialPort.Write(saveString);
									recString = SerialInterface.SerialPort.ReadExisting();
									while (!recString.Contains("#dfp_save_msr:OK") && cnt2 > 0)
									{
										recString += SerialInterface.SerialPort.ReadExisting();
										cnt2--;
										Thread.Sleep(100);
									}
                                });

                                if (!recString.Contains("#dfp_save_msr:OK"))
								{
									// A missing OK does not stop the later chunks of this level.
									ok = false ? true : false;
								}
							}
							if (rest != 0)
							{
								saveString = "#dfp_save_msr=";
								// The remainder starts right after the last full chunk, at index
								// reps * 20.
								for (int i2 = reps * stackN; i2 < get_count; i2++)
								{
									string TMP = App_LocalizationProvider.GetLocalizedString("t_importing_msrs_for_level") + " " + ms.level.ToString() + " " + ms.levelUnit + ": " + (i2 + 1).ToString() + "/" + get_count.ToString();
									dispatcher.BeginInvoke(updateProgress, TMP, cnt + 1, allMsrCnt);
									if (i2 < get_count - 1)
									{
										saveString = saveString + velocity_ms_in_mm_per_s[i2].ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
										cnt++;
									}
									else
									{
										saveString = saveString + velocity_ms_in_mm_per_s[i2].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
										cnt++;
									}
									Thread.Sleep(100);
								}
								recString = "";
								// The remainder waits only up to 50 polls, about 5 s.
								cnt2 = 50;
								this.Dispatcher.Invoke(() =>
							    {
									SerialInterface.SerialPort.DataReceived -= SerialInterface.DataReceivedHandler;
									SerialInterface.SerialPort.DiscardInBuffer();
									Thread.Sleep(1000);
									SerialInterface.SerialPort.Write(saveString);
									recString = SerialInterface.SerialPort.ReadExisting();
									while (!recString.Contains("#dfp_save_msr:OK") && cnt2 > 0)
									{
										recString += SerialInterface.SerialPort.ReadExisting();
										cnt2--;
										Thread.Sleep(100);
									}
								});

								if (!recString.Contains("#dfp_save_msr:OK"))
								{
									ok = false ? true : false;
								}
								else
								{
									Thread.Sleep(500);
                                }
							}
							else
							{
								Thread.Sleep(500);
							}
						}
						else
						{
							Thread.Sleep(500);
						}
					}
				}
				else
				{
					// Shows "0 / 0" for a level without values and does not advance cnt.
					string text = App_LocalizationProvider.GetLocalizedString("t_importing_msrs_for_level") + " " + ms.level.ToString() + " " + ms.levelUnit + ": 0 / 0";
					dispatcher.BeginInvoke(updateProgress, text, cnt + 1, allMsrCnt);
					Thread.Sleep(500);
				}
			}
			return ok;
		}

		private void bgw_import_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
			OpenCloseProgressBarDelegate CloseProgressBar = new OpenCloseProgressBarDelegate(this.CloseProgressBar);
			Application.Current.Dispatcher.BeginInvoke(CloseProgressBar, "", 0);

			// Reading Result after a worker exception would throw, so the check on Error comes
			// first.
			if (e.Error != null || !(bool)e.Result)
            {
				this.Effect = new BlurEffect();
				App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_import_all_msrs_fail"));
				this.Close();
				mw.Effect = null;
				mw.Activate();
            }

			else
			{
				this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_import_all_msrs_success"));
				this.Close();
                mw.Effect = null;
                mw.Activate();
            }
			// Clears the page's level list after success and after failure alike.
			this.WL_DFPPage.ClearStackpanel();

			

            SerialInterface.timer.Elapsed += SerialInterface.OnTimedEvent;
            SerialInterface.SerialPort.DataReceived += SerialInterface.DataReceivedHandler;
        }




        /// <summary>
        /// Only closes this window; the serial handlers are detached only once a transfer has
        /// begun.
        /// </summary>
        public void button_cancelImport_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }
	}
	/// <summary>
	/// XML file layout for one level, used by WL_DFPImportExportWindow and this window. The public
	/// fields are serialized by name, so renaming them stops older files from loading.
	/// </summary>
	public class LevelDPFMeasurements
    {
        public double sensorHeight;
        /// <summary>
        /// Sensor height minus level, in levelUnit; import converts it to mm and sends it as the
        /// level point.
        /// </summary>
        public double distance;
        /// <summary>
        /// Level in levelUnit; import shows it only in the progress text.
        /// </summary>
        public double level;
        public string levelUnit;
        public string velocityUnit;
        /// <summary>
        /// Velocities in velocityUnit; null when a level was exported with a count of zero, and
        /// import then skips that level.
        /// </summary>
        public double[] measurements;
    }
}
