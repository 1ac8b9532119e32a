/*
 * Computes, for a set of levels in a channel cross-section, the ratio of a mesh row's mean
 * velocity to its mean over a narrow centred window, and shows the results in a heat map and a
 * table whose rows can be deleted. The constructor turns the profile's shape number and parameters
 * into a polygon, a circle, or both, and clips the polygon at Level. It then lays a rectangular
 * mesh over the area and fills two flat per-node arrays: a height component from vertical cuts and
 * a width component from horizontal cuts, each passed through a material polynomial. Mesh limits
 * and meshes are fields that later helpers read, so they must be final before
 * GetLevelsForKFactors, FillTable and GenerateBitMap run. Accepting copies the remaining rows, as
 * displayed text, to the owning profile page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;

namespace TalveVio
{
    public partial class kFactorEstimationWindow : Window
    {
        //Channel profile
        ChannelProfilePage ChannelProfilePage;
        /// <summary>
        /// The page is kept after construction because accept writes the finished table back into
        /// it and GetComboHeightVelocity reads its xLow and xHigh; ChannelProfile supplies
        /// shapeNumber, parameters and, for shape 0, the raw coordinates.
        /// </summary>
        ChannelProfile ChannelProfile;

        //Level
        double Level;

        //Limits
        double xMin;
        /// <summary>
        /// Mesh bounds in profile units. They come from the crossings with Level, from the
        /// trapezoid geometry or from the circle diameter, depending on shape. Shapes above 3 never
        /// assign xMin, so it stays 0. GenerateBitMap, GetLevelsForKFactors and FillTable read
        /// these fields after the constructor has set them.
        /// </summary>
        double xMax;
        double yMin;
        double yMax;
        double SurfaceVelocity;

        //Mesh steps
        double StepX;
        /// <summary>
        /// Node spacing is the span divided by the requested number of intervals, so GetMesh
        /// normally yields intervals + 1 nodes per axis.
        /// </summary>
        double StepY;

        //Material
        int SelectedMaterialIndex;

        //Meshes
        double[] xMesh;
        /// <summary>
        /// Ascending node coordinates. Every per-node array here is flat and x-major, with index
        /// xIndex * yMesh.Length + yIndex; on a 3 by 4 mesh, node (2, 1) sits at 2 * 4 + 1 = 9.
        /// GetAverageVelocityPerRow reads these fields rather than parameters.
        /// </summary>
        double[] yMesh;

        //Colors
        System.Windows.Media.SolidColorBrush[] GradientBrush;
        /// <summary>
        /// Parallel to GradientBrush: Intensities[i] is the lower bound of the velocity band
        /// painted with GradientBrush[i], starting at 0.35 and rising by 0.01 per entry.
        /// </summary>
        double[] Intensities;

        //Profile parameters
        readonly double R;
        /// <summary>
        /// Shape dimensions from parameters: R is the circle radius, h2 the height of the
        /// trapezoid's lower corners, h1 its height above h2, d1 its top width and d2 its width at
        /// h2. Shape 3 reads only R. Being readonly, these and xCenter and yCenter can be assigned
        /// only in the constructor.
        /// </summary>
        readonly double h1;
        readonly double h2;
        readonly double d1;
        readonly double d2;
        readonly double xCenter;
        readonly double yCenter;

        /// <summary>
        /// The application's main window cast to MainWindow. It becomes the owner, supplies the
        /// unit list LXunits indexed by SelectedDeviceIndex, and has its Effect cleared when this
        /// window closes through either button.
        /// </summary>
        readonly MainWindow mw = (MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// Colour table for the heat map and legend, one '#'-prefixed hex entry per velocity band
        /// in rising order; CreateGradientBrush parses it, and entry order decides which colour a
        /// faster node gets.
        /// </summary>
        string brushes = "#132543#142849#162c4f#172f55#19325c#1b3662#1c3968#1e3d6f#1f4075#21447c#234783#254b89#274f90#295297#2b569e#2d59a1#305ba5#325ea8#3461ac#3764af#3966b3#3b69b7#3e6cba#406fbe#4271c1#4474c5#4777c8#497acc#4b7dcf#4e80d3#5082d6#5385da#5588dd#588be1#5a8ee5#5d91e8#5f93ec#6296ef#6499f3#679cf6#699ffa#6da1fa#70a3fa#73a5fa#77a7fa#7aa9f9#7eacf9#81aef9#84b0f9#88b2f9#8bb4f9#8eb6f8#92b8f8#95baf8#9abdf8#9fc0f8#a3c3f9#a8c6f9#adc9f9#b1ccf9#b6cff9#bbd2f9#bfd5fa#c4d8fa#c9dbfa#cddefa";

        /// <summary>
        /// All work happens here: geometry, meshes and per-node velocities are derived, the table
        /// is filled and the heat map drawn, and the window then shows itself. xPoints and yPoints
        /// are interval counts, nKFactor the number of table levels, minY the mesh bottom for
        /// non-circular shapes, and yOffset and xOffset the reference point FillTable uses for its
        /// centred window.
        /// </summary>
        public kFactorEstimationWindow(ChannelProfilePage channelProfilePage, double level, double surfaceVelocity, int selectedMaterialIndex, int xPoints, int yPoints, int nKFactor, double minY, double yOffset, double xOffset)
        {
            InitializeComponent();
            // Making the main window the owner keeps this window in front of it.
            Owner = mw;

            ChannelProfilePage = channelProfilePage;
            ChannelProfile = channelProfilePage.ChannelProfile;
            Level = level;
            SurfaceVelocity = surfaceVelocity;
            SelectedMaterialIndex = selectedMaterialIndex;

            // Must run before GenerateBitMap and DrawLegend, which index GradientBrush and
            // Intensities.
            CreateGradientBrush();

            // Shapes 3 and above carry the radius in parameters[0]; shapes 4 to 9 then fill h1,
            // h2, d1 and d2 below, while shape 3 leaves them at 0.
            if (ChannelProfile.shapeNumber >= 3)
            {
                R = ChannelProfile.parameters[0];

                if (ChannelProfile.shapeNumber == 4)
                {
                    h1 = ChannelProfile.parameters[1];
                    // Shape 4 needs only R and h1: the lower corners sit R high and both widths
                    // equal the diameter, so the trapezoid built below is a rectangle 2R wide.
                    h2 = R;
                    d1 = 2 * R;
                    d2 = d1;
                }
                else if (ChannelProfile.shapeNumber == 5)
                {
                    h1 = ChannelProfile.parameters[1];
                    h2 = R;
                    d1 = ChannelProfile.parameters[2];
                    // Shape 5 takes its top width from parameters[2], while the width at h2 stays
                    // the diameter.
                    d2 = 2 * R;
                }
                else if (ChannelProfile.shapeNumber == 6 || ChannelProfile.shapeNumber == 8)
                {
                    h1 = ChannelProfile.parameters[1];
                    h2 = ChannelProfile.parameters[2];
                    d1 = ChannelProfile.parameters[3];
                    // Shapes 6 and 8 read explicit heights and a single width shared by top and
                    // bottom.
                    d2 = d1;
                }
                else if (ChannelProfile.shapeNumber == 7 || ChannelProfile.shapeNumber == 9)
                {
                    h1 = ChannelProfile.parameters[1];
                    h2 = ChannelProfile.parameters[2];
                    d1 = ChannelProfile.parameters[3];
                    // Shapes 7 and 9 read all four dimensions, so top and bottom widths can
                    // differ.
                    d2 = ChannelProfile.parameters[4];
                }
            }

            // For shape 3 this collection stays empty; the circle branches below never read it.
            System.Windows.Media.PointCollection profilePointsCollection = new System.Windows.Media.PointCollection();
            System.Windows.Media.PointCollection pointsInLevel = new System.Windows.Media.PointCollection();

            //Compute a profile point collection
            //0 - Arbitrary polygonal
            //1,2,4-9
            if (ChannelProfile.shapeNumber == 0)
            {
                // Shape 0 takes the stored vertex lists as they are; the Level scan below walks
                // them from both ends.
                profilePointsCollection = GetPointCollection(ChannelProfile.xCoordinates, ChannelProfile.yCoordinates);
            }
            else if (ChannelProfile.shapeNumber == 1 || ChannelProfile.shapeNumber == 2)
            {
                // Shapes 1 and 2 get their vertices from the profile page.
                profilePointsCollection = ChannelProfilePage.GetShape12pointCollection(ChannelProfile);
            }
            else if (ChannelProfile.shapeNumber > 3)
            {
                // Shapes 4 to 9 become a four-point trapezoid: p1 and p4 are the top corners at h1
                // + h2, p2 and p3 the lower corners at h2, both pairs centred on xCenter. The
                // circle under h2 is handled separately further down.
                System.Windows.Point p1 = new System.Windows.Point();
                System.Windows.Point p2 = new System.Windows.Point();
                System.Windows.Point p3 = new System.Windows.Point();
                System.Windows.Point p4 = new System.Windows.Point();

                // The widest of d1, d2 and the diameter 2R fixes the bounding width and the
                // centre. Example: d1 = 4, d2 = 2, R = 1.5 gives p1 = (0, h1+h2), p2 = (1, h2), p3
                // = (3, h2), p4 = (4, h1+h2), xCenter = 2 and xMax = 4.
                if (d1 >= d2)
                {
                    if (d1 >= 2 * R)
                    {
                        p1.X = 0;
                        p1.Y = h1 + h2;
                        p2.X = d1 / 2 - d2 / 2;
                        p2.Y = h2;
                        p3.X = d1 / 2 + d2 / 2;
                        p3.Y = h2;
                        p4.X = d1;
                        p4.Y = h1 + h2;

                        xCenter = d1 / 2;
                        yCenter = R;

                        xMax = d1;
                        yMax = h1 + h2;
                    }
                    else
                    {
                        // When the diameter is wider than both widths, the trapezoid is centred on
                        // x = R and the bounds span the diameter.
                        p1.X = R - d1 / 2;
                        p1.Y = h1 + h2;
                        p2.X = R - d2 / 2;
                        p2.Y = h2;
                        p3.X = R + d2 / 2;
                        p3.Y = h2;
                        p4.X = R + d1 / 2;
                        p4.Y = h1 + h2;

                        xCenter = R;
                        yCenter = R;

                        xMax = 2 * R;
                        yMax = h1 + h2;
                    }
                }
                else
                {
                    // With the lower width the larger, the same layout applies, with d2 or the
                    // diameter setting the bounds.
                    if (d2 >= 2 * R)
                    {
                        p1.X = d2 / 2 - d1 / 2;
                        p1.Y = h1 + h2;
                        p2.X = 0;
                        p2.Y = h2;
                        p3.X = d2;
                        p3.Y = h2;
                        p4.X = d2 / 2 + d1 / 2;
                        p4.Y = h1 + h2;

                        xCenter = d2 / 2;
                        yCenter = R;

                        xMax = d2;
                        yMax = h1 + h2;
                    }
                    else
                    {
                        p1.X = R - d1 / 2;
                        p1.Y = h1 + h2;
                        p2.X = R - d2 / 2;
                        p2.Y = h2;
                        p3.X = R + d2 / 2;
                        p3.Y = h2;
                        p4.X = R + d1 / 2;
                        p4.Y = h1 + h2;

                        xCenter = R;
                        yCenter = R;
                        
                        xMax = 2 * R;
                        yMax = h1 + h2;
                    }
                }

                // Added top-left, lower-left, lower-right, top-right, so walking from index 0 to
                // the end runs down one side and up the other, which the Level scan relies on.
                profilePointsCollection.Add(p1);
                profilePointsCollection.Add(p2);
                profilePointsCollection.Add(p3);
                profilePointsCollection.Add(p4);
            }

            //Get points in level
            double[] heightVelocity = new double[0];
            // Polygon and circle components; each stays empty when its branch does not run.
            double[] widthVelocity = new double[0];
            double[] comboHeightVelocity = new double[0];
            double[] comboWidthVelocity = new double[0];

            //If it's circle - omit this step
            if (ChannelProfile.shapeNumber != 3)
            {
                // The two end vertices are levelled to the higher of their heights by moving the
                // lower end straight up, so both ends share one top height. Example: first (0, 2)
                // and last (5, 3) make the first vertex (0, 3).
                System.Windows.Point lastp = new System.Windows.Point();

                //For the square channels and the Shape 5 and 8 - put the 0 level point at the left, for Shape 4 and 6 - at the right
                if (profilePointsCollection[0].Y < profilePointsCollection[profilePointsCollection.Count - 1].Y)
                {
                    lastp.X = profilePointsCollection[0].X;
                    lastp.Y = profilePointsCollection[profilePointsCollection.Count - 1].Y;
                    profilePointsCollection.RemoveAt(0);
                    profilePointsCollection.Insert(0, lastp);
                }
                else if (profilePointsCollection[0].Y > profilePointsCollection[profilePointsCollection.Count - 1].Y)
                {
                    lastp.X = profilePointsCollection[profilePointsCollection.Count - 1].X;
                    lastp.Y = profilePointsCollection[0].Y;
                    profilePointsCollection.RemoveAt(profilePointsCollection.Count - 1);
                    profilePointsCollection.Add(lastp);
                }

                int N = profilePointsCollection.Count;
                bool findFirst = false;
                bool findLast = false;
                System.Windows.Point tp1 = new System.Windows.Point();
                System.Windows.Point tp2 = new System.Windows.Point();

                // Scans inward from both ends at once: k walks from the start and N-k-1 from the
                // end. On each side, the first vertex at or below Level picks the segment toward
                // the other end that is cut by y = Level. A horizontal segment gives an infinite
                // or NaN x, so that hit is dropped and the scan moves on.
                for (int k = 0; k < N; k++)
                {
                    // These locals hide the d1 and d2 fields inside the loop; the fields keep
                    // their shape values.
                    double d1 = Level - profilePointsCollection[k].Y;
                    double d2 = Level - profilePointsCollection[N - k - 1].Y;

                    if (!findFirst && d1 >= 0)
                    {
                        // Example: segment (0, 3) to (1, 0) at Level 2 gives x = (1 / -3) * (2 -
                        // 3) + 0 ≈ 0.333.
                        tp1 = GetIntersectionPointWithHorizontalLine(profilePointsCollection[k].X, profilePointsCollection[k + 1].X, profilePointsCollection[k].Y, profilePointsCollection[k + 1].Y, Level);

                        if (!(Double.IsInfinity(tp1.X) || Double.IsNaN(tp1.X)))
                        {
                            findFirst = true;
                        }
                    }

                    if (!findLast && d2 >= 0)
                    {
                        tp2 = GetIntersectionPointWithHorizontalLine(profilePointsCollection[N - k - 1].X, profilePointsCollection[N - k - 2].X, profilePointsCollection[N - k - 1].Y, profilePointsCollection[N - k - 2].Y, Level);

                        if (!(Double.IsInfinity(tp2.X) || Double.IsNaN(tp2.X)))
                        {
                            findLast = true;
                        }
                    }
                }

                //For the circle and circle + trapezoid the limits are set when the profile is built
                if (ChannelProfile.shapeNumber < 3)
                {
                    // For shapes 0 to 2 the horizontal limits are the two crossings with Level,
                    // smaller first, whichever side each was found from.
                    if (tp1.X < tp2.X)
                    {
                        xMin = tp1.X;
                        xMax = tp2.X;
                    }
                    else
                    {
                        xMax = tp1.X;
                        xMin = tp2.X;
                    }

                    // For shape 2, xMin moves to the second vertex when it lies left of the first,
                    // and xMax to the second-to-last when it lies right of the last.
                    if (ChannelProfile.shapeNumber == 2)
                    {
                        if (profilePointsCollection[1].X < profilePointsCollection[0].X)
                        {
                            xMin = profilePointsCollection[1].X;
                        }

                        if (profilePointsCollection[profilePointsCollection.Count - 1].X < profilePointsCollection[profilePointsCollection.Count - 2].X)
                        {
                            xMax = profilePointsCollection[profilePointsCollection.Count - 2].X;
                        }
                    }

                    // The top is the lower of the two crossing heights; crossings that were found
                    // both sit at Level.
                    if (tp1.Y <= tp2.Y)
                    {
                        yMax = tp1.Y;
                    }
                    else
                    {
                        yMax = tp2.Y;
                    }
                }

                // yMin is the caller's minY for every non-circular shape, the trapezoid of shapes
                // 4 to 9 included.
                yMin = minY;
                // This is the same PointCollection object, not a copy, so the end-point writes
                // below also change profilePointsCollection.
                pointsInLevel = profilePointsCollection;

                if (ChannelProfile.shapeNumber < 3)
                {
                    // Shapes 0 to 2 replace the end vertices with the crossings, left one first,
                    // so the outline starts and ends on y = Level for the per-node scans.
                    if (tp1.X < tp2.X)
                    {
                        pointsInLevel[0] = tp1;
                        pointsInLevel[pointsInLevel.Count - 1] = tp2;
                    }
                    else
                    {
                        pointsInLevel[0] = tp2;
                        pointsInLevel[pointsInLevel.Count - 1] = tp1;
                    }
                }

                //Create meshes
                StepX = (xMax - xMin) / xPoints;
                // Example: xMin 0, xMax 4 and xPoints 40 give StepX 0.1 and, through GetMesh, 41
                // nodes.
                StepY = (yMax - yMin) / yPoints;

                xMesh = GetMesh(xMin, xMax, StepX);
                yMesh = GetMesh(yMin, yMax, StepY);

                heightVelocity = new double[xMesh.Length * yMesh.Length];
                widthVelocity = new double[xMesh.Length * yMesh.Length];

                // Height comes from vertical cuts through the outline, width from horizontal cuts;
                // both use the x-major flat layout of the mesh.
                heightVelocity = GetHeightVelocity(pointsInLevel, xMesh, yMesh, selectedMaterialIndex);
                widthVelocity = GetWidthVelocity(pointsInLevel, xMesh, yMesh, selectedMaterialIndex);
            }

            //For the Circle and the Circle+Trapezoid - compute separate functions
            if (ChannelProfile.shapeNumber > 2)
            {
                // For shapes 3 and above the circle centre sits R above y = 0, so its lowest point
                // is at y = 0.
                yCenter = R;

                //Fill mesh
                if (ChannelProfile.shapeNumber == 3)
                {
                    // A full circle: the mesh covers its bounding square, 0 to 2R on both axes.
                    xCenter = R;

                    xMax = 2 * ChannelProfile.parameters[0];
                    yMax = 2 * ChannelProfile.parameters[0];
                    xMin = 0;
                    yMin = 0;

                    //Create meshes
                    StepX = (xMax - xMin) / xPoints;
                    StepY = (yMax - yMin) / yPoints;

                    xMesh = GetMesh(xMin, xMax, StepX);
                    yMesh = GetMesh(yMin, yMax, StepY);
                }
                else
                {
                    //Circle and horizontal line intersection
                    //CC
                    if (2 * R > d1 && 2 * R > d2)
                    {
                        // The centre follows the widest part: at R when the diameter exceeds both
                        // widths, otherwise at half the wider width. When no branch matches, such
                        // as 2R equal to one width, the centre set while building the trapezoid
                        // stays.
                        xCenter = R;
                    }
                    //CD2
                    else if (2 * R > d1 && 2 * R < d2)
                    {
                        xCenter = (d2) / 2;
                    }
                    //CD1
                    else if (2 * R > d2 && 2 * R < d1)
                    {
                        xCenter = (d1) / 2;
                    }
                }

                comboHeightVelocity = new double[xMesh.Length * yMesh.Length];
                comboWidthVelocity = new double[xMesh.Length * yMesh.Length];

                // Circle components use parameters[0] as the radius and the same mesh, so their
                // indexes line up with the polygon arrays.
                comboHeightVelocity = GetCircleHeightVelocity(ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
                comboWidthVelocity = GetCircleWidthVelocity(ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
            }

            // Final height and width components that the rest of the constructor uses.
            double[] heightVelocity1 = new double[xMesh.Length * yMesh.Length];
            double[] widthVelocity2 = new double[xMesh.Length * yMesh.Length];

            if (ChannelProfile.shapeNumber < 3)
            {
                heightVelocity1 = heightVelocity;
                widthVelocity2 = widthVelocity;
            }
            else if (ChannelProfile.shapeNumber == 3)
            {
                heightVelocity1 = comboHeightVelocity;
                widthVelocity2 = comboWidthVelocity;
            }
            else
            {
                // For shapes 4 to 9 the width comes from the circle's horizontal chord up to h2
                // and from the trapezoid above it. The height entries zeroed here are all replaced
                // afterwards by GetComboHeightVelocity, which joins circle and trapezoid spans per
                // column.
                for (int i = 0; i < xMesh.Length; i++)
                {
                    for (int j = 0; j < yMesh.Length; j++)
                    {
                        //Lower segment is circular
                        if (yMesh[j] <= h2)
                        {
                            heightVelocity1[i * yMesh.Length + j] = 0;
                            widthVelocity2[i * yMesh.Length + j] = comboWidthVelocity[i * yMesh.Length + j];
                        }
                        //Upper segment is square or trapezoid
                        else
                        {
                            heightVelocity1[i * yMesh.Length + j] = 0;
                            widthVelocity2[i * yMesh.Length + j] = widthVelocity[i * yMesh.Length + j];
                        }
                    }
                }

                heightVelocity1 = GetComboHeightVelocity(pointsInLevel, ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
            }

            // The levels come from the yMin and yMax fields, so they are taken only after the mesh
            // bounds are final.
            double[] levelsForKFactors = GetLevelsForKFactors(yMesh, nKFactor);

            // Each node's velocity is the plain mean of its two components; the row means then
            // average each row over all columns, with nodes outside the profile counted as 0.
            double[] velocity = GetAverageVelocityPerPoint(heightVelocity1, widthVelocity2);
            double[] averageVelocityPerRow = GetAverageVelocityPerRow(velocity);

            // The table and the heat map read the same velocity array.
            FillTable(levelsForKFactors, xMesh, yMesh, velocity, yOffset, xOffset);
            GenerateBitMap(xMesh, yMesh, velocity);

            // The constructor shows the window itself, so creating the object is enough to display
            // it.
            Show();
        }

        /// <summary>
        /// Parses the colour table into brushes. The string begins with '#', so Split yields an
        /// empty first piece; that is why the arrays hold one fewer than the pieces and entry i
        /// reads piece i + 1. Intensities[i] is 0.35 plus 0.01 per earlier entry, built by repeated
        /// addition.
        /// </summary>
        private void CreateGradientBrush()
        {
            var temp = brushes.Split(new string[] { "#" }, StringSplitOptions.None);

            double intensity = 0.35;

            GradientBrush = new System.Windows.Media.SolidColorBrush[temp.Length - 1];
            Intensities = new double[temp.Length - 1];

            for (int i = 0; i < temp.Length - 1; i++)
            {
                System.Windows.Media.SolidColorBrush brush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#" + temp[i + 1]);
                GradientBrush[i] = brush;
                Intensities[i] = intensity;
                intensity += 0.01;
            }
        }

        /// <summary>
        /// Zips the coordinate arrays into points in order; x sets the count, so y must be at least
        /// as long.
        /// </summary>
        private System.Windows.Media.PointCollection GetPointCollection(double[] x, double[] y)
        {
            System.Windows.Media.PointCollection temp = new System.Windows.Media.PointCollection();

            for (int i = 0; i < x.Length; i++)
            {
                System.Windows.Point p = new System.Windows.Point();
                p.X = x[i];
                p.Y = y[i];
                temp.Add(p);
            }

            return temp;
        }

        /// <summary>
        /// Builds ascending nodes from min at spacing step, ceiling((max - min) / step + 1) of
        /// them. Example: 0 to 10 at 2.5 gives 5 nodes: 0, 2.5, 5, 7.5, 10. If rounding pushes the
        /// quotient slightly above a whole number, the ceiling adds one node past max, and the
        /// clamp at the end pulls that last node back to max.
        /// </summary>
        private double[] GetMesh(double min, double max, double step)
        {
            double st = Math.Ceiling((max - min) / step + 1);

            int stc = Convert.ToInt32(Math.Ceiling((max - min) / step + 1));

            double dzxt;

            // dzxt, when set, is how far stc steps overshoot max, and half of it is subtracted
            // from every node; when the two counts agree it is 0 and the nodes start exactly at
            // min.
            if (Convert.ToInt32(st) != stc)
            {
                dzxt = (stc * step) - max;
            }
            else
            {
                dzxt = 0;
            }

            double[] temp = new double[stc];

            for (int i = 0; i < st; i++)
            {
                temp[i] = min + (i * step) - (dzxt) / 2;
            }

            if (temp[temp.Length - 1] > max)
            {
                temp[temp.Length - 1] = max;
            }

            return temp;
        }

        /// <summary>
        /// Evaluates the infinite line through (x1, y1) and (x2, y2) at x; callers check that x
        /// lies within the segment. Equal x1 and x2 divide by zero and give an infinite or NaN y.
        /// Example: (0, 0) to (2, 4) at x = 1 gives y = 2.
        /// </summary>
        private System.Windows.Point GetIntersectionPointWithVerticalLine(double x1, double x2, double y1, double y2, double x)
        {
            double y = ((y2 - y1) / (x2 - x1)) * (x - x1) + y1;

            return new System.Windows.Point
            {
                X = x,
                Y = y
            };
        }

        /// <summary>
        /// Solves the same line for x at height y. Equal y1 and y2 give an infinite or NaN x, which
        /// the Level scan and GetWidthVelocity test for.
        /// </summary>
        private System.Windows.Point GetIntersectionPointWithHorizontalLine(double x1, double x2, double y1, double y2, double y)
        {
            double x = ((x2 - x1) / (y2 - y1)) * (y - y1) + x1;

            return new System.Windows.Point
            {
                X = x,
                Y = y
            };
        }

        /// <summary>
        /// Returns the two x where a horizontal line meets the circle, smaller first. Example: R 1,
        /// centre (1, 1), y 1.5 gives c = 0.25, discriminant 3 and x ≈ 0.134 and 1.866. A line
        /// missing the circle makes the square root NaN, so both entries are NaN and the swap
        /// compares false; a tangent line gives two equal values.
        /// </summary>
        private double[] GetCircleAndHorizontalLineIntersection(double R, double xCenter, double yCenter, double y)
        {
            double[] temp = new double[2];

            //https://math.stackexchange.com/questions/1582279/intersection-between-circle-and-complete-line
            //0 = a*x^2 + b*x + c
            //x = (-b + sqrt(b^2 - 4*a*c)) / 2*a

            //0 = 1*x^2 - 2xCenter*x + (y - yCenter)^2 - R^2 + xCenter^2 
            double a = 1;
            double b = -2 * xCenter;
            double c = (y - yCenter) * (y - yCenter) - R * R + xCenter * xCenter;

            temp[0] = (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a);
            temp[1] = (-b - Math.Sqrt(b * b - 4 * a * c)) / (2 * a);

            if (temp[0] > temp[1])
            {
                double temp1 = temp[0];
                temp[0] = temp[1];
                temp[1] = temp1;
            }

            return temp;
        }

        /// <summary>
        /// The horizontal case with axes swapped: the two y where a vertical line meets the circle,
        /// lower first, both NaN when the line misses.
        /// </summary>
        private double[] GetCircleAndVerticalLineIntersection(double R, double xCenter, double yCenter, double x)
        {
            double[] temp = new double[2];

            //https://math.stackexchange.com/questions/1582279/intersection-between-circle-and-complete-line
            //0 = a*x^2 + b*x + c
            //x = (-b + sqrt(b^2 - 4*a*c)) / 2*a

            //0 = 1*y^2 - 2yCenter*y + (x - xCenter)^2 - R^2 + yCenter^2 
            double a = 1;
            double b = -2 * yCenter;
            double c = (x - xCenter) * (x - xCenter) - R * R + yCenter * yCenter;

            temp[0] = (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a);
            temp[1] = (-b - Math.Sqrt(b * b - 4 * a * c)) / (2 * a);

            if (temp[0] > temp[1])
            {
                double temp1 = temp[0];
                temp[0] = temp[1];
                temp[1] = temp1;
            }

            return temp;
        }

        /// <summary>
        /// Maps a relative height h, 0 at the bottom of a cut and 1 at its top, through a
        /// fourth-degree polynomial chosen by material index. For material 0, h 0 gives 0.4143, h
        /// 0.5 about 0.921 and h 1 about 0.949. Any index other than 0, 1 or 2 returns 0.
        /// </summary>
        private double GetMaterialHeightVelocity(double h, int materialIndex)
        {
            double t = 0;
            double h2 = h * h;
            double h3 = h * h2;
            double h4 = h * h3;

            switch (materialIndex)
            {
                case 0:
                    t = -3.2965 * h4 + 7.5868 * h3 - 6.5695 * h2 + 2.8134 * h + 0.4143;
                    break;

                case 1:
                    t = -2.7652 * h4 + 5.5214 * h3 - 4.2645 * h2 + 2.1375 * h + 0.3167;
                    break;

                case 2:
                    t = -2.6958 * h4 + 5.2034 * h3 - 4.027 * h2 + 2.2759 * h + 0.1879;
                    break;
            }

            return t;
        }

        /// <summary>
        /// Same scheme across a horizontal cut, with w 0 at the left crossing and 1 at the right.
        /// For material 0 both ends give 0.71 and w 0.5 gives about 0.998. Any index other than 0,
        /// 1 or 2 returns 0.
        /// </summary>
        private double GetMaterialWidthVelocity(double w, int materialIndex)
        {
            double t = 0;
            double w2 = w * w;
            double w3 = w * w2;
            double w4 = w * w3;

            switch (materialIndex)
            {
                case 0:
                    t = -1.4064 * w4 + 2.8129 * w3 - 2.9095 * w2 + 1.5030 * w + 0.7100;
                    break;

                case 1:
                    t = -1.0401 * w4 + 2.0803 * w3 - 2.6925 * w2 + 1.6523 * w + 0.6510;
                    break;

                case 2:
                    t = -0.1089 * w4 + 0.2178 * w3 - 1.9123 * w2 + 1.8034 * w + 0.5614;
                    break;
            }

            return t;
        }

        /// <summary>
        /// For each node, cuts the outline with the vertical line through its x and keeps crossings
        /// whose x lies within the segment's x range. With one crossing the column runs from it up
        /// to the top mesh row; with two, from the lower to the upper. A node inside that span gets
        /// the height polynomial of its relative position, anything else 0.
        /// </summary>
        private double[] GetHeightVelocity(System.Windows.Media.PointCollection pointCollection, double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] temp = new double[xMesh.Length * yMesh.Length];
            double maxY = yMesh[yMesh.Length - 1];

            for (int j = 0; j < yMesh.Length; j++)
            {
                for (int i = 0; i < xMesh.Length; i++)
                {
                    double[] intersectionY = new double[2];
                    double[] intersectionX = new double[2];

                    intersectionY[0] = double.NaN;
                    intersectionY[1] = double.NaN;

                    int intersectionIndex = 0;
                    System.Windows.Point p1 = new System.Windows.Point();
                    System.Windows.Point p2 = new System.Windows.Point();
                    System.Windows.Point ip = new System.Windows.Point();

                    for (int k = 0; k < pointCollection.Count - 1; k++)
                    {
                        p1 = pointCollection[k];
                        p2 = pointCollection[k + 1];
                        ip = GetIntersectionPointWithVerticalLine(p1.X, p2.X, p1.Y, p2.Y, xMesh[i]);

                        // The hit counts only when x lies between the segment's two end x values,
                        // whichever end is on the left.
                        if ((p1.X <= p2.X && p1.X <= ip.X && p2.X >= ip.X) || (p2.X <= p1.X && p2.X <= ip.X && p1.X >= ip.X))
                        {
                            intersectionY[intersectionIndex] = ip.Y;
                            intersectionX[intersectionIndex] = ip.X;
                            intersectionIndex++;
                        }
                    }

                    //If one of the intersections is NaN
                    if ((double.IsNaN(intersectionY[0]) && !double.IsNaN(intersectionY[1])) || (!double.IsNaN(intersectionY[0]) && double.IsNaN(intersectionY[1])))
                    {
                        double minY = 0;
                        double maxY1 = 0;

                        if (!double.IsNaN(intersectionY[0]))
                        {
                            minY = intersectionY[0];
                        }
                        else
                        {
                            minY = intersectionY[1];
                        }

                        maxY1 = maxY;

                        // Worked case: a crossing at 1, top row 3 and node at 2 give (2 - 1) / (3
                        // - 1) = 0.5, which material 0 maps to about 0.921. Equal bounds give 0
                        // instead of a division by zero.
                        if (maxY1 == minY || yMesh[j] < minY || yMesh[j] > maxY1)
                        {
                            temp[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            double normalizedValue = (yMesh[j] - minY) / (maxY1 - minY);
                            temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                        }
                    }
                    //If both points are intersection points
                    else
                    {
                        double minY = Math.Min(intersectionY[0], intersectionY[1]);
                        double maxY1 = Math.Max(intersectionY[0], intersectionY[1]);

                        // Two crossings both at 0 are treated as an open column whose top moves to
                        // the highest mesh row.
                        if (maxY1 == 0 && minY == maxY1)
                        {
                            maxY1 = maxY;
                        }

                        if (maxY1 == minY || yMesh[j] < minY || yMesh[j] > maxY1)
                        {
                            temp[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            double normalizedValue = (yMesh[j] - minY) / (maxY1 - minY);
                            temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                        }
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Row by row, collects in outline order each point where the row's line crosses a segment
        /// within that segment's y range, skipping infinite and NaN points from horizontal
        /// segments. Crossings are then paired, first with second, third with fourth, and each node
        /// whose x lies between a pair gets the width polynomial of its relative position. Nodes in
        /// no pair keep the array's default 0.
        /// </summary>
        private double[] GetWidthVelocity(System.Windows.Media.PointCollection pointCollection, double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] temp = new double[xMesh.Length * yMesh.Length];

            for (int i = 0; i < yMesh.Length; i++)
            {
                System.Windows.Media.PointCollection pointsCollection = new System.Windows.Media.PointCollection();

                for (int j = 0; j < pointCollection.Count - 1; j++)
                {
                    System.Windows.Point p1 = pointCollection[j];
                    System.Windows.Point p2 = pointCollection[j + 1];
                    System.Windows.Point ip = GetIntersectionPointWithHorizontalLine(p1.X, p2.X, p1.Y, p2.Y, yMesh[i]);

                    if (!double.IsNaN(ip.X) && !double.IsNaN(ip.Y) && !double.IsInfinity(ip.X) && !double.IsInfinity(ip.Y))
                    {
                        if ((p1.Y <= p2.Y && p1.Y <= ip.Y && p2.Y >= ip.Y) || (p2.Y <= p1.Y && p2.Y <= ip.Y && p1.Y >= ip.Y))
                        {
                            pointsCollection.Add(ip);
                        }
                    }
                }

                for (int j = 0; j < pointsCollection.Count - 1; j++)
                {
                    System.Windows.Point p1 = pointsCollection[j];
                    System.Windows.Point p2 = pointsCollection[j + 1];

                    for (int k = 0; k < xMesh.Length; k++)
                    {
                        // j % 2 == 0 selects pairs (0,1), (2,3) and so on, and the x test requires
                        // the pair's first crossing to be the left one. Example: crossings at 1
                        // and 3 with a node at 2 give 0.5, about 0.998 for material 0.
                        if (j % 2 == 0 && p1.X != p2.X && xMesh[k] >= p1.X && xMesh[k] <= p2.X)
                        {
                            double relativeValue = (xMesh[k] - p1.X) / (p2.X - p1.X);
                            temp[k * yMesh.Length + i] = GetMaterialWidthVelocity(relativeValue, materialIndex);
                        }
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Horizontal cuts through the circle alone: in each row, nodes between the two crossings
        /// get the width polynomial and the rest 0. A row missing the circle has NaN crossings, and
        /// every comparison with NaN is false, so the whole row is 0; a tangent row fails the
        /// inequality test and is 0 too.
        /// </summary>
        private double[] GetCircleWidthVelocity(double[] parameters, double xCenter, double yCenter, double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] temp = new double[xMesh.Length * yMesh.Length];

            for (int i = 0; i < yMesh.Length; i++)
            {
                //Find the intersection
                double[] horLineAndCircleIP = GetCircleAndHorizontalLineIntersection(parameters[0], xCenter, yCenter, yMesh[i]);

                for (int j = 0; j < xMesh.Length; j++)
                {
                    if (xMesh[j] >= horLineAndCircleIP[0] && xMesh[j] <= horLineAndCircleIP[1] && horLineAndCircleIP[0] != horLineAndCircleIP[1])
                    {
                        double t = (xMesh[j] - horLineAndCircleIP[0]) / (horLineAndCircleIP[1] - horLineAndCircleIP[0]);
                        temp[j * yMesh.Length + i] = GetMaterialWidthVelocity(t, materialIndex);
                    }
                    else
                    {
                        temp[j * yMesh.Length + i] = 0;
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Vertical cuts through the circle: in each column, nodes between the lower and upper
        /// crossing get the height polynomial of their relative height, others 0. For shape 3 this
        /// is the whole height component.
        /// </summary>
        private double[] GetCircleHeightVelocity(double[] parameters, double xCenter, double yCenter, double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] temp = new double[xMesh.Length * yMesh.Length];

            for (int i = 0; i < xMesh.Length; i++)
            {
                double[] vertLineAndCircleIP = GetCircleAndVerticalLineIntersection(parameters[0], xCenter, yCenter, xMesh[i]);

                for (int j = 0; j < yMesh.Length; j++)
                {
                    if (yMesh[j] >= vertLineAndCircleIP[0] && yMesh[j] <= vertLineAndCircleIP[1] && vertLineAndCircleIP[0] != vertLineAndCircleIP[1])
                    {
                        double t = (yMesh[j] - vertLineAndCircleIP[0]) / (vertLineAndCircleIP[1] - vertLineAndCircleIP[0]);
                        temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(t, materialIndex);
                    }
                    else
                    {
                        temp[i * yMesh.Length + j] = 0;
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Joins the circle up to h2 and the trapezoid above it into vertical spans per column. For
        /// each node it finds the circle crossings, capped at h2, and up to two trapezoid
        /// crossings, then picks a case: trapezoid only, circle only, or both. When the capped
        /// circle top equals the trapezoid's lowest crossing, the pieces form one span from circle
        /// bottom to trapezoid top; otherwise each piece is normalised on its own.
        /// </summary>
        private double[] GetComboHeightVelocity(System.Windows.Media.PointCollection pointCollection, double[] parameters, double xCenter, double yCenter, double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] temp = new double[xMesh.Length * yMesh.Length];
            double maxY = yMesh[yMesh.Length - 1];

            for (int j = 0; j < yMesh.Length; j++)
            {
                for (int i = 0; i < xMesh.Length; i++)
                {
                    //Get for the circle and line
                    double[] temp1 = GetCircleAndVerticalLineIntersection(parameters[0], xCenter, yCenter, xMesh[i]);
                    double[] trapezoidY = new double[2];
                    double[] trapezoidX = new double[2];

                    trapezoidY[0] = double.NaN;
                    trapezoidY[1] = double.NaN;
                    // These X slots start at the profile page's xLow and xHigh and are overwritten
                    // by crossings found; only trapezoidY decides the cases below.
                    trapezoidX[0] = ChannelProfilePage.xLow;
                    trapezoidX[1] = ChannelProfilePage.xHigh;

                    int k = 0;

                    System.Windows.Point p1 = new System.Windows.Point();
                    System.Windows.Point p2 = new System.Windows.Point();
                    System.Windows.Point p3 = new System.Windows.Point();

                    for (int ii = 0; ii < pointCollection.Count - 1; ii++)
                    {
                        p1 = pointCollection[ii];
                        p2 = pointCollection[ii + 1];
                        p3 = GetIntersectionPointWithVerticalLine(p1.X, p2.X, p1.Y, p2.Y, xMesh[i]);

                        if ((p1.X <= p2.X && p1.X <= p3.X && p2.X >= p3.X) || (p2.X <= p1.X && p2.X <= p3.X && p1.X >= p3.X))
                        {
                            trapezoidY[k] = p3.Y;
                            trapezoidX[k] = p3.X;
                            k++;
                        }
                    }

                    //If both vertical intersection are NaN - then we're outside the circle - below
                    if (double.IsNaN(temp1[0]) && double.IsNaN(temp1[1]))
                    {
                        // Outside the circle only the trapezoid counts. The point list has no top
                        // edge, so where the top is at least as wide as the bottom, a column here
                        // crosses one side only: that crossing is the bottom and the highest mesh
                        // row the top.
                        double minY = 0;
                        double maxY1 = 0;
                        
                        //LD1, LD2, LD3
                        if (d1 >= d2)
                        {
                            if (double.IsNaN(trapezoidY[0]))
                            {
                                minY = trapezoidY[1];
                            }
                            else
                            {
                                minY = trapezoidY[0];
                            }

                            maxY1 = maxY;
                        }
                        //Everything else
                        else
                        {
                            // Otherwise the span lies between both crossings; if both sit at h2
                            // the column crosses only the flat bottom, so its top moves to the
                            // highest mesh row.
                            minY = Math.Min(trapezoidY[0], trapezoidY[1]);
                            maxY1 = Math.Max(trapezoidY[0], trapezoidY[1]);

                            if (maxY1 == h2 && minY == maxY1)
                            {
                                maxY1 = maxY;
                            }
                        }

                        if (maxY1 == minY || yMesh[j] > maxY1 || yMesh[j] < minY)
                        {
                            temp[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            double normalizedValue = (yMesh[j] - minY) / (maxY1 - minY);
                            temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                        }
                    }
                    //If both trapezoid intersection are NaN
                    else if (double.IsNaN(trapezoidY[0]) && double.IsNaN(trapezoidY[1]))
                    {
                        double minY = 0;
                        double maxY1 = 0;

                        // Circle only: the column runs between its two circle crossings, with the
                        // top capped at h2 where the trapezoid begins.
                        minY = Math.Min(temp1[0], temp1[1]);
                        maxY1 = Math.Max(temp1[0], temp1[1]);

                        if (maxY1 > h2)
                        {
                            maxY1 = h2;
                        }

                        if (maxY1 == minY || yMesh[j] > maxY1 || yMesh[j] < minY)
                        {
                            temp[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            double normalizedValue = (yMesh[j] - minY) / (maxY1 - minY);
                            temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                        }

                    }
                    else if ((double.IsNaN(trapezoidY[0]) && !double.IsNaN(trapezoidY[1])) || (!double.IsNaN(trapezoidY[0]) && double.IsNaN(trapezoidY[1])))
                    {
                        // One trapezoid crossing plus the circle: span 1 runs from that crossing
                        // to the top mesh row, span 2 is the circle capped at h2. Example: circle
                        // 0.2 to 1.0 capped at h2 = 1.0 and a trapezoid crossing at 1.0 join into
                        // one span from 0.2 to the top row; with a gap, a node uses whichever span
                        // holds it and otherwise gets 0.
                        double minY1 = 0;
                        double maxY1 = 0;

                        double minY2 = 0;
                        double maxY2 = 0;

                        if (!double.IsNaN(trapezoidY[0]))
                        {
                            minY1 = trapezoidY[0];
                        }
                        else
                        {
                            minY1 = trapezoidY[1];
                        }

                        maxY1 = maxY;
                        minY2 = Math.Min(temp1[0], temp1[1]);
                        maxY2 = Math.Max(temp1[0], temp1[1]);

                        if (maxY2 > h2)
                        {
                            maxY2 = h2;
                        }

                        if (maxY2 == minY1)
                        {
                            if (maxY1 == minY2 || yMesh[j] < minY2 || yMesh[j] > maxY1)
                            {
                                temp[i * yMesh.Length + j] = 0;
                            }
                            else
                            {
                                double normalizedValue = (yMesh[j] - minY2) / (maxY1 - minY2);
                                temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                            }
                        }
                        else
                        {
                            if (yMesh[j] >= minY1 && yMesh[j] <= maxY1)
                            {
                                if (maxY1 == minY1)
                                {
                                    temp[i * yMesh.Length + j] = 0;
                                }
                                else
                                {
                                    double normalizedValue = (yMesh[j] - minY1) / (maxY1 - minY1);
                                    temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                                }
                            }
                            else if (yMesh[j] >= minY2 && yMesh[j] <= maxY2)
                            {
                                if (maxY2 == minY2)
                                {
                                    temp[i * yMesh.Length + j] = 0;
                                }
                                else
                                {
                                    double normalizedValue = (yMesh[j] - minY2) / (maxY2 - minY2);
                                    temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                                }
                            }
                            else
                            {
                                temp[i * yMesh.Length + j] = 0;
                            }
                        }
                    }
                    else if (!double.IsNaN(trapezoidY[0]) && !double.IsNaN(trapezoidY[1]))
                    {
                        // Both trapezoid crossings plus the circle: the same joining rule, with
                        // the trapezoid span between its two crossings, widened to the top row
                        // when both sit at h2.
                        double minY1 = 0;
                        double maxY1 = 0;

                        double minY2 = 0;
                        double maxY2 = 0;

                        minY1 = Math.Min(trapezoidY[0], trapezoidY[1]);
                        maxY1 = Math.Max(trapezoidY[0], trapezoidY[1]);

                        if (maxY1 == h2 && minY1 == maxY1)
                        {
                            maxY1 = maxY;
                        }

                        minY2 = Math.Min(temp1[0], temp1[1]);
                        maxY2 = Math.Max(temp1[0], temp1[1]);

                        if (maxY2 > h2)
                        {
                            maxY2 = h2;
                        }

                        if (maxY2 == minY1)
                        {
                            if (maxY1 == minY2 || yMesh[j] < minY2 || yMesh[j] > maxY1)
                            {
                                temp[i * yMesh.Length + j] = 0;
                            }
                            else
                            {
                                double normalizedValue = (yMesh[j] - minY2) / (maxY1 - minY2);
                                temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                            }
                        }
                        else
                        {
                            if (yMesh[j] >= minY1 && yMesh[j] <= maxY1)
                            {
                                if (minY1 == maxY1)
                                {
                                    temp[i * yMesh.Length + j] = 0;
                                }
                                else
                                {
                                    double normalizedValue = (yMesh[j] - minY1) / (maxY1 - minY1);
                                    temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                                }
                            }
                            else if (yMesh[j] >= minY2 && yMesh[j] <= maxY2)
                            {
                                if (minY2 == maxY2)
                                {
                                    temp[i * yMesh.Length + j] = 0;
                                }
                                else
                                {
                                    double normalizedValue = (yMesh[j] - minY2) / (maxY2 - minY2);
                                    temp[i * yMesh.Length + j] = GetMaterialHeightVelocity(normalizedValue, materialIndex);
                                }
                            }
                            else
                            {
                                temp[i * yMesh.Length + j] = 0;
                            }
                        }
                    }
                }
            }

            return temp;
        }

        /// <summary>
        /// Averages height and width components node by node; both arrays share the flat layout and
        /// length. Example: 0.921 and 0.998 give 0.9595.
        /// </summary>
        private double[] GetAverageVelocityPerPoint(double[] heightVelocity, double[] widthVelocity)
        {
            double[] temp = new double[heightVelocity.Length];

            for (int i = 0; i < heightVelocity.Length; i++)
            {
                temp[i] = (heightVelocity[i] + widthVelocity[i]) / 2;
            }

            return temp;
        }

        /// <summary>
        /// Mean of each mesh row over all columns, read through the xMesh and yMesh fields, so it
        /// must follow mesh construction; nodes outside the profile count as 0 and lower the mean.
        /// </summary>
        private double[] GetAverageVelocityPerRow(double[] velocity)
        {
            double[] temp = new double[yMesh.Length];

            for (int i = 0; i < yMesh.Length; i++)
            {
                for (int j = 0; j < xMesh.Length; j++)
                {
                    temp[i] += velocity[j * yMesh.Length + i];
                }

                temp[i] = temp[i] / (xMesh.Length);
            }

            return temp;
        }

        /// <summary>
        /// Paints one kw by kh pixel block per node into a System.Drawing bitmap, converts it to a
        /// WPF image on canvas_heatMap, draws the legend and scales the image to fit. Block sizes
        /// follow the aspect of the bounds: the longer axis gets about canvas size over node count
        /// pixels, at least 1, and the shorter axis that times the ratio.
        /// </summary>
        private void GenerateBitMap(double[] xMesh, double[] yMesh, double[] velocity)
        {
            double H = canvas_heatMap.Height;
            double W = canvas_heatMap.Width;

            int kh = 0;
            int kw = 0;

            double k;
            double dx = xMax - xMin;
            double dy = yMax - yMin;
            double min = 1;

            // Example: W 400, 101 columns, dx 4, dy 1 give kw = round(3.96) = 4, k = 0.25, kh = 1.
            // Had kh rounded below 1, it would be forced to 1 and kw recomputed as 1 / k.
            if (dx > dy)
            {
                k = dy / dx;
                kw = Convert.ToInt32(W / xMesh.Length);

                if (kw < 1)
                {
                    kw = 1;
                }

                kh = Convert.ToInt32(k * kw);

                if (kh < 1)
                {
                    kh = 1;
                    kw = Convert.ToInt32(kh / k);
                }
            }
            else if (dx <= dy)
            {
                k = dx / dy;
                kh = Convert.ToInt32(H / yMesh.Length);

                if (kh < 1)
                {
                    kh = 1;
                }

                kw = Convert.ToInt32(k * kh);

                if (kw < 1)
                {
                    kw = 1;
                    kh = Convert.ToInt32(kw / k);
                }
            }

            // One extra block plus a pixel on each axis leaves room for the row offset: row j is
            // drawn from (rows - j) * kh, so the lowest mesh row lands at the bottom and the first
            // kh pixel rows keep the background.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(kw * xMesh.Length + kw + 1, kh * yMesh.Length + kh + 1);

            //Fill the background with the darkest color
            using (System.Drawing.Graphics gfx = System.Drawing.Graphics.FromImage(bitmap))
            {
                System.Drawing.SolidBrush solidBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 19, 37, 67));
                gfx.FillRectangle(solidBrush, 0, 0, bitmap.Width, bitmap.Height);
            }

            for (int i = 0; i < xMesh.Length; i++)
            {
                for (int j = 0; j < yMesh.Length; j++)
                {
                    double v = velocity[i * yMesh.Length + j];

                    // min tracks the smallest positive velocity, starting at 1, for the legend's
                    // lower label; values above 1 are clipped only for choosing a colour.
                    if (v <= min && v > 0)
                    {
                        min = v;
                    }

                    if (v > 1)
                    {
                        v = 1;
                    }

                    //We're inverting y-axis - so we can see from bank to top
                    System.Windows.Media.SolidColorBrush brush = GetBrush(v);
                    double x = i * kw;
                    double yt = (yMesh.Length - j) * kh;
                    // WPF and System.Drawing colours are different types, so the brush colour is
                    // copied channel by channel.
                    System.Drawing.Color color = System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);

                    for (int a = 0; a < kw; a++)
                    {
                        for (int b = 0; b < kh; b++)
                        {
                            bitmap.SetPixel((int)x + a, (int)yt + b, color);
                        }
                    }
                }
            }

            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = BitmapToImageSource(bitmap);
            image.Width = kw * xMesh.Length + 1;
            image.Height = kh * yMesh.Length + 1;

            canvas_heatMap.Children.Add(image);

            DrawLegend(min);

            //Scale to fit
            double scaleFactorW = W / image.Width;
            double scaleFactorH = H / image.Height;

            // One factor, the smaller of the two, scales both sides, so the image keeps its aspect
            // and fits within W by H.
            if (scaleFactorW <= scaleFactorH)
            {
                image.Width = image.Width * scaleFactorW;
                image.Height = image.Height * scaleFactorW;
            }
            else
            {
                image.Width = image.Width * scaleFactorH;
                image.Height = image.Height * scaleFactorH;
            }

            double height = image.Height;
            double width = image.Width;
            // X and Y centre the scaled size within W by H and are applied to canvas_heatMap
            // itself.
            double X = W / 2 - width / 2;
            double Y = H / 2 - height / 2;

            Canvas.SetLeft(canvas_heatMap, X);
            Canvas.SetTop(canvas_heatMap, Y);
        }

        /// <summary>
        /// Round-trips the bitmap through an in-memory BMP. Position is reset so decoding starts at
        /// the first byte, and OnLoad makes EndInit read the whole stream, so the image outlives
        /// the stream disposed when the using block ends.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            using (System.IO.MemoryStream memory = new System.IO.MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;
                System.Windows.Media.Imaging.BitmapImage bitmapimage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        /// <summary>
        /// Stacks one 4 by 20 rectangle per gradient brush, centred in canvas_legend, brush 0 at
        /// the bottom and the last at the top. Borders draw left and right sides, plus the bottom
        /// on the first and the top on the last, so the stack reads as one outlined bar. topY and
        /// bottomY record those end rectangles for placing the labels.
        /// </summary>
        private void DrawLegend(double min)
        {
            double height = 4;
            double width = 20;

            double fullHeight = height * GradientBrush.Length;

            double topY = 0;
            double bottomY = 0;

            for (int i = 0; i < GradientBrush.Length; i++)
            {
                System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
                rectangle.Height = height;
                rectangle.Width = width;
                rectangle.Fill = GradientBrush[i];
                rectangle.StrokeThickness = 2;
                rectangle.Stroke = GradientBrush[i];
                System.Windows.Controls.Border border = new System.Windows.Controls.Border();
                border.BorderBrush = System.Windows.Media.Brushes.White;

                if (i == 0)
                {
                    border.BorderThickness = new Thickness(1, 0, 1, 1);
                    bottomY = (canvas_legend.Height / 2) - (fullHeight / 2) + (GradientBrush.Length - 1 - i) * (height);
                }
                else if (i == GradientBrush.Length - 1)
                {
                    border.BorderThickness = new Thickness(1, 1, 1, 0);
                    topY = (canvas_legend.Height / 2) - (fullHeight / 2) + (GradientBrush.Length - 1 - i) * (height);
                }
                else
                {
                    border.BorderThickness = new Thickness(1, 0, 1, 0);
                }

                border.Child = rectangle;

                canvas_legend.Children.Add(border);
                Canvas.SetLeft(border, (canvas_legend.Width / 2) - (width / 2));
                Canvas.SetTop(border, (canvas_legend.Height / 2) - (fullHeight / 2) + (GradientBrush.Length - 1 - i) * (height));
            }

            // The upper label is fixed at 1.00 because colours clip at 1; the lower shows the
            // smallest positive velocity. DefaultThreadCurrentCulture is null unless assigned, and
            // a null provider makes ToString use the current culture.
            textblock_vHigh.Text = ("1.00");
            textblock_vLow.Text = ("≤" + min.ToString("0.00", System.Globalization.CultureInfo.DefaultThreadCurrentCulture));

            Canvas.SetTop(textblock_vHigh, topY - textblock_vHigh.Height);
            Canvas.SetTop(textblock_vLow, bottomY + textblock_vLow.Height - 10);
        }

        /// <summary>
        /// Finds the band holding value: below Intensities[0] gives the first brush, otherwise
        /// brush i where Intensities[i] &lt;= value &lt; Intensities[i+1]. Example: 0.365 lands in
        /// the second band. A value at or above the last bound matches no band and returns the
        /// empty SolidColorBrush created first.
        /// </summary>
        private System.Windows.Media.SolidColorBrush GetBrush(double value)
        {
            System.Windows.Media.SolidColorBrush brush = new System.Windows.Media.SolidColorBrush();

            for (int i = 0; i < Intensities.Length - 1; i++)
            {
                if (value < Intensities[0])
                {
                    brush = GradientBrush[0];
                }
                else if (value >= Intensities[i] && value < Intensities[i + 1])
                {
                    brush = GradientBrush[i];
                }
            }

            return brush;
        }
        
        /// <summary>
        /// Close runs first; the row controls remain in memory and are read afterwards to rebuild
        /// the profile page's table, whose save and discard buttons are then shown.
        /// </summary>
        private void button_accept_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            
            mw.Effect = null;

            FillProfilePageKFactorTable(stackpanel_kFactors);

            ChannelProfilePage.button_SaveChanges.Visibility = Visibility.Visible;
            ChannelProfilePage.button_DiscardChanges.Visibility = Visibility.Visible;

            mw.Activate();
        }

        /// <summary>
        /// Splits yMin to yMax into nKFactor equal bands and returns their midpoints, ascending.
        /// Example: yMin 0, yMax 2, nKFactor 4 give 0.25, 0.75, 1.25, 1.75. nKFactor 0 returns an
        /// empty array.
        /// </summary>
        private double[] GetLevelsForKFactors(double[] yMesh, int nKFactor)
        {
            double[] temp = new double[nKFactor];
            double yStep = (yMax - yMin) / nKFactor;

            double b = yStep / 2;

            b += yMin;

            for (int i = 0; i < nKFactor; i++)
            {
                temp[i] = b;
                b += yStep;
            }

            return temp;
        }

        /// <summary>
        /// For each level, finds the adjacent mesh rows bracketing it and uses the nearer, then
        /// divides that row's mean over all columns by its mean over a window around XOffset whose
        /// half-width grows with distance below yOffset. Levels and rows both ascend, so one pass
        /// with k advancing matches them in order; a level never bracketed keeps a 0 ratio. Rows
        /// are added highest level first.
        /// </summary>
        private void FillTable(double[] levels, double[] xMesh, double[] yMesh, double[] velocity, double yOffset, double XOffset)
        {
            textblock_levels.Text = "Level [" + mw.LXunits[mw.SelectedDeviceIndex] + "]";

            int k = 0;
            int m = levels.Length;

            // A 6 degree half-angle in radians. With yOffset 2 and level 0.5, l = 1.5 and the
            // half-width is 1.5 * tan 6° ≈ 0.158, so XOffset 1 gives xl ≈ 0.842 and xr ≈ 1.158.
            double angle = 6 * 3.14159 / 180;

            double[] temp = new double[m];

            double xC = XOffset;

            for (int i = 0; i < yMesh.Length - 1; i++)
            {
                if (k < levels.Length && yMesh[i] <= levels[k] && yMesh[i + 1] >= levels[k])
                {
                    int closestIndex;

                    // A level exactly midway between two rows takes the lower row.
                    if (Math.Abs(yMesh[i] - levels[k]) <= Math.Abs(yMesh[i + 1] - levels[k]))
                    {
                        closestIndex = i;
                    }
                    else
                    {
                        closestIndex = i + 1;
                    }

                    double l = yOffset - levels[k];
                    double xl = xC - l * Math.Tan(angle);
                    double xr = xC + l * Math.Tan(angle);

                    double n = 0;
                    double sum = 0;
                    double sum2 = 0;
                    // Nearest-column search: the starting threshold is xMax, and <= lets a later,
                    // equally near column win; if no column comes within xMax the index stays 0.
                    double minv = xMax;
                    double minv2 = xMax;
                    int minl = 0;
                    int minr = 0;

                    //Get average velocity at current level and get average velocity between Xl and Xr
                    for (int j = 0; j < xMesh.Length; j++)
                    {
                        sum += velocity[j * yMesh.Length + closestIndex];

                        if (Math.Abs(xl - xMesh[j]) <= minv)
                        {
                            minv = Math.Abs(xl - xMesh[j]);
                            minl = j;
                        }

                        if (Math.Abs(xr - xMesh[j]) <= minv2)
                        {
                            minv2 = Math.Abs(xr - xMesh[j]);
                            minr = j;
                        }
                    }

                    // The window covers columns minl up to but not including minr, or the single
                    // column when both ends coincide. A zero window sum becomes 1 before dividing
                    // by n.
                    if (minl == minr)
                    {
                        sum2 = velocity[minl * yMesh.Length + closestIndex];
                        n = 1;
                    }
                    else
                    {
                        for (int j = minl; j < minr; j++)
                        {
                            sum2 += velocity[j * yMesh.Length + closestIndex];
                            n += 1;
                        }
                    }

                    if (sum2 == 0)
                    {
                        sum2 = 1;
                    }

                    //Get average velocity
                    sum = sum / xMesh.Length;

                    sum2 = sum2 / n;
                    // Example: row mean 0.6 and window mean 0.8 give 0.75.
                    temp[k] = sum / sum2;
                    k += 1;
                }
            }

            //Add to table
            for (int i = 0; i < temp.Length; i++)
            {
                StackPanel stackPanel = new StackPanel();
                stackPanel.Orientation = Orientation.Horizontal;

                Border border1 = new Border();
                Border border2 = new Border();
                border1.Style = Resources["myBorder"] as Style;
                border2.Style = Resources["myBorder"] as Style;

                TextBlock textBlock1 = new TextBlock();
                TextBlock textBlock2 = new TextBlock();

                // Level precision follows the selected unit: three decimals for m, two for ft, one
                // for anything else.
                if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
                {
                    textBlock1.Text = levels[m - 1 - i].ToString("0.000");
                }
                else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
                {
                    textBlock1.Text = levels[m - 1 - i].ToString("0.00");
                }
                else
                {
                    textBlock1.Text = levels[m - 1 - i].ToString("0.0");
                }

                // The shown value is the ratio times two fixed factors, rounded to two decimals;
                // 0.75 becomes 0.71. This rounded text is what accept later copies.
                double tht = temp[m - 1 - i] * 0.925 * 1.023;
                textBlock2.Text = tht.ToString("0.00");

                textBlock1.Style = Resources["myTextblock"] as Style;
                textBlock2.Style = Resources["myTextblock"] as Style;

                border1.Child = textBlock1;
                border2.Child = textBlock2;

                // Child order matters: FillProfilePageKFactorTable reads Children[0] and
                // Children[1] as the level and value borders.
                stackPanel.Children.Add(border1);
                stackPanel.Children.Add(border2);

                Button button = new Button();
                button.Width = 75;
                button.Content = "Delete";
                button.Style = Resources["myButton"] as Style;
                // Each Delete button removes its own row through button_delete_Clicked.
                button.Click += button_delete_Clicked;

                stackPanel.Children.Add(button);
                stackpanel_kFactors.Children.Add(stackPanel);
            }
        }

        /// <summary>
        /// Clears the profile page's table, then rebuilds it from this window's remaining rows.
        /// Values are parsed back from the displayed strings with RegexFloatMatch.IsFloat rather
        /// than taken from the computed arrays, so they carry the display rounding; t1 and t2 start
        /// at 0.
        /// </summary>
        private void FillProfilePageKFactorTable(StackPanel panel)
        {
            ChannelProfilePage.EmptyTable(ChannelProfilePage.stackpanel_kFactor);

            int children = panel.Children.Count;

            double[] temp1 = new double[children];
            double[] temp2= new double[children];

            for (int i = 0; i < children; i++)
            {
                StackPanel firstLevel = (StackPanel)panel.Children[i];
                Border border1 = (Border)firstLevel.Children[0];
                Border border2 = (Border)firstLevel.Children[1];
                TextBlock textBlock1 = (TextBlock)border1.Child;
                TextBlock textBlock2 = (TextBlock)border2.Child;

                double t1 = 0;
                double t2 = 0;
                RegexFloatMatch.IsFloat(textBlock1.Text, out t1);
                RegexFloatMatch.IsFloat(textBlock2.Text, out t2);

                temp1[i] = t1;
                temp2[i] = t2;
            }

            // Levels and values go over as a tuple of two parallel arrays, highest level first as
            // displayed.
            ChannelProfilePage.CreateAndFillTables((temp1, temp2), ChannelProfilePage.stackpanel_kFactor);
        }

        /// <summary>
        /// Removes the row whose StackPanel holds the clicked button. Deleting here leaves the
        /// profile page untouched until accept copies the remaining rows.
        /// </summary>
        private void button_delete_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                StackPanel stackPanel = (StackPanel)button.Parent;

                for (int i = 0; i < stackpanel_kFactors.Children.Count; ++i)
                {
                    if (stackpanel_kFactors.Children[i] == stackPanel)
                    {
                        stackpanel_kFactors.Children.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Closes without touching the profile page, clears the main window's effect and returns
        /// focus to it.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
