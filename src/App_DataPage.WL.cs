namespace TalveVio
{
    /// <summary>
    /// Unit, direction and quality helpers of the velocity (W) and flow (WL) radars.
    /// </summary>
    public static partial class App_DataPage
    {
        /// <summary>
        /// Maps the velocity unit description of the "# units" setting to the short unit shown
        /// with velocities. An unknown description gives an empty string.
        /// </summary>
        public static string GetWUnit(string description)
        {
            switch (description)
            {
                case "Miles per hour": return "mph";
                case "Kilometres per hour": return "km/h";
                case "Feet per second": return "fps";
                case "Feet per minute": return "fpm";
                case "Metres per second": return "m/s";
                case "Milimetres per second": return "mm/s";
                case "Centimetres per second": return "cm/s";
                default: return "";
            }
        }

        /// <summary>
        /// True when the link sends a velocity whole, as an integer in tenths (GetTenthsText):
        /// Modbus and USB. Over RS-232 it comes as an integer and a decimal part.
        /// </summary>
        public static bool IsVelocityInTenths(App_SerialInterface.ConnectionType connection)
        {
            return connection == App_SerialInterface.ConnectionType.RS485ModbusConnection || connection == App_SerialInterface.ConnectionType.USBConnection;
        }

        /// <summary>
        /// Velocity sent as a whole number: in tenths for every unit but mm/s (123 is shown as
        /// 12.3); in mm/s it is shown as a whole number.
        /// </summary>
        public static string GetTenthsText(string data, string unit)
        {
            App_RegexFloatMatch.IsFloat(data, out double value);
            if (unit != "mm/s" && unit != "")
            {
                value /= 10.0;
                return value.ToString("0.0");
            }
            return System.Convert.ToInt32(value).ToString();
        }

        /// <summary>
        /// Over Modbus an SNR register holds 256 times the dB value; the integer division drops
        /// any fraction (5120 gives 20).
        /// </summary>
        public static string GetSNRText(string data, bool modbus)
        {
            if (modbus && int.TryParse(data, out int registerValue))
            {
                return (registerValue / 256).ToString();
            }
            return data;
        }

        /// <summary>
        /// Maps the "# discharge_units" description to the short unit, as in
        /// App_MainWindow.DischargeUnitsDictionary.
        /// </summary>
        public static string GetDischargeUnit(string description)
        {
            switch (description)
            {
                case "Liters per second": return "L/s";
                case "Cubic metres per second": return "m^3/s";
                case "Cubic feet per second": return "ft^3/s";
                case "Liters per hour": return "L/h";
                default: return "";
            }
        }

        /// <summary>
        /// Maps the "# totalizer_units" description to the short unit.
        /// </summary>
        public static string GetTotalizerUnit(string description)
        {
            switch (description)
            {
                case "Cubic metres": return "m^3";
                case "Liters": return "L";
                case "Cubic feet": return "ft^3";
                default: return "";
            }
        }

        /// <summary>
        /// Reads a whole number the radar sent. Over Modbus each register is a 16-bit word that
        /// MyDevice.PutDataModbus hands on as a signed number, so "-1" stands for the word 65535.
        /// </summary>
        public static bool TryGetWholeNumber(string data, bool modbus, out ulong value)
        {
            if (modbus && short.TryParse(data, out short word))
            {
                value = (ushort)word;
                return true;
            }
            return ulong.TryParse(data, out value);
        }

        /// <summary>
        /// Maps the "# area_units" description to the short unit.
        /// </summary>
        public static string GetAreaUnit(string description)
        {
            switch (description)
            {
                case "Square millimetres": return "mm^2";
                case "Square centimetres": return "cm^2";
                case "Square metres": return "m^2";
                case "Square inches": return "in^2";
                case "Square feet": return "ft^2";
                default: return "";
            }
        }

        /// <summary>
        /// Over Modbus both quality values share one register, as two 2-bit fields: the angle
        /// quality in the upper pair of the low nibble, the signal quality in the lower pair. For
        /// example 6 ("0110") gives 1 for the angle quality and 2 for the signal quality.
        /// </summary>
        public static string GetQualityValue(string identifier, string data, bool modbus)
        {
            if (modbus && int.TryParse(data, out int registerValue))
            {
                if (identifier.Contains("_angle"))
                    return ((registerValue >> 2) & 3).ToString();
                return (registerValue & 3).ToString();
            }
            return data;
        }

        /// <summary>
        /// Direction text of a flow direction code: over RS-485 Modbus "1" is outgoing and "0"
        /// incoming, otherwise "-1" is outgoing and "1" incoming. Any other code gives "N/A".
        /// </summary>
        public static string GetDirection(App_SerialInterface.ConnectionType connection, string value)
        {
            if (connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                if (value == "1") return "Out";
                if (value == "0") return "In";
            }
            else
            {
                if (value == "-1") return "Out";
                if (value == "1") return "In";
            }
            return "N/A";
        }
    }
}
