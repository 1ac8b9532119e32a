using System;
using System.Windows;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// What W_NewSettingsPage and WL_NewSettingsPage (the RSS-2-300 W and WL radars) share: how a
    /// new value is converted and sent, and the help text of a setting. The XAML of both pages has
    /// Page as its root, so their code-behind classes cannot share a base class.
    /// </summary>
    public static class RSS_NewSettingsPage_Helper
    {
        /// <summary>
        /// The request that sets a property; the slot and device keys are copied into it, so the
        /// receiver can route it to the right device.
        /// </summary>
        public static RequestPropertiesViewArgs SetPropertyArgs(string slotKey, string deviceKey, DeviceProperty dP, object value)
        {
            return new RequestPropertiesViewArgs
            {
                SlotKey = slotKey,
                DeviceKey = deviceKey,
                Tag = EventTag.SetProperty,
                PropertyID = dP.GetPropertyId(),
                NewPropertyValue = value
            };
        }

        /// <summary>
        /// Converts param to the type the property expects and hands it to raiseSetProperty (the
        /// page raises OnRequestProperties). It returns false only when a numeric value cannot be
        /// parsed. For enums, param must be the English description; an unknown one sends nothing.
        /// </summary>
        public static bool SendNewParameter(string param, DeviceProperty dP, App_SerialInterface serialInterface, Action<DeviceProperty, object> raiseSetProperty)
        {
            if (dP.GetType() == PropertyType.UserConfigEnum)
            {
                // The device expects the enum's identifier rather than the displayed text.
                if (dP.TryGetValueIdentifier(param, out var identifier))
                {
                    raiseSetProperty(dP, identifier);
                }
            }
            else if (dP.GetType() == PropertyType.UserInputString || dP.GetType() == PropertyType.Administrator)
            {
                if (dP.GetValueType() == typeof(string))
                {
                    raiseSetProperty(dP, param);
                }
                else if (dP.GetValueType() == typeof(int))
                {
                    if (!Int32.TryParse(param, out int intValue))
                    {
                        return ShowNotANumber();
                    }
                    raiseSetProperty(dP, intValue);
                }
            }
            else if (dP.GetType() == PropertyType.UserConfigNumber || dP.GetType() == PropertyType.UserInputNumber || dP.GetType() == PropertyType.DynamicFlowProfilerParameter)
            {
                bool modbus = serialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection;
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
                        success = double.TryParse(param, out double valueDouble) &&
                                  Math.Round(valueDouble) >= Int32.MinValue && Math.Round(valueDouble) <= Int32.MaxValue;
                        if (success) value = Convert.ToInt32(valueDouble);
                    }

                    if (!success)
                    {
                        return ShowNotANumber();
                    }
                    raiseSetProperty(dP, value);
                }
                else if (dP.GetValueType() == typeof(double) || (modbus && dP.GetIdentification().Contains("IR_constant")))
                {
                    if (!App_RegexFloatMatch.IsFloat(param, out double value))
                    {
                        return ShowNotANumber();
                    }
                    raiseSetProperty(dP, value);
                }
            }
            return true;
        }

        private static bool ShowNotANumber()
        {
            App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.Show(" ", App_LocalizationProvider.GetLocalizedString("t_value_must_be_number"));
            mw.Effect = null;
            return false;
        }

        /// <summary>
        /// The help resource of a setting from the page's resources; null when it has none.
        /// </summary>
        public static object GetHelpContent(FrameworkElement page, string id, App_SettingsPage.DeviceTypeEnum deviceType)
        {
            var resourceName = App_SettingsPage.GetHelpName(id, deviceType, false);
            object resource = null;
            if (resourceName != "")
            {
                try
                {
                    resource = page.FindResource(resourceName);
                }
                catch
                {
                    resource = null;
                }
            }
            return resource;
        }
    }
}
