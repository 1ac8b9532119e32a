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
    /// View model of WL_NewSettingsPage (RSS-2-300 WL level and flow radar). Init builds one row per interface,
    /// processing and measurement setting through App_Setting_ViewModelFactory; the rows call back
    /// MouseDown and the Set*Value methods, which check the new value and hand it to the page's
    /// SendNewParameter. The Get* methods give the factory the texts, units and widths of a row.
    /// </summary>
    public class WL_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        private const double TextboxWidth = 245;
        private const double TextboxWithUnitWidth = 195;

        public WL_NewSettingsPage SettingsPage { get; private set; }
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        /// <summary>
        /// Short velocity unit of the device ("mm/s", "m/s", ...), taken from "# units".
        /// </summary>
        public string VelocityUnit { get; set; } = "";
        /// <summary>
        /// Short level unit of the device ("mm", "cm", "m", "in", "ft"), taken from "# lvl_units".
        /// </summary>
        public string LevelUnit { get; set; } = "";
        public string TotalizerUnit { get; set; } = "";
        public string AreaUnit { get; set; } = "";
        /// <summary>
        /// True over RS-485 Modbus, where some settings are sent in other units than shown.
        /// </summary>
        public bool IsModbus { get; set; }

        public ObservableCollection<App_Setting_ViewModel> InterfacesSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> ProcessingSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> MeasurementSettings { get; private set; }

        private bool _interfacesExpanded;
        private bool _processingExpanded;
        private bool _measurementExpanded;
        public Visibility InterfacesVisibility => _interfacesExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility ProcessingVisibility => _processingExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility MeasurementVisibility => _measurementExpanded ? Visibility.Visible : Visibility.Collapsed;
        public string InterfacesHeader => GroupHeader("t_interfaces_btn", _interfacesExpanded);
        public string ProcessingHeader => GroupHeader("t_processing_btn", _processingExpanded);
        public string MeasurementHeader => GroupHeader("t_measurement_btn", _measurementExpanded);
        public string StaffGaugeHeader => App_LocalizationProvider.GetLocalizedString("t_enter_staff_gauge_btn");
        public string UpdateHeader => App_LocalizationProvider.GetLocalizedString("t_update_firmware_btn");
        public string ExportParamsHeader => App_LocalizationProvider.GetLocalizedString("t_export_params_btn");
        public string ResetHeader => App_LocalizationProvider.GetLocalizedString("t_factory_reset_btn");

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

        public ICommand ToggleInterfacesCommand { get; }
        public ICommand ToggleProcessingCommand { get; }
        public ICommand ToggleMeasurementCommand { get; }
        public ICommand StaffGaugeCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }
        public ICommand ResetCommand { get; }

        public WL_NewSettingsPage_ViewModel()
        {
            ToggleInterfacesCommand = new RelayCommand(_ => ToggleGroup(InterfacesSettings, ref _interfacesExpanded));
            ToggleProcessingCommand = new RelayCommand(_ => ToggleGroup(ProcessingSettings, ref _processingExpanded));
            ToggleMeasurementCommand = new RelayCommand(_ => ToggleGroup(MeasurementSettings, ref _measurementExpanded));
            StaffGaugeCommand = new RelayCommand(_ => OpenStaffGauge());
            UpdateCommand = new RelayCommand(_ => App_SettingsPage.UpdateDevice(DeviceTypeEnum.WL, SettingsPage.SerialInterface));
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
            ResetCommand = new RelayCommand(_ => App_SettingsPage.ResetDevice(DeviceTypeEnum.WL, SettingsPage.SerialInterface));
        }

        #region Init, Refresh, localization

        public void Init(WL_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;
            IsModbus = settingsPage.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;

            // The units are known before the rows are built, so the rows show them; the data,
            // profile and flow profiler pages read them from the main window's lists.
            foreach (DeviceProperty dP in Properties)
            {
                dP.TryGetValueDescription(dP.GetValueString(), out string description);
                SetUnits(dP.GetIdentification(), description, mw.DeviceCnt - 1);
            }

            InterfacesSettings = new ObservableCollection<App_Setting_ViewModel>();
            ProcessingSettings = new ObservableCollection<App_Setting_ViewModel>();
            MeasurementSettings = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null)
                    continue;

                // The staff gauge has no row; it is set in App_StaffGaugeWindow.
                if (dP.GetIdentification() == "# staff_gauge")
                    continue;

                App_Setting_ViewModel row = App_Setting_ViewModelFactory.Create(dP, this);
                if (row != null)
                    group.Add(row);
            }
            SetDependentRows();

            OnPropertyChanged(nameof(InterfacesSettings));
            OnPropertyChanged(nameof(ProcessingSettings));
            OnPropertyChanged(nameof(MeasurementSettings));
            RefreshLocalization();
        }

        /// <summary>
        /// Reads every row back from its device property and hides its Set button.
        /// </summary>
        public void Refresh()
        {
            if (InterfacesSettings == null)
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                }
                SetDependentRows();
            });
        }

        public void RefreshLocalization()
        {
            if (InterfacesSettings != null)
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    row.Name = App_LocalizationProvider.GetLocalizedString(row.NameKey);
                    row.Description = App_LocalizationProvider.GetLocalizedString(row.DescKey);
                }
            }
            if (_activeRow != null)
                ShowHelp(_activeRow);

            OnPropertyChanged(nameof(InterfacesHeader));
            OnPropertyChanged(nameof(ProcessingHeader));
            OnPropertyChanged(nameof(MeasurementHeader));
            OnPropertyChanged(nameof(StaffGaugeHeader));
            OnPropertyChanged(nameof(UpdateHeader));
            OnPropertyChanged(nameof(ExportParamsHeader));
            OnPropertyChanged(nameof(ResetHeader));
            OnPropertyChanged(nameof(NAText));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Slider position of an integer setting: the SNR threshold is kept in 1/256 dB by the
        /// device and shown in dB; over Modbus the IIR constant is kept in thousandths and shown
        /// as a fraction. Other settings are shown as they are.
        /// </summary>
        public double GetIntValue(string id, int value)
        {
            if (id == "# thld_snr")
                return value / 256;
            if (IsModbus && id.Contains("IR_constant"))
                return value / 1000.0;
            return value;
        }

        /// <summary>
        /// Device value of a slider position; the reverse of GetIntValue.
        /// </summary>
        public int GetDeviceIntValue(string id, double value)
        {
            if (id == "# thld_snr")
                return Convert.ToInt32(value) * 256;
            if (IsModbus && id.Contains("IR_constant"))
                return Convert.ToInt32(Math.Round(value, 1) * 1000);
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Text under the slider: the filter length with its time, a tenth of the frame count
        /// ("25 (2.5 s)").
        /// </summary>
        public string GetIntValueText(string id, int value)
        {
            if (id.Contains("filter_len"))
                return value.ToString() + " (" + (value / 10.0).ToString("0.0") + " s)";
            return value.ToString();
        }

        /// <summary>
        /// Unit label of a text row, e.g. "[m/s]" for a setting given in the velocity unit; empty
        /// when the setting shows no unit.
        /// </summary>
        public string GetUnit(string id)
        {
            DeviceProperty dP = FindProperty(id);
            if (dP == null)
                return "";

            switch (dP.GetUnitDisplayed())
            {
                case UnitDisplayed.VelocityUnitDisplayed:
                    return "[" + VelocityUnit + "]";
                case UnitDisplayed.LevelUnitDisplayed:
                    return "[" + LevelUnit + "]";
                case UnitDisplayed.TotalizerUnitDisplayed:
                    return "[" + App_MainWindow.Superscript(TotalizerUnit) + "]";
                case UnitDisplayed.AreaUnitDisplayed:
                    return "[" + App_MainWindow.Superscript(AreaUnit) + "]";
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
        /// Text of a text row for a value received from the device. Over Modbus the velocity
        /// limits come in mm/s and are shown in the velocity unit of the device. Settings in the
        /// level unit get the decimals of that unit (m: 3, ft: 2, cm and in: 1, mm: none).
        /// </summary>
        public string GetValueText(string id, string value)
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
            if (IsModbus && (id == "# min_velocity" || id == "# max_velocity") && VelocityUnit != "" && VelocityUnit != "mm/s"
                && App_RegexFloatMatch.IsFloat(value, out double velocity))
            {
                double ratio = mw.GetUnitRatio("mm/s", VelocityUnit, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                return (ratio * velocity).ToString();
            }
            return value;
        }

        /// <summary>
        /// Text sent for a text row: over Modbus the velocity limits go back to mm/s.
        /// </summary>
        private string GetDeviceText(string id, string text)
        {
            if (IsModbus && (id == "# min_velocity" || id == "# max_velocity") && VelocityUnit != "" && VelocityUnit != "mm/s"
                && App_RegexFloatMatch.IsFloat(text, out double velocity))
            {
                double ratio = mw.GetUnitRatio(VelocityUnit, "mm/s", App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
                return (ratio * velocity).ToString();
            }
            return text;
        }

        /// <summary>
        /// Takes the unit description of "# units" ("Metres per second", ...) as the velocity unit
        /// and returns the short unit.
        /// </summary>
        public string SetVelocityUnit(string unitDescription)
        {
            VelocityUnit = App_DataPage.GetWUnit(unitDescription);
            return VelocityUnit;
        }

        /// <summary>
        /// Takes the description of a unit setting as the unit of its kind and stores it in the
        /// main window's list for the device at deviceIndex. The direction filter is stored the
        /// same way.
        /// </summary>
        private void SetUnits(string id, string description, int deviceIndex)
        {
            switch (id)
            {
                case "# units":
                    SetVelocityUnit(description);
                    StoreUnit(mw.Wunits, deviceIndex, VelocityUnit);
                    break;
                case "# lvl_units":
                    LevelUnit = App_DataPage.GetLXUnit(description);
                    StoreUnit(mw.LXunits, deviceIndex, LevelUnit);
                    break;
                case "# discharge_units":
                    StoreUnit(mw.WLDischargeUnits, deviceIndex, App_DataPage.GetDischargeUnit(description));
                    break;
                case "# totalizer_units":
                    TotalizerUnit = App_DataPage.GetTotalizerUnit(description);
                    StoreUnit(mw.WLTotalizerUnits, deviceIndex, TotalizerUnit);
                    break;
                case "# area_units":
                    AreaUnit = App_DataPage.GetAreaUnit(description);
                    StoreUnit(mw.WLAreaUnits, deviceIndex, AreaUnit);
                    break;
                case "# direction":
                    StoreUnit(mw.DirectionFilters, deviceIndex, GetDirectionFilter(description));
                    break;
            }
        }

        /// <summary>
        /// "No", "In" or "Out" for the direction filter choice, as the echo curve reads it.
        /// </summary>
        public static string GetDirectionFilter(string direction)
        {
            string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(direction);
            if (key == "t_ENUM_bothdir")
                return "No";
            if (key == "t_ENUM_indir")
                return "In";
            return "Out";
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
                string id = dP.GetIdentification();
                int deviceIndex = GetDeviceIndex();
                SetUnits(id, selectedOption, deviceIndex);
                if (id == "# units" || id.EndsWith("_units"))
                {
                    RefreshUnits();
                    // The profile is read again on the next profile click, so its levels come in
                    // the new unit.
                    if (id == "# lvl_units" && deviceIndex != -1)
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
                else if (id == "# baud_rate" && int.TryParse(selectedOption, out int baudrate))
                {
                    // The local port follows the new rate, keeping parity and stop bits.
                    App_SerialInterface serialInterface = SettingsPage.SerialInterface;
                    if (IsModbus)
                        System.Threading.Thread.Sleep(1000);
                    serialInterface.ChangeBaudrate(baudrate, serialInterface.COMPort, IsModbus, serialInterface.SerialPort.Parity, serialInterface.SerialPort.StopBits, "RSS-2-300 WL");
                }
            }
        }

        public void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string id = dP.GetIdentification();
            string param = dP.GetValueType() == typeof(int) ? GetDeviceIntValue(id, value).ToString() : Math.Round(value, 1).ToString("0.0");
            if (SettingsPage.SendNewParameter(param, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
                // Over Modbus a new device address must also become the address the interface
                // polls.
                if (IsModbus && (id == "# can_id" || id == "# modbus_id"))
                {
                    System.Threading.Thread.Sleep(1000);
                    SettingsPage.SerialInterface.ChangeModbusId(SettingsPage.SerialInterface.COMPort, Convert.ToInt32(value), "RSS-2-300 WL");
                }
            }
        }

        /// <summary>
        /// An empty text or a decimal in an integer setting is refused and the row gets the device
        /// value back; a number outside the setting's limits is refused and stays for correction.
        /// </summary>
        public void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_no_input_value"));
                ResetRow(vm, dP);
                return;
            }
            if (dP.GetValueType() == typeof(int) && (text.Contains(".") || text.Contains(",")))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_input_value_must_be_int"));
                ResetRow(vm, dP);
                return;
            }
            text = GetDeviceText(dP.GetIdentification(), text);
            if (!CheckBoundary(dP, text))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_out_of_bounds"));
                return;
            }
            if (SettingsPage.SendNewParameter(text, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Checks before leaving the page

        /// <summary>
        /// True when no row holds an unsent edit, or the user discards them; false when the user
        /// keeps an edit, so the caller stays on the settings page.
        /// </summary>
        public bool CheckAllSettings()
        {
            return CheckPendingRows(null);
        }

        private bool CheckPendingRows(App_Setting_ViewModel except)
        {
            if (InterfacesSettings == null)
                return true;

            foreach (App_Setting_ViewModel row in AllRows())
            {
                if (row == except)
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
            OnPropertyChanged(nameof(InterfacesVisibility));
            OnPropertyChanged(nameof(ProcessingVisibility));
            OnPropertyChanged(nameof(MeasurementVisibility));
            OnPropertyChanged(nameof(InterfacesHeader));
            OnPropertyChanged(nameof(ProcessingHeader));
            OnPropertyChanged(nameof(MeasurementHeader));
            return true;
        }

        private bool CheckGroup(ObservableCollection<App_Setting_ViewModel> group)
        {
            foreach (App_Setting_ViewModel row in group)
            {
                if (row.ButtonVisibility == Visibility.Visible)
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

        private void OpenStaffGauge()
        {
            DeviceProperty staffGauge = FindProperty("# staff_gauge");
            if (staffGauge != null)
            {
                App_StaffGaugeWindow staffWindow = new App_StaffGaugeWindow(staffGauge, SettingsPage);
                staffWindow.Show();
            }
        }

        /// <summary>
        /// Writes the device name, firmware and every setting of the three groups to a text file
        /// chosen by the user.
        /// </summary>
        private void ExportParameters()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt",
                FileName = "RSS-2-300 WL_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            {
                writer.WriteLine("RSS-2-300 WL");
                writer.WriteLine("FW: " + SettingsPage.SerialInterface.FWVersion);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_interfaces_btn"), InterfacesSettings);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_processing_btn"), ProcessingSettings);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_measurement_btn"), MeasurementSettings);
            }
            ShowMessage(App_LocalizationProvider.GetLocalizedString("t_exported_successfully"));
        }

        private void WriteGroup(StreamWriter writer, string title, ObservableCollection<App_Setting_ViewModel> group)
        {
            writer.WriteLine("\n" + title + "\n");
            foreach (App_Setting_ViewModel row in group)
            {
                DeviceProperty dP = FindProperty(row.Id);
                string value = "";
                if (row is App_SettingWithCombobox_ViewModel combobox)
                    value = combobox.SelectedOption;
                else if (row is App_SettingWithScollbar_ViewModel scrollbar)
                    value = scrollbar.ValueText;
                else if (row is App_SettingWithTextbox_ViewModel textbox)
                    value = textbox.Text;
                else if (dP != null)
                    value = dP.GetValueString();
                string unit = row.Unit != null && row.Unit != "" ? " " + row.Unit : "";
                writer.WriteLine("\t" + row.Name + ": " + value + unit);
            }
        }

        #endregion

        #region Helpers

        private App_MainWindow mw => (App_MainWindow)Application.Current.MainWindow;

        private string GroupHeader(string key, bool expanded)
        {
            return (expanded ? " ⮜  " : " ⮞  ") + App_LocalizationProvider.GetLocalizedString(key);
        }

        private ObservableCollection<App_Setting_ViewModel> GetGroup(SettingOrDataType type)
        {
            switch (type)
            {
                case SettingOrDataType.InterfacesSetting:
                    return InterfacesSettings;
                case SettingOrDataType.ProcessingSetting:
                    return ProcessingSettings;
                case SettingOrDataType.MeasurementSetting:
                    return MeasurementSettings;
                default:
                    return null;
            }
        }

        private IEnumerable<App_Setting_ViewModel> AllRows()
        {
            foreach (App_Setting_ViewModel row in InterfacesSettings) yield return row;
            foreach (App_Setting_ViewModel row in ProcessingSettings) yield return row;
            foreach (App_Setting_ViewModel row in MeasurementSettings) yield return row;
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
        /// Puts the device value back into a row and hides its Set button.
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
                    scrollbar.Value = GetIntValue(id, intValue);
                    scrollbar.ValueText = GetIntValueText(id, Convert.ToInt32(scrollbar.Value));
                }
                else if (dP.GetValueType() == typeof(double) && dP.GetValue(out double doubleValue))
                {
                    scrollbar.Value = doubleValue;
                }
            }
            else if (row is App_SettingWithTextbox_ViewModel textbox)
            {
                textbox.Text = GetValueText(id, dP.GetValueString());
                textbox.Unit = GetUnit(id);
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

        /// <summary>
        /// Unit labels and values of the text rows follow a unit change.
        /// </summary>
        private void RefreshUnits()
        {
            foreach (App_Setting_ViewModel row in AllRows())
            {
                if (row is App_SettingWithTextbox_ViewModel)
                    row.Unit = GetUnit(row.Id);
            }
        }

        /// <summary>
        /// Index of this device in the main window's per-device lists: the tab whose settings page
        /// is this one, or -1.
        /// </summary>
        private int GetDeviceIndex()
        {
            for (int i = 0; i < mw.TabsPages.Count; i++)
            {
                if (mw.TabsPages[i] is WL_TabsPage tabsPage && tabsPage.NewSettingsPage == SettingsPage)
                    return i;
            }
            return -1;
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

        private static void StoreUnit(List<string> list, int deviceIndex, string value)
        {
            if (deviceIndex >= 0 && deviceIndex < list.Count)
                list[deviceIndex] = value;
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
