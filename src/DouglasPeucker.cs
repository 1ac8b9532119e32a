/*
 * Simplifies a polyline with the Ramer–Douglas–Peucker method. douglasPeucker uses
 * pointToLineDistance to find the interior point farthest from the line through the first and last
 * points. If that distance exceeds epsilon, it splits there and recurses on both halves; otherwise
 * it keeps only the two end points.
 */
using System.Windows.Media;
using System.Windows;

namespace TalveVio
{
    class DouglasPeucker
    {
        /// <summary>
        /// For (0,0),(1,1),(2,0) with epsilon 0.5, (1,1) lies 1 from the line y=0. The list splits
        /// at index 1 into two two-point halves, each of which returns its ends, so all three
        /// points come back.
        /// </summary>
        public static PointCollection douglasPeucker(PointCollection pointCollection, double epsilon)
        {
            PointCollection result = new PointCollection();
            // Find the point with the maximum distance
            double dmax = -1;
            int index = -1;
            for(int i = 1; i < pointCollection.Count - 1; i++)
            {
                double d = pointToLineDistance(pointCollection[i], pointCollection[0], pointCollection[pointCollection.Count - 1]);
                // The strict comparison keeps the first index when two points tie for farthest.
                if (d > dmax)
                {
                    dmax = d;
                    index = i;
                }
            }
            // A largest distance exactly equal to epsilon does not split, so that point is
            // dropped.
            if(dmax > epsilon)
            {
                PointCollection pc1 = new PointCollection();
                PointCollection pc2 = new PointCollection();
                for(int i = 0; i <= index; i++)
                {
                    pc1.Add(pointCollection[i]);
                }
                // The split point goes into both halves so each half keeps it as an end point.
                for (int i = index; i < pointCollection.Count; i++)
                {
                    pc2.Add(pointCollection[i]);
                }
                PointCollection psc1 = douglasPeucker(pc1, epsilon);
                PointCollection psc2 = douglasPeucker(pc2, epsilon);
                // Concatenate two points collections
                for(int i = 0; i< psc1.Count; i++)
                {
                    result.Add(psc1[i]);
                }
                // Starts at 1 because psc2 begins with the split point, which psc1 already ended
                // with, so it appears once in the result.
                for(int i = 1; i < psc2.Count; i++)
                {
                    result.Add(psc2[i]);
                }
            }
            else
            {
                // Adding the first and the last point
                result.Add(pointCollection[0]);
                result.Add(pointCollection[pointCollection.Count - 1]);
            }
            return result;
        }

        public static double pointToLineDistance(Point p0, Point p1, Point p2)
        {
            double x = p0.X;
            double y = p0.Y;
            double x1 = p1.X;
            double y1 = p1.Y;
            double x2 = p2.X;
            double y2 = p2.Y;
            // Distance is measured to the infinite line through p1 and p2, not the segment; equal
            // X values are measured directly, since the slope would be infinite or NaN.
            if (x2 == x1)
            {
                if (y2 == y1)
                {
                    return System.Math.Sqrt((x - x1) * (x - x1) + (y - y1) * (y - y1));
                }
                return System.Math.Abs(x - x1);
            }
            // For p1=(0,0), p2=(2,2) and p0=(0,2): slope is 1 and b is 0, so d = |0+0-2|/√2 ≈
            // 1.414.
            double slope = (y2 - y1) / (x2 - x1);
            double b = -(slope * x1) + y1;
            double d = (System.Math.Abs((slope * x) + b - y)) / (System.Math.Sqrt(1 + (slope * slope)));
            return d;
        }





    }
}
