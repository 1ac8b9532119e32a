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
    /// View model of SmartObserver_NewSettingsPage. Init builds one row per GPRS, battery and I/O
    /// setting through App_Setting_ViewModelFactory; the rows call back MouseDown and the Set*Value
    /// methods, which check the new value and hand it to the page's SendNewParameter.
    /// </summary>
    public class SmartObserver_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        private const double TextboxWidth = 245;
        private const double TextboxWithUnitWidth = 195;

        /// <summary>
        /// Integer settings kept in thousandths on the logger (mA, mV), shown with three decimals.
        /// </summary>
        private static readonly string[] ThousandthsIds = { "charge_current", "max_charge_voltage", "mppt_voltage" };

        public SmartObserver_NewSettingsPage SettingsPage { get; private set; }
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        public ObservableCollection<App_Setting_ViewModel> GPRSSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> BatterySettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> IOSettings { get; private set; }

        private bool _gprsExpanded;
        private bool _batteryExpanded;
        private bool _ioExpanded;
        public Visibility GPRSVisibility => _gprsExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility BatteryVisibility => _batteryExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility IOVisibility => _ioExpanded ? Visibility.Visible : Visibility.Collapsed;
        public string GPRSHeader => GroupHeader("t_gprs_settings_btn", _gprsExpanded);
        public string BatteryHeader => GroupHeader("t_battery_settings_btn", _batteryExpanded);
        public string IOHeader => GroupHeader("t_io_settings_btn", _ioExpanded);
        public string UpdateHeader => App_LocalizationProvider.GetLocalizedString("t_update_firmware_btn");
        public string ExportParamsHeader => App_LocalizationProvider.GetLocalizedString("t_export_params_btn");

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

        public ICommand ToggleGPRSCommand { get; }
        public ICommand ToggleBatteryCommand { get; }
        public ICommand ToggleIOCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }

        public SmartObserver_NewSettingsPage_ViewModel()
        {
            ToggleGPRSCommand = new RelayCommand(_ => ToggleGroup(GPRSSettings, ref _gprsExpanded));
            ToggleBatteryCommand = new RelayCommand(_ => ToggleGroup(BatterySettings, ref _batteryExpanded));
            ToggleIOCommand = new RelayCommand(_ => ToggleGroup(IOSettings, ref _ioExpanded));
            UpdateCommand = new RelayCommand(_ => App_SettingsPage.UpdateDevice(DeviceTypeEnum.SO, SettingsPage.SerialInterface));
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
        }

        #region Init, Refresh, localization

        public void Init(SmartObserver_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            GPRSSettings = new ObservableCollection<App_Setting_ViewModel>();
            BatterySettings = new ObservableCollection<App_Setting_ViewModel>();
            IOSettings = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null)
                    continue;

                App_Setting_ViewModel row = App_Setting_ViewModelFactory.Create(dP, this);
                if (row != null)
                    group.Add(row);
            }

            OnPropertyChanged(nameof(GPRSSettings));
            OnPropertyChanged(nameof(BatterySettings));
            OnPropertyChanged(nameof(IOSettings));
            RefreshLocalization();
        }

        /// <summary>
        /// Reads every row back from its device property and hides its Set button.
        /// </summary>
        public void Refresh()
        {
            if (GPRSSettings == null)
                return;

            Application.Current.Dispatcher.Invoke(() =>
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    DeviceProperty dP = FindProperty(row.Id);
                    if (dP != null)
                        ResetRow(row, dP);
                }
            });
        }

        public void RefreshLocalization()
        {
            if (GPRSSettings != null)
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    row.Name = App_LocalizationProvider.GetLocalizedString(row.NameKey);
                    row.Description = App_LocalizationProvider.GetLocalizedString(row.DescKey);
                }
            }
            if (_activeRow != null)
                ShowHelp(_activeRow);

            OnPropertyChanged(nameof(GPRSHeader));
            OnPropertyChanged(nameof(BatteryHeader));
            OnPropertyChanged(nameof(IOHeader));
            OnPropertyChanged(nameof(UpdateHeader));
            OnPropertyChanged(nameof(ExportParamsHeader));
            OnPropertyChanged(nameof(NAText));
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
        /// An empty text is refused and the row gets the logger value back; a thousandths setting
        /// must be a number; a number outside the limits stays for correction.
        /// </summary>
        public void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_no_input_value"));
                ResetRow(vm, dP);
                return;
            }
            string param = GetValueToSend(dP.GetIdentification(), text);
            if (param == null)
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                return;
            }
            if (!CheckBoundary(dP, param))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_out_of_bounds"));
                return;
            }
            if (SettingsPage.SendNewParameter(param, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Checks before leaving the page

        public bool CheckAllSettings()
        {
            return CheckPendingRows(null);
        }

        private bool CheckPendingRows(App_Setting_ViewModel except)
        {
            if (GPRSSettings == null)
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
            OnPropertyChanged(nameof(GPRSVisibility));
            OnPropertyChanged(nameof(BatteryVisibility));
            OnPropertyChanged(nameof(IOVisibility));
            OnPropertyChanged(nameof(GPRSHeader));
            OnPropertyChanged(nameof(BatteryHeader));
            OnPropertyChanged(nameof(IOHeader));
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

        /// <summary>
        /// Writes the firmware and every setting of the three groups to a text file chosen by the
        /// user.
        /// </summary>
        private void ExportParameters()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Text file (*.txt)|*.txt",
                FileName = "SmartObserver_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            try
            {
                using (StreamWriter writer = new StreamWriter(dialog.FileName))
                {
                    writer.WriteLine("SmartObserver");
                    writer.WriteLine("FW: " + SettingsPage.SerialInterface.FWVersion);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_gprs_settings_btn"), GPRSSettings);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_battery_settings_btn"), BatterySettings);
                    WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_io_settings_btn"), IOSettings);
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
                case SettingOrDataType.GPRSSetting:
                    return GPRSSettings;
                case SettingOrDataType.BatterySetting:
                    return BatterySettings;
                case SettingOrDataType.IOSetting:
                    return IOSettings;
                default:
                    return null;
            }
        }

        private IEnumerable<App_Setting_ViewModel> AllRows()
        {
            foreach (App_Setting_ViewModel row in GPRSSettings) yield return row;
            foreach (App_Setting_ViewModel row in BatterySettings) yield return row;
            foreach (App_Setting_ViewModel row in IOSettings) yield return row;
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
                textbox.Text = GetValue(id, dP.GetValueString());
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
