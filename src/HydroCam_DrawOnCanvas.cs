/*
 * Translates between percent coordinates kept as comma-separated text and pixel positions on WPF
 * canvases, with the vertical percent counted from the bottom edge and so flipped against canvas
 * Y. Settings text is parsed into a point or a region and drawn as a red marker, or as a rectangle
 * with eight handle canvases around it. After a pointer edit, Point and RedrawRectangles move the
 * same shapes and turn the pixels back into percent text for a TextBox in a StackPanel or a view
 * model's Text. All methods are static and keep no state between calls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace TalveVio
{

    /// <summary>
    /// Pixel sizes come from the canvases' Width and Height properties, not their rendered size, so
    /// those properties must be set explicitly for the conversions to yield usable numbers.
    /// </summary>
    class HydroCam_DrawOnCanvas
    {
        #region Coordinate operations
        /// <summary>
        /// This method takes in a string representing a point in (x, y) format 
        /// and returns a Point object containing the corresponding position 
        /// on the canvas.
        /// </summary>
        /// <param name="point">A string representing a point in (x, y) format.</param>
        /// <param name="canvas">The canvas on which the point will be drawn.</param>
        /// <returns>A Point object containing the position on the canvas.</returns>

        public static Point GetPointOnCanvas(string point, Canvas canvas)
        {
            // Initialize the return point to (0, 0)
            Point p = new Point();

            // Split the input point into x and y coordinates
            string[] xy = point.Split(new String[] { "," }, StringSplitOptions.None);

            // If the input is valid (i.e., it contains exactly two coordinates)
            if (xy.Length == 2)
            {
                // Parse the x and y coordinates
                int x = Convert.ToInt32(xy[0]);
                // Percent Y runs upward from the bottom edge, so it is flipped before scaling; a
                // non-integer part makes Convert.ToInt32 throw, while a wrong part count leaves
                // the result at (0, 0).
                int y = 100 - Convert.ToInt32(xy[1]);

                // Calculate the position of the point on the canvas
                p.X = canvas.Width * x / 100;
                // For "25,80" on a 400 by 300 canvas, y becomes 20 and the point is (100, 60).
                p.Y = canvas.Height * y / 100;
            }

            // Return the position of the point on the canvas
            return p;

        }

        /// <summary>
        /// Marks a pixel position with a 10 by 10 red ellipse centred on (x, y); the scan below
        /// removes Ellipse children it meets before the new marker is added.
        /// </summary>
        public static void DrawPoint(double x, double y, System.Windows.Controls.Canvas canvas)
        {
            Ellipse myEllipse = new Ellipse();

            SolidColorBrush mySolidColorBrush = System.Windows.Media.Brushes.Red;

            myEllipse.Fill = mySolidColorBrush;
            myEllipse.Width = 10;
            myEllipse.Height = 10;

            int canvaslength = canvas.Children.Count;

            for (int i = 0; i < canvaslength; i++)
            {
                var myChildElement = (System.Windows.FrameworkElement)canvas.Children[i];
                if (myChildElement.GetType() == typeof(Ellipse))
                {
                    canvas.Children.Remove(myChildElement);
                    // The count is refreshed after each removal so the loop bound follows the
                    // shrinking collection.
                    canvaslength = canvas.Children.Count;
                }
            }

            canvas.Children.Add(myEllipse);

            // The offset of 5 is half the marker size, which centres it; Convert.ToInt32 rounds to
            // nearest with ties to even, so x = 100.5 gives a left of 95.
            Canvas.SetLeft(myEllipse, (Convert.ToInt32(x) - 5));
            Canvas.SetTop(myEllipse, (Convert.ToInt32(y) - 5));
        }

        //markup the region
        public static void DrawRectangleOnCanvas(string rectangle, Canvas canvas, Canvas canvas_N, Canvas canvas_NE, Canvas canvas_E, Canvas canvas_SE, Canvas canvas_S, Canvas canvas_SW, Canvas canvas_W, Canvas canvas_NW, Rectangle rectangle_region)
        {
            // Expects "x,y,w,h" in percent, where x and y are the region's centre with y counted
            // from the bottom and w and h its size; any other part count moves nothing.
            string[] myString = rectangle.Split(new String[] { "," }, StringSplitOptions.None);
            if (myString.Length == 4)
            {
                //get rectangle points in pixel
                int my_x = Convert.ToInt32(myString[0]);
                int my_y = 100 - Convert.ToInt32(myString[1]);
                int my_width = Convert.ToInt32(myString[2]);
                int my_height = Convert.ToInt32(myString[3]);

                // Each value is scaled and rounded to whole pixels: "50,50,20,10" on a 400 by 300
                // canvas gives x = 200, y = 150, w = 80, h = 30.
                int x = Convert.ToInt32(canvas.Width * my_x / 100);
                int y = Convert.ToInt32(canvas.Height * my_y / 100);
                int w = Convert.ToInt32(canvas.Width * my_width / 100);
                int h = Convert.ToInt32(canvas.Height * my_height / 100);

                // Integer halves give the top-left corner, 200 - 40 = 160 and 150 - 15 = 135; an
                // odd w or h drops half a pixel here.
                double x_r = x - (w / 2);
                double y_r = y - (h / 2);

                // The N handle's height is used as the size of every handle, so all eight must
                // share it for their centres to land on the corners and edge midpoints.
                double z = canvas_N.Height;

                Canvas.SetTop(rectangle_region, y_r);
                Canvas.SetLeft(rectangle_region, x_r);
                rectangle_region.Width = w;
                rectangle_region.Height = h;

                // Midpoint handles use the rounded centre x or y rather than x_r plus half the
                // width; with z = 10 the N handle goes to top 130, left 195.
                Canvas.SetTop(canvas_N, y_r - (z / 2));
                Canvas.SetLeft(canvas_N, x - (z / 2));

                Canvas.SetTop(canvas_NE, y_r - (z / 2));
                Canvas.SetLeft(canvas_NE, x_r + (w) - (z / 2));

                Canvas.SetTop(canvas_E, y - (z / 2));
                Canvas.SetLeft(canvas_E, x_r + (w) - (z / 2));

                Canvas.SetTop(canvas_SE, y_r + (h) - (z / 2));
                Canvas.SetLeft(canvas_SE, x_r + (w) - (z / 2));

                Canvas.SetTop(canvas_S, y_r + (h) - (z / 2));
                Canvas.SetLeft(canvas_S, x - (z / 2));

                Canvas.SetTop(canvas_SW, y_r + (h) - (z / 2));
                Canvas.SetLeft(canvas_SW, x_r - (z / 2));

                Canvas.SetTop(canvas_W, y - (z / 2));
                Canvas.SetLeft(canvas_W, x_r - (z / 2));

                Canvas.SetTop(canvas_NW, y_r - (z / 2));
                Canvas.SetLeft(canvas_NW, x_r - (z / 2));
            }

            
        }

        /// <summary>
        /// Places the region with its top-left corner at startPoint and a size of w by h pixels,
        /// repositions the handles, then writes the region back as percent text in the format
        /// DrawRectangleOnCanvas reads.
        /// </summary>
        public static void RedrawRectangles(
            System.Windows.Point startPoint,
            double w,
            double h,
            System.Windows.Controls.Canvas canvas_cameraPicture,
            System.Windows.Controls.Canvas canvas_N,
            System.Windows.Controls.Canvas canvas_NE,
            System.Windows.Controls.Canvas canvas_E,
            System.Windows.Controls.Canvas canvas_SE,
            System.Windows.Controls.Canvas canvas_S,
            System.Windows.Controls.Canvas canvas_SW,
            System.Windows.Controls.Canvas canvas_W,
            System.Windows.Controls.Canvas canvas_NW,
            System.Windows.Shapes.Rectangle rectangle_region,
            System.Windows.Controls.StackPanel ActiveStackPanel)
        {

            //start position in pixel
            int x = Convert.ToInt32(startPoint.X);
            // The rectangle and handles use the rounded start, while the percent values below use
            // the unrounded startPoint.
            int y = Convert.ToInt32(startPoint.Y);

            //update region in image
            Canvas.SetTop(rectangle_region, y);
            Canvas.SetLeft(rectangle_region, x);
            rectangle_region.Width = w;
            rectangle_region.Height = h;

            //(white) rectangle circle sizes
            int z = Convert.ToInt32(canvas_N.Height);

            //change canvas
            Canvas.SetTop(canvas_N, y - (z / 2));
            Canvas.SetLeft(canvas_N, x + (w / 2) - (z / 2));

            Canvas.SetTop(canvas_NE, y - (z / 2));
            Canvas.SetLeft(canvas_NE, x + (w) - (z / 2));

            Canvas.SetTop(canvas_E, y + (h / 2) - (z / 2));
            Canvas.SetLeft(canvas_E, x + (w) - (z / 2));

            Canvas.SetTop(canvas_SE, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_SE, x + (w) - (z / 2));

            Canvas.SetTop(canvas_S, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_S, x + (w / 2) - (z / 2));

            Canvas.SetTop(canvas_SW, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_SW, x - (z / 2));

            Canvas.SetTop(canvas_W, y + (h / 2) - (z / 2));
            Canvas.SetLeft(canvas_W, x - (z / 2));

            Canvas.SetTop(canvas_NW, y - (z / 2));
            Canvas.SetLeft(canvas_NW, x - (z / 2));

            //get new rectangle values
            double new_x = startPoint.X + w / 2;
            // The percent text stores the centre, so half the size is added back to the corner.
            double new_y = startPoint.Y + h / 2;

            //write new rectangle values in percent to textbox
            int my_x = Convert.ToInt32(100 * new_x / canvas_cameraPicture.Width);
            // Round trip: startPoint (160, 135), w 80, h 30 on a 400 by 300 canvas gives
            // "50,50,20,10", the text DrawRectangleOnCanvas started from; Y is rounded before
            // being flipped.
            int my_y = 100 - Convert.ToInt32(100 * new_y / canvas_cameraPicture.Height);
            int my_w = Convert.ToInt32(100 * w / canvas_cameraPicture.Width);
            // The text goes to the stack panel's second child, which must be a TextBox; a
            // different child type or fewer children makes this throw.
            int my_h = Convert.ToInt32(100 * h / canvas_cameraPicture.Height);

            ((System.Windows.Controls.TextBox)ActiveStackPanel.Children[1]).Text = my_x + "," + my_y + "," + my_w + "," + my_h;

        }
        /// <summary>
        /// Same placement and conversion as the overload above, but the percent text goes to the
        /// view model's Text instead of a TextBox.
        /// </summary>
        public static void RedrawRectangles(
            System.Windows.Point startPoint,
            double w,
            double h,
            System.Windows.Controls.Canvas canvas_cameraPicture,
            System.Windows.Controls.Canvas canvas_N,
            System.Windows.Controls.Canvas canvas_NE,
            System.Windows.Controls.Canvas canvas_E,
            System.Windows.Controls.Canvas canvas_SE,
            System.Windows.Controls.Canvas canvas_S,
            System.Windows.Controls.Canvas canvas_SW,
            System.Windows.Controls.Canvas canvas_W,
            System.Windows.Controls.Canvas canvas_NW,
            System.Windows.Shapes.Rectangle rectangle_region,
            App_SettingWithTextbox_ViewModel vm)
        {

            //start position in pixel
            int x = Convert.ToInt32(startPoint.X);
            int y = Convert.ToInt32(startPoint.Y);

            //update region in image
            Canvas.SetTop(rectangle_region, y);
            Canvas.SetLeft(rectangle_region, x);
            rectangle_region.Width = w;
            rectangle_region.Height = h;

            //(white) rectangle circle sizes
            int z = Convert.ToInt32(canvas_N.Height);

            //change canvas
            Canvas.SetTop(canvas_N, y - (z / 2));
            Canvas.SetLeft(canvas_N, x + (w / 2) - (z / 2));

            Canvas.SetTop(canvas_NE, y - (z / 2));
            Canvas.SetLeft(canvas_NE, x + (w) - (z / 2));

            Canvas.SetTop(canvas_E, y + (h / 2) - (z / 2));
            Canvas.SetLeft(canvas_E, x + (w) - (z / 2));

            Canvas.SetTop(canvas_SE, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_SE, x + (w) - (z / 2));

            Canvas.SetTop(canvas_S, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_S, x + (w / 2) - (z / 2));

            Canvas.SetTop(canvas_SW, y + (h) - (z / 2));
            Canvas.SetLeft(canvas_SW, x - (z / 2));

            Canvas.SetTop(canvas_W, y + (h / 2) - (z / 2));
            Canvas.SetLeft(canvas_W, x - (z / 2));

            Canvas.SetTop(canvas_NW, y - (z / 2));
            Canvas.SetLeft(canvas_NW, x - (z / 2));

            //get new rectangle values
            double new_x = startPoint.X + w / 2;
            double new_y = startPoint.Y + h / 2;

            //write new rectangle values in percent to view model
            int my_x = Convert.ToInt32(100 * new_x / canvas_cameraPicture.Width);
            // Each value is rounded to a whole percent, so a drag smaller than about 1 percent of
            // the canvas can leave the text unchanged.
            int my_y = 100 - Convert.ToInt32(100 * new_y / canvas_cameraPicture.Height);
            int my_w = Convert.ToInt32(100 * w / canvas_cameraPicture.Width);
            int my_h = Convert.ToInt32(100 * h / canvas_cameraPicture.Height);

            vm.Text = my_x + "," + my_y + "," + my_w + "," + my_h;

        }
        #endregion


        #region Set point to center of the canvas

        //draw point on the camera image
        public static void Point(System.Windows.Point p, System.Windows.Controls.Canvas canvas_cameraPicture, System.Windows.Controls.StackPanel ActiveStackPanel)
        {
            // The marker is drawn at the exact pixel position; only the stored text is rounded to
            // whole percents.
            HydroCam_DrawOnCanvas.DrawPoint(p.X, p.Y, canvas_cameraPicture);

            //get x and y positions in percent
            int x = Convert.ToInt32(100 * p.X / canvas_cameraPicture.Width);
            // Inverse of GetPointOnCanvas: (100, 60) on a 400 by 300 canvas gives 25 and 100 - 20
            // = 80, written as "25,80" into the TextBox that is the panel's second child.
            int y = 100 - Convert.ToInt32(100 * p.Y / canvas_cameraPicture.Height);

            //send new point to textbox
            ((System.Windows.Controls.TextBox)ActiveStackPanel.Children[1]).Text = x + "," + y;

        }

        //draw point on the camera image
        public static void Point(System.Windows.Point p, Canvas canvas_cameraPicture, App_SettingWithTextbox_ViewModel vm)
        {
            // Same as the overload above, but the "x,y" text goes to the view model.
            HydroCam_DrawOnCanvas.DrawPoint(p.X, p.Y, canvas_cameraPicture);

            //get x and y positions in percent
            int x = Convert.ToInt32(100 * p.X / canvas_cameraPicture.Width);
            // Y stays between 0 and 100 only while p lies on the canvas; a point below or above it
            // gives a value outside that range.
            int y = 100 - Convert.ToInt32(100 * p.Y / canvas_cameraPicture.Height);

            //send new point to view model
            vm.Text = x + "," + y;
        }
        #endregion
    }
}
