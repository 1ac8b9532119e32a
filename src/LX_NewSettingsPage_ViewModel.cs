using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// View model of LX_NewSettingsPage: the interface, processing and measurement settings of
    /// Radar_NewSettingsPage_ViewModel with the level unit, the 10 Hz and snow sensor texts, the
    /// staff gauge and the recalibration.
    /// </summary>
    public class LX_NewSettingsPage_ViewModel : Radar_NewSettingsPage_ViewModel
    {
        public LX_NewSettingsPage SettingsPage { get; private set; }

        /// <summary>
        /// Short level unit of the device ("mm", "cm", "m", "in", "ft"), taken from "# unit_type".
        /// </summary>
        public string LevelUnit { get; set; } = "";
        public bool IsSnow { get; set; }
        public bool Hz10 { get; set; }

        public string StaffGaugeHeader => App_LocalizationProvider.GetLocalizedString("t_enter_staff_gauge_btn");
        public string RecalibrateHeader => App_LocalizationProvider.GetLocalizedString("t_recalibrate_radar_btn");

        public ICommand StaffGaugeCommand { get; }
        public ICommand RecalibrateCommand { get; }

        public LX_NewSettingsPage_ViewModel()
        {
            StaffGaugeCommand = new RelayCommand(_ => OpenStaffGauge());
            RecalibrateCommand = new RelayCommand(_ => Recalibrate());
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

            // A level unit known before the rows are built is shown in the text rows; one that
            // arrives later is taken in DeviceProperty_NewPropertyData.
            foreach (DeviceProperty dP in Properties)
            {
                if (TakeLevelUnit(dP))
                    StoreUnit(mw.LXunits, mw.DeviceCnt - 1, LevelUnit);
            }

            InitGroups();
        }

        protected override string DeviceName => IsSnow ? "LX-80S" : "LX-80";
        protected override DeviceTypeEnum DeviceType => DeviceTypeEnum.LX;
        protected override App_SerialInterface SerialInterface => SettingsPage.SerialInterface;
        private bool IsModbus => SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;

        protected override App_Setting_ViewModel CreateRow(DeviceProperty dP) => App_Setting_ViewModelFactory.Create(dP, this);
        protected override bool SendNewParameter(string param, DeviceProperty dP) => SettingsPage.SendNewParameter(param, dP);
        protected override object GetHelpContent(string id) => SettingsPage.GetHelpContent(id);

        protected override void OnRowCreated(App_Setting_ViewModel row, DeviceProperty dP)
        {
            // Outside 10 Hz the second and fourth NMEA choices do not apply.
            if (row is App_SettingWithCombobox_ViewModel combobox && dP.GetIdentification() == "# nmea_protocol_flags" && !Hz10 && combobox.Options.Count > 3)
            {
                string option2 = combobox.Options[1];
                string option4 = combobox.Options[3];
                combobox.Options.Remove(option2);
                combobox.Options.Remove(option4);
            }
            dP.NewPropertyData += DeviceProperty_NewPropertyData;
        }

        /// <summary>
        /// A value read from the device (also one it changed itself, e.g. the zones after a unit
        /// change) is shown in its row, unless the row holds an edit not yet sent. The level unit
        /// is stored and shown as a chosen one is, so the data page, the unit labels and the
        /// staff gauge use the unit the device reports.
        /// </summary>
        private void DeviceProperty_NewPropertyData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty dP = sender as DeviceProperty;
            if (dP == null || Application.Current == null)
                return;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (TakeLevelUnit(dP))
                {
                    StoreUnit(mw.LXunits, GetDeviceIndex(), LevelUnit);
                    RefreshUnits();
                }
                foreach (App_Setting_ViewModel row in AllRows())
                {
                    if (row.Id == dP.GetIdentification() && row.ButtonVisibility != Visibility.Visible)
                        ResetRow(row, dP);
                }
            }));
        }

        public override void RefreshLocalization()
        {
            base.RefreshLocalization();
            OnPropertyChanged(nameof(StaffGaugeHeader));
            OnPropertyChanged(nameof(RecalibrateHeader));
        }

        #endregion

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Text under the slider for the current value: the SDI-12 ID as its address character
        /// and the filter length with its time, which is a tenth of the frame count at 10 Hz or
        /// on the snow sensor ("25 (2.5 s)") and the frame count in seconds otherwise.
        /// </summary>
        public override string GetIntValueText(string id, int value)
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
        /// Settings given in the level unit show it, e.g. "[m]".
        /// </summary>
        protected override string GetUnitText(UnitDisplayed unit)
        {
            if (unit == UnitDisplayed.LevelUnitDisplayed)
                return "[" + LevelUnit + "]";
            return base.GetUnitText(unit);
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
        /// Takes the value of "# unit_type", as read from the device, as the level unit; false for
        /// another property or a value that is not a unit.
        /// </summary>
        public bool TakeLevelUnit(DeviceProperty dP)
        {
            if (dP.GetIdentification() != "# unit_type" || !dP.TryGetValueDescription(dP.GetValueString(), out string unitDescription))
                return false;
            SetLevelUnit(unitDescription);
            return true;
        }

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        public override void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null)
                return;

            string id = dP.GetIdentification();
            // At 10 Hz the slow baud rates may lose data; the user is warned but may go on.
            if (Hz10 && !IsSnow && (id == "# baud_rate" || id == "# rs485_baud_rate") && (selectedOption == "9600" || selectedOption == "38400"))
            {
                ShowMessage(App_LocalizationProvider.GetLocalizedString("t_baud_rate_warning"));
            }

            if (Send(vm, selectedOption, dP))
            {
                if (id == "# unit_type")
                {
                    SetLevelUnit(selectedOption);
                    StoreUnit(mw.LXunits, GetDeviceIndex(), LevelUnit);
                    RefreshUnits();
                }
                else if (id == "# nmea_protocol_flags")
                {
                    SetWaveParamsTabVisibility(dP, selectedOption);
                }
                else if (id == (IsModbus ? "# rs485_baud_rate" : "# baud_rate") && int.TryParse(selectedOption, out int baudrate))
                {
                    FollowPortSettings(baudrate, SerialInterface.SerialPort.Parity, SerialInterface.SerialPort.StopBits);
                }
                else if (IsModbus && dP.GetName() == "Modbus settings" && dP.TryGetValueIdentifier(selectedOption, out string settings))
                {
                    // The choice packs the parity (value / 2: none, odd, even) and the stop bits
                    // (value % 2: one, two). On the LX-80S it has no identification, so it is
                    // found by its name.
                    int value = Convert.ToInt32(settings);
                    FollowPortSettings(SerialInterface.SerialPort.BaudRate, (System.IO.Ports.Parity)(value / 2), value % 2 == 1 ? System.IO.Ports.StopBits.Two : System.IO.Ports.StopBits.One);
                }
            }
        }

        /// <summary>
        /// Over Modbus a new device address also becomes the address the interface polls.
        /// </summary>
        public override void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string param = dP.GetValueType() == typeof(int) ? Convert.ToInt32(value).ToString() : value.ToString();
            if (Send(vm, param, dP))
                FollowModbusId(dP, value);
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
            App_SerialInterface serialInterface = SerialInterface;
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

        #endregion

        #region Helpers

        /// <summary>
        /// Without 10 Hz the NMEA flags have fewer choices, described by their own text.
        /// </summary>
        protected override string GetHelpDescription(App_Setting_ViewModel vm)
        {
            if (vm.Id == "# nmea_protocol_flags" && !Hz10)
                return App_LocalizationProvider.GetLocalizedString("t_lx_rs232_settings_desc2");
            return vm.Description;
        }

        /// <summary>
        /// mw.LXunits is read by the data page and the staff gauge window.
        /// </summary>
        protected override int GetDeviceIndex()
        {
            return FindDeviceIndex(page => page is LX_TabsPage tabsPage && tabsPage.NewSettingsPage == SettingsPage);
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

        #endregion
    }
}
