namespace TalveVio
{
    /// <summary>
    /// Plain data passed from page to page through the wizard. The entries in parameters follow the
    /// order of the shape's input fields.
    /// </summary>
    public class ChannelProfile
    {
        public int shapeNumber { get; set; }
        public string unit { get; set; }
        public double[] parameters { get; set; }
        public double[] xCoordinates { get; set; }
        public double[] yCoordinates { get; set; }
        public double xOffset { get; set; }
        public double yOffset { get; set; }
        public double[] levels { get; set; }
        public double[] kFactors { get; set; }
    }
}
