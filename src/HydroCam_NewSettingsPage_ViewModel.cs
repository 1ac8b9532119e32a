using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of HydroCam_NewSettingsPage: the camera parameters, camera Modbus settings and
    /// network settings. Values split over several properties (resolution, autofocus point,
    /// autoexposure region, white balance offset) get one row, shown and set as "a,b,...". The
    /// rows, help panel and checks are those of App_NewSettingsPage_ViewModel.
    /// </summary>
    public class HydroCam_NewSettingsPage_ViewModel : App_NewSettingsPage_ViewModel
    {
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

        public ObservableCollection<App_Setting_ViewModel> CameraParametersSettings => GetGroup(SettingOrDataType.CameraSetting);
        public ObservableCollection<App_Setting_ViewModel> CameraModbusSettings => GetGroup(SettingOrDataType.CameraModbusSetting);
        public ObservableCollection<App_Setting_ViewModel> NetworkSettings => GetGroup(SettingOrDataType.CameraNetworkSetting);

        private bool _modbusSettingsChanged;
        public Visibility CameraParametersVisibility => GetGroupVisibility(SettingOrDataType.CameraSetting);
        public Visibility CameraModbusVisibility => GetGroupVisibility(SettingOrDataType.CameraModbusSetting);
        public Visibility NetworkVisibility => GetGroupVisibility(SettingOrDataType.CameraNetworkSetting);
        /// <summary>
        /// The warning and the reset/reconnect buttons show once a camera Modbus setting has been
        /// sent: the camera takes the new settings only after a reset.
        /// </summary>
        public Visibility ModbusChangedVisibility => IsExpanded(SettingOrDataType.CameraModbusSetting) && _modbusSettingsChanged ? Visibility.Visible : Visibility.Collapsed;
        public string CameraParametersHeader => GetGroupHeader("t_camera_parameters_btn", SettingOrDataType.CameraSetting);
        public string CameraModbusHeader => GetGroupHeader("t_modbus_settings_btn", SettingOrDataType.CameraModbusSetting);
        public string NetworkHeader => GetGroupHeader("t_network_parameters_btn", SettingOrDataType.CameraNetworkSetting);
        public string CameraWarningText => App_LocalizationProvider.GetLocalizedString("t_modbus_settings_changed");
        public string ResetHydroCamHeader => App_LocalizationProvider.GetLocalizedString("t_reset_hydrocam");
        public string ReconnectHydroCamHeader => App_LocalizationProvider.GetLocalizedString("t_reconnect_hydrocam");

        public ICommand ToggleCameraParametersCommand { get; }
        public ICommand ToggleCameraModbusCommand { get; }
        public ICommand ToggleNetworkCommand { get; }
        public ICommand ResetHydroCamCommand { get; }
        public ICommand ReconnectHydroCamCommand { get; }

        public HydroCam_NewSettingsPage_ViewModel()
        {
            ToggleCameraParametersCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.CameraSetting));
            ToggleCameraModbusCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.CameraModbusSetting));
            ToggleNetworkCommand = new RelayCommand(_ => ToggleGroup(SettingOrDataType.CameraNetworkSetting));
            ResetHydroCamCommand = new RelayCommand(_ => ResetHydroCam());
            ReconnectHydroCamCommand = new RelayCommand(_ => ReconnectHydroCam());
        }

        #region Init, Refresh, localization

        /// <summary>
        /// Builds the rows of the three groups from the device properties.
        /// </summary>
        public void Init(HydroCam_NewSettingsPage settingsPage, List<DeviceProperty> properties)
        {
            SettingsPage = settingsPage;
            Properties = properties;

            BuildRows();

            OnPropertyChanged(nameof(CameraParametersSettings));
            OnPropertyChanged(nameof(CameraModbusSettings));
            OnPropertyChanged(nameof(NetworkSettings));
            RefreshLocalization();
        }

        protected override SettingOrDataType[] GroupTypes { get; } = { SettingOrDataType.CameraSetting, SettingOrDataType.CameraModbusSetting, SettingOrDataType.CameraNetworkSetting };

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);

        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);
        protected override void UpdateFirmware() => App_SettingsPage.UpdateDevice(DeviceTypeEnum.Camera, SettingsPage.SerialInterface);

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            OnPropertyChanged(nameof(CameraWarningText));
            OnPropertyChanged(nameof(ResetHydroCamHeader));
            OnPropertyChanged(nameof(ReconnectHydroCamHeader));
        }

        /// <summary>
        /// A language change renames the selected row in the help panel; the picture keeps what is
        /// drawn on it.
        /// </summary>
        protected override void RefreshActiveRow(App_Setting_ViewModel activeRow)
        {
            SelectedPropertyName = activeRow.Name;
            SelectedPropertyDescription = activeRow.Description;
        }

        protected override void OnGroupsChanged()
        {
            OnPropertyChanged(nameof(CameraParametersVisibility));
            OnPropertyChanged(nameof(CameraModbusVisibility));
            OnPropertyChanged(nameof(NetworkVisibility));
            OnPropertyChanged(nameof(ModbusChangedVisibility));
            OnPropertyChanged(nameof(CameraParametersHeader));
            OnPropertyChanged(nameof(CameraModbusHeader));
            OnPropertyChanged(nameof(NetworkHeader));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Text of a text row. A split value shows all its parts joined by commas, e.g. the
        /// autofocus point "50,40" or the autoexposure region "50,50,20,10" (x, y, width, height
        /// in percent), the form HydroCam_DrawOnCanvas reads and writes; other values are shown as
        /// received.
        /// </summary>
        public override string GetValueText(string id, string value)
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

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        /// <summary>
        /// The resolution row offers "width x height" and sends the two numbers to their own
        /// properties; other choices are sent as they are.
        /// </summary>
        public override void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            string[] group = GetSplitGroup(dP.GetIdentification());
            if (group == null)
                Send(vm, selectedOption, dP);
            else if (SendParts(group, selectedOption.Split('x')))
                OnValueSent(vm, dP);
        }

        /// <summary>
        /// A split value with the wrong number of parts, or a part that is not a whole number, is
        /// refused and the row gets the device value back; a part outside its property's limits is
        /// refused and stays for correction. Other texts are checked as on every page.
        /// </summary>
        public override void SetTextBoxValue(App_SettingWithTextbox_ViewModel vm, DeviceProperty dP, string text)
        {
            string[] group = GetSplitGroup(dP.GetIdentification());
            if (group == null || string.IsNullOrEmpty(text))
            {
                base.SetTextBoxValue(vm, dP, text);
                return;
            }

            string[] parts = text.Split(',');
            if (parts.Length != group.Length)
            {
                RefuseText("t_wrong_input_format_warning", vm, dP);
                return;
            }
            for (int i = 0; i < group.Length; i++)
            {
                DeviceProperty part = FindProperty(group[i]);
                if (part != null && !int.TryParse(parts[i].Trim(), out _))
                {
                    RefuseText("t_input_value_must_be_int", vm, dP);
                    return;
                }
                if (part != null && !CheckBoundary(part, parts[i].Trim()))
                {
                    RefuseText("t_value_out_of_bounds");
                    return;
                }
            }
            if (SendParts(group, parts))
                OnValueSent(vm, dP);
        }

        /// <summary>
        /// A sent value hides the row's Set button; a sent camera Modbus setting also shows the
        /// reset/reconnect warning.
        /// </summary>
        protected override void OnValueSent(App_Setting_ViewModel vm, DeviceProperty dP)
        {
            base.OnValueSent(vm, dP);
            if (dP.GetSettingOrDataType() == SettingOrDataType.CameraModbusSetting)
            {
                _modbusSettingsChanged = true;
                OnPropertyChanged(nameof(ModbusChangedVisibility));
            }
        }

        #endregion

        #region Page buttons

        /// <summary>
        /// Over RS-485 the camera is reset by setting #hydrocam_reset, as every other setting is
        /// sent; over RS-232 by App_SettingsPage.ResetDevice.
        /// </summary>
        private void ResetHydroCam()
        {
            DeviceProperty reset = FindProperty("#hydrocam_reset");
            if (SettingsPage.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && reset != null)
                SettingsPage.SendNewParameter("1", reset);
            else
                App_SettingsPage.ResetDevice(DeviceTypeEnum.Camera, SettingsPage.SerialInterface);
        }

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

        protected override void ExportParameters()
        {
            WriteParameters("HydroCam", SettingsPage.SerialInterface.FWVersion,
                (App_LocalizationProvider.GetLocalizedString("t_camera_parameters_btn"), CameraParametersSettings),
                (App_LocalizationProvider.GetLocalizedString("t_modbus_settings_btn"), CameraModbusSettings),
                (App_LocalizationProvider.GetLocalizedString("t_network_parameters_btn"), NetworkSettings));
        }

        #endregion

        #region Helpers

        private static string[] GetSplitGroup(string id)
        {
            foreach (string[] group in SplitGroups)
            {
                if (group[0] == id)
                    return group;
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
                if (part == null || !SendNewParameter(parts[i].Trim(), part))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A split value is chosen in a combobox as "a x b".
        /// </summary>
        protected override void ResetRow(App_Setting_ViewModel row, DeviceProperty dP)
        {
            string id = dP.GetIdentification();
            if (row is App_SettingWithCombobox_ViewModel combobox && GetSplitGroup(id) != null)
            {
                combobox.SelectedOption = GetValueText(id, dP.GetValueString()).Replace(",", "x");
                row.ButtonVisibility = Visibility.Collapsed;
                return;
            }
            base.ResetRow(row, dP);
        }

        protected override void OnHelpShown(App_Setting_ViewModel vm)
        {
            DrawOnPicture(vm);
        }

        /// <summary>
        /// The autofocus point and the autoexposure region are drawn on the camera picture from the
        /// row's text, so they can be dragged from where they are; nothing is drawn until every
        /// part is a whole number (before the camera's values have come the text is ",").
        /// </summary>
        private void DrawOnPicture(App_Setting_ViewModel vm)
        {
            if (!(vm is App_SettingWithTextbox_ViewModel textbox) || textbox.Text == null || !System.Array.TrueForAll(textbox.Text.Split(','), part => int.TryParse(part, out _)))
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

        protected override void OnHelpCleared()
        {
            SettingsPage.canvas_cameraPicture.Visibility = Visibility.Hidden;
        }

        #endregion
    }
}
