/*
 * Backs a WPF settings page for one device identified by a slot key and a device key, turning text
 * the user enters into property-change requests. The parameterized constructor stores the serial
 * interface and the property list, appends one default entry to each of several per-device lists
 * on the main window, indexes the properties into Props and then hands the list to the view model
 * taken from the page's DataContext. SendNewParameter validates and converts a value according to
 * the property's kind and raises OnRequestProperties with the SetProperty tag. Two lookups fetch
 * page resources by key and return null when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Runtime.CompilerServices;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_NewSettingsPage.xaml
    /// </summary>
    public partial class SmartObserverPlus_NewSettingsPage : Page
    {
        /// <summary>
        /// Assigned only by the parameterized constructor, from the DataContext set in XAML; it
        /// stays null after the parameterless constructor.
        /// </summary>
        public readonly SmartObserverPlus_NewSettingsPage_ViewModel _viewModel;
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        public event RequestPropertiesViewHandler OnRequestProperties;

        /// <summary>
        /// Must be set before numeric properties are sent, because SendNewParameter reads its
        /// Connection to choose the Modbus integer path.
        /// </summary>
        public App_SerialInterface SerialInterface;

        public List<DeviceProperty> Properties;
        public string SlotKey;
        public string DeviceKey;
        /// <summary>
        /// Resolved when the page is created, with either constructor; the cast throws
        /// InvalidCastException if the application's main window is not an App_MainWindow.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        /// <summary>
        /// Both brush colors are assigned in the parameterized constructor, not here.
        /// </summary>
        SolidColorBrush BackgroundBrush = new SolidColorBrush();
        SolidColorBrush HighlightBrush = new SolidColorBrush();

        public Dictionary<string, DeviceProperty> Props = new Dictionary<string, DeviceProperty>();  // The main container for all possible device properties (SOP) PLUS variables needed in the GUI, but not in the main DeviceProperty class

        #region Init

        public SmartObserverPlus_NewSettingsPage()
        {
            InitializeComponent();
        }

        public SmartObserverPlus_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string slotKey, string deviceKey)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;


            // LanguageChanged is static, so the page re-localizes its view model whenever the
            // application language changes.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // For convenience and to better fit into the current GUI
            mw.DirectionFilters.Add("");
            // These lists grow by exactly one entry each time this constructor runs; the
            // parameterless constructor adds nothing.
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500.0);
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);

            BackgroundBrush.Color = Color.FromArgb(255, 19, 37, 67);
            HighlightBrush.Color = Color.FromArgb(255, 39, 59, 93);

            foreach (DeviceProperty prop in Properties)
            {
                // Dictionary.Add throws ArgumentException if two properties report the same
                // identification, so each identification must be unique.
                this.Props.Add(prop.GetIdentification(), prop);
            }

            // The cast throws if DataContext holds another type; if it is null, the Init call on
            // the next line throws instead.
            _viewModel = (SmartObserverPlus_NewSettingsPage_ViewModel)this.DataContext;
            _viewModel.Init(this, Properties);
        }

        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            // Enum-style settings send the identifier matching the chosen text; if no identifier
            // matches, nothing is sent but the method still returns true.
            if (dP.GetType() == (PropertyType.UserConfigEnum))
            {
                if (dP.TryGetValueIdentifier(param, out string value))
                {
                    var changedPropertyArgs = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = value,
                    };
                    OnRequestProperties?.Invoke(this, changedPropertyArgs);
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                // If the value type is neither string nor int, no request is raised and the method
                // returns true.
                if (dP.GetValueType() == typeof(string))
                {
                    var changedPropertyArgs = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = param,
                    };
                    OnRequestProperties?.Invoke(this, changedPropertyArgs);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    // Text such as "12.5", "abc" or a number beyond the Int32 range fails here, so
                    // the user is warned and false is returned.
                    if (!Int32.TryParse(param, out int intValue))
                    {
                        // The main window is blurred before the message box is shown and cleared
                        // after Show returns.
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                    var changedPropertyArgs = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = intValue,
                    };
                    OnRequestProperties?.Invoke(this, changedPropertyArgs);
                }

            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                // UQ and updateRate are integers; with RS422 they are STRING, so they have to be converted to INT on GUI
                // For RS485 however, they are already INT and the if structure below causes problems!

                // The conversion done by the device is: actual value = PropertyValue from device (int) / 1000.0 (float or double) as for TILT and HEADING.

                if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetValueType() == typeof(double) || dP.GetValueType() == typeof(int))
                {
                    int output = 0;
                    double data2 = 0;
                    bool isParsed = false;
                    
                    // An int-typed property accepts whole numbers only, so "7" sends 7 and "7.0"
                    // fails.
                    if (dP.GetValueType() == typeof(int))  							      
                    {
                        isParsed = Int32.TryParse(param, out output);
                    }
                    else
                    {
                        // The range check runs before Convert.ToInt32, which would throw
                        // OverflowException on a value outside Int32; "12.7" rounds to 13 and is
                        // sent as an int.
                        isParsed = double.TryParse(param, out data2) &&
                                  Math.Round(data2) >= Int32.MinValue && Math.Round(data2) <= Int32.MaxValue;
                        // On Modbus a double is sent as a rounded int: Convert.ToInt32 rounds half
                        // to even, so "2.5" sends 2 and "3.5" sends 4. A value outside the Int32
                        // range is not sent.
                        if (isParsed) output = Convert.ToInt32(data2);
                    }

                    if (isParsed)
                    {
                        var changedPropertyArgs2 = new RequestPropertiesViewArgs
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = output
                        };
                        OnRequestProperties?.Invoke(this, changedPropertyArgs2);
                    }

                    else
                    {
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
                else if (dP.GetValueType() == typeof(double))    // RS422; we can send just double.
                {
                    double output = 0.0;

                    if (App_RegexFloatMatch.IsFloat(param, out output))
                    {
                        var changedPropertyArgs = new RequestPropertiesViewArgs
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = output,
                        };
                        OnRequestProperties?.Invoke(this, changedPropertyArgs);
                    }
                    else
                    {
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
            }
            // True means no parse error occurred; it does not guarantee that a request was raised.
            return true;
        }

        #endregion Init

        #region GetContent
        public object GetHelpContent(string id)
        {
            
            // The help key is looked up for the SOP device type; an empty name skips the lookup
            // and yields null.
            string help = (String)App_SettingsPage.GetHelpName(id, App_SettingsPage.DeviceTypeEnum.SOP, false);
            object ret = null;
            if (help != "")
            {
                try
                {
                    // FindResource throws when no resource has this key, and the catch turns that
                    // case into null; a null name also passes the check above and ends here as
                    // null.
                    ret = this.FindResource(help);
                }
                catch
                {
                    ret = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the "canvas_play" resource when play is true and "canvas_stop" when it is false,
        /// or null if that resource cannot be found.
        /// </summary>
        public object GetContent(bool play)
        {
            object ret = null;

            string playPause = "canvas_play";


            if (!play) { playPause = "canvas_stop"; }

            try { ret = this.FindResource(playPause); }
            catch { ret = null; }

            return ret;
        }
        #endregion GetContent

        private void OnLanguageChanged()
        {
            // Invoked through the static LanguageChanged event subscribed in the parameterized
            // constructor.
            _viewModel.RefreshLocalization();
        }
    }
}
