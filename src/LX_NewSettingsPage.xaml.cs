/*
 * Code-behind for a WPF settings page that turns user edits of device properties into
 * property-change requests. The constructor stores the serial interface, property list, data page
 * and slot/device keys, then hands itself and the properties to the view model taken from
 * DataContext. SendNewParameter checks the typed text against the property's kind and value type,
 * and raises OnRequestProperties with an EventTag.SetProperty payload. Invalid input instead blurs
 * the main window and shows a localized message. Help resources are looked up by id, and language
 * changes refresh the view model's localization.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaktionslogik für LX_NewSettingsPage.xaml;
    /// </summary>
    public partial class LX_NewSettingsPage : Page
    {
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        /// <summary>
        /// Raised once per accepted edit, carrying SlotKey, DeviceKey, the property id and the
        /// converted value; with no subscriber the edit is dropped silently.
        /// </summary>
        public event RequestPropertiesViewHandler OnRequestProperties;
        public readonly LX_NewSettingsPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;
        public LX_NewDataPage DataPage;
        public string SlotKey;
        public string DeviceKey;
        public bool IsSnow;

        // Reference to the main window
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        SolidColorBrush BackgroundBrush = new SolidColorBrush();
        SolidColorBrush HighlightBrush = new SolidColorBrush();

        public LX_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, LX_NewDataPage dataPage, string slotKey, string deviceKey, bool isSnow)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.DataPage = dataPage;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;
            this.IsSnow = isSnow;
            // Subscribes to a static event, so the main window's language switches reach this page
            // through OnLanguageChanged.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            BackgroundBrush.Color = Color.FromArgb(255, 19, 37, 67);
            HighlightBrush.Color = Color.FromArgb(255, 39, 59, 93);

            // DataContext is read only after InitializeComponent; if it holds anything other than
            // LX_NewSettingsPage_ViewModel the cast throws InvalidCastException.
            _viewModel = (LX_NewSettingsPage_ViewModel)this.DataContext;
            _viewModel.Init(this, this.Properties);
        }

        /// <summary>
        /// Returns false only when a number fails to parse and the user has been warned; every
        /// other path returns true, including enum values with no identifier and property kinds
        /// matched by no branch, where no event is raised.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            // For enums, we search for the identifier corresponding to the selected enum value
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                // The request carries the enum's identifier, not the displayed text; if no
                // identifier matches param, nothing is sent.
                if (dP.TryGetValueIdentifier(param, out var identifier))
                {
                    var e = new RequestPropertiesViewArgs
                    {
                        SlotKey = this.SlotKey,
                        DeviceKey = this.DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = identifier
                    };

                    OnRequestProperties?.Invoke(this, e);
                }
            }
            // For Strings, we can simply pass the value
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    var e = new RequestPropertiesViewArgs
                    {
                        SlotKey = this.SlotKey,
                        DeviceKey = this.DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = param
                    };

                    OnRequestProperties?.Invoke(this, e);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    // Text that is not a whole Int32, such as "12.5" or an empty string, is
                    // rejected before any request is built.
                    if (!Int32.TryParse(param, out int intValue))
                    {
                        // The blur is set just before the message box call and cleared as soon as
                        // it returns.
                        mw.Effect = new BlurEffect();

                        App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));

                        mw.Effect = null;

                        return false;
                    }

                    var e = new RequestPropertiesViewArgs
                    {
                        SlotKey = this.SlotKey,
                        DeviceKey = this.DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = intValue
                    };

                    OnRequestProperties?.Invoke(this, e);
                }
            }
            // For Numbers, we need to check if the value is valid
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                // Parse number (int/double) from input string
                if(this.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection &&
                   dP.GetValueType() == typeof(double) || dP.GetValueType() == typeof(int))
                {
                    // Int32 properties are parsed directly; otherwise the text is parsed as a
                    // double, range-checked after rounding, and converted to Int32, so "3.5"
                    // becomes 4 and "2.5" becomes 2 (round half to even), while "3e10" fails the
                    // range check.
                    Int32 value = 0;
                    double valueDouble = 0;
                    bool success = false;

                    if (dP.GetValueType() == typeof(Int32))
                    {
                        success = Int32.TryParse(param, out value);
                    }
                    else
                    {
                        success = double.TryParse(param, out valueDouble) &&
                                  Math.Round(valueDouble) >= Int32.MinValue && Math.Round(valueDouble) <= Int32.MaxValue;
                        if (success) value = Convert.ToInt32(valueDouble);
                    }

                    if (success)
                    {
                        var e = new RequestPropertiesViewArgs
                        {
                            SlotKey = this.SlotKey,
                            DeviceKey = this.DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = value
                        };

                        OnRequestProperties?.Invoke(this, e);
                    }
                    else
                    {
                        mw.Effect = new BlurEffect();

                        App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));

                        mw.Effect = null;

                        return false;
                    }
                }
                else if (dP.GetValueType() == typeof(double))
                {
                    // Double properties are validated and parsed by App_RegexFloatMatch rather
                    // than double.TryParse, and the parsed double is sent unchanged.
                    if (App_RegexFloatMatch.IsFloat(param, out double value))
                    {
                        var e = new RequestPropertiesViewArgs
                        {
                            SlotKey = this.SlotKey,
                            DeviceKey = this.DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = value
                        };

                        OnRequestProperties?.Invoke(this, e);
                    }
                    else
                    {
                        mw.Effect = new BlurEffect();

                        App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));

                        mw.Effect = null;

                        return false;
                    }
                }
            }
            return true;
        }

        public object GetHelpContent(string id)
        {
            // The help name is resolved for the LX device type; an empty name means there is no
            // help entry, so the lookup is skipped and null is returned.
            var resourceName = App_SettingsPage.GetHelpName(id, App_SettingsPage.DeviceTypeEnum.LX, false);
            object resource = null;
            if (resourceName != "")
            { 
                try
                {
                    // FindResource throws when the key is absent, so the catch turns a missing
                    // resource into null.
                    resource = FindResource(resourceName);
                }
                catch
                {
                    resource = null;
                }
            }
            return resource;
        }

        private void OnLanguageChanged()
        {
            // Runs on every language change for as long as this page stays subscribed.
            _viewModel.RefreshLocalization();
        }
    }
}
