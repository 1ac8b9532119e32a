/*
 * Hosts the settings of one device in a slot: it turns text the user enters for a DeviceProperty
 * into a typed value and raises OnRequestProperties with a SetProperty request carrying the page's
 * slot and device keys. The constructor appends one default entry to each of the main window's
 * per-page lists, takes the view model from DataContext and initializes it with the property list.
 * Numbers that fail to parse show a localized message over a blurred main window and make
 * SendNewParameter return false. Help content is looked up as a page resource, and language
 * changes are passed on to the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Ports;

namespace TalveVio
{
    public partial class SmartObserver_NewSettingsPage : Page
    {
        /// <summary>
        /// Raised for each accepted value; subscribers receive the slot and device keys, the
        /// property id and the typed new value.
        /// </summary>
        public event RequestPropertiesViewHandler OnRequestProperties;
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);

        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        public readonly SmartObserver_NewSettingsPage_ViewModel _viewModel;
        SolidColorBrush BackgroundBrush = new SolidColorBrush();
        SolidColorBrush HighlightBrush = new SolidColorBrush();
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;

        /// <summary>
        /// Copied into every request so the handler can tell which slot and device the value
        /// belongs to.
        /// </summary>
        public string SlotKey;
        public string DeviceKey;

        public SmartObserver_NewSettingsPage()
        {
            InitializeComponent();
        }

        public SmartObserver_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, string slotKey, string deviceKey)
        {
            InitializeComponent();

            SerialInterface = serialInterface;
            this.Properties = properties;

            SlotKey = slotKey;
            DeviceKey = deviceKey;

            // Static event, so the page is notified of language switches made anywhere; the
            // handler only refreshes the view model's texts.
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // Each list gets one default entry for this page, e.g. 2500 for the maximum velocity
            // and true for checksum checking.
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");

            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);

            mw.MaxVelocities.Add(2500d);

            mw.Timeout.Add(false);

            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);


            BackgroundBrush.Color = Color.FromArgb(255, 19, 37, 67);
            HighlightBrush.Color = Color.FromArgb(255, 39, 59, 93);

            // Read after InitializeComponent; the DataContext must be this view model type or the
            // cast throws.
            _viewModel = (SmartObserver_NewSettingsPage_ViewModel)DataContext;
            _viewModel.Init(this, Properties);
        }

        /// <summary>
        /// Returns false only when a number fails to parse; unmatched enum text, unhandled value
        /// types and unhandled property types send nothing yet still return true.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            // The enum text chosen by the user is mapped to its value identifier; text with no
            // match is dropped without a message.
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                if (dP.TryGetValueIdentifier(param, out string newParam))
                {
                    var args = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = newParam
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    var args = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = param
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    // Int32.TryParse rejects decimals and values outside the Int32 range, e.g.
                    // "3.5" shows the message.
                    if (!Int32.TryParse(param, out int intValue))
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                    var args = new RequestPropertiesViewArgs
                    {
                        SlotKey = SlotKey,
                        DeviceKey = DeviceKey,
                        Tag = EventTag.SetProperty,
                        PropertyID = dP.GetPropertyId(),
                        NewPropertyValue = intValue
                    };
                    OnRequestProperties?.Invoke(this, args);
                }
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber)
            {
                // Over an RS485 Modbus connection, double-typed properties are sent as whole
                // numbers, so "12.7" becomes 13; on other connections they take the double branch
                // below.
                if ((SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection && dP.GetValueType() == typeof(double)) || dP.GetValueType() == typeof(int))
                {
                    int value = 0;
                    double doubleVal = 0;
                    bool success = false;

                    if (dP.GetValueType() == typeof(int))
                    {
                        success = Int32.TryParse(param, out value);
                    }
                    else
                    {
                        // Checking the rounded value against the Int32 range keeps Convert.ToInt32
                        // from throwing OverflowException.
                        success = double.TryParse(param, out doubleVal) &&
                                  Math.Round(doubleVal) >= Int32.MinValue && Math.Round(doubleVal) <= Int32.MaxValue;
                        // Rounds to the nearest even on .5, e.g. 2.5 becomes 2; a value that fails
                        // to parse or lies outside the Int32 range is not sent.
                        if (success) value = Convert.ToInt32(doubleVal);
                    }

                    if (success)
                    {
                        var args = new RequestPropertiesViewArgs
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = value
                        };
                        OnRequestProperties?.Invoke(this, args);
                    }
                    else
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
                else if (dP.GetValueType() == typeof(double))
                {
                    double doubleValue = 0;
                    // Uses the same float matcher as the calibration window rather than
                    // double.TryParse.
                    if (App_RegexFloatMatch.IsFloat(param, out doubleValue))
                    {
                        var args = new RequestPropertiesViewArgs
                        {
                            SlotKey = SlotKey,
                            DeviceKey = DeviceKey,
                            Tag = EventTag.SetProperty,
                            PropertyID = dP.GetPropertyId(),
                            NewPropertyValue = doubleValue
                        };
                        OnRequestProperties?.Invoke(this, args);
                    }
                    else
                    {
                        mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
                        mw.Effect = null;
                        return false;
                    }
                }
            }
            return true;
        }

        public object GetHelpContent(string id)
        {
            // An empty help name means the id has no help, and null is returned.
            string helpName = App_SettingsPage.GetHelpName(id, App_SettingsPage.DeviceTypeEnum.SO, false);
            object helpContent = null;
            if (helpName != "")
            {
                try
                {
                    // FindResource throws when the key is missing; the catch turns that into null,
                    // so callers only need to check for null.
                    helpContent = FindResource(helpName);
                }
                catch
                {
                    helpContent = null;
                }
            }
            return helpContent;
        }

        private void OnLanguageChanged()
        {
            // Relabeling is delegated to the view model.
            _viewModel.RefreshLocalization();
        }
    }
}
