/*
 * Draws channel cross-sections on the profile canvas of WL_ChannelProfilePage (a trapezoid, a
 * circle, a trapezoid over a circular bottom, or a polyline read from a coordinate table), fills
 * the wet part below the water level, and fills in the axis, level, area and distance readouts.
 * Each Draw method clears the canvas, writes the channel bounds xLow/xHigh/yLow/yHigh back to the
 * page, labels the axes from them, maps channel units to pixels with y flipped so higher values
 * sit nearer the top, and passes geometry to WL_Intersection for crossing points and area. All
 * warnings share one text block: each check writes its message when it fails, and the chained
 * checks at the end of a draw clear it only when every check passes. A second part plots the
 * kFactor table on its own canvas.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalveVio
{
    /// <summary>
    /// Between calls it keeps only the main window, the page, the canvas size and three brushes;
    /// every other value is read from the page or written back to it on each call.
    /// </summary>
    public class WL_DrawChannelProfile
    {
        /// <summary>
        /// Read from the application's main window when this object is built. Its LXunits entry at
        /// SelectedDeviceIndex sets the unit suffix and the number of decimals in every readout.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private WL_ChannelProfilePage ChannelProfilePage;
        /// <summary>
        /// Profile canvas width and height, read once in the constructor. The four coordinate
        /// converters use these values, while several draw methods read the canvas size again, so
        /// the canvas must not change size after construction.
        /// </summary>
        private double CW,CH;
        /// <summary>
        /// WarningBrush and NormalBrush colour the sensor rectangles, and IntersectionBrush fills
        /// the water.
        /// </summary>
        private SolidColorBrush WarningBrush, NormalBrush, IntersectionBrush;

        public WL_DrawChannelProfile(WL_ChannelProfilePage channelProfilePage)
        {
            this.ChannelProfilePage = channelProfilePage;
            this.CW = ChannelProfilePage.canvas_profileLine.Width;
            this.CH = ChannelProfilePage.canvas_profileLine.Height;
            this.WarningBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            this.NormalBrush = new SolidColorBrush(Color.FromArgb(255, 80, 92, 114));
            // IntersectionBrush is the Brushes.SkyBlue object itself. ClearCanvas recognises water
            // fills by comparing references against it.
            this.IntersectionBrush = Brushes.SkyBlue;
        }

        #region Functions

        /// <summary>
        /// Linear map from channel x to a pixel column: xMin goes to 0 and xMax goes to CW. With
        /// CW=400, range 0..8 and x=2, the result is 400*2/8 = 100. xMax equal to xMin divides by
        /// zero.
        /// </summary>
        private double xToCanvasProfileLineCoordinateSystem(double x, double xMin, double xMax)
        {
            return ((this.CW) * (x - xMin) / (xMax - xMin));
        }

        /// <summary>
        /// Map from channel y to a pixel row, inverted so that yMax goes to 0 (top) and yMin goes
        /// to CH (bottom). With CH=200, range 0..4 and y=1, the result is 200*(1-4)/(0-4) = 150.
        /// </summary>
        private double yToCanvasProfileLineCoordinateSystem(double y, double yMin, double yMax)
        {
            return (this.CH * (y - yMax) / (yMin - yMax));
        }

        /// <summary>
        /// Inverse of xToCanvasProfileLineCoordinateSystem. With CW=400 and range 0..8, pixel 100
        /// gives 100/400*8 = 2.
        /// </summary>
        private double xToGlobalCoordinateSystem(double xCanvas, double xMin, double xMax)
        {
            return ((xCanvas / CW) * (xMax - xMin)) + xMin;      
        }

        /// <summary>
        /// Inverse of yToCanvasProfileLineCoordinateSystem. With CH=200 and range 0..4, pixel 150
        /// gives 150/200*(0-4)+4 = 1.
        /// </summary>
        private double yToGlobalCoordinateSystem(double yCanvas, double yMin, double yMax)
        {
            return (yCanvas / CH) * (yMin - yMax) + yMax;
        }

        /// <summary>
        /// Hides shapes from earlier draws instead of removing them. Dots are always hidden; with
        /// clearIntersections set, edges, level lines and water fills are hidden as well.
        /// </summary>
        public void ClearCanvas(Canvas canvas, bool clearIntersections)
        {
            // Nothing is removed, so the child count stays fixed during the loop and the hidden
            // shapes remain children of the canvas.
            int cc = canvas.Children.Count;

            for (int i = 0; i < cc; i++)
            {
                FrameworkElement fe = canvas.Children[i] as FrameworkElement;
                // Dots added by DrawPoint are Ellipses, so they go on every call whatever the
                // flag.
                if (fe.GetType()==typeof( Ellipse) || fe.GetType() == typeof(EllipseGeometry) || fe.GetType() == typeof(CombinedGeometry))
                { 
                    fe.Visibility = Visibility.Hidden; 
                }
                if (clearIntersections)
                {
                    // Every Line and Polygon is hidden: profile edges, level lines and water
                    // polygons alike.
                    if(fe.GetType()==typeof(Polygon) || fe.GetType() == typeof(Line))
                    {
                       fe.Visibility = Visibility.Hidden;
                    }
                    else if (fe.GetType() == typeof(Path))
                    {
                        Path p = (Path)fe;
                        // These are reference comparisons. Only paths filled with these exact
                        // brush objects are hidden, such as water fills and the transparent arc
                        // path from DrawCombo; paths with any other fill stay.
                        if (p.Fill == IntersectionBrush || p.Fill == Brushes.Transparent || p.Fill == Brushes.SkyBlue)
                        {
                            p.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a 10-pixel dot centred on (x, y) by moving its top-left corner 5 pixels up and
        /// left. Only infinity is tested, so a point with an infinite coordinate gets no dot.
        /// </summary>
        public void DrawPoint(double x, double y, SolidColorBrush brush,Canvas canvas)
        {
            Ellipse p = new Ellipse();
            p.Fill = brush;
            p.Width = 10;
            p.Height = 10;

            if (!double.IsInfinity(x) && !double.IsInfinity(y))
            {
                // Position is set only for the two page canvases; on any other canvas the dot is
                // added with no position.
                if (canvas == ChannelProfilePage.canvas_profileLine)
                {
                    double X = x - 5;
                    double Y = y - 5;
                    Canvas.SetLeft(p, X);
                    Canvas.SetTop(p, Y);
                }
                else if (canvas == ChannelProfilePage.canvas_kFactor)
                {
                    double X = x - 5;
                    double Y = y - 5;
                    Canvas.SetLeft(p, X);
                    Canvas.SetTop(p, Y);
                }
                canvas.Children.Add(p);
            }
        }

        /// <summary>
        /// Draws the green water line from x1 to x2 at pixel row level, shows realLevel in the
        /// level label and puts that label 20 pixels above the line. Nothing is drawn when either
        /// end is NaN or both ends are equal, so a water line whose ends could not be solved is
        /// dropped.
        /// </summary>
        private void DrawLevelLine(double x1, double x2, double level, double realLevel)
        {
            if (!double.IsNaN(x1) && !double.IsNaN(x2) && x1!=x2)
            {
                Line l = new Line();
                l.X1 = x1;
                l.X2 = x2;
                l.Y1 = level;
                l.Y2 = level;
                l.StrokeThickness = 1;
                l.Stroke = Brushes.Green;
                ChannelProfilePage.canvas_profileLine.Children.Add(l);
                ChannelProfilePage.canvas_level.Visibility = Visibility.Visible;
                // Metres get three decimals, feet two and any other unit one. Every readout below
                // uses the same rule.
                if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
                {
                    ChannelProfilePage.textblock_level.Text = realLevel.ToString("0.000") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                }
                else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
                {
                    ChannelProfilePage.textblock_level.Text = realLevel.ToString("0.00") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                }
                else
                {
                    ChannelProfilePage.textblock_level.Text = realLevel.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                }

                Canvas.SetTop(ChannelProfilePage.canvas_level, level - 20);
            }
        }

        #endregion

        #region DrawShapes

        /// <summary>
        /// Draws a trapezoid with top width d1, bottom width d2 and depth h, the narrower edge
        /// centred on the wider one, then shades the water below the level clamped to 0..h. The
        /// area comes from WL_Intersection.AreaShape2 in channel units.
        /// </summary>
        public void DrawShape12(double d1, double d2, double h, double level)
        {
            // Hides the last draw's water. path_profileLine is emptied because this shape is built
            // from separate Line elements.
            ClearCanvas(ChannelProfilePage.canvas_profileLine,true);
            ChannelProfilePage.path_profileLine.Data = null;

            Point p0 = new Point(), p1 = new Point(), p2 = new Point(), p3 = new Point();

            ChannelProfilePage.xLow = 0;
            ChannelProfilePage.yLow = 0;

            // The top is at least as wide as the bottom, so it spans 0..d1 and the bottom is
            // centred. With d1=6, d2=2, h=3 the corners are (0,3), (2,0), (4,0), (6,3) and
            // xHigh=6.
            if (d1 >= d2)
            {
                p0.X = 0;
                p0.Y = h;
                p1.X = (d1 / 2) - (d2 / 2);
                p1.Y = 0;
                p2.X = (d1 / 2) + (d2 / 2);
                p2.Y = 0;
                p3.X = d1;
                p3.Y = h;
                ChannelProfilePage.xHigh = d1;
                ChannelProfilePage.yHigh = h;
            }
            else
            {
                // The bottom is wider, so it spans 0..d2 and the top is centred. With d1=2, d2=6
                // the top corners are at x=2 and x=4.
                p0.X = (d2 / 2) - (d1 / 2);
                p0.Y = h;
                p1.X = 0;
                p1.Y = 0;
                p2.X = d2;
                p2.Y = 0;
                p3.X = (d2 / 2) + (d1 / 2);
                p3.Y = h;
                ChannelProfilePage.xHigh = d2;
                ChannelProfilePage.yHigh = h;
            }

            // Axis labels must be set after xHigh/yHigh are fixed, because they read the same
            // bounds.
            SetXAxis(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, Brushes.White);
            SetYAxis(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, Brushes.White);

            double newLevel;

            // A level outside 0..h is clamped for drawing and area, and the warning is set. The
            // raw level is still shown in the readouts below.
            if (level < ChannelProfilePage.yLow)
            {
                newLevel = ChannelProfilePage.yLow;
                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
            }
            else if (level > ChannelProfilePage.yHigh)
            {
                newLevel = ChannelProfilePage.yHigh;
                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
            }
            else
            {
                newLevel = level;
                ChannelProfilePage.textblock_warning.Text = "";
            }

            // Point is a struct, so pc1 keeps the channel-unit corners after p0..p3 are converted
            // to pixels below. AreaShape2 needs those unconverted values.
            PointCollection pc1 = new PointCollection();
            pc1.Add(p0);
            pc1.Add(p1);
            pc1.Add(p2);
            pc1.Add(p3);

            p0.X = xToCanvasProfileLineCoordinateSystem(p0.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            p1.X = xToCanvasProfileLineCoordinateSystem(p1.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            p2.X = xToCanvasProfileLineCoordinateSystem(p2.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            p3.X = xToCanvasProfileLineCoordinateSystem(p3.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);

            p0.Y = yToCanvasProfileLineCoordinateSystem(p0.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            p1.Y = yToCanvasProfileLineCoordinateSystem(p1.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            p2.Y = yToCanvasProfileLineCoordinateSystem(p2.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            p3.Y = yToCanvasProfileLineCoordinateSystem(p3.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);

            PointCollection pc2 = new PointCollection();
            pc2.Add(p0);
            pc2.Add(p1);
            pc2.Add(p2);
            pc2.Add(p3);

            // A green dot marks each corner.
            DrawPoint(p0.X, p0.Y, Brushes.Green, ChannelProfilePage.canvas_profileLine);
            DrawPoint(p1.X, p1.Y, Brushes.Green, ChannelProfilePage.canvas_profileLine);
            DrawPoint(p2.X, p2.Y, Brushes.Green, ChannelProfilePage.canvas_profileLine);
            DrawPoint(p3.X, p3.Y, Brushes.Green, ChannelProfilePage.canvas_profileLine);

            // Only three edges are drawn (left wall, bottom, right wall), so the top of the
            // channel stays open.
            for (int i = 0; i < pc2.Count - 1; i++)
            {
                Line l = new Line();
                l.Stroke = Brushes.White;
                l.X1 = pc2[i].X;
                l.Y1 = pc2[i].Y;
                l.X2 = pc2[i + 1].X;
                l.Y2 = pc2[i + 1].Y;
                ChannelProfilePage.canvas_profileLine.Children.Add(l);

            }

            double lev = yToCanvasProfileLineCoordinateSystem(newLevel, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);

            Point newp1, newp2;

            // newp1 is where the left wall p0–p1 meets the water row lev, and newp2 is where the
            // right wall p2–p3 meets it.
            WL_Intersection.IntersectionOfTwoLines(p0, p1, lev, out newp1);
            WL_Intersection.IntersectionOfTwoLines(p2, p3, lev, out newp2);

            Polygon lavaP = new Polygon();
            Polygon marjvaP = new Polygon();
            Polygon ceilP = new Polygon();
            Polygon topP = new Polygon();

            // The water is built from pieces: a triangle against each sloping wall (lavaP,
            // marjvaP) and a rectangle over the flat part (ceilP). topP is used only when the
            // walls are vertical.
            PointCollection lavaPC = new PointCollection();
            PointCollection marjvaPC = new PointCollection();
            PointCollection ceilPC = new PointCollection();
            PointCollection topPC = new PointCollection();

            lavaPC.Add(newp1);
            lavaPC.Add(p1);

            marjvaPC.Add(newp2);
            marjvaPC.Add(p2);

            // Top wider: each wall triangle rises from the bottom corner to the wall point, and
            // the rectangle spans the bottom from p1.X to p2.X up to the water row.
            if (d1 > d2)
            {
                lavaPC.Add(new Point(p1.X, newp1.Y));
                marjvaPC.Add(new Point(p2.X, newp2.Y));

                ceilPC.Add(new Point(p1.X, newp1.Y));
                ceilPC.Add(new Point(p1.X, p1.Y));
                ceilPC.Add(new Point(p2.X, p2.Y));
                ceilPC.Add(new Point(p2.X, newp2.Y));
                ceilPC.Add(new Point(p1.X, newp1.Y));
            }

            else
            {
                // Bottom wider: each triangle fills the undercut below the wall beyond the top
                // corner, and the rectangle spans the water line from newp1.X to newp2.X.
                lavaPC.Add(new Point(p0.X, p1.Y));
                marjvaPC.Add(new Point(p3.X, p2.Y));

                ceilPC.Add(new Point(newp1.X, newp1.Y));
                ceilPC.Add(new Point(newp1.X, p1.Y));
                ceilPC.Add(new Point(newp2.X, p2.Y));
                ceilPC.Add(new Point(newp2.X, newp2.Y));
                ceilPC.Add(new Point(newp1.X, newp1.Y));
            }

            // Rectangle from the water row down to the bottom across the full width, for equal d1
            // and d2.
            topPC.Add(new Point(p0.X, lev));
            topPC.Add(new Point(p1.X, p1.Y));
            topPC.Add(new Point(p2.X, p2.Y));
            topPC.Add(new Point(p3.X, lev));
            topPC.Add(new Point(p0.X, lev));

            // Returns to the first vertex so each triangle is closed.
            lavaPC.Add(newp1);
            marjvaPC.Add(newp2);

            lavaP.Points = lavaPC;
            marjvaP.Points = marjvaPC;
            ceilP.Points = ceilPC;
            topP.Points = topPC;

            lavaP.Fill = IntersectionBrush;
            marjvaP.Fill = IntersectionBrush;
            ceilP.Fill = IntersectionBrush;
            topP.Fill = IntersectionBrush;

            // With sloping walls the three pieces are used, and the water line runs between the
            // wall crossings. With equal widths the line runs from wall to wall at p0.X..p3.X.
            if (d1 != d2)
            {
                ChannelProfilePage.canvas_profileLine.Children.Add(lavaP);
                ChannelProfilePage.canvas_profileLine.Children.Add(marjvaP);
                ChannelProfilePage.canvas_profileLine.Children.Add(ceilP);

                DrawLevelLine(newp1.X, newp2.X, lev, level);
            }

            else
            {
                ChannelProfilePage.canvas_profileLine.Children.Add(topP);
                DrawLevelLine(p0.X, p3.X, lev, level);
            }

            //mathematical operations
            double area = 0;
            Point minPoint = FindMinPoint(pc2);
            Point maxPoint = FindMaxPoint(pc2);

            double xk = (ChannelProfilePage.xHigh - ChannelProfilePage.xLow) / (maxPoint.X - minPoint.X);
            double yk = (ChannelProfilePage.yHigh - ChannelProfilePage.yLow) / (maxPoint.Y - minPoint.Y);

            // Area is computed from the channel-unit corners and the clamped level, so it never
            // goes beyond the full cross-section.
            WL_Intersection.AreaShape2(pc1, newLevel, d1, d2, out area);

            //level
            if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
            {
                // DrawLevelLine already wrote this label; this writes the raw level again along
                // with the area.
                ChannelProfilePage.textblock_level.Text = level.ToString("0.000") + " " + mw.LXunits[mw.SelectedDeviceIndex] ;
                ChannelProfilePage.textblock_area.Text = area.ToString("0.000") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
            {
                ChannelProfilePage.textblock_level.Text = level.ToString("0.00") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.textblock_area.Text = area.ToString("0.00") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else
            {
                ChannelProfilePage.textblock_level.Text = level.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.textblock_area.Text = area.ToString("0.0") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }

            double xOffset = 0;
            // The sensor x offset typed on the page; CheckSensorXOffset below uses it to place and
            // colour the sensor graphic.
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_xOffset.Text, out xOffset);

            // The && chain stops at the first failing check. That check's warning stays, and the
            // later checks (with their effects on the sensor graphic) do not run. The text is
            // cleared only if every check passes.
            if (CheckIfOffsetFilled() && CheckxMin(ChannelProfilePage.xLow) && CheckSensorXOffset(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, xOffset, pc1.Count) && CheckLevel(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, level))
            {
                ChannelProfilePage.textblock_warning.Text = "";
            }
            // The distance readout gets the raw level, not the clamped one.
            ChannelProfilePage.SetDistanceCanvas(mw.LXunits[mw.SelectedDeviceIndex], level);
        }

        /// <summary>
        /// Draws a circular channel of the given radius, with axes 0..2r on both sides. The water
        /// is the circle intersected with a rectangle from the clamped level down to the canvas
        /// bottom. Returns at once if either sensor offset box is empty.
        /// </summary>
        public void DrawEllipse(double radius, double level)
        {
            if (ChannelProfilePage.textbox_xOffset.Text == "" || ChannelProfilePage.textbox_yOffset.Text == "") { return; }
            ClearCanvas(ChannelProfilePage.canvas_profileLine,true);
            ChannelProfilePage.path_profileLine.Data = null;

            // Half the canvas height, used as both the centre coordinate and the radius, so the
            // circle fills a square whose side is the canvas height, starting at the top-left
            // corner.
            double actualDiameter = ChannelProfilePage.canvas_profileLine.Height / 2;

            EllipseGeometry e1 = new EllipseGeometry(new Point(actualDiameter, actualDiameter), actualDiameter, actualDiameter);
            

            ChannelProfilePage.xHigh = 2 * radius;
            ChannelProfilePage.xLow = 0;
            ChannelProfilePage.yHigh = 2 * radius;
            ChannelProfilePage.yLow = 0;
            SetXAxis(0, 2* radius, Brushes.White);
            SetYAxis(0, 2* radius, Brushes.White);

            double canvH = ChannelProfilePage.canvas_profileLine.Height;
            double canvW = ChannelProfilePage.canvas_profileLine.Width;

            double newLevel = 0;
            // Above the channel: the level is clamped to the top and a full-width line is drawn at
            // row 0. Below it: the level is clamped to the bottom and the line is drawn at the
            // canvas bottom. The in-range case draws no line here.
            if (level > ChannelProfilePage.yHigh)
            {
                newLevel = ChannelProfilePage.yHigh;
                DrawLevelLine(0, ChannelProfilePage.canvas_profileLine.Width, 0,level);

                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
            }
            else if(level < ChannelProfilePage.yLow)
            {
                newLevel = ChannelProfilePage.yLow;

                DrawLevelLine(0, ChannelProfilePage.canvas_profileLine.Width, ChannelProfilePage.canvas_profileLine.Height, level);

                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
            }

            else
            {
                newLevel = level;
                ChannelProfilePage.textblock_warning.Text = "";
            }

            // Same inverted map as yToCanvasProfileLineCoordinateSystem, but using the current
            // canvas height. With r=1 (range 0..2), level 0.5 and height 200, it gives 200 -
            // 200*0.5/2 = 150.
            double convertedLevel = canvH - ((canvH) * (newLevel - ChannelProfilePage.yLow) / (ChannelProfilePage.yHigh - ChannelProfilePage.yLow));

            PointCollection rectanglePC = new PointCollection();

            Point minPoint = new Point();
            minPoint.X = 0;
            minPoint.Y = convertedLevel;

            Point maxPoint = new Point();
            maxPoint.X = canvW;
            maxPoint.Y = canvH;

            rectanglePC.Add(minPoint);
            rectanglePC.Add(maxPoint);

            // Rect accepts its two corners in any order, so the rectangle is always the band from
            // the water row down to the canvas bottom.
            RectangleGeometry rg = new RectangleGeometry(new Rect(rectanglePC[0], rectanglePC[1]));
            // Intersect keeps only the part of the circle inside that band, which is the shaded
            // water segment.
            CombinedGeometry combineGeo = new CombinedGeometry(GeometryCombineMode.Intersect, e1, rg);
            SolidColorBrush intersectionBrush = IntersectionBrush;

            Path p = new Path();
            p.Data = combineGeo;
            p.Fill = IntersectionBrush;
            p.Stroke = IntersectionBrush;
    
            p.StrokeThickness = 0.5;
            ChannelProfilePage.canvas_profileLine.Children.Add(p) ;

            // The page's own path draws the circle outline over the water fill.
            ChannelProfilePage.path_profileLine.Data = e1;
            ChannelProfilePage.path_profileLine.Stroke = Brushes.White;

            double area;
            // The area comes from the circle/line intersection using the clamped level. The final
            // true argument and the canvas are passed through to WL_Intersection.
            WL_Intersection.CircleAndLineIntersection(radius, newLevel, ChannelProfilePage.canvas_profileLine, ChannelProfilePage.xLow, ChannelProfilePage.xHigh, ChannelProfilePage.yLow, ChannelProfilePage.yHigh, true, out area);
            ChannelProfilePage.canvas_level.Visibility = Visibility.Visible;
            // Places the level label so its lower part lies 10 pixels below the water row.
            Canvas.SetTop(ChannelProfilePage.canvas_level, convertedLevel - ChannelProfilePage.canvas_level.Height + 10);

            if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
            {
                ChannelProfilePage.textblock_level.Text = level.ToString("0.000") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.textblock_area.Text = area.ToString("0.000") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
            {
                ChannelProfilePage.textblock_level.Text = level.ToString("0.00") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.textblock_area.Text = area.ToString("0.00") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else
            {
                ChannelProfilePage.textblock_level.Text = level.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.textblock_area.Text = area.ToString("0.0") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }

            double xOffset = 0;
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_xOffset.Text, out xOffset);

            // rectanglePC always has two points, which meets the nPoints > 1 test in
            // CheckSensorXOffset. The offset boxes were already checked at the top, so
            // CheckIfOffsetFilled is not in this chain.
            if (CheckxMin(ChannelProfilePage.xLow) && CheckSensorXOffset(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, xOffset, rectanglePC.Count) && CheckLevel(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, level))
            {
                ChannelProfilePage.textblock_warning.Text = "";
            }
            ChannelProfilePage.SetDistanceCanvas(mw.LXunits[mw.SelectedDeviceIndex], level);
        }

        /// <summary>
        /// Returns a white line between the two points, or null when either x is NaN. The y values
        /// are not tested.
        /// </summary>
        public Line GetLine(Point p1, Point p2)
        {
            if (!double.IsNaN(p1.X) && !double.IsNaN(p2.X))
            {
                return new Line() { Stroke = Brushes.White, X1 = p1.X, Y1 = p1.Y, X2 = p2.X, Y2 = p2.Y };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Draws a trapezoid of depth h1 (top width d1, bottom width d2) on top of a circular
        /// bottom of radius r whose centre is at height r. The join is at height h2 and the total
        /// depth is h1+h2. Water below h2 fills part of the circle; water above fills the whole arc
        /// plus a slice of the trapezoid.
        /// </summary>
        public void DrawCombo(double r, double d1, double d2, double h1, double h2, double level)
        {
            if (ChannelProfilePage.textbox_xOffset.Text == "" || ChannelProfilePage.textbox_yOffset.Text == "") { return; }

            ClearCanvas(ChannelProfilePage.canvas_profileLine,true);
            ChannelProfilePage.path_profileLine.Data = null;

            Point lavaUkid = new Point(), rigvaUkid = new Point(), lavaZeda = new Point(), rigvaZeda = new Point(), centr = new Point();

            ChannelProfilePage.xLow = 0;
            ChannelProfilePage.yLow = 0;

            // Horizontal layout follows the widest of d1, d2 and 2r. That width becomes xHigh, and
            // the narrower parts are centred on it.
            if (d1 >= d2)
            {
                if (d1 >= 2 * r)
                {
                    lavaUkid.X = 0;
                    lavaUkid.Y = h1 + h2;
                    lavaZeda.X = (d1 / 2) - (d2 / 2);
                    lavaZeda.Y = h2;
                    rigvaZeda.X = (d1 / 2) + (d2 / 2);
                    rigvaZeda.Y = h2;
                    rigvaUkid.X = d1;
                    rigvaUkid.Y = h1 + h2;
                    // With the centre at height r, the circle's lowest point touches y=0.
                    centr.X = (d1 / 2);
                    centr.Y = r;
                    ChannelProfilePage.xHigh = d1;
                    ChannelProfilePage.yHigh = h1 + h2;
                }
                else
                {
                    lavaUkid.X = r - (d1 / 2);
                    lavaUkid.Y = h1 + h2;
                    lavaZeda.X = r - (d2 / 2);
                    lavaZeda.Y = h2;
                    rigvaZeda.X = r + (d2 / 2);
                    rigvaZeda.Y = h2;
                    rigvaUkid.X = r + (d1 / 2);
                    rigvaUkid.Y = h1 + h2;
                    centr.X = r;
                    centr.Y = r;
                    ChannelProfilePage.xHigh = 2 * r;
                    ChannelProfilePage.yHigh = h1 + h2;
                }
            }
            else
            {
                if (d2 >= 2 * r)
                {

                    lavaUkid.X = (d2 / 2) - (d1 / 2);
                    lavaUkid.Y = h1 + h2;
                    lavaZeda.X = 0;
                    lavaZeda.Y = h2;
                    rigvaZeda.X = (d2);
                    rigvaZeda.Y = h2;
                    rigvaUkid.X = (d2 / 2) + (d1 / 2);
                    rigvaUkid.Y = h1 + h2;
                    centr.X = (d2 / 2);
                    centr.Y = r;
                    ChannelProfilePage.xHigh = d2;
                    ChannelProfilePage.yHigh = h1 + h2;
                }
                else
                {
                    lavaUkid.X = r - (d1 / 2);
                    lavaUkid.Y = h1 + h2;
                    lavaZeda.X = r - (d2 / 2);
                    lavaZeda.Y = h2;
                    rigvaZeda.X = r + (d2 / 2);
                    rigvaZeda.Y = h2;
                    rigvaUkid.X = r + (d1 / 2);
                    rigvaUkid.Y = h1 + h2;
                    centr.X = r;
                    centr.Y = r;
                    ChannelProfilePage.xHigh = 2 * r;
                    ChannelProfilePage.yHigh = h1 + h2;
                }
            }

            // Solves (x-cx)² + (h2-cy)² = r² for x to find where the circle crosses the join
            // height h2. With r=2, cx=2, h2=1: b=-4, c=1, d=12, giving x1≈3.732 and x2≈0.268.
            double a = 1;
            double b = -2*centr.X;
            double c = (centr.X * centr.X) - (r * r) + ((h2 - centr.Y) * (h2 - centr.Y));

            double d = b * b - 4 * a * c;

            // x1 is the right crossing and x2 the left. When d is negative (h2 beyond the circle),
            // both are NaN, and the joining lines below are skipped.
            double x1 = (-b + Math.Sqrt(d)) / (2 * a);
            double x2 = (-b - Math.Sqrt(d)) / (2 * a);

            // When the join is below the centre and both trapezoid widths are under 2r, the widest
            // part is the chord at h2. Everything shifts left by the left root, and xHigh shrinks
            // by both margins. In the example above, shift=0.268 and xHigh = 4 - 0.536 = 3.464,
            // the chord length.
            if (h2 < r && d1 < 2 * r && d2 < 2 * r)
            {
                double shift = 0;
                if (x1 < x2) { shift = x1; }
                else { shift = x2; }
                lavaUkid.X -= shift;
                lavaZeda.X -= shift;
                rigvaZeda.X -= shift;
                rigvaUkid.X -= shift;
                centr.X -= shift;
                x1 -= shift;
                x2 -= shift;
                ChannelProfilePage.xHigh -= 2*shift;
            }

           
            SetXAxis(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, Brushes.White);
            SetYAxis(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, Brushes.White);

            double canvH = CH;
            double canvW = CW;

            PointCollection pc1 = new PointCollection();
            pc1.Add(lavaUkid);
            pc1.Add(lavaZeda);
            pc1.Add(rigvaZeda);
            pc1.Add(rigvaUkid);

            lavaUkid.X = xToCanvasProfileLineCoordinateSystem(lavaUkid.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            lavaZeda.X = xToCanvasProfileLineCoordinateSystem(lavaZeda.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            rigvaZeda.X = xToCanvasProfileLineCoordinateSystem(rigvaZeda.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            rigvaUkid.X = xToCanvasProfileLineCoordinateSystem(rigvaUkid.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            centr.X = xToCanvasProfileLineCoordinateSystem(centr.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            // Because xLow is 0, this converts the radius into a horizontal length in pixels.
            double rCanvasX = xToCanvasProfileLineCoordinateSystem(r, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            double X1canvas = xToCanvasProfileLineCoordinateSystem(x1, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
            double X2canvas = xToCanvasProfileLineCoordinateSystem(x2, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);

            lavaUkid.Y = yToCanvasProfileLineCoordinateSystem(lavaUkid.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            lavaZeda.Y = yToCanvasProfileLineCoordinateSystem(lavaZeda.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            rigvaZeda.Y = yToCanvasProfileLineCoordinateSystem(rigvaZeda.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            rigvaUkid.Y = yToCanvasProfileLineCoordinateSystem(rigvaUkid.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            centr.Y = yToCanvasProfileLineCoordinateSystem(centr.Y, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            // This is the pixel row of height r. canvH minus it gives the radius as a vertical
            // length in pixels: with CH=200, yHigh=4, r=2, the row is 100 and the length is 100.
            // The two radii differ when the axes are scaled differently, so the circle is drawn as
            // an ellipse.
            double rCanvasY = yToCanvasProfileLineCoordinateSystem(r, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
            double YCanvas = yToCanvasProfileLineCoordinateSystem(h2, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);

            // Unclamped here. The branches below replace it when the level is outside the bounds.
            double levelCanvas = yToCanvasProfileLineCoordinateSystem(level, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);

            PointCollection pc2 = new PointCollection();
            pc2.Add(lavaUkid);
            pc2.Add(lavaZeda);
            pc2.Add(rigvaZeda);
            pc2.Add(rigvaUkid);

            // l1 is the left trapezoid wall and l2 the right one, both from the top corner down to
            // the join.
            Line l1 = GetLine(pc2[0], pc2[1]);
            ChannelProfilePage.canvas_profileLine.Children.Add(l1);

            Line l2 = GetLine(pc2[2], pc2[3]);
            ChannelProfilePage.canvas_profileLine.Children.Add(l2);

            // Horizontal ledge from the trapezoid's bottom-left corner to where the circle meets
            // h2, drawn only when that crossing exists. l4 is the same on the right.
            Point p1 = new Point(X2canvas, YCanvas);
            if (!double.IsNaN(X2canvas))
            {
                Line l3 = GetLine(pc2[1], p1);
                ChannelProfilePage.canvas_profileLine.Children.Add(l3);
            }

            Point p2 = new Point(X1canvas, YCanvas);
            if (!double.IsNaN(X1canvas))
            {
                Line l4 = GetLine(pc2[2], p2);

                ChannelProfilePage.canvas_profileLine.Children.Add(l4);
            }

            Size gridSize = new Size();
            gridSize.Width = canvW;

            // Clipping to the band below the join row leaves only the lower arc visible.
            RectangleGeometry rg1 = new RectangleGeometry(new Rect(new Point(0, YCanvas), new Point(canvW, canvH)));
            // The transparent fill means ClearCanvas with clearIntersections hides this arc on the
            // next draw.
            EllipseGeometry eg = new EllipseGeometry(centr, rCanvasX, canvH - rCanvasY);
            Path p = new Path();
            p.Data = eg;
            p.Clip = rg1;
            p.Fill = Brushes.Transparent;
            p.Stroke = Brushes.White;
            p.StrokeThickness = 0.5;

            ChannelProfilePage.canvas_profileLine.Children.Add(p);

            // A level at or below the join fills only part of the circle. A level above it fills
            // the whole arc plus part of the trapezoid.
            if (level <= h2)
            {
                if (level < ChannelProfilePage.yLow)
                {
                    // Below the channel: a full-width line is drawn at the bottom row, and no
                    // water is shaded or area set.
                    levelCanvas = yToCanvasProfileLineCoordinateSystem(ChannelProfilePage.yLow, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
                    DrawLevelLine(0, ChannelProfilePage.canvas_profileLine.Width, levelCanvas,level);

                    ChannelProfilePage.textblock_warning.Text = "Warning: water level below yMin.";
                }
                else
                {
                    // Clipping the same ellipse to the band from the water row down shades the
                    // circular segment under the water.
                    RectangleGeometry rg2 = new RectangleGeometry(new Rect(new Point(0, levelCanvas), new Point(canvW, canvH)));
                    EllipseGeometry eg2 = new EllipseGeometry(centr, rCanvasX, canvH - rCanvasY);
                    Path p3 = new Path();
                    p3.Data = eg2;
                    p3.Clip = rg2;
                    p3.Fill = IntersectionBrush;
                    p3.Stroke = Brushes.White;
                    p3.StrokeThickness = 0.5;
                    ChannelProfilePage.canvas_profileLine.Children.Add(p3);

                    // Same circle/line equation as above, but in canvas pixels with both radii of
                    // the drawn ellipse, giving the water line's ends on the arc. The roots are
                    // converted back to channel x for the area.
                    a = 1;
                    b = -2 * centr.X;
                    c = (centr.X * centr.X) - (rCanvasX * rCanvasX) + ((levelCanvas - centr.Y) * (levelCanvas - centr.Y)) * (rCanvasX * rCanvasX) / ((canvH - rCanvasY) * (canvH - rCanvasY));

                    d = b * b - 4 * a * c;

                    x1 = (-b + Math.Sqrt(d)) / (2 * a);
                    x2 = (-b - Math.Sqrt(d)) / (2 * a);

                    // When the water row is outside the ellipse, the roots are NaN and
                    // DrawLevelLine draws nothing.
                    DrawLevelLine(x1, x2, levelCanvas,level);

                    // The area routine works in channel units, so the pixel roots are mapped back
                    // through the shifted x range.
                    x1 = xToGlobalCoordinateSystem(x1, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
                    x2 = xToGlobalCoordinateSystem(x2, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);

                    double area = 0;

                    WL_Intersection.CombinedGeometryArea(r, level, h1, h2, d1, d2, x1, x2, ChannelProfilePage.canvas_profileLine,
                       ChannelProfilePage.xLow, ChannelProfilePage.xHigh, ChannelProfilePage.yLow, ChannelProfilePage.yHigh, out area);

                    if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
                    {
                        ChannelProfilePage.textblock_area.Text = area.ToString("0.000") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
                    }
                    else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
                    {
                        ChannelProfilePage.textblock_area.Text = area.ToString("0.00") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]  + "^2");
                    }
                    else
                    {
                        ChannelProfilePage.textblock_area.Text = area.ToString("0.0") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]  + "^2");
                    }
                }
            }
            else
            {
                // At or above the top, the water row is moved to row 0, a full-width line is drawn
                // at the top, and the warning is set. The trapezoid slice below then reaches the
                // top edge.
                if (level >= ChannelProfilePage.yHigh)
                {
                    levelCanvas = yToCanvasProfileLineCoordinateSystem(ChannelProfilePage.yHigh, ChannelProfilePage.yLow, ChannelProfilePage.yHigh);
                    DrawLevelLine(0, ChannelProfilePage.canvas_profileLine.Width, 0,level);
                    ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
                }
                // The whole arc below the join is under water, so the clip uses the join row
                // instead of the water row.
                RectangleGeometry rg2 = new RectangleGeometry(new Rect(new Point(0, YCanvas), new Point(canvW, canvH)));
                EllipseGeometry eg2 = new EllipseGeometry(centr, rCanvasX, canvH - rCanvasY);
                Path p3 = new Path();
                p3.Data = eg2;
                p3.Clip = rg2;
                p3.Fill = IntersectionBrush;
                p3.Stroke = Brushes.White;
                p3.StrokeThickness = 0.5;
                ChannelProfilePage.canvas_profileLine.Children.Add(p3);

                Point newp1 = new Point(), newp2 = new Point();

                // Finds x on a wall at the water row from the wall's slope. A vertical wall has an
                // infinite slope, and a finite number divided by infinity is 0, so x falls back to
                // the wall's x. For a wall from (0,0) to (100,100) and row 50, x = 50.
                double m1 = ((pc2[1].Y - pc2[0].Y) / (pc2[1].X - pc2[0].X));
                newp1.X = (levelCanvas - pc2[0].Y) / m1 + pc2[0].X;
                newp1.Y = levelCanvas;

                double m2 = ((pc2[3].Y - pc2[2].Y) / (pc2[3].X - pc2[2].X));
                newp2.X = (levelCanvas - pc2[2].Y) / m2 + pc2[2].X;
                newp2.Y = levelCanvas;

                // Quadrilateral from the left crossing down to the two bottom corners of the
                // trapezoid and back up to the right crossing. This is the water above the join.
                Polygon intersection = new Polygon();
                PointCollection pc3 = new PointCollection();
                pc3.Add(newp1);
                pc3.Add(pc2[1]);
                pc3.Add(pc2[2]);
                pc3.Add(newp2);

                intersection.Points = pc3;
                intersection.Fill = IntersectionBrush;
                intersection.Stroke = Brushes.Transparent;
                intersection.StrokeThickness = 2;
                ChannelProfilePage.canvas_profileLine.Children.Add(intersection);

                DrawLevelLine(newp1.X, newp2.X, levelCanvas,level);

                double area = 0;
                // Crossings are mapped back to channel x for the area routine, after the water
                // line has been drawn in pixels.
                newp1.X = xToGlobalCoordinateSystem(newp1.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);
                newp2.X = xToGlobalCoordinateSystem(newp2.X, ChannelProfilePage.xLow, ChannelProfilePage.xHigh);

                WL_Intersection.CombinedGeometryArea(r, level, h1, h2, d1, d2, newp1.X, newp2.X, ChannelProfilePage.canvas_profileLine,
                     ChannelProfilePage.xLow, ChannelProfilePage.xHigh, ChannelProfilePage.yLow, ChannelProfilePage.yHigh, out area);

                if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
                {
                    ChannelProfilePage.textblock_area.Text = area.ToString("0.000") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]  + "^2");
                }
                else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
                {
                    ChannelProfilePage.textblock_area.Text = area.ToString("0.00") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex]  + "^2");
                }
                else
                {
                    ChannelProfilePage.textblock_area.Text = area.ToString("0.0") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
                }
            }

            double xOffset = 0;
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_xOffset.Text, out xOffset);

            // pc2 always has four points, which meets the nPoints > 1 test.
            if (CheckIfOffsetFilled() && CheckxMin(ChannelProfilePage.xLow) && CheckSensorXOffset(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, xOffset, pc2.Count) && CheckLevel(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, level))
            {
                ChannelProfilePage.textblock_warning.Text = "";
            }
            ChannelProfilePage.SetDistanceCanvas(mw.LXunits[mw.SelectedDeviceIndex], level);
        }

        /// <summary>
        /// Draws a channel from a list of channel-unit points as straight segments and shades the
        /// water at the given level. If pointsNotSorted is set, it also cuts wedges from both top
        /// corners out of the outline.
        /// </summary>
        public void DrawStraightLines(PointCollection pointCollection, double level, bool pointsNotSorted)
        {
            // The bounds are component-wise minimum and maximum, so minPoint and maxPoint need not
            // be actual vertices.
            Point minPoint = FindMinPoint(pointCollection);
            Point maxPoint = FindMaxPoint(pointCollection);
            ChannelProfilePage.xLow = minPoint.X;
            ChannelProfilePage.xHigh = maxPoint.X;
            ChannelProfilePage.yLow = minPoint.Y;
            ChannelProfilePage.yHigh = maxPoint.Y;
            Point globalMinPoint = minPoint;
            Point globalMaxPoint = maxPoint;

            // Called only so its warning is set when the profile does not start at x=0.
            CheckxMin(ChannelProfilePage.xLow);

            SetXAxis(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, Brushes.White);
            SetYAxis(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, Brushes.White);

            double xOffset = ChannelProfilePage.xHigh / 2;
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_xOffset.Text, out xOffset);

            double yOffset;
            if (App_RegexFloatMatch.IsFloat(ChannelProfilePage.textbox_yOffset.Text, out yOffset))
            {
                // Gap between the sensor height and the water. With a y offset of 5 and a level of
                // 2, the readout shows 3.
                double distance = yOffset - level;
                string units = mw.LXunits[mw.SelectedDeviceIndex];
                if (units != "m" && units != "ft")
                {
                    ChannelProfilePage.textblock_distance.Text = distance.ToString("0.0") + " " + units;
                    ChannelProfilePage.textblock_level.Text = level.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                }
                else
                {
                    if (units != "m")
                    {
                        ChannelProfilePage.textblock_distance.Text = distance.ToString("0.00") + " " + units;
                        ChannelProfilePage.textblock_level.Text = level.ToString("0.00") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    else
                    {
                        ChannelProfilePage.textblock_distance.Text = distance.ToString("0.000") + " " + units;
                        ChannelProfilePage.textblock_level.Text = level.ToString("0.000") + " " + mw.LXunits[mw.SelectedDeviceIndex];
                    }

                }
            }
            // First flips y against the canvas height (still in channel units), then stretches to
            // the full canvas. Points at y=0 and y=4 on a 200-high canvas become 200 and 196; 196
            // goes to row 0 and 200 to the bottom, so the highest point ends up at the top.
            pointCollection = ToCanvasCoordinateSystem(pointCollection, ChannelProfilePage.canvas_profileLine);
            minPoint = FindMinPoint(pointCollection);
            maxPoint = FindMaxPoint(pointCollection);
            pointCollection = StretchToCanvas(pointCollection, minPoint, maxPoint);

            double convertedLevel = 0;

            ChannelProfilePage.path_profileLine.Data = null;

            PathGeometry profile1 = new PathGeometry();

            PathFigure pf = new PathFigure();

            SolidColorBrush brush = Brushes.Green;

            Point intersectionPoint1 = new Point();
            Point intersectionPoint2 = new Point();

            // A single point gives a zero-length figure and a dot at the middle of the left edge.
            // With no points neither branch draws anything.
            if(pointCollection.Count == 1)
            {
                double height = ChannelProfilePage.yHigh;
                double blockHeight = ChannelProfilePage.yHigh / 2;
                double canvasHeight = ChannelProfilePage.yHigh;
                double taking = ChannelProfilePage.yHigh / 2;
                ChannelProfilePage.textblock_x0.Text = ChannelProfilePage.xLow.ToString("0.0");
                Point p1 = pointCollection[0];
                Point p2 = pointCollection[0];
                DrawPoint(0, ChannelProfilePage.canvas_profileLine.Height / 2, brush, ChannelProfilePage.canvas_profileLine);
                pf = new PathFigure();
                pf.StartPoint = p1;
                LineSegment ls = new LineSegment() { Point = p2 };
                pf.Segments.Add(ls);
                profile1.Figures.Add(pf);
            }
            else
            {
                for (int i = 0; i < pointCollection.Count - 1; i++)
                {
                    Point p1 = pointCollection[i];
                    Point p2 = pointCollection[i + 1];

                    pf = new PathFigure();
                    pf.StartPoint = p1;

                    // Both control points sit on the segment's ends, so the Bezier is drawn as a
                    // straight line, and its four points feed GetIntersectionPoint.
                    BezierSegment bs = new BezierSegment() { Point1 = p1, Point2 = p2, Point3 = p2 };
                    pf.Segments.Add(bs);

                    Point[] stuff = { p1, p1, p2, p2 };

                    // The level goes through the same flip and stretch as the profile, using the
                    // stretched bounds, so convertedLevel is a pixel row on the same scale.
                    Point levelPoint = new Point();
                    levelPoint.Y = level;
                    levelPoint.X = xOffset;
                    PointCollection newPc = new PointCollection();
                    newPc.Add(levelPoint);
                    newPc = ToCanvasCoordinateSystem(newPc, ChannelProfilePage.canvas_profileLine);
                    newPc = StretchToCanvas(newPc, minPoint, maxPoint);
                    convertedLevel = newPc[0].Y;
                    double whatevs = newPc[0].X;
                    // Returns the points where this segment meets the water row in
                    // intersectionPoint1 and intersectionPoint2.
                    WL_Intersection.GetIntersectionPoint(stuff, convertedLevel, out intersectionPoint1, out intersectionPoint2);

                    PathGeometry profile = new PathGeometry();
                    profile.Figures.Add(pf);

                    Point[] everything = { p1, p2, intersectionPoint1, intersectionPoint2 };

                    // Water is drawn only when the sensor offset lies inside the channel. An
                    // out-of-range level is drawn at row 0 (above) or 10 pixels below the canvas
                    // bottom (below).
                    if (CheckSensorXOffset(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, xOffset, pointCollection.Count))
                    {
                        if(CheckLevel(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, level))
                            WL_Intersection.DrawIntersection(everything, convertedLevel, ChannelProfilePage.canvas_profileLine, ChannelProfilePage.canvas_level, profile, IntersectionBrush);
                        else if(level > ChannelProfilePage.yHigh)
                            WL_Intersection.DrawIntersection(everything, 0, ChannelProfilePage.canvas_profileLine, ChannelProfilePage.canvas_level, profile, IntersectionBrush);
                        else if(level < ChannelProfilePage.yLow)
                            WL_Intersection.DrawIntersection(everything, ChannelProfilePage.canvas_profileLine.Height + 10, ChannelProfilePage.canvas_profileLine, ChannelProfilePage.canvas_level, profile, IntersectionBrush);
                    }

                    DrawPoint(p1.X, p1.Y, brush, ChannelProfilePage.canvas_profileLine);
                    DrawPoint(p2.X, p2.Y, brush, ChannelProfilePage.canvas_profileLine);
                    profile1.Figures.Add(pf);
                    
                    // Reads indices 0 to 3, so this branch needs at least four points. It runs on
                    // every segment, and the last pass, built from the complete profile1, sets the
                    // final outline.
                    if (pointsNotSorted)
                    {
                        Point pc1p1 = pointCollection[0];
                        Point pc1p2 = pointCollection[1];
                        Point pc2p1 = pointCollection[2];
                        Point pc2p2 = pointCollection[3];

                        // Triangles from the top-left corner over the first two points and from
                        // the top-right corner over the next two mark the corners to be cut away.
                        Point p1Up = new Point(0, 0);
                        Point p3 = new Point(ChannelProfilePage.canvas_profileLine.Width, 0);

                        Polygon polyLine1 = new Polygon();
                        Polygon polyLine2 = new Polygon();
                        PointCollection polyLine1PC = new PointCollection();
                        PointCollection polyLine2PC = new PointCollection();
                        polyLine1PC.Add(p1Up);
                        polyLine1PC.Add(pc1p1);
                        polyLine1PC.Add(pc1p2);
                        polyLine1PC.Add(p1Up);

                        polyLine2PC.Add(p3);
                        polyLine2PC.Add(pc2p1);
                        polyLine2PC.Add(pc2p2);
                        polyLine2PC.Add(p3);

                        polyLine1.Points = polyLine1PC;
                        polyLine2.Points = polyLine2PC;

                        polyLine1.Fill = Brushes.SkyBlue;
                        polyLine2.Fill = Brushes.SkyBlue;

                        // The 2-pixel pen widens each triangle's outline, so the cut also removes
                        // the outline strokes along its edges.
                        Pen ramdeniswveriani = new Pen(Brushes.SkyBlue, 2);
                        PathGeometry widened1 = polyLine1.RenderedGeometry.GetWidenedPathGeometry(ramdeniswveriani);
                        PathGeometry widened2 = polyLine2.RenderedGeometry.GetWidenedPathGeometry(ramdeniswveriani);

                        CombinedGeometry CompositeGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, profile1, widened1);
                        CompositeGeometry = new CombinedGeometry(GeometryCombineMode.Exclude, CompositeGeometry, widened2);
                        ChannelProfilePage.path_profileLine.Data = CompositeGeometry;
                        ChannelProfilePage.path_profileLine.StrokeThickness = 2;
                    }
                    else
                    {
                        ChannelProfilePage.path_profileLine.Data = profile1;
                        ChannelProfilePage.path_profileLine.StrokeThickness = 2;
                    }

                }
            }

            double area;
            // Gets the channel-unit bounds from before the flip, so the area comes out in channel
            // units and not pixels.
            WL_Intersection.CalculateIntersectionArea(ChannelProfilePage.canvas_profileLine, globalMinPoint, globalMaxPoint, out area);
            if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
            {
                ChannelProfilePage.textblock_area.Text = area.ToString("0.000") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
            {
                ChannelProfilePage.textblock_area.Text = area.ToString("0.00") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            else
            {
                ChannelProfilePage.textblock_area.Text = area.ToString("0.0") + " " + App_MainWindow.Superscript(mw.LXunits[mw.SelectedDeviceIndex] + "^2");
            }
            ChannelProfilePage.textblock_area.Foreground = Brushes.White;

            // With one point or none, the loop never set the outline, so the lone figure is used.
            if (ChannelProfilePage.path_profileLine.Data == null)
            {
                ChannelProfilePage.path_profileLine.Data = profile1;
            }

            // Same short-circuit chain as the other shapes. The first failing check leaves its
            // warning in place.
            if (CheckIfOffsetFilled() && CheckxMin(ChannelProfilePage.xLow) && CheckSensorXOffset(ChannelProfilePage.xLow, ChannelProfilePage.xHigh, xOffset, pointCollection.Count) && CheckLevel(ChannelProfilePage.yLow, ChannelProfilePage.yHigh, level))
            {
                ChannelProfilePage.textblock_warning.Text = "";
            }

            ChannelProfilePage.SetDistanceCanvas(mw.LXunits[mw.SelectedDeviceIndex], level);
        }

        #endregion

        #region Points

        /// <summary>
        /// Flips each y to canvas.Height - y and leaves x unchanged. Values stay in channel units;
        /// StretchToCanvas does the scaling.
        /// </summary>
        private PointCollection ToCanvasCoordinateSystem(PointCollection pointCollection, Canvas canvas)
        {
            PointCollection newCollection = new PointCollection();

            for (int i = 0; i < pointCollection.Count; i++)
            {
                Point p = pointCollection[i];

                p.Y = canvas.Height - p.Y;
                newCollection.Add(p);
            }
            return newCollection;
        }

        /// <summary>
        /// Maps the box from minPoint to maxPoint onto the full profile canvas, 0..width and
        /// 0..height. Because of the earlier flip, lower channel points end up further down.
        /// </summary>
        private PointCollection StretchToCanvas(PointCollection pointCollection, Point minPoint, Point maxPoint)
        {
            PointCollection newCollection = new PointCollection();

            double width = ChannelProfilePage.canvas_profileLine.Width;
            double height = ChannelProfilePage.canvas_profileLine.Height;

            for (int i = 0; i < pointCollection.Count; i++)
            {
                Point p = pointCollection[i];
                // Exact matches snap to the canvas edges. A profile whose points all share one x
                // or one y therefore lands on 0 without dividing by a zero span.
                if (p.X == minPoint.X) { p.X = 0; }
                else if (p.X == maxPoint.X) { p.X = width; }
                else { p.X = width * ((p.X - minPoint.X) / (maxPoint.X - minPoint.X)); }

                if (p.Y == minPoint.Y) { p.Y = 0; }
                else if (p.Y == maxPoint.Y) { p.Y = height; }
                else { p.Y = height * ((p.Y - minPoint.Y) / (maxPoint.Y - minPoint.Y)); }

                newCollection.Add(p);
            }
            return newCollection;
        }

        /// <summary>
        /// Returns true when the level lies within yMin..yMax, both ends included. Otherwise it
        /// sets the warning and moves the level label just inside the bottom or just above the top.
        /// An over-high level also resets the distance readout to yMax.
        /// </summary>
        public bool CheckLevel(double yMin, double yMax, double level)
        {
            if (level < yMin)
            {
                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
                Canvas.SetTop(ChannelProfilePage.canvas_level, ChannelProfilePage.canvas_profileLine.Height - ChannelProfilePage.canvas_level.Height);
                return false;
            }
            else if(level > yMax)
            {
                ChannelProfilePage.textblock_warning.Text = "Warning: Water level outside of channel bounds.";
                Canvas.SetTop(ChannelProfilePage.canvas_level, -ChannelProfilePage.canvas_level.Height);
                string units = mw.LXunits[mw.SelectedDeviceIndex];
                ChannelProfilePage.SetDistanceCanvas(units, yMax);
                return false;
            }
            return true;
        }

        #endregion

        #region kFactor

        /// <summary>
        /// Plots the kFactor table: green dots, straight segments between neighbours, and vertical
        /// tails from the first point up to the top and from the last point down to the bottom. The
        /// points are always read from stackpanel_kFactor.
        /// </summary>
        public void DrawLines(StackPanel panel)
        {
            PointCollection pointCollection = GetPointCollection(ChannelProfilePage.stackpanel_kFactor, ChannelProfilePage.canvas_kFactor, true);
            pointCollection = kFactorCanvasPointCollection(pointCollection);

            PathGeometry pg = new PathGeometry();

            for (int i = 0; i < pointCollection.Count; i++)
            {
                DrawPoint(pointCollection[i].X, pointCollection[i].Y, Brushes.Green, ChannelProfilePage.canvas_kFactor);
            }

            for (int i = 0; i < pointCollection.Count - 1; i++)
            {
                Point p = pointCollection[i];
                Point newP = pointCollection[i + 1];

                PathFigure pf = new PathFigure();
                pf.StartPoint = p;

                LineSegment ls = new LineSegment() { Point = newP };
                pf.Segments.Add(ls);
                pg.Figures.Add(pf);
            }

            if (pointCollection.Count > 0)
            {
                // Row 0 is the top of the canvas, so a first point below the top gets a line up to
                // row 0.
                if (pointCollection[0].Y > 0)
                {
                    Point p = pointCollection[0];
                    Point up = new Point();
                    up.Y = 0;
                    up.X = p.X;

                    PathFigure pf = new PathFigure();
                    pf.StartPoint = p;
                    LineSegment ls = new LineSegment() { Point = up };
                    pf.Segments.Add(ls);
                    pg.Figures.Add(pf);
                }
                // A last point above the bottom gets a line down to the canvas height.
                if (pointCollection[pointCollection.Count - 1].Y < ChannelProfilePage.canvas_kFactor.Height)
                {
                    Point p = pointCollection[pointCollection.Count - 1];
                    Point down = new Point();
                    down.Y = ChannelProfilePage.canvas_kFactor.Height;
                    down.X = p.X;

                    PathFigure pf = new PathFigure();
                    pf.StartPoint = p;
                    LineSegment ls = new LineSegment() { Point = down };
                    pf.Segments.Add(ls);
                    pg.Figures.Add(pf);
                }

                ChannelProfilePage.path_kFactor.Data = pg;
                ChannelProfilePage.path_kFactor.StrokeThickness = 2;
                ChannelProfilePage.path_kFactor.Stroke = Brushes.Green;
            }
        }

        /// <summary>
        /// Reads table rows as points after clearing the target canvas. Reading stops at the first
        /// row with an empty box or a visible button. Each row must be a StackPanel holding two
        /// TextBoxes and then a Button, or the casts throw.
        /// </summary>
        public PointCollection GetPointCollection(StackPanel panel,Canvas canvas,bool clearIntersection)
        {
            ClearCanvas(canvas,clearIntersection);
            PointCollection pointCollection = new PointCollection();
      
            // The first child and the last two children are not data rows. With 7 children, n=4
            // and rows 1 to 4 are read.
            int n = panel.Children.Count - 3;
            double canvasWidth = canvas.Width;
            double canvasHeight = canvas.Height;

            for (int i = 1; i < n + 1; i++)
            {
                StackPanel sPanel = (StackPanel)panel.Children[i];
                TextBox p1 = (TextBox)sPanel.Children[0];
                TextBox p2 = (TextBox)sPanel.Children[1];
                Button btn1 = (Button)sPanel.Children[2];
                double x,y;

                if (canvas == ChannelProfilePage.canvas_profileLine)
                {
                    if (p1.Text != "" && p2.Text != "" && btn1.Visibility != Visibility.Visible)
                    {
                        App_RegexFloatMatch.IsFloat(p1.Text, out x);
                        App_RegexFloatMatch.IsFloat(p2.Text, out y);
                    }
                    else { break; }
                }
                else
                {
                    // On the kFactor canvas the columns are swapped: the second box gives x and
                    // the first gives y.
                    if (p1.Text != "" && p2.Text != "" && btn1.Visibility != Visibility.Visible)
                    {
                        App_RegexFloatMatch.IsFloat(p2.Text, out x);
                        App_RegexFloatMatch.IsFloat(p1.Text, out y);
                    }
                    else { break; }
                }
               

                Point point = new Point(x, y);

                pointCollection.Add(point);
            }
            return pointCollection;
        }

        /// <summary>
        /// Maps kFactor values to pixels: x from 0..1.5 onto the canvas width, and y inverted
        /// between the y-axis label values. Empty input gives an empty collection.
        /// </summary>
        private PointCollection kFactorCanvasPointCollection(PointCollection pointCollection)
        {
            PointCollection newCollection = new PointCollection();
            int n = pointCollection.Count;

            double maxY, minY;

            // Bounds are parsed from the y-axis labels, which SetYAxis writes with one decimal, so
            // the exact-match tests below compare against those rounded values.
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textblock_yLow.Text, out minY);
            App_RegexFloatMatch.IsFloat(ChannelProfilePage.textblock_yHigh.Text, out maxY);

            for (int i = 0; i < pointCollection.Count; i++)
            {
                Point p = new Point();
                // With a width of 300, x = 0.75 goes to 150.
                p.X = pointCollection[i].X * ChannelProfilePage.canvas_kFactor.Width / 1.5;

                if (pointCollection[i].Y == maxY)
                {
                    p.Y = 0;
                }
                else if (pointCollection[i].Y == minY)
                {
                    p.Y = ChannelProfilePage.canvas_kFactor.Height;
                }
                else
                {
                    // With a height of 200 and labels 0..10, y = 2.5 gives 50, which the flip
                    // turns into row 150.
                    p.Y = ChannelProfilePage.canvas_kFactor.Height * (pointCollection[i].Y - minY) / (maxY - minY);
                    p.Y = ChannelProfilePage.canvas_kFactor.Height - p.Y;
                }
                newCollection.Add(p);
            }
            return newCollection;
        }

        #endregion

        #region Axis

        /// <summary>
        /// Writes five y labels from min to max in quarter steps, such as 0, 2, 4, 6, 8 for 0..8.
        /// </summary>
        public void SetYAxis(double min, double max, SolidColorBrush brush)
        {
            // A zero span is widened by half of each value's size: 4..4 becomes 2..6. When both
            // are 0 nothing changes, so -5..5 is used instead.
            if (min == max) 
            { 
                min -= Math.Abs(min/2);
                max += Math.Abs(max / 2);
                if(min == 0)
                {
                    min = -5;
                    max = 5;
                }
            }
            double xDifference = (max - min) / 4;            
            ChannelProfilePage.textblock_yLow.Text = min.ToString("0.0");
            ChannelProfilePage.textblock_yHigh.Text = max.ToString("0.0");

            double y1 = min + xDifference;
            double y2 = min + 2 * xDifference;
            double y3 = min + 3 * xDifference;
            ChannelProfilePage.textblock_y1.Text = y1.ToString("0.0");
            ChannelProfilePage.textblock_y2.Text = y2.ToString("0.0");
            ChannelProfilePage.textblock_y3.Text = y3.ToString("0.0");

            ChannelProfilePage.textblock_yLow.Foreground = brush;
            ChannelProfilePage.textblock_y1.Foreground = brush;
            ChannelProfilePage.textblock_y2.Foreground = brush;
            ChannelProfilePage.textblock_y3.Foreground = brush;
            ChannelProfilePage.textblock_yHigh.Foreground = brush;
        }

        /// <summary>
        /// Writes ten x labels at ninths of the range, such as 0, 1, …, 9 for 0..9. x0 is always
        /// white whatever brush is passed.
        /// </summary>
        public void SetXAxis(double min,double max, SolidColorBrush brush)
        {
            double xDifference = (max - min) / 9;
            ChannelProfilePage.textblock_x0.Text = min.ToString("0.0");
            ChannelProfilePage.textblock_x0.Foreground = Brushes.White;

            // With a zero span only x0 is shown. Labels x1 to x9 turn transparent and keep their
            // old text.
            if (min != max)
            {
                string xMaxText = max.ToString("0.0");
                ChannelProfilePage.textblock_x9.Text = xMaxText;

                double x1 = min + xDifference;
                double x2 = min + 2 * xDifference;
                double x3 = min + 3 * xDifference;
                double x4 = min + 4 * xDifference;
                double x5 = min + 5 * xDifference;
                double x6 = min + 6 * xDifference;
                double x7 = min + 7 * xDifference;
                double x8 = min + 8 * xDifference;

                string[] texts = { x1.ToString("0.0"), x2.ToString("0.0"), x3.ToString("0.0"), x4.ToString("0.0"), x5.ToString("0.0"), x6.ToString("0.0"), x7.ToString("0.0"), x8.ToString("0.0") };

                ChannelProfilePage.textblock_x1.Text = texts[0];
                ChannelProfilePage.textblock_x2.Text = texts[1];
                ChannelProfilePage.textblock_x3.Text = texts[2];
                ChannelProfilePage.textblock_x4.Text = texts[3];
                ChannelProfilePage.textblock_x5.Text = texts[4];
                ChannelProfilePage.textblock_x6.Text = texts[5];
                ChannelProfilePage.textblock_x7.Text = texts[6];
                ChannelProfilePage.textblock_x8.Text = texts[7];

                ChannelProfilePage.textblock_x1.Foreground = brush;
                ChannelProfilePage.textblock_x2.Foreground = brush;
                ChannelProfilePage.textblock_x3.Foreground = brush;
                ChannelProfilePage.textblock_x4.Foreground = brush;
                ChannelProfilePage.textblock_x5.Foreground = brush;
                ChannelProfilePage.textblock_x6.Foreground = brush;
                ChannelProfilePage.textblock_x7.Foreground = brush;
                ChannelProfilePage.textblock_x8.Foreground = brush;
                ChannelProfilePage.textblock_x9.Foreground = brush;

            }
            else
            {
                ChannelProfilePage.textblock_x1.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x2.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x3.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x4.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x5.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x6.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x7.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x8.Foreground = Brushes.Transparent;
                ChannelProfilePage.textblock_x9.Foreground = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Resets x0 to 0.0 and hides every other axis label.
        /// </summary>
        public void ClearAxes()
        {
            ChannelProfilePage.textblock_x0.Text = "0.0";
            ChannelProfilePage.textblock_x0.Foreground = Brushes.White;

            ChannelProfilePage.textblock_x1.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x2.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x3.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x4.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x5.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x6.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x7.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x8.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_x9.Foreground = Brushes.Transparent;

            ChannelProfilePage.textblock_yLow.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_y1.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_y2.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_y3.Foreground = Brushes.Transparent;
            ChannelProfilePage.textblock_yHigh.Foreground = Brushes.Transparent;
        }

        #endregion

        #region "Find points"
        /// <summary>
        /// Component-wise maximum starting from -2,000,000. An empty collection returns that value
        /// for both x and y.
        /// </summary>
        private Point FindMaxPoint(PointCollection pointCollection)
        {
            Point p = new Point();
            p.X = -2 * 1000000;
            p.Y = -2 * 1000000;
            foreach (Point point in pointCollection)
            {
                if (point.X >= p.X)
                    p.X = point.X;

                if (point.Y >= p.Y)
                    p.Y = point.Y;
            }
            return p;
        }

        /// <summary>
        /// Component-wise minimum starting from 2,000,000. An empty collection returns that value
        /// for both x and y.
        /// </summary>
        private Point FindMinPoint(PointCollection pointCollection)
        {
            Point p = new Point();
            p.X = 2 * 1000000;
            p.Y = 2 * 1000000;
            foreach (Point point in pointCollection)
            {
                if (point.X <= p.X)
                    p.X = point.X;

                if (point.Y <= p.Y)
                    p.Y = point.Y;
            }
            return p;
        }
        #endregion

        /// <summary>
        /// Redraws only the dots for the chosen canvas from its table. The profile canvas uses the
        /// same flip and stretch as DrawStraightLines; the kFactor canvas also gets its lines again
        /// through DrawLines.
        /// </summary>
        public void Redraw(Canvas canvas, bool clearIntersection)
        {
            if (canvas == ChannelProfilePage.canvas_profileLine)
            {
                // Runs only when the table has more children than its fixed non-row fields,
                // meaning at least one data row exists.
                if (ChannelProfilePage.stackpanel_coordinates.Children.Count > ChannelProfilePage.FixedTableFieldsNum)
                {
                    PointCollection pointCollection = GetPointCollection(ChannelProfilePage.stackpanel_coordinates, canvas, clearIntersection);
                    pointCollection = ToCanvasCoordinateSystem(pointCollection, canvas);
                    Point minPoint = FindMinPoint(pointCollection);
                    Point maxPoint = FindMaxPoint(pointCollection);
                    pointCollection = StretchToCanvas(pointCollection, minPoint, maxPoint);

                    for (int i = 0; i < pointCollection.Count; i++)
                    {
                        DrawPoint(pointCollection[i].X, pointCollection[i].Y, Brushes.Green, canvas);
                    }
                }
            }
            else
            {
                // GetPointCollection and DrawLines both clear the canvas, so the dots drawn after
                // DrawLines are the ones that stay visible.
                if (ChannelProfilePage.stackpanel_kFactor.Children.Count > ChannelProfilePage.FixedTableFieldsNum)
                {
                    PointCollection pointCollection = GetPointCollection(ChannelProfilePage.stackpanel_kFactor, canvas, clearIntersection);
                    pointCollection = kFactorCanvasPointCollection(pointCollection);
                    ClearCanvas(ChannelProfilePage.canvas_kFactor, clearIntersection);
                    DrawLines(ChannelProfilePage.stackpanel_kFactor);

                    for (int i = 0; i < pointCollection.Count; i++)
                    {
                        DrawPoint(pointCollection[i].X, pointCollection[i].Y, Brushes.Green, canvas);
                    }
                }
            }
        }

        #region "Doens't Belong"

        /// <summary>
        /// Positions the sensor graphic and its offset arrow and reports whether xOffset is inside
        /// the channel. The result is false when xMin is not 0 or fewer than two points exist, in
        /// which case the graphic is left as it is.
        /// </summary>
        public bool CheckSensorXOffset(double xMin, double xMax, double xOffset, int nPoints)
        {
            if (CheckxMin(xMin) && nPoints > 1)
            {
                // The ends count as outside: an offset equal to xMin parks the sensor off the left
                // edge and draws only the dashed line.
                if (xOffset <= xMin)
                {
                    ChannelProfilePage.rectangle_sensor1.Fill = WarningBrush;
                    ChannelProfilePage.rectangle_sensor2.Fill = WarningBrush;
                    ChannelProfilePage.textblock_warning.Text = "Warning: Sensor xOffset outside of channel bounds.";
                    Canvas.SetLeft(ChannelProfilePage.canvas_sensor, -ChannelProfilePage.canvas_sensor.Width);
                    ChannelProfilePage.line_xOffset.Width = 0;
                    ChannelProfilePage.line_xOffsetDashed.Width = ChannelProfilePage.canvas_sensorXOffset.Width;
                    ChannelProfilePage.line_xOffsetDashed.X2 = ChannelProfilePage.canvas_sensorXOffset.Width;
                    ChannelProfilePage.canvas_xOffsetDashed.Width = ChannelProfilePage.canvas_sensorXOffset.Width;
                    Canvas.SetLeft(ChannelProfilePage.canvas_xOffsetDashed, 0);
                    Canvas.SetLeft(ChannelProfilePage.path_rightArrow, -ChannelProfilePage.path_rightArrow.Width);
                    ChannelProfilePage.textblock_xOffset.Visibility = Visibility.Hidden;
                    ChannelProfilePage.textblock_xOffsetUnit2.Visibility = Visibility.Hidden;

                    return false;
                }
                else if (xOffset >= xMax)
                {
                    ChannelProfilePage.rectangle_sensor1.Fill = WarningBrush;
                    ChannelProfilePage.rectangle_sensor2.Fill = WarningBrush;
                    ChannelProfilePage.textblock_warning.Text = "Warning: Sensor xOffset outside of channel bounds.";
                    Canvas.SetLeft(ChannelProfilePage.canvas_sensor, ChannelProfilePage.canvas_sensorXOffset.Width);
                    ChannelProfilePage.line_xOffsetDashed.Width = 0;
                    ChannelProfilePage.canvas_xOffsetDashed.Width = 0;
                    ChannelProfilePage.line_xOffset.Width = ChannelProfilePage.canvas_sensorXOffset.Width;
                    Canvas.SetLeft(ChannelProfilePage.path_rightArrow, ChannelProfilePage.canvas_sensorXOffset.Width - ChannelProfilePage.path_rightArrow.Width);
                    Canvas.SetLeft(ChannelProfilePage.textblock_xOffset, ChannelProfilePage.line_xOffset.Width / 2);
                    Canvas.SetLeft(ChannelProfilePage.textblock_xOffsetUnit2, ChannelProfilePage.line_xOffset.Width / 2 + ChannelProfilePage.textblock_xOffset.Width + 5);
                    ChannelProfilePage.textblock_xOffset.Visibility = Visibility.Visible;
                    ChannelProfilePage.textblock_xOffsetUnit2.Visibility = Visibility.Visible;

                    return false;
                }
                else //xMin < xOffset < xMax
                {
                    ChannelProfilePage.rectangle_sensor1.Fill = NormalBrush;
                    ChannelProfilePage.rectangle_sensor2.Fill = NormalBrush;
                    ChannelProfilePage.textblock_warning.Text = "";
                    // Pixel column of the sensor. With width 400, range 0..8 and offset 2, it is
                    // 100; the sensor is centred there, and the dashed line runs from 100 plus
                    // half the sensor width to the end.
                    double coefficient_x = ChannelProfilePage.canvas_profileLine.Width * (xOffset - xMin) / (xMax - xMin);
                    Canvas.SetLeft(ChannelProfilePage.canvas_sensor, coefficient_x - ChannelProfilePage.canvas_sensor.Width / 2);
                    ChannelProfilePage.line_xOffset.Width = coefficient_x;
                    double newPos = ChannelProfilePage.line_xOffset.Width + ChannelProfilePage.canvas_sensor.Width / 2;
                    Canvas.SetLeft(ChannelProfilePage.canvas_xOffsetDashed, newPos);
                    ChannelProfilePage.canvas_xOffsetDashed.Width = ChannelProfilePage.canvas_sensorXOffset.Width - newPos;
                    ChannelProfilePage.line_xOffsetDashed.Width = ChannelProfilePage.canvas_xOffsetDashed.Width;
                    ChannelProfilePage.line_xOffsetDashed.X2 = ChannelProfilePage.canvas_xOffsetDashed.Width;
                    Canvas.SetLeft(ChannelProfilePage.path_rightArrow, ChannelProfilePage.line_xOffset.Width - ChannelProfilePage.path_rightArrow.Width);
                    Canvas.SetLeft(ChannelProfilePage.textblock_xOffset, ChannelProfilePage.line_xOffset.Width / 2 - ChannelProfilePage.canvas_sensor.Width / 2);
                    Canvas.SetLeft(ChannelProfilePage.textblock_xOffsetUnit2, ChannelProfilePage.line_xOffset.Width / 2 + ChannelProfilePage.textblock_xOffset.Width + 5 - ChannelProfilePage.canvas_sensor.Width / 2);
                    ChannelProfilePage.textblock_xOffset.Visibility = Visibility.Visible;
                    ChannelProfilePage.textblock_xOffsetUnit2.Visibility = Visibility.Visible;

                    return true;
                }
            }
            else { return false; }
        }

        /// <summary>
        /// Both sensor offset boxes must have text. Otherwise it sets the warning and returns
        /// false.
        /// </summary>
        private bool CheckIfOffsetFilled()
        {
            if (ChannelProfilePage.textbox_xOffset.Text == "" || ChannelProfilePage.textbox_yOffset.Text == "")
            {
                ChannelProfilePage.textblock_warning.Text = "Warning: Sensor position not set.";
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Places the sensor graphic at xOffset using the width of canvas_sensorXOffset. The
        /// sensor's left edge sits at the mapped column; the check is done elsewhere, so the normal
        /// colours are applied here.
        /// </summary>
        public void InitXOffsetCanvas(double xOffset, double xMin, double xMax)
        {
            ChannelProfilePage.rectangle_sensor1.Fill = NormalBrush;
            ChannelProfilePage.rectangle_sensor2.Fill = NormalBrush;
            ChannelProfilePage.textblock_warning.Text = "";
            double coefficient_x = ChannelProfilePage.canvas_sensorXOffset.Width * (xOffset - xMin) / (xMax - xMin);
            Canvas.SetLeft(ChannelProfilePage.canvas_sensor, coefficient_x);
            ChannelProfilePage.line_xOffset.Width = coefficient_x;
            double newPos = ChannelProfilePage.canvas_sensorXOffset.Width - ChannelProfilePage.canvas_sensor.Width - ChannelProfilePage.line_xOffset.Width - ChannelProfilePage.path_rightArrow.Width + 23;
            // A negative remaining width is clamped to 0, so the dashed line never gets a negative
            // width.
            if (newPos < 0) { newPos = 0; }
            ChannelProfilePage.line_xOffsetDashed.Width = newPos;
            Canvas.SetLeft(ChannelProfilePage.line_xOffsetDashed, ChannelProfilePage.canvas_xOffsetDashed.Width - ChannelProfilePage.line_xOffsetDashed.Width);
            Canvas.SetLeft(ChannelProfilePage.path_rightArrow, ChannelProfilePage.line_xOffset.Width - ChannelProfilePage.path_rightArrow.Width);
            Canvas.SetLeft(ChannelProfilePage.textblock_xOffset, ChannelProfilePage.line_xOffset.Width / 2);
            Canvas.SetLeft(ChannelProfilePage.textblock_xOffsetUnit2, ChannelProfilePage.line_xOffset.Width / 2 + ChannelProfilePage.textblock_xOffset.Width + 5);
            ChannelProfilePage.textblock_xOffset.Visibility = Visibility.Visible;
            ChannelProfilePage.textblock_xOffsetUnit2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Every shape here is drawn with its first x at 0; any other xMin sets the warning and
        /// returns false.
        /// </summary>
        public bool CheckxMin(double xMin)
        {
            if (xMin != 0)
            {
                ChannelProfilePage.textblock_warning.Text = "Warning: xMin should be equal to zero!";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Draws a level line across the middle of the canvas and labels it with the page's Level.
        /// </summary>
        public void DrawLevelInMiddle()
        {
            Line l = new Line();
            l.X1 = 0;
            l.X2 = ChannelProfilePage.canvas_profileLine.Width;
            l.Y1 = ChannelProfilePage.canvas_profileLine.Height / 2;
            l.Y2 = ChannelProfilePage.canvas_profileLine.Height / 2;
            l.StrokeThickness = 1;
            l.Stroke = Brushes.Green;
            ChannelProfilePage.canvas_profileLine.Children.Add(l);
            ChannelProfilePage.canvas_level.Visibility = Visibility.Visible;
            if (mw.LXunits[mw.SelectedDeviceIndex] == "m")
            {
                ChannelProfilePage.textblock_level.Text = ChannelProfilePage.Level.ToString("0.000") + " " + mw.LXunits[mw.SelectedDeviceIndex];
            }
            else if (mw.LXunits[mw.SelectedDeviceIndex] == "ft")
            {
                ChannelProfilePage.textblock_level.Text = ChannelProfilePage.Level.ToString("0.00") + " " + mw.LXunits[mw.SelectedDeviceIndex];
            }
            else
            {
                ChannelProfilePage.textblock_level.Text = ChannelProfilePage.Level.ToString("0.0") + " " + mw.LXunits[mw.SelectedDeviceIndex];
            }
            Canvas.SetTop(ChannelProfilePage.canvas_level, ChannelProfilePage.canvas_profileLine.Height / 2 - ChannelProfilePage.canvas_level.Height + 10);
            // Equal bounds are widened symmetrically by SetYAxis, so the middle label equals Level
            // and matches the line. A level of 2 gives an axis of 1..3 with the middle label at 2,
            // and 0 gives -5..5.
            SetYAxis(ChannelProfilePage.Level, ChannelProfilePage.Level, Brushes.White);
        }

        #endregion
    }
}
