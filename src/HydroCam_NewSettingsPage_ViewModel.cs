using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of HydroCam_NewSettingsPage. Init builds one row per camera parameter, camera
    /// Modbus setting and network setting through App_Setting_ViewModelFactory; the rows call back
    /// MouseDown and the Set*Value methods, which check the new value and hand it to the page's
    /// SendNewParameter. Values split over several properties (resolution, autofocus point,
    /// autoexposure region, white balance offset) get one row, shown and set as "a,b,...".
    /// </summary>
    public class HydroCam_NewSettingsPage_ViewModel : INotifyPropertyChanged
    {
        private const double TextboxWidth = 245;
        private const double TextboxWithUnitWidth = 195;

        /// <summary>
        /// Properties that the camera splits into parts; the first one of each group carries the
        /// row.
        /// </summary>
        private static readonly string[][] SplitGroups =
        {
            new[] { "#resolution_x", "#resolution_y" },
            new[] { "#autofocus_point_x", "#autofocus_point_y" },
            new[] { "#autoexposure_region_x", "#autoexposure_region_y", "#autoexposure_region_w", "#autoexposure_region_h" },
            new[] { "#wb_offset_r", "#wb_offset_g", "#wb_offset_b" },
        };

        public HydroCam_NewSettingsPage SettingsPage { get; private set; }
        public List<DeviceProperty> Properties { get; set; } = new List<DeviceProperty>();

        public ObservableCollection<App_Setting_ViewModel> CameraParametersSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> CameraModbusSettings { get; private set; }
        public ObservableCollection<App_Setting_ViewModel> NetworkSettings { get; private set; }

        private bool _cameraParametersExpanded;
        private bool _cameraModbusExpanded;
        private bool _networkExpanded;
        private bool _modbusSettingsChanged;
        public Visibility CameraParametersVisibility => _cameraParametersExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility CameraModbusVisibility => _cameraModbusExpanded ? Visibility.Visible : Visibility.Collapsed;
        public Visibility NetworkVisibility => _networkExpanded ? Visibility.Visible : Visibility.Collapsed;
        /// <summary>
        /// The warning and the reset/reconnect buttons show once a camera Modbus setting has been
        /// sent: the camera takes the new settings only after a reset.
        /// </summary>
        public Visibility ModbusChangedVisibility => _cameraModbusExpanded && _modbusSettingsChanged ? Visibility.Visible : Visibility.Collapsed;
        public string CameraParametersHeader => GroupHeader("t_camera_parameters_btn", _cameraParametersExpanded);
        public string CameraModbusHeader => GroupHeader("t_modbus_settings_btn", _cameraModbusExpanded);
        public string NetworkHeader => GroupHeader("t_network_parameters_btn", _networkExpanded);
        public string CameraWarningText => App_LocalizationProvider.GetLocalizedString("t_modbus_settings_changed");
        public string ResetHydroCamHeader => App_LocalizationProvider.GetLocalizedString("t_reset_hydrocam");
        public string ReconnectHydroCamHeader => App_LocalizationProvider.GetLocalizedString("t_reconnect_hydrocam");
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
        public SolidColorBrush DescriptionBackground => _rowSelected ? HighlightBrush : BackgroundBrush;

        private SolidColorBrush _backgroundBrush;
        private SolidColorBrush _highlightBrush;
        /// <summary>
        /// Background of an unselected row, the same colour as the page. The page's canvas handlers
        /// find the selected row by the highlight colour.
        /// </summary>
        public SolidColorBrush BackgroundBrush => _backgroundBrush ?? (_backgroundBrush = new SolidColorBrush(Color.FromArgb(255, 19, 37, 67)));
        public SolidColorBrush HighlightBrush => _highlightBrush ?? (_highlightBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)));

        public ICommand ToggleCameraParametersCommand { get; }
        public ICommand ToggleCameraModbusCommand { get; }
        public ICommand ToggleNetworkCommand { get; }
        public ICommand ResetHydroCamCommand { get; }
        public ICommand ReconnectHydroCamCommand { get; }
        public ICommand UpdateCommand { get; }
        public ICommand ExportParamsCommand { get; }

        public HydroCam_NewSettingsPage_ViewModel()
        {
            ToggleCameraParametersCommand = new RelayCommand(_ => ToggleGroup(CameraParametersSettings, ref _cameraParametersExpanded));
            ToggleCameraModbusCommand = new RelayCommand(_ => ToggleGroup(CameraModbusSettings, ref _cameraModbusExpanded));
            ToggleNetworkCommand = new RelayCommand(_ => ToggleGroup(NetworkSettings, ref _networkExpanded));
            ResetHydroCamCommand = new RelayCommand(_ => App_SettingsPage.ResetDevice(DeviceTypeEnum.Camera, SettingsPage.SerialInterface));
            ReconnectHydroCamCommand = new RelayCommand(_ => ReconnectHydroCam());
            UpdateCommand = new RelayCommand(_ => App_SettingsPage.UpdateDevice(DeviceTypeEnum.Camera, SettingsPage.SerialInterface));
            ExportParamsCommand = new RelayCommand(_ => ExportParameters());
        }

        #region Init, Refresh, localization

        /// <summary>
        /// Builds the rows of the three groups from the device properties.
        /// </summary>
        public void Init(HydroCam_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            CameraParametersSettings = new ObservableCollection<App_Setting_ViewModel>();
            CameraModbusSettings = new ObservableCollection<App_Setting_ViewModel>();
            NetworkSettings = new ObservableCollection<App_Setting_ViewModel>();

            foreach (DeviceProperty dP in Properties)
            {
                ObservableCollection<App_Setting_ViewModel> group = GetGroup(dP.GetSettingOrDataType());
                if (group == null)
                    continue;

                App_Setting_ViewModel row = App_Setting_ViewModelFactory.Create(dP, this);
                if (row != null)
                    group.Add(row);
            }

            OnPropertyChanged(nameof(CameraParametersSettings));
            OnPropertyChanged(nameof(CameraModbusSettings));
            OnPropertyChanged(nameof(NetworkSettings));
            RefreshLocalization();
        }

        /// <summary>
        /// Reads every row back from its device property and hides its Set button.
        /// </summary>
        public void Refresh()
        {
            if (CameraParametersSettings == null)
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
            if (CameraParametersSettings != null)
            {
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    row.Name = App_LocalizationProvider.GetLocalizedString(row.NameKey);
                    row.Description = App_LocalizationProvider.GetLocalizedString(row.DescKey);
                }
            }
            if (_activeRow != null)
            {
                SelectedPropertyName = _activeRow.Name;
                SelectedPropertyDescription = _activeRow.Description;
            }

            OnPropertyChanged(nameof(CameraParametersHeader));
            OnPropertyChanged(nameof(CameraModbusHeader));
            OnPropertyChanged(nameof(NetworkHeader));
            OnPropertyChanged(nameof(CameraWarningText));
            OnPropertyChanged(nameof(ResetHydroCamHeader));
            OnPropertyChanged(nameof(ReconnectHydroCamHeader));
            OnPropertyChanged(nameof(UpdateHeader));
            OnPropertyChanged(nameof(ExportParamsHeader));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Unit label of a text row, e.g. "[kB]" for the JPEG size; empty when the setting shows no
        /// unit.
        /// </summary>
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
                case UnitDisplayed.FileSizeUnitDisplayed:
                    return "[kB]";
                case UnitDisplayed.BatteryChargeUnitDisplayed:
                    return "[mAh]";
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
        /// Text of a text row. A split value shows all its parts joined by commas, e.g. the
        /// autofocus point "50,40" or the autoexposure region "50,50,20,10" (x, y, width, height
        /// in percent), the form HydroCam_DrawOnCanvas reads and writes; other values are shown as
        /// received.
        /// </summary>
        public string GetValueText(string id, string value)
        {
            string[] group = GetSplitGroup(id);
            if (group == null)
                return value;

            string text = value;
            for (int i = 1; i < group.Length; i++)
            {
                DeviceProperty part = FindProperty(group[i]);
                text += "," + (part != null ? part.GetValueString() : "");
            }
            return text;
        }

        /// <summary>
        /// Only merged boundaries are checked, both limits inclusive. Text that is not a number
        /// passes here and is refused when it is sent.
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

        /// <summary>
        /// The resolution row offers "width x height" and sends the two numbers to their own
        /// properties; other choices are sent as they are.
        /// </summary>
        public void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            string[] group = GetSplitGroup(dP.GetIdentification());
            bool sent;
            if (group != null)
                sent = SendParts(group, selectedOption.Split('x'));
            else
                sent = SettingsPage.SendNewParameter(selectedOption, dP);

            if (sent)
                Settled(vm, dP);
        }

        public void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string param = dP.GetValueType() == typeof(int) ? Convert.ToInt32(value).ToString() : value.ToString();
            if (SettingsPage.SendNewParameter(param, dP))
            {
                Settled(vm, dP);
            }
        }

        /// <summary>
        /// An empty text, a decimal in an integer setting or a split value with the wrong number of
        /// parts is refused and the row gets the device value back; a number outside the
        /// setting's limits is refused and stays for correction.
        /// </summary>
        public void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_no_input_value"));
                ResetRow(vm, dP);
                return;
            }

            string[] group = GetSplitGroup(dP.GetIdentification());
            if (group != null)
            {
                string[] parts = text.Split(',');
                if (parts.Length != group.Length)
                {
                    ShowMessage(App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                    ResetRow(vm, dP);
                    return;
                }
                for (int i = 0; i < group.Length; i++)
                {
                    DeviceProperty part = FindProperty(group[i]);
                    if (part != null && !CheckBoundary(part, parts[i].Trim()))
                    {
                        ShowMessage(App_LocalizationProvider.GetLocalizedString("t_value_out_of_bounds"));
                        return;
                    }
                }
                if (SendParts(group, parts))
                    Settled(vm, dP);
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
                Settled(vm, dP);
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
            if (CameraParametersSettings == null)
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
            OnPropertyChanged(nameof(CameraParametersVisibility));
            OnPropertyChanged(nameof(CameraModbusVisibility));
            OnPropertyChanged(nameof(NetworkVisibility));
            OnPropertyChanged(nameof(ModbusChangedVisibility));
            OnPropertyChanged(nameof(CameraParametersHeader));
            OnPropertyChanged(nameof(CameraModbusHeader));
            OnPropertyChanged(nameof(NetworkHeader));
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

        /// <summary>
        /// After new Modbus settings and a camera reset, the link follows the camera: on RS-485 the
        /// interface takes the camera's new address, baud rate, parity and stop bits. The camera
        /// is then asked for its snapshot register (RS-485) or its status (RS-232) to tell whether
        /// it answers again.
        /// </summary>
        private void ReconnectHydroCam()
        {
            App_SerialInterface serialInterface = SettingsPage.SerialInterface;
            bool answered;
            if (serialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                DeviceProperty address = FindProperty("#modbus_address");
                DeviceProperty baudrate = FindProperty("#modbus_baudrate");
                DeviceProperty parity = FindProperty("#modbus_parity");
                DeviceProperty stopbits = FindProperty("#modbus_stopbits");

                Parity newParity = serialInterface.SerialPort.Parity;
                if (parity != null && parity.GetValueString() != "")
                {
                    switch (char.ToUpper(parity.GetValueString()[0]))
                    {
                        case 'N': newParity = Parity.None; break;
                        case 'O': newParity = Parity.Odd; break;
                        case 'E': newParity = Parity.Even; break;
                    }
                }
                StopBits newStopBits = serialInterface.SerialPort.StopBits;
                if (stopbits != null && stopbits.GetValueString() == "2")
                    newStopBits = StopBits.Two;
                else if (stopbits != null && stopbits.GetValueString() == "1")
                    newStopBits = StopBits.One;
                int newBaudrate = serialInterface.SerialPort.BaudRate;
                if (baudrate != null && int.TryParse(baudrate.GetValueString(), out int baud))
                    newBaudrate = baud;

                serialInterface.ChangeBaudrate(newBaudrate, serialInterface.COMPort, true, newParity, newStopBits, "HydroCam");
                if (address != null && int.TryParse(address.GetValueString(), out int modbusId))
                    serialInterface.ChangeModbusId(serialInterface.COMPort, modbusId, "HydroCam");

                if (serialInterface.SerialPort.IsOpen == false)
                    serialInterface.SerialPort.Open();
                serialInterface.ModbusReadFunction((byte)serialInterface.ModbusID, 35, 1);
                answered = serialInterface.modbusResponse.Response == App_SerialInterface.ModbusResponseType.ReadOK;
            }
            else
            {
                serialInterface.SendRS232Command("#get_status\r\n", "#get_status:", 1);
                answered = serialInterface.GetRS232Response("#get_status:", 5000) != "#no_response";
            }

            if (answered)
            {
                _modbusSettingsChanged = false;
                OnPropertyChanged(nameof(ModbusChangedVisibility));
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_hydrocam_reconnected"));
            }
            else
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_no_response_try_again"));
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
                FileName = "HydroCam_parameters.txt"
            };
            if (dialog.ShowDialog() != true)
                return;

            using (StreamWriter writer = new StreamWriter(dialog.FileName))
            {
                writer.WriteLine("HydroCam");
                writer.WriteLine("FW: " + SettingsPage.SerialInterface.FWVersion);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_camera_parameters_btn"), CameraParametersSettings);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_modbus_settings_btn"), CameraModbusSettings);
                WriteGroup(writer, App_LocalizationProvider.GetLocalizedString("t_network_parameters_btn"), NetworkSettings);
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
                case SettingOrDataType.CameraSetting:
                    return CameraParametersSettings;
                case SettingOrDataType.CameraModbusSetting:
                    return CameraModbusSettings;
                case SettingOrDataType.CameraNetworkSetting:
                    return NetworkSettings;
                default:
                    return null;
            }
        }

        private IEnumerable<App_Setting_ViewModel> AllRows()
        {
            foreach (App_Setting_ViewModel row in CameraParametersSettings) yield return row;
            foreach (App_Setting_ViewModel row in CameraModbusSettings) yield return row;
            foreach (App_Setting_ViewModel row in NetworkSettings) yield return row;
        }

        private static string[] GetSplitGroup(string id)
        {
            foreach (string[] group in SplitGroups)
            {
                if (group[0] == id)
                    return group;
            }
            return null;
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
        /// Sends each part of a split value to its own property; stops at the first one refused.
        /// </summary>
        private bool SendParts(string[] group, string[] parts)
        {
            if (parts.Length != group.Length)
                return false;
            for (int i = 0; i < group.Length; i++)
            {
                DeviceProperty part = FindProperty(group[i]);
                if (part == null || !SettingsPage.SendNewParameter(parts[i].Trim(), part))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A sent value hides the row's Set button; a sent camera Modbus setting also shows the
        /// reset/reconnect warning.
        /// </summary>
        private void Settled(App_Setting_ViewModel vm, DeviceProperty dP)
        {
            vm.ButtonVisibility = Visibility.Collapsed;
            if (dP.GetSettingOrDataType() == SettingOrDataType.CameraModbusSetting)
            {
                _modbusSettingsChanged = true;
                OnPropertyChanged(nameof(ModbusChangedVisibility));
            }
        }

        /// <summary>
        /// Puts the device value back into a row and hides its Set button.
        /// </summary>
        private void ResetRow(App_Setting_ViewModel row, DeviceProperty dP)
        {
            string id = dP.GetIdentification();
            if (row is App_SettingWithCombobox_ViewModel combobox)
            {
                if (GetSplitGroup(id) != null)
                    combobox.SelectedOption = GetValueText(id, dP.GetValueString()).Replace(",", "x");
                else if (dP.TryGetValueDescription(dP.GetValueString(), out string selected))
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
            DrawOnPicture(vm);
            OnPropertyChanged(nameof(DescriptionBackground));
        }

        /// <summary>
        /// The autofocus point and the autoexposure region are drawn on the camera picture from the
        /// row's text, so they can be dragged from where they are.
        /// </summary>
        private void DrawOnPicture(App_Setting_ViewModel vm)
        {
            if (!(vm is App_SettingWithTextbox_ViewModel textbox) || textbox.Text == null)
                return;

            HydroCam_NewSettingsPage page = SettingsPage;
            if (vm.Id.Contains("#autofocus_point"))
            {
                Point p = HydroCam_DrawOnCanvas.GetPointOnCanvas(textbox.Text, page.canvas_cameraPicture);
                HydroCam_DrawOnCanvas.DrawPoint(p.X, p.Y, page.canvas_cameraPicture);
            }
            else if (vm.Id.Contains("#autoexposure_region"))
            {
                HydroCam_DrawOnCanvas.DrawRectangleOnCanvas(textbox.Text, page.canvas_cameraPicture, page.canvas_N, page.canvas_NE, page.canvas_E,
                    page.canvas_SE, page.canvas_S, page.canvas_SW, page.canvas_W, page.canvas_NW, page.rectangle_region);
            }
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
            SettingsPage.canvas_cameraPicture.Visibility = Visibility.Hidden;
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
