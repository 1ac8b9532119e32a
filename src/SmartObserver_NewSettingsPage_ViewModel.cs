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
    /// View model of SmartObserver_NewSettingsPage: the GPRS, battery and I/O settings of the
    /// logger. The rows, help panel and checks are those of App_NewSettingsPage_ViewModel; this
    /// class adds the values the logger keeps in thousandths.
    /// </summary>
    public class SmartObserver_NewSettingsPage_ViewModel : App_NewSettingsPage_ViewModel
    {
        /// <summary>
        /// Integer settings kept in thousandths on the logger (mA, mV), shown with three decimals.
        /// </summary>
        private static readonly string[] ThousandthsIds = { "charge_current", "max_charge_voltage", "mppt_voltage" };

        public SmartObserver_NewSettingsPage SettingsPage { get; private set; }

        public ObservableCollection<App_Setting_ViewModel> GPRSSettings => GetGroup(SettingOrDataType.GPRSSetting);
        public ObservableCollection<App_Setting_ViewModel> BatterySettings => GetGroup(SettingOrDataType.BatterySetting);
        public ObservableCollection<App_Setting_ViewModel> IOSettings => GetGroup(SettingOrDataType.IOSetting);

        public Visibility GPRSVisibility => GetGroupVisibility(SettingOrDataType.GPRSSetting);
        public Visibility BatteryVisibility => GetGroupVisibility(SettingOrDataType.BatterySetting);
        public Visibility IOVisibility => GetGroupVisibility(SettingOrDataType.IOSetting);
        public string GPRSHeader => GetGroupHeader("t_gprs_settings_btn", SettingOrDataType.GPRSSetting);
        public string BatteryHeader => GetGroupHeader("t_battery_settings_btn", SettingOrDataType.BatterySetting);
        public string IOHeader => GetGroupHeader("t_io_settings_btn", SettingOrDataType.IOSetting);

        public ICommand ToggleGPRSCommand { get; }
        public ICommand ToggleBatteryCommand { get; }
        public ICommand ToggleIOCommand { get; }

        public SmartObserver_NewSettingsPage_ViewModel()
        {
            ToggleGPRSCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.GPRSSetting));
            ToggleBatteryCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.BatterySetting));
            ToggleIOCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.IOSetting));
        }

        #region Init, Refresh, localization

        public void Init(SmartObserver_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            BuildRows();

            OnPropertyChanged(nameof(GPRSSettings));
            OnPropertyChanged(nameof(BatterySettings));
            OnPropertyChanged(nameof(IOSettings));
            RefreshLocalization();
        }

        protected override SettingOrDataType[] GroupTypes { get; } = { SettingOrDataType.GPRSSetting, SettingOrDataType.BatterySetting, SettingOrDataType.IOSetting };

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);
        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);
        protected override void UpdateFirmware() => App_SettingsPage.UpdateDevice(DeviceTypeEnum.SO, SettingsPage.SerialInterface);

        protected override void OnGroupsChanged()
        {
            OnPropertyChanged(nameof(GPRSVisibility));
            OnPropertyChanged(nameof(BatteryVisibility));
            OnPropertyChanged(nameof(IOVisibility));
            OnPropertyChanged(nameof(GPRSHeader));
            OnPropertyChanged(nameof(BatteryHeader));
            OnPropertyChanged(nameof(IOHeader));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Text of a row for a value received from the logger: the charge current and voltages are
        /// kept in thousandths (12500) and shown with three decimals ("12.500").
        /// </summary>
        public string GetValue(string id, string value)
        {
            if (value != null && Array.IndexOf(ThousandthsIds, id) >= 0 && int.TryParse(value, out int thousandths))
            {
                return (thousandths / 1000.0).ToString("0.000");
            }
            return value;
        }

        public override string GetValueText(string id, string value)
        {
            return GetValue(id, value);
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

        /// <summary>
        /// An empty text is refused and the row gets the logger value back; a thousandths setting
        /// must be a number; a number outside the limits stays for correction.
        /// </summary>
        public override void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                RefuseText("t_no_input_value", vm, dP);
                return;
            }
            string param = GetValueToSend(dP.GetIdentification(), text);
            if (param == null)
            {
                RefuseText("t_value_must_be_number");
                return;
            }
            if (!CheckBoundary(dP, param))
            {
                RefuseText("t_value_out_of_bounds");
                return;
            }
            Send(vm, param, dP);
        }

        #endregion

        /// <summary>
        /// Writes the firmware and every setting of the three groups to a text file chosen by the
        /// user.
        /// </summary>
        protected override void ExportParameters()
        {
            try
            {
                WriteParameters("SmartObserver", SettingsPage.SerialInterface.FWVersion,
                    (App_LocalizationProvider.GetLocalizedString("t_gprs_settings_btn"), GPRSSettings),
                    (App_LocalizationProvider.GetLocalizedString("t_battery_settings_btn"), BatterySettings),
                    (App_LocalizationProvider.GetLocalizedString("t_io_settings_btn"), IOSettings));
            }
            catch (IOException)
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_export_params_fail"));
            }
        }
    }
}
