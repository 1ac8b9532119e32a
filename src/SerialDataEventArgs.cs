using System;

namespace TalveVio
{
    /// <summary>
    /// FUNCTION: Event args class used to send serial data from event handler to GUI.
    /// NOTE: Inherits from EventArgs class.
    /// </summary>
    public class SerialDataEventArgs : EventArgs
    {
        /// <summary>
        /// received data
        /// </summary>
        public byte[] Data;

        /// <summary>
        /// Data may hold bytes received just before the port closed, so a handler should check Data
        /// as well as PortClosed.
        /// </summary>
        public bool PortClosed;

        /// <summary>
        /// The array is stored as given, without a copy.
        /// </summary>
        public SerialDataEventArgs(byte[] dataInByteArray, bool portClosed)
        {
            Data = dataInByteArray;
            PortClosed = portClosed;
        }
    }
}
