namespace TalveVio
{
    /// <summary>
    /// One row of a velocity radar echo curve (spectrum) saved as CSV: the velocity and the
    /// amplitudes of the incoming and the outgoing flow at that velocity.
    /// </summary>
    public class EchoCurveW
    {
        public double Velocity { get; set; }
        public int Incoming { get; set; }
        public int Outgoing { get; set; }
    }
}
