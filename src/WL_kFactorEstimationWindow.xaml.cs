/*
 * Builds a velocity field over a rectangular mesh laid across a channel cross-section, derives k
 * factors for a set of levels from it, and shows the results as a heat map and an editable table.
 * The constructor does the whole job in order. It turns the profile into a polygon, a circle, or a
 * circle topped by a four-point leg section, and clips the polygon at the water line. It then
 * meshes the bounding box, evaluates material-specific quartic profiles along height and width for
 * every cell, averages the two, fills the table and draws the bitmap. Every velocity array stores
 * cell (i, j) at index i * yMesh.Length + j, and the mesh and bound fields must be set before the
 * table, legend and bitmap routines read them. Accept copies the rows still listed back to the
 * owning channel-profile page; cancel closes without copying.
 */
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.IO;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TalveVio
{
    public partial class WL_kFactorEstimationWindow : Window
    {
        //Main window
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;


        /// <summary>
        /// Owning page: its ChannelProfile supplies the geometry, its xLow, xHigh and shape helper
        /// are read, and on accept its k-factor table and Save/Discard buttons are updated.
        /// </summary>
        WL_ChannelProfilePage WL_ChannelProfilePage;

        ChannelProfile ChannelProfile;
        /// <summary>
        /// Water level as passed in; the constructor itself works from its level parameter.
        /// </summary>
        double Level;
        /// <summary>
        /// Bounds of the meshed box. For shapes below 3 they come from the water-line crossings and
        /// minY, and for the circle they are 0..2R. For shapes above 3 only xMax, yMax and yMin are
        /// set, so xMin keeps its default of zero.
        /// </summary>
        double xMin, xMax, yMin, yMax;
        double SurfaceVelocity;
        /// <summary>
        /// Cell spacing, the range divided by the requested point count, so each mesh holds about
        /// that count plus one values.
        /// </summary>
        double StepX, StepY;
        int SelectedMaterialIndex;

        /// <summary>
        /// Mesh coordinates; every velocity array is indexed i * yMesh.Length + j, with i over
        /// xMesh and j over yMesh, so one x column is contiguous.
        /// </summary>
        double[] xMesh, yMesh;

        /// <summary>
        /// Parallel arrays built by CreateGradientBrush: GradientBrush[i] is the colour for values
        /// from Intensities[i] up to the next intensity.
        /// </summary>
        SolidColorBrush[] GradientBrush;
        double[] Intensities;

        /// <summary>
        /// '#'-separated hex colour list read in order by CreateGradientBrush; the leading '#'
        /// makes the first split element empty.
        /// </summary>
        string brushes = "#132543#142849#162c4f#172f55#19325c#1b3662#1c3968#1e3d6f#1f4075#21447c#234783#254b89#" +
            "274f90#295297#2b569e#2d59a1#305ba5#325ea8#3461ac#3764af#3966b3#3b69b7#3e6cba#406fbe#4271c1#4474c5#" +
            "4777c8#497acc#4b7dcf#4e80d3#5082d6#5385da#5588dd#588be1#5a8ee5#5d91e8#5f93ec#6296ef#6499f3#679cf6#" +
            "699ffa#6da1fa#70a3fa#73a5fa#77a7fa#7aa9f9#7eacf9#81aef9#84b0f9#88b2f9#8bb4f9#8eb6f8#92b8f8#95baf8#" +
            "9abdf8#9fc0f8#a3c3f9#a8c6f9#adc9f9#b1ccf9#b6cff9#bbd2f9#bfd5fa#c4d8fa#c9dbfa#cddefa";

        /// <summary>
        /// Geometry for shapes 3 and above: R is the circle radius (parameters[0]), h2 the height
        /// where the leg section starts, h1 the leg section's height above it, d1 its width at the
        /// top (y = h1 + h2) and d2 its width at h2.
        /// </summary>
        double R;
        double h1, h2, d1, d2;
        /// <summary>
        /// Circle centre used by the circle intersections; yCenter ends up as R, and xCenter moves
        /// right when a leg width exceeds the diameter.
        /// </summary>
        double xCenter, yCenter;

        /// <summary>
        /// Upper cut-off of the wet region: cells above it get zero velocity, and the polygon's
        /// ends are lowered to it.
        /// </summary>
        double YOffset;

        /// <summary>
        /// Runs the whole estimation and shows the window, so callers only construct it. xPoints
        /// and yPoints set the mesh resolution and nKFactor the number of levels. minY is the mesh
        /// bottom for non-circle shapes, yOffset the surface cut-off, and xOffset the centre of the
        /// sampling band in FillTable.
        /// </summary>
        public WL_kFactorEstimationWindow(WL_ChannelProfilePage channelProfilePage, double level, double surfaceVelocity, int selectedMaterialIndex, int xPoints, int yPoints, int nKFactor, double minY, double yOffset, double xOffset)
        {
            InitializeComponent();
            // As owner, the main window keeps this window above it and is the window reactivated
            // when this one closes through its buttons.
            this.Owner = mw; //Parent is the main window


            this.WL_ChannelProfilePage = channelProfilePage;

            this.ChannelProfile = channelProfilePage.ChannelProfile;
            this.Level = level;
            this.SurfaceVelocity = surfaceVelocity;
            this.SelectedMaterialIndex = selectedMaterialIndex;
            this.YOffset = yOffset;

            // Must run before GenerateBitMap, which reads GradientBrush and Intensities through
            // GetBrush and DrawLegend.
            CreateGradientBrush();

            // Shapes 3 and above all start from a circle of radius parameters[0]; the branches
            // below differ in how many extra parameters they read, and shape 3 reads none, leaving
            // h1, h2, d1 and d2 at zero.
            if (ChannelProfile.shapeNumber >= 3)
            {
                R = ChannelProfile.parameters[0];

                if (ChannelProfile.shapeNumber == 4) //Closed legs parallel
                {
                    // Parallel legs: both widths equal the diameter and the legs start at the
                    // circle's centre height.
                    h1 = ChannelProfile.parameters[1];
                    h2 = R;
                    d1 = 2 * R;
                    d2 = d1;
                }
                else if (ChannelProfile.shapeNumber == 5) //Closed legs inwards
                {
                    h1 = ChannelProfile.parameters[1];
                    h2 = R;
                    d1 = ChannelProfile.parameters[2];
                    d2 = 2 * R;
                }
                else if (ChannelProfile.shapeNumber == 6 || ChannelProfile.shapeNumber == 8)
                {
                    // Shapes 6 and 8 carry their own h2 and one width shared by top and bottom, so
                    // the legs are vertical.
                    h1 = ChannelProfile.parameters[1];
                    h2 = ChannelProfile.parameters[2];
                    d1 = ChannelProfile.parameters[3];
                    d2 = d1;
                }
                else if (ChannelProfile.shapeNumber == 7 || ChannelProfile.shapeNumber == 9)
                {
                    // Shapes 7 and 9 give separate top and bottom widths, so the legs can slope
                    // either way.
                    h1 = ChannelProfile.parameters[1];
                    h2 = ChannelProfile.parameters[2];
                    d1 = ChannelProfile.parameters[3];
                    d2 = ChannelProfile.parameters[4];
                }
            }

            // pointCol becomes the open cross-section outline for every non-circle shape;
            // pointCol2 later refers to the same collection.
            PointCollection pointCol = new PointCollection();
            PointCollection pointCol2 = new PointCollection();

            // Shape 0 uses free coordinates, 1 and 2 are generated by the page, shape 3 adds no
            // points, and shapes above 3 get the four-point leg section built below.
            if (ChannelProfile.shapeNumber == 0)
                pointCol = GetPointCollection(ChannelProfile.xCoordinates, ChannelProfile.yCoordinates);
            else if (ChannelProfile.shapeNumber == 1 || ChannelProfile.shapeNumber == 2)
                pointCol = WL_ChannelProfilePage.GetShape12pointCollection(ChannelProfile);
            else if (ChannelProfile.shapeNumber > 3)
            {
                Point a = new Point();
                Point b = new Point();
                Point c = new Point();
                Point d = new Point();

                // The wider of d1 and d2 decides where x = 0 lies. Example: R = 1, h1 = 2, h2 = 1,
                // d1 = 3, d2 = 2 takes the first branch and gives a(0,3), b(0.5,1), c(2.5,1),
                // d(3,3) with the centre at (1.5, 1).
                if (d1 >= d2) //Legs AngleInwards and AngleOutwards
                {
                    if (d1 >= 2 * R)
                    {
                        a.X = 0;
                        a.Y = h1 + h2;
                        b.X = d1 / 2 - d2 / 2;
                        b.Y = h2;
                        c.X = d1 / 2 + d2 / 2;
                        c.Y = h2;
                        d.X = d1;
                        d.Y = h1 + h2;
                        xCenter = d1 / 2;
                        yCenter = R;
                        xMax = d1;
                        yMax = h1 + h2;
                    }
                    else
                    {
                        // Legs narrower than the diameter: x = 0 is the circle's left edge and the
                        // legs are centred on x = R.
                        a.X = R - d1 / 2;
                        a.Y = h1 + h2;
                        b.X = R - d2 / 2;
                        b.Y = h2;
                        c.X = R + d2 / 2;
                        c.Y = h2;
                        d.X = R + d1 / 2;
                        d.Y = h1 + h2;
                        xCenter = R;
                        yCenter = R;
                        xMax = 2 * R;
                        yMax = h1 + h2;
                    }
                }
                else
                {
                    if (d2 >= 2 * R)
                    {
                        // Legs narrowing upwards with a bottom wider than the circle: the bottom
                        // width sets the origin, so b sits at x = 0.
                        a.X = d2 / 2 - d1 / 2;
                        a.Y = h1 + h2;
                        b.X = 0;
                        b.Y = h2;
                        c.X = d2;
                        c.Y = h2;
                        d.X = d2 / 2 + d1 / 2;
                        d.Y = h1 + h2;
                        xCenter = d2 / 2;
                        yCenter = R;
                        xMax = d2;
                        yMax = h1 + h2;
                    }
                    else
                    {
                        a.X = R - d1 / 2;
                        a.Y = h1 + h2;
                        b.X = R - d2 / 2;
                        b.Y = h2;
                        c.X = R + d2 / 2;
                        c.Y = h2;
                        d.X = R + d1 / 2;
                        d.Y = h1 + h2;
                        xCenter = R;
                        yCenter = R;
                        xMax = 2 * R;
                        yMax = h1 + h2;
                    }
                }
                // Order a, b, c, d runs from top-left down the left leg, across and up the right
                // leg, giving the left-to-right outline the velocity routines walk.
                pointCol.Add(a);
                pointCol.Add(b);
                pointCol.Add(c);
                pointCol.Add(d);
            }

            // Empty defaults; only the arrays for the active shape family are filled below.
            double[] heightVelocity = new double[0];
            double[] widthVelocity = new double[0];
            double[] circleHeightVelocity = new double[0];
            double[] circleWidthVelocity = new double[0];

            // Everything except the plain circle is handled as a polygon first.
            if (ChannelProfile.shapeNumber != 3)
            {
                Point offsetPoint = new Point();

                // Equalizes the two end heights by raising the lower end to the other's Y, keeping
                // its X, so the outline ends at a common top.
                if (pointCol[0].Y < pointCol[pointCol.Count - 1].Y) //Trapezoid baseA < baseB
                {
                    offsetPoint.X = pointCol[0].X;
                    offsetPoint.Y = pointCol[pointCol.Count - 1].Y;
                    pointCol.RemoveAt(0);
                    pointCol.Insert(0, offsetPoint);
                }
                else if (pointCol[0].Y > pointCol[pointCol.Count - 1].Y) //Trapezoid baseA > baseB
                {
                    offsetPoint.X = pointCol[pointCol.Count - 1].X;
                    offsetPoint.Y = pointCol[0].Y;
                    pointCol.RemoveAt(pointCol.Count - 1);
                    pointCol.Add(offsetPoint);
                }

                // If the ends stand above the cut-off, both are lowered to yOffset with their X
                // kept; afterwards the ends share one Y no higher than yOffset.
                if (pointCol[0].Y > yOffset)
                {
                    offsetPoint.X = pointCol[0].X;
                    offsetPoint.Y = yOffset;
                    pointCol.RemoveAt(0);
                    pointCol.Insert(0, offsetPoint);
                    offsetPoint.X = pointCol[pointCol.Count - 1].X;
                    offsetPoint.Y = yOffset;
                    pointCol.RemoveAt(pointCol.Count - 1);
                    pointCol.Add(offsetPoint);
                }

                int n = pointCol.Count;
                bool firstIntersection = false;
                bool secondIntersection = false;
                Point checkPointA = new Point();
                Point checkPointB = new Point();
                // Searches from both ends at once for the segments crossing the water line level2,
                // the lower of level and yOffset. The first finite crossing found on each side is
                // kept. A horizontal segment yields NaN or infinity and is passed over.
                for (int i = 0; i < n; i++)
                {
                    double level2 = level;
                    if (level > yOffset)
                        level2 = yOffset;

                    double yDistance = level2 - pointCol[i].Y;
                    double yDistance2 = level2 - pointCol[n - i - 1].Y;
                    if ((!firstIntersection) && (yDistance >= 0))
                    {
                        // From the left, step i tests the segment ending at point i, or segment
                        // (0, 1) when i is 0.
                        int a = i > 0 ? i - 1 : i;
                        checkPointA = GetIntersectionPointWithHorizontalLine(pointCol[a].X, pointCol[a + 1].X, pointCol[a].Y, pointCol[a + 1].Y, level2);
                        if (!double.IsInfinity(checkPointA.X) && !double.IsNaN(checkPointA.X))
                            firstIntersection = true;
                    }
                    if ((!secondIntersection) && (yDistance2 >= 0))
                    {
                        // From the right, step i tests segment (n - i, n - i - 1), or the last
                        // segment (n - 1, n - 2) when i is 0.
                        int b = i > 0 ? n - i : n - i - 1;
                        checkPointB = GetIntersectionPointWithHorizontalLine(pointCol[b].X, pointCol[b - 1].X, pointCol[b].Y, pointCol[b - 1].Y, level2);
                        if (!double.IsInfinity(checkPointB.X) && !double.IsNaN(checkPointB.X))
                            secondIntersection = true;
                    }
                }

                // For free and generated shapes the water-line crossings set the horizontal
                // extent, sorted so that xMin is less than xMax.
                if (ChannelProfile.shapeNumber < 3)
                {
                    if (checkPointA.X < checkPointB.X)
                    {
                        xMin = checkPointA.X;
                        xMax = checkPointB.X;
                    }
                    else
                    {
                        xMax = checkPointA.X;
                        xMin = checkPointB.X;
                    }

                    // When the triangle's second point lies left of its first, xMin moves to that
                    // point's X; likewise xMax moves to the second-last point when the last point
                    // lies left of it.
                    if (ChannelProfile.shapeNumber == 2) //Triangle
                    {
                        if (pointCol[1].X < pointCol[0].X)
                            xMin = pointCol[1].X;
                        if (pointCol[pointCol.Count - 1].X < pointCol[pointCol.Count - 2].X)
                            xMax = pointCol[pointCol.Count - 2].X;
                    }
                    // yMax takes the lower crossing Y; both equal level2 when both crossings were
                    // found.
                    if (checkPointA.Y <= checkPointB.Y)
                        yMax = checkPointA.Y;
                    else
                        yMax = checkPointB.Y;
                }
                // minY sets the bottom for every non-circle shape, including those above 3.
                yMin = minY;

                // PointCollection is a class, so pointCol2 is the same object as pointCol and the
                // writes below change both.
                pointCol2 = pointCol;
                if (ChannelProfile.shapeNumber < 3)
                {
                    // The ends are replaced by the crossings so the outline stops at the water
                    // line; the leftmost crossing goes first to keep left-to-right order.
                    if (checkPointA.X < checkPointB.X)
                    {
                        pointCol2[0] = checkPointA;
                        pointCol2[pointCol2.Count - 1] = checkPointB;
                    }
                    else
                    {
                        pointCol2[0] = checkPointB;
                        pointCol2[pointCol2.Count - 1] = checkPointA;
                    }
                }

                // With the level above the cut-off the mesh still reaches the level, but the
                // velocity routines zero every row above YOffset.
                if (yOffset < level)
                    yMax = level;

                // Example: xMin 0, xMax 2 and xPoints 4 give StepX 0.5 and the mesh 0, 0.5, 1,
                // 1.5, 2.
                StepX = (xMax - xMin) / xPoints;
                StepY = (yMax - yMin) / yPoints;

                xMesh = GetMesh(xMin, xMax, StepX);
                yMesh = GetMesh(yMin, yMax, StepY);
                heightVelocity = new double[xMesh.Length * yMesh.Length];
                widthVelocity = new double[xMesh.Length * yMesh.Length];

                // Both calls walk pointCol2, which for shapes above 3 is only the four-point leg
                // section, so these values cover just the leg part there.
                heightVelocity = GetHeightVelocity(pointCol2, xMesh, yMesh, selectedMaterialIndex);
                widthVelocity = GetWidthVelocity(pointCol2, xMesh, yMesh, selectedMaterialIndex);
            }

            // Shapes 3 and above also need circle profiles over the same mesh.
            if (ChannelProfile.shapeNumber > 2) //Circle
            {
                yCenter = R;

                // The plain circle gets its own box, 0..2R in both directions, and its own mesh,
                // since no polygon mesh was built for it.
                if (ChannelProfile.shapeNumber == 3)
                {
                    xCenter = R;
                    xMax = 2 * ChannelProfile.parameters[0];
                    yMax = 2 * ChannelProfile.parameters[0];
                    xMin = 0;
                    yMin = 0;
                    StepX = (xMax - xMin) / xPoints;
                    StepY = (yMax - yMin) / yPoints;
                    xMesh = GetMesh(xMin, xMax, StepX);
                    yMesh = GetMesh(yMin, yMax, StepY);
                }
                else
                {
                    // Recentres the circle under the wider part. When a width equals the diameter
                    // exactly, none of these branches apply and xCenter keeps the value set with
                    // the leg points.
                    if ((2 * R > d1) && (2 * R > d2))
                        xCenter = R;
                    else if ((2 * R > d1) && (2 * R < d2))
                        xCenter = d2 / 2;
                    else if ((2 * R > d2) && (2 * R < d1))
                        xCenter = d1 / 2;
                }
                circleHeightVelocity = new double[xMesh.Length * yMesh.Length];
                circleWidthVelocity = new double[xMesh.Length * yMesh.Length];

                circleHeightVelocity = GetCircleHeightVelocity(ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
                circleWidthVelocity = GetCircleWidthVelocity(ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
            }

            // Cell arrays sized to the final mesh; for shapes above 3 they are filled cell by cell
            // below.
            double[] hV = new double[xMesh.Length * yMesh.Length];
            double[] wV = new double[xMesh.Length * yMesh.Length];

            if (ChannelProfile.shapeNumber < 3)
            {
                hV = heightVelocity;
                wV = widthVelocity;
            }
            else if (ChannelProfile.shapeNumber == 3)
            {
                hV = circleHeightVelocity;
                wV = circleWidthVelocity;
            }
            else
            {
                // Combined shapes: width values come from the circle chord at or below h2 and from
                // the leg polygon above it, so each row uses the horizontal section that contains
                // it.
                for (int i = 0; i < xMesh.Length; i++)
                {
                    for (int j = 0; j < yMesh.Length; j++)
                    {
                        if (yMesh[j] <= h2)
                        {
                            hV[i * yMesh.Length + j] = 0;
                            wV[i * yMesh.Length + j] = circleWidthVelocity[i * yMesh.Length + j];
                        }
                        else
                        {
                            hV[i * yMesh.Length + j] = 0;
                            wV[i * yMesh.Length + j] = widthVelocity[i * yMesh.Length + j];
                        }
                    }
                }

                // The height values are replaced whole by the combined routine, which follows each
                // column through both the circle and the legs.
                hV = GetComboHeightVelocity(pointCol2, ChannelProfile.parameters, xCenter, yCenter, xMesh, yMesh, selectedMaterialIndex);
            }

            //Get levels for each K Factor
            double[] levels = GetLevelsForKFactors(yMesh, nKFactor);

            //Get average velocity for each point
            double[] velocity = GetAverageVelocityPerPoint(hV, wV);

            //Get average velocity for each row
            double[] averageVelocityPerRow = GetAverageVelocityPerRow(velocity);

            // FillTable and GenerateBitMap read the shared bound and mesh fields, so they must
            // come after the mesh is built.
            FillTable(levels, xMesh, yMesh, velocity, yOffset, xOffset);

            GenerateBitMap(xMesh, yMesh, velocity);


            // Shown non-modally; the accept and cancel handlers close it.
            this.Show();
        }

        private void CreateGradientBrush()
        {
            // The list starts with '#', so the first split element is empty; hence the length
            // minus one and the i + 1 offset below.
            string[] brush = brushes.Split(new string[] { "#" }, StringSplitOptions.None);
            // Intensity thresholds start at 0.35 and rise by 0.01 per colour.
            double value = 0.35;

            GradientBrush = new SolidColorBrush[brush.Length - 1];
            Intensities = new double[brush.Length - 1];

            for (int i = 0; i < brush.Length - 1; i++)
            {
                // The '#' removed by Split is put back so BrushConverter can parse the hex text
                // into a brush.
                SolidColorBrush scBrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#" + brush[i + 1]));
                GradientBrush[i] = scBrush;
                Intensities[i] = value;
                value += 0.01;
            }
        }

        /// <summary>
        /// Pairs x[i] with y[i]; y must be at least as long as x or the indexing throws.
        /// </summary>
        private PointCollection GetPointCollection(double[] x, double[] y)
        {
            PointCollection pointCollection = new PointCollection();

            for (int i = 0; i < x.Length; i++)
            {
                Point point = new Point();
                point.X = x[i];
                point.Y = y[i];
                pointCollection.Add(point);
            }

            return pointCollection;
        }

        /// <summary>
        /// Returns points from min in steps of step, ceil((max - min) / step + 1) of them. With
        /// step = range / points this is points + 1. If rounding pushes the count one higher, the
        /// overshooting last value is clamped back to max. Example: min 1, max 3, step 0.5 gives 1,
        /// 1.5, 2, 2.5, 3.
        /// </summary>
        private double[] GetMesh(double min, double max, double step)
        {
            double division = Math.Ceiling((max - min) / step + 1);
            int division2 = Convert.ToInt32(Math.Ceiling((max - min) / step + 1));
            double offset;

            if (Convert.ToInt32(division) != division2)
                offset = division2 * step - max;
            else
                offset = 0;

            double[] mesh = new double[division2];

            for (int i = 0; i < division; i++)
            {
                mesh[i] = min + i * step - offset / 2;
            }

            if (mesh[mesh.Length - 1] > max)
                mesh[mesh.Length - 1] = max;

            return mesh;
        }

        /// <summary>
        /// Y at x on the infinite line through (x1, y1) and (x2, y2); callers check for themselves
        /// whether x lies within the segment. A vertical segment divides by zero.
        /// </summary>
        private Point GetIntersectionPointWithVerticalLine(double x1, double x2, double y1, double y2, double x)
        {
            double y = ((y2 - y1) / (x2 - x1)) * (x - x1) + y1;
            return new Point { X = x, Y = y };
        }

        /// <summary>
        /// X at height y on the line through the two points; a horizontal segment gives NaN or
        /// infinity, which callers filter out.
        /// </summary>
        private Point GetIntersectionPointWithHorizontalLine(double x1, double x2, double y1, double y2, double y)
        {
            double x = ((x2 - x1) / (y2 - y1)) * (y - y1) + x1;
            return new Point { X = x, Y = y };
        }

        /// <summary>
        /// Solves (x - xCenter)² + (y - yCenter)² = R² for x as x² - 2·xCenter·x + C = 0 and
        /// returns the roots in ascending order. A line missing the circle gives a negative
        /// discriminant and NaN for both roots, with no swap; callers test for that NaN. Example: R
        /// = 1, centre (1, 1), y = 1 gives C = 0 and roots 0 and 2.
        /// </summary>
        private double[] GetCircleAndHorizontalLineIntersection(double R, double xCenter, double yCenter, double y)
        {
            double[] intersections = new double[2];
            double A = 1;
            double B = -2 * xCenter;
            double C = ((y - yCenter) * (y - yCenter)) - R * R + xCenter * xCenter;
            double discriminante = B * B - 4 * A * C;
            intersections[0] = (-B + Math.Sqrt(discriminante)) / (2 * A);
            intersections[1] = (-B - Math.Sqrt(discriminante)) / (2 * A);
            if (intersections[0] > intersections[1])
            {
                double temp = intersections[0];
                intersections[0] = intersections[1];
                intersections[1] = temp;
            }

            return intersections;
        }

        /// <summary>
        /// The same quadratic solved for y at a given x: the bottom and top of the vertical chord
        /// in ascending order, or NaN for both when x is outside the circle.
        /// </summary>
        private double[] GetCircleAndVerticalLineIntersection(double R, double xCenter, double yCenter, double x)
        {
            double[] intersections = new double[2];
            double A = 1;
            double B = -2 * yCenter;
            double C = ((x - xCenter) * (x - xCenter)) - R * R + yCenter * yCenter;
            double discriminante = B * B - 4 * A * C;
            intersections[0] = (-B + Math.Sqrt(discriminante)) / (2 * A);
            intersections[1] = (-B - Math.Sqrt(discriminante)) / (2 * A);
            if (intersections[0] > intersections[1])
            {
                double temp = intersections[0];
                intersections[0] = intersections[1];
                intersections[1] = temp;
            }

            return intersections;
        }

        /// <summary>
        /// Quartic in the normalized height h, 0 at the bottom of the wet column and 1 at its top,
        /// chosen by material index; any other index returns 0. Example for index 0: h = 0 gives
        /// 0.4143 and h = 1 gives about 0.9485.
        /// </summary>
        private double GetMaterialHeightVelocity(double h, int materialIndex)
        {
            double velocity = 0; //[m/s]
            double hh = h * h;
            double hhh = h * hh;
            double hhhh = h * hhh;

            switch (materialIndex)
            {
                case 0: //Non-ferous Metallic Materials
                    velocity = -3.2965 * hhhh + 7.5868 * hhh - 6.5695 * hh + 2.8134 * h + 0.4143; //R² = 0.9767
                    break;
                case 1: //Plastic Materials
                    velocity = -2.7652 * hhhh + 5.5214 * hhh - 4.2645 * hh + 2.1375 * h + 0.3167; //R² = 0.9823
                    break;
                case 2: //Concrete
                    velocity = -2.6958 * hhhh + 5.2034 * hhh - 4.027 * hh + 2.2759 * h + 0.1879; //R² = 0.9193
                    break;
            }

            return velocity;
        }

        /// <summary>
        /// Quartic in the normalized position w across the wet width, 0 at the left wall and 1 at
        /// the right. Index 0 gives 0.71 at both walls and about 0.998 at w = 0.5; any other index
        /// returns 0.
        /// </summary>
        private double GetMaterialWidthVelocity(double w, int materialIndex)
        {
            double velocity = 0; //[m/s]
            double ww = w * w;
            double www = w * ww;
            double wwww = w * www;

            switch (materialIndex)
            {
                case 0: //Non-ferous Metallic Materials
                    velocity = -1.4064 * wwww + 2.8129 * www - 2.9095 * ww + 1.503 * w + 0.71; //R² = 0.9568
                    break;
                case 1: //Plastic Materials
                    velocity = -1.0401 * wwww + 2.0803 * www - 2.6925 * ww + 1.6523 * w + 0.651; //R² = 0.9633
                    break;
                case 2: //Concrete
                    velocity = -0.1089 * wwww + 0.2178 * www - 1.9123 * ww + 1.8034 * w + 0.5614; //R² = 0.9400
                    break;
            }

            return velocity;
        }

        /// <summary>
        /// For each cell, finds where the vertical line x = xMesh[i] meets the outline and
        /// normalizes the cell's y between the bed and the surface. The surface ys is the lower of
        /// YOffset and the top mesh row. At most two crossings are kept, in segment order.
        /// </summary>
        private double[] GetHeightVelocity(PointCollection pointCollection, double[] xMesh,
            double[] yMesh, int materialIndex)
        {
            double[] velocity = new double[xMesh.Length * yMesh.Length];

            double ys = 0;
            if (YOffset < yMesh[yMesh.Length - 1])
                ys = YOffset;
            else
                ys = yMesh[yMesh.Length - 1];

            for (int j = 0; j < yMesh.Length; j++)
            {
                for (int i = 0; i < xMesh.Length; i++)
                {
                    double[] pointYs = new double[2];
                    double[] pointXs = new double[2];
                    pointYs[0] = double.NaN;
                    pointYs[1] = double.NaN;
                    int j2 = 0;

                    for (int k = 0; k < pointCollection.Count - 1; k++)
                    {
                        Point point1 = pointCollection[k];
                        Point point2 = pointCollection[k + 1];

                        Point point3 = GetIntersectionPointWithVerticalLine(point1.X, point2.X, point1.Y, point2.Y, xMesh[i]);

                        // A crossing counts only if x lies within the segment's x span, in either
                        // direction; a line through a shared vertex is counted by both segments.
                        if ((((point1.X <= point2.X) && (point1.X <= point3.X) && (point2.X >= point3.X))) ||
                            (((point2.X <= point1.X) && (point2.X <= point3.X) && (point1.X >= point3.X))))
                        {
                            if (j2 < pointYs.Length)
                            {
                                pointYs[j2] = point3.Y;
                                pointXs[j2] = point3.X;
                                j2++;
                            }
                        }
                    }

                    // Cells above the surface are dry.
                    if (yMesh[j] > ys)
                        velocity[i * yMesh.Length + j] = 0;
                    else if ((double.IsNaN(pointYs[0]) && !double.IsNaN(pointYs[1])) || (!double.IsNaN(pointYs[0]) && double.IsNaN(pointYs[1])))
                    {
                        // One crossing: the outline is open above it, so the column runs from the
                        // crossing up to ys. Example: crossing 0.2, ys 1.2, y 0.7 gives height
                        // 0.5.
                        double min = 0;
                        double max = 0;
                        if (!double.IsNaN(pointYs[0]))
                            min = pointYs[0];
                        else
                            min = pointYs[1];
                        max = ys;
                        // A zero-height column would divide by zero, so its cells are set to zero.
                        if (max != min)
                        {
                            if ((yMesh[j] < min) || (yMesh[j] > max))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                            {
                                double height = (yMesh[j] - min) / (max - min);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                        }
                        else
                            velocity[i * yMesh.Length + j] = 0;
                    }
                    else
                    {
                        // Two crossings bound the column. Two zero crossings come from a vertex at
                        // the bottom counted twice, so that column is extended to ys; any other
                        // equal pair gives zero.
                        double min = Math.Min(pointYs[0], pointYs[1]);
                        double max = Math.Max(pointYs[0], pointYs[1]);
                        if ((max == 0) && (min == max))
                            max = ys;
                        if (max != min)
                        {
                            if ((yMesh[j] < min) || (yMesh[j] > max))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                            {
                                double height = (yMesh[j] - min) / (max - min);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                        }
                        else
                            velocity[i * yMesh.Length + j] = 0;
                    }
                }
            }

            return velocity;
        }

        /// <summary>
        /// Row by row, collects the crossings of y = yMesh[j] with every outline segment. It then
        /// treats crossings 0-1, 2-3 and so on as wet spans and normalizes each cell's x across its
        /// span. Cells outside every span keep the array's default zero.
        /// </summary>
        private double[] GetWidthVelocity(PointCollection pointCollection, double[] xMesh,
            double[] yMesh, int materialIndex)
        {
            double[] velocity = new double[xMesh.Length * yMesh.Length];

            for (int j = 0; j < yMesh.Length; j++)
            {
                PointCollection xValues = new PointCollection();

                for (int k = 0; k < pointCollection.Count - 1; k++)
                {
                    Point point1 = pointCollection[k];
                    Point point2 = pointCollection[k + 1];

                    Point point3 = GetIntersectionPointWithHorizontalLine(point1.X, point2.X, point1.Y, point2.Y, yMesh[j]);

                    // Horizontal segments give NaN or infinity and are dropped.
                    if ((!double.IsNaN(point3.X) && !double.IsNaN(point3.Y) && !double.IsInfinity(point3.X) && !double.IsInfinity(point3.Y)))
                    {
                        if ((((point1.Y <= point2.Y) && (point1.Y <= point3.Y) && (point2.Y >= point3.Y))) ||
                            (((point2.Y <= point1.Y) && (point2.Y <= point3.Y) && (point1.Y >= point3.Y))))
                        {
                            xValues.Add(point3);
                        }
                    }
                }

                // Crossings stay in outline order, so with a left-to-right outline each even pair
                // runs from a left wall to a right wall. Rows with fewer than two crossings never
                // enter this loop and stay zero.
                for (int k = 0; k < xValues.Count - 1; k++)
                {
                    Point point1 = xValues[k];
                    Point point2 = xValues[k + 1];

                    for (int i = 0; i < xMesh.Length; i++)
                    {
                        if (yMesh[j] > YOffset)
                            velocity[i * yMesh.Length + j] = 0;
                        else if ((k % 2 == 0) && (point1.X != point2.X) && ((xMesh[i] >= point1.X) && (xMesh[i] <= point2.X)))
                        {
                            // Example: a span from 1 to 3 and x = 2.5 give a width of 0.75.
                            double width = (xMesh[i] - point1.X) / (point2.X - point1.X);
                            velocity[i * yMesh.Length + j] = GetMaterialWidthVelocity(width, materialIndex);
                        }
                    }
                }
            }

            return velocity;
        }

        /// <summary>
        /// Per row, the circle's horizontal chord gives the wet span and x is normalized across it.
        /// For rows missing the circle the chord ends are NaN, every comparison with them is false,
        /// and the cell falls to zero.
        /// </summary>
        private double[] GetCircleWidthVelocity(double[] parameters, double xCenter, double yCenter,
            double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] velocity = new double[xMesh.Length * yMesh.Length];

            for (int j = 0; j < yMesh.Length; j++)
            {
                double[] xValues = GetCircleAndHorizontalLineIntersection(parameters[0], xCenter, yCenter, yMesh[j]);
                for (int i = 0; i < xMesh.Length; i++)
                {
                    if (yMesh[j] > YOffset)
                        velocity[i * yMesh.Length + j] = 0;
                    else if ((xMesh[i] >= xValues[0]) && (xMesh[i] <= xValues[1]) && (xValues[0] != xValues[1]))
                    {
                        double width = (xMesh[i] - xValues[0]) / (xValues[1] - xValues[0]);
                        velocity[i * yMesh.Length + j] = GetMaterialWidthVelocity(width, materialIndex);
                    }
                    else
                        velocity[i * yMesh.Length + j] = 0;
                }
            }

            return velocity;
        }

        /// <summary>
        /// Per column, the vertical chord gives the bottom and top, and y is normalized between
        /// them; the whole circle counts as wet up to YOffset.
        /// </summary>
        private double[] GetCircleHeightVelocity(double[] parameters, double xCenter, double yCenter,
            double[] xMesh, double[] yMesh, int materialIndex)
        {
            double[] velocity = new double[xMesh.Length * yMesh.Length];

            for (int i = 0; i < xMesh.Length; i++)
            {
                double[] yValues = GetCircleAndVerticalLineIntersection(parameters[0], xCenter, yCenter, xMesh[i]);
                for (int j = 0; j < yMesh.Length; j++)
                {
                    if (yMesh[j] > YOffset)
                        velocity[i * yMesh.Length + j] = 0;
                    else if ((yMesh[j] >= yValues[0]) && (yMesh[j] <= yValues[1]) && (yValues[0] != yValues[1]))
                    {
                        double height = (yMesh[j] - yValues[0]) / (yValues[1] - yValues[0]);
                        velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                    }
                    else
                        velocity[i * yMesh.Length + j] = 0;
                }
            }

            return velocity;
        }

        /// <summary>
        /// Height profile for a circle with the leg section above it. For each cell it intersects
        /// the column with the circle, capped at h2 where the legs start, and with the leg outline.
        /// It then picks the stretch that holds the cell's y and normalizes y within it. The top ys
        /// is the highest mesh row, not YOffset, though rows above YOffset are still zeroed.
        /// </summary>
        private double[] GetComboHeightVelocity(PointCollection pointCollection, double[] parameters, double xCenter, double yCenter,
            double[] xMesh, double[] yMesh, int materialIndex)
        {
            double ys = yMesh[yMesh.Length - 1];

            double[] velocity = new double[xMesh.Length * yMesh.Length];

            for (int j = 0; j < yMesh.Length; j++)
            {
                for (int i = 0; i < xMesh.Length; i++)
                {
                    double[] yCircleValues = GetCircleAndVerticalLineIntersection(parameters[0], xCenter, yCenter, xMesh[i]);
                    double[] yTrapezoidalValues = new double[2];
                    double[] xTrapezoidalValues = new double[2];
                    yTrapezoidalValues[0] = double.NaN;
                    yTrapezoidalValues[1] = double.NaN;
                    xTrapezoidalValues[0] = WL_ChannelProfilePage.xLow;
                    xTrapezoidalValues[1] = WL_ChannelProfilePage.xHigh;
                    int j2 = 0;

                    // Leg crossings are stored in the order their segments are met.
                    for (int k = 0; k < pointCollection.Count - 1; k++)
                    {
                        Point point1 = pointCollection[k];
                        Point point2 = pointCollection[k + 1];

                        Point point3 = GetIntersectionPointWithVerticalLine(point1.X, point2.X, point1.Y, point2.Y, xMesh[i]);

                        if ((((point1.X <= point2.X) && (point1.X <= point3.X) && (point2.X >= point3.X))) ||
                            (((point2.X <= point1.X) && (point2.X <= point3.X) && (point1.X >= point3.X))))
                        {
                            yTrapezoidalValues[j2] = point3.Y;
                            xTrapezoidalValues[j2] = point3.X;
                            j2++;
                        }
                    }

                    if (yMesh[j] > YOffset)
                        velocity[i * yMesh.Length + j] = 0;
                    else if (double.IsNaN(yCircleValues[0]) && double.IsNaN(yCircleValues[1]))
                    {
                        // Column outside the circle, so only the legs count. With legs widening
                        // upwards (d1 >= d2) the single crossing is the bottom and the column runs
                        // to ys. Otherwise the two crossings bound it, and a vertex at h2 counted
                        // twice is extended to ys.
                        double min = 0;
                        double max = 0;
                        if (d1 >= d2)
                        {
                            if (!double.IsNaN(yTrapezoidalValues[0]))
                                min = yTrapezoidalValues[0];
                            else
                                min = yTrapezoidalValues[1];
                            max = ys;
                        }
                        else
                        {
                            min = Math.Min(yTrapezoidalValues[0], yTrapezoidalValues[1]);
                            max = Math.Max(yTrapezoidalValues[0], yTrapezoidalValues[1]);
                            if ((max == h2) && (min == max))
                                max = ys;
                        }

                        if (max != min)
                        {
                            if ((yMesh[j] > max) || (yMesh[j] < min))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                            {
                                double height = (yMesh[j] - min) / (max - min);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                        }
                        else
                            velocity[i * yMesh.Length + j] = 0;
                    }
                    else if (double.IsNaN(yTrapezoidalValues[0]) && double.IsNaN(yTrapezoidalValues[1]))
                    {
                        // Column that misses the legs: only the circle chord counts, cut off at
                        // h2.
                        double min = 0;
                        double max = 0;

                        min = Math.Min(yCircleValues[0], yCircleValues[1]);
                        max = Math.Max(yCircleValues[0], yCircleValues[1]);
                        if (max > h2)
                            max = h2;

                        if (max != min)
                        {
                            if ((yMesh[j] > max) || (yMesh[j] < min))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                            {
                                double height = (yMesh[j] - min) / (max - min);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                        }
                        else
                            velocity[i * yMesh.Length + j] = 0;
                    }
                    else if ((double.IsNaN(yTrapezoidalValues[0]) && !double.IsNaN(yTrapezoidalValues[1])) ||
                        (!double.IsNaN(yTrapezoidalValues[0]) && double.IsNaN(yTrapezoidalValues[1])))
                    {
                        // One leg crossing: the legs cover yMin..ys, and trapezMin..trapezMax here
                        // hold the circle chord capped at h2.
                        double yMin = 0;
                        double trapezMin = 0;
                        double yMax = 0;
                        double trapezMax = 0;

                        if (!double.IsNaN(yTrapezoidalValues[0]))
                            yMin = yTrapezoidalValues[0];
                        else
                            yMin = yTrapezoidalValues[1];
                        yMax = ys;

                        trapezMin = Math.Min(yCircleValues[0], yCircleValues[1]);
                        trapezMax = Math.Max(yCircleValues[0], yCircleValues[1]);
                        if (trapezMax > h2)
                            trapezMax = h2;

                        // When the capped circle top meets the leg crossing, the two stretches
                        // form one column from the circle bottom to ys. Example: chord 0.1..1, h2
                        // = 1, crossing 1, ys 3 and y = 2 give height 1.9 / 2.9 ≈ 0.655.
                        if (trapezMax == yMin)
                        {
                            if ((yMax != trapezMin) && (yMesh[j] >= trapezMin) && (yMesh[j] <= yMax))
                            {
                                double height = (yMesh[j] - trapezMin) / (yMax - trapezMin);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                            else if ((yMesh[j] >= trapezMin) && (yMesh[j] <= yMax))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                                velocity[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            // Otherwise each stretch is normalized on its own, and the leg stretch
                            // is tested first.
                            if ((yMesh[j] >= yMin) && (yMesh[j] <= yMax))
                            {
                                if (yMax != yMin)
                                {
                                    double height = (yMesh[j] - yMin) / (yMax - yMin);
                                    velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                                }
                                else
                                    velocity[i * yMesh.Length + j] = 0;
                            }
                            else if ((yMesh[j] >= trapezMin) && (yMesh[j] <= trapezMax))
                            {
                                if (trapezMax != trapezMin)
                                {
                                    double height = (yMesh[j] - trapezMin) / (trapezMax - trapezMin);
                                    velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                                }
                                else
                                    velocity[i * yMesh.Length + j] = 0;
                            }
                            else
                                velocity[i * yMesh.Length + j] = 0;
                        }
                    }
                    else if ((!double.IsNaN(yTrapezoidalValues[0])) && (!double.IsNaN(yTrapezoidalValues[1])))
                    {
                        // Two leg crossings: the same rules apply, with the leg stretch running
                        // from the lower to the higher crossing and a vertex at h2 counted twice
                        // extended to ys.
                        double yMin = 0;
                        double yMax = 0;
                        double trapezMin = 0;
                        double trapezMax = 0;

                        yMin = Math.Min(yTrapezoidalValues[0], yTrapezoidalValues[1]);
                        yMax = Math.Max(yTrapezoidalValues[0], yTrapezoidalValues[1]);
                        if ((yMax == h2) && (yMin == yMax))
                            yMax = ys;

                        trapezMin = Math.Min(yCircleValues[0], yCircleValues[1]);
                        trapezMax = Math.Max(yCircleValues[0], yCircleValues[1]);
                        if (trapezMax > h2)
                            trapezMax = h2;

                        if (trapezMax == yMin)
                        {
                            if ((yMax != trapezMin) && (yMesh[j] >= trapezMin) && (yMesh[j] <= yMax))
                            {
                                double height = (yMesh[j] - trapezMin) / (yMax - trapezMin);
                                velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                            }
                            else if ((yMesh[j] >= trapezMin) && (yMesh[j] <= yMax))
                                velocity[i * yMesh.Length + j] = 0;
                            else
                                velocity[i * yMesh.Length + j] = 0;
                        }
                        else
                        {
                            if ((yMesh[j] >= yMin) && (yMesh[j] <= yMax))
                            {
                                if (yMax != yMin)
                                {
                                    double height = (yMesh[j] - yMin) / (yMax - yMin);
                                    velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                                }
                                else
                                    velocity[i * yMesh.Length + j] = 0;
                            }
                            else if ((yMesh[j] >= trapezMin) && (yMesh[j] <= trapezMax))
                            {
                                if (trapezMax != trapezMin)
                                {
                                    double height = (yMesh[j] - trapezMin) / (trapezMax - trapezMin);
                                    velocity[i * yMesh.Length + j] = GetMaterialHeightVelocity(height, materialIndex);
                                }
                                else
                                    velocity[i * yMesh.Length + j] = 0;
                            }
                            else
                                velocity[i * yMesh.Length + j] = 0;
                        }
                    }
                }
            }

            return velocity;
        }

        /// <summary>
        /// Each cell gets the mean of its height and width values, so 0.8 and 0.6 give 0.7;
        /// widthVelocity must be at least as long as heightVelocity.
        /// </summary>
        private double[] GetAverageVelocityPerPoint(double[] heightVelocity, double[] widthVelocity)
        {
            double[] averageVelocity = new double[heightVelocity.Length];
            for (int i = 0; i < heightVelocity.Length; i++)
            {
                averageVelocity[i] = (heightVelocity[i] + widthVelocity[i]) / 2;
            }

            return averageVelocity;
        }

        /// <summary>
        /// Mean of each mesh row over all columns, dry zero cells included; it reads the xMesh and
        /// yMesh fields rather than parameters.
        /// </summary>
        private double[] GetAverageVelocityPerRow(double[] velocity)
        {
            double[] averageVelocity = new double[yMesh.Length];
            double number = 0;

            for (int i = 0; i < yMesh.Length; i++)
            {
                for (int j = 0; j < xMesh.Length; j++)
                {
                    averageVelocity[i] += velocity[j * yMesh.Length + i];
                    if (velocity[j * yMesh.Length + i] > 0)
                        number++;
                }
                averageVelocity[i] /= xMesh.Length;
            }

            return averageVelocity;
        }

        /// <summary>
        /// Draws one solid block per cell into a bitmap, with blocks sized to keep the aspect ratio
        /// of the physical x and y ranges, then shows the result on canvas_heatMap scaled to fit.
        /// </summary>
        private void GenerateBitMap(double[] xMesh, double[] yMesh, double[] velocity)
        {
            //Now, the channel's geometry is placed within the canvas that has the following 
            //dimensions

            double canvasHeight = canvas_heatMap.Height; //[px]
            double canvasWidth = canvas_heatMap.Width; //[px]

            //First, we determine the ratio between the xMesh and yMesh
            int rectHeight = 0; //px
            int rectWidth = 0; //px
            double ratio = 1;

            double xRange = xMax - xMin;
            double yRange = yMax - yMin;
            double min = 1;

            // The longer range fills the canvas in its direction. Example: xRange 4, yRange 2, a
            // 400 px canvas and 51 columns give rectWidth 8 (7.84 rounded), ratio 0.5 and
            // rectHeight 4. If the other side rounds below 1 px, it is set to 1 and the first side
            // is recomputed from the ratio.
            if (xRange > yRange)
            {
                ratio = yRange / xRange;
                rectWidth = Convert.ToInt32(canvasWidth / xMesh.Length);
                if (rectWidth < 1)
                    rectWidth = 1;
                rectHeight = Convert.ToInt32(ratio * rectWidth);
                if (rectHeight < 1)
                {
                    rectHeight = 1;
                    rectWidth = Convert.ToInt32(rectHeight / ratio);
                }
            }
            else if (xRange <= yRange)
            {
                ratio = xRange / yRange;
                rectHeight = Convert.ToInt32(canvasHeight / yMesh.Length);
                if (rectHeight < 1)
                    rectHeight = 1;
                rectWidth = Convert.ToInt32(ratio * rectHeight);
                if (rectWidth < 1)
                {
                    rectWidth = 1;
                    rectHeight = Convert.ToInt32(rectWidth / ratio);
                }
            }

            // One extra block in each direction plus a pixel, because rows are placed at y = (rows
            // - j) * rectHeight and the lowest row therefore starts a full block below the others'
            // span.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(rectWidth * xMesh.Length + rectWidth + 1, rectHeight * yMesh.Length + rectHeight + 1);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // This colour shows in the unpainted top and right strips.
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 19, 37, 67));
                g.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
            }

            for (int i = 0; i < xMesh.Length; i++)
            {
                for (int j = 0; j < yMesh.Length; j++)
                {
                    // min tracks the smallest positive value for the legend's lower label; values
                    // above 1 are clamped so they stay on the colour scale.
                    double vel = velocity[i * yMesh.Length + j];

                    if ((vel <= min) && (vel > 0))
                        min = vel;

                    if (vel > 1)
                        vel = 1;

                    SolidColorBrush brush = GetBrush(vel);

                    int x = Convert.ToInt32(i * rectWidth);
                    // Row j = 0 is drawn lowest because bitmap y grows downwards.
                    int y = Convert.ToInt32((yMesh.Length - j) * rectHeight);
                    System.Drawing.Color color = System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);

                    for (int k = 0; k < rectWidth; k++)
                    {
                        for (int l = 0; l < rectHeight; l++)
                        {
                            bitmap.SetPixel(x + k, y + l, color);
                        }
                    }
                }
            }

            Image image = new Image();
            image.Source = BitmapToImageSource(bitmap);
            // The Image is sized to the painted blocks plus one pixel, before scaling.
            image.Width = rectWidth * xMesh.Length + 1;
            image.Height = rectHeight * yMesh.Length + 1;
            canvas_heatMap.Children.Add(image);

            // The legend uses the minimum gathered above; the scaling that follows does not affect
            // it.
            DrawLegend(min);

            //Scale canvasMap to fit canvas
            double scaleX = canvasWidth / image.Width;
            double scaleY = canvasHeight / image.Height;
            // Scales uniformly by the smaller factor, so the whole image fits the canvas without
            // distortion.
            if (scaleX <= scaleY)
            {
                image.Width *= scaleX;
                image.Height *= scaleX;
            }
            else
            {
                image.Width *= scaleY;
                image.Height *= scaleY;
            }

            //Center in Canvas
            double height = image.Height;
            double width = image.Width;

            // Offsets that centre the scaled image are applied to canvas_heatMap itself within its
            // parent.
            double x_left = (canvasWidth / 2) - (width / 2);
            double y_left = (canvasHeight / 2) - (height / 2);
            Canvas.SetLeft(canvas_heatMap, x_left);
            Canvas.SetTop(canvas_heatMap, y_left);
        }

        //This method convert a bitmap to an image source 
        private BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            // BMP through a memory stream; OnLoad makes EndInit read the whole stream, so the
            // BitmapImage stays usable after the using block disposes it.
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();
                return bitmapimage;
            }
        }

        /// <summary>
        /// Stacks one 4 × 20 rectangle per colour, index 0 at the bottom, centred on canvas_legend,
        /// each inside a white side border. The bottom rectangle also gets a bottom edge and the
        /// top one a top edge, closing the frame. y_1 and y_2 record the tops of the highest and
        /// lowest rectangles for placing the labels.
        /// </summary>
        private void DrawLegend(double min)
        {
            double rectHeight = 4.0;
            double rectWidth = 20.0;
            double totalLegendHeight = rectHeight * GradientBrush.Length;
            double y_1 = 0;
            double y_2 = 0;

            for (int i = 0; i < GradientBrush.Length; i++)
            {
                Rectangle rectangle = new Rectangle();
                rectangle.Height = rectHeight;
                rectangle.Width = rectWidth;
                rectangle.Fill = GradientBrush[i];
                rectangle.StrokeThickness = 2;
                rectangle.Stroke = GradientBrush[i];

                Border border = new Border();
                border.BorderBrush = Brushes.White;
                if (i == 0)
                {
                    border.BorderThickness = new Thickness(1, 0, 1, 1);
                    y_2 = canvas_legend.Height / 2 - totalLegendHeight / 2 + (GradientBrush.Length - 1 - i) * rectHeight;
                }
                else if (i == (GradientBrush.Length - 1))
                {
                    border.BorderThickness = new Thickness(1, 1, 1, 0);
                    y_1 = canvas_legend.Height / 2 - totalLegendHeight / 2 + (GradientBrush.Length - 1 - i) * rectHeight;
                }
                else
                    border.BorderThickness = new Thickness(1, 0, 1, 0);
                border.Child = rectangle;
                canvas_legend.Children.Add(border);
                Canvas.SetLeft(border, canvas_legend.Width / 2 - rectWidth / 2);
                Canvas.SetTop(border, canvas_legend.Height / 2 - totalLegendHeight / 2 + (GradientBrush.Length - 1 - i) * rectHeight);
            }

            // The top label is fixed at 1.00 because GenerateBitMap clamps values to 1. The bottom
            // label shows the smallest positive value seen, or 1.00 if none. A null
            // DefaultThreadCurrentCulture makes ToString use the current culture.
            textblock_vHigh.Text = "1.00";
            textblock_vLow.Text = "≤" + min.ToString("0.00", System.Globalization.CultureInfo.DefaultThreadCurrentCulture);

            Canvas.SetTop(textblock_vHigh, y_1 - textblock_vHigh.Height);
            Canvas.SetTop(textblock_vLow, y_2 + textblock_vLow.Height - 10);
        }

        /// <summary>
        /// Finds the colour whose band [Intensities[i], Intensities[i + 1]) holds value; anything
        /// below the first threshold gets the first colour.
        /// </summary>
        private SolidColorBrush GetBrush(double value)
        {
            SolidColorBrush brush = new SolidColorBrush();

            for (int i = 0; i < Intensities.Length - 1; i++)
            {
                if (value < Intensities[0])
                    brush = GradientBrush[0];
                else
                {
                    if ((value >= Intensities[i]) && (value < Intensities[i + 1]))
                        brush = GradientBrush[i];
                }
            }

            return brush;
        }

        /// <summary>
        /// The main window's Effect is cleared, and the rows still listed here are copied into the
        /// page before the main window is reactivated; the controls can still be read after Close.
        /// </summary>
        private void button_accept_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            FillProfilePageKFactorTable(stackpanel_kFactors);

            //Show SaveChanges and DiscardChanges buttons if hidden
            WL_ChannelProfilePage.button_SaveChanges.Visibility = Visibility.Visible;
            WL_ChannelProfilePage.button_DiscardChanges.Visibility = Visibility.Visible;

            mw.Activate();
        }

        /// <summary>
        /// Splits yMin..yMax into nKFactor equal bands and returns their centres, lowest first.
        /// Example: 0..1 with 4 bands gives 0.125, 0.375, 0.625, 0.875.
        /// </summary>
        private double[] GetLevelsForKFactors(double[] yMesh, int nKFactor)
        {

            double divSize = (yMax - yMin) / nKFactor;
            double topDifference = Math.Abs(yMax - (nKFactor - 1) * divSize); //Difference between firstDivision and Max
            double bottomDifference = Math.Abs(yMin - divSize); //Difference between firstDivision and Min
            double firstDivision = (topDifference + bottomDifference) / 2;
            firstDivision = divSize / 2; //Center of first division
            firstDivision += yMin; //Adding to real Min


            double[] levels = new double[nKFactor];

            for (int i = 0; i < nKFactor; i++)
            {
                levels[i] = firstDivision;
                firstDivision += divSize;
            }

            return levels;
        }

        /// <summary>
        /// For each level, takes the nearest mesh row below yOffset and compares the mean velocity
        /// across the whole row with the mean over a narrow band of columns around XOffset. It then
        /// lists each level and its ratio as table rows, highest level first.
        /// </summary>
        private void FillTable(double[] levels, double[] xMesh, double[] yMesh, double[] velocity, double yOffset, double XOffset)
        {
            textblock_levels.Text = App_LocalizationProvider.GetLocalizedString("t_level") + " [" +
                        mw.LXunits[mw.SelectedDeviceIndex] + "]";

            int i = 0;
            int k = levels.Length;

            double[] kFactor = new double[k];

            double trapezMin = XOffset;

            // Levels ascend, so one pass over adjacent row pairs matches them in order, and each
            // match moves i to the next level. Levels with no bracketing row below yOffset keep a
            // k factor of zero.
            for (int j = 0; j < yMesh.Length - 1; j++)
            {
                if ((yMesh[j] < yOffset) && (i < levels.Length) && (yMesh[j] <= levels[i]) && (yMesh[j + 1] >= levels[i]))
                {
                    int kk;

                    // Picks the closer of the two bracketing rows, the lower one on a tie.
                    if (Math.Abs(yMesh[j] - levels[i]) <= Math.Abs(yMesh[j + 1] - levels[i]))
                        kk = j;
                    else
                        kk = j + 1;

                    // The band widens with depth below yOffset: its half width is that depth times
                    // the tangent of a fixed angle.
                    double levelDif = yOffset - levels[i];
                    double trapezMinLow = trapezMin - levelDif * Math.Tan(0.10471966666666666);
                    double trapezMinHigh = trapezMin + levelDif * Math.Tan(0.10471966666666666);

                    double num = 0;
                    double avgV = 0;
                    double avgVtrapez = 0;
                    double minLowDifXMesh = xMax;
                    double minHighDifXMesh = xMax;
                    int indexMinLow = 0;
                    int indexMinHigh = 0;


                    // One pass sums the whole row and finds the columns nearest to each band edge;
                    // with <=, a tie keeps the later column.
                    for (int w = 0; w < xMesh.Length; w++)
                    {
                        avgV += velocity[w * yMesh.Length + kk];

                        if (Math.Abs(trapezMinLow - xMesh[w]) <= minLowDifXMesh)
                        {
                            minLowDifXMesh = Math.Abs(trapezMinLow - xMesh[w]);
                            indexMinLow = w;
                        }

                        if (Math.Abs(trapezMinHigh - xMesh[w]) <= minHighDifXMesh)
                        {
                            minHighDifXMesh = Math.Abs(trapezMinHigh - xMesh[w]);
                            indexMinHigh = w;
                        }
                    }

                    double sum2 = 0;

                    // A band within one column uses that single cell; otherwise the columns from
                    // the low edge up to, but not including, the high edge are averaged.
                    if (indexMinLow == indexMinHigh)
                    {
                        avgVtrapez = velocity[indexMinLow * yMesh.Length + kk];
                        sum2 = 1;
                    }
                    else
                    {
                        for (int w = indexMinLow; w < indexMinHigh; w++)
                        {
                            avgVtrapez += velocity[w * yMesh.Length + kk];
                            sum2 += 1;
                        }
                    }

                    // A zero band sum is replaced by 1 so the division below is never by zero.
                    if (avgVtrapez == 0)
                        avgVtrapez = 1;

                    avgV /= xMesh.Length;
                    avgVtrapez /= sum2;
                    // Example: a row mean of 0.6 and a band mean of 0.8 give 0.75, shown as 0.71
                    // after the two fixed factors below.
                    kFactor[i] = avgV / avgVtrapez;

                    i += 1;
                }
            }

            // Rows are added top level first by reading the arrays from the end. Each row holds
            // the level border, the k border and the delete button in that order, which
            // FillProfilePageKFactorTable relies on.
            for (int z = 0; z < kFactor.Length; z++)
            {
                StackPanel level_k_panel = new StackPanel();
                level_k_panel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                Border border_level = new Border();
                Border border_k = new Border();

                border_level.Style = this.Resources["myBorder"] as Style;
                border_k.Style = this.Resources["myBorder"] as Style;

                TextBlock tb_Level = new TextBlock();
                TextBlock tb_k = new TextBlock();

                tb_Level.Text = mw.formatLevelStringForChannelProfile(levels[k - 1 - z]);

                // The stored factor is scaled by two fixed constants, product 0.946275, and only
                // the two-decimal text is kept.
                double trapezeKFactor = kFactor[k - 1 - z] * 0.925 * 1.023;
                tb_k.Text = trapezeKFactor.ToString("0.00");

                tb_Level.Style = this.Resources["myTextblock"] as Style;
                tb_k.Style = this.Resources["myTextblock"] as Style;

                border_level.Child = tb_Level;
                border_k.Child = tb_k;

                level_k_panel.Children.Add(border_level);
                level_k_panel.Children.Add(border_k);

                Button delete_Button = new Button();
                delete_Button.Width = 75;
                delete_Button.Content = App_LocalizationProvider.GetLocalizedString("t_delete");
                delete_Button.Style = this.Resources["myButton"] as Style;
                // Each row's delete button removes only that row from this window's table.
                delete_Button.Click += button_delete_Clicked;

                level_k_panel.Children.Add(delete_Button);
                stackpanel_kFactors.Children.Add(level_k_panel);
            }
        }

        /// <summary>
        /// Clears the page's table and rebuilds it from the text still shown here, so the page
        /// receives the rounded displayed values in the same top-first order.
        /// </summary>
        private void FillProfilePageKFactorTable(StackPanel panel)
        {
            WL_ChannelProfilePage.EmptyTable(WL_ChannelProfilePage.stackpanel_kFactor);

            int n = panel.Children.Count;
            double[] levels = new double[n];
            double[] ks = new double[n];

            for (int i = 0; i < n; i++)
            {
                // These casts depend on the row layout built in FillTable.
                StackPanel level_k_panel = (StackPanel)panel.Children[i];
                Border border_Level = (Border)level_k_panel.Children[0];
                Border border_k = (Border)level_k_panel.Children[1];
                TextBlock tb_Level = (TextBlock)border_Level.Child;
                TextBlock tb_k = (TextBlock)border_k.Child;

                double level;
                double k;
                App_RegexFloatMatch.IsFloat(tb_Level.Text, out level);
                App_RegexFloatMatch.IsFloat(tb_k.Text, out k);
                levels[i] = level;
                ks[i] = k;
            }

            (double[], double[]) levels_k_tuple = (levels, ks);

            WL_ChannelProfilePage.CreateAndFillTables(levels_k_tuple, WL_ChannelProfilePage.stackpanel_kFactor);
        }

        private void button_delete_Clicked(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            if (button != null)
            {
                // The button's parent is its row StackPanel, and the matching child of
                // stackpanel_kFactors is removed.
                StackPanel panel = (StackPanel)button.Parent;

                for (int i = 0; i < stackpanel_kFactors.Children.Count; i++)
                {
                    if (panel.Equals(stackpanel_kFactors.Children[i]))
                        stackpanel_kFactors.Children.RemoveAt(i);
                }
            }
        }

        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            // Leaves the page untouched: nothing is copied back.
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }
    }
}
