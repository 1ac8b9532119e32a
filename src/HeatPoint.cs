/*
 * A value type for one point, holding an integer X and Y position and a byte intensity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LiveCharts;

namespace TalveVio
{
    public struct HeatPoint
    {
        #region properties  
        public int X;
        public int Y;
        /// <summary>
        /// As a byte, the intensity ranges from 0 to 255.
        /// </summary>
        public byte Intensity;
        #endregion

        #region constructor  
        /// <summary>
        /// The fields stay public and can be changed after construction.
        /// </summary>
        public HeatPoint(int in_x, int in_y, byte in_intensity)
        {
            this.X = in_x;
            this.Y = in_y;
            this.Intensity = in_intensity;
        }
        #endregion
    }
}
