namespace TalveVio
{
    /// <summary>
    /// One row of a level radar echo curve saved as CSV: the distance, the echo amplitude and the
    /// stored background amplitude at that distance. CsvHelper writes the properties as columns in
    /// this order.
    /// </summary>
    public class EchoCurveLX
    {
        public double Range { get; set; }
        public int EchoCurve { get; set; }
        public int Background { get; set; }
    }
}
