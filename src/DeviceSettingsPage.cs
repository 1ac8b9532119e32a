/*
 * Shows and edits the settings of one connected serial device. Each DeviceProperty becomes a row
 * inside one of several collapsible section panels: a label, a value control, an optional unit
 * text and a hidden Set button. Editing a row reveals its Set button. SetValue turns the shown
 * value back into device form and passes it to SendNewParameter, which raises OnRequestProperties;
 * some settings also update the main window's per-device unit lists, the data page's plots or the
 * serial link. CheckSettings resolves pending edits before another row gets focus. Storage, clock,
 * reset and recalibration buttons talk to the port directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Microsoft.Win32;

namespace TalveVio
{
	public partial class DeviceSettingsPage : Page
	{
		/// <summary>
		/// Tag carried in RequestPropertiesViewArgs. SendNewParameter puts SetProperty on every
		/// request it builds.
		/// </summary>
		public enum EventTag
		{
			RefreshALL,
			SetProperty
		}

		/// <summary>
		/// Signature of ShowProgressBar and CloseProgressBar. The download worker in
		/// DownloadStorage needs it so it can queue them on the page's dispatcher from its
		/// background thread.
		/// </summary>
		public delegate void OpenCloseProgressBarDelegate();

		/// <summary>
		/// Signature of OnRequestProperties. Listeners receive this page and an args object holding
		/// the slot key, device key, tag, property id and new value.
		/// </summary>
		public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);

		/// <summary>
		/// Matches UpdateProgressbar so the download worker can pass it to Dispatcher.BeginInvoke
		/// together with a text, a current value and a maximum.
		/// </summary>
		public delegate void UpdateProgressDelegate(string text, int value, int maxValue);

		/// <summary>
		/// Data page whose graph frames, icon panel, Frequency and unit helpers this page reads and
		/// drives. The second constructor leaves it null, and InitFunc checks for that before
		/// reading graphs.
		/// </summary>
		public DeviceDataPage DataPage;

		/// <summary>
		/// Plot pages taken from fixed positions in DataPage.stackpanel_graphs by InitFunc.
		/// SetValue moves currentUnits into pastUnits on them before a unit change, and
		/// ChangeUnitsInStackPanel then reads both to get the conversion ratio.
		/// </summary>
		private PlotPage PlotVelocity;

		private PlotPage PlotLevel;

		/// <summary>
		/// Filled only for the device name whose data page holds more than three graphs; SetValue
		/// skips it while it is null.
		/// </summary>
		private PlotPage PlotWaveHeight;

		private PlotPage PlotWaterLevel;

		private PlotPage PlotDischarge;

		/// <summary>
		/// Serial link shared with the rest of the program. The storage buttons detach its
		/// DataHandler from SerialPort.DataReceived while they read replies themselves, and attach
		/// it again afterwards.
		/// </summary>
		private SerialInterface Interface;

		/// <summary>
		/// Copy of Interface.Connection taken at construction. It picks plain-text commands for
		/// RS-232 or Modbus requests, and turns on the Modbus-only scaling of velocity limits and
		/// the IIR constant.
		/// </summary>
		private SerialInterface.ConnectionType Connection;

		/// <summary>
		/// SlotKey and DeviceKey go unchanged into every request raised by SendNewParameter, so a
		/// listener can tell which device a new value belongs to.
		/// </summary>
		private string SlotKey = "";

		private string DeviceKey = "";

		public string DeviceName = "";

		/// <summary>
		/// Current device values. Rows are matched back to their property by comparing the row
		/// label with GetName(). Loops over this list do not stop at the first match, so every
		/// property sharing a name is handled.
		/// </summary>
		public List<DeviceProperty> Properties;

		/// <summary>
		/// Row backgrounds. showHelp paints the selected row with HighlightBrush and the others
		/// with BackgroundBrush. CheckSettings tests rows against HighlightBrush by reference to
		/// find the highlighted one.
		/// </summary>
		public SolidColorBrush BackgroundBrush = new SolidColorBrush();

		public SolidColorBrush HighlightBrush = new SolidColorBrush();

		public SolidColorBrush TransparentBrush = new SolidColorBrush();

		/// <summary>
		/// Last shown value, captured when the user starts to edit a row (mouse down on a scrollbar
		/// or text box, opening a combo box, or a scrollbar change) and when ResetValue restores a
		/// scrollbar row.
		/// </summary>
		public string PreviousSetting = "";

		/// <summary>
		/// Baud rate text as selected when the combo box for the matching baud-rate property was
		/// built.
		/// </summary>
		public string bdRate;

		/// <summary>
		/// Main window. Its per-device lists (Wunits, LXunits, WLDischargeUnits, WLTotalizerUnits,
		/// WLAreaUnits, DirectionFilters) are indexed by DeviceCnt - 1 while rows are built and by
		/// SelectedDeviceIndex afterwards.
		/// </summary>
		private MainWindow mw = (MainWindow)Application.Current.MainWindow;

		/// <summary>
		/// Firmware text written into the export header. InitPropertiesFunc sets it from the
		/// version row with a leading space; InitFunc then sets it again from Interface.FWVersion
		/// after all rows exist.
		/// </summary>
		public string FW;

		/// <summary>
		/// Text boxes of specific rows, stored by InitPropertiesFunc when it builds a row whose
		/// label matches ("4-20 mA min.", "4-20 mA max.", a label containing "ensor height",
		/// "Active zone min.", "Active zone max.").
		/// </summary>
		private TextBox Min420;

		private TextBox Max420;

		private TextBox SH;

		private TextBox AZmin;

		private TextBox AZmax;

		/// <summary>
		/// Text of the selected "Resolution" entry, set when that combo box is built and again on
		/// each selection change.
		/// </summary>
		public string HydroCamResolution = "";

		/// <summary>
		/// Modbus slave address. It is parsed from the "Modbus ID" row when that row is built and
		/// updated when a new ID is sent over Modbus. The recalibrate and reset requests use it
		/// through Convert.ToByte, which throws for values above 255.
		/// </summary>
		private int ModbusID;

		/// <summary>
		/// Set by SetValue when a unit setting is applied; SetValue does not clear it.
		/// </summary>
		public bool UnitChanged = false;

		/// <summary>
		/// Flags read at the end of SetValue to relabel and rescale rows and data icons. ResetValue
		/// and SetValue set them, and SetValue clears each flag after acting on it.
		/// </summary>
		public bool lxUnitsChanged = false;

		public bool WUnitsChanged = false;

		public bool DischargeUnitChanged = false;

		/// <summary>
		/// True while a storage overview runs as the first step of a download. It stops the
		/// overview from showing its own message box, and the download worker clears it.
		/// </summary>
		private bool DownLoadStorageClicked = false;

		/// <summary>
		/// Result of the last successful storage overview. button_downloadStorage_Clicked waits on
		/// GotDataCnt, and DownloadStorage uses DataCnt as both its read-loop bound and its
		/// progress maximum.
		/// </summary>
		private bool GotDataCnt = false;

		private int DataCnt = 0;

		/// <summary>
		/// Set true by the download worker once the finish marker has arrived, and set back to
		/// false at the end of the worker and of the download click handler.
		/// </summary>
		private bool StorageDownloaded = false;

		/// <summary>
		/// Progress window created by ShowProgressBar. UpdateProgressbar and CloseProgressBar
		/// expect it to exist, so the worker queues ShowProgressBar before them.
		/// </summary>
		private BytesTransferredProgressBar DownloadStorageProgressBar;

		/// <summary>
		/// Channel through which ordinary setting changes leave this page. SendNewParameter invokes
		/// it with ?. so nothing is sent when no handler is attached.
		/// </summary>
		public event RequestPropertiesViewHandler OnRequestProperties;

		/// <summary>
		/// Builds only the controls declared in markup. No rows are created, and Properties,
		/// Interface and DataPage stay unset.
		/// </summary>
		public DeviceSettingsPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Constructor for devices that come with a data page. It stores the references, picks
		/// which of the update, staff gauge, recalibrate and reset buttons are shown by device
		/// name, collapses every section panel and the logger-related buttons, sets the row
		/// brushes, and then builds the rows through InitFunc on the page's dispatcher thread.
		/// </summary>
		public DeviceSettingsPage(List<DeviceProperty> properties, string deviceKey, string slotKey, DeviceDataPage dataPage, SerialInterface serialInterface, string deviceName)
		{
			InitializeComponent();
			Properties = properties;
			DeviceKey = deviceKey;
			SlotKey = slotKey;
			DataPage = dataPage;
			Interface = serialInterface;
			Connection = Interface.Connection;
			DeviceName = deviceName;
			// A device name matching no case keeps the button visibility declared in markup.
			switch (DeviceName)
			{
			case "RSS-2-300 W":
				button_update.Visibility = Visibility.Visible;
				button_staffGauge.Visibility = Visibility.Collapsed;
				button_recalibrate.Visibility = Visibility.Collapsed;
				button_reset.Visibility = Visibility.Visible;
				break;
			case "LX-80":
				button_update.Visibility = Visibility.Visible;
				button_staffGauge.Visibility = Visibility.Visible;
				button_recalibrate.Visibility = Visibility.Visible;
				// Dots are removed from the firmware text and the rest is read as an integer. For
				// example "2.4.0" gives 240 and shows the reset button, while "2.3.9" gives 239
				// and keeps it at its markup default. Convert.ToInt32 throws if other non-digits
				// remain.
				if (Convert.ToInt32(serialInterface.FWVersion.Replace(".", "")) >= 240)
				{
					button_reset.Visibility = Visibility.Visible;
				}
				break;
			case "RSS-2-300 WL":
				button_update.Visibility = Visibility.Visible;
				// The staff gauge button is hidden only for the "WL_modbus_L" special type of this
				// device name.
				if (Interface.SpecialType != "WL_modbus_L")
				{
					button_staffGauge.Visibility = Visibility.Visible;
				}
				else
				{
					button_staffGauge.Visibility = Visibility.Collapsed;
				}
				button_recalibrate.Visibility = Visibility.Collapsed;
				button_reset.Visibility = Visibility.Visible;
				break;
			}
			// Opaque dark blue for normal rows and a lighter blue for the highlighted row.
			// TransparentBrush is white at alpha 38 of 255.
			BackgroundBrush.Color = Color.FromArgb(byte.MaxValue, 19, 37, 67);
			HighlightBrush.Color = Color.FromArgb(byte.MaxValue, 39, 59, 93);
			TransparentBrush.Color = Color.FromArgb(38, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			stackpanel_interfaces.Visibility = Visibility.Collapsed;
			stackpanel_processing.Visibility = Visibility.Collapsed;
			stackpanel_measurement.Visibility = Visibility.Collapsed;
			stackpanel_cameraParameters.Visibility = Visibility.Collapsed;
			stackpanel_loggerId.Visibility = Visibility.Collapsed;
			stackpanel_gprsSettings.Visibility = Visibility.Collapsed;
			stackpanel_batterySettings.Visibility = Visibility.Collapsed;
			stackpanel_IOSettings.Visibility = Visibility.Collapsed;
			button_cameraParameters.Visibility = Visibility.Collapsed;
			button_loggerId.Visibility = Visibility.Collapsed;
			button_gprsSettings.Visibility = Visibility.Collapsed;
			button_batterySettings.Visibility = Visibility.Collapsed;
			button_IOSettings.Visibility = Visibility.Collapsed;
			button_storageOverview.Visibility = Visibility.Collapsed;
			button_resetStorage.Visibility = Visibility.Collapsed;
			button_downloadStorage.Visibility = Visibility.Collapsed;
			button_setSystemTime.Visibility = Visibility.Collapsed;
			// Rows must be created on the page's dispatcher thread. When called from another
			// thread, Invoke runs InitFunc there synchronously, so the constructor returns only
			// after all rows exist.
			if (!base.Dispatcher.CheckAccess())
			{
				base.Dispatcher.Invoke(delegate
				{
					InitFunc();
				});
			}
			else
			{
				InitFunc();
			}
		}

		/// <summary>
		/// Constructor for devices without a data page; DataPage stays null. It first appends one
		/// empty slot to each per-device list on the main window, which the row builders then fill
		/// at index DeviceCnt - 1. It hides the three sensor sections and sets button visibility by
		/// device name.
		/// </summary>
		public DeviceSettingsPage(List<DeviceProperty> properties, string deviceKey, string slotKey, SerialInterface serialInterface, string deviceName)
		{
			InitializeComponent();
			mw.DirectionFilters.Add("");
			mw.FlowDirection.Add("");
			mw.LXunits.Add("");
			mw.Wunits.Add("");
			mw.WLDischargeUnits.Add("");
			mw.WLTotalizerUnits.Add("");
			mw.WLAreaUnits.Add("");
			Properties = properties;
			DeviceKey = deviceKey;
			SlotKey = slotKey;
			Interface = serialInterface;
			Connection = Interface.Connection;
			DeviceName = deviceName;
			button_staffGauge.Visibility = Visibility.Collapsed;
			button_recalibrate.Visibility = Visibility.Collapsed;
			BackgroundBrush.Color = Color.FromArgb(byte.MaxValue, 19, 37, 67);
			HighlightBrush.Color = Color.FromArgb(byte.MaxValue, 39, 59, 93);
			TransparentBrush.Color = Color.FromArgb(38, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			button_interfaces.Visibility = Visibility.Collapsed;
			button_processing.Visibility = Visibility.Collapsed;
			button_measurement.Visibility = Visibility.Collapsed;
			stackpanel_interfaces.Visibility = Visibility.Collapsed;
			stackpanel_processing.Visibility = Visibility.Collapsed;
			stackpanel_measurement.Visibility = Visibility.Collapsed;
			stackpanel_cameraParameters.Visibility = Visibility.Collapsed;
			stackpanel_loggerId.Visibility = Visibility.Collapsed;
			stackpanel_gprsSettings.Visibility = Visibility.Collapsed;
			stackpanel_batterySettings.Visibility = Visibility.Collapsed;
			stackpanel_IOSettings.Visibility = Visibility.Collapsed;
			button_setSystemTime.Visibility = Visibility.Collapsed;
			// For this device name only the reset button is forced visible, and the logger,
			// storage and update buttons are hidden; the camera section button keeps its markup
			// visibility.
			if (deviceName == "HydroCam")
			{
				button_update.Visibility = Visibility.Collapsed;
				button_loggerId.Visibility = Visibility.Collapsed;
				button_gprsSettings.Visibility = Visibility.Collapsed;
				button_batterySettings.Visibility = Visibility.Collapsed;
				button_IOSettings.Visibility = Visibility.Collapsed;
				button_storageOverview.Visibility = Visibility.Collapsed;
				button_resetStorage.Visibility = Visibility.Collapsed;
				button_downloadStorage.Visibility = Visibility.Collapsed;
				button_reset.Visibility = Visibility.Visible;
			}
			else if (deviceName == "SmartObserver")
			{
				button_cameraParameters.Visibility = Visibility.Collapsed;
				stackpanel_cameraParameters.Visibility = Visibility.Collapsed;
				button_reset.Visibility = Visibility.Collapsed;
			}
			if (!base.Dispatcher.CheckAccess())
			{
				base.Dispatcher.Invoke(delegate
				{
					InitFunc();
				});
			}
			else
			{
				InitFunc();
			}
		}

		/// <summary>
		/// Binds the plot pages and builds all rows. Plots are read from fixed child positions of
		/// DataPage.stackpanel_graphs, so the data page's graph order must match these indices.
		/// Each property is then routed to a section panel by its SettingOrDataType. Properties of
		/// any other type, such as data values, get no row.
		/// </summary>
		private void InitFunc()
		{
			// Initial value only; each branch below replaces it with the frame found at the
			// expected position.
			Frame frame = new Frame();
			if (DataPage != null && DataPage.stackpanel_graphs.Children.Count > 0)
			{
				if (DeviceName == "RSS-2-300 W")
				{
					frame = (Frame)DataPage.stackpanel_graphs.Children[0];
					PlotVelocity = (PlotPage)frame.Content;
				}
				else if (DeviceName == "LX-80")
				{
					frame = (Frame)DataPage.stackpanel_graphs.Children[0];
					PlotLevel = (PlotPage)frame.Content;
					// Children[5] is read whenever more than three graphs exist, so in that case
					// at least six children are expected.
					if (DataPage.stackpanel_graphs.Children.Count > 3)
					{
						frame = (Frame)DataPage.stackpanel_graphs.Children[3];
						PlotWaveHeight = (PlotPage)frame.Content;
						frame = (Frame)DataPage.stackpanel_graphs.Children[5];
						PlotWaterLevel = (PlotPage)frame.Content;
					}
				}
				else if (DeviceName == "RSS-2-300 WL")
				{
					frame = (Frame)DataPage.stackpanel_graphs.Children[0];
					PlotDischarge = (PlotPage)frame.Content;
					frame = (Frame)DataPage.stackpanel_graphs.Children[1];
					PlotVelocity = (PlotPage)frame.Content;
					frame = (Frame)DataPage.stackpanel_graphs.Children[2];
					PlotLevel = (PlotPage)frame.Content;
				}
			}
			// The order of Properties sets the order of rows in each panel. Set420Units depends on
			// that order, since it treats the two rows after a "4-20 mA output" row as that
			// output's min and max rows.
			foreach (DeviceProperty propertie in Properties)
			{
				if (propertie.GetSettingOrDataType() == SettingOrDataType.InterfacesSetting)
				{
					InitProperties(stackpanel_interfaces, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.ProcessingSetting)
				{
					InitProperties(stackpanel_processing, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.MeasurementSetting)
				{
					InitProperties(stackpanel_measurement, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.CameraSetting)
				{
					InitProperties(stackpanel_cameraParameters, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.GPRSSetting)
				{
					InitProperties(stackpanel_gprsSettings, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.BatterySetting)
				{
					InitProperties(stackpanel_batterySettings, propertie);
				}
				else if (propertie.GetSettingOrDataType() == SettingOrDataType.IOSetting)
				{
					InitProperties(stackpanel_IOSettings, propertie);
				}
			}
			// Replaces the value set by the version row, which carries a leading space, with the
			// interface's firmware text as is.
			FW = Interface.FWVersion;
		}

		/// <summary>
		/// Public entry for adding one row to a given panel. It marshals to the page's dispatcher
		/// when called from another thread and blocks until the row is added.
		/// </summary>
		public void InitProperties(System.Windows.Controls.StackPanel stackpanel, DeviceProperty dP)
		{
			if (!base.Dispatcher.CheckAccess())
			{
				base.Dispatcher.Invoke(delegate
				{
					InitPropertiesFunc(stackpanel, dP);
				});
			}
			else
			{
				InitPropertiesFunc(stackpanel, dP);
			}
		}

		/// <summary>
		/// Builds one row and appends it to stackpanel_outer. Child 0 is always the label. The
		/// value control sits at index 1: a combo box, a scrollbar group or a text box. An optional
		/// unit text follows, and the Set button comes last. Other handlers find controls by these
		/// indices, so the row shape must stay as built here. Labels are 120 wide (num2) and value
		/// controls 245 (num3).
		/// </summary>
		private void InitPropertiesFunc(System.Windows.Controls.StackPanel stackpanel_outer, DeviceProperty dP)
		{
			int num2 = 120;
			int num3 = 245;
			System.Windows.Controls.Button button = new System.Windows.Controls.Button();
			// Hidden rather than Collapsed, so the button keeps its space and the row does not
			// shift when it appears. SetValue, the click handler, finds its row through
			// button.Parent.
			button.Visibility = Visibility.Hidden;
			button.Click += SetValue;
			button.Style = (Style)base.Resources["setButton"];
			button.Height = 35.0;
			button.Width = 45.0;
			button.Content = "Set";
			button.Margin = new Thickness(8.0, 0.0, 0.0, 0.0);
			button.FontSize = 20.0;
			System.Windows.Controls.StackPanel stackpanel_inner = new System.Windows.Controls.StackPanel();
			stackpanel_inner.Orientation = System.Windows.Controls.Orientation.Horizontal;
			stackpanel_inner.VerticalAlignment = VerticalAlignment.Center;
			stackpanel_inner.Height = 55.0;
			// A click anywhere on the row runs the pending-edit check and then highlights the row
			// and shows its help.
			stackpanel_inner.MouseLeftButtonUp += stackpanel_inner_MouseLeftButtonUp;
			stackpanel_inner.Margin = new Thickness(22.0, 0.0, 0.0, 5.0);
			string value = "";
			string valueString = dP.GetValueString();
			dP.TryGetValueDescription(valueString, out value);
			// Version rows show Interface.FWVersion as read-only text and are added collapsed.
			// They still count when CheckSettings walks the panel, with their Set button at index
			// 2.
			if (dP.GetType() == PropertyType.UserConfigVersion)
			{
				TextBlock textBlock = new TextBlock();
				textBlock.Width = num2;
				textBlock.Foreground = Brushes.White;
				textBlock.VerticalAlignment = VerticalAlignment.Center;
				textBlock.Text = dP.GetName();
				Thickness margin = textBlock.Margin;
				margin.Top = 0.0;
				margin.Left = 8.0;
				textBlock.Margin = margin;
				TextBlock textBlock2 = new TextBlock();
				textBlock2.Width = num2;
				textBlock2.Foreground = Brushes.White;
				textBlock2.VerticalAlignment = VerticalAlignment.Center;
				textBlock2.Text = " " + Interface.FWVersion;
				textBlock2.Height = 20.0;
				textBlock2.Width = num3;
				margin = textBlock2.Margin;
				margin.Top = 0.0;
				margin.Left = 10.0;
				textBlock2.Margin = margin;
				SolidColorBrush solidColorBrush = new SolidColorBrush();
				solidColorBrush.Color = Color.FromArgb(byte.MaxValue, 84, 97, 119);
				textBlock2.Background = solidColorBrush;
				stackpanel_inner.Children.Add(textBlock);
				stackpanel_inner.Children.Add(textBlock2);
				stackpanel_inner.Children.Add(button);
				stackpanel_inner.Height = 55.0;
				// Stores the shown text, including the leading space added above.
				FW = textBlock2.Text;
				stackpanel_inner.Visibility = Visibility.Collapsed;
				stackpanel_outer.Children.Add(stackpanel_inner);
			}
			else if (dP.GetType() == PropertyType.UserConfigEnum)
			{
				TextBlock textBlock3 = new TextBlock();
				textBlock3.Width = num2;
				textBlock3.Foreground = Brushes.White;
				textBlock3.VerticalAlignment = VerticalAlignment.Center;
				textBlock3.Text = dP.GetName();
				Thickness margin = textBlock3.Margin;
				margin.Left = 8.0;
				textBlock3.Margin = margin;
				valueString = dP.GetValueString();
				dP.TryGetValueDescription(valueString, out value);
				stackpanel_inner.Children.Add(textBlock3);
				string[] nstr = null;
				if (dP.TryGetAllPosibleValuesDescription(valueString, out nstr))
				{
					int num4 = 0;
					bool flag = false;
					ComboBox comboBox = new ComboBox();
					comboBox.Style = (Style)base.Resources["MyComboBox"];
					comboBox.MinWidth = num3;
					comboBox.MaxWidth = 500.0;
					comboBox.VerticalAlignment = VerticalAlignment.Center;
					string[] array = nstr;
					// Finds the index of the current value's description among the entries that
					// get an item; null entries are skipped. If it is not in the list, the first
					// entry is selected.
					foreach (string text in array)
					{
						if (text == value)
						{
							flag = true;
						}
						else if (!flag && text != null)
						{
							num4++;
						}
						if (text != null)
						{
							comboBox.Items.Add(text);
						}
					}
					// For example, the entries "A", null, "B", "C" with current value "B" give the
					// items A, B, C and index 1. With current value "D" the index falls back to 0.
					if (!flag)
					{
						num4 = 0;
					}
					margin.Top = 0.0;
					margin.Left = 10.0;
					margin.Right = 10.0;
					// The selection is set before SelectionChanged is subscribed, so building the
					// row does not run combobox_values_SelectionChanged or reveal the Set button.
					comboBox.SelectedIndex = num4;
					comboBox.Margin = margin;
					comboBox.VerticalAlignment = VerticalAlignment.Center;
					comboBox.SelectionChanged += combobox_values_SelectionChanged;
					comboBox.DropDownOpened += combobox_values_DropDownOpened;
					// The selected unit is turned into its abbreviation and written to the slot of
					// the device being added (DeviceCnt - 1). This branch reads DataPage, so it
					// needs the data page constructor.
					if (dP.GetName() == "Velocity unit" || dP.GetName() == "Level unit")
					{
						DataPage.textblock_units.Text = DataPage.GetWUnit(comboBox.SelectedItem.ToString());
						MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
						if (dP.GetName() == "Velocity unit")
						{
							mainWindow.Wunits[mainWindow.DeviceCnt - 1] = DataPage.GetWUnit(comboBox.SelectedItem.ToString());
						}
						else
						{
							mainWindow.LXunits[mainWindow.DeviceCnt - 1] = GetLXUnit(comboBox.SelectedItem.ToString());
						}
					}
					// An unknown description maps to an empty unit string in these lookups.
					if (dP.GetName() == "Discharge unit")
					{
						mw.WLDischargeUnits[mw.DeviceCnt - 1] = GetDischargeUnit(comboBox.SelectedItem.ToString());
					}
					if (dP.GetName() == "Totalizer unit")
					{
						mw.WLTotalizerUnits[mw.DeviceCnt - 1] = GetTotalizerUnit(comboBox.SelectedItem.ToString());
					}
					if (dP.GetName() == "Area unit")
					{
						mw.WLAreaUnits[mw.DeviceCnt - 1] = GetAreaUnit(comboBox.SelectedItem.ToString());
					}
					// The shared "StopBitColor" resource brush is changed in place, so every
					// element painted with it updates. Alpha 0 hides it for the first entry, and
					// alpha 255 shows it for any other entry.
					if (dP.GetName() == "Modbus stop bits")
					{
						SolidColorBrush solidColorBrush2 = (SolidColorBrush)base.Resources["StopBitColor"];
						if (comboBox.SelectedIndex == 0)
						{
							solidColorBrush2.Color = Color.FromArgb(0, 236, 28, 36);
						}
						else
						{
							solidColorBrush2.Color = Color.FromArgb(byte.MaxValue, 236, 28, 36);
						}
					}
					// Same brush, driven here by whether the combined entry's text contains "1
					// stop bit".
					if (dP.GetName() == "Modbus settings")
					{
						SolidColorBrush solidColorBrush3 = (SolidColorBrush)base.Resources["StopBitColor"];
						if (comboBox.SelectedItem.ToString().Contains("1 stop bit"))
						{
							solidColorBrush3.Color = Color.FromArgb(0, 236, 28, 36);
						}
						else
						{
							solidColorBrush3.Color = Color.FromArgb(byte.MaxValue, 236, 28, 36);
						}
					}
					// Index 0 paints both arrow brushes green and records "No". Index 1 paints the
					// out arrow red and records "In". Any other index paints the in arrow red and
					// records "Out". The main window's list is written at the slot of the device
					// being added.
					if (dP.GetName() == "Direction filter")
					{
						SolidColorBrush solidColorBrush4 = (SolidColorBrush)base.Resources["inArrowColor"];
						SolidColorBrush solidColorBrush5 = (SolidColorBrush)base.Resources["outArrowColor"];
						if (comboBox.SelectedIndex == 0)
						{
							solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
							solidColorBrush5.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
							mw.DirectionFilters[mw.DeviceCnt - 1] = "No";
						}
						else if (comboBox.SelectedIndex == 1)
						{
							solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
							solidColorBrush5.Color = Color.FromArgb(byte.MaxValue, 190, 27, 45);
							mw.DirectionFilters[mw.DeviceCnt - 1] = "In";
						}
						else
						{
							solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 190, 27, 45);
							solidColorBrush5.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
							mw.DirectionFilters[mw.DeviceCnt - 1] = "Out";
						}
					}
					else if (dP.GetName() == "RS-232 settings" && DataPage.Frequency != 10)
					{
						string item = (string)comboBox.Items[1];
						string item2 = (string)comboBox.Items[3];
						comboBox.Items.Remove(item);
						comboBox.Items.Remove(item2);
					}
					else if (dP.GetName() == "Resolution")
					{
						HydroCamResolution = (string)comboBox.SelectedItem;
					}
					// bdRate records the baud-rate row for this device and connection. One device
					// name on RS-232 uses "Baud rate" or "RS-232 baud rate". Any device on RS-485
					// Modbus uses "Baud rate" or "RS-485 baud rate". Three other device names
					// otherwise use only "Baud rate".
					if ((DeviceName == "LX-80" && Connection == SerialInterface.ConnectionType.RS232Connection && (dP.GetName() == "Baud rate" || dP.GetName() == "RS-232 baud rate")) || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && (dP.GetName() == "Baud rate" || dP.GetName() == "RS-485 baud rate")))
					{
						bdRate = (string)comboBox.SelectedItem;
					}
					else if (DeviceName == "RSS-2-300 W" || DeviceName == "RSS-2-300 WL" || DeviceName == "SDI-12 Adapter")
					{
						if (dP.GetName() == "Baud rate")
						{
							bdRate = (string)comboBox.SelectedItem;
						}
					}
					stackpanel_inner.Children.Add(comboBox);
				}
				// The button is added even when no combo box was created, which gives a two-child
				// row.
				stackpanel_inner.Children.Add(button);
				stackpanel_outer.Children.Add(stackpanel_inner);
			}
			else if (dP.GetType() == PropertyType.UserConfigNumber)
			{
				// "Wave analysis length" gets a row only when DataPage.Frequency is 10; otherwise
				// that property is left out entirely.
				if (dP.GetName() != "Wave analysis length" || (dP.GetName() == "Wave analysis length" && DataPage.Frequency == 10))
				{
					TextBlock textBlock4 = new TextBlock();
					textBlock4.Width = num2;
					textBlock4.Text = dP.GetName();
					textBlock4.Foreground = Brushes.White;
					textBlock4.VerticalAlignment = VerticalAlignment.Center;
					Thickness margin = textBlock4.Margin;
					margin.Left = 8.0;
					textBlock4.Margin = margin;
					stackpanel_inner.Children.Add(textBlock4);
					double num5 = 0.0;
					double valueMin = 0.0;
					double valueMax = 0.0;
					int num6 = 0;
					int valueMin2 = 0;
					int valueMax2 = 0;
					bool flag2 = false;
					// Convert.ToInt32 throws if the stored text is not an integer.
					if (dP.GetName() == "Modbus ID")
					{
						ModbusID = Convert.ToInt32(dP.GetValueString());
					}
					Type valueType = dP.GetValueType();
					// flag2 becomes true only when both the range and the current value can be
					// read. When it stays false the row still gets a scrollbar, with its default
					// range and no value texts.
					if (valueType.Name == "Int32")
					{
						flag2 = dP.TryGetMinMaxMergedValues(out valueMin2, out valueMax2) && dP.GetValue(out num6);
						// On Modbus the IIR constant arrives as an integer in thousandths and is
						// moved into the double fields. For example, range 0 to 1000 with value
						// 500 gives 0.0 to 1.0 and 0.5, which the double path below shows on a 0
						// to 10 scrollbar at 5.
						if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetName() == "IIR constant")
						{
							valueMin = (float)valueMin2 / 1000f;
							valueMax = (float)valueMax2 / 1000f;
							num5 = (float)num6 / 1000f;
						}
					}
					else if (valueType.Name == "Double")
					{
						flag2 = dP.TryGetMinMaxMergedValues(out valueMin, out valueMax) && dP.GetValue(out num5);
					}
					// For this device name the current value is re-read from the value string and
					// replaces what GetValue returned.
					if (DeviceName == "HydroCam")
					{
						num6 = Convert.ToInt32(dP.GetValueString());
					}
					TextBlock textBlock5 = new TextBlock();
					TextBlock textBlock6 = new TextBlock();
					TextBlock textBlock7 = new TextBlock();
					System.Windows.Controls.Primitives.ScrollBar scrollBar = new System.Windows.Controls.Primitives.ScrollBar();
					scrollBar.Width = num3;
					// ValueChanged updates the centre text and reveals the Set button. MouseDown
					// saves PreviousSetting and runs the pending-edit check.
					scrollBar.ValueChanged += scroll_ScrollValueChanged;
					scrollBar.MouseDown += scroll_MouseDown;
					// stackPanel2 holds the scrollbar at index 0 and, at index 1, stackPanel3 with
					// the min, current and max texts. ResetValue, SetValue,
					// scroll_ScrollValueChanged and WriteParamsToTxt depend on this layout.
					System.Windows.Controls.StackPanel stackPanel2 = new System.Windows.Controls.StackPanel();
					System.Windows.Controls.StackPanel stackPanel3 = new System.Windows.Controls.StackPanel();
					stackPanel3.Width = num3;
					stackPanel3.Orientation = System.Windows.Controls.Orientation.Horizontal;
					stackPanel2.Orientation = System.Windows.Controls.Orientation.Vertical;
					stackPanel2.VerticalAlignment = VerticalAlignment.Center;
					stackPanel2.HorizontalAlignment = HorizontalAlignment.Center;
					stackPanel2.Children.Add(scrollBar);
					stackPanel2.Children.Add(stackPanel3);
					if (flag2)
					{
						if (valueType.Name == "Int32" && dP.GetName() != "IIR constant")
						{
							// Minimum and Maximum are set before Value because ScrollBar clamps
							// Value into its range. Setting Value here does not reveal the Set
							// button, because stackPanel2 has no parent yet and the ValueChanged
							// handler returns early.
							scrollBar.Minimum = valueMin2;
							scrollBar.Maximum = valueMax2;
							scrollBar.Value = num6;
							// The stored value is divided by 256 with integer division for both
							// the scrollbar and the texts. For example, 2560 shows as 10, and 300
							// shows as 1. SetValue multiplies by 256 again before sending.
							if (dP.GetName() == "SNR threshold")
							{
								scrollBar.Minimum = valueMin2 / 256;
								scrollBar.Maximum = valueMax2 / 256;
								scrollBar.Value = num6 / 256;
								textBlock5.Text = (valueMin2 / 256).ToString();
								textBlock7.Text = (valueMax2 / 256).ToString();
								textBlock6.Text = (num6 / 256).ToString();
							}
							else if (dP.GetName() == "SDI-12 ID")
							{
								char c = (char)valueMin2;
								c = sdi12_charAddress(c);
								textBlock5.Text = c.ToString();
								char c2 = (char)valueMax2;
								c2 = sdi12_charAddress(c2);
								textBlock7.Text = c2.ToString();
								char c3 = (char)num6;
								c3 = sdi12_charAddress(c3);
								textBlock6.Text = c3.ToString();
							}
							else if (dP.GetName().Contains("ilter length"))
							{
								double num8 = num6;
								textBlock5.Text = valueMin2.ToString();
								textBlock7.Text = valueMax2.ToString();
								textBlock6.Text = num6.ToString() + " (" + num8.ToString() + " sec.)";
								if ((dP.GetName() == "Filter length" && DeviceName != "LX-80") || (dP.GetName() == "Filter length" && DataPage.Frequency == 10))
								{
									num8 /= 10.0;
									textBlock5.Text = valueMin2.ToString();
									textBlock7.Text = valueMax2.ToString();
									textBlock6.Text = num6.ToString() + " (" + num8.ToString("0.0") + " sec.)";
								}
							}
							else
							{
								textBlock5.Text = valueMin2.ToString();
								textBlock7.Text = valueMax2.ToString();
								textBlock6.Text = num6.ToString();
							}
						}
						else if (valueType.Name == "Double" || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetName() == "IIR constant"))
						{
							scrollBar.Minimum = valueMin * 10.0;
							textBlock5.Text = (valueMin * 10.0 / 10.0).ToString("0.0");
							scrollBar.Maximum = valueMax * 10.0;
							textBlock7.Text = (valueMax * 10.0 / 10.0).ToString("0.0");
							scrollBar.Value = num5 * 10.0;
							textBlock6.Text = (num5 * 10.0 / 10.0).ToString("0.0");
						}
						scrollBar.Orientation = System.Windows.Controls.Orientation.Horizontal;
						textBlock5.Foreground = Brushes.White;
						textBlock5.HorizontalAlignment = HorizontalAlignment.Left;
						textBlock5.TextAlignment = TextAlignment.Left;
						textBlock5.Width = (double)num3 / 3.0;
						stackPanel3.Children.Add(textBlock5);
						textBlock6.Foreground = Brushes.White;
						textBlock6.HorizontalAlignment = HorizontalAlignment.Center;
						textBlock6.TextAlignment = TextAlignment.Center;
						textBlock6.Width = (double)num3 / 3.0;
						stackPanel3.Children.Add(textBlock6);
						textBlock7.Foreground = Brushes.White;
						textBlock7.HorizontalAlignment = HorizontalAlignment.Right;
						textBlock7.TextAlignment = TextAlignment.Right;
						textBlock7.Width = (double)num3 / 3.0;
						stackPanel3.Children.Add(textBlock7);
						// Reuses the label's margin copy with new top, left and right values for
						// the scrollbar and the value texts.
						margin.Top = 10.0;
						margin.Left = 10.0;
						margin.Right = 10.0;
						scrollBar.Margin = margin;
						stackPanel3.Margin = margin;
					}
					stackpanel_inner.Children.Add(stackPanel2);
					stackpanel_inner.Children.Add(button);
					stackpanel_outer.Children.Add(stackpanel_inner);
				}
			}
			else if (dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.UserInputString)
			{
				// "Staff gauge" gets no row of its own; it is edited in StaffGaugeWindow from
				// button_staffGauge. The call still refreshes the 4-20 mA rows.
				if (dP.GetName() == "Staff gauge")
				{
					Set420Units();
					return;
				}
				TextBlock textBlock8 = new TextBlock();
				textBlock8.Width = num2;
				textBlock8.Foreground = Brushes.White;
				textBlock8.Text = dP.GetName();
				textBlock8.VerticalAlignment = VerticalAlignment.Center;
				Thickness margin = textBlock8.Margin;
				margin.Left = 8.0;
				textBlock8.Margin = margin;
				stackpanel_inner.Children.Add(textBlock8);
				double value2 = 0.0;
				int value3 = 0;
				bool flag3 = false;
				string value4 = "";
				Type valueType = dP.GetValueType();
				if (valueType.Name == "Int32")
				{
					flag3 = dP.GetValue(out value3);
				}
				else if (valueType.Name == "Double")
				{
					flag3 = dP.GetValue(out value2);
				}
				else if (valueType.Name == "String")
				{
					flag3 = dP.GetValue(out value4);
				}
				if (flag3)
				{
					TextBox textBox = new TextBox();
					textBox.Style = (Style)base.Resources["CustomTextBox"];
					textBox.TextChanged += TextChanged;
					if (valueType.Name == "Int32")
					{
						textBox.Text = value3.ToString();
					}
					else if (valueType.Name == "Double")
					{
						// On Modbus, velocity limits are stored in mm/s and are multiplied by the
						// ratio from mm/s to this device's velocity unit before they are shown.
						double num11 = 1.0;
						if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && (dP.GetName() == "Velocity min." || dP.GetName() == "Velocity max."))
						{
							num11 = mw.GetUnitRatio("mm/s", mw.Wunits[mw.DeviceCnt - 1], MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
						}
						value2 = num11 * value2;
						textBox.Text = value2.ToString();
					}
					else if (valueType.Name == "String")
					{
						// These four settings are stored as integer text in thousandths and shown
						// divided by 1000, so "12500" shows as 12.5. Convert.ToInt32 throws on
						// non-integer text.
						if (dP.GetName() == "Charge current" || dP.GetName() == "Max. charge voltage" || dP.GetName() == "MPPT voltage" || dP.GetName() == "Min. charge current")
						{
							value3 = Convert.ToInt32(value4);
							value2 = (float)value3 / 1000f;
							value4 = value2.ToString();
						}
						textBox.Text = value4;
					}
					// For this device name, 4-20 mA values are converted on a separate thread,
					// because the conversion must wait until the data page reports its velocity
					// unit.
					if (dP.GetName().Contains("4-20 mA") && DeviceName == "RSS-2-300 W")
					{
						Thread thread = new Thread((ThreadStart)delegate
						{
							GetValueInSelectedUnit(textBox);
						});
						thread.Start();
					}
					textBox.FontWeight = FontWeights.Bold;
					// The tunnelling Preview event fires before the text box handles the click
					// itself, so the pending-edit check and help run on every press.
					textBox.PreviewMouseDown += textboxValues_MouseDown;
					stackpanel_inner.Children.Add(textBox);
					// Matches "Sensor height" and "Level sensor height". The shared help text
					// block is filled with the value and the level unit of the device being added.
					if (dP.GetName().Contains("ensor height"))
					{
						((TextBlock)base.Resources["textblock_sensorHeight"]).Text = "= " + textBox.Text + " " + mw.LXunits[mw.DeviceCnt - 1];
						SH = textBox;
					}
					else if (dP.GetName() == "4-20 mA min.")
					{
						Min420 = textBox;
					}
					else if (dP.GetName() == "4-20 mA max.")
					{
						Max420 = textBox;
					}
					else if (dP.GetName() == "Active zone min.")
					{
						AZmin = textBox;
					}
					else if (dP.GetName() == "Active zone max.")
					{
						AZmax = textBox;
					}
					// Rows with a unit get a 40-wide unit text, and the text box is narrowed to
					// 195. Such rows have four children, with the Set button at index 3 and the
					// unit at index 2; CheckSettings, TextChanged and ChangeUnitsInStackPanel rely
					// on that.
					if (dP.GetUnitDisplayed() != UnitDisplayed.NotDisplayed)
					{
						textBox.Width = 195.0;
						TextBlock textBlock9 = new TextBlock();
						textBlock9.Foreground = Brushes.White;
						textBlock9.Background = Brushes.Transparent;
						textBlock9.Width = 40.0;
						if (dP.GetUnitDisplayed() == UnitDisplayed.LxUnitDisplayed)
						{
							textBlock9.Text = "[" + mw.LXunits[mw.DeviceCnt - 1] + "]";
						}
						else if (dP.GetUnitDisplayed() == UnitDisplayed.VelocityUnitDisplayed)
						{
							textBlock9.Text = "[" + mw.Wunits[mw.DeviceCnt - 1] + "]";
						}
						else if (dP.GetUnitDisplayed() == UnitDisplayed.CurrentUnitDisplayed)
						{
							textBlock9.Text = "[A]";
						}
						else if (dP.GetUnitDisplayed() == UnitDisplayed.VoltageUnitDisplayed)
						{
							textBlock9.Text = "[V]";
						}
						else if (dP.GetUnitDisplayed() == UnitDisplayed.TemperatureUnitDisplayed)
						{
							textBlock9.Text = "[°C]";
						}
						textBlock9.Margin = new Thickness(0.0, 0.0, 10.0, 0.0);
						textBlock9.VerticalAlignment = VerticalAlignment.Center;
						textBlock9.TextAlignment = TextAlignment.Right;
						stackpanel_inner.Children.Add(textBlock9);
					}
				}
				stackpanel_inner.Children.Add(button);
				stackpanel_outer.Children.Add(stackpanel_inner);
				// Runs after every text row so the 4-20 mA min and max rows follow the current
				// output selection as soon as both exist.
				Set420Units();
			}
		}

		/// <summary>
		/// For each row in the interfaces panel whose label contains "4-20 mA output", the next two
		/// rows are its min and max rows. "None" collapses both. Any other choice shows them and
		/// sets their unit text at index 2 to the velocity unit, the level unit, or otherwise the
		/// discharge unit. For example, an output row at index 4 drives rows 5 and 6.
		/// </summary>
		private void Set420Units()
		{
			// The bound Count - 2 keeps i + 2 inside the panel. Every row before it must have a
			// TextBlock at index 0.
			for (int i = 0; i < stackpanel_interfaces.Children.Count - 2; i++)
			{
				System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)stackpanel_interfaces.Children[i];
				if (((TextBlock)stackPanel.Children[0]).Text.Contains("4-20 mA output"))
				{
					System.Windows.Controls.StackPanel stackPanel2 = (System.Windows.Controls.StackPanel)stackpanel_interfaces.Children[i + 1];
					System.Windows.Controls.StackPanel stackPanel3 = (System.Windows.Controls.StackPanel)stackpanel_interfaces.Children[i + 2];
					string text = (string)((ComboBox)stackPanel.Children[1]).SelectedItem;
					if (text == "None")
					{
						stackPanel2.Visibility = Visibility.Collapsed;
						stackPanel3.Visibility = Visibility.Collapsed;
						continue;
					}
					stackPanel2.Visibility = Visibility.Visible;
					stackPanel3.Visibility = Visibility.Visible;
					TextBlock textBlock = (TextBlock)stackPanel2.Children[2];
					TextBlock textBlock2 = (TextBlock)stackPanel3.Children[2];
					int num = 0;
					// SelectedDeviceIndex is -1 while no device is selected, for example during
					// building, so the slot of the device being added is used instead.
					num = ((mw.SelectedDeviceIndex == -1) ? (mw.DeviceCnt - 1) : mw.SelectedDeviceIndex);
					if (text == "Velocity")
					{
						textBlock.Text = "[" + mw.Wunits[num] + "]";
						textBlock2.Text = "[" + mw.Wunits[num] + "]";
					}
					else if (text == "Level")
					{
						textBlock.Text = "[" + mw.LXunits[num] + "]";
						textBlock2.Text = "[" + mw.LXunits[num] + "]";
					}
					else
					{
						textBlock.Text = "[" + mw.WLDischargeUnits[num] + "]";
						textBlock2.Text = "[" + mw.WLDischargeUnits[num] + "]";
					}
				}
			}
		}

		/// <summary>
		/// Runs on a worker thread and polls once a second until DataPage.VelocityUnitsSet is true.
		/// It then converts the text box value on the dispatcher thread from mm/s into
		/// PlotVelocity's current unit.
		/// </summary>
		private void GetValueInSelectedUnit(TextBox textBoxValue)
		{
			while (!DataPage.VelocityUnitsSet)
			{
				Thread.Sleep(1000);
			}
			base.Dispatcher.Invoke(delegate
			{
				double value = 0.0;
				RegexFloatMatch.IsFloat(textBoxValue.Text, out value);
				value = mw.GetUnitRatio("mm/s", PlotVelocity.currentUnits, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary) * value;
				textBoxValue.Text = value.ToString();
				textBoxValue.FontWeight = FontWeights.Bold;
				((System.Windows.Controls.Button)((System.Windows.Controls.StackPanel)textBoxValue.Parent).Children[3]).Visibility = Visibility.Hidden;
			});
		}

		/// <summary>
		/// Opens or closes the interfaces section. Closing first resolves pending edits through
		/// CheckSettings; if the user keeps one, the section stays open. The arrow in the caption
		/// flips with the state.
		/// </summary>
		private void button_interfaces_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_interfaces.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_interfaces))
				{
					button_interfaces.Content = " ⮞  Interfaces";
					stackpanel_interfaces.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_interfaces.Content = " ⮜  Interfaces";
				stackpanel_interfaces.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Same open and close pattern as the interfaces section; the other section buttons below
		/// follow it as well.
		/// </summary>
		private void button_processing_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_processing.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_processing))
				{
					button_processing.Content = " ⮞  Processing";
					stackpanel_processing.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_processing.Content = " ⮜  Processing";
				stackpanel_processing.Visibility = Visibility.Visible;
			}
		}

		private void button_measurement_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_measurement.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_measurement))
				{
					button_measurement.Content = " ⮞  Measurement";
					stackpanel_measurement.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_measurement.Content = " ⮜  Measurement";
				stackpanel_measurement.Visibility = Visibility.Visible;
			}
		}

		private void button_cameraParameters_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_cameraParameters.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_cameraParameters))
				{
					button_cameraParameters.Content = " ⮞  Camera parameters";
					stackpanel_cameraParameters.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_cameraParameters.Content = " ⮜  Camera parameters";
				stackpanel_cameraParameters.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// The logger section also shows or hides the set-system-time button together with its
		/// panel.
		/// </summary>
		private void button_loggerId_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_loggerId.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_loggerId))
				{
					button_loggerId.Content = " ⮞  Logger settings";
					stackpanel_loggerId.Visibility = Visibility.Collapsed;
					button_setSystemTime.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_loggerId.Content = " ⮜  Logger settings";
				stackpanel_loggerId.Visibility = Visibility.Visible;
				button_setSystemTime.Visibility = Visibility.Visible;
			}
		}

		private void button_gprsSettings_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_gprsSettings.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_gprsSettings))
				{
					button_gprsSettings.Content = " ⮞  GPRS settings";
					stackpanel_gprsSettings.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_gprsSettings.Content = " ⮜  GPRS settings";
				stackpanel_gprsSettings.Visibility = Visibility.Visible;
			}
		}

		private void button_batterySettings_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_batterySettings.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_batterySettings))
				{
					button_batterySettings.Content = " ⮞  Battery settings";
					stackpanel_batterySettings.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_batterySettings.Content = " ⮜  Battery settings";
				stackpanel_batterySettings.Visibility = Visibility.Visible;
			}
		}

		private void button_IOSettings_Clicked(object sender, RoutedEventArgs e)
		{
			if (stackpanel_IOSettings.Visibility == Visibility.Visible)
			{
				if (CheckSettings(stackpanel_IOSettings))
				{
					button_IOSettings.Content = " ⮞  Input and output settings";
					stackpanel_IOSettings.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				button_IOSettings.Content = " ⮜  Input and output settings";
				stackpanel_IOSettings.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Walks every row of the panel and takes its Set button: index 2 in three-child rows,
		/// index 3 in four-child rows. A visible button means an unsent edit, and the user chooses
		/// Discard or Keep. Keep returns false at once and leaves later rows unchecked. Discard
		/// restores the row through ResetValue, hides the button, clears the help and removes the
		/// highlight. A highlighted row without a pending edit is just unhighlighted. Returns true
		/// when every row was passed.
		/// </summary>
		public bool CheckSettings(System.Windows.Controls.StackPanel panel)
		{
			foreach (object child in panel.Children)
			{
				System.Windows.Controls.StackPanel stackpanel_innerOrigin = (System.Windows.Controls.StackPanel)child;
				System.Windows.Controls.Button button = new System.Windows.Controls.Button();
				if (stackpanel_innerOrigin.Children.Count == 3)
				{
					button = (System.Windows.Controls.Button)stackpanel_innerOrigin.Children[2];
				}
				else if (stackpanel_innerOrigin.Children.Count == 4)
				{
					button = (System.Windows.Controls.Button)stackpanel_innerOrigin.Children[3];
				}
				if (button.Visibility == Visibility.Visible)
				{
					// The main window is blurred while the dialog is open and unblurred and
					// re-activated on both answers.
					mw.Effect = new BlurEffect();
					if (MessageBoxWindow.Show("", "Setting not changed! Click 'Set' button to change setting.\n\nDo you want to discard the last change?", MessageBoxWindow.MessageBoxButton.DiscardKeep) != MessageBoxWindow.MessageBoxResult.Discard)
					{
						mw.Effect = null;
						mw.Activate();
						return false;
					}
					ResetValue(stackpanel_innerOrigin.Children[1]);
					button.Visibility = Visibility.Hidden;
					textblock_SelectedPropertyName.Text = "";
					textblock_SelectedPropertyDescription.Text = "";
					contentControl_help.Content = null;
					stackpanel_innerOrigin.Background = BackgroundBrush;
					mw.Effect = null;
					mw.Activate();
				}
				else if (stackpanel_innerOrigin.Background == HighlightBrush)
				{
					textblock_SelectedPropertyName.Text = "";
					textblock_SelectedPropertyDescription.Text = "";
					contentControl_help.Content = null;
					stackpanel_innerOrigin.Background = BackgroundBrush;
				}
			}
			return true;
		}

		/// <summary>
		/// Restores each measurement row whose label contains both "unit" and the given text. For
		/// example, "Level" matches a "Level unit" row. The value control is reset to the device's
		/// stored value through ResetValue.
		/// </summary>
		public void GetUnit(string unit)
		{
			foreach (object child in stackpanel_measurement.Children)
			{
				System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)child;
				TextBlock textBlock = (TextBlock)stackPanel.Children[0];
				if (textBlock.Text.Contains("unit") && textBlock.Text.Contains(unit))
				{
					UIElement uIElement = stackPanel.Children[1];
					ResetValue(uIElement);
				}
			}
		}

		/// <summary>
		/// Restores the value control (child 1) of every row in all eight section panels to the
		/// device's stored value. Returns true in every case.
		/// </summary>
		public bool ResetAllValues()
		{
			foreach (object child in stackpanel_measurement.Children)
			{
				UIElement element = ((System.Windows.Controls.StackPanel)child).Children[1];
				ResetValue(element);
			}
			foreach (object child2 in stackpanel_interfaces.Children)
			{
				UIElement element2 = ((System.Windows.Controls.StackPanel)child2).Children[1];
				ResetValue(element2);
			}
			foreach (object child3 in stackpanel_processing.Children)
			{
				UIElement element3 = ((System.Windows.Controls.StackPanel)child3).Children[1];
				ResetValue(element3);
			}
			foreach (object child4 in stackpanel_cameraParameters.Children)
			{
				UIElement element4 = ((System.Windows.Controls.StackPanel)child4).Children[1];
				ResetValue(element4);
			}
			foreach (object child5 in stackpanel_gprsSettings.Children)
			{
				UIElement element5 = ((System.Windows.Controls.StackPanel)child5).Children[1];
				ResetValue(element5);
			}
			foreach (object child6 in stackpanel_batterySettings.Children)
			{
				UIElement element6 = ((System.Windows.Controls.StackPanel)child6).Children[1];
				ResetValue(element6);
			}
			foreach (object child7 in stackpanel_loggerId.Children)
			{
				UIElement element7 = ((System.Windows.Controls.StackPanel)child7).Children[1];
				ResetValue(element7);
			}
			foreach (object child8 in stackpanel_IOSettings.Children)
			{
				UIElement element8 = ((System.Windows.Controls.StackPanel)child8).Children[1];
				ResetValue(element8);
			}
			return true;
		}

		/// <summary>
		/// Puts a row's value control back to the value held by its DeviceProperty and hides the
		/// row's Set button. The branch is chosen by control type: combo box, text box, or anything
		/// other than a Button, which is treated as a scrollbar group. A Button at index 1, as in a
		/// row without a value control, is left alone.
		/// </summary>
		public void ResetValue(UIElement element)
		{
			if (element.GetType() == typeof(ComboBox))
			{
				ComboBox comboBox = (ComboBox)element;
				System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)comboBox.Parent;
				TextBlock textBlock = (TextBlock)stackPanel.Children[0];
				System.Windows.Controls.Button button = (System.Windows.Controls.Button)stackPanel.Children[2];
				foreach (DeviceProperty propertie in Properties)
				{
					if (propertie.GetType() == PropertyType.UserConfigEnum && propertie.GetName() == textBlock.Text)
					{
						string value;
						propertie.TryGetValueDescription(propertie.GetValueString(), out value);
						// Selecting the item fires combobox_values_SelectionChanged, which reveals
						// the Set button. The button is hidden again below, after the selection
						// has been made.
						comboBox.SelectedItem = value;
						// Unit properties also write their abbreviation into the main window list
						// at SelectedDeviceIndex and set the matching change flag. Each waits 500
						// ms on the calling thread.
						if (propertie.GetName() == "Level unit")
						{
							mw.LXunits[mw.SelectedDeviceIndex] = GetLXUnit((string)comboBox.SelectedItem);
							Thread.Sleep(500);
							lxUnitsChanged = true;
						}
						if (propertie.GetName() == "Velocity unit")
						{
							mw.Wunits[mw.SelectedDeviceIndex] = DataPage.GetWUnit((string)comboBox.SelectedItem);
							Thread.Sleep(500);
							WUnitsChanged = true;
						}
						if (propertie.GetName() == "Discharge unit")
						{
							mw.WLDischargeUnits[mw.SelectedDeviceIndex] = GetDischargeUnit((string)comboBox.SelectedItem);
							Thread.Sleep(500);
							DischargeUnitChanged = true;
						}
						if (propertie.GetName() == "Totalizer unit")
						{
							mw.WLTotalizerUnits[mw.SelectedDeviceIndex] = GetTotalizerUnit((string)comboBox.SelectedItem);
							Thread.Sleep(500);
						}
						if (propertie.GetName() == "Area unit")
						{
							mw.WLAreaUnits[mw.SelectedDeviceIndex] = GetAreaUnit((string)comboBox.SelectedItem);
							Thread.Sleep(500);
						}
					}
					button.Visibility = Visibility.Hidden;
				}
			}
			else if (element.GetType() == typeof(TextBox))
			{
				TextBox textBox = (TextBox)element;
				System.Windows.Controls.StackPanel stackPanel2 = (System.Windows.Controls.StackPanel)textBox.Parent;
				TextBlock textBlock2 = (TextBlock)stackPanel2.Children[0];
				System.Windows.Controls.Button button2 = new System.Windows.Controls.Button();
				// The Set button is at index 3 when a unit text sits between the text box and the
				// button, and at index 2 otherwise.
				button2 = ((stackPanel2.Children.Count == 3) ? ((System.Windows.Controls.Button)stackPanel2.Children[2]) : ((System.Windows.Controls.Button)stackPanel2.Children[3]));
				foreach (DeviceProperty propertie2 in Properties)
				{
					if (propertie2.GetType() == PropertyType.UserInputNumber && propertie2.GetName() == textBlock2.Text)
					{
						if (propertie2.GetValueType() == typeof(double))
						{
							propertie2.GetValue(out double value);
							double num = 1.0;
							// Same Modbus velocity scaling as when the row was built: stored mm/s
							// times the ratio into the current velocity unit.
							if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && (propertie2.GetName() == "Velocity min." || propertie2.GetName() == "Velocity max."))
							{
								num = mw.GetUnitRatio("mm/s", mw.Wunits[mw.SelectedDeviceIndex], MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
							}
							value = num * value;
							textBox.Text = value.ToString();
						}
						else if (propertie2.GetValueType() == typeof(int))
						{
							propertie2.GetValue(out int value2);
							textBox.Text = value2.ToString();
							// Thousandths are shown as units, as in InitPropertiesFunc, so 12500
							// is shown as 12.5.
							if (propertie2.GetName() == "Charge current" || propertie2.GetName() == "Max. charge voltage" || propertie2.GetName() == "MPPT voltage" || propertie2.GetName() == "Min. charge current")
							{
								double num2 = (float)value2 / 1000f;
								textBox.Text = num2.ToString();
							}
						}
						textBox.FontWeight = FontWeights.Bold;
						button2.Visibility = Visibility.Hidden;
					}
					else if (propertie2.GetType() == PropertyType.UserInputString && propertie2.GetName() == textBlock2.Text)
					{
						textBox.Text = propertie2.GetValueString();
						textBox.FontWeight = FontWeights.Bold;
						button2.Visibility = Visibility.Hidden;
					}
					button2.Visibility = Visibility.Hidden;
				}
			}
			else if (element.GetType() != typeof(System.Windows.Controls.Button))
			{
				// Scrollbar row: the scrollbar is child 0 of the group, and the current-value text
				// is child 1 of the texts panel at index 1.
				System.Windows.Controls.StackPanel inner = (System.Windows.Controls.StackPanel)element;
				System.Windows.Controls.Primitives.ScrollBar scrollBar = (System.Windows.Controls.Primitives.ScrollBar)inner.Children[0];
				TextBlock textBlock3 = (TextBlock)((System.Windows.Controls.StackPanel)inner.Children[1]).Children[1];
				System.Windows.Controls.StackPanel stackPanel3 = (System.Windows.Controls.StackPanel)inner.Parent;
				TextBlock textBlock4 = (TextBlock)stackPanel3.Children[0];
				System.Windows.Controls.Button button3 = (System.Windows.Controls.Button)stackPanel3.Children[2];
				string textBLockName = textBlock4.Text;
				foreach (DeviceProperty propertie3 in Properties)
				{
					if (propertie3.GetType() == PropertyType.UserConfigNumber && propertie3.GetName() == textBLockName)
					{
						PreviousSetting = propertie3.GetValueString();
						RegexFloatMatch.IsFloat(PreviousSetting, out double value3);
						// Unlike row building, this division is not an integer division, so 2600
						// restores as 10.15625 on both the scrollbar and the text.
						if (textBLockName == "SNR threshold")
						{
							value3 /= 256.0;
							PreviousSetting = value3.ToString();
						}
						else if (textBLockName.Contains("ilter length"))
						{
							double num3 = value3;
							string text = PreviousSetting + " (" + num3.ToString() + " sec.)";
							if ((textBLockName == "Filter length" && DeviceName != "LX-80") || (textBLockName == "Filter length" && DataPage.Frequency == 10))
							{
								num3 /= 10.0;
								text = PreviousSetting + " (" + num3.ToString("0.0") + " sec.)";
							}
							PreviousSetting = text;
						}
						// Setting Value fires scroll_ScrollValueChanged, which reveals the Set
						// button; the button is hidden again after the loop body.
						scrollBar.Value = value3;
						textBlock3.Text = PreviousSetting;
						// Double-typed settings keep the scrollbar at ten times the real value, so
						// the stored value is scaled up here. For example 0.5 becomes a
						// scrollbar value of 5.0.
						if (propertie3.GetValueType() == typeof(double))
						{
							scrollBar.Value = value3 * 10.0;
						}
						// For the Modbus IIR constant the integer thousandths are read again. For
						// example, 500 gives 0.5, a scrollbar value of 5 and the text "0.5". The
						// help panel and highlight are cleared as well.
						if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && propertie3.GetName() == "IIR constant")
						{
							propertie3.GetValue(out int value4);
							value3 = Convert.ToDouble(value4) / 1000.0;
							scrollBar.Value = value3 * 10.0;
							textBlock3.Text = (value3 * 10.0 / 10.0).ToString("0.0");
							textblock_SelectedPropertyName.Text = "";
							textblock_SelectedPropertyDescription.Text = "";
							((System.Windows.Controls.StackPanel)inner.Parent).Background = BackgroundBrush;
							contentControl_help.Content = null;
						}
						button3.Visibility = Visibility.Hidden;
					}
					button3.Visibility = Visibility.Hidden;
				}
			}
		}

		/// <summary>
		/// Maps a raw SDI-12 address number to its character. 0–9 map to '0'–'9' by adding 48.
		/// 10–35 map to 'A'–'Z', so 12 gives 'C'. 36–61 map to 'a'–'z', so 40 gives 'e'. Anything
		/// else gives 'ÿ'.
		/// </summary>
		private char sdi12_charAddress(char realAddress)
		{
			if (realAddress < '\n')
			{
				return (char)(realAddress + 48);
			}
			if (realAddress < '$')
			{
				return (char)(realAddress - 10 + 65);
			}
			if (realAddress < '>')
			{
				return (char)(realAddress - 36 + 97);
			}
			return 'ÿ';
		}

		/// <summary>
		/// Over RS-485 Modbus only a message is shown. Otherwise the interface's UpgraderStatus is
		/// set to UpgraderStarted, and the blur set here is left in place.
		/// </summary>
		private void button_Update_Clicked(object sender, RoutedEventArgs e)
		{
			mw.Effect = new BlurEffect();
			if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection)
			{
				Dispatcher.Invoke(delegate
				{
					MessageBoxWindow.Show("", "Firmware cannot be updated when the device is connected via RS-485 interface. Please switch to RS-232 interface.", MessageBoxWindow.MessageBoxButton.OK);
				});
				mw.Effect = null;
				mw.Activate();
			}
			else
			{
				Interface.UpgraderStatus = SerialInterface.UpgradeStatus.UpgraderStarted;
			}
		}

		/// <summary>
		/// Set button handler. It finds the row from the button's parent, matches properties by the
		/// row label and sends the shown value in device form. Enum side effects are chosen by
		/// textblock_SelectedPropertyName, so they assume showHelp last ran for this row. The combo
		/// box's SelectionChanged handler ensures that. Afterwards the button is hidden, and any
		/// pending unit-change flags relabel and rescale rows and data icons.
		/// </summary>
		private void SetValue(object sender, RoutedEventArgs e)
		{
			System.Windows.Controls.Button button = (System.Windows.Controls.Button)sender;
			System.Windows.Controls.StackPanel inner = (System.Windows.Controls.StackPanel)button.Parent;
			TextBlock textBlock = (TextBlock)inner.Children[0];
			Thread.Sleep(500);
			foreach (DeviceProperty propertie in Properties)
			{
				if (!(propertie.GetName() == textBlock.Text))
				{
					continue;
				}
				switch (propertie.GetType())
				{
				case PropertyType.UserConfigEnum:
				{
					// The description text is sent; SendNewParameter turns it into the device
					// identifier.
					string parameter = (string)((ComboBox)inner.Children[1]).SelectedItem;
					SendNewParameter(parameter, propertie);
					if (!(textblock_SelectedPropertyName.Text == "Velocity unit") && !(textblock_SelectedPropertyName.Text == "Level unit"))
					{
						if (textblock_SelectedPropertyName.Text == "Discharge unit")
						{
							UnitChanged = true;
							PlotDischarge.pastUnits = PlotDischarge.currentUnits;
							mw.WLDischargeUnits[mw.SelectedDeviceIndex] = GetDischargeUnit(parameter);
							PlotDischarge.currentUnits = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
							PlotDischarge.currentUnits = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
							DischargeUnitChanged = true;
							PlotDischarge.unitsChanged = true;
							DataPage.recalculateDischargeGraphValues = true;
							PlotDischarge.RecalculateGraphValues(PlotDischarge, "Discharge");
						}
						else if (textblock_SelectedPropertyName.Text == "Totalizer unit")
						{
							UnitChanged = true;
							mw.WLTotalizerUnits[mw.SelectedDeviceIndex] = GetTotalizerUnit(parameter);
						}
						else if (textblock_SelectedPropertyName.Text == "Area unit")
						{
							UnitChanged = true;
							mw.WLAreaUnits[mw.SelectedDeviceIndex] = GetAreaUnit(parameter);
						}
						else if (textblock_SelectedPropertyName.Text == "Direction filter")
						{
							// The stored code is "No" or "In" only for these exact texts; any
							// other selection, including a differently cased one, records "Out".
							if (parameter == "No filter")
							{
								mw.DirectionFilters[mw.SelectedDeviceIndex] = "No";
							}
							else if (parameter == "Incoming filter")
							{
								mw.DirectionFilters[mw.SelectedDeviceIndex] = "In";
							}
							else
							{
								mw.DirectionFilters[mw.SelectedDeviceIndex] = "Out";
							}
						}
						else if (textblock_SelectedPropertyName.Text.Contains("4-20 mA output"))
						{
							// A changed 4-20 mA output selection refreshes the visibility and unit
							// labels of its min and max rows.
							Set420Units();
						}
						else
						{
							// The new baud rate request was already raised above, and only then is
							// the local port reopened at the same rate. Modbus waits 3 s before
							// that, and the other device branch below waits 1 s. Parity and stop
							// bits are kept. The connected-devices entry then shows the port and
							// the rate, for example "COM3 - 57600".
							if (DeviceName == "LX-80" && ((Connection == SerialInterface.ConnectionType.RS232Connection && textblock_SelectedPropertyName.Text == "RS-232 baud rate") || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && textblock_SelectedPropertyName.Text == "RS-485 baud rate")))
							{
								int num = Convert.ToInt32(parameter);
								bool isModbus = false;
								if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection)
								{
									Thread.Sleep(3000);
									isModbus = true;
								}
								Interface.ChangeBaudrate(num, Interface.COMPort, isModbus, Interface.SerialPort.Parity, Interface.SerialPort.StopBits);
								((ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content).textblock_comportAndBaudrate.Text = Interface.COMPort + " - " + num;
							}
							else if ((DeviceName == "RSS-2-300 W" || DeviceName == "RSS-2-300 WL") && textblock_SelectedPropertyName.Text == "Baud rate")
							{
								int num2 = Convert.ToInt32(parameter);
								bool isModbus2 = false;
								if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection)
								{
									Thread.Sleep(1000);
									isModbus2 = true;
								}
								Interface.ChangeBaudrate(num2, Interface.COMPort, isModbus2, Interface.SerialPort.Parity, Interface.SerialPort.StopBits);
								((ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content).textblock_comportAndBaudrate.Text = Interface.COMPort + " - " + num2;
							}
							else if (textblock_SelectedPropertyName.Text == "RS-232 settings")
							{
								// Each option decides whether the data page's extra graphs are
								// hidden and which of two data icons are hidden.
								if (parameter == "All sentences are sent")
								{
									DataPage.HideGraphs(show: false);
									DataPage.HideIcons(iconWav: false, iconAng: false);
								}
								else if (parameter == "$WAV sentence is not sent")
								{
									DataPage.HideGraphs(show: true);
									DataPage.HideIcons(iconWav: true, iconAng: false);
								}
								else if (parameter == "$ANG sentence is not sent")
								{
									DataPage.HideGraphs(show: false);
									DataPage.HideIcons(iconWav: false, iconAng: true);
								}
								else
								{
									DataPage.HideGraphs(show: true);
									DataPage.HideIcons(iconWav: true, iconAng: true);
								}
							}
							else if (DeviceName == "LX-80" && propertie.GetName() == "Modbus settings")
							{
								StopBits stopBits = StopBits.One;
								Parity parity = Parity.None;
								if (parameter.Contains("2"))
								{
									stopBits = StopBits.Two;
								}
								if (parameter.Contains("Even"))
								{
									parity = Parity.Even;
								}
								else if (parameter.Contains("Odd"))
								{
									parity = Parity.Odd;
								}
								Interface.ChangeBaudrate(Interface.SerialPort.BaudRate, Interface.COMPort, isModbus: true, parity, stopBits);
							}
						}
					}
					else
					{
						// Velocity and level unit changes convert the open plots. A level change
						// also moves the optional water-level and wave-height plots to the same
						// unit pair.
						UnitChanged = true;
						if (textblock_SelectedPropertyName.Text == "Velocity unit")
						{
							PlotVelocity.pastUnits = PlotVelocity.currentUnits;
							PlotVelocity.currentUnits = DataPage.GetWUnit(parameter);
							mw.Wunits[mw.SelectedDeviceIndex] = PlotVelocity.currentUnits;
							WUnitsChanged = true;
							PlotVelocity.unitsChanged = true;
							DataPage.recalculateVelocityGraphValues = true;
							PlotVelocity.RecalculateGraphValues(PlotVelocity, "Flow velocity");
						}
						else
						{
							PlotLevel.pastUnits = PlotLevel.currentUnits;
							mw.LXunits[mw.SelectedDeviceIndex] = GetLXUnit(parameter);
							PlotLevel.currentUnits = mw.LXunits[mw.SelectedDeviceIndex];
							lxUnitsChanged = true;
							PlotLevel.unitsChanged = true;
							DataPage.recalculateLevelGraphValues = true;
							PlotLevel.RecalculateGraphValues(PlotLevel, "Water level");
							if (PlotWaterLevel != null)
							{
								PlotWaterLevel.pastUnits = PlotLevel.pastUnits;
								PlotWaterLevel.currentUnits = PlotLevel.currentUnits;
								PlotWaterLevel.unitsChanged = true;
								DataPage.recalculateLevelGraphValues = true;
								PlotWaterLevel.RecalculateGraphValues(PlotWaterLevel, "Wave parameters");
							}
							if (PlotWaveHeight != null)
							{
								PlotWaveHeight.pastUnits = PlotLevel.pastUnits;
								PlotWaveHeight.currentUnits = PlotLevel.currentUnits;
								PlotWaveHeight.unitsChanged = true;
								DataPage.recalculateLevelGraphValues = true;
								PlotWaveHeight.RecalculateGraphValues(PlotWaveHeight, "Wave height");
							}
							// The ten-entry current and average level series on the data page are
							// multiplied by the old-to-new unit ratio, so they stay in step with
							// the plots.
							double unitRatio = mw.GetUnitRatio(PlotLevel.pastUnits, PlotLevel.currentUnits, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
							for (int i = 0; i < 10; i++)
							{
								DataPage.CurrentLevelSeries10[i] = unitRatio * DataPage.CurrentLevelSeries10[i];
								DataPage.AverageLevelSeries10[i] = unitRatio * DataPage.AverageLevelSeries10[i];
							}
						}
					}
					break;
				}
				case PropertyType.UserConfigNumber:
				{
					// The raw scrollbar value, still in scrollbar scale (for example ×10 for
					// doubles or /256 for the SNR threshold), is turned into device form below.
					string parameter2 = ((System.Windows.Controls.Primitives.ScrollBar)((System.Windows.Controls.StackPanel)inner.Children[1]).Children[0]).Value.ToString();
					// Integer settings are rounded with Convert.ToInt32, which rounds halves to
					// even, and the SNR threshold is multiplied back by 256. For example, 10 is
					// sent as 2560.
					if (propertie.GetValueType() == typeof(int) && !(propertie.GetName() == "IIR constant"))
					{
						RegexFloatMatch.IsFloat(parameter2, out double result);
						int parameter3 = Convert.ToInt32(result);
						if (propertie.GetName() == "SNR threshold")
						{
							parameter3 *= 256;
						}
						SendNewParameter(parameter3.ToString(), propertie);
					}
					else if (propertie.GetValueType() == typeof(double) || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && propertie.GetName() == "IIR constant"))
					{
						RegexFloatMatch.IsFloat(parameter2, out double result2);
						result2 /= 10.0;
						result2 = Math.Round(result2, 1);
						if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && propertie.GetName() == "IIR constant")
						{
							result2 *= 1000.0;
						}
						SendNewParameter(result2.ToString("0.0"), propertie);
					}
					// After a new Modbus or Device ID is sent over Modbus, the local address and
					// the interface's target address are updated as well. For every other property
					// the loop moves on.
					if ((propertie.GetName() != "Modbus ID" && propertie.GetName() != "Device ID") || Connection != SerialInterface.ConnectionType.RS485ModbusConnection)
					{
						continue;
					}
					RegexFloatMatch.IsFloat(parameter2, out double modbusId);
					ModbusID = Convert.ToInt32(modbusId);
					Interface.ChangeModbusId(Interface.COMPort, ModbusID);
					break;
				}
				case PropertyType.UserInputNumber:
				case PropertyType.UserInputString:
				{
					TextBox textBox = (TextBox)inner.Children[1];
					string text = textBox.Text;
					textBox.FontWeight = FontWeights.Bold;
					if (propertie.GetValueType() == typeof(double))
					{
						// An empty double is not sent; a message is shown and the stored value is
						// written back into the box.
						if (text == "")
						{
							mw.Effect = new BlurEffect();
							Dispatcher.Invoke(delegate
							{
								MessageBoxWindow.Show("", "No input value!", MessageBoxWindow.MessageBoxButton.OK);
							});
							mw.Effect = null;
							mw.Activate();
							textBox.Text = propertie.GetValueString();
						}
						else
						{
							// The inverse of the display scaling: the typed velocity limit is
							// converted from the current unit back into mm/s before sending.
							if (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && (propertie.GetName() == "Velocity min." || propertie.GetName() == "Velocity max."))
							{
								double unitRatio2 = mw.GetUnitRatio(mw.Wunits[mw.SelectedDeviceIndex], "mm/s", MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
								RegexFloatMatch.IsFloat(text, out double result3);
								result3 *= unitRatio2;
								text = result3.ToString();
							}
							SendNewParameter(text, propertie);
						}
					}
					else if (propertie.GetValueType() == typeof(int))
					{
						// Integers are sent as typed when they contain no '.' or ','. Decimal
						// input is accepted only for the four thousandths settings and is
						// multiplied by 1000, so "12.5" is sent as "12500". Any other decimal
						// input is rejected and the stored value is restored.
						if (!text.Contains(".") && !text.Contains(","))
						{
							SendNewParameter(text, propertie);
						}
						else if (propertie.GetName() == "Charge current" || propertie.GetName() == "Max. charge voltage" || propertie.GetName() == "MPPT voltage" || propertie.GetName() == "Min. charge current")
						{
							RegexFloatMatch.IsFloat(text, out double result4);
							text = Convert.ToInt32(result4 * 1000.0).ToString();
							SendNewParameter(text, propertie);
						}
						else
						{
							mw.Effect = new BlurEffect();
							Dispatcher.Invoke(delegate
							{
								MessageBoxWindow.Show("", "Invalid number format! Input value must be an integer!", MessageBoxWindow.MessageBoxButton.OK);
							});
							mw.Effect = null;
							mw.Activate();
							textBox.Text = propertie.GetValueString();
						}
					}
					else if (propertie.GetValueType() == typeof(string))
					{
						SendNewParameter(text, propertie);
					}
					// Sensor height also refreshes the help texts. The reported level is the new
					// height minus the stored "Average distance". For example, 5.0 and 3.2 give "=
					// 1.8" followed by the level unit.
					if (propertie.GetName().Contains("ensor height"))
					{
						TextBlock textBlock2 = (TextBlock)base.Resources["textblock_sensorHeight"];
						RegexFloatMatch.IsFloat(textBox.Text, out double result5);
						textBlock2.Text = "= " + textBox.Text + " " + mw.LXunits[mw.SelectedDeviceIndex];
						foreach (DeviceProperty propertie2 in Properties)
						{
							if (propertie2.GetName() == "Average distance")
							{
								string valueString = propertie2.GetValueString();
								RegexFloatMatch.IsFloat(valueString, out double result6);
								double num2 = result5 - result6;
								((TextBlock)base.Resources["textblock_reportedDistance"]).Text = "= " + valueString + ".0 " + mw.LXunits[mw.SelectedDeviceIndex];
								((TextBlock)base.Resources["textblock_reportedLevel"]).Text = "= " + num2.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
							}
						}
					}
					textBox.FontWeight = FontWeights.Bold;
					break;
				}
				}
			}
			// The row is treated as applied. DoEvents then processes queued messages, followed by
			// a one-second wait on the UI thread.
			button.Visibility = Visibility.Hidden;
			System.Windows.Forms.Application.DoEvents();
			Thread.Sleep(1000);
			// After a level unit change, rows showing the old level unit are rescaled in three
			// panels, the selected page's profile button is reset for its first click, and level
			// and distance icons are relabelled.
			if (lxUnitsChanged)
			{
				ChangeUnitsInStackPanel(stackpanel_measurement, "level");
				ChangeUnitsInStackPanel(stackpanel_interfaces, "level");
				ChangeUnitsInStackPanel(stackpanel_processing, "level");
				mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex].profileButtonFirstClick = true;
				int count = DataPage.wrappanel_icon.Children.Count;
				// The last child of the icon panel is a button rather than an icon frame, so the
				// loop stops one short of it.
				for (int j = 0; j < count - 1; j++)
				{
					Frame frame = (Frame)DataPage.wrappanel_icon.Children[j];
					DataIconPage dataIconPage = (DataIconPage)frame.Content;
					if (dataIconPage.textblock_name.Text == "Current level" || dataIconPage.textblock_name.Text == "Average level" || dataIconPage.textblock_name.Text == "Current distance" || dataIconPage.textblock_name.Text == "Average distance")
					{
						dataIconPage.textblock_dataUnit.Text = mw.LXunits[mw.SelectedDeviceIndex];
					}
				}
				lxUnitsChanged = false;
			}
			// Same update for velocity rows and the two velocity icons.
			if (WUnitsChanged)
			{
				ChangeUnitsInStackPanel(stackpanel_measurement, "velocity");
				ChangeUnitsInStackPanel(stackpanel_interfaces, "velocity");
				ChangeUnitsInStackPanel(stackpanel_processing, "velocity");
				int count2 = DataPage.wrappanel_icon.Children.Count;
				for (int k = 0; k < count2 - 1; k++)
				{
					Frame frame2 = (Frame)DataPage.wrappanel_icon.Children[k];
					DataIconPage dataIconPage2 = (DataIconPage)frame2.Content;
					if (dataIconPage2.textblock_name.Text == "Average velocity" || dataIconPage2.textblock_name.Text == "Current velocity")
					{
						dataIconPage2.textblock_dataUnit.Text = mw.Wunits[mw.SelectedDeviceIndex];
					}
				}
				WUnitsChanged = false;
			}
			// Discharge changes only relabel the "Discharge" icon; no rows are rescaled.
			if (!DischargeUnitChanged)
			{
				return;
			}
			int count3 = DataPage.wrappanel_icon.Children.Count;
			for (int l = 0; l < count3 - 1; l++)
			{
				Frame frame3 = (Frame)DataPage.wrappanel_icon.Children[l];
				DataIconPage dataIconPage3 = (DataIconPage)frame3.Content;
				if (dataIconPage3.textblock_name.Text == "Discharge")
				{
					dataIconPage3.textblock_dataUnit.Text = mw.WLDischargeUnits[mw.SelectedDeviceIndex];
				}
			}
			DischargeUnitChanged = false;
		}

		/// <summary>
		/// Converts every four-child row, which has a text box and a unit text, from the plot's
		/// pastUnits to its currentUnits. The value is multiplied by the ratio and the label
		/// changes only when the label shows the old unit, for example "[mm]" becoming "[cm]". The
		/// Set button is hidden afterwards because rewriting the text fired TextChanged.
		/// </summary>
		private void ChangeUnitsInStackPanel(System.Windows.Controls.StackPanel panel, string levelOrVelocity)
		{
			foreach (object child in panel.Children)
			{
				System.Windows.Controls.StackPanel inner = (System.Windows.Controls.StackPanel)child;
				if (inner.Children.Count != 4)
				{
					continue;
				}
				TextBox textBox = (TextBox)inner.Children[1];
				double num = 1.0;
				double value = 0.0;
				if (levelOrVelocity == "velocity")
				{
					num = mw.GetUnitRatio(PlotVelocity.pastUnits, PlotVelocity.currentUnits, MainWindow.WUnitsDictionary, MainWindow.WUnitsRatioDictionary);
				}
				else
				{
					num = mw.GetUnitRatio(PlotLevel.pastUnits, PlotLevel.currentUnits, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
				}
				value = 0.0;
				RegexFloatMatch.IsFloat(textBox.Text, out value);
				value = num * value;
				TextBlock textBlock2 = (TextBlock)inner.Children[2];
				if (levelOrVelocity == "velocity" && textBlock2.Text == "[" + PlotVelocity.pastUnits + "]")
				{
					textBox.Text = value.ToString();
					textBox.FontWeight = FontWeights.Bold;
					textBlock2.Text = "[" + PlotVelocity.currentUnits + "]";
				}
				else if (levelOrVelocity == "level" && textBlock2.Text == "[" + PlotLevel.pastUnits + "]")
				{
					textBox.Text = value.ToString();
					textBox.FontWeight = FontWeights.Bold;
					textBlock2.Text = "[" + PlotLevel.currentUnits + "]";
				}
				((System.Windows.Controls.Button)inner.Children[3]).Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Shows a scrollbar's new value in the centre text and reveals the row's Set button.
		/// During row building the scrollbar group is not yet attached, so the handler returns
		/// early. Integer values are rounded, with SDI-12 and filter-length forms. Double values
		/// are divided by 10 and rounded to one decimal, so 37 shows as "3.7".
		/// </summary>
		private void scroll_ScrollValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			System.Windows.Controls.Primitives.ScrollBar scrollBar = (System.Windows.Controls.Primitives.ScrollBar)sender;
			System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)scrollBar.Parent;
			System.Windows.Controls.StackPanel stackPanel2 = (System.Windows.Controls.StackPanel)stackPanel.Parent;
			if (stackPanel2 == null)
			{
				return;
			}
			// Any value change, including one made by ResetValue, highlights this row and shows
			// its help.
			showHelp(stackPanel2);
			TextBlock textBlock = (TextBlock)((System.Windows.Controls.StackPanel)stackPanel.Children[1]).Children[1];
			// Keeps the text shown before this change.
			PreviousSetting = textBlock.Text;
			TextBlock textBlock2 = (TextBlock)stackPanel2.Children[0];
			foreach (DeviceProperty propertie in Properties)
			{
				if (!(propertie.GetName() == textBlock2.Text))
				{
					continue;
				}
				if (propertie.GetValueType() == typeof(int) && !(propertie.GetName() == "IIR constant"))
				{
					int num = Convert.ToInt32(e.NewValue);
					textBlock.Text = num.ToString();
					if (propertie.GetName() == "SDI-12 ID")
					{
						char c = (char)num;
						c = sdi12_charAddress(c);
						textBlock.Text = c.ToString();
					}
					else if (propertie.GetName().Contains("ilter length"))
					{
						double num2 = num;
						textBlock.Text = num + " (" + num2 + " sec.)";
						if ((propertie.GetName() == "Filter length" && DeviceName != "LX-80") || (propertie.GetName() == "Filter length" && DataPage.Frequency == 10))
						{
							num2 /= 10.0;
							textBlock.Text = num + " (" + num2.ToString("0.0") + " sec.)";
						}
					}
				}
				else if (propertie.GetValueType() == typeof(double) || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && propertie.GetName() == "IIR constant"))
				{
					double value = Convert.ToDouble(e.NewValue / 10.0);
					value = Math.Round(value, 1);
					textBlock.Text = value.ToString("0.0");
				}
			}
			((System.Windows.Controls.Button)stackPanel2.Children[2]).Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Saves the scrollbar's value before dragging starts. Help is shown only if every panel's
		/// pending edits were resolved; the &amp;&amp; chain stops at the first panel where the
		/// user keeps an edit.
		/// </summary>
		private void scroll_MouseDown(object sender, MouseEventArgs e)
		{
			System.Windows.Controls.Primitives.ScrollBar scrollBar = (System.Windows.Controls.Primitives.ScrollBar)sender;
			PreviousSetting = scrollBar.Value.ToString();
			System.Windows.Controls.StackPanel stackPanel_innerOrigin = (System.Windows.Controls.StackPanel)((System.Windows.Controls.StackPanel)scrollBar.Parent).Parent;
			if (CheckSettings(stackpanel_measurement) && CheckSettings(stackpanel_processing) && CheckSettings(stackpanel_interfaces) && CheckSettings(stackpanel_cameraParameters) && CheckSettings(stackpanel_loggerId) && CheckSettings(stackpanel_gprsSettings) && CheckSettings(stackpanel_batterySettings) && CheckSettings(stackpanel_IOSettings))
			{
				showHelp(stackPanel_innerOrigin);
			}
		}

		/// <summary>
		/// Row click: the same check across all panels, then highlight and help.
		/// </summary>
		private void stackpanel_inner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			System.Windows.Controls.StackPanel inner = (System.Windows.Controls.StackPanel)sender;
			if (CheckSettings(stackpanel_measurement) && CheckSettings(stackpanel_processing) && CheckSettings(stackpanel_interfaces) && CheckSettings(stackpanel_cameraParameters) && CheckSettings(stackpanel_loggerId) && CheckSettings(stackpanel_gprsSettings) && CheckSettings(stackpanel_batterySettings) && CheckSettings(stackpanel_IOSettings))
			{
				showHelp(inner);
			}
		}

		/// <summary>
		/// Highlights the given row and resets its siblings. It then fills the description area
		/// from the property with the row's label, taking help content from the page resources
		/// under the key given by GetHelpName.
		/// </summary>
		private void showHelp(System.Windows.Controls.StackPanel inner)
		{
			System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)inner.Parent;
			TextBlock textBlock = (TextBlock)inner.Children[0];
			foreach (object child in stackPanel.Children)
			{
				System.Windows.Controls.StackPanel stackPanel_innerOrigin = (System.Windows.Controls.StackPanel)child;
				stackPanel_innerOrigin.Background = ((stackPanel_innerOrigin != inner) ? BackgroundBrush : HighlightBrush);
			}
			foreach (DeviceProperty propertie in Properties)
			{
				if (!(propertie.GetName() == textBlock.Text))
				{
					continue;
				}
				textblock_SelectedPropertyName.Text = propertie.GetName();
				textblock_SelectedPropertyDescription.Text = propertie.GetDescription();
				string helpName = GetHelpName(propertie.GetName());
				contentControl_help.Content = base.Resources[helpName];
				if (propertie.GetName().Contains("ensor height"))
				{
					TextBlock textBlock2 = (TextBlock)base.Resources["textblock_sensorHeight"];
					TextBlock textBlock3 = (TextBlock)base.Resources["textblock_reportedDistance"];
					TextBlock textBlock4 = (TextBlock)base.Resources["textblock_reportedLevel"];
					// The stored height gets ".0" appended when it has no decimal point, so "5"
					// shows as "= 5.0" followed by the unit.
					if (!propertie.GetValueString().Contains("."))
					{
						textBlock2.Text = "= " + propertie.GetValueString() + ".0 " + mw.LXunits[mw.SelectedDeviceIndex];
					}
					else
					{
						textBlock2.Text = "= " + propertie.GetValueString() + " " + mw.LXunits[mw.SelectedDeviceIndex];
					}
					textBlock3.Text = "= " + DataPage.ReportedDistance + " " + mw.LXunits[mw.SelectedDeviceIndex];
					textBlock4.Text = "= " + DataPage.ReportedLevel + " " + mw.LXunits[mw.SelectedDeviceIndex];
				}
				else if (propertie.GetName() == "RS-232 settings" && DataPage.Frequency != 10)
				{
					textblock_SelectedPropertyDescription.Text = textblock_SelectedPropertyDescription.Text.Replace("\n\n1 - $WAV NMEA sentence is not sent over the interface", "");
					textblock_SelectedPropertyDescription.Text = textblock_SelectedPropertyDescription.Text.Replace("\n\n3 - Both $WAV and $ANG are not sent over the interface", "");
				}
				textblock_NA.Visibility = Visibility.Collapsed;
				stackpanel_description.Background = HighlightBrush;
			}
		}

		/// <summary>
		/// Saves the current selection before the list opens. With no selection it does nothing,
		/// not even the pending-edit check.
		/// </summary>
		private void combobox_values_DropDownOpened(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			if (comboBox.SelectedItem != null)
			{
				PreviousSetting = comboBox.SelectedItem.ToString();
				System.Windows.Controls.StackPanel stackPanel_innerOrigin = (System.Windows.Controls.StackPanel)comboBox.Parent;
				if (CheckSettings(stackpanel_measurement) && CheckSettings(stackpanel_processing) && CheckSettings(stackpanel_interfaces) && CheckSettings(stackpanel_cameraParameters) && CheckSettings(stackpanel_loggerId) && CheckSettings(stackpanel_gprsSettings) && CheckSettings(stackpanel_batterySettings) && CheckSettings(stackpanel_IOSettings))
				{
					showHelp(stackPanel_innerOrigin);
				}
			}
		}

		/// <summary>
		/// Saves the text before editing, then runs the pending-edit check and shows help.
		/// </summary>
		private void textboxValues_MouseDown(object sender, MouseEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			PreviousSetting = textBox.Text;
			System.Windows.Controls.StackPanel stackPanel_innerOrigin = (System.Windows.Controls.StackPanel)textBox.Parent;
			if (CheckSettings(stackpanel_measurement) && CheckSettings(stackpanel_processing) && CheckSettings(stackpanel_interfaces) && CheckSettings(stackpanel_cameraParameters) && CheckSettings(stackpanel_loggerId) && CheckSettings(stackpanel_gprsSettings) && CheckSettings(stackpanel_batterySettings) && CheckSettings(stackpanel_IOSettings))
			{
				showHelp(stackPanel_innerOrigin);
			}
		}

		/// <summary>
		/// Normal weight marks the text as not yet sent; SetValue and ResetValue make it bold
		/// again. While a row is being built the text box has no parent yet, so setting its first
		/// value does not reveal the Set button.
		/// </summary>
		private void TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			textBox.FontWeight = FontWeights.Normal;
			System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)textBox.Parent;
			if (stackPanel != null)
			{
				System.Windows.Controls.Button button = new System.Windows.Controls.Button();
				if (stackPanel.Children.Count == 3)
				{
					button = (System.Windows.Controls.Button)stackPanel.Children[2];
				}
				else if (stackPanel.Children.Count == 4)
				{
					button = (System.Windows.Controls.Button)stackPanel.Children[3];
				}
				button.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Runs on every selection change, including those made by ResetValue. showHelp runs first
		/// so textblock_SelectedPropertyName names this row, and the checks below depend on that.
		/// During row building the combo box has no parent and nothing happens.
		/// </summary>
		private void combobox_values_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			string text = (string)comboBox.SelectedItem;
			System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)comboBox.Parent;
			if (stackPanel != null)
			{
				showHelp(stackPanel);
				((System.Windows.Controls.Button)stackPanel.Children[2]).Visibility = Visibility.Visible;
				if (textblock_SelectedPropertyName.Text == "Modbus stop bits")
				{
					SolidColorBrush solidColorBrush = (SolidColorBrush)base.Resources["StopBitColor"];
					if (text == "1 stop bit")
					{
						solidColorBrush.Color = Color.FromArgb(0, 236, 28, 36);
					}
					else
					{
						solidColorBrush.Color = Color.FromArgb(byte.MaxValue, 236, 28, 36);
					}
				}
				if (textblock_SelectedPropertyName.Text == "Modbus settings" && text != null)
				{
					SolidColorBrush solidColorBrush2 = (SolidColorBrush)base.Resources["StopBitColor"];
					if (text.Contains("1 stop bit"))
					{
						solidColorBrush2.Color = Color.FromArgb(0, 236, 28, 36);
					}
					else
					{
						solidColorBrush2.Color = Color.FromArgb(byte.MaxValue, 236, 28, 36);
					}
				}
				if (textblock_SelectedPropertyName.Text == "Direction filter")
				{
					SolidColorBrush solidColorBrush3 = (SolidColorBrush)base.Resources["inArrowColor"];
					SolidColorBrush solidColorBrush4 = (SolidColorBrush)base.Resources["outArrowColor"];
					// Writes to the selected device's slot, or to the slot of the device being
					// added when none is selected.
					int num = ((mw.SelectedDeviceIndex == -1) ? (mw.DeviceCnt - 1) : mw.SelectedDeviceIndex);
					if (text == "No Filter")
					{
						solidColorBrush3.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
						solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
						mw.DirectionFilters[num] = "No";
					}
					else if (text == "Incoming Filter")
					{
						solidColorBrush3.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
						solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 190, 27, 45);
						mw.DirectionFilters[num] = "In";
					}
					else
					{
						solidColorBrush3.Color = Color.FromArgb(byte.MaxValue, 190, 27, 45);
						solidColorBrush4.Color = Color.FromArgb(byte.MaxValue, 39, 150, 61);
						mw.DirectionFilters[num] = "Out";
					}
				}
				// Shows a warning only: for this device name at Frequency 10, choosing 9600 or
				// 38400 on a baud-rate row. The choice still stands.
				if (DataPage != null && DataPage.Frequency == 10 && DeviceName == "LX-80" && textblock_SelectedPropertyName.Text.Contains("aud rate") && (text == "9600" || text == "38400"))
				{
					mw.Effect = new BlurEffect();
					MessageBoxWindow.Show("It is highly recommended to set the baud rate for the Oceanographic Radar Sensor to a value of 57600 or higher.");
					mw.Effect = null;
				}
				if (textblock_SelectedPropertyName.Text == "Resolution")
				{
					HydroCamResolution = text;
				}
				// Shows or hides every "Total volume" icon frame and switches matching properties
				// between DataVisible and DataNotShown. It then raises Click twice on the last
				// child of the icon panel for each matching property.
				if (textblock_SelectedPropertyName.Text == "Totalizer calculation")
				{
					foreach (System.Windows.FrameworkElement child in DataPage.wrappanel_icon.Children)
					{
						if (child.GetType() == typeof(Frame))
						{
							Frame frame = (Frame)child;
							if (((DataIconPage)frame.Content).textblock_totalizerName.Text == "Total volume")
							{
								if (text == "On")
								{
									frame.Visibility = Visibility.Visible;
								}
								else
								{
									frame.Visibility = Visibility.Collapsed;
								}
							}
						}
					}
					foreach (DeviceProperty propertie in Properties)
					{
						if (!propertie.GetName().Contains("Total volume"))
						{
							continue;
						}
						if (text == "On")
						{
							propertie.SetSettingOrDataType(SettingOrDataType.DataVisible);
						}
						else
						{
							propertie.SetSettingOrDataType(SettingOrDataType.DataNotShown);
						}
						System.Windows.Controls.Button button = (System.Windows.Controls.Button)DataPage.wrappanel_icon.Children[DataPage.wrappanel_icon.Children.Count - 1];
						button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
						button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
					}
				}
			}
		}

		/// <summary>
		/// Maps a property name to its help resource key; several names share a key. Any unlisted
		/// name, and "Sensitivity level" explicitly, gives an empty key.
		/// </summary>
		private string GetHelpName(string name)
		{
			string result = "";
			switch (name)
			{
			case "SNR threshold":
				result = "snrThreshold";
				break;
			case "Amplitude threshold":
				result = "snrThreshold";
				break;
			case "Active zone min.":
				result = "deadZone";
				break;
			case "Level active zone min.":
				result = "deadZoneWL";
				break;
			case "Active zone max.":
				result = "deadZone";
				break;
			case "Level active zone max.":
				result = "deadZoneWL";
				break;
			case "Baud rate":
				result = "baudRate";
				break;
			case "RS-232 baud rate":
				result = "baudRate";
				break;
			case "RS-485 baud rate":
				result = "baudRate";
				break;
			case "RS-232 protocol":
				result = "protocol";
				break;
			case "RS-485 protocol":
				result = "protocol";
				break;
			case "Filter length":
				result = "filterLength";
				break;
			case "Level filter length":
				result = "filterLength";
				break;
			case "IIR constant":
				result = "iir";
				break;
			case "Device ID":
				result = "deviceID";
				break;
			case "Modbus ID":
				result = "deviceID";
				break;
			case "Modbus parity":
				result = "parity";
				break;
			case "Modbus stop bits":
				result = "stopBits";
				break;
			case "Modbus settings":
				result = "parityAndStopbits";
				break;
			case "SDI-12 ID":
				result = "deviceID";
				break;
			case "Direction filter":
				result = "directionFilter";
				break;
			case "PGA sensitivity":
				result = "pgaSensitivity";
				break;
			case "Warm up time":
				result = "warmUp";
				break;
			case "4-20 mA min.":
				result = "mA420";
				break;
			case "Level 4-20 mA min.":
				result = "mA420";
				break;
			case "4-20 mA max.":
				result = "mA420";
				break;
			case "Level 4-20 mA max.":
				result = "mA420";
				break;
			case "Sensor height":
				result = "sensorHeight";
				break;
			case "Level sensor height":
				result = "sensorHeightWL";
				break;
			case "Staff gauge":
				result = "staffGauge";
				break;
			case "Sleep / Power save mode":
				result = "sleepMode";
				break;
			case "Sensitivity level":
				break;
			}
			return result;
		}

		/// <summary>
		/// Builds a SetProperty request for one property and raises OnRequestProperties. Enum
		/// descriptions are first turned into identifiers, and an unknown description sends
		/// nothing. Property types with no case here are not sent.
		/// </summary>
		public void SendNewParameter(string param, DeviceProperty dP)
		{
			switch (dP.GetType())
			{
			case PropertyType.UserConfigEnum:
			{
				bool flag = dP.TryGetValueIdentifier(param, out string value);
				if (!flag)
				{
					break;
				}
				RequestPropertiesViewArgs e2 = new RequestPropertiesViewArgs
				{
					SlotKey = SlotKey,
					DeviceKey = DeviceKey,
					Tag = EventTag.SetProperty,
					PropertyID = dP.GetPropertyId(),
					NewPropertyValue = value
				};
				this.OnRequestProperties?.Invoke(this, e2);
				break;
			}
			case PropertyType.UserInputString:
				// For UserInputString the payload type follows the value type. A string is passed
				// as given. An int is converted with Convert.ToInt32, which throws on non-integer
				// text.
				if (dP.GetValueType() == typeof(string))
				{
					RequestPropertiesViewArgs e3 = new RequestPropertiesViewArgs
					{
						SlotKey = SlotKey,
						DeviceKey = DeviceKey,
						Tag = EventTag.SetProperty,
						PropertyID = dP.GetPropertyId(),
						NewPropertyValue = param
					};
					this.OnRequestProperties?.Invoke(this, e3);
				}
				else if (dP.GetValueType() == typeof(int))
				{
					RequestPropertiesViewArgs e4 = new RequestPropertiesViewArgs
					{
						SlotKey = SlotKey,
						DeviceKey = DeviceKey,
						Tag = EventTag.SetProperty,
						PropertyID = dP.GetPropertyId(),
						NewPropertyValue = Convert.ToInt32(param)
					};
					this.OnRequestProperties?.Invoke(this, e4);
				}
				break;
			case PropertyType.UserConfigNumber:
			case PropertyType.UserInputNumber:
				// Every Modbus double and every int except the IIR constant is sent as Int32.
				// A double's text with a fraction, such as "3.5" or "700.0", is parsed and rounded
				// first. The Modbus IIR constant reaches the double branch only when its value
				// type is not double.
				if ((Connection == SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetValueType() == typeof(double)) || (dP.GetValueType() == typeof(int) && dP.GetName() != "IIR constant"))
				{
					RegexFloatMatch.IsFloat(param, out double paramValue);
					RequestPropertiesViewArgs e5 = new RequestPropertiesViewArgs
					{
						SlotKey = SlotKey,
						DeviceKey = DeviceKey,
						Tag = EventTag.SetProperty,
						PropertyID = dP.GetPropertyId(),
						NewPropertyValue = ((dP.GetValueType() == typeof(double)) ? Convert.ToInt32(paramValue) : Convert.ToInt32(param))
					};
					this.OnRequestProperties?.Invoke(this, e5);
				}
				else if (dP.GetValueType() == typeof(double) || (Connection == SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetName() == "IIR constant"))
				{
					RegexFloatMatch.IsFloat(param, out double param2);
					RequestPropertiesViewArgs e6 = new RequestPropertiesViewArgs
					{
						SlotKey = SlotKey,
						DeviceKey = DeviceKey,
						Tag = EventTag.SetProperty,
						PropertyID = dP.GetPropertyId(),
						NewPropertyValue = param2
					};
					this.OnRequestProperties?.Invoke(this, e6);
				}
				break;
			}
		}

		/// <summary>
		/// Turns a discharge unit description into the abbreviation kept in the main window's list
		/// and on the discharge plot. Unknown text gives "". GetTotalizerUnit, GetAreaUnit and
		/// GetLXUnit below follow the same rule.
		/// </summary>
		private string GetDischargeUnit(string item)
		{
			string result = "";
			switch (item)
			{
			case "Liters per second":
				result = "L/s";
				break;
			case "Cubic metres per second":
				result = "m^3/s";
				break;
			case "Cubic feet per second":
				result = "ft^3/s";
				break;
			case "Liters per hour":
				result = "L/h";
				break;
			}
			return result;
		}

		private string GetTotalizerUnit(string item)
		{
			string result = "";
			switch (item)
			{
			case "Liters":
				result = "L";
				break;
			case "Cubic metres":
				result = "m^3";
				break;
			case "Cubic feet":
				result = "ft^3";
				break;
			}
			return result;
		}

		private string GetAreaUnit(string item)
		{
			string result = "";
			switch (item)
			{
			case "Square millimetres":
				result = "mm2";
				break;
			case "Square centimetres":
				result = "cm2";
				break;
			case "Square metres":
				result = "m2";
				break;
			case "Square inches":
				result = "in2";
				break;
			case "Square feet":
				result = "ft2";
				break;
			}
			return result;
		}

		private string GetLXUnit(string item)
		{
			string result = "";
			switch (item)
			{
			case "Millimetres":
				result = "mm";
				break;
			case "Centimetres":
				result = "cm";
				break;
			case "Metres":
				result = "m";
				break;
			case "Inches":
				result = "in";
				break;
			case "Feet":
				result = "ft";
				break;
			}
			return result;
		}

		/// <summary>
		/// Opens a non-modal staff gauge window for the property named "Staff gauge". If several
		/// exist the last one is used, and if none exists nothing opens.
		/// </summary>
		private void button_staffGauge_Clicked(object sender, RoutedEventArgs e)
		{
			DeviceProperty dP = null;
			foreach (DeviceProperty propertie in Properties)
			{
				if (propertie.GetName() == "Staff gauge")
				{
					dP = propertie;
				}
			}
			if (dP != null)
			{
				StaffGaugeWindow staffGaugeWindow = new StaffGaugeWindow(dP, this);
				staffGaugeWindow.Show();
			}
		}

		/// <summary>
		/// After a one-second wait it sends a clear-calibration text command on RS-232, or a Modbus
		/// write with ModbusID on any other connection. The completion message follows without any
		/// reply being read.
		/// </summary>
		private void button_recalibrate_Clicked(object sender, RoutedEventArgs e)
		{
			Thread.Sleep(1000);
			if (Connection == SerialInterface.ConnectionType.RS232Connection)
			{
				Interface.SerialPort.DiscardInBuffer();
				Interface.SerialPort.Write("#clear_calibration\r\n");
			}
			else
			{
				Interface.SendModbusWriteRequest(Convert.ToByte(ModbusID), 55, 1);
			}
			mw.Effect = new BlurEffect();
			MessageBoxWindow.Show("", "Device recalibration finished!", MessageBoxWindow.MessageBoxButton.OK);
			mw.Effect = null;
			mw.Activate();
		}

		/// <summary>
		/// On RS-232 a reset text command is chosen by device name; Contains matches both names
		/// that start with the same prefix. The message and disconnect follow even when no name
		/// matched. On Modbus only one device name is handled, and its write errors are ignored.
		/// After a reset the connected-devices entry is marked deviceFWUpgraded and its disconnect
		/// button is clicked.
		/// </summary>
		private void button_reset_Clicked(object sender, RoutedEventArgs e)
		{
			if (Connection == SerialInterface.ConnectionType.RS232Connection)
			{
				Interface.SerialPort.DiscardInBuffer();
				if (DeviceName == "LX-80")
				{
					Interface.SerialPort.Write("#factory_reset\r\n");
				}
				else if (DeviceName.Contains("RSS-2-300 W"))
				{
					Interface.SerialPort.Write("#radar_reset_default\r\n");
				}
				else if (DeviceName == "HydroCam")
				{
					Interface.SerialPort.Write("#reset\r\n");
				}
				mw.Effect = new BlurEffect();
				Thread.Sleep(3500);
				MessageBoxWindow.Show("", "Factory reset finished!\n\nPower down the device, wait for 10 seconds, and power it up again.\n\nThe device will disconnect now.", MessageBoxWindow.MessageBoxButton.OK);
				mw.Effect = null;
				mw.Activate();
				ConnectedDevicesPage connectedDevicesPage = (ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content;
				connectedDevicesPage.deviceFWUpgraded = true;
				connectedDevicesPage.button_DisconnectDevice.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
				return;
			}
			if (DeviceName == "LX-80")
			{
				// Parsed as hexadecimal, so the register value sent is 4012.
				int data = Convert.ToInt32("0FAC", 16);
				try
				{
					Interface.SendModbusWriteRequest(Convert.ToByte(ModbusID), 43, Convert.ToUInt32(data));
				}
				catch
				{
				}
				mw.Effect = new BlurEffect();
				Thread.Sleep(3500);
				MessageBoxWindow.Show("", "Factory reset finished!\n\nPower down the device, wait for 10 seconds, and power it up again.\n\nThe device will disconnect now.", MessageBoxWindow.MessageBoxButton.OK);
				mw.Effect = null;
				mw.Activate();
				ConnectedDevicesPage connectedDevicesPage2 = (ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content;
				connectedDevicesPage2.deviceFWUpgraded = true;
				connectedDevicesPage2.button_DisconnectDevice.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			}
			else
			{
				mw.Effect = new BlurEffect();
				MessageBoxWindow.Show("", "Factory reset available only via RS-232 interface.", MessageBoxWindow.MessageBoxButton.OK);
				mw.Effect = null;
				mw.Activate();
			}
		}

		/// <summary>
		/// Writes the shown setting rows to a text file chosen by the user. An existing file is
		/// deleted first, and if that fails the export stops with a message. The header holds the
		/// device name, serial number, connection, firmware and app version. The sections written
		/// depend on the device name.
		/// </summary>
		private void button_exportParams_Clicked(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*";
			if (!saveFileDialog.ShowDialog().GetValueOrDefault())
			{
				return;
			}
			string fileName = Path.GetFileName(saveFileDialog.FileName);
			string path = Path.GetDirectoryName(saveFileDialog.FileName) + "\\" + fileName;
			FileInfo fileInfo = new FileInfo(path);
			if (fileInfo.Exists)
			{
				try
				{
					fileInfo.Delete();
				}
				catch
				{
					Effect = new BlurEffect();
					MessageBoxWindow.Show("", "The file " + fileName + " is in use! \n\nPlease close the file or any applications that might be using the file and restart the application.");
					Effect = null;
					return;
				}
			}
			ConnectedDevicesPage connectedDevicesPage = (ConnectedDevicesPage)((Frame)mw.stackpanel_ConnectedDevices.Children[mw.SelectedDeviceIndex]).Content;
			string text = connectedDevicesPage.textblock_serialNumber.Text;
			string text2 = connectedDevicesPage.textblock_connection.Text;
			StreamWriter streamWriter = fileInfo.CreateText();
			string fileVersion = mw.CurrentAppVersion.ToString();
			// The first three characters of the app version become a dotted version, so "123"
			// gives "1.2.3". A version string shorter than three characters makes Substring throw.
			string text3 = fileVersion.Substring(0, 1) + "." + fileVersion.Substring(1, 1) + "." + fileVersion.Substring(2, 1);
			streamWriter.WriteLine(DeviceName + ", " + text + ", " + text2 + ", Firmware version: " + FW + ", App version: " + text3 + "\n");
			if (DeviceName != "HydroCam" && DeviceName != "SDI-12 adapter" && DeviceName != "SmartObserver")
			{
				streamWriter.WriteLine("Interfaces\n");
				WriteParamsToTxt(stackpanel_interfaces, streamWriter);
				streamWriter.WriteLine("\nProcessing\n");
				WriteParamsToTxt(stackpanel_processing, streamWriter);
				streamWriter.WriteLine("\nMeasurement\n");
				WriteParamsToTxt(stackpanel_measurement, streamWriter);
			}
			else if (DeviceName == "HydroCam")
			{
				streamWriter.WriteLine("Camera parameters\n");
				WriteParamsToTxt(stackpanel_cameraParameters, streamWriter);
			}
			else if (DeviceName == "SmartObserver")
			{
				streamWriter.WriteLine("Logger ID\n");
				WriteParamsToTxt(stackpanel_loggerId, streamWriter);
				streamWriter.WriteLine("\nGPRS settings\n");
				WriteParamsToTxt(stackpanel_gprsSettings, streamWriter);
				streamWriter.WriteLine("\nBattery settings\n");
				WriteParamsToTxt(stackpanel_batterySettings, streamWriter);
				streamWriter.WriteLine("\nInput and output settings\n");
				WriteParamsToTxt(stackpanel_IOSettings, streamWriter);
			}
			streamWriter.Dispose();
			streamWriter.Close();
			mw.Effect = new BlurEffect();
			MessageBoxWindow.Show("", "Settings parameters successfully saved to " + fileName + ".", MessageBoxWindow.MessageBoxButton.OK);
			mw.Effect = null;
		}

		/// <summary>
		/// Writes one line per row: a tab, the label, ": " and the shown value. A text box gives
		/// its text, a combo box its selection, and a scrollbar group its centre text; anything
		/// else gives an empty value. For example, "\tBaud rate: 9600".
		/// </summary>
		private void WriteParamsToTxt(System.Windows.Controls.StackPanel panel, StreamWriter writer)
		{
			for (int i = 0; i < panel.Children.Count; i++)
			{
				System.Windows.Controls.StackPanel stackPanel = (System.Windows.Controls.StackPanel)panel.Children[i];
				TextBlock textBlock = (TextBlock)stackPanel.Children[0];
				string str = "\t" + textBlock.Text + ": ";
				string value = "";
				FrameworkElement frameworkElement = (FrameworkElement)stackPanel.Children[1];
				if (frameworkElement.GetType() == typeof(TextBox))
				{
					value = ((TextBox)frameworkElement).Text;
				}
				else if (frameworkElement.GetType() == typeof(ComboBox))
				{
					value = (string)((ComboBox)frameworkElement).SelectedItem;
				}
				else if (frameworkElement.GetType() == typeof(System.Windows.Controls.StackPanel))
				{
					value = ((TextBlock)((System.Windows.Controls.StackPanel)((System.Windows.Controls.StackPanel)frameworkElement).Children[1]).Children[1]).Text;
				}
				str += value;
				writer.WriteLine(str);
			}
		}

		/// <summary>
		/// Reads the logger's storage overview straight from the port. The interface's DataHandler
		/// is detached and ConnectingStatus is set to ConnectingActive so replies are not consumed
		/// elsewhere. The command is tried at most twice, each time polling up to seven times at
		/// 500 ms.
		/// </summary>
		private void button_storageOverview_Clicked(object sender, RoutedEventArgs e)
		{
			Interface.SerialPort.DataReceived -= Interface.DataHandler;
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
			Thread.Sleep(500);
			Interface.SerialPort.DiscardInBuffer();
			string text = "";
			Interface.SerialPort.Write("#storage_overview\r\n");
			int num = 7;
			while (!text.Contains("#storage_overview:") && num > 0)
			{
				text += Interface.SerialPort.ReadExisting();
				Thread.Sleep(500);
				num--;
			}
			// A second attempt is made when the marker never arrived or the reply contains "#err".
			if (!text.Contains("#storage_overview:") || text.Contains("#err"))
			{
				Interface.SerialPort.DiscardInBuffer();
				text = "";
				Interface.SerialPort.Write("#storage_overview\r\n");
				num = 7;
				while (!text.Contains("#storage_overview:") && num > 0)
				{
					text += Interface.SerialPort.ReadExisting();
					Thread.Sleep(500);
					num--;
				}
			}
			string text2 = "";
			if (text.Contains("#storage_overview:"))
			{
				// The reply is split on '/'. The first part after ':' is the first record's Unix
				// time, the second part is the last record's time, and the third part up to "\r\n"
				// is the record count. For example, "#storage_overview:1000/2000/15\r\n" gives a
				// count of 15.
				string[] array = text.Split('/');
				int num2 = array[0].IndexOf(":") + 1;
				int length = array[0].Length - num2;
				string value = array[0].Substring(num2, length);
				string value2 = array[1];
				DateTimeOffset dateTimeOffset = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(value));
				DateTimeOffset dateTimeOffset2 = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(value2));
				DateTime utcDateTime = dateTimeOffset.UtcDateTime;
				DateTime utcDateTime2 = dateTimeOffset2.UtcDateTime;
				string text3 = array[2].Substring(0, array[2].IndexOf("\r\n"));
				text2 = "Data count: " + text3 + "\r\nFirst data: " + utcDateTime.ToString() + "\r\nLast data: " + utcDateTime2.ToString();
				GotDataCnt = true;
				DataCnt = Convert.ToInt32(text3);
			}
			else
			{
				text2 = "Failed to get storage overview, please try again.";
			}
			// The message is skipped when the overview runs as part of a download; the caller then
			// uses GotDataCnt and DataCnt instead.
			if (!DownLoadStorageClicked)
			{
				mw.Effect = new BlurEffect();
				MessageBoxWindow.Show("", text2, MessageBoxWindow.MessageBoxButton.OK);
				mw.Effect = null;
				mw.Activate();
			}
			Interface.SerialPort.DataReceived += Interface.DataHandler;
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
		}

		/// <summary>
		/// Asks for confirmation, sends the reset command and polls up to five times at 500 ms for
		/// the OK reply. DataHandler is detached before the dialog and attached again whatever the
		/// answer.
		/// </summary>
		private void button_resetStorage_Clicked(object sender, RoutedEventArgs e)
		{
			Interface.SerialPort.DataReceived -= Interface.DataHandler;
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
			Thread.Sleep(500);
			Interface.SerialPort.DiscardInBuffer();
			string text = "";
			string text2 = "";
			int num = 5;
			mw.Effect = new BlurEffect();
			MessageBoxWindow.MessageBoxResult messageBoxResult = MessageBoxWindow.Show("", "Are you sure you want to reset the storage?", MessageBoxWindow.MessageBoxButton.YesNo);
			mw.Effect = null;
			mw.Activate();
			if (messageBoxResult == MessageBoxWindow.MessageBoxResult.Yes)
			{
				Interface.SerialPort.Write("#storage_reset\r\n");
				while (!text.Contains("#storage_reset:OK\r\n") && num > 0)
				{
					text += Interface.SerialPort.ReadExisting();
					Thread.Sleep(500);
					num--;
				}
				if (!text.Contains("#storage_reset:OK\r\n"))
				{
					text2 = "No confirmation. Please click the 'Storage overview' button to check if the reset was successful.";
				}
				else
				{
					text2 = "Storage reset!";
				}
				mw.Effect = new BlurEffect();
				MessageBoxWindow.Show("", text2, MessageBoxWindow.MessageBoxButton.OK);
				mw.Effect = null;
				mw.Activate();
			}
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
			Interface.SerialPort.DataReceived += Interface.DataHandler;
		}

		/// <summary>
		/// Runs the overview first to learn the record count, then starts the download. RaiseEvent
		/// runs the overview handler on this thread before it returns, so on success GotDataCnt is
		/// already set when the wait starts.
		/// </summary>
		private void button_downloadStorage_Clicked(object sender, RoutedEventArgs e)
		{
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
			Thread.Sleep(500);
			Interface.SerialPort.DataReceived -= Interface.DataHandler;
			DownLoadStorageClicked = true;
			int num = 10;
			button_storageOverview.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			while (!GotDataCnt && num > 0)
			{
				Thread.Sleep(500);
				num--;
			}
			if (GotDataCnt)
			{
				// DownloadStorage only starts a background worker, so the lines after this branch
				// run while the download is still in progress.
				DownloadStorage();
			}
			else
			{
				mw.Effect = new BlurEffect();
				MessageBoxWindow.Show("", "Failed to download storage, please try again.");
				mw.Effect = null;
				mw.Activate();
				Interface.SerialPort.DataReceived += Interface.DataHandler;
			}
			StorageDownloaded = false;
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
		}

		/// <summary>
		/// Maximum is set before Value so a value above the old maximum is not clamped. An empty
		/// text shows "current/max", for example "120/500".
		/// </summary>
		public void UpdateProgressbar(string text, int currentValue, int maxValue)
		{
			DownloadStorageProgressBar.progressBar_bytes.Maximum = maxValue;
			DownloadStorageProgressBar.progressBar_bytes.Value = currentValue;
			if (text != "")
			{
				DownloadStorageProgressBar.textblock_percent.Text = text;
			}
			else
			{
				DownloadStorageProgressBar.textblock_percent.Text = currentValue + "/" + maxValue;
			}
		}

		/// <summary>
		/// Creates a new progress window on each call and blurs the main window; the worker's final
		/// message handlers remove the blur.
		/// </summary>
		public void ShowProgressBar()
		{
			DownloadStorageProgressBar = new BytesTransferredProgressBar();
			mw.Effect = new BlurEffect();
			DownloadStorageProgressBar.Show();
		}

		public void CloseProgressBar()
		{
			DownloadStorageProgressBar.Close();
		}

		/// <summary>
		/// Downloads stored records on a background worker. UI work goes through the dispatcher:
		/// BeginInvoke for progress and Invoke for dialogs. Records are saved as CSV with the
		/// "Logger ID" property value prepended to each line. DataHandler is attached again on the
		/// dispatcher thread in every outcome.
		/// </summary>
		private void DownloadStorage()
		{
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += delegate
			{
				System.Windows.Threading.Dispatcher dispatcher = Dispatcher;
				UpdateProgressDelegate callback = UpdateProgressbar;
				OpenCloseProgressBarDelegate callback2 = ShowProgressBar;
				OpenCloseProgressBarDelegate callback3 = CloseProgressBar;
				Interface.SerialPort.DataReceived -= Interface.DataHandler;
				GotDataCnt = false;
				DownLoadStorageClicked = false;
				Interface.SerialPort.DiscardInBuffer();
				// A count of zero from the overview sends no command and reports empty storage.
				if (DataCnt > 0)
				{
					dispatcher.BeginInvoke(callback2);
					dispatcher.BeginInvoke(callback, "Starting download...", 0, 100);
					string text = "";
					foreach (DeviceProperty propertie in Properties)
					{
						if (propertie.GetName() == "Logger ID")
						{
							text = propertie.GetValueString();
						}
					}
					Interface.SerialPort.Write("#storage_download\r\n");
					string text2 = Interface.SerialPort.ReadExisting();
					int num = DataCnt;
					// The loop runs at most DataCnt times with a 50 ms wait each, so for example
					// 200 records allow about 10 s for the finish marker.
					while (!text2.Contains("#storage_download:finish") && num > 0)
					{
						text2 += Interface.SerialPort.ReadExisting();
						Thread.Sleep(50);
						// Progress is the number of pieces between "\r\n" separators, so three
						// complete lines plus a partial one count as 4.
						int num2 = text2.Split(new string[1]
						{
							"\r\n"
						}, StringSplitOptions.None).Length;
						dispatcher.BeginInvoke(callback, "", num2, DataCnt);
						num--;
					}
					dispatcher.BeginInvoke(callback3);
					if (text2.Contains("#storage_download:finish"))
					{
						StorageDownloaded = true;
						string text3 = "";
						// The save dialog is shown on the UI thread.
						SaveFileDialog saveFileDialog = null;
						bool saveChosen = false;
						Dispatcher.Invoke(delegate
						{
							saveFileDialog = new SaveFileDialog();
							saveFileDialog.Filter = "CSV Files (*.csv)|*.csv";
							saveChosen = saveFileDialog.ShowDialog().GetValueOrDefault();
						});
						if (saveChosen)
						{
							text3 = Path.GetDirectoryName(saveFileDialog.FileName) + "\\" + Path.GetFileName(saveFileDialog.FileName);
							// WriteAllText replaces any existing file with just the header before
							// the records are appended.
							File.WriteAllText(text3, "Loger ID,Upload flag,Time,Input Voltage,Battery voltage,Charging current,Temperature,Humidity,RSSI,Analog 4-20,Analog input1,Analog input2\r\n");
							string[] array = text2.Split(new string[1]
							{
								"\r\n"
							}, StringSplitOptions.None);
							foreach (string text4 in array)
							{
								string text5 = text4;
								// Only record lines are kept; finish and header lines are dropped.
								// The "#storage_download:1=" prefix is removed, so
								// "#storage_download:1=a,b" is written as the logger ID followed
								// by ",a,b".
								if (text5.Contains("#storage_download") && !text5.Contains("finish") && !text5.Contains("header"))
								{
									text5 = text5.Replace("#storage_download:1=", "");
									File.AppendAllText(text3, text + "," + text5 + "\r\n");
								}
							}
							Dispatcher.Invoke(delegate
							{
								mw.Effect = new BlurEffect();
								MessageBoxWindow.Show("", "Storage downloaded.");
								Interface.SerialPort.DataReceived += Interface.DataHandler;
								mw.Effect = null;
								mw.Activate();
							});
						}
						else
						{
							Dispatcher.Invoke(delegate
							{
								Interface.SerialPort.DataReceived += Interface.DataHandler;
								mw.Effect = null;
								mw.Activate();
							});
						}
					}
					else
					{
						Dispatcher.Invoke(delegate
						{
							Interface.SerialPort.DataReceived += Interface.DataHandler;
							mw.Effect = new BlurEffect();
							MessageBoxWindow.Show("", "Failed to download storage, please try again.");
							mw.Effect = null;
							mw.Activate();
						});
					}
				}
				else
				{
					Dispatcher.Invoke(delegate
					{
						Interface.SerialPort.DataReceived += Interface.DataHandler;
						mw.Effect = new BlurEffect();
						MessageBoxWindow.Show("", "Storage is empty.");
						mw.Effect = null;
						mw.Activate();
					});
				}
				StorageDownloaded = false;
			};
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Sends the current UTC time as "yyyy-MM-dd HH:mm:ss" up to five times, 500 ms apart. Each
		/// attempt replaces the read text with what has arrived so far and stops once it contains
		/// the OK reply. DataHandler stays attached during this exchange.
		/// </summary>
		private void button_setSystemTime_Clicked(object sender, RoutedEventArgs e)
		{
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingActive;
			string data = "#set_sys_time=" + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n";
			int num = 5;
			string text = "";
			Interface.SerialPort.DiscardInBuffer();
			while (!text.Contains("#set_sys_time:OK") && num > 0)
			{
				Interface.SerialPort.Write(data);
				text = Interface.SerialPort.ReadExisting();
				Thread.Sleep(500);
				num--;
			}
			if (text.Contains("#set_sys_time:OK"))
			{
				Dispatcher.Invoke(delegate
				{
					mw.Effect = new BlurEffect();
					MessageBoxWindow.Show("", "System time set!");
					mw.Effect = null;
					mw.Activate();
				});
			}
			else
			{
				Dispatcher.Invoke(delegate
				{
					mw.Effect = new BlurEffect();
					MessageBoxWindow.Show("", "Failed to set system time. Please try again.");
					mw.Effect = null;
					mw.Activate();
				});
			}
			Interface.ConnectingStatus = SerialInterface.ConnectingNewDeviceStatus.ConnectingInactive;
		}
	}
}
