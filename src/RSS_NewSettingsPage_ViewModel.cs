using System;
using System.Collections.Generic;
using System.Windows;
using static TalveVio.App_SettingsPage;

namespace TalveVio
{
    /// <summary>
    /// What the settings view models of the RSS-2-300 W and WL radars share: the velocity unit,
    /// the direction filter, the values kept in other units over Modbus, and the local port
    /// following a new baud rate or Modbus address.
    /// </summary>
    public abstract class RSS_NewSettingsPage_ViewModel : Radar_NewSettingsPage_ViewModel
    {
        /// <summary>
        /// Short velocity unit of the device ("mm/s", "m/s", ...), taken from "# units".
        /// </summary>
        public string VelocityUnit { get; set; } = "";
        /// <summary>
        /// True over RS-485 Modbus, where some settings are sent in other units than shown.
        /// </summary>
        public bool IsModbus { get; set; }

        /// <summary>
        /// Stores the properties and builds the rows. The units are known before the rows are
        /// built, so the rows show them; the data pages read them from the main window's lists.
        /// </summary>
        protected void InitRows(List<DeviceProperty> properties)
        {
            Properties = properties;
            IsModbus = SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;

            foreach (DeviceProperty dP in Properties)
            {
                dP.TryGetValueDescription(dP.GetValueString(), out string description);
                SetUnits(dP.GetIdentification(), description, mw.DeviceCnt - 1);
                dP.NewPropertyData += DeviceProperty_NewPropertyData;
            }

            InitGroups();
            Set420Rows();
        }

        /// <summary>
        /// Takes the description of a unit setting as the unit of its kind and stores it in the
        /// main window's list for the device at deviceIndex. The direction filter is stored the
        /// same way.
        /// </summary>
        protected virtual void SetUnits(string id, string description, int deviceIndex)
        {
            switch (id)
            {
                case "# units":
                    SetVelocityUnit(description);
                    StoreUnit(mw.Wunits, deviceIndex, VelocityUnit);
                    break;
                case "# direction":
                    StoreUnit(mw.DirectionFilters, deviceIndex, GetDirectionFilter(description));
                    break;
            }
        }

        /// <summary>
        /// A unit read from the device, which may come after the rows are built, is stored and
        /// shown as a chosen one is; so is the type of a 4-20 mA output.
        /// </summary>
        private void DeviceProperty_NewPropertyData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty dP = (DeviceProperty)sender;
            string id = dP.GetIdentification();
            if ((id == "# units" || id.EndsWith("_units") || (id.StartsWith("# an420") && id.EndsWith("_type"))) && Application.Current != null)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (dP.TryGetValueDescription(dP.GetValueString(), out string description))
                    {
                        SetUnits(id, description, GetDeviceIndex());
                        RefreshUnits();
                        Set420Rows();
                    }
                }));
            }
        }

        protected override void OnRefreshed()
        {
            Set420Rows();
        }

        #region Values shown in the rows (used by App_Setting_ViewModelFactory)

        /// <summary>
        /// Slider position of an integer setting: the SNR threshold is kept in 1/256 dB by the
        /// device and shown in dB; over Modbus the IIR constant is kept in thousandths and shown
        /// as a fraction. Other settings are shown as they are.
        /// </summary>
        public override double GetIntValue(string id, int value)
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
        public override string GetIntValueText(string id, int value)
        {
            if (id.Contains("filter_len"))
                return value.ToString() + " (" + (value / 10.0).ToString("0.0") + " s)";
            return value.ToString();
        }

        /// <summary>
        /// Settings given in the velocity unit show it, e.g. "[m/s]".
        /// </summary>
        protected override string GetUnitText(UnitDisplayed unit)
        {
            if (unit == UnitDisplayed.VelocityUnitDisplayed)
                return "[" + VelocityUnit + "]";
            return base.GetUnitText(unit);
        }

        /// <summary>
        /// The limits of a 4-20 mA output are in the unit of what the output gives, as
        /// App_SettingsPage.Set420Units shows them; other rows as their setting says.
        /// </summary>
        public override string GetUnit(string id)
        {
            string output = Get420Output(id);
            return output != null ? Get420Unit(output) : base.GetUnit(id);
        }

        /// <summary>
        /// Unit label of the limits of an output that gives the velocity, level or discharge.
        /// </summary>
        protected virtual string Get420Unit(string output)
        {
            return GetUnitText(UnitDisplayed.VelocityUnitDisplayed);
        }

        /// <summary>
        /// What the 4-20 mA output of a limit row ("# an420_min", "# an420Sec_max", ...) gives,
        /// as the English choice of its type ("Velocity", "Level", "Discharge" or "None"); null for
        /// other rows or while the type is not known.
        /// </summary>
        private string Get420Output(string id)
        {
            if (!id.StartsWith("# an420") || !(id.EndsWith("_min") || id.EndsWith("_max")))
                return null;
            DeviceProperty type = FindProperty(id.Substring(0, id.Length - 4) + "_type");
            return type != null && type.TryGetValueDescription(type.GetValueString(), out string output) ? output : null;
        }

        /// <summary>
        /// The limit rows of a 4-20 mA output that gives nothing are hidden.
        /// </summary>
        protected void Set420Rows()
        {
            foreach (App_Setting_ViewModel row in AllRows())
            {
                string output = Get420Output(row.Id);
                if (output != null)
                    row.ControlVisibility = output == "None" ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Text of a text row for a value received from the device. Over Modbus the velocity
        /// limits come in mm/s and are shown in the velocity unit of the device.
        /// </summary>
        public override string GetValueText(string id, string value)
        {
            return ConvertVelocityLimit(id, value, "mm/s", VelocityUnit);
        }

        /// <summary>
        /// Text sent for a text row: over Modbus the velocity limits go back to mm/s.
        /// </summary>
        protected override string GetTextToSend(string id, string text)
        {
            return ConvertVelocityLimit(id, text, VelocityUnit, "mm/s");
        }

        private string ConvertVelocityLimit(string id, string text, string fromUnit, string toUnit)
        {
            if (IsModbus && (id == "# min_velocity" || id == "# max_velocity") && VelocityUnit != "" && VelocityUnit != "mm/s"
                && App_RegexFloatMatch.IsFloat(text, out double velocity))
            {
                double ratio = mw.GetUnitRatio(fromUnit, toUnit, App_MainWindow.WUnitsDictionary, App_MainWindow.WUnitsRatioDictionary);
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

        #endregion

        #region Row callbacks (commands built by App_Setting_ViewModelFactory)

        public override void SetComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            SendComboboxValue(vm, dP, selectedOption);
        }

        /// <summary>
        /// Sends a choice. A new unit is stored and shown in the text rows; after a new baud rate
        /// the local port follows it, keeping parity and stop bits, and over Modbus after new
        /// Modbus settings (W_ModbusSettingsEnum: 0 and 1 no parity with one and two stop bits,
        /// 2 even and 3 odd parity) it follows those. True when the choice was sent.
        /// </summary>
        protected bool SendComboboxValue(App_SettingWithCombobox_ViewModel vm, DeviceProperty dP, string selectedOption)
        {
            if (selectedOption == null || !Send(vm, selectedOption, dP))
                return false;

            string id = dP.GetIdentification();
            SetUnits(id, selectedOption, GetDeviceIndex());
            if (id == "# units" || id.EndsWith("_units"))
            {
                RefreshUnits();
            }
            else if (id == "# baud_rate" && int.TryParse(selectedOption, out int baudrate))
            {
                FollowPortSettings(baudrate, SerialInterface.SerialPort.Parity, SerialInterface.SerialPort.StopBits);
            }
            else if (IsModbus && (id == "# rs485_settings" || id == "# 485_modbus_type") && dP.TryGetValueIdentifier(selectedOption, out string settings))
            {
                int value = Convert.ToInt32(settings);
                FollowPortSettings(SerialInterface.SerialPort.BaudRate, value < 2 ? System.IO.Ports.Parity.None : value == 2 ? System.IO.Ports.Parity.Even : System.IO.Ports.Parity.Odd,
                    value == 1 ? System.IO.Ports.StopBits.Two : System.IO.Ports.StopBits.One);
            }
            return true;
        }

        public override void SetScrollbarValue(App_SettingWithScollbar_ViewModel vm, DeviceProperty dP, double value)
        {
            string id = dP.GetIdentification();
            string param = dP.GetValueType() == typeof(int) ? GetDeviceIntValue(id, value).ToString() : Math.Round(value, 1).ToString("0.0");
            if (Send(vm, param, dP))
                FollowModbusId(dP, value);
        }

        #endregion
    }
}
