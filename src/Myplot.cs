/*
 * Plots incoming numeric values as line traces drawn into a bitmap on a WPF page, with five value
 * labels to the right and six time labels below. Each value is mapped to a canvas point and stored
 * as the end of one segment and the start of the next. Every new value redraws all stored segments
 * into a fresh RenderTargetBitmap shown in image_myImage. The single-trace path is ValueToPoint
 * then DrawLine over startPoints, endPoints and count. The multi-trace path is the nSeries
 * constructor, InitYAxis with a series index, then ValuesToPoints and DrawSeries over the
 * per-series lists; yMin and yMax are shared by every trace.
 */
using LiveCharts.Wpf;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for MyPlot.xaml
    /// </summary>
    public partial class MyPlot : Page
    {
        /// <summary>
        /// Plot area size, fixed at 730 by 205 in both InitPage overloads; the value-to-point
        /// mapping, axis lines, label positions and bitmap size all derive from it.
        /// </summary>
        public double CW;
        public double CH;

        /// <summary>
        /// Per-series segment lists, one entry per series index created by InitPage(nSeries).
        /// StartPoints[i] is seeded with the initial point, so it starts with one more entry than
        /// EndPoints[i], and segment k runs between StartPoints[i][k] and EndPoints[i][k].
        /// </summary>
        public List<PointCollection> StartPoints = new List<PointCollection>();
        public List<PointCollection> EndPoints = new List<PointCollection>();
        /// <summary>
        /// Number of values added to each series; DrawSeries takes the largest of these as count.
        /// </summary>
        public List<int> Counters = new List<int>();
        public List<SolidColorBrush> MyBrushes = new List<SolidColorBrush>();

        private int NSeries;

        /// <summary>
        /// The last point placed; it starts at the right edge, half height.
        /// </summary>
        public Point lastPoint;
        public Point currentPoint;


        private double firstVal;
        /// <summary>
        /// Set on the first call of InitYAxis(double), so later calls of that overload keep the
        /// range chosen from the first value.
        /// </summary>
        private bool firstValueAdded = false;

        /// <summary>
        /// Value range shown on the plot: yMax maps to the top (Y 0) and yMin to the bottom (Y
        /// equal to CH). Both InitPage overloads start it at -5 to 5.
        /// </summary>
        public double xMin;
        public double xMax;
        public double yMin;
        public double yMax;

        /// <summary>
        /// Segment lists of the single-trace path, used by ValueToPoint and DrawLine the same way
        /// StartPoints and EndPoints are used per series.
        /// </summary>
        public PointCollection startPoints = new PointCollection();
        public PointCollection endPoints = new PointCollection();

        /// <summary>
        /// Replaced on every redraw with a new render of all segments.
        /// </summary>
        public RenderTargetBitmap bmp;
        public WriteableBitmap bitmap;

        public int imageW;
        public int imageH;

        /// <summary>
        /// Sample count that positions the image and selects the time labels; ValueToPoint
        /// increments it, and DrawSeries raises it to the largest Counters entry.
        /// </summary>
        int count;

        /// <summary>
        /// Number of samples across the full plot width, 3000: each step of valueCnt moves a point
        /// 730 / 3000, about 0.24 units, to the left, and the time labels fall every 3000 / 5 = 600
        /// samples.
        /// </summary>
        double Samples5min = 3000;
        double MaxNumOfSamples = 3000;
        double CurrentNumOfSamples;

        /// <summary>
        /// Set by InitYAxis(value, seriesIndex, sameAxis); until then ValuesToPoints drops every
        /// value.
        /// </summary>
        private bool yAxisSet = false;



        public MyPlot()
        {
            InitializeComponent();
            InitPage();
        }

        /// <summary>
        /// Multi-series constructor. The per-series lists exist only when the page is built this
        /// way, so ValuesToPoints needs a seriesIndex below nSeries.
        /// </summary>
        public MyPlot(int nSeries)
        {
            InitializeComponent();
            InitPage(nSeries);
            NSeries = nSeries;
        }

        private void InitPage(int nSeries)
        {
            this.MinWidth = 100;
            CurrentNumOfSamples = Samples5min;

            CW = 730;
            CH = 205;
            imageW = 730;
            imageH = 205;

            // Six x labels sit at fifths of the width (xPos 146, so 0, 146 … 730) and five y
            // labels at quarters of the height (yPos 51.25). Each label is centred on its mark by
            // subtracting half of textblock_x1's size, which is used for every label.
            double xPos = this.CW / 5;
            double yPos = this.CH / 4;

            double w_text_x1 = this.textblock_x1.Width;
            double h_text_x1 = this.textblock_x1.Height;

            // The x labels sit 5 units below the bottom edge of the plot.
            Canvas.SetTop(textblock_x1, this.CH + 5);
            Canvas.SetTop(textblock_x2, this.CH + 5);
            Canvas.SetTop(textblock_x3, this.CH + 5);
            Canvas.SetTop(textblock_x4, this.CH + 5);
            Canvas.SetTop(textblock_x5, this.CH + 5);
            Canvas.SetTop(textblock_x6, this.CH + 5);

            Canvas.SetLeft(textblock_x1, 0 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x2, 1 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x3, 2 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x4, 3 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x5, 4 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x6, 5 * xPos - w_text_x1 / 2);

            Canvas.SetTop(textblock_y1, (0) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y2, (1) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y3, (2) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y4, (3) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y5, (4) * yPos - h_text_x1 / 2);

            // The y labels sit 10 units to the right of the plot.
            Canvas.SetLeft(textblock_y1, CW + 10);
            Canvas.SetLeft(textblock_y2, CW + 10);
            Canvas.SetLeft(textblock_y3, CW + 10);
            Canvas.SetLeft(textblock_y4, CW + 10);
            Canvas.SetLeft(textblock_y5, CW + 10);

            // White axis lines along the right and bottom edges of the plot.
            Line vL = new Line();
            Line hL = new Line();

            vL.X1 = CW;
            vL.Y1 = 0;
            vL.X2 = CW;
            vL.Y2 = CH;

            hL.X1 = 0;
            hL.Y1 = CH;
            hL.X2 = CW;
            hL.Y2 = CH;

            hL.Stroke = Brushes.White;
            vL.Stroke = Brushes.White;

            this.canvas_graph.Children.Add(hL);
            this.canvas_graph.Children.Add(vL);

            // The first segment of every trace starts from this point, at the right edge and half
            // height: (730, 102.5).
            lastPoint.X = CW;
            lastPoint.Y = CH / 2;

            yMin = -5;
            yMax = 5;

            startPoints.Add(lastPoint);

            // For each series: a start list seeded with that point, an empty end list and a zero
            // counter.
            for (int i = 0; i < nSeries; i++)
            {
                StartPoints.Add(new PointCollection());
                StartPoints[i].Add(lastPoint);

                EndPoints.Add(new PointCollection());

                Counters.Add(0);
            }

            Canvas.SetLeft(this.canvas_graph, 100);
            Canvas.SetRight(this.canvas_graph, 200);

            // DrawSeries takes the pen colour by series index; from index 3 the colours repeat.
            MyBrushes.Add(Brushes.Blue);
            MyBrushes.Add(Brushes.Yellow);
            MyBrushes.Add(Brushes.Red);
        }

        /// <summary>
        /// Same layout as InitPage(int) but without per-series lists; the parameterless constructor
        /// uses it for the single-trace path.
        /// </summary>
        public void InitPage()
        {
            this.MinWidth = 100;
            CurrentNumOfSamples = Samples5min;

            CW = 730;
            CH = 205;
            imageW = 730;
            imageH = 205;

            double xPos = this.CW / 5;
            double yPos = this.CH / 4;

            double w_text_x1 = this.textblock_x1.Width;
            double h_text_x1 = this.textblock_x1.Height;

            Canvas.SetTop(textblock_x1, this.CH + 5);
            Canvas.SetTop(textblock_x2, this.CH + 5);
            Canvas.SetTop(textblock_x3, this.CH + 5);
            Canvas.SetTop(textblock_x4, this.CH + 5);
            Canvas.SetTop(textblock_x5, this.CH + 5);
            Canvas.SetTop(textblock_x6, this.CH + 5);

            Canvas.SetLeft(textblock_x1, 0 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x2, 1 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x3, 2 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x4, 3 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x5, 4 * xPos - w_text_x1 / 2);
            Canvas.SetLeft(textblock_x6, 5 * xPos - w_text_x1 / 2);

            Canvas.SetTop(textblock_y1, (0) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y2, (1) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y3, (2) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y4, (3) * yPos - h_text_x1 / 2);
            Canvas.SetTop(textblock_y5, (4) * yPos - h_text_x1 / 2);

            Canvas.SetLeft(textblock_y1, CW + 10);
            Canvas.SetLeft(textblock_y2, CW + 10);
            Canvas.SetLeft(textblock_y3, CW + 10);
            Canvas.SetLeft(textblock_y4, CW + 10);
            Canvas.SetLeft(textblock_y5, CW + 10);

            Line vL = new Line();
            Line hL = new Line();

            vL.X1 = CW;
            vL.Y1 = 0;
            vL.X2 = CW;
            vL.Y2 = CH;

            hL.X1 = 0;
            hL.Y1 = CH;
            hL.X2 = CW;
            hL.Y2 = CH;

            hL.Stroke = Brushes.White;
            vL.Stroke = Brushes.White;

            this.canvas_graph.Children.Add(hL);
            this.canvas_graph.Children.Add(vL);

            lastPoint.X = CW;
            lastPoint.Y = CH / 2;

            yMin = -5;
            yMax = 5;

            startPoints.Add(lastPoint);

            Canvas.SetLeft(this.canvas_graph, 100);
            Canvas.SetRight(this.canvas_graph, 200);

            // Added on this path too, though only DrawSeries reads MyBrushes.
            MyBrushes.Add(Brushes.Blue);
            MyBrushes.Add(Brushes.Yellow);
            MyBrushes.Add(Brushes.Red);
        }

        /// <summary>
        /// Sets the range from value, relabels the y axis and sets yAxisSet, which ValuesToPoints
        /// needs before it stores anything. Unlike the one-argument overload, it recomputes the
        /// range on every call.
        /// </summary>
        public void InitYAxis(double value, int seriesIndex, bool sameAxis)
        {
            // The range is the first value plus or minus ten percent, e.g. 50 gives 45 to 55 and
            // -50 gives -55 to -45.
            yMin = value - Math.Abs(value / 10);
            yMax = value + Math.Abs(value / 10);

            // Ten percent of zero would make yMin equal yMax, and the point mapping divides by
            // yMin - yMax, so zero falls back to -5 to 5.
            if (value == 0)
            {
                yMin = -5;
                yMax = 5;
            }

            SetYAxis();

            double diff = (yMax - yMin) / 4;
            this.textblock_y1.Text = (yMax - 0 * diff).ToString("0.0");
            this.textblock_y2.Text = (yMax - 1 * diff).ToString("0.0");
            this.textblock_y3.Text = (yMax - 2 * diff).ToString("0.0");
            this.textblock_y4.Text = (yMax - 3 * diff).ToString("0.0");
            this.textblock_y5.Text = (yMax - 4 * diff).ToString("0.0");

            yAxisSet = true;
        }

        /// <summary>
        /// Sets the range only on its first call, from that value, and relabels on every call. It
        /// leaves yAxisSet unchanged, and ValueToPoint does not check yAxisSet.
        /// </summary>
        public void InitYAxis(double value)
        {
            if (!firstValueAdded)
            {
                firstVal = value;
                yMin = value - Math.Abs(value / 10);
                yMax = value + Math.Abs(value / 10);

                if (value == 0)
                {
                    yMin = -5;
                    yMax = 5;
                }

                firstValueAdded = true;
            }
            SetYAxis();

            double diff = (yMax - yMin) / 4;
            this.textblock_y1.Text = (yMax - 0 * diff).ToString("0.0");
            this.textblock_y2.Text = (yMax - 1 * diff).ToString("0.0");
            this.textblock_y3.Text = (yMax - 2 * diff).ToString("0.0");
            this.textblock_y4.Text = (yMax - 3 * diff).ToString("0.0");
            this.textblock_y5.Text = (yMax - 4 * diff).ToString("0.0");
        }

        /// <summary>
        /// Writes five labels, from yMax at the top down to yMin, in quarter steps with one
        /// decimal; e.g. 45 to 55 gives 55.0, 52.5, 50.0, 47.5, 45.0.
        /// </summary>
        private void SetYAxis()
        {
            double diff = (yMax - yMin) / 4;
            this.textblock_y1.Text = (yMax - 0 * diff).ToString("0.0");
            this.textblock_y2.Text = (yMax - 1 * diff).ToString("0.0");
            this.textblock_y3.Text = (yMax - 2 * diff).ToString("0.0");
            this.textblock_y4.Text = (yMax - 3 * diff).ToString("0.0");
            this.textblock_y5.Text = (yMax - 4 * diff).ToString("0.0");
        }

        /// <summary>
        /// Builds a new collection that keeps each X and remaps each Y from an old range to the
        /// current yMin and yMax.
        /// </summary>
        private PointCollection ScalePointCollection(PointCollection pointCollection, double oldYmin, double oldYMax)
        {
            PointCollection result = new PointCollection();
            Point p = new Point();

            for (int i = 0; i < pointCollection.Count; i++)
            {
                p.X = pointCollection[i].X;

                double oldY = (pointCollection[i].Y) * (oldYmin - oldYMax) / CH + oldYmin;
                p.Y = CH * (oldY - yMax) / (yMin - yMax);

                result.Add(p);
            }

            return result;
        }


        /// <summary>
        /// Stores one value of one series as a segment end, redraws, then records the same point as
        /// that series' next start.
        /// </summary>
        public void ValuesToPoints(double value, int valueCnt, int seriesIndex)
        {
            if (yAxisSet) // set y axis before plotting data
            {
                // X moves left from the right edge by valueCnt sample widths: valueCnt 300 gives
                // 730 - 300 * 730 / 3000 = 657.
                currentPoint.X = imageW - valueCnt * imageW / (CurrentNumOfSamples);

                // Y is 0 at yMax and CH at yMin; with a range of 45 to 55, value 50 gives 205 *
                // (50 - 55) / (45 - 55) = 102.5.
                currentPoint.Y = CH * (value - yMax) / (yMin - yMax);

                // The end is added before drawing and the start after it, so DrawSeries sees one
                // more start than end and draws the new segment from the previous point.
                EndPoints[seriesIndex].Add(currentPoint);
                DrawSeries();
                Counters[seriesIndex]++;
                lastPoint = currentPoint;
                StartPoints[seriesIndex].Add(lastPoint);
            }
        }

        /// <summary>
        /// Single-trace form of ValuesToPoints with the same mapping but without the yAxisSet
        /// check.
        /// </summary>
        public void ValueToPoint(double value, int valueCnt)
        {
            currentPoint.X = imageW - valueCnt * imageW / (CurrentNumOfSamples);
            currentPoint.Y = CH * (value - yMax) / (yMin - yMax);

            this.endPoints.Add(currentPoint);
            DrawLine();
            count++;
            lastPoint = currentPoint;
            this.startPoints.Add(lastPoint);
        }

        /// <summary>
        /// Returns a reversed copy of the points. When the list holds more than 3000 points, it
        /// first removes the last entry from the passed list itself.
        /// </summary>
        private PointCollection FlipPoints(PointCollection pointCollection, double oldYmin, double oldYmax)
        {
            PointCollection result = new PointCollection();
            Point p = new Point();

            if (pointCollection.Count > MaxNumOfSamples)
            {
                pointCollection.RemoveAt(pointCollection.Count - 1);
            }

            double y = 0;
            double minValue = 20000;
            double maxValue = -20000;
            for (int i = 0; i < pointCollection.Count; i++)
            {
                // The output is in reverse order, newest first; the caller aligns start and end
                // lists from their oldest entries.
                int temp = pointCollection.Count - 1 - i;
                p.X = pointCollection[temp].X;
                p.Y = pointCollection[temp].Y;
                y = p.Y * (oldYmin - oldYmax) / CH + oldYmin;

                if (y > maxValue)
                {
                    maxValue = y;
                }
                else if (y < minValue)
                {
                    minValue = y;
                }

                result.Add(p);
            }


            return result;
        }

        /// <summary>
        /// Returns one point fewer: each X comes from the previous slot and each Y from its own, so
        /// the Y values move one slot back and the first Y is dropped; e.g. (730,10), (729,20),
        /// (728,30) becomes (730,20), (729,30).
        /// </summary>
        private PointCollection ShiftPoints(PointCollection pointCollection)
        {
            PointCollection result = new PointCollection();
            Point p = new Point();

            for (int i = 1; i < pointCollection.Count; i++)
            {
                p.X = pointCollection[i - 1].X;
                p.Y = pointCollection[i].Y;

                result.Add(p);
            }
            return result;
        }

        /// <summary>
        /// Renders every series from scratch into a new bitmap, moves the image and stamps time
        /// labels; the work grows with the number of stored points.
        /// </summary>
        private void DrawSeries()
        {
            this.image_myImage.Source = null;

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();

            // count follows the longest series.
            for (int h = 0; h < NSeries; h++)
            {
                if (Counters[h] > count)
                {
                    count = Counters[h];
                }

                // Once a series fills the width, its points are shifted each time it gains a point
                // so the list stops growing.
                if (Counters[h] + 2 > CurrentNumOfSamples && EndPoints[h].Count == StartPoints[h].Count)
                {
                    StartPoints[h] = ShiftPoints(StartPoints[h]);
                    EndPoints[h] = ShiftPoints(EndPoints[h]);
                }

                Pen redPen = new Pen();
                redPen.Thickness = 2;
                redPen.Brush = MyBrushes[h % MyBrushes.Count];

                double oldYmin = yMin;
                double oldYmax = yMax;

                PointCollection startFlipPoints = FlipPoints(StartPoints[h], oldYmin, oldYmax);
                PointCollection endFlipPoints = FlipPoints(EndPoints[h], oldYmin, oldYmax);

                for (int i = 0; i < endFlipPoints.Count; i++)
                {
                    if (EndPoints[h].Count != 0)
                    {
                        Point p0 = EndPoints[h][i];
                        Point p1 = StartPoints[h][i];
                        // The start list holds one more entry, so this offset pairs each end with
                        // the start just before it. With 3 ends and 4 starts, endFlip[0] is
                        // EndPoints[2] and startFlip[1] is StartPoints[2], which is the previous
                        // point.
                        drawingContext.DrawLine(redPen, endFlipPoints[i], startFlipPoints[i + startFlipPoints.Count - endFlipPoints.Count]);
                    }
                }
            }

            drawingContext.Close();

            // A CW by CH bitmap at 96 dpi, so one layout unit is one pixel.
            this.bmp = new RenderTargetBitmap((int)this.CW, (int)this.CH, 96, 96, PixelFormats.Default);
            this.bmp.Render(drawingVisual);
            this.bitmap = new WriteableBitmap(bmp);
            this.image_myImage.Source = this.bitmap;
            // Until the width is filled, the image slides left as count grows: count 298 sets Left
            // to 730 - 300 * 730 / 3000 = 657. After that, the image stays where it is.
            if (count < CurrentNumOfSamples - 1)
            {
                Canvas.SetLeft(this.image_myImage, CW - (count + 2) * CW / CurrentNumOfSamples);
            }

            // Each time label is set when count equals its sample number: count 1 stamps the
            // rightmost label x6, then 601, 1201, 1801 and 2401 stamp x5 to x2, and 3001 stamps
            // x1.
            if (count == 1)
            {
                this.textblock_x6.Text = DateTime.Now.ToString("HH:mm:ss");
            }
            else if (count == 1 * Samples5min / 5 + 1)
            {
                this.textblock_x5.Text = DateTime.Now.ToString("HH:mm:ss");
            }
            else if (count == 2 * Samples5min / 5 + 1)
            {
                this.textblock_x4.Text = DateTime.Now.ToString("HH:mm:ss");
            }
            else if (count == 3 * Samples5min / 5 + 1)
            {
                this.textblock_x3.Text = DateTime.Now.ToString("HH:mm:ss");
            }
            else if (count == 4 * Samples5min / 5 + 1)
            {
                this.textblock_x2.Text = DateTime.Now.ToString("HH:mm:ss");
            }
            else if (count == CurrentNumOfSamples + 1)
            {
                this.textblock_x1.Text = DateTime.Now.ToString("HH:mm:ss");
            }

        }

        /// <summary>
        /// Single-trace redraw with a fixed red pen, using the same flip and rendering steps as
        /// DrawSeries.
        /// </summary>
        private void DrawLine()
        {
            this.image_myImage.Source = null;
            Pen redPen = new Pen();
            redPen.Thickness = 2;
            redPen.Brush = Brushes.Red;

            System.Windows.Media.DrawingVisual drawingVisual = new System.Windows.Media.DrawingVisual();
            System.Windows.Media.DrawingContext drawingContext = drawingVisual.RenderOpen();

            // From count 2999 on, both lists are shifted on every call, whatever their lengths.
            if (count + 2 > CurrentNumOfSamples)
            {
                this.startPoints = ShiftPoints(this.startPoints);
                this.endPoints = ShiftPoints(this.endPoints);
            }

            double oldYmin = yMin;
            double oldYmax = yMax;
            PointCollection startFlipPoints = FlipPoints(this.startPoints, oldYmin, oldYmax);
            PointCollection endFlipPoints = FlipPoints(this.endPoints, oldYmin, oldYmax);
            for (int i = 0; i < startFlipPoints.Count; i++)
            {
                drawingContext.DrawLine(redPen, endFlipPoints[i], startFlipPoints[i]);

            }

            drawingContext.Close();

            this.bmp = new System.Windows.Media.Imaging.RenderTargetBitmap((int)this.CW, (int)this.CH, 96, 96, PixelFormats.Default);
            this.bmp.Render(drawingVisual);
            this.bitmap = new System.Windows.Media.Imaging.WriteableBitmap(bmp);
            this.image_myImage.Source = bitmap;

            // Same image offset rule as in DrawSeries.
            if (count < CurrentNumOfSamples - 1)
            {
                Canvas.SetLeft(this.image_myImage, CW - (count + 2) * CW / CurrentNumOfSamples);
            }
        }
    }
}
