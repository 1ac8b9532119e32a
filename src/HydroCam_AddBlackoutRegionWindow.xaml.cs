/*
 * Lets the user draw, select, reshape, move, name, enable and delete privacy polygons over a
 * camera picture. When the user saves, the polygons go back to the image page as regions whose
 * points are whole percentages of the picture, with the origin at the bottom left. Existing
 * regions are converted into canvas pixels and rebuilt through the same shared vertex buffer and
 * DrawPolygon path that finishing a new outline uses. Each polygon owns its own brush instance,
 * and that brush is the link between the polygon, its colour swatch in the side list, and the name
 * text box and checkbox beside it. Save and Cancel convert the polygons back to percentages and
 * compare them with the initial regions to decide whether anything changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
using static TalveVio.App_LocalizationProvider;
using static TalveVio.App_MessageBoxWindow;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace TalveVio
{
    //
    //  Window zum Bestimmen der Privatsphäre-Regionen.
    //  Extrem wichtig: alle gespeicherten Coordinaten sind relativ (0 < x < 100)
    //  x = left_bottom_x+img_width*(rel_x/100)
    //
    public partial class HydroCam_AddBlackoutRegionWindow : Window
    {
        /// <summary>
        /// The owning main window; its blur is reapplied after each message box shown here and
        /// removed when this window closes.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        //for defining region:
        private List<Point> Points = new();
        /// <summary>
        /// Page that supplies the initial regions and receives the edited ones through
        /// SetPrivacyRegions on save.
        /// </summary>
        private HydroCam_ImagePage ImagePage;
        /// <summary>
        /// Regions as they were when the window opened, in percent coordinates; Save and Cancel
        /// compare against them, and Save passes them along with the new list.
        /// </summary>
        List<PrivacyRegion> InitPrivacyRegions;
        /// <summary>
        /// Regions rebuilt from the polygons when Save or Cancel is clicked.
        /// </summary>
        List<PrivacyRegion> PrivacyRegions;
        /// <summary>
        /// Vertex dots of the outline being drawn; they are removed together with the preview line
        /// when the outline is finished or discarded.
        /// </summary>
        private List<Ellipse> PreviewDots = new();
        /// <summary>
        /// A non-null value means a new outline is being drawn; Escape and polygon clicks test it
        /// for that reason.
        /// </summary>
        private Polyline? TempPolyline = null;
        /// <summary>
        /// Finished polygons in creation order; this order becomes the order of the saved regions,
        /// which RegionsEqual compares position by position.
        /// </summary>
        private List<EditablePolygon> Polygons = new List<EditablePolygon>();
        /// <summary>
        /// Handle last clicked in the selected polygon; it is drawn red and is the vertex that the
        /// Delete key removes. It stays set after a drag ends and is cleared on deselection or
        /// deletion.
        /// </summary>
        Ellipse? SelectedHandle = null;
        /// <summary>
        /// Handle under mouse capture during a vertex drag, null otherwise; while it is set, canvas
        /// clicks add no vertex.
        /// </summary>
        Ellipse? DraggingHandle = null;
        /// <summary>
        /// Position of the dragged vertex in the polygon's point collection, taken from the
        /// handle's Tag; -1 when no drag is running.
        /// </summary>
        int DraggingIndex = -1;
        /// <summary>
        /// Polygon whose vertex is being dragged, kept so the move handler does not need to look it
        /// up.
        /// </summary>
        private EditablePolygon? ActivePolygon = null;
        /// <summary>
        /// At most one polygon is selected at a time; only its handles are visible and
        /// hit-testable.
        /// </summary>
        EditablePolygon? SelectedPolygon = null;
        /// <summary>
        /// Reference point for moving a whole polygon; each move applies the offset from this point
        /// and then advances it by the offset that was actually applied.
        /// </summary>
        Point PolygonDragStart;

        /// <summary>
        /// Palette brushes not yet given to a polygon; deleted polygons put theirs back at the end,
        /// so a freed colour is handed out after the ones still waiting.
        /// </summary>
        private readonly Queue<SolidColorBrush> AvailableColors;
        /// <summary>
        /// Ten half-transparent colours; brushes are compared by reference elsewhere, so while in
        /// use each instance identifies exactly one polygon and its side panel.
        /// </summary>
        private readonly List<SolidColorBrush> PolygonColors = new List<SolidColorBrush>
        {
        new SolidColorBrush(Color.FromArgb(128, 255, 0, 0)), // Red with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 0, 255, 0)), // Green with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 0x63, 0x63, 0xf7)), // Blue with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 255, 255, 0)), // Yellow with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 255, 0, 255)), // Violet with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 0, 255, 255)), // Turquoise with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 255, 165, 0)), // Orange with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 128, 0, 128)), // Purple with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 165, 42, 42)), // Brown with 50% opacity
        new SolidColorBrush(Color.FromArgb(128, 0, 128, 128))  // Teal with 50% opacity
        };
        /// <summary>
        /// Opaque dark brush for the outline and handles of the selected polygon; a handle drawn in
        /// it is not the selected handle.
        /// </summary>
        private readonly SolidColorBrush SelectedBrush = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93));

        public HydroCam_AddBlackoutRegionWindow(BitmapImage bitmap, HydroCam_ImagePage imagePage, List<PrivacyRegion> privacyRegions)
        {
            InitializeComponent();
            Owner = mw; image_cameraPicture.Source = bitmap; ImagePage = imagePage;
            InitPrivacyRegions = ImagePage.PrivacyRegions;
            SetContentID(textblock_definingTitle, "t_defining_privacy_regions_title");
            SetContentID(textblock_editingTitle, "t_editing_privacy_regions_title");
            // The colour queue must exist before AddExistingRegions runs, because every rebuilt
            // polygon dequeues its brush.
            AvailableColors = new Queue<SolidColorBrush>(PolygonColors);
            LocalizeDescriptions();
            // Rebuilding scales by the canvas Width and Height, so these must hold explicit values
            // at this point; an unset Width in WPF is NaN and would turn every converted point
            // into NaN.
            AddExistingRegions();
            // A language change re-runs LocalizeDescriptions so the bullet texts follow the new
            // language.
            App_MainWindow.LanguageChanged += OnLanguageChanged;
            // PreviewKeyDown tunnels from the window down, so Escape and Delete reach this handler
            // even while a child control has focus.
            this.PreviewKeyDown += Window_PreviewKeyDown;
            canvas_cameraPicture.Cursor = Cursors.Pen;
        }


        private void OnLanguageChanged()
        {
            LocalizeDescriptions();
        }
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape runs both steps independently: it discards an unfinished outline and also
            // drops any selection.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Case 1: Currently drawing new polygon
                if (TempPolyline != null)
                {
                    ClearPreview();
                }
                // Case 2: Polygon is selected for editing
                if (SelectedPolygon != null)
                {
                    DeselectPolygon(SelectedPolygon);
                }
            }
            else if (e.Key == System.Windows.Input.Key.Delete && !(e.OriginalSource is TextBox))
            {
                // Delete is ignored when it comes from a text box, so editing a region name does
                // not remove anything. A selected handle takes precedence over deleting the whole
                // polygon.
                if (SelectedHandle != null)
                {
                    DeleteSelectedHandle();
                }
                else if (SelectedPolygon != null)
                {
                    DeleteSelectedPolygon();
                }
            }

        }
        #region adding existing regions
        /// <summary>
        /// Builds five bullet lines per section from separate resource keys, joined with line
        /// breaks.
        /// </summary>
        private void LocalizeDescriptions()
        {
            textblock_definingText.Text = "• " + GetLocalizedString("t_defining_privacy_text1") + "\n" + "• " + GetLocalizedString("t_defining_privacy_text2") + "\n" + "• " + GetLocalizedString("t_defining_privacy_text3") + "\n" + "• " + GetLocalizedString("t_defining_privacy_text4") + "\n" + "• " + GetLocalizedString("t_defining_privacy_text5");
            textblock_editingText.Text = "• " + GetLocalizedString("t_editing_privacy_text1") + "\n" + "• " + GetLocalizedString("t_editing_privacy_text2") + "\n" + "• " + GetLocalizedString("t_editing_privacy_text3") + "\n" + "• " + GetLocalizedString("t_editing_privacy_text4") + "\n" + "• " + GetLocalizedString("t_editing_privacy_text5");
        }
        /// <summary>
        /// Discards the unfinished outline, including its dots, its preview line and the shared
        /// vertex buffer, so the next click starts a new outline.
        /// </summary>
        private void ClearPreview()
        {
            foreach (Ellipse dot in PreviewDots)
            {
                canvas_cameraPicture.Children.Remove(dot);
            }
            PreviewDots.Clear();

            if (TempPolyline != null)
            {
                canvas_cameraPicture.Children.Remove(TempPolyline);
                TempPolyline = null;
            }

            Points.Clear();
        }


        /// <summary>
        /// For each stored region, fills the shared vertex buffer with canvas points and lets
        /// DrawPolygon build the polygon, its handles and its side panel; DrawPolygon also empties
        /// the buffer for the next region. A stored region with fewer than three points is not
        /// shown.
        /// </summary>
        private void AddExistingRegions()
        {
            foreach (PrivacyRegion region in InitPrivacyRegions)
            {
                foreach (Point point in region.Points)
                {
                    Point adjustedCoords = ToCanvasCoordinates(point);
                    Points.Add(adjustedCoords);
                }
                DrawPolygon(region.Name, region.Enabled);
            }
        }

        /// <summary>
        /// Converts a stored percent point to canvas pixels, flipping Y because stored points are
        /// measured from the bottom. Example on a 400×300 canvas: (25, 40) gives X = 25·400/100 =
        /// 100 and Y = 300 − 40·300/100 = 180.
        /// </summary>
        private Point ToCanvasCoordinates(Point point)
        {
            Point coords = new();
            double canvasWidth = canvas_cameraPicture.Width;
            double canvasHeight = canvas_cameraPicture.Height;

            coords.X = point.X * canvasWidth / 100;
            coords.Y = canvasHeight - point.Y * canvasHeight / 100;
            return coords;
        }

        /// <summary>
        /// Inverse of ToCanvasCoordinates, rounded to whole percents by Convert.ToInt32, which
        /// rounds halves to the nearest even number. Example on 400×300: (100, 180) gives X = 25
        /// and Y = 100 − 60 = 40. A point at X = 101 gives 25.25 and is stored as 25, so small
        /// moves can round back to the original values.
        /// </summary>
        private Point FromCanvasCoordinates(Point point)
        {
            Point coords = new();
            double canvasWidth = canvas_cameraPicture.Width;
            double canvasHeight = canvas_cameraPicture.Height;

            coords.X = (double)Convert.ToInt32(100 * point.X / canvasWidth);
            coords.Y = (double)Convert.ToInt32(100 - 100 * point.Y / canvasHeight);
            return coords;
        }
        #endregion
        #region defining region
        /// <summary>
        /// Only clicks on the bare picture area add vertices; clicks on polygons, handles and dots
        /// have those elements as source and go to their own handlers.
        /// </summary>
        private void canvas_cameraPicture_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //only if clicked on canvas (not on existing polygon)
            if (e.Source == canvas_cameraPicture || e.Source == image_cameraPicture)
            {
                // If a polygon is selected, deselect it before proceeding
                if (SelectedPolygon != null)
                {
                    // Restore style and deselect polygon
                    DeselectPolygon(SelectedPolygon);
                    SelectedPolygon = null;
                }

                DrawPolyLine(e);
            }
        }

        /// <summary>
        /// Adds the clicked point as a vertex of the outline being drawn, creating the preview line
        /// on the first point. The limits are checked before the point is added: ten finished
        /// polygons, or 32 vertices in the current outline, stop the click with a message.
        /// </summary>
        private void DrawPolyLine(MouseEventArgs e)
        {
            //vertices aren't allowed to be dragged while drawing a new region
            if (DraggingHandle != null)
            { return; }

            if (Polygons.Count >= 10)
            {
                // After the message box closes, this window is unblurred and reactivated, and the
                // main window gets a fresh blur so it stays blurred behind this window.
                Effect = new BlurEffect();
                App_MessageBoxWindow.Show(GetLocalizedString("t_max_regions"));
                Effect = null;
                Activate();
                mw.Effect = new BlurEffect();
                return;
            }
            else if (Points.Count >= 32)
            {
                Effect = new BlurEffect();
                App_MessageBoxWindow.Show(GetLocalizedString("t_max_vertices"));
                Effect = null;
                Activate();
                mw.Effect = new BlurEffect();
                return;
            }

            if (SelectedPolygon != null)
            {
                DeselectPolygon(SelectedPolygon);
            }
            //MousePosition
            Point location = e.GetPosition(canvas_cameraPicture);
            Points.Add(location);

            //Creating Preview polyline
            if (TempPolyline == null)
            {
                TempPolyline = new Polyline
                {
                    Stroke = Brushes.White,
                    StrokeThickness = 2
                };
                canvas_cameraPicture.Children.Add(TempPolyline);
            }
            // The whole collection is rebuilt from the buffer on every click, so the preview line
            // always shows all vertices so far.
            TempPolyline.Points = new PointCollection(Points);

            // Show vertex dot
            Ellipse dot = new Ellipse
            {
                Width = 6,
                Height = 6,
                Fill = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)),
                Stroke = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93)),

                StrokeThickness = 2
            };
            // The 6-pixel dot is offset by half its size so that it is centred on the click point.
            Canvas.SetLeft(dot, location.X - 3);
            Canvas.SetTop(dot, location.Y - 3);
            // The first dot is larger, red and clickable; clicking it closes the outline, and this
            // is the only way to finish a new polygon.
            if (Points.Count == 1)
            {
                dot.Width = 12;
                dot.Height = 12;
                dot.Fill = Brushes.Red;
                dot.Stroke = Brushes.White;
                dot.Cursor = Cursors.Hand;
                dot.MouseLeftButtonDown += FirstDot_MouseLeftButtonDown;
                Canvas.SetLeft(dot, location.X - 6);
                Canvas.SetTop(dot, location.Y - 6);
            }
            canvas_cameraPicture.Children.Add(dot);
            PreviewDots.Add(dot);
        }

        /// <summary>
        /// Closes the outline when it has at least three vertices; with one or two it discards the
        /// outline instead. Marking the event handled ends its routing here.
        /// </summary>
        private void FirstDot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Points.Count > 2)
            {
                //DrawPolygon fixes the outline of the region
                DrawPolygon("", true);
            }
            else
            {
                ClearPreview();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Turns the shared vertex buffer into a finished polygon when it holds three or more
        /// points; it is used both for new outlines and for regions loaded at start. It wires the
        /// polygon's drag events, adds one hidden handle per vertex with its index as Tag, and
        /// appends a side panel whose swatch shares the polygon's brush. Whatever the count, it
        /// then clears the buffer, the dots and the preview line.
        /// </summary>
        private void DrawPolygon(string name, bool enabled)
        {
            //add new polygon to canvas
            if (Points.Count > 2)
            {
                // This brush is the polygon's identity: the side panel's swatch gets the same
                // instance, and the text box, checkbox and delete handlers find the polygon by
                // comparing against it.
                SolidColorBrush color = GetNextPolygonColor();

                Polygon poly = new Polygon
                {
                    Stroke = color,
                    StrokeThickness = 0,
                    Fill = color,
                    Points = new PointCollection(Points),
                    Cursor = Cursors.Arrow
                };
                // Attach event handlers

                poly.MouseLeftButtonDown += Polygon_MouseLeftButtonDown;
                poly.MouseMove += Polygon_MouseMove;
                poly.MouseLeftButtonUp += Polygon_MouseLeftButtonUp;

                canvas_cameraPicture.Children.Add(poly);

                EditablePolygon editable = new EditablePolygon
                {
                    Polygon = poly,
                    Brush = color,
                    Enabled = enabled,
                    Name = name
                };

                //adding handles for moving each point
                for (int i = 0; i < Points.Count; i++)
                {
                    // Handle i sits on vertex i, so its Tag is the index that a vertex drag writes
                    // to.
                    AddHandle(editable, i, Points[i]);
                }

                //add polygon to list of polygons
                Polygons.Add(editable);
                //create panel for region description
                var panel = new StackPanel();
                panel.Orientation = Orientation.Horizontal;
                panel.Margin = new Thickness(0, 0, 0, 10);

                // The swatch must stay the first child of the panel, because the text box,
                // checkbox and delete handlers read Children[0] to find the brush.
                Rectangle rect = new Rectangle();
                rect.Width = 20;
                rect.Height = 20;
                rect.Fill = color;

                var name_textbox = new TextBox();
                // The styles come from this window's resources; if a key were missing, the cast
                // would yield null and the control would keep its default look.
                name_textbox.Style = this.Resources["myTextbox"] as Style;
                name_textbox.Text = name;
                name_textbox.TextChanged += textbox_TextChanged;

                var availability_checkbox = new CheckBox();
                availability_checkbox.Style = this.Resources["myCheckbox"] as Style;
                availability_checkbox.IsChecked = enabled;
                availability_checkbox.Margin = new Thickness(0, 2, 0, 0);
                availability_checkbox.Checked += checkbox_Checked;
                availability_checkbox.Unchecked += checkbox_Unchecked;

                panel.Children.Add(rect);
                panel.Children.Add(name_textbox);
                panel.Children.Add(availability_checkbox);

                stackpanel_regions.Children.Add(panel);
            }

            //remove preview dots
            foreach (Ellipse dot in PreviewDots)
            {
                canvas_cameraPicture.Children.Remove(dot);
            }
            PreviewDots.Clear();
            Points.Clear();

            //remove preview polyline
            if (TempPolyline != null)
            {
                canvas_cameraPicture.Children.Remove(TempPolyline);
                TempPolyline = null;
            }
        }

        /// <summary>
        /// Hands out palette brushes in order. Once the palette is used up, each further polygon
        /// gets a new grey brush, which is not in the palette and so is never queued again when its
        /// polygon is deleted.
        /// </summary>
        private SolidColorBrush GetNextPolygonColor()
        {
            if (AvailableColors.Count == 0)
            {
                return new SolidColorBrush(Color.FromArgb(128, 200, 200, 200)); // Fallback gray
            }
            return AvailableColors.Dequeue();
        }
        #endregion
        #region Selecting polygon
        /// <summary>
        /// Selects the clicked polygon and captures the mouse for a possible drag, so move events
        /// keep arriving even when the pointer leaves the shape. Clicks are ignored while an
        /// outline is being drawn.
        /// </summary>
        private void Polygon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (TempPolyline != null)
            {
                return;
            }

            var poly = sender as Polygon;

            if (SelectedPolygon != null)
            {
                // Restore style and deselect polygon
                DeselectPolygon(SelectedPolygon);
            }

            // The clicked Polygon element is matched back to its EditablePolygon by reference.
            foreach (EditablePolygon poly1 in Polygons)
            {
                if (poly1.Polygon == poly)
                {
                    SelectedPolygon = poly1;
                    // Select polygon and show handles
                    SelectPolygon(SelectedPolygon);

                    //for Drag ans Drop function
                    PolygonDragStart = e.GetPosition(canvas_cameraPicture);
                    poly.CaptureMouse();

                    break;
                }
            }
            // Marking the event handled stops the click from routing further to the canvas.
            e.Handled = true;
        }
        /// <summary>
        /// Moves every vertex and handle of the selected polygon by the pointer offset, clamped so
        /// that the bounding box stays inside the canvas. Example: a box from 20 to 150 on a
        /// 200-wide canvas allows X offsets from −20 to 50, so a pointer move of −30 shifts the
        /// polygon by only −20.
        /// </summary>
        private void Polygon_MouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedPolygon != null && SelectedPolygon.IsSelected && e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPos = e.GetPosition(canvas_cameraPicture);
                Vector delta = currentPos - PolygonDragStart;
                if (delta.X == 0 && delta.Y == 0) return;

                // Calculate polygon bounds
                Rect bounds = GetPolygonBounds(SelectedPolygon.Polygon.Points);

                // Adjust delta to keep polygon inside canvas
                double minX = 0 - bounds.Left;
                double minY = 0 - bounds.Top;
                double maxX = canvas_cameraPicture.ActualWidth - bounds.Right;
                double maxY = canvas_cameraPicture.ActualHeight - bounds.Bottom;

                double constrainedDeltaX = Math.Max(minX, Math.Min(maxX, delta.X));
                double constrainedDeltaY = Math.Max(minY, Math.Min(maxY, delta.Y));

                var dragDelta = new Vector(constrainedDeltaX, constrainedDeltaY);

                for (int i = 0; i < SelectedPolygon.Polygon.Points.Count; i++)
                {
                    Point p = SelectedPolygon.Polygon.Points[i];
                    Point newPoint = new Point(p.X + dragDelta.X, p.Y + dragDelta.Y);
                    SelectedPolygon.Polygon.Points[i] = newPoint;

                    Ellipse handle = SelectedPolygon.Handles[i];
                    Canvas.SetLeft(handle, newPoint.X - 6);
                    Canvas.SetTop(handle, newPoint.Y - 6);
                }
                // Update drag start for next move
                PolygonDragStart = currentPos + (dragDelta - delta);
            }
        }

        /// <summary>
        /// Axis-aligned box around the points. Min and Max throw on an empty collection, but
        /// polygons are created with at least three vertices and deletion stops at three.
        /// </summary>
        private Rect GetPolygonBounds(PointCollection points)
        {
            double minX = points.Min(p => p.X);
            double minY = points.Min(p => p.Y);
            double maxX = points.Max(p => p.X);
            double maxY = points.Max(p => p.Y);
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Releases the capture taken on mouse down; the polygon stays selected.
        /// </summary>
        private void Polygon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (SelectedPolygon != null && SelectedPolygon.Polygon.IsMouseCaptured)
            {
                SelectedPolygon.Polygon.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Marks the selection with a dark 2-pixel outline and makes the handles visible and
        /// clickable in the same dark colour.
        /// </summary>
        private void SelectPolygon(EditablePolygon poly)
        {
            poly.IsSelected = true;

            // Change polygon style to indicate selection
            poly.Polygon.Stroke = SelectedBrush;
            poly.Polygon.StrokeThickness = 2;
            poly.Polygon.Fill = poly.Brush;
            poly.Polygon.Cursor = Cursors.SizeAll;

            // Show handles and color them to indicate selection
            foreach (var handle in poly.Handles)
            {
                handle.Visibility = Visibility.Visible;
                handle.Fill = SelectedBrush;
                handle.IsHitTestVisible = true;
            }
        }

        /// <summary>
        /// Restores the unselected look and hides the handles with hit testing off, so hidden
        /// handles never catch clicks. It also clears the selected handle and the selected polygon.
        /// </summary>
        private void DeselectPolygon(EditablePolygon poly)
        {
            SelectedHandle = null;
            poly.IsSelected = false;

            // Restore polygon style to default (unselected)
            poly.Polygon.Stroke = poly.Brush;
            poly.Polygon.StrokeThickness = 0;
            poly.Polygon.Fill = poly.Brush;
            poly.Polygon.Cursor = Cursors.Arrow;

            // Hide handles
            foreach (var handle in poly.Handles)
            {
                handle.Visibility = Visibility.Collapsed;
                handle.Fill = Brushes.Red;
                handle.IsHitTestVisible = false;
            }

            SelectedPolygon = null;
        }
        #endregion
        #region Editing existing region
        /// <summary>
        /// Creates the hidden 12-pixel handle for one vertex, offset by 6 so it is centred on the
        /// point. Its Tag must equal the vertex position in Polygon.Points, since dragging writes
        /// to that index.
        /// </summary>
        private void AddHandle(EditablePolygon editable, int index, Point p)
        {
            var handle = new Ellipse
            {
                Width = 12,
                Height = 12,
                Fill = Brushes.Red,
                Stroke = Brushes.White,
                StrokeThickness = 2,
                Cursor = Cursors.Hand,
                Tag = index,
                Visibility = Visibility.Collapsed
            };

            Canvas.SetLeft(handle, p.X - 6);
            Canvas.SetTop(handle, p.Y - 6);

            handle.MouseLeftButtonDown += Handle_MouseLeftButtonDown;
            handle.MouseMove += Handle_MouseMove;
            handle.MouseLeftButtonUp += Handle_MouseLeftButtonUp;

            editable.Handles.Add(handle);
            canvas_cameraPicture.Children.Add(handle);
        }

        /// <summary>
        /// Starts a vertex drag only on handles of the selected polygon. The previously selected
        /// handle goes back to the dark colour and the new one turns red.
        /// </summary>
        private void Handle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dot = sender as Ellipse;

            //Changing Colors
            if (SelectedPolygon == null || !SelectedPolygon.Handles.Contains(dot))
                return; // Handles only draggable for selected polygon

            if (SelectedHandle != null && SelectedHandle != dot)
            {
                // Restore to original dot fill
                SelectedHandle.Fill = SelectedBrush;
            }

            // Select the new dot
            SelectedHandle = dot;
            SelectedHandle.Fill = Brushes.Red;

            DraggingHandle = dot;
            DraggingIndex = (int)DraggingHandle.Tag;
            DraggingHandle = dot;
            DraggingIndex = (int)DraggingHandle.Tag;
            ActivePolygon = SelectedPolygon;
            // Capturing keeps move events coming to this handle even when the pointer gets ahead
            // of it.
            DraggingHandle.CaptureMouse();
        }

        /// <summary>
        /// Moves the dragged handle and its vertex to the pointer, clamped to the canvas's rendered
        /// size. Example: a pointer at (−15, 120) on a 400×300 canvas puts the vertex at (0, 120).
        /// Writing into the point collection redraws the polygon directly.
        /// </summary>
        private void Handle_MouseMove(object sender, MouseEventArgs e)
        {
            if (DraggingHandle != null && e.LeftButton == MouseButtonState.Pressed && ActivePolygon != null)
            {
                Point pos = e.GetPosition(canvas_cameraPicture);

                // restrain handles to stay in canvas
                double clampedX = Math.Max(0, Math.Min(pos.X, canvas_cameraPicture.ActualWidth));
                double clampedY = Math.Max(0, Math.Min(pos.Y, canvas_cameraPicture.ActualHeight));
                Point clampedPos = new Point(clampedX, clampedY);

                Canvas.SetLeft(DraggingHandle, clampedPos.X - 6);
                Canvas.SetTop(DraggingHandle, clampedPos.Y - 6);

                ActivePolygon.Polygon.Points[DraggingIndex] = clampedPos;
            }
        }

        /// <summary>
        /// Ends the drag but keeps SelectedHandle, so a following Delete can still remove that
        /// vertex.
        /// </summary>
        private void Handle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DraggingHandle != null)
            {
                DraggingHandle.ReleaseMouseCapture();
                DraggingHandle = null;
                ActivePolygon = null;
                DraggingIndex = -1;
            }
        }

        // Delete the selected vertex handle
        private void DeleteSelectedHandle()
        {

            // Searches every polygon for the handle and refuses to go below three vertices. In
            // every case the handle selection is dropped afterwards.
            if (SelectedHandle == null) return;

            foreach (EditablePolygon poly in Polygons)
            {
                int index = poly.Handles.IndexOf(SelectedHandle);

                if (index >= 0)
                {
                    // A region needs at least three vertices
                    if (poly.Handles.Count <= 3) break;

                    // Remove visual handle from canvas
                    canvas_cameraPicture.Children.Remove(SelectedHandle);

                    // Remove point from polygon's points
                    poly.Polygon.Points.RemoveAt(index);

                    // Remove handle from collection
                    poly.Handles.RemoveAt(index);

                    // Shift the Tag values for all remaining handles (since one was deleted)
                    for (int i = 0; i < poly.Handles.Count; i++)
                    {
                        poly.Handles[i].Tag = i;
                    }

                    break; // exit loop after deleting
                }
            }

            // Clear selection
            SelectedHandle = null;
        }

        /// <summary>
        /// Removes the selected polygon, its handles and its side panel, and returns its palette
        /// brush to the queue. The Contains checks keep grey fallback brushes out of the queue and
        /// stop a brush from being queued twice.
        /// </summary>
        private void DeleteSelectedPolygon()
        {
            if (SelectedPolygon == null)
                return;

            // Return brush to availability queue if it can be reused later
            var fillBrush = SelectedPolygon.Polygon.Fill as SolidColorBrush;
            if (fillBrush != null && PolygonColors.Contains(fillBrush) && !AvailableColors.Contains(fillBrush))
            {
                AvailableColors.Enqueue(fillBrush);
            }

            // Remove polygon from canvas
            canvas_cameraPicture.Children.Remove(SelectedPolygon.Polygon);

            // Remove associated handles from canvas
            foreach (var handle in SelectedPolygon.Handles)
            {
                canvas_cameraPicture.Children.Remove(handle);
            }

            // Remove region description panel
            foreach (StackPanel stackpanel in stackpanel_regions.Children)
            {
                // The side panel is found by comparing its swatch, the first child, with the
                // polygon's brush by reference.
                if (((Rectangle)stackpanel.Children[0]).Fill == SelectedPolygon.Brush)
                {
                    stackpanel_regions.Children.Remove(stackpanel);
                    // The loop must be left right after the removal, because changing the children
                    // while enumerating them would throw.
                    break;
                }
            }
            // Remove from the polygons list
            Polygons.Remove(SelectedPolygon);

            // Clear the selection
            SelectedPolygon = null;
        }
        #endregion
        #region Textbox and Checkbox changed
        /// <summary>
        /// Copies the typed name to the polygon whose brush matches the swatch in the same panel as
        /// the text box.
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            Rectangle rect = (Rectangle)((StackPanel)textbox.Parent).Children[0];

            SolidColorBrush brush = (SolidColorBrush)rect.Fill;
            foreach (EditablePolygon poly in Polygons)
            {
                if (poly.Brush == brush)
                { poly.Name = textbox.Text; }
            }
        }
        /// <summary>
        /// Enables the polygon whose brush matches the swatch in the checkbox's panel.
        /// </summary>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            Rectangle rect = (Rectangle)((StackPanel)checkbox.Parent).Children[0];

            SolidColorBrush brush = (SolidColorBrush)rect.Fill;
            foreach (EditablePolygon poly in Polygons)
            {
                if (poly.Brush == brush)
                { poly.Enabled = true; }
            }
        }
        /// <summary>
        /// Disables the polygon whose brush matches the swatch in the checkbox's panel.
        /// </summary>
        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            Rectangle rect = (Rectangle)((StackPanel)checkbox.Parent).Children[0];

            SolidColorBrush brush = (SolidColorBrush)rect.Fill;
            foreach (EditablePolygon poly in Polygons)
            {
                if (poly.Brush == brush)
                { poly.Enabled = false; }
            }
        }
        #endregion
        #region Save & Cancel
        /// <summary>
        /// Returns false when any name is empty or two names are equal. Example: the names "a", "",
        /// "a" leave two non-empty names out of three, so false; the names "a", "b" give two
        /// distinct names out of two, so true. The comparison is case-sensitive.
        /// </summary>
        private bool CheckUniqueNames()
        {
            List<string> Names = new();
            foreach (EditablePolygon poly in Polygons)
            {
                if (poly.Name != "") { Names.Add(poly.Name); }
            }
            if (Names.Count != Polygons.Count) { return false; }
            if (Names.Distinct().Count() != Names.Count) { return false; }
            return true;
        }
        /// <summary>
        /// Each name must be non-empty, at most 32 characters long and free of the space character;
        /// other whitespace is not checked here.
        /// </summary>
        private bool CheckNamesFormat()
        {
            foreach (EditablePolygon poly in Polygons)
            {
                if (poly.Name == "" || poly.Name.Length > 32 || poly.Name.Contains(" "))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts every polygon into a region in percent coordinates, keeping the order of
        /// Polygons.
        /// </summary>
        private List<PrivacyRegion> GetPrivacyRegions()
        {
            List<PrivacyRegion> privacyRegions = new();
            foreach (EditablePolygon poly in Polygons)
            {
                PrivacyRegion privacyRegion = new PrivacyRegion();
                privacyRegion.Name = poly.Name;
                privacyRegion.Enabled = poly.Enabled;
                privacyRegion.Points = new();
                foreach (Point p in poly.Polygon.Points)
                {
                    Point coords = FromCanvasCoordinates(p);
                    privacyRegion.Points.Add(coords);
                }
                privacyRegions.Add(privacyRegion);
            }
            return privacyRegions;
        }

        /// <summary>
        /// Closes without calling the image page when the rounded regions equal the initial ones.
        /// Otherwise it checks uniqueness first and then the name format, and passes both the old
        /// and the new list to SetPrivacyRegions. When that call fails or a name is invalid, the
        /// window stays open for correction.
        /// </summary>
        private void button_save_Clicked(object sender, RoutedEventArgs e)
        {
            PrivacyRegions = GetPrivacyRegions();

            if (RegionsEqual(InitPrivacyRegions, PrivacyRegions))
            {
                this.Close();
                mw.Effect = null;
                mw.Activate();
                return;
            }
            else
            {
                if (CheckUniqueNames())
                {
                    if (CheckNamesFormat())
                    {
                        PrivacyRegions = GetPrivacyRegions();
                        if (ImagePage.SetPrivacyRegions(InitPrivacyRegions, PrivacyRegions))
                        {
                            this.Close();
                            // The window is already closed here, so the success message is shown
                            // over a blurred main window, which is unblurred afterwards.
                            mw.Effect = new BlurEffect();
                            App_MessageBoxWindow.Show(GetLocalizedString("t_privacy_regions_update_success"));
                            mw.Effect = null;
                            mw.Activate();
                        }
                        else
                        {
                            Effect = new BlurEffect();
                            App_MessageBoxWindow.Show(GetLocalizedString("t_privacy_regions_update_fail"));
                            mw.Effect = new BlurEffect();
                            Effect = null;
                            this.Activate();
                        }
                    }
                    else
                    {
                        Effect = new BlurEffect();
                        App_MessageBoxWindow.Show(GetLocalizedString("t_privacy_region_name_warning"));
                        mw.Effect = new BlurEffect();
                        Effect = null;
                        Activate();
                    }
                }
                else
                {
                    Effect = new BlurEffect();
                    App_MessageBoxWindow.Show(GetLocalizedString("t_privacy_region_unique_name_warning"));
                    mw.Effect = new BlurEffect();
                    Effect = null;
                    Activate();
                }
            }
        }

        /// <summary>
        /// Builds the same percent list as GetPrivacyRegions and asks for confirmation only when it
        /// differs from the initial regions; answering No keeps the window open with the unsaved
        /// edits.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            PrivacyRegions = new List<PrivacyRegion>();
            foreach (EditablePolygon poly in Polygons)
            {
                PrivacyRegion privacyRegion = new PrivacyRegion();
                privacyRegion.Name = poly.Name;
                privacyRegion.Enabled = poly.Enabled;
                privacyRegion.Points = new();
                foreach (Point p in poly.Polygon.Points)
                {
                    Point coords = FromCanvasCoordinates(p);
                    privacyRegion.Points.Add(coords);
                }
                PrivacyRegions.Add(privacyRegion);
            }

            if (!RegionsEqual(InitPrivacyRegions, PrivacyRegions))
            {
                Effect = new BlurEffect();
                if (App_MessageBoxWindow.Show("", GetLocalizedString("t_privacy_continue_wo_saving"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
                {
                    this.Close();
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }
                else
                {
                    Effect = null;
                    return;
                }
            }
            else
            {
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }
        }
        #endregion
        //for checking if regions changed
        public bool RegionsEqual(List<PrivacyRegion> list1, List<PrivacyRegion> list2)
        {
            // Two null lists count as equal; a single null list counts as different.
            if (list1 == null || list2 == null)
                return list1 == list2;

            if (list1.Count != list2.Count)
                return false;

            // Regions are compared position by position, so the same regions in a different order
            // count as changed.
            for (int i = 0; i < list1.Count; i++)
            {
                var r1 = list1[i];
                var r2 = list2[i];

                if (r1 == null || r2 == null)
                {
                    if (r1 != r2)
                        return false;
                    continue;
                }

                if (r1.Name != r2.Name || r1.Enabled != r2.Enabled)
                    return false;

                if (r1.Points == null || r2.Points == null)
                {
                    if (r1.Points != r2.Points)
                        return false;
                    continue;
                }

                // Points are compared with exact equality. Converted points are whole percents, so
                // a drag that rounds back to the stored values counts as unchanged.
                if (!r1.Points.SequenceEqual(r2.Points))
                    return false;
            }

            return true;
        }
    }
}
