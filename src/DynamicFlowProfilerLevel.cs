/*
 * A plain data holder with only auto-properties and no logic: every scalar value is kept as a
 * string and the measurements as double arrays, so any parsing, validation or unit handling
 * happens in the code that fills or reads it.
 */
namespace TalveVio
{
    public class DynamicFlowProfilerLevel
    {
        public string sensorHeight { get; set; }
        public string level { get; set; }
        public string levelUnit { get; set; }
        public string velocityUnit { get; set; }
        /// <summary>
        /// Nine status slots, numbered 0 to 8, are separate properties rather than an array.
        /// </summary>
        public string status0 { get; set; }
        public string status1 { get; set; }
        public string status2 { get; set; }
        public string status3 { get; set; }
        public string status4 { get; set; }
        public string status5 { get; set; }
        public string status6 { get; set; }
        public string status7 { get; set; }
        public string status8 { get; set; }

        public string incoming0 { get; set; }
        public string incoming1 { get; set; }
        public string incoming2 { get; set; }
        public string incoming3 { get; set; }
        public string incoming4 { get; set; }

        public string outgoing0 { get; set; }
        public string outgoing1 { get; set; }
        public string outgoing2 { get; set; }
        public string outgoing3 { get; set; }
        public string outgoing4 { get; set; }

        /// <summary>
        /// Both arrays start as null and are set independently; nothing here keeps their lengths
        /// matched or checks that sortedMeasurements is sorted.
        /// </summary>
        public double[] sortedMeasurements { get; set; }
        public double[] originalMeasurements { get; set; }

    }
}
