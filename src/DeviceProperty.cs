using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TalveVio
{
    public class DataPropertyNewDataArgs : EventArgs
    {
        public object Data { get; set; }

        public DataPropertyNewDataArgs(object data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// One setting or reading of a device: its names, where it is read and written over RS232
    /// (request/set strings) and Modbus (get/set registers), its bound and its last value.
    /// Values from the device come in through SetValue, which raises NewPropertyData.
    /// </summary>
    public abstract class DeviceProperty
    {
        public delegate void NewDeviceDataHandler(object sender, DataPropertyNewDataArgs e);
        public event NewDeviceDataHandler NewPropertyData;

        protected readonly int PropertyId;
        protected readonly string Name;
        protected readonly string Identification;
        protected readonly string Description;
        protected readonly BoundriesList BoundryType;
        protected readonly PropertyType TypeOfProperty;
        protected readonly SettingOrDataType SettingOrData;
        protected readonly UnitDisplayed UnitDisplayed;
        protected readonly string GetRS232;
        protected readonly bool ActiveGetRS232;
        protected readonly string SetRS232;
        protected readonly bool ActiveSetRS232;
        protected readonly int GetRS485;
        protected readonly bool ActiveGetRS485;
        protected readonly int SetRS485;
        protected readonly bool ActiveSetRS485;

        protected DeviceProperty(int id, string name, string identification, string description, BoundriesList boundryType,
            PropertyType propertyType, SettingOrDataType settingOrDataType, UnitDisplayed unitDisplayed,
            string getRS232, bool activeGetRS232, string setRS232, bool activeSetRS232,
            int getRS485, bool activeGetRS485, int setRS485, bool activeSetRS485)
        {
            PropertyId = id;
            Name = name;
            Identification = identification;
            Description = description;
            BoundryType = boundryType;
            TypeOfProperty = propertyType;
            SettingOrData = settingOrDataType;
            UnitDisplayed = unitDisplayed;
            GetRS232 = getRS232;
            ActiveGetRS232 = activeGetRS232;
            SetRS232 = setRS232;
            ActiveSetRS232 = activeSetRS232;
            GetRS485 = getRS485;
            ActiveGetRS485 = activeGetRS485;
            SetRS485 = setRS485;
            ActiveSetRS485 = activeSetRS485;
        }

        public int GetPropertyId() { return PropertyId; }
        public string GetName() { return Name; }
        public string GetIdentification() { return Identification; }
        public string GetDescription() { return Description; }

        /// <summary>
        /// The kind of property (enum, number, measurement...). It hides object.GetType on
        /// purpose: callers compare it with PropertyType members.
        /// </summary>
        public new PropertyType GetType() { return TypeOfProperty; }

        public BoundriesList GetBoundaryType() { return BoundryType; }
        public SettingOrDataType GetSettingOrDataType() { return SettingOrData; }
        public UnitDisplayed GetUnitDisplayed() { return UnitDisplayed; }

        public bool CanIGetValue() { return ActiveGetRS232 || ActiveGetRS485; }
        public bool CanISetValue() { return ActiveSetRS232 || ActiveSetRS485; }

        public int GetModbusGetRegister() { return GetRS485; }
        public int GetModbusSetRegister() { return SetRS485; }
        public string GetRS232SetString() { return SetRS232; }

        public void RemovePropertyEvents()
        {
            NewPropertyData = null;
        }

        protected void OnNewPropertyData(object data)
        {
            NewPropertyData?.Invoke(this, new DataPropertyNewDataArgs(data));
        }

        /// <summary>The type of the value (int, double, string or Version).</summary>
        public abstract Type GetValueType();

        /// <summary>
        /// Stores a value read from the device (or typed by the user), converted to the value type.
        /// A value that cannot be converted, or lies outside the bound, is refused: false, and the
        /// old value stays.
        /// </summary>
        public abstract bool SetValue(object value);

        public abstract bool GetValue(out int value);
        public abstract bool GetValue(out double value);

        /// <summary>
        /// The value as text; numbers use '.' as the decimal separator. Empty until a value is
        /// stored.
        /// </summary>
        public abstract string GetValueString();

        /// <summary>The lower and upper limit of a merged (min, max) bound.</summary>
        public abstract bool TryGetMinMaxMergedValues(out int min, out int max);
        public abstract bool TryGetMinMaxMergedValues(out double min, out double max);

        /// <summary>For an enum bound: the text shown for an identifier (or Modbus number).</summary>
        public abstract bool TryGetValueDescription(string value, out string description);

        /// <summary>For an enum bound: the texts of every choice, in the enum's order.</summary>
        public abstract bool TryGetAllPosibleValuesDescription(string value, out string[] descriptions);

        /// <summary>For an enum bound: the identifier the device expects for a shown text.</summary>
        public abstract bool TryGetValueIdentifier(string description, out string identifier);

        /// <summary>The text to append to the RS232 set string for a new value; false if refused.</summary>
        public abstract bool GetValueForRS232Print(object newValue, out string print);

        /// <summary>The register value to write over Modbus for a new value; false if refused.</summary>
        public abstract bool GetValueForRS485ModbusSet(object newValue, out int data);
    }

    public class DeviceProperty<T, B> : DeviceProperty
    {
        private readonly B Bound;
        private T Value;
        // Until the device has sent a value the property reads as empty text.
        private bool HasValue = false;

        public DeviceProperty(int id, string name, string identification, string description, B bound, BoundriesList boundryType,
            PropertyType propertyType, SettingOrDataType settingOrDataType, UnitDisplayed unitDisplayed,
            string getRS232, bool activeGetRS232, string setRS232, bool activeSetRS232,
            int getRS485, bool activeGetRS485, int setRS485, bool activeSetRS485)
            : base(id, name, identification, description, boundryType, propertyType, settingOrDataType, unitDisplayed,
                  getRS232, activeGetRS232, setRS232, activeSetRS232, getRS485, activeGetRS485, setRS485, activeSetRS485)
        {
            Bound = bound;
        }

        public override Type GetValueType()
        {
            return typeof(T);
        }

        public override bool SetValue(object value)
        {
            if (!TryConvert(value, out T converted))
            {
                return false;
            }

            Value = converted;
            HasValue = true;
            OnNewPropertyData(Value);
            return true;
        }

        public override bool GetValue(out int value)
        {
            value = 0;
            if (!HasValue)
            {
                return false;
            }
            if (Value is int i)
            {
                value = i;
                return true;
            }
            if (Value is double d)
            {
                value = Convert.ToInt32(d);
                return true;
            }
            return Value is string s && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        public override bool GetValue(out double value)
        {
            value = 0;
            if (!HasValue)
            {
                return false;
            }
            if (Value is double d)
            {
                value = d;
                return true;
            }
            if (Value is int i)
            {
                value = i;
                return true;
            }
            return Value is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        public override string GetValueString()
        {
            return HasValue ? ToText(Value) : "";
        }

        public override bool TryGetMinMaxMergedValues(out int min, out int max)
        {
            bool ok = TryGetMinMaxMergedValues(out double dMin, out double dMax);
            min = Convert.ToInt32(dMin);
            max = Convert.ToInt32(dMax);
            return ok;
        }

        public override bool TryGetMinMaxMergedValues(out double min, out double max)
        {
            min = 0;
            max = 0;
            if (BoundryType != BoundriesList.MergedBoundry || !TryGetBoundList(out List<double> list) || list.Count < 2)
            {
                return false;
            }
            min = list[0];
            max = list[1];
            return true;
        }

        public override bool TryGetValueDescription(string value, out string description)
        {
            description = null;
            if (Bound is CustomEnumClass enumBound)
            {
                int index = enumBound.IndexOf(value);
                if (index != -1)
                {
                    description = enumBound.Descriptions[index];
                    return true;
                }
            }
            return false;
        }

        public override bool TryGetAllPosibleValuesDescription(string value, out string[] descriptions)
        {
            if (Bound is CustomEnumClass enumBound)
            {
                descriptions = (string[])enumBound.Descriptions.Clone();
                return true;
            }
            descriptions = new string[0];
            return false;
        }

        public override bool TryGetValueIdentifier(string description, out string identifier)
        {
            identifier = null;
            if (Bound is CustomEnumClass enumBound)
            {
                int index = enumBound.IndexOfDescription(description);
                if (index != -1)
                {
                    identifier = enumBound.Identifiers[index];
                    return true;
                }
            }
            return false;
        }

        public override bool GetValueForRS232Print(object newValue, out string print)
        {
            print = "";
            if (!TryConvert(newValue, out T converted))
            {
                return false;
            }
            print = ToText(converted);
            return true;
        }

        public override bool GetValueForRS485ModbusSet(object newValue, out int data)
        {
            data = 0;
            if (!TryConvert(newValue, out T converted))
            {
                return false;
            }

            if (Bound is CustomEnumClass enumBound && converted is string identifier)
            {
                // The register takes the member's number, not its RS232 identifier; but where the
                // identifiers are the device's numbers (other members are identified by their
                // number), a member numbered otherwise takes its identifier: the WL 4-20 mA output
                // "None" is 9, not 3. Baud rates and the like keep their member's number.
                int index = enumBound.IndexOf(identifier);
                if (index == -1)
                {
                    return false;
                }
                data = enumBound.Values[index];
                if (int.TryParse(enumBound.Identifiers[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out int code)
                    && enumBound.Values.Where((number, i) => enumBound.Identifiers[i] == number.ToString(CultureInfo.InvariantCulture)).Any())
                {
                    data = code;
                }
                return true;
            }

            if (converted is int i)
            {
                data = i;
                return true;
            }
            if (converted is double d)
            {
                data = Convert.ToInt32(d);
                return true;
            }
            return converted is string s && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out data);
        }

        private static string ToText(T value)
        {
            if (value == null)
            {
                return "";
            }
            if (value is double d)
            {
                return d.ToString(CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        private bool TryGetBoundList(out List<double> list)
        {
            list = null;
            if (Bound is List<double> doubles)
            {
                list = doubles;
            }
            else if (Bound is List<int> ints)
            {
                list = ints.ConvertAll(x => (double)x);
            }
            return list != null;
        }

        /// <summary>
        /// Converts a value from the device or the user to T and checks it against the bound.
        /// Strings from RS232 are parsed with '.' as the decimal separator; Modbus gives numbers.
        /// </summary>
        private bool TryConvert(object value, out T converted)
        {
            converted = default(T);
            if (value == null)
            {
                return false;
            }

            object result;
            string text = value is string str ? str.Trim() : null;

            try
            {
                if (typeof(T) == typeof(double))
                {
                    double number = 0;
                    if (text != null && !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return false;
                    }
                    result = text != null ? number : Convert.ToDouble(value, CultureInfo.InvariantCulture);
                }
                else if (typeof(T) == typeof(int))
                {
                    int number = 0;
                    if (text != null && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    {
                        return false;
                    }
                    result = text != null ? number : Convert.ToInt32(value, CultureInfo.InvariantCulture);
                }
                else if (typeof(T) == typeof(Version))
                {
                    Version version = value as Version;
                    if (version == null && !Version.TryParse(text ?? Convert.ToString(value, CultureInfo.InvariantCulture), out version))
                    {
                        return false;
                    }
                    result = version;
                }
                else
                {
                    result = text ?? Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                // A number that does not fit the value type (Convert overflows).
                return false;
            }

            if (Bound is CustomEnumClass enumBound)
            {
                string key = ToTextObject(result);
                int index = enumBound.IndexOf(key);
                if (index == -1)
                {
                    // Without a bound any value is kept.
                    if (BoundryType == BoundriesList.NoBoundry)
                    {
                        converted = (T)result;
                        return true;
                    }
                    return false;
                }
                // A string value is kept as the member's identifier, whether the device sent the
                // identifier (RS232) or the member's number (Modbus).
                if (typeof(T) == typeof(string))
                {
                    result = enumBound.Identifiers[index];
                }
            }
            else if (BoundryType != BoundriesList.NoBoundry && TryGetBoundList(out List<double> list) && list.Count > 0)
            {
                double number = Convert.ToDouble(result, CultureInfo.InvariantCulture);
                if (BoundryType == BoundriesList.MergedBoundry)
                {
                    if (list.Count >= 2 && (number < list[0] || number > list[1]))
                    {
                        return false;
                    }
                }
                else if (!list.Contains(number))
                {
                    // Single and array bounds list the allowed values.
                    return false;
                }
            }

            converted = (T)result;
            return true;
        }

        private static string ToTextObject(object value)
        {
            return value is double d ? d.ToString(CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
