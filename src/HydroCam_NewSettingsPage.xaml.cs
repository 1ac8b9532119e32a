/*
 * A WPF page for editing the camera settings of one device slot, where the user can also mark an
 * autofocus point or drag an autoexposure region on a camera picture. The constructor keeps the
 * camera, camera Modbus and camera network properties in Props, adds one default entry to each
 * per-device list on the main window, and passes the page to its view model. Edited values go
 * through SendNewParameter, which parses the text by property type and raises OnRequestProperties
 * with a SetProperty tag. GetHelpContent returns help resources and also switches the picture
 * between point mode and region mode. The mouse-down handler saves which part of the region was
 * grabbed and where the rectangle started, and the mouse-move handler moves or resizes the
 * rectangle from that saved state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using static TalveVio.App_SettingsPage;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace TalveVio
{
    public partial class HydroCam_NewSettingsPage : Page
    {
        /// <summary>
        /// Checked in SendNewParameter: over an RS485 Modbus connection, number settings are always
        /// parsed as integers.
        /// </summary>
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;
        public LX_NewDataPage DataPage;
        public string SlotKey;
        public string DeviceKey;
        public bool IsSnow;
        public readonly HydroCam_NewSettingsPage_ViewModel _viewModel;
        /// <summary>
        /// Filled by the constructor with Add, so two kept properties with the same identification
        /// throw an ArgumentException there.
        /// </summary>
        public Dictionary<string, DeviceProperty> Props = new Dictionary<string, DeviceProperty>();
        /// <summary>
        /// Read when the page is built; the cast throws an InvalidCastException if the
        /// application's main window is not an App_MainWindow.
        /// </summary>
        readonly App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        SolidColorBrush BackgroundBrush = new SolidColorBrush();
        /// <summary>
        /// Both colors are set in the constructor. The mouse-down handler finds the selected
        /// setting row by comparing that row's background color with the highlight color.
        /// </summary>
        SolidColorBrush HighlightBrush = new SolidColorBrush();
        /// <summary>
        /// The rectangle's top-left corner and size as they were at the mouse press. Every mouse
        /// move works from these values and not from the previous move, so rounding cannot add up
        /// over a long drag.
        /// </summary>
        private Point rectStartPoint;
        private double rectStartW;
        private double rectStartH;
        /// <summary>
        /// These flags say which part of the autoexposure region the last press hit: the rectangle
        /// itself or one of the eight handle canvases. They are set on each press in region mode.
        /// MouseMove checks them in the order region-only, N, NE, E, SE, S, SW, W, NW, and the
        /// first match decides what the drag does.
        /// </summary>
        bool cond_region = false;
        bool cond_N = false;
        bool cond_NE = false;
        bool cond_E = false;
        bool cond_SE = false;
        bool cond_S = false;
        bool cond_SW = false;
        bool cond_W = false;
        bool cond_NW = false;
        StackPanel ActiveStackPanel = new StackPanel();
        /// <summary>
        /// Mouse position at the press. It is the fixed origin of the drag deltas in MouseMove.
        /// </summary>
        Point CurrentPoint;
        /// <summary>
        /// Set by GetHelpContent and by the mouse-down handler, always opposite to each other;
        /// MouseMove only does something while AutoexposureActive is true.
        /// </summary>
        bool AutofocusActive;
        bool AutoexposureActive;

        /// <summary>
        /// Raised only by SendNewParameter. Because it is invoked with ?., a page with no
        /// subscriber sends nothing and does not report it.
        /// </summary>
        public event RequestPropertiesViewHandler OnRequestProperties;
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);

        /// <summary>
        /// Sets up only the XAML. _viewModel, SerialInterface and the keys stay null, so
        /// SendNewParameter and the mouse handlers need the other constructor.
        /// </summary>
        public HydroCam_NewSettingsPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds a page for one slot and device. Property filtering must finish before the view
        /// model's Init is called, and Init gets the full list, not only the filtered Props.
        /// </summary>
        public HydroCam_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string slotKey, string deviceKey)
        {
            this.InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;

            // This handler is registered on a static event of App_MainWindow; on each language
            // change, the view model's RefreshLocalization relabels the settings.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // Each construction adds exactly one default entry to each of these main-window lists,
            // for example a maximum velocity of 2500 and checksum checking turned on, so every
            // list grows by one per page built.
            this.mw.DirectionFilters.Add("");
            this.mw.FlowDirection.Add("");
            this.mw.LXunits.Add("");
            this.mw.Wunits.Add("");
            this.mw.WLDischargeUnits.Add("");
            this.mw.WLTotalizerUnits.Add("");
            this.mw.WLAreaUnits.Add("");
            this.mw.ChecksumCnt.Add(0);
            this.mw.CheckChecksum.Add(true);
            this.mw.MaxVelocities.Add(2500);
            this.mw.Timeout.Add(false);
            this.mw.WLUpdateClicked.Add(false);
            this.mw.WLDFPExported.Add(false);

            // Opaque colors; the highlight is a lighter shade of the background.
            this.BackgroundBrush.Color = System.Windows.Media.Color.FromArgb(255, 19, 37, 67);
            this.HighlightBrush.Color = System.Windows.Media.Color.FromArgb(255, 39, 59, 93);

            // Only the three camera setting types are kept in Props. A property of any other kind
            // stays in Properties but is never looked up by identification.
            foreach (DeviceProperty item in this.Properties)
            {
                if (item.GetSettingOrDataType() == SettingOrDataType.CameraSetting) 
                { 
                    this.Props.Add(item.GetIdentification(), item); 
                }
                else if (item.GetSettingOrDataType() == SettingOrDataType.CameraModbusSetting) 
                { 
                    this.Props.Add(item.GetIdentification(), item); 
                }
                else if (item.GetSettingOrDataType() == SettingOrDataType.CameraNetworkSetting) 
                {
                    this.Props.Add(item.GetIdentification(), item);
                }
            }

            // The DataContext must already be a HydroCam_NewSettingsPage_ViewModel when
            // InitializeComponent returns, or this cast throws.
            _viewModel = (HydroCam_NewSettingsPage_ViewModel)this.DataContext;
            _viewModel.Init(this, this.Properties);
        }

        /// <summary>
        /// This sends the changed setting to the device through OnRequestProperties with tag
        /// SetProperty. It returns true, also when no request was raised because the type or enum
        /// value did not match; text that is not a number in a number setting is refused with a
        /// message, and false is returned.
        /// </summary>
        public Boolean SendNewParameter(string param, DeviceProperty dP)
        {
            // For an enum setting, param is the shown choice text. TryGetValueIdentifier turns it
            // into the identifier that is sent; if the text is not found, the method sends
            // nothing.
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                if (dP.TryGetValueIdentifier(param, out string NewPropertyValue))
                {
                    // The braces only group the assignments; they are not an object initializer.
                    RequestPropertiesViewArgs e = new RequestPropertiesViewArgs();
                    {
                        e.SlotKey = this.SlotKey;
                        e.DeviceKey = this.DeviceKey;
                        e.Tag = EventTag.SetProperty;
                        e.PropertyID = dP.GetPropertyId();
                        e.NewPropertyValue = NewPropertyValue;
                    }
                    this.OnRequestProperties?.Invoke(this, e);
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.SelectPoint || dP.GetType() == PropertyType.SelectArea || dP.GetType() == PropertyType.UserValueSplit || dP.GetType() == PropertyType.Administrator)
            {
                // String settings are sent as typed. A value type other than string or int sends
                // nothing for these property types.
                if (dP.GetValueType() == typeof(string))
                {
                    RequestPropertiesViewArgs e = new RequestPropertiesViewArgs();
                    {
                        e.SlotKey = SlotKey;
                        e.DeviceKey = DeviceKey;
                        e.Tag = EventTag.SetProperty;
                        e.PropertyID = dP.GetPropertyId();
                        e.NewPropertyValue = param;
                    }
                    this.OnRequestProperties?.Invoke(this, e);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    // For example "42" is sent as the boxed int 42, while "4.2" or "12a" shows the
                    // message and sends nothing.
                    if (!Int32.TryParse(param, out int intValue))
                    {
                        // The main window is blurred while the message is shown, and the blur is
                        // removed after Show returns.
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                    RequestPropertiesViewArgs e = new RequestPropertiesViewArgs();
                    {
                        e.SlotKey = SlotKey;
                        e.DeviceKey = DeviceKey;
                        e.Tag = EventTag.SetProperty;
                        e.PropertyID = dP.GetPropertyId();
                        e.NewPropertyValue = intValue;
                    }
                    this.OnRequestProperties?.Invoke(this, e);
                }
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                // A Modbus connection forces integer parsing even for double-valued settings. So
                // "2.5" is refused over RS485 Modbus but accepted over another connection when the
                // value type is Double.
                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection || dP.GetValueType() == typeof(int))
                {
                    // An int.TryParse failure leaves parameter at 0, but the early return means
                    // that 0 is never sent.
                    int parameter = 0;
                    // Text that is not a number is refused, as on the other settings pages, and
                    // nothing is sent.
                    if (!int.TryParse(param, out parameter))
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                    RequestPropertiesViewArgs e = new RequestPropertiesViewArgs();
                    {
                        e.SlotKey = SlotKey;
                        e.DeviceKey = DeviceKey;
                        e.Tag = EventTag.SetProperty;
                        e.PropertyID = dP.GetPropertyId();
                        e.NewPropertyValue = parameter;
                    }
                    this.OnRequestProperties?.Invoke(this, e);
                }
                else if (dP.GetValueType() == typeof(Double))
                {
                    double parameter = 0;
                    // The number check is done by App_RegexFloatMatch.IsFloat, which also gives
                    // back the parsed value that is sent.
                    if (!App_RegexFloatMatch.IsFloat(param, out parameter))
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                    RequestPropertiesViewArgs e = new RequestPropertiesViewArgs();
                    {
                        e.SlotKey = SlotKey;
                        e.DeviceKey = DeviceKey;
                        e.Tag = EventTag.SetProperty;
                        e.PropertyID = dP.GetPropertyId();
                        e.NewPropertyValue = parameter;
                    }
                    this.OnRequestProperties?.Invoke(this, e);
                }
            }
            // Property types not named above also arrive here and return true without sending a
            // request.
            return true;
        }


        // Content for help {binding in App_TitledContent.xaml
        public object GetHelpContent(string id)
        {

            // The help name is looked up for the camera device type. An empty name skips the
            // resource lookup, and null is returned.
            string Name = GetHelpName(id, DeviceTypeEnum.Camera, false);
            object obj = null;

            if (Name != "")
            {
                try
                {
                    // FindResource throws when the key is not found; the catch turns that into a
                    // null result.
                    obj = this.FindResource(Name);
                }
                catch
                {
                    obj = null;
                }

            }

            // Besides returning help, this call sets the picture mode. An id with the autofocus
            // point shows only the ellipse marker, an id with the autoexposure region shows only
            // the rectangle and its handle canvases, and any other id hides the whole picture.
            if (id.Contains("#autofocus_point") || id.Contains("#autoexposure_region"))
            {
                this.canvas_cameraPicture.Visibility = Visibility.Visible;

                if (id.Contains("#autofocus_point")) 
                {
                    foreach (FrameworkElement element in this.canvas_cameraPicture.Children)
                    {
                        // The type check is exact, so a subclass of Rectangle, Canvas or Ellipse
                        // is not matched, and any other child keeps its visibility.
                        if(element.GetType() == typeof(Rectangle) || element.GetType() == typeof(Canvas))
                        {
                            element.Visibility = Visibility.Hidden;
                        }
                        else if(element.GetType() == typeof(Ellipse))
                        {
                            element.Visibility = Visibility.Visible;
                        }

                    }

                    this.AutofocusActive = true;
                    this.AutoexposureActive = false;
                }
                else
                {
                    foreach (FrameworkElement element in this.canvas_cameraPicture.Children)
                    {
                        if (element.GetType() == typeof(Rectangle) || element.GetType() == typeof(Canvas))
                        {
                            element.Visibility = Visibility.Visible;
                        }
                        else if (element.GetType() == typeof(Ellipse))
                        {
                            element.Visibility = Visibility.Hidden;
                        }

                    }

                    this.AutofocusActive = false;
                    this.AutoexposureActive = true;
                }
            }
            else
            {
                this.canvas_cameraPicture.Visibility = Visibility.Hidden;
            }

            return obj;
        }

        /// <summary>
        /// Runs on each LanguageChanged raised by App_MainWindow.
        /// </summary>
        private void OnLanguageChanged()
        {
            _viewModel.RefreshLocalization();
        }



        //Functions related to setting the camera picture properly here

        /// <summary>
        /// This function displays the received image in the WPF image area for camera images.
        /// </summary>
        /// <param name="bitmap">The received camera image.</param>
        public void DisplayImageOnCanvas(BitmapImage bitmap)
        {
            // The bitmap is only assigned to the image; the overlay shapes on canvas_cameraPicture
            // stay where they are.
            this.image_cameraPicture.Source = bitmap;
        }

        /// <summary>
        /// The highlighted row in CameraParametersSettings decides the action. Autofocus places the
        /// point marker at the mouse. Autoexposure saves the rectangle's start state and hit-tests
        /// the press against the rectangle and the eight handles. If the highlighted row is
        /// neither, nothing changes, and the flags keep their values from the last press.
        /// </summary>
        private void canvas_cameraPicture_PreviewMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //Start point for drawing on canvas
            foreach (App_Setting_ViewModel vm in _viewModel.CameraParametersSettings)
            {
                // If more than one row matched the highlight color, each one would act in list
                // order.
                if (vm.Id.Contains("#autofocus_point") && vm.Background.Color == this.HighlightBrush.Color)
                {
                    AutofocusActive = true;
                    AutoexposureActive = false;
                    Point p = Mouse.GetPosition(this.canvas_cameraPicture);
                    // The handler already runs on the UI thread, and Dispatcher.Invoke on the
                    // dispatcher's own thread runs the action at once. The cast throws if the
                    // autofocus row is not an App_SettingWithTextbox_ViewModel.
                    App.Current.Dispatcher.Invoke((System.Action)(() =>
                    {
                        HydroCam_DrawOnCanvas.Point(p, this.canvas_cameraPicture, (App_SettingWithTextbox_ViewModel)vm);
                    }));


                }
                else if (vm.Id.Contains("#autoexposure_region") && vm.Background.Color == this.HighlightBrush.Color)
                {
                    AutoexposureActive = true;
                    AutofocusActive = false;
                    CurrentPoint = Mouse.GetPosition(this.canvas_cameraPicture);

                    // Saved before any move so MouseMove can work out the whole drag from this
                    // start state.
                    rectStartPoint.X = Canvas.GetLeft(rectangle_region);
                    rectStartPoint.Y = Canvas.GetTop(rectangle_region);
                    rectStartW = this.rectangle_region.Width;
                    rectStartH = this.rectangle_region.Height;

                    // get rectangle borders
                    Double rectangleO_left = Canvas.GetLeft(rectangle_region);
                    // Bounds are inclusive. For example, a rectangle at left 100, top 50, width
                    // 200, height 100 counts a press at (150, 80) or exactly at (300, 150) as
                    // inside.
                    Double rectangleO_top = Canvas.GetTop(rectangle_region);
                    Double rectangleO_width = rectangle_region.Width;
                    Double rectangleO_height = rectangle_region.Height;

                    // get all border areas
                    Double canvasWidth = canvas_N.Width; //all areas are the same widht and height
                    // Every handle hit test uses canvas_N's size for all eight handles.
                    Double canvasHeight = canvas_N.Height;
                    Double canvasPoint_N_left = Canvas.GetLeft(canvas_N);
                    Double canvasPoint_N_top = Canvas.GetTop(canvas_N);
                    Double canvasPoint_NE_left = Canvas.GetLeft(canvas_NE);
                    Double canvasPoint_NE_top = Canvas.GetTop(canvas_NE);
                    Double canvasPoint_E_left = Canvas.GetLeft(canvas_E);
                    Double canvasPoint_E_top = Canvas.GetTop(canvas_E);
                    Double canvasPoint_SE_left = Canvas.GetLeft(canvas_SE);
                    Double canvasPoint_SE_top = Canvas.GetTop(canvas_SE);
                    Double canvasPoint_S_left = Canvas.GetLeft(canvas_S);
                    Double canvasPoint_S_top = Canvas.GetTop(canvas_S);
                    Double canvasPoint_SW_left = Canvas.GetLeft(canvas_SW);
                    Double canvasPoint_SW_top = Canvas.GetTop(canvas_SW);
                    Double canvasPoint_W_left = Canvas.GetLeft(canvas_W);
                    Double canvasPoint_W_top = Canvas.GetTop(canvas_W);
                    Double canvasPoint_NW_left = Canvas.GetLeft(canvas_NW);
                    Double canvasPoint_NW_top = Canvas.GetTop(canvas_NW);

                    // check if mouse is on rectangle_region
                    cond_region = CurrentPoint.X >= rectangleO_left &&
                                  CurrentPoint.X <= rectangleO_left + rectangleO_width &&
                                  CurrentPoint.Y >= rectangleO_top &&
                                  CurrentPoint.Y <= rectangleO_top + rectangleO_height;
                                    
                    // check if mouse is in any border canvas
                    cond_N = CurrentPoint.X >= canvasPoint_N_left &&
                                 CurrentPoint.X <= canvasPoint_N_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_N_top &&
                                 CurrentPoint.Y <= canvasPoint_N_top + canvasHeight;
                    // The handles can overlap the rectangle, so one press may set cond_region and
                    // a handle flag at once. MouseMove then treats it as a resize, because a move
                    // needs cond_region with no handle flag.
                    cond_NE = CurrentPoint.X >= canvasPoint_NE_left &&
                                 CurrentPoint.X <= canvasPoint_NE_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_NE_top &&
                                 CurrentPoint.Y <= canvasPoint_NE_top + canvasHeight;
                    cond_E = CurrentPoint.X >= canvasPoint_E_left &&
                                 CurrentPoint.X <= canvasPoint_E_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_E_top &&
                                 CurrentPoint.Y <= canvasPoint_E_top + canvasHeight;
                    cond_SE = CurrentPoint.X >= canvasPoint_SE_left &&
                                 CurrentPoint.X <= canvasPoint_SE_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_SE_top &&
                                 CurrentPoint.Y <= canvasPoint_SE_top + canvasHeight;
                    cond_S = CurrentPoint.X >= canvasPoint_S_left &&
                                 CurrentPoint.X <= canvasPoint_S_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_S_top &&
                                 CurrentPoint.Y <= canvasPoint_S_top + canvasHeight;
                    cond_SW = CurrentPoint.X >= canvasPoint_SW_left &&
                                 CurrentPoint.X <= canvasPoint_SW_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_SW_top &&
                                 CurrentPoint.Y <= canvasPoint_SW_top + canvasHeight;
                    cond_W = CurrentPoint.X >= canvasPoint_W_left &&
                                 CurrentPoint.X <= canvasPoint_W_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_W_top &&
                                 CurrentPoint.Y <= canvasPoint_W_top + canvasHeight;
                    cond_NW = CurrentPoint.X >= canvasPoint_NW_left &&
                                 CurrentPoint.X <= canvasPoint_NW_left + canvasWidth &&
                                 CurrentPoint.Y >= canvasPoint_NW_top &&
                                 CurrentPoint.Y <= canvasPoint_NW_top + canvasHeight;
                }
            }
        }

        private void canvas_cameraPicture_MouseMove(object sender, MouseEventArgs e)
        {
            // Works only while the left button is held in region mode. The handler redraws on
            // every move event and does not wait for the button to be released.
            if (e.LeftButton == MouseButtonState.Pressed && AutoexposureActive)
            {
                // If no row has the autoexposure region id, a new empty view model is passed on;
                // if several do, the last one is used.
                App_SettingWithTextbox_ViewModel vm = new App_SettingWithTextbox_ViewModel();
                foreach (App_Setting_ViewModel setting in _viewModel.CameraParametersSettings)
                {
                    if (setting.Id.Contains("#autoexposure_region"))
                    {
                        vm = (App_SettingWithTextbox_ViewModel)setting;
                    }
                }

                Point newPoint = e.GetPosition(this.canvas_cameraPicture);
                Point newRectPoint = this.rectStartPoint;

                //region for scaling the region "cond_region"
                double deltaX = CurrentPoint.X - newPoint.X;
                // Each delta is the press position minus the current position, so a positive value
                // means the mouse moved left or up. For example, a press at (150, 80) and the
                // mouse now at (170, 90) give deltaX = -20 and deltaY = -10.
                double deltaY = CurrentPoint.Y - newPoint.Y;
                double newRectWidth = this.rectStartW;
                double newRectHeight = this.rectStartH;

                // Moves the rectangle without changing its size. With the example deltas, a
                // rectangle starting at (100, 50) moves to (120, 60).
                if (cond_region && !cond_N && !cond_NE && !cond_E && !cond_SE && !cond_S && !cond_SW && !cond_W && !cond_NW)
                {

                    newRectPoint.X -= deltaX;
                    newRectPoint.Y -= deltaY;

                    //catch negativ values and max
                    if (newRectPoint.X < 0)
                    {
                        // The rectangle is held fully inside the picture. On a canvas 640 wide, a
                        // 200-wide rectangle pushed to X 460 is put back at 440.
                        newRectPoint.X = 0;
                    }
                    else if (newRectPoint.X + rectStartW > this.canvas_cameraPicture.Width)
                    {
                        newRectPoint.X = this.canvas_cameraPicture.Width - rectStartW;
                    }
                    
                    if (newRectPoint.Y < 0)
                    {
                        newRectPoint.Y = 0;
                    }
                    else if (newRectPoint.Y >= 0 && newRectPoint.Y + rectStartH > this.canvas_cameraPicture.Height)
                    {
                        newRectPoint.Y = this.canvas_cameraPicture.Height - rectStartH;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight, 
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region,
                                                           vm);

                }
                //scaling of "rectangle_region"
                //Y UP adaptation, X LEFT adaptation
                else if (cond_N)
                {
                    newRectPoint.Y -= deltaY;
                    newRectHeight += deltaY;

                    //catch negativ values and max
                    if (newRectPoint.Y < 0)
                    {
                        // Going past the top of the canvas shrinks the height by the overshoot, so
                        // the bottom edge does not move. For example, top -10, height 160 becomes
                        // top 0, height 150.
                        newRectHeight += newRectPoint.Y;
                        newRectPoint.Y = 0;
                    }
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }
                    if (newRectHeight < 0)
                    {
                        // Dragging below the fixed bottom edge folds the rectangle onto that edge.
                        // For example, top 50, height 100, dragged down 130 gives top 180, height
                        // -30, which becomes top 150, height 0.
                        newRectPoint.Y += newRectHeight;
                        newRectHeight = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region,
                                                           vm);

                }
                //scaling of "rectangle_region"
                //Y UP adaptation, X RIGHT adaptation
                else if (cond_NE)
                {
                    // The top edge follows the mouse vertically and the right edge follows it
                    // horizontally, while the left edge stays at the start X.
                    newRectPoint.Y -= deltaY;
                    newRectWidth -= deltaX;
                    newRectHeight += deltaY;

                    //catch negativ values and max
                    if (newRectPoint.Y < 0)
                    {
                        newRectHeight += newRectPoint.Y;
                        newRectPoint.Y = 0;
                    }
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }
                    if (newRectWidth < 0)
                    {
                        // Only the width is set to zero here; X is not changed, because the left
                        // edge is the fixed one in this branch.
                        newRectWidth = 0;
                    }
                    if (newRectHeight < 0)
                    {
                        newRectPoint.Y += newRectHeight;
                        newRectHeight = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region"
                //X RIGHT adaptation
                else if (cond_E)
                {
                    // Only the right edge moves. Subtracting a negative deltaX, a drag to the
                    // right, makes the rectangle wider.
                    newRectWidth -= deltaX;

                    //catch negativ values and max
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectWidth < 0)
                    {
                        newRectWidth = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region" 
                //Y DOWN + X RIGHT adaptation
                else if (cond_SE)
                {
                    // The right and bottom edges follow the mouse while the top-left corner stays
                    // at the start point. Sizes are clamped at zero before the canvas limits.
                    newRectWidth -= deltaX;
                    newRectHeight -= deltaY;

                    //catch negativ values and max
                    if (newRectWidth < 0)
                    {
                        newRectWidth = 0;
                    }
                    if (newRectHeight < 0)
                    {
                        newRectHeight = 0;
                    }
                    if (newRectPoint.X < 0)
                    {
                        newRectPoint.X = 0;
                    }
                    if (newRectPoint.Y < 0)
                    {
                        newRectPoint.Y = 0;
                    }
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region" 
                //Y DOWN adaptation
                else if (cond_S)
                {
                    // Only the bottom edge moves. A height that would be negative is set to zero,
                    // so the top edge stays in place.
                    newRectHeight -= deltaY;

                    //catch negativ values and max
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }
                    if (newRectHeight < 0)
                    {
                        newRectHeight = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region" 
                //Y DOWN + X LEFT adaptation
                else if (cond_SW)
                {
                    // The left edge and the bottom edge follow the mouse; the right edge and the
                    // top edge stay fixed.
                    newRectPoint.X -= deltaX;
                    newRectWidth += deltaX;
                    newRectHeight -= deltaY;

                    //catch negativ values and max
                    if (newRectPoint.X < 0)
                    {
                        // Going past the left edge of the canvas shrinks the width by the
                        // overshoot, so the right edge stays in place.
                        newRectWidth += newRectPoint.X;
                        newRectPoint.X = 0;
                    }
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }
                    if (newRectWidth < 0)
                    {
                        // Dragging past the fixed right edge folds the rectangle onto it, just as
                        // the top edge does in the N branch.
                        newRectPoint.X += newRectWidth;
                        newRectWidth = 0;
                    }
                    if (newRectHeight < 0)
                    {
                        newRectHeight = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region" to the left side
                //X LEFT adaptation
                else if (cond_W)
                {
                    // Only the left edge moves, and the right edge stays at the start X plus start
                    // width.
                    newRectPoint.X -= deltaX;
                    newRectWidth += deltaX;

                    //catch negativ values and max
                    if (newRectPoint.X < 0)
                    {
                        newRectWidth += newRectPoint.X;
                        newRectPoint.X = 0;
                    }
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectWidth < 0)
                    {
                        newRectPoint.X += newRectWidth;
                        newRectWidth = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
                //scaling of "rectangle_region" 
                //X LEFT + Y UP adaptation
                else if (cond_NW)
                {
                    // The top-left corner follows the mouse on both axes, and the bottom-right
                    // corner stays fixed.
                    newRectPoint.X -= deltaX;
                    newRectPoint.Y -= deltaY;
                    newRectWidth += deltaX;
                    newRectHeight += deltaY;

                    //catch negativ values and max
                    if (newRectPoint.X < 0)
                    {
                        // The clamps run in order: first the overshoot past zero is cut, then the
                        // far edge is kept inside the canvas, then a negative size is folded onto
                        // the fixed edge. This keeps the fixed corner steady in each case.
                        newRectWidth += newRectPoint.X;
                        newRectPoint.X = 0;
                    }
                    if (newRectPoint.X + newRectWidth > this.canvas_cameraPicture.Width)
                    {
                        newRectWidth = this.canvas_cameraPicture.Width - newRectPoint.X;
                    }
                    if (newRectPoint.Y < 0)
                    {
                        newRectHeight += newRectPoint.Y;
                        newRectPoint.Y = 0;
                    }
                    if (newRectPoint.Y + newRectHeight > this.canvas_cameraPicture.Height)
                    {
                        newRectHeight = this.canvas_cameraPicture.Height - newRectPoint.Y;
                    }
                    if (newRectWidth < 0)
                    {
                        newRectPoint.X += newRectWidth;
                        newRectWidth = 0;
                    }
                    if (newRectHeight < 0)
                    {
                        newRectPoint.Y += newRectHeight;
                        newRectHeight = 0;
                    }

                    HydroCam_DrawOnCanvas.RedrawRectangles(newRectPoint, newRectWidth, newRectHeight,
                                                           this.canvas_cameraPicture, this.canvas_N, this.canvas_NE, this.canvas_E, this.canvas_SE,
                                                           this.canvas_S, this.canvas_SW, this.canvas_W, this.canvas_NW, this.rectangle_region, vm);

                }
            }



            

        }

    }

}
