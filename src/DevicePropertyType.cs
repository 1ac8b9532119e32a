namespace TalveVio
{
    /// <summary>
    /// Names the data pages use for the kind of property that carries live readings. Every
    /// reading a device sends is a PropertyType.Measurement property; settings have the other
    /// PropertyType values.
    /// </summary>
    public static class DevicePropertyType
    {
        public const PropertyType Data = PropertyType.Measurement;
        public const PropertyType NumberVariable = PropertyType.Measurement;
        public const PropertyType Radar = PropertyType.Measurement;
    }
}
