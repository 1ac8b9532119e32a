using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of SmartObserverPlus_NewSettingsPage. Init builds one row per device operation,
    /// battery, ethernet and modem slot setting through App_Setting_ViewModelFactory; the rows
    /// call back MouseDown and the Set*Value methods, which check the new value and hand it to
    /// the page's SendNewParameter. The log line (cycle state, sleep countdown, start/stop) is
    /// written by SmartObserverPlus_TabsPage. A one second timer keeps the rows, the modem slot
    /// headers and the address rows in step with the values the logger reports.
    /// </summary>
    public class SmartObserverPlus_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        private const double TextboxWidth = 245;
        private const double TextboxWithUnitWidth = 195;

        /// <summary>
        /// Integer settings kept in thousandths on the logger (mA, mV), shown with three decimals.
        /// </summary>
        private static readonly string[] ThousandthsIds = { "#charge_current:", "#max_charge_voltage:", "#mppt_voltage:", "#min_charge_current:", "#bq_in_vlt(mV):", "#bq_bat_vlt(mV):" };
        private static readonly string[] EthernetAddressIds = { "#eth_ip_address:", "#eth_subnet_mask:", "#eth_gateway_address:", "#eth_dns:" };

        public SmartObserverPlus_NewSettingsPage SettingsPage { get; private set; }
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        public ObservableCollection<App_Setting_ViewModel> DeviceOperationSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> BatterySettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> EthernetSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> SlotASettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> SlotBSettings { get; private set; }

        private bool _deviceOperationExpanded;
        private bool _batteryExpanded;
        private bool _ethernetExpanded;
        private bool _slotAExpanded;
        private bool _slotBExpanded;
        public Visibility DeviceOperationVisibility => _deviceOperationExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility BatteryVisibility => _batteryExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility EthernetVisibility => _ethernetExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility SlotAVisibility => _slotAExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility SlotBVisibility => _slotBExpanded ? Visibility.Visible : Visibility.Collapsed;
        public string DeviceOperationHeader => GroupHeader(App_LocalizationProvider.GetLocalizedString("t_device_opeartion_settings_btn"), _deviceOperationExpanded);
        public string BatteryHeader => GroupHeader(App_LocalizationProvider.GetLocalizedString("t_battery_settings_btn"), _batteryExpanded);
        public string EthernetHeader => GroupHeader(App_LocalizationProvider.GetLocalizedString("t_ethernet_btn"), _ethernetExpanded);
        public string SlotAHeader => GroupHeader(GetSlotHeader("#slot_a:", "#slot_a_status:", "#slot_a_rssi:", "Modem A"), _slotAExpanded);
        public string SlotBHeader => GroupHeader(GetSlotHeader("#slot_b:", "#slot_b_status:", "#slot_b_rssi:", "Modem B"), _slotBExpanded);
        public string UpdateHeader => App_LocalizationProvider.GetLocalizedString("t_update_firmware_btn");
        public string ExportParamsHeader => App_LocalizationProvider.GetLocalizedString("t_export_params_btn");

        private Visibility _slotAButtonVisibility = Visibility.Visible;
        private Visibility _slotBButtonVisibility = Visibility.Visible;
        /// <summary>
        /// A slot without a modem ("t_ENUM_none") hides its group button.
        /// </summary>
        public Visibility SlotAButtonVisibility { get => _slotAButtonVisibility; set { _slotAButtonVisibility = value; OnPropertyChanged(nameof(SlotAButtonVisibility)); } }
        public Visibility SlotBButtonVisibility { get => _slotBButtonVisibility; set { _slotBButtonVisibility = value; OnPropertyChanged(nameof(SlotBButtonVisibility)); } }

        // Log line of the device operation group, written by SmartObserverPlus_TabsPage.
        private string _logText = "";
        private string _logTime = "";
        private Visibility _logVisibility = Visibility.Visible;
        private object _startStopContent;
        private bool _startStopEnabled = true;
        public string LogText { get => _logText; set { _logText = value; OnPropertyChanged(nameof(LogText)); } }
        public string LogTime { get => _logTime; set { _logTime = value; OnPropertyChanged(nameof(LogTime)); } }
        /// <summary>
        /// The log line shows while the tabs page's log column is closed.
        /// </summary>
        public Visibility LogVisibility { get => _logVisibility; set { _logVisibility = value; OnPropertyChanged(nameof(LogVisibility)); } }
        public object StartStopContent { get => _startStopContent; set { _startStopContent = value; OnPropertyChanged(nameof(StartStopContent)); } }
        public bool StartStopEnabled { get => _startStopEnabled; set { _startStopEnabled = value; OnPropertyChanged(nameof(StartStopEnabled)); } }

        // Help panel of the selected row
        private App_Setting_ViewModel _activeRow;
        private string _selectedPropertyName = "";
        private string _selectedPropertyDescription = "";
        private object _helpContent;
        private bool _rowSelected;
        public string SelectedPropertyName { get => _selectedPropertyName; set { _selectedPropertyName = value; OnPropertyChanged(nameof(SelectedPropertyName)); } }
        public string SelectedPropertyDescription { get => _selectedPropertyDescription; set { _selectedPropertyDescription = value; OnPropertyChanged(nameof(SelectedPropertyDescription)); } }
        public object HelpContent { get => _helpContent; set { _helpContent = value; OnPropertyChanged(nameof(HelpContent)); } }
        public Visibility NAVisibility => _rowSelected ? Visibility.Collapsed : Visibility.Visible;
        public string NAText => App_LocalizationProvider.GetLocalizedString("t_not_available");
        public SolidColorBrush DescriptionBackground => _rowSelected ? HighlightBrush : BackgroundBrush;

        private SolidColorBrush _backgroundBrush;
        private SolidColorBrush _highlightBrush;
        public SolidColorBrush BackgroundBrush => _backgroundBrush ?? (_backgroundBrush = new SolidColorBrush(Color.FromArgb(255, 19, 37, 67)));
        public SolidColorBrush HighlightBrush => _highlightBrush ?? (_highlightBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)));

        public ICommand ToggleDeviceOperationCommand { get; }
        public ICommand ToggleBatteryCommand { get; }
        public ICommand ToggleEthernetCommand { get; }
        public ICommand ToggleSlotACommand { get; }
        public ICommand ToggleSlotBCommand { get; }
        public ICommand StartStopCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }

        /// <summary>
        /// Values last seen from the logger, to tell which rows the logger changed.
        /// </summary>
        private readonly Dictionary<string, string> _shownValues = new Dictionary<string, string>();
        private System.Timers.Timer _timer;

        public SmartObserverPlus_NewSettingsPage_ViewModel()
        {
            ToggleDeviceOperationCommand = new RelayCommand(_ => ToggleGroup(DeviceOperationSettings, ref _deviceOperationExpanded));
            ToggleBatteryCommand = new RelayCommand(_ => ToggleGroup(BatterySettings, ref _batteryExpanded));
            ToggleEthernetCommand = new RelayCommand(_ => ToggleGroup(EthernetSettings, ref _ethernetExpanded));
            ToggleSlotACommand = new RelayCommand(_ => ToggleGroup(SlotASettings, ref _slotAExpanded));
            ToggleSlotBCommand = new RelayCommand(_ => ToggleGroup(SlotBSettings, ref _slotBExpanded));
            StartStopCommand = new RelayCommand(_ => StartStop());
            UpdateCommand = new RelayCommand(_ => UpdateFirmware());
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
        }

        #region Init, Refresh, localization

        public void Init(SmartObserverPlus_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            DeviceOperationSettings = new ObservableCollection<App_Setting_ViewModel>();
            BatterySettings = new ObservableCollection<App_Setting_ViewModel>();
            EthernetSettings = new ObservableCollection<App_Setting_ViewModel>();
            SlotASettings = new ObservableCollection<App_Setting_ViewModel>();
            SlotBSettings = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null)
                    continue;

                App_Setting_ViewModel row = App_Setting_ViewModelFactory.Create(dP, this);
                if (row == null)
                    continue;
                group.Add(row);
                _shownValues[dP.GetIdentification()] = dP.GetValueString();
            }

            // The play icon until the logger reports its cycle.
            StartStopContent = settingsPage.GetContent(true);

            SetRowVisibilities();

            OnPropertyChanged(nameof(DeviceOperationSettings));
            OnPropertyChanged(nameof(BatterySettings));
            OnPropertyChanged(nameof(EthernetSettings));
            OnPropertyChanged(nameof(SlotASettings));
            OnPropertyChanged(nameof(SlotBSettings));
            RefreshLocalization();

            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += OnTimedEvent;
            _timer.AutoReset = true;
            _timer.Enabled = true;
        }

        /// <summary>
        /// Reads every row back from its device property and hides its Set button.
        /// </summary>
        public void Refresh()
        {
            if (DeviceOperationSettings == null)
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                }
                SetRowVisibilities();
                RefreshHeaders();
            });
        }

        public void RefreshLocalization()
        {
            if (DeviceOperationSettings != null)
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    row.Name = dP != null ? GetName(dP, dP.GetValueString()) : App_LocalizationProvider.GetLocalizedString(row.NameKey);
                    row.Description = App_LocalizationProvider.GetLocalizedString(row.DescKey);
                }
            }
            if (_activeRow != null)
                ShowHelp(_activeRow);

            RefreshHeaders();
            OnPropertyChanged(nameof(UpdateHeader));
            OnPropertyChanged(nameof(ExportParamsHeader));
            OnPropertyChanged(nameof(NAText));
        }

        /// <summary>
        /// Rows the logger changed since they were shown take the new value, unless the user is
        /// editing them; the slot headers follow the modem status and signal strength.
        /// </summary>
        private void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            Application application = Application.Current;
            if (application == null)
                return;

            application.Dispatcher.BeginInvoke(new Action(() =>
            {
                bool changed = false;
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP == null)
                        continue;
                    string value = dP.GetValueString();
                    if (_shownValues.TryGetValue(row.Id, out string shown) && shown == value)
                        continue;
                    _shownValues[row.Id] = value;
                    if (row.ButtonVisibility != Visibility.Visible || row is App_SettingWithSystemTime_ViewModel)
                    {
                        ResetRow(row, dP);
                        changed = true;
                    }
                }
                if (changed)
                    SetRowVisibilities();
                RefreshHeaders();
            }));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Name of a row. The battery current is named after its sign: a negative value is the
        /// discharge current, any other the charge current.
        /// </summary>
        public string GetName(DeviceProperty dP, string value)
        {
            if (dP.GetIdentification() == "#bat_gauge_current:")
            {
                if (value != null && value.StartsWith("-"))
                    return App_LocalizationProvider.GetLocalizedString("t_sop_battery_discharge_current_name");
                return App_LocalizationProvider.GetLocalizedString("t_sop_battery_charge_current_name");
            }
            return App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName()));
        }

        /// <summary>
        /// Values the logger only reports (voltages, temperature, humidity) are read-only.
        /// </summary>
        public bool GetIsReadOnly(string id)
        {
            DeviceProperty dP = FindProperty(id);
            return dP != null && !dP.CanISetValue();
        }

        /// <summary>
        /// Text of a row for a value received from the logger: thousandths (12500) with three
        /// decimals ("12.500"), temperature and humidity with one, the battery current without
        /// its sign (the name tells the direction).
        /// </summary>
        public string GetValueText(string id, string value)
        {
            if (value == null)
                return "";
            if (Array.IndexOf(ThousandthsIds, id) >= 0 && int.TryParse(value, out int thousandths))
            {
                return (thousandths / 1000.0).ToString("0.000");
            }
            if ((id == "#hygro_t(C):" || id == "#hygro_h(%):") && App_RegexFloatMatch.IsFloat(value, out double oneDecimal))
            {
                return oneDecimal.ToString("0.0");
            }
            if (id == "#bat_gauge_current:")
            {
                return value.Replace("-", "");
            }
            return value;
        }

        public string GetUnit(string id)
        {
            DeviceProperty dP = FindProperty(id);
            if (dP == null)
                return "";

            switch (dP.GetUnitDisplayed())
            {
                case UnitDisplayed.CurrentUnitDisplayed:
                    return "[A]";
                case UnitDisplayed.VoltageUnitDisplayed:
                    return "[V]";
                case UnitDisplayed.TemperatureUnitDisplayed:
                    return "[°C]";
                case UnitDisplayed.MinutesDisplayed:
                    return "[min]";
                case UnitDisplayed.PercentageDisplayed:
                    return "[%]";
                case UnitDisplayed.BatteryChargeUnitDisplayed:
                    return "[mAh]";
                case UnitDisplayed.FileSizeUnitDisplayed:
                    return "[kB]";
                default:
                    return "";
            }
        }

        public Visibility GetVisibility(string id)
        {
            return GetUnit(id) != "" ? Visibility.Visible : Visibility.Collapsed;
        }

        public double GetWidth(string id)
        {
            return GetUnit(id) != "" ? TextboxWithUnitWidth : TextboxWidth;
        }

        /// <summary>
        /// The logger's clock is given in Unix seconds and shown in local time; empty or
        /// unparsable input gives "".
        /// </summary>
        public string FormatTime(string unix)
        {
            if (long.TryParse(unix, out long seconds))
            {
                try
                {
                    return DateTimeOffset.FromUnixTimeSeconds(seconds).DateTime.ToLocalTime().ToString();
                }
                catch (ArgumentOutOfRangeException)
                {
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// Sets the logger's clock to the computer's: "#set_time=&lt;Unix seconds, UTC&gt;".
        /// </summary>
        public void SetTime()
        {
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            SettingsPage.SerialInterface.SerialPort.Write("#set_time=" + timestamp + "\r\n");
        }

        /// <summary>
        /// Only merged boundaries are checked, both limits inclusive.
        /// </summary>
        public bool CheckBoundary(DeviceProperty dP, string param)
        {
            if (dP.GetBoundaryType() != BoundriesList.MergedBoundry)
                return true;

            if (dP.GetValueType() == typeof(int))
            {
                if (dP.TryGetMinMaxMergedValues(out int min, out int max) && int.TryParse(param, out int value))
                    return value >= min && value <= max;
            }
            else if (dP.GetValueType() == typeof(double))
            {
                if (dP.TryGetMinMaxMergedValues(out double min, out double max) && App_RegexFloatMatch.IsFloat(param, out double value))
                    return value >= min && value <= max;
            }
            return true;
        }

        /// <summary>
        /// Text typed in a thousandths setting ("12.5") as the integer the logger takes ("12500");
        /// other settings are sent as typed. Null when a thousandths text is not a number.
        /// </summary>
        public string GetValueToSend(string id, string text)
        {
            if (Array.IndexOf(ThousandthsIds, id) >= 0)
            {
                if (App_RegexFloatMatch.IsFloat(text, out double value))
                    return Convert.ToInt32(value * 1000).ToString();
                return null;
            }
            return text;
        }

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        public void MouseDown(App_Setting_ViewModel vm)
        {
            if (vm == _activeRow || CheckPendingRows(vm))
            {
                ShowHelp(vm);
            }
        }

        public void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            if (SettingsPage.SendNewParameter(selectedOption, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
                _shownValues.Remove(dP.GetIdentification());
                SetRowVisibilities();
                RefreshHeaders();
            }
        }

        public void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string param = dP.GetValueType() == typeof(int) ? Convert.ToInt32(value).ToString() : value.ToString();
            if (SettingsPage.SendNewParameter(param, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// An empty text is refused and the row gets the logger value back. A thousandths setting
        /// must be a number; an integer setting must be whole; a number outside the limits stays
        /// for correction. Moving the scan interval to or above the accumulation period (or the
        /// other way round) is sent with a warning.
        /// </summary>
        public void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            string id = dP.GetIdentification();
            if (string.IsNullOrEmpty(text))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_no_input_value"));
                ResetRow(vm, dP);
                return;
            }
            string param = GetValueToSend(id, text);
            if (param == null)
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                return;
            }
            if (dP.GetValueType() == typeof(int) && !int.TryParse(param, out _))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_input_value_must_be_int"));
                ResetRow(vm, dP);
                return;
            }
            if (!CheckBoundary(dP, param))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_out_of_bounds"));
                return;
            }

            int lastValue = 0;
            if (dP.GetValueType() == typeof(int))
                dP.GetValue(out lastValue);

            if (SettingsPage.SendNewParameter(param, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
                vm.FontWeight = FontWeights.Bold;

                if (dP.GetValueType() == typeof(int) && int.TryParse(param, out int newValue))
                {
                    string warning = GetAccumulationWarning(id, lastValue, newValue);
                    if (warning != null)
                        ShowMessage(App_LocalizationProvider.GetLocalizedString(warning));
                }
            }
        }

        /// <summary>
        /// Warning key when a new scan interval or accumulation period crosses the other: the scan
        /// interval moving from below the accumulation period to at or above it
        /// ("t_acc_period_warning1"), or the accumulation period moving from above the scan
        /// interval to at or below it ("t_acc_period_warning2"); null otherwise.
        /// </summary>
        public string GetAccumulationWarning(string id, int lastValue, int newValue)
        {
            if (id == "#scan_interval_min:")
            {
                DeviceProperty acc = FindProperty("#accumulation_period_min:");
                if (acc != null && acc.GetValue(out int accValue) && accValue > lastValue && accValue <= newValue)
                    return "t_acc_period_warning1";
            }
            else if (id == "#accumulation_period_min:")
            {
                DeviceProperty scan = FindProperty("#scan_interval_min:");
                if (scan != null && scan.GetValue(out int scanValue) && scanValue < lastValue && scanValue >= newValue)
                    return "t_acc_period_warning2";
            }
            return null;
        }

        #endregion

        #region Checks before leaving the page

        public bool CheckAllSettings()
        {
            return CheckPendingRows(null);
        }

        private bool CheckPendingRows(App_Setting_ViewModel except)
        {
            if (DeviceOperationSettings == null)
                return true;

            foreach (App_Setting_ViewModel row in AllRows())
            {
                if (row == except || row is App_SettingWithSystemTime_ViewModel)
                    continue;

                if (row.ButtonVisibility == Visibility.Visible)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_setting_not_changed"), App_MessageBoxWindow.MessageBoxButton.DiscardKeep);
                    mw.Effect = null;
                    mw.Activate();
                    if (result != App_MessageBoxWindow.MessageBoxResult.Discard)
                    {
                        ShowHelp(row);
                        return false;
                    }
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                    row.ButtonVisibility = Visibility.Collapsed;
                }
                if (row == _activeRow)
                {
                    ClearHelp();
                }
            }
            return true;
        }

        private bool ToggleGroup(ObservableCollection<App_Setting_ViewModel> group, ref bool expanded)
        {
            if (group == null)
                return false;
            if (expanded)
            {
                if (!CheckGroup(group))
                    return false;
                expanded = false;
            }
            else
            {
                expanded = true;
            }
            OnPropertyChanged(nameof(DeviceOperationVisibility));
            OnPropertyChanged(nameof(BatteryVisibility));
            OnPropertyChanged(nameof(EthernetVisibility));
            OnPropertyChanged(nameof(SlotAVisibility));
            OnPropertyChanged(nameof(SlotBVisibility));
            RefreshHeaders();
            return true;
        }

        private bool CheckGroup(ObservableCollection<App_Setting_ViewModel> group)
        {
            foreach (App_Setting_ViewModel row in group)
            {
                if (row.ButtonVisibility == Visibility.Visible && !(row is App_SettingWithSystemTime_ViewModel))
                    return CheckPendingRows(null);
            }
            foreach (App_Setting_ViewModel row in group)
            {
                if (row == _activeRow)
                    ClearHelp();
            }
            return true;
        }

        #endregion

        #region Page buttons

        /// <summary>
        /// The play icon starts a measuring cycle, the stop icon stops it; the button waits for
        /// the logger to report the new cycle state.
        /// </summary>
        private void StartStop()
        {
            StartStopEnabled = false;
            if (StartStopContent == SettingsPage.GetContent(true))
            {
                SettingsPage.SerialInterface.SerialPort.Write("#run_cycle\r\n");
            }
            else
            {
                SettingsPage.SerialInterface.SerialPort.Write("#stop_cycle\r\n");
            }
        }

        private void UpdateFirmware()
        {
            if (_timer != null)
                _timer.Elapsed -= OnTimedEvent;
            App_SettingsPage.UpdateDevice(DeviceTypeEnum.SOP, SettingsPage.SerialInterface);
        }

        /// <summary>
        /// Writes the firmware and every setting of the five groups to a text file chosen by the
        /// user.
        /// </summary>
        private void ExportParameters()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt",
                FileName = "SmartObserverPlus_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            try
            {
                using (StreamWriter writer = new StreamWriter(dialog.FileName))
                {
                    writer.WriteLine("SmartObserverPlus");
                    writer.WriteLine("FW: " + SettingsPage.SerialInterface.FWVersion);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_device_opeartion_settings_btn"), DeviceOperationSettings);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_battery_settings_btn"), BatterySettings);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_ethernet_btn"), EthernetSettings);
                    WriteGroup(writer, "Modem A", SlotASettings);
                    WriteGroup(writer, "Modem B", SlotBSettings);
                }
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_exported_successfully"));
            }
            catch (IOException)
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_export_params_fail"));
            }
        }

        private void WriteGroup(StreamWriter writer, string title, ObservableCollection<App_Setting_ViewModel> group)
        {
            writer.WriteLine("\n" + title + "\n");
            foreach (App_Setting_ViewModel row in group)
            {
                string value = "";
                if (row is App_SettingWithCombobox_ViewModel combobox)
                    value = combobox.SelectedOption;
                else if (row is App_SettingWithScollbar_ViewModel scrollbar)
                    value = scrollbar.ValueText;
                else if (row is App_SettingWithTextbox_ViewModel textbox)
                    value = textbox.Text;
                else if (row is App_SettingWithSystemTime_ViewModel time)
                    value = time.Text;
                string unit = row.Unit != null && row.Unit != "" ? " " + row.Unit : "";
                writer.WriteLine("\t" + row.Name + ": " + value + unit);
            }
        }

        #endregion

        #region Helpers

        private App_MainWindow mw => (App_MainWindow)Application.Current.MainWindow;

        private string GroupHeader(string text, bool expanded)
        {
            return (expanded ? " ⮜  " : " ⮞  ") + text;
        }

        private void RefreshHeaders()
        {
            OnPropertyChanged(nameof(DeviceOperationHeader));
            OnPropertyChanged(nameof(BatteryHeader));
            OnPropertyChanged(nameof(EthernetHeader));
            OnPropertyChanged(nameof(SlotAHeader));
            OnPropertyChanged(nameof(SlotBHeader));
        }

        /// <summary>
        /// "GPRS - Modem A (status, signal strength: 17/99)". A first signal value of -1 or 99 is
        /// shown as not available.
        /// </summary>
        private string GetSlotHeader(string slotId, string statusId, string rssiId, string modem)
        {
            string slotKey = GetSlotKey(slotId);
            string text;
            switch (slotKey)
            {
                case "t_ENUM_gprs":
                    text = "GPRS - " + modem;
                    break;
                case "t_ENUM_lte":
                    text = "LTE - " + modem;
                    break;
                case "t_ENUM_gprs_lte":
                    text = "GPRS+LTE - " + modem;
                    break;
                case "t_ENUM_none":
                    return App_LocalizationProvider.GetLocalizedString("t_empty") + " - " + modem;
                default:
                    text = modem;
                    break;
            }

            DeviceProperty status = FindProperty(statusId);
            DeviceProperty rssi = FindProperty(rssiId);
            string statusText = status != null ? status.GetValueString() : "";
            string rssiText = rssi != null ? rssi.GetValueString() : "";
            if (statusText != "" && rssiText != "")
            {
                string statusLocalized = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(statusText));
                int.TryParse(rssiText.Split('/')[0], out int rssi1);
                string strength = (rssi1 != -1 && rssi1 != 99) ? rssiText : App_LocalizationProvider.GetLocalizedString("t_not_available");
                text += " (" + statusLocalized + ", " + App_LocalizationProvider.GetLocalizedString("t_signal_strength_status") + ": " + strength + ")";
            }
            return text;
        }

        /// <summary>
        /// Localization key of the modem type set in a slot ("t_ENUM_none", "t_ENUM_gprs", ...).
        /// </summary>
        private string GetSlotKey(string slotId)
        {
            DeviceProperty slot = FindProperty(slotId);
            if (slot == null)
                return "";
            slot.TryGetValueDescription(slot.GetValueString(), out string description);
            if (description == null)
                return "";
            string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(description);
            if (key == "")
                key = App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(description);
            return key;
        }

        /// <summary>
        /// The modem type row is set from the group button, so it is hidden; a slot without a
        /// modem hides the group, and plain GPRS or LTE has no APN row. With automatic address
        /// assignment the fixed address rows are hidden and the DHCP address is shown.
        /// </summary>
        private void SetRowVisibilities()
        {
            SetSlotRows(SlotASettings, "#slot_a:", "#slot_a_gprs_apn:", value => SlotAButtonVisibility = value);
            SetSlotRows(SlotBSettings, "#slot_b:", "#slot_b_gprs_apn:", value => SlotBButtonVisibility = value);

            DeviceProperty dhcp = FindProperty("#eth_dhcp:");
            if (dhcp != null && EthernetSettings != null)
            {
                dhcp.TryGetValueDescription(dhcp.GetValueString(), out string description);
                bool manual = description != null && App_LocalizationProvider.GetLocalizationKeyFromEnglish(description) == "t_ENUM_manual";
                foreach (App_Setting_ViewModel row in EthernetSettings)
                {
                    if (Array.IndexOf(EthernetAddressIds, row.Id) >= 0)
                        row.ControlVisibility = manual ? Visibility.Visible : Visibility.Collapsed;
                    else if (row.Id == "#eth_dhcp_ip_address:")
                        row.ControlVisibility = manual ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        private void SetSlotRows(ObservableCollection<App_Setting_ViewModel> group, string slotId, string apnId, Action<Visibility> setButtonVisibility)
        {
            if (group == null)
                return;
            string slotKey = GetSlotKey(slotId);
            setButtonVisibility(slotKey == "t_ENUM_none" ? Visibility.Collapsed : Visibility.Visible);
            foreach (App_Setting_ViewModel row in group)
            {
                if (row.Id == slotId)
                    row.ControlVisibility = Visibility.Collapsed;
                else if (slotKey == "t_ENUM_none")
                    row.ControlVisibility = Visibility.Collapsed;
                else if (row.Id == apnId && (slotKey == "t_ENUM_gprs" || slotKey == "t_ENUM_lte"))
                    row.ControlVisibility = Visibility.Collapsed;
                else
                    row.ControlVisibility = Visibility.Visible;
            }
        }

        private ObservableCollection<App_Setting_ViewModel> GetGroup(SettingOrDataType type)
        {
            switch (type)
            {
                case SettingOrDataType.DeviceOperationSetting:
                    return DeviceOperationSettings;
                case SettingOrDataType.BatterySetting:
                    return BatterySettings;
                case SettingOrDataType.CommunicationInterfacesSetting:
                    return EthernetSettings;
                case SettingOrDataType.SlotASetting:
                    return SlotASettings;
                case SettingOrDataType.SlotBSetting:
                    return SlotBSettings;
                default:
                    return null;
            }
        }

        private IEnumerable<App_Setting_ViewModel> AllRows()
        {
            foreach (App_Setting_ViewModel row in DeviceOperationSettings) yield return row;
            foreach (App_Setting_ViewModel row in BatterySettings) yield return row;
            foreach (App_Setting_ViewModel row in EthernetSettings) yield return row;
            foreach (App_Setting_ViewModel row in SlotASettings) yield return row;
            foreach (App_Setting_ViewModel row in SlotBSettings) yield return row;
        }

        private DeviceProperty FindProperty(string id)
        {
            if (Properties == null)
                return null;
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetIdentification() == id)
                    return dP;
            }
            return null;
        }

        /// <summary>
        /// Puts the logger value back into a row and hides its Set button (the clock row keeps
        /// its button).
        /// </summary>
        private void ResetRow(App_Setting_ViewModel row, DeviceProperty dP)
        {
            string id = dP.GetIdentification();
            if (row is App_SettingWithCombobox_ViewModel combobox)
            {
                if (dP.TryGetValueDescription(dP.GetValueString(), out string selected))
                    combobox.SelectedOption = selected;
            }
            else if (row is App_SettingWithScollbar_ViewModel scrollbar)
            {
                if (dP.GetValueType() == typeof(int) && dP.GetValue(out int intValue))
                {
                    scrollbar.Value = intValue;
                    scrollbar.ValueText = intValue.ToString();
                }
                else if (dP.GetValueType() == typeof(double) && dP.GetValue(out double doubleValue))
                {
                    scrollbar.Value = doubleValue;
                }
            }
            else if (row is App_SettingWithTextbox_ViewModel textbox)
            {
                string value = dP.GetValueString();
                textbox.Name = GetName(dP, value);
                textbox.Text = GetValueText(id, value);
                textbox.Unit = GetUnit(id);
                textbox.FontWeight = FontWeights.Bold;
            }
            else if (row is App_SettingWithSystemTime_ViewModel time)
            {
                time.Text = FormatTime(dP.GetValueString());
                return;
            }
            row.ButtonVisibility = Visibility.Collapsed;
        }

        private void ShowHelp(App_Setting_ViewModel vm)
        {
            foreach (App_Setting_ViewModel row in AllRows())
            {
                row.Background = row == vm ? HighlightBrush : BackgroundBrush;
            }
            _activeRow = vm;
            _rowSelected = true;
            SelectedPropertyName = vm.Name;
            SelectedPropertyDescription = vm.Description;
            HelpContent = SettingsPage.GetHelpContent(vm.Id);
            OnPropertyChanged(nameof(NAVisibility));
            OnPropertyChanged(nameof(DescriptionBackground));
        }

        private void ClearHelp()
        {
            if (_activeRow != null)
                _activeRow.Background = BackgroundBrush;
            _activeRow = null;
            _rowSelected = false;
            SelectedPropertyName = "";
            SelectedPropertyDescription = "";
            HelpContent = null;
            OnPropertyChanged(nameof(NAVisibility));
            OnPropertyChanged(nameof(DescriptionBackground));
        }

        private void ShowMessage(string text)
        {
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show("", text, App_MessageBoxWindow.MessageBoxButton.OK);
            mw.Effect = null;
            mw.Activate();
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
