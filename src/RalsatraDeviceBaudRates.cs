namespace TalveVio
{
    /// <summary>
    /// Baud-rate ordering shared by the device models.
    /// </summary>
    public static class RalsatraDeviceBaudRates
    {
        /// <summary>
        /// The given rate first, then the other rates of the list in list order. The given rate has
        /// to be one of the listed rates; otherwise the last listed rate is left out.
        /// </summary>
        public static int[] MostLikelyFirst(int[] baudrates, int baudrate)
        {
            int[] output = new int[baudrates.Length];
            output[0] = baudrate;
            int n = 1;
            for (int i = 0; i < baudrates.Length && n < output.Length; i++)
            {
                if (baudrates[i] != baudrate)
                {
                    output[n] = baudrates[i];
                    n++;
                }
            }
            return output;
        }
    }
}
