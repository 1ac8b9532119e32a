/*
 * Finds where a horizontal level crosses a straight segment, a cubic Bezier segment or a circle,
 * draws the resulting water region onto WPF canvases and measures wetted areas. The two crossing
 * methods return a NaN X when no crossing exists, and DrawIntersection reads a NaN middle X as its
 * cue to draw the band case instead of the triangle case. DrawIntersection adds blue Polygon
 * elements whose areas CalculateIntersectionArea later sums after mapping them back through
 * FromCanvasCoordinateSystem; the Path fills it adds are not part of that sum.
 * CircleAndLineIntersection, AreaShape2 and CombinedGeometryArea compute areas directly from
 * world-unit dimensions.
 */
using LiveCharts.Wpf;
using MathNet.Numerics;
using MathNet.Numerics.RootFinding;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalveVio
{
    public static class WL_Intersection
    {
        // Intersection between 2 lines
        public static void IntersectionOfTwoLines(Point startPoint, Point endPoint, double level, out Point intersectionPoint)
        {
            // The result always lies on the level, so only X has to be solved; Y is fixed to level
            // before any branch runs.
            intersectionPoint = new Point();
            intersectionPoint.Y = level;

            double x1 = startPoint.X;
            double y1 = startPoint.Y;

            double x2 = endPoint.X;
            double y2 = endPoint.Y;

            // When x1 equals x2 the slope is infinite, so the vertical line's x is used as is.
            double m = (y2 - y1) / (x2 - x1);

            // A horizontal segment has no single crossing, so X becomes NaN. If both points
            // coincide, m is 0/0 = NaN, which passes neither test, and the formula below then also
            // yields NaN.
            if (m == 0)
            {
                intersectionPoint.X = double.NaN;
            }
            else if (double.IsInfinity(m))
            {
                intersectionPoint.X = x1;
            }
            else
            {
                // Solves y1 + m(x - x1) = level for x. Example: (0,0) to (10,20) gives m = 2, and
                // level 10 gives X = (10 + 0) / 2 = 5. X is not clamped to the segment, so level
                // 30 gives 15, a point on the extended line beyond x2.
                intersectionPoint.X = ((level - y1) + m * x1) / m;
            }

        }



        // Intersection between level and Bezier curve

        public static void GetIntersectionPoint(Point[] points, double level, out Point intersectionPoint, out Point middlePoint)
        {
            // The four points are cubic Bezier control points; only their Y values decide the
            // parameter t, and the X values are then evaluated at that t.
            double p0 = points[0].Y;
            double p1 = points[1].Y;
            double p2 = points[2].Y;
            double p3 = points[3].Y;

            double bp0 = points[0].X;
            double bp1 = points[1].X;
            double bp2 = points[2].X;
            double bp3 = points[3].X;

            // Expanding the Bernstein form (1-t)^3 p0 + 3(1-t)^2 t p1 + 3(1-t) t^2 p2 + t^3 p3
            // gives a t^3 + b t^2 + c t + p0; subtracting level makes d the constant term of y(t)
            // - level = 0.
            double a = -p0 + 3 * p1 - 3 * p2 + p3;
            double b = 3 * p0 - 6 * p1 + 3 * p2;
            double c = -3 * p0 + 3 * p1;
            double d = p0 - level;

            // Cubic.RealRoots takes a monic polynomial t^3 + a2 t^2 + a1 t + a0 with its arguments
            // ordered (a0, a1, a2), so each coefficient is divided by a and passed constant first.
            b /= a;
            c /= a;
            (double root1, double root2, double root3) = Cubic.RealRoots(d / a, c, b);

            // Takes the first root, in returned order, that lies strictly inside (0, 1). Roots
            // exactly at 0 or 1, the segment ends, are rejected, and a NaN root fails both
            // comparisons. With no root left, t is NaN, which carries through to a NaN
            // intersection X.
            double t = 0;
            if (root1 < 1 && root1 > 0)
            {
                t = root1;
            }
            else if (root2 < 1 && root2 > 0)
            {
                t = root2;
            }
            else if (root3 < 1 && root3 > 0)
            {
                t = root3;
            }
            else
            {
                t = double.NaN;
            }




            double t1 = 1 - t;
            double t12 = t1 * t1;
            double t13 = t12 * t1;
            double t2 = t * t;
            double t3 = t2 * t;

            // Evaluates the Bezier X polynomial at the chosen t; Y needs no evaluation because at
            // that t the curve's Y equals level.
            double attemptx = t13 * bp0 + 3 * t12 * t * bp1 + 3 * t1 * t2 * bp2 + t3 * bp3;

            intersectionPoint = new Point();
            intersectionPoint.X = attemptx;
            intersectionPoint.Y = level;

            //MiddlePoint
            t = 0.5;
            // At t = 0.5 the Bernstein weights are 1/8, 3/8, 3/8 and 1/8; for Y controls 0, 0, 10,
            // 10 the middle Y is (0 + 0 + 30 + 10) / 8 = 5. The middle point is computed
            // regardless of the found t, even when the intersection X is NaN.
            t1 = 1 - t;
            t12 = t1 * t1;
            double t13_2 = t12 * t1;
            t2 = t * t;
            t3 = t2 * t;
            double xmiddle = attemptx = t13_2 * bp0 + 3 * t12 * t * bp1 + 3 * t1 * t2 * bp2 + t3 * bp3;
            double ymiddle = attemptx = t13_2 * p0 + 3 * t12 * t * p1 + 3 * t1 * t2 * p2 + t3 * p3;
            middlePoint = new Point();
            middlePoint.X = xmiddle;
            middlePoint.Y = ymiddle;
        }



        /// <summary>
        /// Builds a closed figure: the first point starts it, the rest form one stroked polyline,
        /// and closing joins the last point back to the first, so three points give a triangle. At
        /// least one point is needed because points[0] is read.
        /// </summary>
        private static PathGeometry PolygonGeometry(PointCollection points)
        {
            PathFigure figure = new PathFigure(points[0], new PathSegment[] { new PolyLineSegment(points.Skip(1), true) }, true);
            return new PathGeometry(new PathFigure[] { figure });
        }

        // Draw intersection
        private enum ShapeEnum { triagnle, rectangle, none }
        /// <summary>
        /// Reads segmentPoints as head1, head2, middle and tail2 in canvas coordinates, where Y
        /// grows downward, and needs at least four entries. It chooses a triangle, a band or no
        /// shape, then adds blue polygons, a green level line and clipping paths to
        /// canvasProfileLine, using geometry as the profile shape to clip against. canvasLevelMark
        /// is shown and moved next to level whenever a shape is drawn. Children added later paint
        /// over earlier ones, so the order of the Add calls decides what remains visible.
        /// </summary>
        public static void DrawIntersection(Point[] segmentPoints, double level, Canvas canvasProfileLine, Canvas canvasLevelMark, Geometry geometry, SolidColorBrush IntersectionBrush)
        {
            ShapeEnum shapeEnum = ShapeEnum.none;

            // Only the blue fill comes from the caller; the green of the level lines and the
            // background color used to paint over the profile are fixed here.
            SolidColorBrush blue = IntersectionBrush;
            SolidColorBrush green = new SolidColorBrush(Color.FromArgb(255, 0, 200, 0));
            SolidColorBrush Background = new SolidColorBrush(Color.FromArgb(255, 21, 38, 67));

            Point head1 = segmentPoints[0];
            Point head2 = segmentPoints[1];
            Point middle = segmentPoints[2];
            Point tail2 = segmentPoints[3];

            RectangleGeometry rectGeometry = new RectangleGeometry();

            double height;
            Polygon polygon = new Polygon();
            Line horizontalLine = new Line();
            // extended is set only when the level meets a head exactly; only then, and only if
            // tail2 is lower than middle, does the triangle branch paint the background clipping
            // path.
            bool extended = false;

            // A NaN middle X means no crossing was found inside the segment, so the band case is
            // the default. If middle's Y equals a head's Y, that head's X is borrowed and the
            // triangle case is used instead; when both heads match, head2's X wins because it is
            // checked last. When both heads have Y smaller than level, which on the canvas is
            // above the level line, nothing is drawn.
            if (double.IsNaN(middle.X))
            {
                shapeEnum = ShapeEnum.rectangle;
                if (middle.Y == head1.Y)
                {
                    shapeEnum = ShapeEnum.triagnle;
                    middle.X = head1.X;

                    extended = true;
                }
                if (middle.Y == head2.Y)
                {
                    shapeEnum = ShapeEnum.triagnle;
                    middle.X = head2.X;
                    extended = true;
                }
                //minimale diepte behalve als beide hoger liggen
                if (head2.Y < level && head1.Y < level)
                {
                    shapeEnum = ShapeEnum.none;
                }
            }
            else
            {
                // A found crossing always leads to the triangle case.
                shapeEnum = ShapeEnum.triagnle;
            }


            if (shapeEnum == ShapeEnum.triagnle)
            {
                PointCollection triangle = new PointCollection();

                // Find highest point
                Point headBeziersFirstPoint = new Point();
                Point highestLevelPointMiddle = new Point();

                // Takes the head with the larger Y, which is the lower one on screen; when both
                // are equal, head1 is taken.
                if (head2.Y > head1.Y)
                {
                    headBeziersFirstPoint = head2;
                }
                else
                {
                    headBeziersFirstPoint = head1;
                }



                // Whichever of middle and tail2 has the larger Y becomes the triangle's second
                // corner. height is its distance from the canvas bottom edge and later decides
                // whether a real clipping rectangle is used. When tail2 is the lower one, the gap
                // between the two rows is filled by extra shapes in this branch.
                if (middle.Y >= tail2.Y)
                {
                    height = canvasProfileLine.Height - middle.Y;
                    highestLevelPointMiddle = middle;
                }
                else
                {
                    height = canvasProfileLine.Height - tail2.Y;
                    highestLevelPointMiddle = tail2;
                    // Right triangle middle, tail2, (tail2.X, middle.Y), with its right angle on
                    // middle's row at tail2's X; its three points make CalculateIntersectionArea
                    // count half its bounding box.
                    Polygon polygonex = new Polygon();
                    Point exPoint1 = new Point();
                    Point exPoint2 = new Point();
                    Point exPoint3 = new Point();

                    PointCollection ecColl = new PointCollection();

                    exPoint1 = middle;
                    exPoint2 = tail2;
                    exPoint3.X = tail2.X;
                    exPoint3.Y = middle.Y;



                    ecColl.Add(exPoint1);
                    ecColl.Add(exPoint2);
                    ecColl.Add(exPoint3);
                    polygonex.Points = ecColl;

                    polygonex.Fill = blue;
                    polygonex.Stroke = blue;
                    polygonex.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygonex);
                    if (extended)
                    {
                        //clippen doorlopende lijn

                        // Create a Pen and set its width.
                        Pen myPen = new Pen(Brushes.SkyBlue, 2);
                        // The polygon together with its outline widened by the pen is excluded,
                        // so it covers the profile stroke beside the fill and no line shows
                        // through the water.
                        PathGeometry exGeometry = PolygonGeometry(ecColl);
                        PathGeometry widen = Geometry.Combine(exGeometry, exGeometry.GetWidenedPathGeometry(myPen), GeometryCombineMode.Union, null);

                        // Exclude leaves the profile geometry minus the widened triangle; it is
                        // filled with the background color and a transparent stroke, so the
                        // triangle itself stays blue.
                        CombinedGeometry combinedGrey2 = new CombinedGeometry(GeometryCombineMode.Exclude, geometry, widen);

                        // Create a Path to add to your Canvas.
                        Path myPath2 = new Path();
                        myPath2.Data = combinedGrey2;

                        myPath2.Fill = Background;
                        myPath2.Stroke = Brushes.Transparent;
                        myPath2.StrokeThickness = 2;
                        canvasProfileLine.Children.Add(myPath2);
                    }

                    // Onderrand intersection
                    Polygon polygonHorLine = new Polygon();
                    // Rectangle from tail2's X to the head's X, spanning the rows between middle
                    // and tail2. Its four points make CalculateIntersectionArea count the full
                    // bounding box.
                    Point lineP1 = new Point();
                    Point lineP21 = new Point();
                    Point lineP2 = new Point();
                    Point lineP3 = new Point();

                    PointCollection pointCollection222 = new PointCollection();

                    lineP1 = tail2;
                    lineP21.X = tail2.X;
                    lineP21.Y = middle.Y;
                    lineP2.X = headBeziersFirstPoint.X;
                    lineP2.Y = middle.Y;
                    lineP3.X = headBeziersFirstPoint.X;
                    lineP3.Y = tail2.Y;


                    pointCollection222.Add(lineP1);
                    pointCollection222.Add(lineP21);
                    pointCollection222.Add(lineP2);
                    pointCollection222.Add(lineP3);
                    polygonHorLine.Points = pointCollection222;
                    polygonHorLine.Fill = blue;
                    polygonHorLine.Stroke = blue;
                    polygonHorLine.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygonHorLine);


                }

                // The third corner shares the head's X and the second corner's Y, so the triangle
                // has a right angle with axis-parallel legs, which is the shape whose area
                // CalculateIntersectionArea finds by halving the bounding box.
                Point linePoint3 = new Point();

                linePoint3.X = headBeziersFirstPoint.X;
                linePoint3.Y = highestLevelPointMiddle.Y;

                triangle.Add(headBeziersFirstPoint);
                triangle.Add(highestLevelPointMiddle);
                triangle.Add(linePoint3);
                polygon.Points = triangle;

                polygon.Fill = blue;
                polygon.Stroke = blue;
                polygon.StrokeThickness = 2;
                canvasProfileLine.Children.Add(polygon);

                // The green line marks the level row from middle to the head's X; it is a Line,
                // not a Polygon, so the area sum skips it.
                horizontalLine.X1 = middle.X;
                horizontalLine.Y1 = middle.Y;
                horizontalLine.X2 = linePoint3.X;
                horizontalLine.Y2 = middle.Y;
                horizontalLine.Stroke = green;
                horizontalLine.StrokeThickness = 1;
                canvasProfileLine.Children.Add(horizontalLine);

                canvasLevelMark.Visibility = System.Windows.Visibility.Visible;
                // Places the mark so its bottom sits 10 units below level; the band case with
                // equal heads uses -10, putting it 10 units above.
                Canvas.SetTop(canvasLevelMark, level - canvasLevelMark.Height + 10);
                // With positive height, the clip rectangle is the bounding box of the head and the
                // second corner, with its corners ordered so width and height are never negative.
                // Example: head (50, 90) and corner (20, 40) give Rect(20, 40, 30, 50).
                if (height > 0)
                {
                    double x;
                    double width;
                    if (headBeziersFirstPoint.X < highestLevelPointMiddle.X)
                    {
                        x = headBeziersFirstPoint.X;
                        width = highestLevelPointMiddle.X - x;
                    }
                    else
                    {
                        x = highestLevelPointMiddle.X;
                        width = headBeziersFirstPoint.X - x;
                    }

                    double y;
                    double height2;
                    if (highestLevelPointMiddle.Y < headBeziersFirstPoint.Y)
                    {
                        y = highestLevelPointMiddle.Y;
                        height2 = headBeziersFirstPoint.Y - y;
                    }
                    else
                    {
                        y = headBeziersFirstPoint.Y;
                        height2 = highestLevelPointMiddle.Y - y;

                    }
                    rectGeometry.Rect = new Rect(x, y, width, height2);
                }
                else
                {
                    // Otherwise a zero-width rectangle is used, so the blue clipped fill below
                    // covers no area.
                    rectGeometry.Rect = new Rect(0, level, 0, level);
                }

                // This fully transparent path only places the rectangle on the canvas; it paints
                // nothing visible.
                Path blueRectPath = new Path();
                blueRectPath.Fill = Brushes.Transparent;
                // Set the path's stroke and thickness.
                blueRectPath.Stroke = Brushes.Transparent;
                blueRectPath.StrokeThickness = 0;

                blueRectPath.Data = rectGeometry;

                canvasProfileLine.Children.Add(blueRectPath);
                // Intersect keeps only the part of the profile geometry inside the rectangle and
                // fills it blue on top of everything added before. Being a Path, it does not count
                // in CalculateIntersectionArea.
                CombinedGeometry combinedBlue = new CombinedGeometry(GeometryCombineMode.Intersect, geometry, rectGeometry);
                Path path = new Path();
                path.Data = combinedBlue;
                path.Fill = blue;
                path.Stroke = blue;
                path.StrokeThickness = 2;
                canvasProfileLine.Children.Add(path);

                return;
            }
            if (shapeEnum == ShapeEnum.rectangle)
            {
                // Equal head rows: a rectangle from the heads' row down to level, spanning head1.X
                // to head2.X, drawn with a thinner 0.5 stroke.
                if (head1.Y == head2.Y)
                {
                    Polygon plog = new Polygon();
                    Point p1 = new Point();
                    Point p2 = new Point();
                    Point p3 = new Point();
                    Point p4 = new Point();
                    PointCollection pointCollection1 = new PointCollection();

                    p1 = head1;
                    p2 = head2;
                    p3.X = head2.X;
                    p3.Y = level;
                    p4.X = head1.X;
                    p4.Y = level;


                    pointCollection1.Add(p1);
                    pointCollection1.Add(p2);
                    pointCollection1.Add(p3);
                    pointCollection1.Add(p4);
                    plog.Points = pointCollection1;
                    plog.Fill = blue;
                    plog.Stroke = blue;
                    plog.StrokeThickness = 0.5;
                    canvasProfileLine.Children.Add(plog);

                    horizontalLine.X1 = p3.X;
                    horizontalLine.Y1 = p3.Y;
                    horizontalLine.X2 = p4.X;
                    horizontalLine.Y2 = p4.Y;
                    horizontalLine.Stroke = green;
                    horizontalLine.StrokeThickness = 1;
                    canvasProfileLine.Children.Add(horizontalLine);
                    canvasLevelMark.Visibility = System.Windows.Visibility.Visible;

                    Canvas.SetTop(canvasLevelMark, level - canvasLevelMark.Height - 10);
                }
                else
                {
                    // Unequal heads: a rectangle between level and the smaller head Y across the
                    // heads' X range, then, between the heads and tail2, a right triangle at
                    // tempStart, a rectangle and a right triangle at tempEnd. tempStart is the
                    // head with the larger Y and tempEnd the head with the smaller Y.
                    Polygon polygon2pointsLine = new Polygon();
                    Point line2P1 = new Point();
                    Point line2P2 = new Point();
                    Point line2P3 = new Point();
                    Point line2P4 = new Point();
                    PointCollection pointCollection2 = new PointCollection();

                    Point tempStart = new Point();
                    Point tempEnd = new Point();
                    line2P1.X = head1.X;
                    line2P1.Y = level;
                    line2P2.X = head2.X;
                    line2P2.Y = level;
                    line2P3.X = head2.X;
                    line2P4.X = head1.X;
                    if (head1.Y > head2.Y)
                    {
                        line2P3.Y = head2.Y;
                        line2P4.Y = head2.Y;
                        tempStart = head1;
                        tempEnd = head2;
                    }
                    else
                    {
                        line2P3.Y = head1.Y;
                        line2P4.Y = head1.Y;
                        tempStart = head2;
                        tempEnd = head1;
                    }

                    pointCollection2.Add(line2P1);
                    pointCollection2.Add(line2P2);
                    pointCollection2.Add(line2P3);
                    pointCollection2.Add(line2P4);
                    polygon2pointsLine.Points = pointCollection2;
                    polygon2pointsLine.Fill = blue;
                    polygon2pointsLine.Stroke = blue;
                    polygon2pointsLine.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygon2pointsLine);

                    horizontalLine.X1 = line2P1.X;
                    horizontalLine.Y1 = line2P1.Y;
                    horizontalLine.X2 = line2P2.X;
                    horizontalLine.Y2 = line2P2.Y;
                    horizontalLine.Stroke = green;
                    horizontalLine.StrokeThickness = 1;
                    canvasProfileLine.Children.Add(horizontalLine);
                    canvasLevelMark.Visibility = System.Windows.Visibility.Visible;

                    Canvas.SetTop(canvasLevelMark, level - canvasLevelMark.Height + 10);

                    // 3 Rect area tussen
                    Polygon polygon3pointsLineL = new Polygon();
                    Point line2P3P1 = new Point();
                    Point line2P3P2 = new Point();
                    Point line2P3P3 = new Point();

                    PointCollection pointCollection3L = new PointCollection();

                    line2P3P1 = tempStart;
                    line2P3P2 = tail2;
                    line2P3P3.X = line2P3P1.X;
                    line2P3P3.Y = line2P3P2.Y;

                    pointCollection3L.Add(line2P3P1);
                    pointCollection3L.Add(line2P3P2);
                    pointCollection3L.Add(line2P3P3);

                    polygon3pointsLineL.Points = pointCollection3L;
                    polygon3pointsLineL.Fill = blue;
                    polygon3pointsLineL.Stroke = blue;
                    polygon3pointsLineL.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygon3pointsLineL);

                    Point line2P3P1L = tempStart;
                    Point line2P3P3L = tail2;

                    Polygon polygon4pointsLineL = new Polygon();
                    PointCollection pointCollection4L = new PointCollection();

                    Point line2P3P1L_ = new Point();
                    Point line2P3P2L_ = new Point();
                    Point line2P3P3L_ = new Point();
                    Point line2P3P4L_ = new Point();
                    // Rectangle spanning the rows from tempEnd.Y to tail2.Y and the columns from
                    // tail2.X to tempStart.X, filling between the two triangles.
                    line2P3P1L_ = tail2;
                    line2P3P2L_.X = tail2.X;
                    line2P3P2L_.Y = tempEnd.Y;
                    line2P3P3L_.X = tempStart.X;
                    line2P3P3L_.Y = tempEnd.Y;
                    line2P3P4L_.X = tempStart.X;
                    line2P3P4L_.Y = tail2.Y;

                    pointCollection4L.Add(line2P3P1L_);
                    pointCollection4L.Add(line2P3P2L_);
                    pointCollection4L.Add(line2P3P3L_);
                    pointCollection4L.Add(line2P3P4L_);

                    polygon4pointsLineL.Points = pointCollection4L;
                    polygon4pointsLineL.Fill = blue;
                    polygon4pointsLineL.Stroke = blue;
                    polygon4pointsLineL.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygon4pointsLineL);


                    Polygon polygon5pointsLineL = new Polygon();
                    PointCollection pointCollection5L = new PointCollection();

                    Point line2P5P1L = new Point();
                    Point line2P5P2L = new Point();
                    Point line2P5P3L = new Point();
                    // Right triangle tail2, tempEnd, (tail2.X, tempEnd.Y); its area is also the
                    // region left out of the background fill below.
                    line2P5P1L = tail2;
                    line2P5P2L = tempEnd;
                    line2P5P3L.X = tail2.X;
                    line2P5P3L.Y = tempEnd.Y;

                    pointCollection5L.Add(line2P5P1L);
                    pointCollection5L.Add(line2P5P2L);
                    pointCollection5L.Add(line2P5P3L);

                    polygon5pointsLineL.Points = pointCollection5L;
                    polygon5pointsLineL.Fill = blue;
                    polygon5pointsLineL.Stroke = blue;
                    polygon5pointsLineL.StrokeThickness = 2;
                    canvasProfileLine.Children.Add(polygon5pointsLineL);

                    //clippen doorlopende lijn

                    // The polygon's own area is the region to exclude.
                    PathGeometry widen2 = PolygonGeometry(pointCollection5L);

                    // Added after the earlier blue polygons, this background-colored fill covers
                    // any part of them inside the profile geometry but outside the last triangle;
                    // the blue clipped rectangle added next paints part of that area blue again.
                    CombinedGeometry combinedGrey = new CombinedGeometry(GeometryCombineMode.Exclude, geometry, widen2);

                    // Create a Path to add to your Canvas.
                    Path myPath = new Path();
                    myPath.Data = combinedGrey;

                    myPath.Fill = Background;
                    myPath.Stroke = Brushes.Transparent;
                    myPath.StrokeThickness = 0;
                    canvasProfileLine.Children.Add(myPath);

                    // BLAUWE RECHTHOEK INTERSEPTIE 
                    double x1 = 0;
                    double x2 = 0;
                    double y1 = 0;
                    double y2 = 0;

                    // The clip rectangle is the bounding box of tempStart and tail2, with
                    // coordinates sorted so width and height are non-negative. Example: tempStart
                    // (40, 80) and tail2 (10, 20) give x1 = 10, x2 = 40, y1 = 20, y2 = 80, so
                    // Rect(10, 20, 30, 60).
                    if (line2P3P1L.X < line2P3P3L.X)
                    {
                        x1 = line2P3P1L.X;
                        x2 = line2P3P3L.X;
                    }
                    else
                    {
                        x1 = line2P3P3L.X;
                        x2 = line2P3P1L.X;
                    }

                    if (line2P3P1L.Y < line2P3P3L.Y)
                    {
                        y1 = line2P3P1L.Y;
                        y2 = line2P3P3L.Y;
                    }
                    else
                    {
                        y1 = line2P3P3L.Y;
                        y2 = line2P3P1L.Y;
                    }

                    height = Math.Abs(y1 - y2);
                    var width = Math.Abs(x1 - x2);
                    RectangleGeometry rectGeometry2 = new RectangleGeometry();
                    rectGeometry2.Rect = new Rect(x1, y1, width, height);
                    CombinedGeometry combinedRect = new CombinedGeometry(GeometryCombineMode.Intersect, geometry, rectGeometry2);
                    Path pathRect = new Path();
                    pathRect.Data = combinedRect;
                    pathRect.Fill = blue;
                    pathRect.Stroke = blue;
                    pathRect.StrokeThickness = 2;

                    canvasProfileLine.Children.Add(pathRect);

                }
            }
        }

        /// <summary>
        /// Sums, in world units, the areas of the canvas's visible children whose type is exactly
        /// Polygon. Each is mapped through FromCanvasCoordinateSystem, and its axis-aligned
        /// bounding box gives the area: three-point polygons count half, any other point count the
        /// full box. For the right triangles with axis-parallel legs and the axis-aligned
        /// rectangles that DrawIntersection adds, this equals their exact area; a triangle with
        /// legs 4 and 3 gives 4 * 3 / 2 = 6. Paths and lines are ignored, and a canvas with no
        /// visible polygon yields 0.
        /// </summary>
        public static void CalculateIntersectionArea(Canvas canvas, Point minPoint, Point maxPoint, out double intersectionArea)
        {
            intersectionArea = 0;

            foreach (FrameworkElement child in canvas.Children)
            {
                if (child.GetType() == typeof(Polygon) && child.Visibility == Visibility.Visible)
                {
                    var poly = (Polygon)child;
                    double areac = 0;
                    PointCollection pointCollection = poly.Points;
                    double width2;
                    double height2;

                    pointCollection = FromCanvasCoordinateSystem(canvas, pointCollection, minPoint, maxPoint);

                    double xmin = pointCollection[0].X;
                    double xmax = pointCollection[0].X;
                    double ymin = pointCollection[0].Y;
                    double ymax = pointCollection[0].Y;

                    foreach (Point item in pointCollection)
                    {
                        if (item.X < xmin)
                        {
                            xmin = item.X;
                        }
                        if (item.X > xmax)
                        {
                            xmax = item.X;
                        }
                        if (item.Y < ymin)
                        {
                            ymin = item.Y;
                        }
                        if (item.Y > ymax)
                        {
                            ymax = item.Y;
                        }
                    }

                    width2 = (xmax - xmin);
                    height2 = (ymax - ymin);

                    if (pointCollection.Count == 3)
                    {
                        areac = width2 * height2 / 2;
                    }
                    else
                    {
                        areac = width2 * height2;
                    }
                    intersectionArea = intersectionArea + areac;
                }
            }
        }


        /// <summary>
        /// Maps canvas points linearly back to world coordinates: canvas X from 0 to Width becomes
        /// minPoint.X to maxPoint.X, and Y is flipped so 0 becomes maxPoint.Y and Height becomes
        /// minPoint.Y. Example: a 200 by 100 canvas with min (0,0) and max (10,5) maps (100, 25) to
        /// (5, 3.75). It uses the Width and Height properties, not ActualWidth or ActualHeight, and
        /// returns a new collection.
        /// </summary>
        public static PointCollection FromCanvasCoordinateSystem(Canvas canvas, PointCollection pointCollection, Point minPoint, Point maxPoint)
        {
            var height = canvas.Height;
            var width = canvas.Width;
            PointCollection outputPointCollection = new PointCollection();

            foreach (Point pointLoop in pointCollection)
            {
                var canvasX = pointLoop.X;
                var canvasY = pointLoop.Y;


                var x = canvasX * (maxPoint.X - minPoint.X) / width + minPoint.X;
                var y = maxPoint.Y - canvasY * (maxPoint.Y - minPoint.Y) / height;
                Point pointLoop2 = new Point();

                pointLoop2.X = x;
                pointLoop2.Y = y;

                outputPointCollection.Add(pointLoop2);
            }
            return outputPointCollection;
        }


        /// <summary>
        /// Treats the section as a circle of radius R centered at (R, R), so it touches y = 0 and
        /// spans 0 to 2R on both axes, and returns in Area the part below level. Putting y = level
        /// into (x - R)^2 + (y - R)^2 = R^2 gives the quadratic solved below, whose roots x1 and x2
        /// are the right and left crossing X. When drawLevelLine is set, the chord is also drawn in
        /// green, mapped from the world box xLow..xHigh, yLow..yHigh.
        /// </summary>
        public static void CircleAndLineIntersection(double R, double level, Canvas canvas, double xLow, double xHigh, double yLow, double yHigh, bool drawLevelLine, out double Area)
        {
            double a = 1;
            double b = -2 * R;
            double c = (R - level) * (R - level);
            // x = R ± sqrt(R^2 - (R - level)^2). The square root is NaN when level is below 0 or
            // above 2R; both roots are then NaN, the segment step is skipped and areaSegment stays
            // 0.
            double x1 = (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a);
            double x2 = (-b - Math.Sqrt(b * b - 4 * a * c)) / (2 * a);
            double areaCircle = R * R * Math.PI;
            double areaSegment = 0;

            if (double.IsNaN(x1) == false && double.IsNaN(x2) == false)
            {
                // Intersection lines > level circle
                if (drawLevelLine)
                {
                    // Inverse of FromCanvasCoordinateSystem: world Y is flipped so yHigh lands at
                    // canvas top 0 and yLow at canvas.Height.
                    double yIntersectionCanvas = canvas.Height - canvas.Height * (level - yLow) / (yHigh - yLow);
                    double xIntersectionCanvas = canvas.Width * (x1 - xLow) / (xHigh - xLow);
                    double xIntersectionCanvas2 = canvas.Width * (x2 - xLow) / (xHigh - xLow);

                    Line intersectionL = new Line();

                    intersectionL.X1 = xIntersectionCanvas;
                    intersectionL.Y1 = yIntersectionCanvas;
                    intersectionL.X2 = xIntersectionCanvas2;
                    intersectionL.Y2 = yIntersectionCanvas;

                    SolidColorBrush green = new SolidColorBrush(Color.FromArgb(255, 0, 200, 0));
                    intersectionL.Stroke = green;
                    intersectionL.StrokeThickness = 1;
                    canvas.Children.Add(intersectionL);
                }

                // b2 is half the chord, h the distance from the center to the chord, and
                // deltaAlpha the central angle in degrees that the chord subtends. The sector for
                // that angle minus the isosceles triangle, two halves of b2 * h / 2, is the
                // segment on the side of the chord away from the center. Example: R = 1, level =
                // 0.5 gives b2 ≈ 0.866, h = 0.5, angle 120°, sector ≈ 1.047, triangle ≈ 0.433,
                // segment ≈ 0.614.
                double b2 = Math.Abs(R - x2);
                double h = Math.Abs(R - level);
                double MiddleTriangleArea = b2 * h / 2;
                double deltaAlpha = 2 * Math.Atan(b2 / h) * 180 / Math.PI;
                double rawSegment = R * R * Math.PI * (deltaAlpha / 360);
                areaSegment = rawSegment - 2 * MiddleTriangleArea;
            }
            // Below the center the wet part is that segment; at or above it, the segment lies
            // above the level and is taken off the full circle. At level = R, h is 0, so b2 / h is
            // infinite, Atan gives 90°, the segment is a half circle and Area is half the circle.
            // Outside 0 to 2R the segment is 0, giving 0 below and the full circle above.
            if (level < R)
            {
                Area = areaSegment;
            }
            else
            {
                Area = areaCircle - areaSegment;
            }
            // Both roots are equal only when the level just touches the circle, at level 0 or 2R;
            // if that level also equals yLow, Area is forced to 0.
            if (x1 == x2 && level == yLow)
            {
                Area = 0;
            }
        }

        /// <summary>
        /// Wet area of the trapezoid with top width d1 and bottom width d2; the first point of
        /// pointcollection is a top corner, so its Y is the height. The water line is as wide as
        /// the walls are at level.
        /// </summary>
        public static void AreaShape2(PointCollection pointcollection, double level, double d1, double d2, out double area)
        {
            // Average of bottom width d2 and the width at level, times level. Example: d1 = 4, d2
            // = 2, top Y = 2, level = 1 gives (2 + 2 * 1 / 4) * 1 = 2.5, the mean of widths 2 and
            // 3 times a height of 1.
            area = (d2 + (d1 - d2) * level / (2 * pointcollection[0].Y)) * level;
        }

        /// <summary>
        /// Area for a circular bottom of radius R with a straight-sided part of height h1 above
        /// height h2. Below h2 only the circle counts; above it, the circle up to h2 is added to a
        /// strip of width d2 and the wet parts of the two side triangles.
        /// </summary>
        public static void CombinedGeometryArea(double R, double level, double h1, double h2, double d1, double d2, double x1, double x2, Canvas canvas,
            double xLow, double xHigh, double yLow, double yHigh, out double Area)
        {
            // Below h2 the result is just the circle area, and no level line is drawn because
            // drawLevelLine is false.
            if (level < h2)
            {
                CircleAndLineIntersection(R, level, canvas, xLow, xHigh, yLow, yHigh, false, out Area);
                return;
            }
            else
            {
                // Example: R = 1, h2 = 1, d2 = 2, d1 = 4, h1 = 2, level = 2 gives a half circle ≈
                // 1.571, a strip 1 * 2 = 2 and two triangles of 1 * 0.5 * 0.5 = 0.25, so Area ≈
                // 4.071.
                CircleAndLineIntersection(R, h2, canvas, xLow, xHigh, yLow, yHigh, false, out var area1);
                double area2 = (level - h2) * d2;
                // Each side triangle widens by (d1 - d2) / 2 over h1; the water fills it up to
                // level - h2, and at most to the top.
                double wet = Math.Min(level - h2, h1);
                // Above h2 + h1, wet is capped at h1, so the triangles stop growing while the
                // strip keeps rising with level; an h1 of 0 or less gives no triangle area instead
                // of dividing by it.
                double area3 = h1 > 0 ? ((d1 / 2) - (d2 / 2)) * (wet / h1) * (wet / 2) : 0;
                Area = area1 + area2 + area3 * 2;
            }
        }
    }
}
