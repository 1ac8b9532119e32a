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
    /// View model of LX_NewSettingsPage. Init builds one row per interface, processing and
    /// measurement setting through App_Setting_ViewModelFactory; the rows call back MouseDown and
    /// the Set*Value methods, which check the new value and hand it to the page's
    /// SendNewParameter. The Get* methods give the factory the texts, units and widths of a row.
    /// </summary>
    public class LX_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        private const double TextboxWidth = 245;
        private const double TextboxWithUnitWidth = 195;

        public LX_NewSettingsPage SettingsPage { get; private set; }
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        /// <summary>
        /// Short level unit of the device ("mm", "cm", "m", "in", "ft"), taken from "# unit_type".
        /// </summary>
        public string LevelUnit { get; set; } = "";
        public bool IsSnow { get; set; }
        public bool Hz10 { get; set; }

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
        public string RecalibrateHeader => App_LocalizationProvider.GetLocalizedString("t_recalibrate_radar_btn");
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
        /// <summary>
        /// Background of an unselected row, the same colour as the page.
        /// </summary>
        public SolidColorBrush BackgroundBrush => _backgroundBrush ?? (_backgroundBrush = new SolidColorBrush(Color.FromArgb(255, 19, 37, 67)));
        public SolidColorBrush HighlightBrush => _highlightBrush ?? (_highlightBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)));

        public ICommand ToggleInterfacesCommand { get; }
        public ICommand ToggleProcessingCommand { get; }
        public ICommand ToggleMeasurementCommand { get; }
        public ICommand StaffGaugeCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }
        public ICommand RecalibrateCommand { get; }
        public ICommand ResetCommand { get; }

        public LX_NewSettingsPage_ViewModel()
        {
            ToggleInterfacesCommand = new RelayCommand(_ => ToggleGroup(InterfacesSettings, ref _interfacesExpanded));
            ToggleProcessingCommand = new RelayCommand(_ => ToggleGroup(ProcessingSettings, ref _processingExpanded));
            ToggleMeasurementCommand = new RelayCommand(_ => ToggleGroup(MeasurementSettings, ref _measurementExpanded));
            StaffGaugeCommand = new RelayCommand(_ => OpenStaffGauge());
            UpdateCommand = new RelayCommand(_ => App_SettingsPage.UpdateDevice(DeviceTypeEnum.LX, SettingsPage.SerialInterface));
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
            RecalibrateCommand = new RelayCommand(_ => Recalibrate());
            ResetCommand = new RelayCommand(_ => App_SettingsPage.ResetDevice(DeviceTypeEnum.LX, SettingsPage.SerialInterface));
        }

        #region Init, Refresh, localization

        /// <summary>
        /// Builds the rows of the three groups from the device properties. The staff gauge has no
        /// row; it is set in App_StaffGaugeWindow.
        /// </summary>
        public void Init(LX_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;
            IsSnow = settingsPage.IsSnow;
            Hz10 = settingsPage.SerialInterface.Hz10;

            // The level unit is known before the rows are built, so the text rows show it.
            foreach (DeviceProperty dP in Properties)
            {
                if (dP.GetIdentification() == "# unit_type")
                {
                    dP.TryGetValueDescription(dP.GetValueString(), out string unitDescription);
                    SetLevelUnit(unitDescription);
                    StoreLevelUnit(mw.DeviceCnt - 1);
                }
            }

            InterfacesSettings = new ObservableCollection<App_Setting_ViewModel>();
            ProcessingSettings = new ObservableCollection<App_Setting_ViewModel>();
            MeasurementSettings = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null || dP.GetIdentification() == "# staff_gauge")
                    continue;

                App_Setting_ViewModel row = App_Setting_ViewModelFactory.Create(dP, this);
                if (row == null)
                    continue;

                // Outside 10 Hz the second and fourth NMEA choices do not apply.
                if (row is App_SettingWithCombobox_ViewModel combobox && dP.GetIdentification() == "# nmea_protocol_flags" && !Hz10 && combobox.Options.Count > 3)
                {
                    string option2 = combobox.Options[1];
                    string option4 = combobox.Options[3];
                    combobox.Options.Remove(option2);
                    combobox.Options.Remove(option4);
                }
                group.Add(row);
                dP.NewPropertyData += DeviceProperty_NewPropertyData;
            }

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
            });
        }

        /// <summary>
        /// A value read from the device (also one it changed itself, e.g. the zones after a unit
        /// change) is shown in its row, unless the row holds an edit not yet sent.
        /// </summary>
        private void DeviceProperty_NewPropertyData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty dP = sender as DeviceProperty;
            if (dP == null || Application.Current == null)
                return;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    if (row.Id == dP.GetIdentification() && row.ButtonVisibility != Visibility.Visible)
                        ResetRow(row, dP);
                }
            }));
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
            OnPropertyChanged(nameof(RecalibrateHeader));
            OnPropertyChanged(nameof(ResetHeader));
            OnPropertyChanged(nameof(NAText));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Slider position of an integer setting. LX integer settings are shown as they are.
        /// </summary>
        public double GetIntValue(string id, int value)
        {
            return value;
        }

        /// <summary>
        /// Text under the slider for the current value: the SDI-12 ID as its address character
        /// and the filter length with its time, which is a tenth of the frame count at 10 Hz or
        /// on the snow sensor ("25 (2.5 s)") and the frame count in seconds otherwise.
        /// </summary>
        public string GetIntValueText(string id, int value)
        {
            if (id == "# sdi12_id")
            {
                return App_SettingsPage.sdi12_charAddress((char)value).ToString();
            }
            else if (id == "# averaging_frame_number")
            {
                if (Hz10 || IsSnow)
                    return value.ToString() + " (" + (value / 10.0).ToString("0.0") + " s)";
                else
                    return value.ToString() + " (" + value.ToString() + " s)";
            }
            return value.ToString();
        }

        /// <summary>
        /// Texts at the ends of a slider: SDI-12 addresses as characters, other limits as numbers.
        /// </summary>
        public string GetMinMaxText(string id, int value)
        {
            if (id == "# sdi12_id")
            {
                return App_SettingsPage.sdi12_charAddress((char)value).ToString();
            }
            return value.ToString();
        }

        /// <summary>
        /// Unit label of a text row, e.g. "[m]" for a setting given in the level unit; empty when
        /// the setting shows no unit.
        /// </summary>
        public string GetUnit(string id)
        {
            DeviceProperty dP = FindProperty(id);
            if (dP == null)
                return "";

            switch (dP.GetUnitDisplayed())
            {
                case UnitDisplayed.LevelUnitDisplayed:
                    return "[" + LevelUnit + "]";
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

        /// <summary>
        /// Text boxes with a unit label are narrower, so the row keeps its width.
        /// </summary>
        public double GetWidth(string id)
        {
            return GetUnit(id) != "" ? TextboxWithUnitWidth : TextboxWidth;
        }

        /// <summary>
        /// Takes the unit description of "# unit_type" ("Metres", ...) as the level unit and
        /// returns the short unit.
        /// </summary>
        public string SetLevelUnit(string unitDescription)
        {
            LevelUnit = App_DataPage.GetLXUnit(unitDescription);
            return LevelUnit;
        }

        /// <summary>
        /// Only merged boundaries are checked (the property gives no limits for the others), both
        /// limits inclusive. Text that is not a number passes here and is refused when it is sent.
        /// </summary>
        public bool CheckBoundary(DeviceProperty dP, string param)
        {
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

        /// <summary>
        /// Selecting a row first settles unsent edits in the other rows, then highlights it and
        /// shows its help.
        /// </summary>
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

            string id = dP.GetIdentification();
            // At 10 Hz the slow baud rates may lose data; the user is warned but may go on.
            if (Hz10 && !IsSnow && (id == "# baud_rate" || id == "# rs485_baud_rate") && (selectedOption == "9600" || selectedOption == "38400"))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_baud_rate_warning"));
            }

            if (SettingsPage.SendNewParameter(selectedOption, dP))
            {
                vm.ButtonVisibility = Visibility.Collapsed;
                if (id == "# unit_type")
                {
                    SetLevelUnit(selectedOption);
                    StoreLevelUnit(GetDeviceIndex());
                    RefreshUnits();
                }
                else if (id == "# nmea_protocol_flags")
                {
                    SetWaveParamsTabVisibility(dP, selectedOption);
                }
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

        /// <summary>
        /// A group closes only when none of its rows holds an edit the user keeps.
        /// </summary>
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
                App_StaffGaugeWindow staffWindow = new App_StaffGaugeWindow(staffGauge, SettingsPage, IsSnow);
                staffWindow.Show();
            }
        }

        /// <summary>
        /// Clears the stored calibration: a text command over RS-232, value 1 in register 55 over
        /// Modbus. The device gives no answer, so the message comes after a fixed wait.
        /// </summary>
        private void Recalibrate()
        {
            App_SerialInterface serialInterface = SettingsPage.SerialInterface;
            if (serialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                serialInterface.SerialPort.DiscardInBuffer();
                serialInterface.SerialPort.Write("#clear_calibration\r\n");
            }
            else
            {
                serialInterface.ModbusWriteFunction(Convert.ToByte(serialInterface.ModbusID), 55, 1);
            }
            System.Threading.Thread.Sleep(3000);
            ShowMessage(App_LocalizationProvider.GetLocalizedString("t_recalibration_finished"));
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
                FileName = (IsSnow ? "LX-80S" : "LX-80") + "_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            {
                writer.WriteLine(IsSnow ? "LX-80S" : "LX-80");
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
                    scrollbar.ValueText = GetIntValueText(id, intValue);
                }
                else if (dP.GetValueType() == typeof(double) && dP.GetValue(out double doubleValue))
                {
                    scrollbar.Value = doubleValue;
                }
            }
            else if (row is App_SettingWithTextbox_ViewModel textbox)
            {
                textbox.Text = dP.GetValueString();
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
            // Without 10 Hz the NMEA flags have fewer choices, described by their own text.
            if (vm.Id == "# nmea_protocol_flags" && !Hz10)
            {
                SelectedPropertyDescription = App_LocalizationProvider.GetLocalizedString("t_lx_rs232_settings_desc2");
            }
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
        /// Unit labels of the text rows follow a unit change; the values themselves come anew
        /// from the device in the new unit.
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
                if (mw.TabsPages[i] is LX_TabsPage tabsPage && tabsPage.NewSettingsPage == SettingsPage)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The data page and the staff gauge window read the level unit from mw.LXunits.
        /// </summary>
        private void StoreLevelUnit(int deviceIndex)
        {
            if (deviceIndex >= 0 && deviceIndex < mw.LXunits.Count)
                mw.LXunits[deviceIndex] = LevelUnit;
        }

        /// <summary>
        /// The wave parameters tab is shown only for 10 Hz level sensors whose NMEA output keeps
        /// the wave data (flags 0 and 2), as LX_TabsPage decides at start.
        /// </summary>
        private void SetWaveParamsTabVisibility(DeviceProperty dP, string selectedOption)
        {
            int deviceIndex = GetDeviceIndex();
            if (deviceIndex == -1 || !dP.TryGetValueIdentifier(selectedOption, out string flags))
                return;
            LX_TabsPage tabsPage = (LX_TabsPage)mw.TabsPages[deviceIndex];
            tabsPage.button_waveParams.Visibility = (!IsSnow && Hz10 && (flags == "0" || flags == "2")) ? Visibility.Visible : Visibility.Hidden;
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
