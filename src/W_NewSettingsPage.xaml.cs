using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for W_NewSettingsPage.xaml: the settings of the RSS-2-300 W velocity
    /// radar. The rows live in the view model; this page sends changed values to the device.
    /// </summary>
    public partial class W_NewSettingsPage : Page
    {
        public delegate void RequestPropertiesViewHandler(object sender, RequestPropertiesViewArgs e);
        public event RequestPropertiesViewHandler OnRequestProperties;
        public readonly W_NewSettingsPage_ViewModel _viewModel;
        public App_SerialInterface SerialInterface;
        public List<DeviceProperty> Properties;
        public W_NewDataPage DataPage;
        public string SlotKey;
        public string DeviceKey;

        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// The slot and device keys are copied into every request, so the receiver can route it to
        /// the right device.
        /// </summary>
        public W_NewSettingsPage(App_SerialInterface serialInterface, List<DeviceProperty> properties, W_NewDataPage dataPage, string slotKey, string deviceKey)
        {
            InitializeComponent();
            this.SerialInterface = serialInterface;
            this.Properties = properties;
            this.DataPage = dataPage;
            this.SlotKey = slotKey;
            this.DeviceKey = deviceKey;
            App_MainWindow.LanguageChanged += OnLanguageChanged;

            // The view model is created by the XAML Page.DataContext element during
            // InitializeComponent, so this cast only works after that call.
            _viewModel = (W_NewSettingsPage_ViewModel)this.DataContext;
            _viewModel.Init(this, this.Properties);
        }

        private void RaiseSetProperty(DeviceProperty dP, object value)
        {
            var e = new RequestPropertiesViewArgs
            {
                SlotKey = this.SlotKey,
                DeviceKey = this.DeviceKey,
                Tag = EventTag.SetProperty,
                PropertyID = dP.GetPropertyId(),
                NewPropertyValue = value
            };

            // With no subscribers, nothing reaches the device.
            OnRequestProperties?.Invoke(this, e);
        }

        /// <summary>
        /// Converts param to the type the property expects and raises OnRequestProperties. It
        /// returns false only when a numeric value cannot be parsed. For enums, param must be the
        /// English description; an unknown one sends nothing.
        /// </summary>
        public bool SendNewParameter(string param, DeviceProperty dP)
        {
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                // The device expects the enum's identifier rather than the displayed text.
                if (dP.TryGetValueIdentifier(param, out var identifier))
                {
                    RaiseSetProperty(dP, identifier);
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    RaiseSetProperty(dP, param);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    RaiseSetProperty(dP, Convert.ToInt32(param));
                }
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.DynamicFlowProfilerParameter)
            {
                bool modbus = this.SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;
                // Integers, and over Modbus also doubles, are sent as whole numbers; doubles are
                // rounded (12.6 is sent as 13). Over Modbus the IIR constant is sent as a double
                // in the branch below.
                if ((modbus && dP.GetValueType() == typeof(double)) || (dP.GetValueType() == typeof(int) && !dP.GetIdentification().Contains("IR_constant")))
                {
                    Int32 value = 0;
                    bool success;
                    if (dP.GetValueType() == typeof(Int32))
                    {
                        success = Int32.TryParse(param, out value);
                    }
                    else
                    {
                        success = double.TryParse(param, out double valueDouble);
                        value = Convert.ToInt32(valueDouble);
                    }

                    if (!success)
                    {
                        return ShowNotANumber();
                    }
                    RaiseSetProperty(dP, value);
                }
                else if (dP.GetValueType() == typeof(double) || (modbus && dP.GetIdentification().Contains("IR_constant")))
                {
                    if (!App_RegexFloatMatch.IsFloat(param, out double value))
                    {
                        return ShowNotANumber();
                    }
                    RaiseSetProperty(dP, value);
                }
            }
            return true;
        }

        private bool ShowNotANumber()
        {
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
            mw.Effect = null;
            return false;
        }

        public object GetHelpContent(string id)
        {
            var resourceName = App_SettingsPage.GetHelpName(id, App_SettingsPage.DeviceTypeEnum.W, false);
            object resource = null;
            if (resourceName != "")
            {
                try
                {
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
            _viewModel.RefreshLocalization();
        }
    }
}
