using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of SmartObserverPlus_NewSettingsPage: the device operation, battery, ethernet
    /// and modem slot settings of the logger. The rows, help panel and checks are those of
    /// App_NewSettingsPage_ViewModel. The log line (cycle state, sleep countdown, start/stop) is
    /// written by SmartObserverPlus_TabsPage. A one second timer keeps the rows, the modem slot
    /// headers and the address rows in step with the values the logger reports.
    /// </summary>
    public class SmartObserverPlus_NewSettingsPage_ViewModel : App_NewSettingsPage_ViewModel
    {
        /// <summary>
        /// Integer settings kept in thousandths on the logger (mA, mV), shown with three decimals.
        /// </summary>
        private static readonly string[] ThousandthsIds = { "#charge_current:", "#max_charge_voltage:", "#mppt_voltage:", "#min_charge_current:", "#bq_in_vlt(mV):", "#bq_bat_vlt(mV):" };
        private static readonly string[] EthernetAddressIds = { "#eth_ip_address:", "#eth_subnet_mask:", "#eth_gateway_address:", "#eth_dns:" };

        public SmartObserverPlus_NewSettingsPage SettingsPage { get; private set; }

        public ObservableCollection<App_Setting_ViewModel> DeviceOperationSettings => GetGroup(SettingOrDataType.DeviceOperationSetting);
        public ObservableCollection<App_Setting_ViewModel> BatterySettings => GetGroup(SettingOrDataType.BatterySetting);
        public ObservableCollection<App_Setting_ViewModel> EthernetSettings => GetGroup(SettingOrDataType.CommunicationInterfacesSetting);
        public ObservableCollection<App_Setting_ViewModel> SlotASettings => GetGroup(SettingOrDataType.SlotASetting);
        public ObservableCollection<App_Setting_ViewModel> SlotBSettings => GetGroup(SettingOrDataType.SlotBSetting);

        public Visibility DeviceOperationVisibility => GetGroupVisibility(SettingOrDataType.DeviceOperationSetting);
        public Visibility BatteryVisibility => GetGroupVisibility(SettingOrDataType.BatterySetting);
        public Visibility EthernetVisibility => GetGroupVisibility(SettingOrDataType.CommunicationInterfacesSetting);
        public Visibility SlotAVisibility => GetGroupVisibility(SettingOrDataType.SlotASetting);
        public Visibility SlotBVisibility => GetGroupVisibility(SettingOrDataType.SlotBSetting);
        public string DeviceOperationHeader => GetGroupHeader("t_device_opeartion_settings_btn", SettingOrDataType.DeviceOperationSetting);
        public string BatteryHeader => GetGroupHeader("t_battery_settings_btn", SettingOrDataType.BatterySetting);
        public string EthernetHeader => GetGroupHeader("t_ethernet_btn", SettingOrDataType.CommunicationInterfacesSetting);
        public string SlotAHeader => GetGroupHeaderText(GetSlotHeader("#slot_a:", "#slot_a_status:", "#slot_a_rssi:", "Modem A"), SettingOrDataType.SlotASetting);
        public string SlotBHeader => GetGroupHeaderText(GetSlotHeader("#slot_b:", "#slot_b_status:", "#slot_b_rssi:", "Modem B"), SettingOrDataType.SlotBSetting);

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

        public ICommand ToggleDeviceOperationCommand { get; }
        public ICommand ToggleBatteryCommand { get; }
        public ICommand ToggleEthernetCommand { get; }
        public ICommand ToggleSlotACommand { get; }
        public ICommand ToggleSlotBCommand { get; }
        public ICommand StartStopCommand { get; }

        /// <summary>
        /// Values last seen from the logger, to tell which rows the logger changed.
        /// </summary>
        private readonly Dictionary<string, string> _shownValues = new Dictionary<string, string>();
        private System.Timers.Timer _timer;

        public SmartObserverPlus_NewSettingsPage_ViewModel()
        {
            ToggleDeviceOperationCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.DeviceOperationSetting));
            ToggleBatteryCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.BatterySetting));
            ToggleEthernetCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.CommunicationInterfacesSetting));
            ToggleSlotACommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.SlotASetting));
            ToggleSlotBCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.SlotBSetting));
            StartStopCommand = new RelayCommand(_ => StartStop());
        }

        #region Init, Refresh, localization

        public void Init(SmartObserverPlus_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            BuildRows();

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

        protected override SettingOrDataType[] GroupTypes { get; } = { SettingOrDataType.DeviceOperationSetting, SettingOrDataType.BatterySetting, SettingOrDataType.CommunicationInterfacesSetting, SettingOrDataType.SlotASetting, SettingOrDataType.SlotBSetting };

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);
        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);

        protected override void OnRowCreated(App_Setting_ViewModel row, DeviceProperty dP)
        {
            _shownValues[dP.GetIdentification()] = dP.GetValueString();
        }

        protected override void OnRefreshed()
        {
            SetRowVisibilities();
            RefreshHeaders();
        }

        protected override string GetRowName(App_Setting_ViewModel row)
        {
            DeviceProperty dP = FindProperty(row.Id);
            return dP != null ? GetName(dP, dP.GetValueString()) : base.GetRowName(row);
        }

        protected override void OnGroupsChanged()
        {
            OnPropertyChanged(nameof(DeviceOperationVisibility));
            OnPropertyChanged(nameof(BatteryVisibility));
            OnPropertyChanged(nameof(EthernetVisibility));
            OnPropertyChanged(nameof(SlotAVisibility));
            OnPropertyChanged(nameof(SlotBVisibility));
            RefreshHeaders();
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
        public override string GetValueText(string id, string value)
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

        public override void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            if (Send(vm, selectedOption, dP))
            {
                _shownValues.Remove(dP.GetIdentification());
                SetRowVisibilities();
                RefreshHeaders();
            }
        }

        /// <summary>
        /// An empty text is refused and the row gets the logger value back. A thousandths setting
        /// must be a number; an integer setting must be whole; a number outside the limits stays
        /// for correction. Moving the scan interval to or above the accumulation period (or the
        /// other way round) is sent with a warning.
        /// </summary>
        public override void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            string id = dP.GetIdentification();
            if (string.IsNullOrEmpty(text))
            {
                RefuseText("t_no_input_value", vm, dP);
                return;
            }
            string param = GetValueToSend(id, text);
            if (param == null)
            {
                RefuseText("t_value_must_be_number");
                return;
            }
            if (dP.GetValueType() == typeof(int) && !int.TryParse(param, out _))
            {
                RefuseText("t_input_value_must_be_int", vm, dP);
                return;
            }
            if (!CheckBoundary(dP, param))
            {
                RefuseText("t_value_out_of_bounds");
                return;
            }

            int lastValue = 0;
            if (dP.GetValueType() == typeof(int))
                dP.GetValue(out lastValue);

            if (Send(vm, param, dP))
            {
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

        /// <summary>
        /// The clock row keeps its Set button, so it holds no edit to check.
        /// </summary>
        protected override bool KeepsButton(App_Setting_ViewModel row)
        {
            return row is App_SettingWithSystemTime_ViewModel;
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

        protected override void UpdateFirmware()
        {
            if (_timer != null)
                _timer.Elapsed -= OnTimedEvent;
            App_SettingsPage.UpdateDevice(DeviceTypeEnum.SOP, SettingsPage.SerialInterface);
        }

        /// <summary>
        /// Writes the firmware and every setting of the five groups to a text file chosen by the
        /// user.
        /// </summary>
        protected override void ExportParameters()
        {
            try
            {
                WriteParameters("SmartObserverPlus", SettingsPage.SerialInterface.FWVersion,
                    (App_LocalizationProvider.GetLocalizedString("t_device_opeartion_settings_btn"), DeviceOperationSettings),
                    (App_LocalizationProvider.GetLocalizedString("t_battery_settings_btn"), BatterySettings),
                    (App_LocalizationProvider.GetLocalizedString("t_ethernet_btn"), EthernetSettings),
                    ("Modem A", SlotASettings),
                    ("Modem B", SlotBSettings));
            }
            catch (IOException)
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_export_params_fail"));
            }
        }

        protected override string GetExportValue(App_Setting_ViewModel row)
        {
            if (row is App_SettingWithSystemTime_ViewModel time)
                return time.Text;
            return base.GetExportValue(row);
        }

        #endregion

        #region Helpers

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

        /// <summary>
        /// Puts the logger value back into a row and hides its Set button; a text row also takes
        /// the name that fits the value. The clock row keeps its button.
        /// </summary>
        protected override void ResetRow(App_Setting_ViewModel row, DeviceProperty dP)
        {
            if (row is App_SettingWithSystemTime_ViewModel time)
            {
                time.Text = FormatTime(dP.GetValueString());
                return;
            }
            base.ResetRow(row, dP);
            if (row is App_SettingWithTextbox_ViewModel textbox)
            {
                textbox.Name = GetName(dP, dP.GetValueString());
                textbox.FontWeight = FontWeights.Bold;
            }
        }

        #endregion
    }
}
