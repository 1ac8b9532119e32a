namespace TalveVio
{
    /// <summary>
    /// Helpers shared by the data pages.
    /// </summary>
    public static partial class App_DataPage
    {
        /// <summary>
        /// Maps the level unit description of the "# unit_type" setting to the short unit shown
        /// next to levels and distances. An unknown description gives an empty string.
        /// </summary>
        public static string GetLXUnit(string description)
        {
            string unit = "";
            switch (description)
            {
                case "Millimetres":
                    unit = "mm";
                    break;
                case "Centimetres":
                    unit = "cm";
                    break;
                case "Metres":
                    unit = "m";
                    break;
                case "Inches":
                    unit = "in";
                    break;
                case "Feet":
                    unit = "ft";
                    break;
            }
            return unit;
        }
    }
}
