using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of WL_NewSettingsPage (RSS-2-300 WL level and flow radar): the settings of
    /// RSS_NewSettingsPage_ViewModel with the level, discharge, totalizer and area units, the
    /// staff gauge, and the rows and tabs that depend on the flow profiler and RS-485 protocol.
    /// </summary>
    public class WL_NewSettingsPage_ViewModel : RSS_NewSettingsPage_ViewModel
    {
        public WL_NewSettingsPage SettingsPage { get; private set; }

        /// <summary>
        /// Short level unit of the device ("mm", "cm", "m", "in", "ft"), taken from "# lvl_units".
        /// </summary>
        public string LevelUnit { get; set; } = "";
        public string TotalizerUnit { get; set; } = "";
        public string DischargeUnit { get; set; } = "";
        public string AreaUnit { get; set; } = "";

        public string StaffGaugeHeader => App_LocalizationProvider.GetLocalizedString("t_enter_staff_gauge_btn");
        public ICommand StaffGaugeCommand { get; }

        public WL_NewSettingsPage_ViewModel()
        {
            StaffGaugeCommand = new RelayCommand(_ => OpenStaffGauge());
        }

        #region Init, Refresh, localization

        public void Init(WL_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            InitRows(properties);
            SetDependentRows();
            // The flow profiler tab follows "# dfp_en" whenever its value arrives.
            DeviceProperty dfpEn = FindProperty("# dfp_en");
            if (dfpEn != null)
                dfpEn.NewPropertyData += (sender, e) => Application.Current?.Dispatcher.BeginInvoke(new Action(() => SetDependentRows()));
        }

        protected override string DeviceName => "RSS-2-300 WL";
        protected override DeviceTypeEnum DeviceType => DeviceTypeEnum.WL;
        protected override App_SerialInterface SerialInterface => SettingsPage.SerialInterface;

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);
        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);

        protected override void OnRefreshed()
        {
            base.OnRefreshed();
            SetDependentRows();
        }

        /// <summary>
        /// While the flow profiler is on, its parameters follow the groups of settings.
        /// </summary>
        protected override void WriteMoreParameters(System.IO.StreamWriter writer)
        {
            if (FindProperty("# dfp_en")?.GetValueString() == "1")
                App_SettingsPage.WriteDFPParams(writer);
        }

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            OnPropertyChanged(nameof(StaffGaugeHeader));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        protected override string GetUnitText(UnitDisplayed unit)
        {
            switch (unit)
            {
                case UnitDisplayed.LevelUnitDisplayed:
                    return "[" + LevelUnit + "]";
                case UnitDisplayed.TotalizerUnitDisplayed:
                    return "[" + App_MainWindow.Superscript(TotalizerUnit) + "]";
                case UnitDisplayed.AreaUnitDisplayed:
                    return "[" + App_MainWindow.Superscript(AreaUnit) + "]";
                default:
                    return base.GetUnitText(unit);
            }
        }

        /// <summary>
        /// Besides the velocity, a 4-20 mA output gives the level or the discharge.
        /// </summary>
        protected override string Get420Unit(string output)
        {
            if (output == "Level")
                return GetUnitText(UnitDisplayed.LevelUnitDisplayed);
            if (output == "Discharge")
                return "[" + App_MainWindow.Superscript(DischargeUnit) + "]";
            return base.Get420Unit(output);
        }

        /// <summary>
        /// Text of a text row for a value received from the device. Settings in the level unit
        /// get the decimals of that unit (m: 3, ft: 2, cm and in: 1, mm: none); over Modbus the
        /// velocity limits are shown in the velocity unit.
        /// </summary>
        public override string GetValueText(string id, string value)
        {
            DeviceProperty dP = FindProperty(id);
            if (dP != null && dP.GetUnitDisplayed() == UnitDisplayed.LevelUnitDisplayed && dP.GetValueType() == typeof(double)
                && App_RegexFloatMatch.IsFloat(value, out double level))
            {
                switch (LevelUnit)
                {
                    case "m":
                        return level.ToString("0.000");
                    case "ft":
                        return level.ToString("0.00");
                    case "cm":
                    case "in":
                        return level.ToString("0.0");
                    case "mm":
                        return Convert.ToInt32(level).ToString();
                }
            }
            return base.GetValueText(id, value);
        }

        /// <summary>
        /// Besides the velocity unit and the direction filter, the level, discharge, totalizer and
        /// area units are stored for the data, profile and flow profiler pages.
        /// </summary>
        protected override void SetUnits(string id, string description, int deviceIndex)
        {
            switch (id)
            {
                case "# lvl_units":
                    LevelUnit = App_DataPage.GetLXUnit(description);
                    StoreUnit(mw.LXunits, deviceIndex, LevelUnit);
                    break;
                case "# discharge_units":
                    DischargeUnit = App_DataPage.GetDischargeUnit(description);
                    StoreUnit(mw.WLDischargeUnits, deviceIndex, DischargeUnit);
                    break;
                case "# totalizer_units":
                    TotalizerUnit = App_DataPage.GetTotalizerUnit(description);
                    StoreUnit(mw.WLTotalizerUnits, deviceIndex, TotalizerUnit);
                    break;
                case "# area_units":
                    AreaUnit = App_DataPage.GetAreaUnit(description);
                    StoreUnit(mw.WLAreaUnits, deviceIndex, AreaUnit);
                    break;
                default:
                    base.SetUnits(id, description, deviceIndex);
                    break;
            }
        }

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        public override void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (!SendComboboxValue(vm, dP, selectedOption))
                return;

            string id = dP.GetIdentification();
            if (id == "# lvl_units")
            {
                // The profile is read again on the next profile click, so its levels come in
                // the new unit.
                int deviceIndex = GetDeviceIndex();
                if (deviceIndex != -1)
                {
                    ((WL_TabsPage)mw.TabsPages[deviceIndex]).profileButtonFirstClick = true;
                }
            }
            else if (id == "# dfp_en")
            {
                // The property takes the new value only when the device answers, so the
                // choice just sent decides.
                dP.TryGetValueIdentifier(selectedOption, out string dfpEn);
                SetDependentRows(dfpEn, null);
            }
            else if (NameKeyOf(dP) == "t_wl_rs485_protocol_name")
            {
                SetDependentRows(null, selectedOption);
            }
        }

        #endregion

        #region Page buttons

        private void OpenStaffGauge()
        {
            DeviceProperty staffGauge = FindProperty("# staff_gauge");
            if (staffGauge != null)
            {
                App_StaffGaugeWindow staffWindow = new App_StaffGaugeWindow(staffGauge, SettingsPage);
                staffWindow.Show();
            }
        }

        #endregion

        #region Helpers

        protected override int GetDeviceIndex()
        {
            return FindDeviceIndex(page => page is WL_TabsPage tabsPage && tabsPage.NewSettingsPage == SettingsPage);
        }

        private static string NameKeyOf(DeviceProperty dP)
        {
            return App_LocalizationProvider.GetLocalizationKeyFromEnglish(dP.GetName());
        }

        /// <summary>
        /// Rows and tabs that depend on another setting: the flow profiler tab and its main
        /// output row ("# dfp_use_as_main") are shown only while "# dfp_en" is "1", and the row
        /// named by t_wl_glzima_name only while that RS-485 protocol is chosen. A value just sent
        /// (dfpEn, protocolDescription) is used instead of the property's.
        /// </summary>
        public void SetDependentRows(string dfpEn = null, string protocolDescription = null)
        {
            bool dfpEnabled = false;
            bool glzima = false;
            bool dfpKnown = false;
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetIdentification() == "# dfp_en")
                {
                    dfpKnown = true;
                    dfpEnabled = (dfpEn ?? dP.GetValueString()) == "1";
                }
                else if (NameKeyOf(dP) == "t_wl_rs485_protocol_name")
                {
                    string description = protocolDescription;
                    if (description == null)
                        dP.TryGetValueDescription(dP.GetValueString(), out description);
                    glzima = App_LocalizationProvider.GetLocalizationKeyFromEnglish(description ?? "") == "t_ENUM_glzima";
                }
            }

            foreach (App_Setting_ViewModel row in AllRows())
            {
                DeviceProperty dP = FindProperty(row.Id);
                if (dP == null)
                    continue;
                string key = NameKeyOf(dP);
                if (row.Id == "# dfp_use_as_main")
                    row.ControlVisibility = dfpEnabled ? Visibility.Visible : Visibility.Collapsed;
                else if (key == "t_wl_glzima_name")
                    row.ControlVisibility = glzima ? Visibility.Visible : Visibility.Collapsed;
            }

            int deviceIndex = GetDeviceIndex();
            if (dfpKnown && deviceIndex != -1)
            {
                ((WL_TabsPage)mw.TabsPages[deviceIndex]).button_dfp.Visibility = dfpEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion
    }
}
