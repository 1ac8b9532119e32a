/*
 * Defines a WPF user control that shows a connected device as a card. Two ControlTemplate
 * properties supply the background and device visuals. Five string properties hold one text line
 * each (device, connection, COM port, serial number, firmware), and five SolidColorBrush
 * properties set a foreground per line. A bool says whether disconnecting is enabled. Every value
 * is a dependency property, so callers and XAML can set or bind it, and the constructor only loads
 * the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for App_NewConnectedDevice_UserControl.xaml
    /// </summary>
    public partial class App_NewConnectedDevice_UserControl : UserControl
    {
        // Kontrolens bagrundeindhold
        public static readonly DependencyProperty BackgroundContentProperty =
            DependencyProperty.Register("BackgroundContent", typeof(ControlTemplate), typeof(App_NewConnectedDevice_UserControl));
        /// <summary>
        /// Like every wrapper here, this property only forwards to GetValue and SetValue. XAML and
        /// bindings go through the dependency property system directly via
        /// BackgroundContentProperty, so any check or side effect added to this getter or setter
        /// would be skipped for them.
        /// </summary>
        public ControlTemplate BackgroundContent
        {
            get
            { return (ControlTemplate)GetValue(BackgroundContentProperty); }
            set
            { SetValue(BackgroundContentProperty, value); }
        }
        // Kontrolens innerste indhold: Det viste apparat
        public static readonly DependencyProperty DeviceContentProperty =
            DependencyProperty.Register("DeviceContent", typeof(ControlTemplate), typeof(App_NewConnectedDevice_UserControl));
        /// <summary>
        /// Registered without metadata, so the getter returns null until a template is assigned.
        /// </summary>
        public ControlTemplate DeviceContent
        {
            get
            { return (ControlTemplate)GetValue(DeviceContentProperty); }
            set
            { SetValue(DeviceContentProperty, value); }
        }
        // I øverste tekstlinie viste tekst
        public static readonly DependencyProperty DeviceTextProperty =
            DependencyProperty.Register("DeviceText", typeof(string), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(""));
        /// <summary>
        /// The empty-string default in the registration means an unset text line reads as "" rather
        /// than null, which holds for all five text properties.
        /// </summary>
        public string DeviceText
        {
            get
            { return (string)GetValue(DeviceTextProperty); }
            set
            { SetValue(DeviceTextProperty, value); }
        }
        // I 2. tekstlinie sat tekst
        public static readonly DependencyProperty ConnectionTextProperty =
            DependencyProperty.Register("ConnectionText", typeof(string), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(""));
        public string ConnectionText
        {
            get
            { return (string)GetValue(ConnectionTextProperty); }
            set
            { SetValue(ConnectionTextProperty, value); }
        }
        // I 3. tekstlinie tekst angivende apparatets COM Port
        public static readonly DependencyProperty ComPortTextProperty =
            DependencyProperty.Register("ComPortText", typeof(string), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(""));
        /// <summary>
        /// The value is a plain string; nothing here checks that it is a valid port name or keeps
        /// it in step with an actual serial port.
        /// </summary>
        public string ComPortText
        {
            get
            { return (string)GetValue(ComPortTextProperty); }
            set
            { SetValue(ComPortTextProperty, value); }
        }
        // I 4. tekstlinie tekst
        public static readonly DependencyProperty SerialNumberTextProperty =
            DependencyProperty.Register("SerialNumberText", typeof(string), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(""));
        public string SerialNumberText
        {
            get
            { return (string)GetValue(SerialNumberTextProperty); }
            set
            { SetValue(SerialNumberTextProperty, value); }
        }
        // I 5. tekstlinie tekst
        public static readonly DependencyProperty FirmwareTextProperty =
            DependencyProperty.Register("FirmwareText", typeof(string), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(""));
        public string FirmwareText
        {
            get
            { return (string)GetValue(FirmwareTextProperty); }
            set
            { SetValue(FirmwareTextProperty, value); }
        }

        /// <summary>
        /// The brush properties have no default metadata, so each returns null until set. Their
        /// registered type is SolidColorBrush, so assigning another Brush kind, such as a gradient,
        /// fails the dependency property's type check.
        /// </summary>
        public static readonly DependencyProperty DeviceForegroundProperty =
            DependencyProperty.Register("DeviceForeground", typeof(SolidColorBrush), typeof(App_NewConnectedDevice_UserControl));
        public SolidColorBrush DeviceForeground
        {
            get
            { return (SolidColorBrush)GetValue(DeviceForegroundProperty); }
            set
            { SetValue(DeviceForegroundProperty, value); }
        }

        public static readonly DependencyProperty ConnectionForegroundProperty =
            DependencyProperty.Register("ConnectionForeground", typeof(SolidColorBrush), typeof(App_NewConnectedDevice_UserControl));
        public SolidColorBrush ConnectionForeground
        {
            get
            { return (SolidColorBrush)GetValue(ConnectionForegroundProperty); }
            set
            { SetValue(ConnectionForegroundProperty, value); }
        }

        public static readonly DependencyProperty ComPortForegroundProperty =
            DependencyProperty.Register("ComPortForeground", typeof(SolidColorBrush), typeof(App_NewConnectedDevice_UserControl));
        public SolidColorBrush ComPortForeground
        {
            get
            { return (SolidColorBrush)GetValue(ComPortForegroundProperty); }
            set
            { SetValue(ComPortForegroundProperty, value); }
        }

        public static readonly DependencyProperty SerialNumberForegroundProperty =
            DependencyProperty.Register("SerialNumberForeground", typeof(SolidColorBrush), typeof(App_NewConnectedDevice_UserControl));
        public SolidColorBrush SerialNumberForeground
        {
            get
            { return (SolidColorBrush)GetValue(SerialNumberForegroundProperty); }
            set
            { SetValue(SerialNumberForegroundProperty, value); }
        }

        public static readonly DependencyProperty FirmwareForegroundProperty =
            DependencyProperty.Register("FirmwareForeground", typeof(SolidColorBrush), typeof(App_NewConnectedDevice_UserControl));
        public SolidColorBrush FirmwareForeground
        {
            get
            { return (SolidColorBrush)GetValue(FirmwareForegroundProperty); }
            set
            { SetValue(FirmwareForegroundProperty, value); }
        }
        /// <summary>
        /// Registered with a boxed false default, so the getter's unboxing cast gets false rather
        /// than null before anything sets it.
        /// </summary>
        public static readonly DependencyProperty DisconnectEnabledProperty =
            DependencyProperty.Register("DisconnectEnabled", typeof(bool), typeof(App_NewConnectedDevice_UserControl), new PropertyMetadata(false));
        public bool DisconnectEnabled
        {
            get
            { return (bool)GetValue(DisconnectEnabledProperty); }
            set
            { SetValue(DisconnectEnabledProperty, value); }
        }


        /// <summary>
        /// Creating the control only builds its XAML content; every property keeps its registered
        /// default until a caller or binding assigns it.
        /// </summary>
        public App_NewConnectedDevice_UserControl()
        {
            // Loads the control's XAML-defined content; named elements from the markup do not
            // exist until this call returns.
            InitializeComponent();
        }
    }
}
