using System;
using System.Windows;
using System.Windows.Media;

namespace TalveVio 
{
    class WL_DouglasPeucker
    {
        /// <summary>
        /// Ramer-Douglas-Peucker simplification: keeps the two end points and recursively every
        /// point farther than epsilon from the chord between them. Needs at least two points.
        /// </summary>
        public static PointCollection douglasPeucker(PointCollection pointCollection, double epsilon) 
        {
            PointCollection resultList = new PointCollection();
            Double maxDistance = -1;
            int index = -1;

            // With exactly two points the loop never runs, maxDistance stays -1, and the two end
            // points are returned as they are.
            for (int i = 1; i < pointCollection.Count - 1; i++) 
            {
                // Get the distance of each point to the line between the first and the last point
                Double result = pointToLineDistance(pointCollection[i], pointCollection[0], pointCollection[pointCollection.Count - 1]);

                if (result > maxDistance) 
                {
                    maxDistance = result;
                    index = i;
                }
            }
            
            // If the maximum distance is smaller than the tolerance, then create a line with the first and the last point
            if (maxDistance > epsilon) 
            {
                PointCollection firstPart = new PointCollection();
                PointCollection secondPart = new PointCollection();

                for (int j = 0; j <= index; j++)
                {
                    firstPart.Add(pointCollection[j]);
                }
                for (int k = index; k < pointCollection.Count; k++)
                {
                    secondPart.Add(pointCollection[k]);
                }
                PointCollection firstPartResultList = douglasPeucker(firstPart, epsilon);
                PointCollection secondPartResultList = douglasPeucker(secondPart, epsilon);

                // The resulting points are added to result list
                for (int i = 0; i < firstPartResultList.Count; i++)
                {
                    resultList.Add(firstPartResultList[i]);
                }
                // Starts at 1 because the second part's first point is the split point already
                // added from the first part.
                for (int i = 1; i < secondPartResultList.Count; i++)
                {
                    resultList.Add(secondPartResultList[i]);
                }
            } 
            else 
            {
                resultList.Add(pointCollection[0]);
                resultList.Add(pointCollection[pointCollection.Count - 1]);
            }

            return resultList;
        }

        /*
         * This method calculates the distance between a point and a line
         */
        public static double pointToLineDistance(Point p0, Point p1, Point p2) 
        {
            double x0 = p0.X;
            double y0 = p0.Y;
            double x1 = p1.X;
            double y1 = p1.Y;
            double x2 = p2.X;
            double y2 = p2.Y;

            // A vertical chord has no finite slope, so the distance is just the horizontal offset.
            if (x2 == x1)
            {
                // A zero-length chord has no direction, so measure straight to its point.
                if (y2 == y1)
                {
                    return Math.Sqrt((x0 - x1) * (x0 - x1) + (y0 - y1) * (y0 - y1));
                }
                return Math.Abs(x0 - x1);
            }
        
            double k = (y2 - y1) / (x2 - x1);

            double b = y1 - k * x1;
            
            // Distance from a point to y = kx + b; e.g. for k = 1, b = 0 and point (0, 2): |0 + 0
            // - 2| / sqrt(2) ≈ 1.414.
            return Math.Abs(k * x0 + b - y0) / Math.Sqrt(1 + k * k);
        }
    }
}
