/*
 * Plain data holder grouping one logger identifier with its instrument and virtual measurement
 * lists.
 */
using System.Collections.Generic;

namespace TalveVio
{
    public class InstrumentsAndVirtual
    {
        public string LoggerId { get; set; }
        /// <summary>
        /// Both lists stay null until a caller assigns them.
        /// </summary>
        public List<SOPInstrument> Instruments { get; set; }
        public List<VirtualMeasurement> Measurement { get; set; }
        
    }

}
