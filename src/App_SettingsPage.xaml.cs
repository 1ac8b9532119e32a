/*
 * Static helpers behind the settings page, reaching shared state through the application's main
 * window: its selected device index, device count, per-device unit arrays and tab pages. The
 * report writers walk settings panels built as rows of name, value and optional unit label.
 * SetUnitDisplayed and Set420Units fill in and adjust that same layout. The device actions choose
 * between plain serial text commands and Modbus requests by connection type. They block the
 * calling thread with sleeps while the device works and show message boxes over a blurred main
 * window. The remaining members compare setting dictionaries, map controls and buttons to ids, and
 * map setting identifiers to help names.
 */
using TalveVio.Properties;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static TalveVio.App_MainWindow;

namespace TalveVio
{
    public class App_SettingsPage
    {
        /// <summary>
        /// Device type numbering passed to UpdateDevice, ResetDevice and GetHelpName; the first two
        /// pick their serial commands and checks from it.
        /// </summary>
        public enum DeviceTypeEnum
        {
            W = 0,
            LX = 1,
            WL = 2,
            Camera = 3,
            SDI12 = 4,
            SO = 5,
            SOP = 6,
            All = 7
        }

        /// <summary>
        /// Writes the DFP section of a report. Flow parameters are read from the device only when
        /// the channel profile page holds no geometry or the profile button is on its first click;
        /// otherwise the values already on the page are taken as read.
        /// </summary>
        public static void WriteDFPParams(StreamWriter writer)
        {
            // The heading is wrapped in blank lines so the DFP section stands apart from the
            // groups written before it.
            writer.WriteLine("\n\nDFP\n");
            // The cast assumes the selected device's tab page is a WL_TabsPage; both the DFP page
            // and the channel profile page are taken from it.
            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            WL_TabsPage wl_tabsPage = (WL_TabsPage)mainWindow.TabsPages[mainWindow.SelectedDeviceIndex];
            WL_DFPPage wl_dfpPage = wl_tabsPage.WL_DFPPage;
            WL_ChannelProfilePage wl_channelProfilePage = wl_tabsPage.WL_ChannelProfilePage;
            bool paramsRead = false;
            if (!wl_channelProfilePage.ChannelProfile.HasGeometry() || wl_tabsPage.profileButtonFirstClick)
            {
                // Up to three read attempts; the loop ends at the first one that returns true, so
                // a device answering on the second try costs two reads.
                int tries = 3;
                while (paramsRead == false && tries > 0)
                {
                    // RS232 uses the direct flow-parameter read; any other connection uses the
                    // Modbus read with a 2 s pause before each try, so three failing Modbus tries
                    // block for at least 6 s.
                    if (wl_tabsPage.Connection == App_SerialInterface.ConnectionType.RS232Connection)
                    {
                        wl_tabsPage.ResetCanvas();
                        paramsRead = wl_channelProfilePage.GetFlowParams(false);
                        tries--;
                    }
                    else
                    {
                        Thread.Sleep(2000);
                        wl_tabsPage.ResetCanvas();
                        paramsRead = wl_channelProfilePage.GetModbusFlowParams(false);
                        tries--;
                    }
                }
                // The DFP panel is cleared after the attempts, whether they succeeded or not.
                wl_dfpPage.ClearStackpanel();
            }
            else
            {
                paramsRead = true;
            }
            if (paramsRead)
            {
                // Loads the DFP parameters into the page's controls; every line written below
                // copies a label and its control's current text, so the report holds whatever the
                // page shows after this call.
                wl_dfpPage.GetDynamicFlowProfilerParameters();

                ComboBoxItem comboBoxItem = new ComboBoxItem();

                // minimum water height
                writer.WriteLine("\t" + wl_dfpPage.textblock_minLevel.Text + ": " + wl_dfpPage.textbox_minLevel.Text);

                // maximum water height
                writer.WriteLine("\t" + wl_dfpPage.textblock_maxLevel.Text + ": " + wl_dfpPage.textbox_maxLevel.Text);

                // ratio filter
                comboBoxItem = (ComboBoxItem)wl_dfpPage.combobox_ratioFilter.SelectedItem;
                // Combo boxes are written from the Content of their selected ComboBoxItem, so each
                // needs an item selected when the report is written.
                writer.WriteLine("\t" + wl_dfpPage.textblock_ratioFilter.Text + ": " + comboBoxItem.Content.ToString());

                // ratio filter value
                writer.WriteLine("\t" + wl_dfpPage.textblock_ratioFilterValue.Text + ": " + wl_dfpPage.textbox_ratio.Text);

                // signal-to-noise ratio for level
                writer.WriteLine("\t" + wl_dfpPage.textblock_levelSNR.Text + ": " + wl_dfpPage.textbox_levelSNR.Text);

                // signal-to-noise ratio for velocity
                writer.WriteLine("\t" + wl_dfpPage.textblock_velocitySNR.Text + ": " + wl_dfpPage.textbox_velocitySNR.Text);

                // minimum velocity
                comboBoxItem = (ComboBoxItem)wl_dfpPage.combobox_minVelocity.SelectedItem;
                // Same pattern as the ratio filter: the label text, then the selected item's
                // Content.
                writer.WriteLine("\t" + wl_dfpPage.textblock_minVelocity.Text + ": " + comboBoxItem.Content.ToString());
            }
            else
            {
                // When all read attempts fail, the section holds only this line and no parameter
                // values.
                writer.WriteLine("\tFailed to get DFP params.");
            }
        }

        /// <summary>
        /// Writes the title and the properties of one group of settings to the opened file.
        /// </summary>
        /// <param name="writer">Writer for a file</param>
        /// <param name="button">Button holding the name of the group</param>
        /// <param name="stackpanel">Panel that contains the names and values of settings</param>
        private static void WriteToTxt(StreamWriter writer, System.Windows.Controls.Button button, System.Windows.Controls.StackPanel stackpanel)
        {
            // Title first, then one line per visible row, so each group appears as a heading
            // followed by its tab-indented settings.
            WriteTitleToTxt(button, writer);
            WriteParamsToTxt(stackpanel, writer);
        }

        /// <summary>
        /// Writes the name of group of properties.
        /// </summary>
        /// <param name="button">Name of group to write</param>
        /// <param name="writer">Writer for a file</param>
        private static void WriteTitleToTxt(System.Windows.Controls.Button button, StreamWriter writer)
        {
            // Strips the arrow markers shown on group buttons, so a caption " ⮞  Name" is written
            // as "Name" between blank lines.
            writer.WriteLine("\n" + button.Content.ToString().Replace(" ⮞  ", "").Replace(" ⮜  ", "") + "\n");
        }

        /// <summary>
        /// Writes the properties
        /// </summary>
        /// <param name="panel">Given panel to write</param>
        /// <param name="writer">Writer for a file</param>
        private static void WriteParamsToTxt(StackPanel panel, StreamWriter writer)
        {
            // Each child must be a StackPanel row whose first child is the name TextBlock and
            // whose second is the value control; the casts throw on any other layout.
            for (int i = 0; i < panel.Children.Count; i++)
            {
                StackPanel child = (StackPanel)panel.Children[i];
                // Hidden or collapsed rows are left out of the file, so only settings currently
                // shown are written.
                if (child.Visibility == Visibility.Visible)
                {
                    TextBlock name = (TextBlock)child.Children[0];
                    string output = "\t" + name.Text + ": ";

                    string value = "";
                    FrameworkElement element = (FrameworkElement)child.Children[1];
                    // Types are compared exactly, so a control derived from one of these, or any
                    // other control such as a ScrollBar, falls through and its value is written as
                    // an empty string.
                    if (element.GetType() == typeof(TextBox))
                    {
                        value = ((TextBox)element).Text;
                    }
                    else if (element.GetType() == typeof(TextBlock))
                    {
                        value = ((TextBlock)element).Text;
                    }
                    else if (element.GetType() == typeof(ComboBox))
                    {
                        value = ((ComboBoxItem)((ComboBox)element).SelectedItem).Content.ToString();
                    }
                    else if (element.GetType() == typeof(StackPanel))
                    {
                        // A nested value panel is read two levels down: its second child is itself
                        // a panel whose second child is the TextBlock holding the value.
                        StackPanel wrappedStackPanel = (StackPanel)element;
                        value = ((TextBlock)((StackPanel)wrappedStackPanel.Children[1]).Children[1]).Text;
                    }

                    output += value;

                    // The shown name is turned back into its localization key, so the system-time
                    // row is recognised in any interface language.
                    if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(name.Text) == "t_sop_system_time_name")
                    {
                        output += " (" + App_LocalizationProvider.GetLocalizedString("t_local_time") + "), ";
                        // The value is parsed as local time in the current culture and added again
                        // in UTC; in a zone one hour ahead of UTC, 12:00 local is also written as
                        // 11:00 (UTC). A value that does not parse throws here.
                        DateTime localTime = DateTime.Parse(value);
                        DateTime utcTime = localTime.ToUniversalTime();
                        output += utcTime.ToString() + " (UTC)";
                    }

                    // A third child, such as the label SetUnitDisplayed appends, is added after
                    // the value when it is a TextBlock; for example "\tName: 5 [%]".
                    if (child.Children.Count >= 3)
                    {
                        FrameworkElement unitElement = (FrameworkElement)child.Children[2];
                        if (unitElement.GetType() == typeof(TextBlock))
                        {
                            TextBlock unitTextBlock = (TextBlock)unitElement;
                            output += " " + unitTextBlock.Text;
                        }
                    }

                    // Each row becomes one line; the unit goes after the UTC text for the
                    // system-time row.
                    writer.WriteLine(output);
                }
            }
        }

        /// <summary>
        /// Checks if a device could be updated and handles update buttons.
        /// </summary>
        /// <param name="deviceType">Device type enumerator</param>
        /// <param name="SerialInterface">Connection of a device</param>
        public static void UpdateDevice(DeviceTypeEnum deviceType, App_SerialInterface SerialInterface)
        {
            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            // The main window is blurred while the decision is made; the Modbus branch and the WL
            // branch that shows a message remove the blur again.
            mainWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
            // Firmware update is refused over RS485 Modbus: the user is told so and UpgraderStatus
            // is not touched.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS485ModbusConnection)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_cannot_update_fw_485"), App_MessageBoxWindow.MessageBoxButton.OK);
                }));
                mainWindow.Effect = null;
                mainWindow.Activate();
                return;
            }
            else if (deviceType == DeviceTypeEnum.WL)
            {
                // The cast assumes the selected device's tab page is a WL_TabsPage, which holds
                // for the WL type checked above.
                WL_TabsPage wl_tabsPage = (WL_TabsPage)mainWindow.TabsPages[mainWindow.SelectedDeviceIndex];
                // A WL device whose DFP button is visible must have its DFP exported first; until
                // its WLDFPExported entry is set, the update is held back.
                if (wl_tabsPage.button_dfp.Visibility == Visibility.Visible && !mainWindow.WLDFPExported[mainWindow.SelectedDeviceIndex])
                {
                    mainWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_export_dfp_before_update"), App_MessageBoxWindow.MessageBoxButton.OK);
                    mainWindow.Effect = null;
                    mainWindow.Activate();
                    // Records in the shared per-device array, indexed by the selected device, that
                    // an update was asked for while the DFP was not yet exported.
                    mainWindow.WLUpdateClicked[mainWindow.SelectedDeviceIndex] = true;
                    // The DFP caption is turned red and bold to point the user to the export.
                    wl_tabsPage.textblock_dfp.Foreground = Brushes.Red;
                    wl_tabsPage.textblock_dfp.FontWeight = FontWeights.Bold;
                    // The status set here is what this method leaves for the updater: Inactive
                    // when held back, Started in the other branches.
                    SerialInterface.UpgraderStatus = App_SerialInterface.UpgradeStatus.UpgraderInactive;
                }
                else
                {
                    SerialInterface.UpgraderStatus = App_SerialInterface.UpgradeStatus.UpgraderStarted;
                }
            }
            else
            {
                // Every type other than WL, on a non-Modbus connection, gets Started without
                // further checks.
                SerialInterface.UpgraderStatus = App_SerialInterface.UpgradeStatus.UpgraderStarted;
            }
        }

        /// <summary>
        /// Readies a device for factory reset
        /// </summary>
        /// <param name="deviceType">Device type enumerator</param>
        /// <param name="SerialInterface">Connection of a device</param>
        public static void ResetDevice(DeviceTypeEnum deviceType, App_SerialInterface SerialInterface)
        {
            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            // Over RS232 the reset is a text command whose wording depends on the device type;
            // types other than LX, W, WL and Camera send no command here.
            if (SerialInterface.Connection == App_SerialInterface.ConnectionType.RS232Connection)
            {
                // Empties the receive buffer so it holds nothing from before the reset command.
                SerialInterface.SerialPort.DiscardInBuffer();
                if (deviceType == DeviceTypeEnum.LX)
                {
                    SerialInterface.SerialPort.Write("#factory_reset\r\n");
                }
                else if (deviceType == DeviceTypeEnum.W || deviceType == DeviceTypeEnum.WL)
                {
                    SerialInterface.SerialPort.Write("#radar_reset_default\r\n");
                }
                else if (deviceType == DeviceTypeEnum.Camera)
                {
                    SerialInterface.SerialPort.Write("#reset\r\n");
                }

                mainWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
                // Blocks the calling thread for 3.5 s, giving the device time to reset before the
                // user is told it has finished.
                Thread.Sleep(3500);
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_factory_reset_finished"), App_MessageBoxWindow.MessageBoxButton.OK);
                mainWindow.Effect = null;
                mainWindow.Activate();

                App_NewConnectedDevice_ViewModel connectedDevice = mainWindow.ConnectedDevicesVM[mainWindow.SelectedDeviceIndex];
                // After a reset sent by either branch, the selected device's view model is marked
                // with deviceFWUpgraded and disconnected, so the user has to connect again.
                connectedDevice.deviceFWUpgraded = true;
                connectedDevice.Disconnect();
            }
            else if (deviceType == DeviceTypeEnum.LX)
            {
                // On a non-RS232 connection only LX can be reset; the register address is parsed
                // from the hex string and written to the device at its ModbusID.
                uint registerAddr = Convert.ToUInt32(Convert.ToInt32("0FAC", 16));
                SerialInterface.SendModbusWriteRequest(Convert.ToByte(SerialInterface.ModbusID), 43, registerAddr);
                
                mainWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
                // The Modbus path waits 5 s instead of 3.5 s before reporting the reset finished.
                Thread.Sleep(5000);
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_factory_reset_finished"), App_MessageBoxWindow.MessageBoxButton.OK);
                mainWindow.Effect = null;
                mainWindow.Activate();

                App_NewConnectedDevice_ViewModel currentDevice = mainWindow.ConnectedDevicesVM[mainWindow.SelectedDeviceIndex];
                currentDevice.deviceFWUpgraded = true;
                currentDevice.Disconnect();
            }
            else
            {
                // Any other type on a non-RS232 connection gets only a message; no reset is sent
                // and the device stays connected.
                mainWindow.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_factory_reset_rs232"), App_MessageBoxWindow.MessageBoxButton.OK);
                mainWindow.Effect = null;
                mainWindow.Activate();
            }


        }

        /// <summary>
        /// Configures label to display unit of a property.
        /// </summary>
        /// <param name="dP">Selected property to add its unit</param>
        /// <param name="stackpanel_inner">Panel in which a unit belongs</param>
        public static void SetUnitDisplayed(DeviceProperty dP, System.Windows.Controls.StackPanel stackpanel_inner)
        {
            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            // Builds a right-aligned label 40 units wide and appends it as the panel's last child,
            // after the name and value, where WriteParamsToTxt looks for a unit.
            TextBlock textblock = new TextBlock();
            textblock.Foreground = Brushes.White;
            textblock.Background = Brushes.Transparent;
            textblock.Width = 40;

            // Units that depend on device configuration come from the main window's per-device
            // arrays, indexed by DeviceCnt - 1; with three devices counted that is index 2, the
            // device counted last. Fixed units are literal text.
            if (dP.GetUnitDisplayed() == UnitDisplayed.LevelUnitDisplayed)
            {
                textblock.Text = "[" + mainWindow.LXunits[mainWindow.DeviceCnt - 1] + "]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.VelocityUnitDisplayed)
            {
                textblock.Text = "[" + mainWindow.Wunits[mainWindow.DeviceCnt - 1] + "]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.VariableUnitDisplayed)
            {
                //variable wotn pass any information about unit displayed because it depends on context
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.TotalizerUnitDisplayed)
            {
                textblock.Text = "[" + mainWindow.WLTotalizerUnits[mainWindow.DeviceCnt - 1] + "]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.CurrentUnitDisplayed)
            {
                textblock.Text = "[A]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.VoltageUnitDisplayed)
            {
                textblock.Text = "[V]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.TemperatureUnitDisplayed)
            {
                textblock.Text = "[°C]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.AreaUnitDisplayed)
            {
                textblock.Text = "[" + mainWindow.WLAreaUnits[mainWindow.DeviceCnt - 1] + "]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.FileSizeUnitDisplayed)
            {
                textblock.Text = "[kB]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.BatteryChargeUnitDisplayed)
            {
                textblock.Text = "[mAh]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.MinutesDisplayed)
            {
                textblock.Text = "[min]";
            }
            else if (dP.GetUnitDisplayed() == UnitDisplayed.PercentageDisplayed)
            {
                textblock.Text = "[%]";
            }
            

            
            // The label is added even when its text stays empty, for variable units or kinds not
            // listed above, so rows built this way keep the same children and width.
            textblock.Margin = new Thickness(0, 0, 10, 0);
            textblock.VerticalAlignment = VerticalAlignment.Center;
            textblock.TextAlignment = TextAlignment.Right;
            stackpanel_inner.Children.Add(textblock);
        } // setUnitDisplayed()

        /// <summary>
        /// Sets up the 4:20 unit based on a given velocity or level units.
        /// </summary>
        public static void Set420Units(StackPanel stackpanel_interfaces)
        {
            App_MainWindow mainWindow = (App_MainWindow)System.Windows.Application.Current.MainWindow;

            // Stops two short of the end because a matching row reads the two rows after it; with
            // 10 rows the last row checked is index 7, whose followers are 8 and 9.
            for (int i = 0; i < stackpanel_interfaces.Children.Count - 2; i++)
            {
                StackPanel child1 = (StackPanel)stackpanel_interfaces.Children[i];
                TextBlock textblock1 = (TextBlock)child1.Children[0];
                // Rows are found by their localized name, so the match holds in whichever language
                // is current; W and WL, first and second outputs, are all handled alike.
                if (textblock1.Text == App_LocalizationProvider.GetLocalizedString("t_w_420_output_name") || textblock1.Text == App_LocalizationProvider.GetLocalizedString("t_wl_420_output_name")
                    || textblock1.Text == App_LocalizationProvider.GetLocalizedString("t_w_second_420_output_name") || textblock1.Text == App_LocalizationProvider.GetLocalizedString("t_wl_second_420_output_name"))
                {
                    // The two rows after a 4-20 output selector carry their unit labels as their
                    // third children.
                    StackPanel child2 = (StackPanel)stackpanel_interfaces.Children[i + 1];
                    StackPanel child3 = (StackPanel)stackpanel_interfaces.Children[i + 2];
                    ComboBoxItem cbItem = (ComboBoxItem)((ComboBox)child1.Children[1]).SelectedItem;
                    // Choosing none hides both following rows; any other choice shows them and
                    // rewrites their units.
                    if (cbItem.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_ENUM_none"))
                    {
                        child2.Visibility = Visibility.Collapsed;
                        child3.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        child2.Visibility = Visibility.Visible;
                        child3.Visibility = Visibility.Visible;
                        TextBlock tb1 = (TextBlock)child2.Children[2];
                        TextBlock tb2 = (TextBlock)child3.Children[2];

                        int wlIndex;
                        // With no device selected (index -1) the device counted last is used, so
                        // DeviceCnt 2 gives index 1.
                        if (mainWindow.SelectedDeviceIndex != -1)
                        {
                            wlIndex = mainWindow.SelectedDeviceIndex;
                        }
                        else
                        {
                            wlIndex = mainWindow.DeviceCnt - 1;
                        }

                        // Velocity takes the W unit and level the LX unit; any other choice falls
                        // to the WL discharge unit. Both rows always get the same unit.
                        if (cbItem.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_ENUM_420velocity"))
                        {
                            tb1.Text = "[" + Superscript(mainWindow.Wunits[wlIndex]) + "]";
                            tb2.Text = "[" + Superscript(mainWindow.Wunits[wlIndex]) + "]";
                        }
                        else if (cbItem.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_ENUM_420level"))
                        {
                            tb1.Text = "[" + Superscript(mainWindow.LXunits[wlIndex]) + "]";
                            tb2.Text = "[" + Superscript(mainWindow.LXunits[wlIndex]) + "]";
                        }
                        else
                        {
                            tb1.Text = "[" + Superscript(mainWindow.WLDischargeUnits[wlIndex]) + "]";
                            tb2.Text = "[" + Superscript(mainWindow.WLDischargeUnits[wlIndex]) + "]";
                        }
                    }
                }
                
            }
            
        } // set420units()

        /// <summary>
        /// Converts SDI-12 enumeration to its ASCII address character
        /// </summary>
        /// <param name="realAddress">Given SDI-12 enumeration</param>
        /// <returns>ASCII address character, or 255 if the enumeration is out of range</returns>
        public static char sdi12_charAddress(char realAddress) // realAddress should be a char between 0 and 61 (0..9A..Za..z)
        {
            // Maps 0–9 to '0'–'9', 10–35 to 'A'–'Z' and 36–61 to 'a'–'z'. For example, 7 gives
            // '7', 12 gives 65 + 2 = 'C', 40 gives 97 + 4 = 'e', and 62 or more gives (char)255.
            switch (realAddress)
            {
                case char d when d < 10:
                    return (char)(48 + realAddress); // real suited for '0'-'9'
                case char d when d >= 10 && d < 36:
                    return (char)(65 + (realAddress - 10));  // real suited for 'A'-'Z'
                case char d when d >= 36 && d < 62:
                    return (char)(97 + (realAddress - 36));    // real suited for 'a'-'z'
                default:
                    return (char)255;
            }
        } // sdi12_charAddress()


        /// <summary>
        /// Compares device settings with currently read backup stored in the database.
        /// </summary>
        /// <param name="init">Read stored settings</param>
        /// <param name="props">Current settings</param>
        /// <param name="notEqual">List of names which are not equal</param>
        /// <returns></returns>
        public static bool CompareValues(Dictionary<string, string> init, Dictionary<string, string> props, out List<string> notEqual)
        {
            bool equal = true;
            notEqual = new List<string>();

            // Values are compared by position in enumeration order, not by key lookup, so both
            // dictionaries must list the same settings in the same order.
            List<string> initValues = GetKeysOrValues(init, false);
            List<string> propsValues = GetKeysOrValues(props, false);
            List<string> propsKeys = GetKeysOrValues(props, true);


            // The loop runs over init's count, so props needs at least as many entries as init, or
            // the index throws; extra props entries are never checked.
            for (int i = 0; i < initValues.Count; i++)
            {
                if (initValues[i] != propsValues[i])
                {
                    equal = false;
                    // The reported name is props' key at the differing position; every differing
                    // position is collected, not just the first.
                    notEqual.Add(propsKeys[i]);
                }
            }

            // True only when no position differed; an empty init always gives true with an empty
            // list.
            return equal;
        }

        /// <summary>
        /// Gets keys or values from dictionary
        /// </summary>
        /// <param name="dict">Given dictionary</param>
        /// <param name="getKeys">Shall function get keys or values</param>
        /// <returns></returns>
        public static List<string> GetKeysOrValues(Dictionary<string, string> dict, bool getKeys)
        {
            List<string> retList = new List<string>();
            // Any exception is swallowed and the items gathered so far are returned, so a null
            // dictionary yields an empty list instead of throwing.
            try
            {
                foreach (KeyValuePair<string, string> pair in dict)
                {
                    if (getKeys) retList.Add(pair.Key);
                    else retList.Add(pair.Value);
                }
            }
            catch
            {

            }

            return retList;
        }

        /// <summary>
        /// Gets name by identification of user control and current language selected
        /// </summary>
        /// <param name="identification">Given identification</param>
        /// <param name="properties">List of device properties</param>
        /// <param name="name">Output localized name</param>
        /// <returns>Bool value whether name was found to indentification</returns>
        public static bool GetElementName(string identification, List<DeviceProperty> properties, out string name)
        {
            bool nameFound = false;
            name = "";

            // Scanning goes on after a match, so with duplicate identifications the last matching
            // property supplies the name.
            foreach (DeviceProperty property in properties)
            {
                if (property.GetIdentification() == identification)
                {
                    // The property's English name is mapped to its localization key, and the key
                    // to the string of the current language.
                    string nameKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(property.GetName());
                    name = App_LocalizationProvider.GetLocalizedString(nameKey);
                    nameFound = true;
                }
            }

            return nameFound;
        } // getElementName()

        /// <summary>
        /// Gets type of setting user control
        /// </summary>
        /// <param name="element">Element to check it's type</param>
        /// <returns></returns>
        public static string GetElementType(FrameworkElement element)
        {
            string type = "";
            // Types are compared exactly; a derived control or any other type gives the empty
            // string.
            if (element.GetType() == typeof(TextBlock))
            {
                return "#textblock";
            }
            if (element.GetType() == typeof(TextBox))
            {
                return "#textbox";
            }
            if (element.GetType() == typeof(ComboBox))
            {
                return "#combobox";
            }
            if (element.GetType() == typeof(System.Windows.Controls.Primitives.ScrollBar))
            {
                return "#scrollbar";
            }
            return type;
        }

        /// <summary>
        /// Gets identification of a group of properties which are being shown after clicking on a button
        /// </summary>
        /// <param name="button">Button which was clicked</param>
        /// <param name="propSetElements">Dictionary of all groups of properties</param>
        /// <returns></returns>
        public static string GetButtonId(System.Windows.Controls.Button button, Dictionary<string, System.Windows.Controls.Button> propSetElements)
        {
            foreach (KeyValuePair<string, System.Windows.Controls.Button> pair in propSetElements)
            {
                // Buttons are matched by reference; the first key whose value is this button is
                // returned, or null when no entry holds it.
                if (pair.Value == button)
                {
                    return pair.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Sleeps for a given period of time or until a new modbus setting is not written.
        /// </summary>
        /// <param name="serialInterface"></param>
        public static void WaitForModbusWrite(App_SerialInterface serialInterface, int modbusId)
        {
            // Polls once a second for at most 15 checks, blocking the caller for up to about 15 s.
            // It returns as soon as neither queue has pending writes for this Modbus id, and at
            // once if none were pending.
            int cnt = 15;
            while ((serialInterface.HasNewModbusSettingWriteRequests(modbusId) || serialInterface.HasNewModbusWriteRequests(modbusId)) && cnt > 0)
            {
                Thread.Sleep(1000);
                cnt--;
            }
        } // waitForModbusWrite()

        /// <summary>
        /// Maps a setting identifier to the name of its help entry. Identifiers of different device
        /// variants with the same meaning share one entry, and isSnow switches the dead-zone and
        /// sensor-height identifiers to their snow entries. An unlisted identifier returns the
        /// empty string. Matching is exact, so the space after '#' in most identifiers, and its
        /// absence in the modbus ones, must be kept.
        /// </summary>
        public static string GetHelpName(string identifier, DeviceTypeEnum deviceType, bool isSnow)
        {
            string name = "";
            switch (identifier)
            {
                case "# thld_snr":
                    name = "snrThreshold";
                    break;
                case "# lvl_amplitude_threshold":
                    name = "snrThreshold";
                    break;
                // Minimum and maximum dead zone lead to the same entry; only isSnow changes it.
                case "# deadzone_min":
                    if(isSnow)
                    {
                        name = "deadZoneSnow";
                    }
                    else
                    {
                        name = "deadZone";
                    }
                    break;
                case "# deadzone_max":
                    if (isSnow)
                    {
                        name = "deadZoneSnow";
                    }
                    else
                    {
                        name = "deadZone";
                    }
                    break;
                case "# lvl_deadzone_min":
                    name = "deadZoneWL";
                    break;
                case "# lvl_deadzone_max":
                    name = "deadZoneWL";
                    break;
                case "# baud_rate":
                    name = "baudRate";
                    break;
                case "# rs485_baud_rate":
                    name = "baudRate";
                    break;
                case "#modbus_baudrate":
                    name = "baudRate";
                    break;
                case "# proto":
                    name = "protocol";
                    break;
                case "# 485_proto":
                    name = "protocol";
                    break;
                case "# filter_len":
                    name = "filterLength";
                    break;
                case "# lvl_filter_len":
                    name = "filterLength";
                    break;
                case "# IR_constant":
                    name = "iir";
                    break;
                case "# ir_constant":
                    name = "iir";
                    break;
                case "# can_id":
                    name = "deviceID";
                    break;
                case "# modbus_id":
                    name = "deviceID";
                    break;
                case "#modbus_address":
                    name = "deviceID";
                    break;
                case "# rs485_parity":
                    name = "parity";
                    break;
                case "#modbus_parity":
                    name = "parity";
                    break;
                case "# rs485_stopbits":
                    name = "stopBits";
                    break;
                case "#modbus_stopbits":
                    name = "stopBits";
                    break;
                case "# rs485_settings":
                    name = "parityAndStopbits";
                    break;
                case "# 485_modbus_type":
                    name = "parityAndStopbits";
                    break;
                case "# sdi12_id":
                    name = "deviceID";
                    break;
                case "# direction":
                    name = "directionFilter";
                    break;
                case "# sensitivity":
                    name = "pgaSensitivity";
                    break;
                case "# dead_time":
                    name = "warmUp";
                    break;
                // Both ends of both 4-20 ranges share one help entry.
                case "# an420_min":
                    name = "mA420";
                    break;
                case "# lvl_420_min":
                    name = "mA420";
                    break;
                case "# an420_max":
                    name = "mA420";
                    break;
                case "# lvl_420_max":
                    name = "mA420";
                    break;
                // Only the plain sensor-height identifier has a snow variant; the level one always
                // maps to its own entry.
                case "# sensor_height":
                    if(isSnow)
                    {
                        name = "sensorHeightSnow";
                    }
                    else
                    {
                        name = "sensorHeight";
                    }    
                    break;
                case "# lvl_sensor_height":
                    name = "sensorHeightWL";
                    break;
                case "# staff_gauge":
                    name = "staffGauge";
                    break;
                default:
                    break;
            }
            return name;
        }
    }
}
