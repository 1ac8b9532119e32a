using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace TalveVio
{
    /// <summary>
    /// The choices of a settings enum as a bound for a DeviceProperty. Each member's Description
    /// attribute is the text shown to the user, its Category attribute the identifier the device
    /// sends and expects over RS232, and its numeric value the one used over Modbus.
    /// </summary>
    public class CustomEnumClass
    {
        public Type EnumType { get; }
        public string[] Descriptions { get; }
        public string[] Identifiers { get; }
        public int[] Values { get; }

        protected CustomEnumClass(Type enumType)
        {
            EnumType = enumType;
            FieldInfo[] fields = enumType.GetFields(BindingFlags.Public | BindingFlags.Static);
            Descriptions = new string[fields.Length];
            Identifiers = new string[fields.Length];
            Values = new int[fields.Length];

            for (int i = 0; i < fields.Length; i++)
            {
                // A member without the attributes is shown by its name and identified by its
                // number.
                Values[i] = Convert.ToInt32(fields[i].GetValue(null));
                DescriptionAttribute description = fields[i].GetCustomAttribute<DescriptionAttribute>();
                CategoryAttribute category = fields[i].GetCustomAttribute<CategoryAttribute>();
                Descriptions[i] = description != null ? description.Description : fields[i].Name;
                Identifiers[i] = category != null ? category.Category : Values[i].ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Finds the member by its identifier, or else by its numeric value (a Modbus reading),
        /// and returns its index, or -1.
        /// </summary>
        public int IndexOf(string identifierOrValue)
        {
            if (identifierOrValue == null)
            {
                return -1;
            }

            int index = Array.IndexOf(Identifiers, identifierOrValue);
            if (index == -1 && double.TryParse(identifierOrValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)
                && number == Math.Floor(number))
            {
                index = Array.IndexOf(Values, (int)number);
            }
            return index;
        }

        public int IndexOfDescription(string description)
        {
            return Array.IndexOf(Descriptions, description);
        }

        public bool Contains(string identifierOrValue)
        {
            return IndexOf(identifierOrValue) != -1;
        }
    }

    public class CustomEnumClass<T> : CustomEnumClass where T : struct, Enum
    {
        public CustomEnumClass() : base(typeof(T))
        {
        }
    }
}
