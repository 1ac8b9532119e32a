using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SDI12SettingsPage.xaml
    /// </summary>
    public partial class SDI12SettingsPage : Page
    {
        // Reference to main window
        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        App_SerialInterface SerialInterface;

        /// <summary>
        /// Add new value window
        /// </summary>
        SDI12AddNewValueWindow AddNewValueWindow;
        public bool AddValueWindowOpen = false;

        /// <summary>
        /// Firmware version
        /// </summary>
        public string FW = "firmware";
        /// <summary>
        /// Baud rate
        /// </summary>
        public string bdRate = "baud rate";
        /// <summary>
        /// Number of devices
        /// </summary>
        public int NumDevices;

        /// <summary>
        /// Struct for holding SDI-12 device configuration parameters
        /// </summary>
        SDI12Device SelectedDevice = new SDI12Device();
        /// <summary>
        /// List of gui panels from measurement panel
        /// </summary>
        List<StackPanel> MeasurementStackpanels = new List<StackPanel>();
        List<DeviceProperty> Properties;
        /// <summary>
        /// Starts at 1, so a first selection of index 0 counts as a change and builds the
        /// measurement table.
        /// </summary>
        int PreviousSelectedIndex = 1;
        /// <summary>
        /// Update measurement table status:
        /// Add - newly added value
        /// Remove - value has been removed
        /// Init - table initialization when table first loads up
        /// Allows checking if value has been added or removed from table
        /// </summary>
        public enum UpdateMeasurementTableStatus
        {
            Add,
            Remove,
            Init
        }

        public SDI12SettingsPage(List<DeviceProperty> properties, App_SerialInterface serialInterface)
        {
            InitializeComponent();

            SerialInterface = serialInterface;

            Properties = properties;

            // Get the number of SDI-12 devices
            NumDevices = SDI12Communication.GetNumDevices(Properties, SerialInterface);
            if (NumDevices == 0)
            {
                // Display no devices found message
                textblock_noDevices.Visibility = Visibility.Visible;
                // And hide Select device panel, Remove from current device and Clear all device buttons
                stackpanel_selectDevice.Visibility = Visibility.Collapsed;
                button_removeDevice.Visibility = Visibility.Collapsed;
                button_clearDevices.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Show the setting devices items and hide the no appropriate devices panel
                textblock_noDevices.Visibility = Visibility.Collapsed;
                stackpanel_selectDevice.Visibility = Visibility.Visible;
                button_removeDevice.Visibility = Visibility.Visible;
                button_clearDevices.Visibility = Visibility.Visible;

                // Get the SDI-12 devices
                SDI12Communication.GetDevices(this, SerialInterface);
            }

            // Instantiate add new value window
            AddNewValueWindow = new SDI12AddNewValueWindow(this, SerialInterface);

            // Find the firmware version and baud rate in the received device properties
            foreach (DeviceProperty prop in properties)
            {
                
                // Matched by exact display name. If a property is missing, the placeholder text is
                // kept.
                if (prop.GetName() == "Firmware version")
                {
                    FW = prop.GetValueString();
                }
                else if (prop.GetName() == "Baud rate")
                {
                    bdRate = prop.GetValueString();
                }
            }
            // Lists required for comboboxes to work with Modbus polling
            mw.DirectionFilters.Add("");
            mw.FlowDirection.Add("");
            mw.LXunits.Add("");
            mw.Wunits.Add("");
            mw.WLDischargeUnits.Add("");
            mw.WLTotalizerUnits.Add("");
            mw.WLAreaUnits.Add("");
            mw.ChecksumCnt.Add(0);
            mw.CheckChecksum.Add(true);
            mw.MaxVelocities.Add(2500);
            mw.Timeout.Add(false);
            mw.WLUpdateClicked.Add(false);
            mw.WLDFPExported.Add(false);


            // List of measurement panels
            MeasurementStackpanels.Add(stackpanel_sdi12Position);
            MeasurementStackpanels.Add(stackpanel_registerType);
            MeasurementStackpanels.Add(stackpanel_registerAddress);
            MeasurementStackpanels.Add(stackpanel_multiplier);
            MeasurementStackpanels.Add(stackpanel_signed);
            MeasurementStackpanels.Add(stackpanel_numberFormat);
            MeasurementStackpanels.Add(stackpanel_floatFormat);
            MeasurementStackpanels.Add(stackpanel_offset);

            FillCombobox(false);

        }

        public bool FillCombobox(bool settingsClicked)
        {
            // Unsubscribe from combobox selection changed event
            combobox_devices.SelectionChanged -= combobox_devices_SelectionChanged;

            // Empty combobox items
            EmptyCombobox();

            EmptyProperties();
            EmptyMeasurement();

            // Add new items to combobox
            for (int i = 0; i < mw.SDI12Devices.Count; i++)
            {

                ComboBoxItem comboboxitem = new ComboBoxItem();

                comboboxitem.Content = mw.SDI12Devices[i].Name;
                combobox_devices.Items.Add(comboboxitem);
                

            }
            // Reattached only when devices exist. With zero devices the index stays -1, and a
            // handler would index SDI12Devices out of range.
            if (mw.SDI12Devices.Count > 0)
            {
                // Subscribe to combobox selection changed event
                combobox_devices.SelectionChanged += combobox_devices_SelectionChanged;
            }

            // With no items, setting index 0 leaves the selection at -1.
            combobox_devices.SelectedIndex = 0;
            // With exactly one device the explicit call is needed because selecting index 0 while
            // detached raised no event. After the settings are clicked, the table is rebuilt even
            // when the index did not change.
            if (mw.SDI12Devices.Count == 1 || (mw.SDI12Devices.Count > 0 && settingsClicked))
            {
                SelectionChagned(settingsClicked);
            }

            // Empty the selecte property
            textblock_SelectedPropertyName.Text = "";
            textblock_SelectedPropertyDescription.Text = "";

            return true;
        }
        private void EmptyProperties()
        {
            textbox_deviceName.Text = "";
            textbox_sdi12Address.Text = "";
            textbox_modbusAddress.Text = "";
            textbox_modbusBaudRate.Text = "";
            textbox_priority.Text = "";
            textbox_readoutTime.Text = "";

            button_set.Visibility = Visibility.Hidden;
        }
        private void EmptyMeasurement()
        {
            for(int i=0; i < MeasurementStackpanels.Count;i++)
            {
                // Empty measurement rows
                EmptyRows(MeasurementStackpanels[i]);
            }
            // Also empty buttons
            EmptyRows(stackpanel_buttons);
        }

        /// <summary>
        /// Empty the combobox for Modbus devices
        /// </summary>
        /// <returns></returns>
        private bool EmptyCombobox()
        {
            // Clear the list of items in the combobox
            int numRemoveItems = combobox_devices.Items.Count;

            while(numRemoveItems > 0)
            {
                combobox_devices.Items.RemoveAt(0);
                numRemoveItems = combobox_devices.Items.Count;
            }
            return true;
        }
        /// <summary>
        /// SDI-12 device selection changed event
        /// </summary>
        private void combobox_devices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChagned(false);
        }
        private void SelectionChagned(bool settingsClicked)
        {
            // Get the combobox index of the selected item
            int index = combobox_devices.SelectedIndex;

            // Select an SDI-12 device
            SelectedDevice = mw.SDI12Devices[index];

            // Fill in the device property textboxes
            textbox_deviceName.Text = SelectedDevice.Name;
            // Filling the boxes raises TextChanged, which shows Set. The Hidden assignment below
            // must stay after these lines, or Set would remain visible.
            textbox_sdi12Address.Text = SDI12Communication.NumberToAddress(SelectedDevice.SDI12Id);
            textbox_modbusAddress.Text = SelectedDevice.ModbusId.ToString();
            textbox_modbusBaudRate.Text = SelectedDevice.ModbusBaudRate.ToString();
            textbox_priority.Text = SelectedDevice.Priority.ToString();
            textbox_readoutTime.Text = SelectedDevice.ReadoutTime.ToString();


            // Set textbox fonts to bold to notify if iformation by avoiding to push the set button
            textbox_deviceName.FontWeight = FontWeights.Bold;
            textbox_sdi12Address.FontWeight = FontWeights.Bold;
            textbox_modbusAddress.FontWeight = FontWeights.Bold;
            textbox_modbusBaudRate.FontWeight = FontWeights.Bold;
            textbox_priority.FontWeight = FontWeights.Bold;
            textbox_readoutTime.FontWeight = FontWeights.Bold;
            button_set.Visibility= Visibility.Hidden;

            // If changing to another device or adding a new device...
            if (PreviousSelectedIndex != index || mw.SDI12Devices.Count == 1 || (mw.SDI12Devices.Count > 0 && settingsClicked))
            {
                // ...create measurement table
              
                    UpdateMeasurementTable(UpdateMeasurementTableStatus.Init);
              
                PreviousSelectedIndex = index;
            }
        }

        private void FillMeasurementTable(int modbusId, int previousChildCount, UpdateMeasurementTableStatus status)
        {

            // Get the table for a given Modbus Id
            string s = "";
            bool contain1 = false, contain2 = false;
            int attempts = 0;
            // Polls until the reply both contains the current device name and contains "SDI-12
            // order". Polling stops after a limited number of attempts, so a device that never
            // answers with both leaves the table incomplete.
            while (!(contain1 && contain2) && attempts < 10)
            {
                attempts++;
                s = SDI12Communication.GetDevice(modbusId, SerialInterface);
                // An empty name textbox always matches, because every string contains the empty
                // string.
                if (s.Contains(textbox_deviceName.Text))
                    contain1 = true;
                else contain1 = false;
                if(s.Contains("SDI-12 order"))
                    contain2 = true;
                else
                    contain2 = false;

            }


            // Split rows
            string[] data = s.Split(new string[] { "# " }, StringSplitOptions.None);
          
            


            // Fill rows
            int valueCounter = 0;
            // Check if the table has all the values from the firmware filled
            for (int i = 0; i < data.Length; i++)
            {
                // Rows are taken only in order, val0, val1, val2 and so on. A row whose number is
                // out of sequence is skipped. A later "val1" after "val0" still matches, so a gap
                // ends the filling early.
                if (data[i].Contains("val") && data[i].Contains("val" + valueCounter.ToString()))
                {
                    FillRow(data[i]);
                    valueCounter++;
                }
            }

            // If the previous and current number of column match, i.e. table update was not successful
            // and the update was neither new value added or existing value removed (i.e. window initialization)...
            if (previousChildCount == valueCounter && status!= UpdateMeasurementTableStatus.Init)
            {
                Dispatcher.Invoke(() =>
                {
                    // ... inform the operator that the value was not added or removed

                    // First close the add new value window
                    if (AddValueWindowOpen)
                    {
                        AddNewValueWindow.Close();
                    }
                    AddValueWindowOpen = false;

                    // Show message box
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();

                    // Determine the message box message based on update status (Add or Remove)
                    if (status == UpdateMeasurementTableStatus.Remove)
                        App_MessageBoxWindow.Show("", "Failed to remove value!\r\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);
                    else
                        App_MessageBoxWindow.Show("", "Failed to add value!\r\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);

                    mw.Effect = null;
                    mw.Activate();
                    return;
                });
            }
        }
        /// <summary>
        /// Fill new row of measurement table
        /// </summary>
        /// <param name="data"></param>
        private void FillRow(string data)
        {
            // The comma-separated fields map by position onto MeasurementStackpanels. Field i goes
            // to column i, so the firmware field order must match the panel order built in the
            // constructor. A row with more than eight fields throws on the extra index.
            string[] values = data.Split(new string[] { "," }, StringSplitOptions.None);
            for (int i = 0; i < values.Length; i++)
            {
                if (MeasurementStackpanels.Count > 0)
                {
                    // First add border
                    Border newBorder = new Border();
                    newBorder.Style = Resources["valueBorder"] as Style;

                    // Then add textblock
                    TextBlock newTextBlock = new TextBlock();
                    newTextBlock.Style = Resources["valueTextblock"] as Style;
                    // The column index selects the formatting in FormatData, so FormatData's
                    // indices follow the same panel order.
                    newTextBlock.Text = FormatData(values[i], i);
                    newTextBlock.MouseDown += textblock_measurement_MouseDown;
                    newBorder.Child = newTextBlock;

                    // At last add border (+ textblock inside) to the measurement panel
                    MeasurementStackpanels[i].Children.Add(newBorder);

                }

            }
            // Add a button at last
            if (MeasurementStackpanels.Count > 0)
            {
                Button button = new Button();
                button.Style = Resources["valueButton"] as Style;
                button.Content = "Remove";
                button.Click += button_value_Clicked;
                stackpanel_buttons.Children.Add(button);
            }
        }

        private string FormatData(string data, int i)
        {
            string val = "";
            // Remove 'val' from 'val0', and
            // "+1" for index, as value indices are from 0 to (numValues-1)
            if (i == 0)
                val = (Convert.ToInt32(data.Replace("val", "")) + 1).ToString();
            else if (i == 1)
                val = char.ToUpper(data[0]) + data.Substring(1);
            else if (i == 4)
            {
                // Only "0" is shown as Unsigned. Every other value is shown as Signed, and
                // GetSignedValue turns that text back into "1".
                if (data == "0")
                    val = "Unsigned";
                else val = "Signed";
            }
            else if (i == 5)
                val = GetNumFormat(data);
            else if (i == 6)
                val = GetFloatFormat(data);
            else
                val = data;

            return val;

        }

        /// <summary>
        /// Passes through only the number format codes "0" to "9". Anything else becomes an empty
        /// string.
        /// </summary>
        private string GetNumFormat(string data)
        {
            string val = "";
            switch (data)
            {
                case "0":
                    val = data;
                    break;
                case "1":
                    val = data;
                    break;
                case "2":
                    val = data;
                    break;
                case "3":
                    val = data;
                    break;
                case "4":
                    val = data;
                    break;
                case "5":
                    val = data;
                    break;
                case "6":
                    val = data;
                    break;
                case "7":
                    val = data;
                    break;
                case "8":
                    val = data;
                    break;
                case "9":
                    val = data;
                    break;


            }
            return val;
        }

        /// <summary>
        /// Passes through only the float format codes "0" to "4". Anything else becomes an empty
        /// string.
        /// </summary>
        private string GetFloatFormat(string data)
        {
            string val = "";
            switch (data)
            {
                case "0":
                    val = data;
                    break;
                            case "1":
                    val = data;
                    break;
                case "2":
                    val = data;
                    break;
                case "3":
                    val = data;
                    break;
                case "4":
                    val = data;
                    break;
            }
            return val;
        }
        /// <summary>
        /// Text changed event for limited textboxes for SDI-12
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Normal weight marks a field edited since the last load or Set.
            tb.FontWeight = FontWeights.Normal;

            // Show the set button
            button_set.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Mouse down event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mouseDown(Object sender, MouseEventArgs e)
        {
            string tag = "";
            string description = "";
            if (sender == textblock_deviceName || sender == textbox_deviceName)
            {
                tag = "Device name";
                description = GetHelpDescription("deviceName");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sender == textblock_sdi12Address || sender == textbox_sdi12Address)
            {
                tag = "SDI-12 address";
                description = GetHelpDescription("sdi12Address");

                // Show the help canvas
                contentControl_help.Content = Resources[GetHelpCanvas("SDI-12 address")];
            }
            else if (sender == textblock_modbusAddress || sender == textbox_modbusAddress)
            {
                tag = "Modbus address";
                description = GetHelpDescription("modbusAddress");

                // Show the help canvas
                contentControl_help.Content = Resources[GetHelpCanvas("Modbus address")];
            }
            else if (sender == textblock_modbusBaudRate || sender == textbox_modbusBaudRate)
            {
                tag = "Modbus baud rate";
                description = GetHelpDescription("modbusBaudRate");

                // Show the help canvas
                contentControl_help.Content = Resources[GetHelpCanvas("Modbus baud rate")];
            }
            else if (sender == textblock_priority || sender == textbox_priority)
            {
                tag = "Priority";
                description = GetHelpDescription("priority");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sender==textblock_readoutTime || sender==textbox_readoutTime)
            {
                tag = "Readout time";
                description = GetHelpDescription("readoutTime");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            textblock_SelectedPropertyName.Text = tag;
            textblock_SelectedPropertyDescription.Text = description;
        }
        /// <summary>
        /// Mouse down event for measurement textblocks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textblock_measurement_MouseDown(Object sender, MouseEventArgs e)
        {
            string tag = "";
            string description = "";
            TextBlock tb = (TextBlock)sender;
            Border bo = (Border)tb.Parent;
            StackPanel sp = (StackPanel)bo.Parent;

            if (sp == stackpanel_sdi12Position)
            {
                tag = "SDI-12 postition";
                description = GetHelpDescription("sdi12Position");
                // Show the help canvas
                contentControl_help.Content = Resources["sdi12Position"];
            }
            else if (sp == stackpanel_registerType)
            {
                tag = "Register type";
                description = GetHelpDescription("registerType");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sp == stackpanel_registerAddress)
            {
                tag = "Modbus register address";
                description  = GetHelpDescription("modbusRegister");
                // Show the help canvas
                contentControl_help.Content = Resources["modbusRegAdd"];
            }
            else if (sp == stackpanel_multiplier)
            {
                tag = "Multiplier";
                description = GetHelpDescription("multiplier");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sp == stackpanel_signed)
            {
                tag = "Type";
                description = GetHelpDescription("type");
                contentControl_help.Content = Resources["signedOrUnsigned"];
            }
            else if(sp == stackpanel_numberFormat)
            {
                tag = "Number format";
                description = "Specifies the number fromat of the data available over Modbus. The default Modbus register type is 0 (16-bit integer), but other non-standard register types are supported. Number formats are enumerated in the following way:\n\n     0 - 16-bit integer input register\n\n     1 - 16-bit hex value input register\n\n     2 - 32-bit integer input register\n\n     3 - 32-bit integer mod 10000 input register\n\n     4 - 32-bit float input register\n\n     5 - 16-bit integer holding register\n\n     6 - 16-bit hex value holding register\n\n     7 - 32-bit integer holding register\n\n     8 - 32-bit integer mod 10000 holding register\n\n     9 - 32-bit float holding register";
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sp == stackpanel_floatFormat)
            {
                tag = "Float format";
                description = "Floating point number formats are enumerated in the following way:\n\n     0 - Non float (default for all non-float registers)\n\n     1 - Big endian IEEE (ABCD)\n\n     2 - Big endian, byte swapped IEEE (BADC)\n\n     3 - Little endian IEEE (DCBA)\n\n     4 - Little endian, byte swapped IEEE (CDAB)";
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            else if (sp == stackpanel_offset)
            {
                tag = "Offset";
                description = GetHelpDescription("offset");
                // Hide the help canvas
                contentControl_help.Content = null;
            }
            textblock_SelectedPropertyName.Text = tag;
            textblock_SelectedPropertyDescription.Text = description;
        }


        /// <summary>
        /// Get the help description form the static resources
        /// </summary>
        /// <returns></returns>
        public string GetHelpDescription(string name)
        {
            // Help text is looked up as the resource key name + "_help". A missing resource throws
            // a NullReferenceException.
            string resName = name + "_help";
            return (Resources[resName] as TextBlock).Text;
        }

        private string GetHelpCanvas(string name)
        {
            string val = "";

            switch(name)
            {
                case "SDI-12 address":
                    // SDI-12 and Modbus addresses share the "deviceID" help canvas. Names not
                    // listed return "", which is not found among the resources, so no canvas is
                    // shown.
                    val = "deviceID";
                    break;
                case "Modbus address":
                    val = "deviceID";
                    break;
                case "Modbus baud rate":
                    val = "baudRate";
                    break;
            }
            return val;
        }

        /// <summary>
        /// Update the device parametars by clicking on the set button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_set_Clicked(object sender, RoutedEventArgs e)
        {
            // Check if all fields are filled
            // Check if device name format is correct (only check the first character as it needs to be a capital character)
            // Check if modBus address is correct integer (from 0 to 255)
            // Check if SDI-12 Id is correct character (one of 0-9, A-Z and a-z)
            // Check if baud rate is a correct integer, and that value is set in the BaudRateCombobox.
            // Check if readout period is an integer and is greater than 0.
            // Check the priority
            if (CheckIfEmpty() == false && CheckDeviceName() && CheckModbusId() && CheckSDI12Id() && CheckBaudRate() && CheckReadoutTime() && CheckPriority())
            {
                SDI12Communication.PausePolling(SerialInterface);


                Button button = (Button)sender;

                // The device is updated by removing it from the firmware by name and adding it
                // again with the new parameters. The measurement values are then re-sent from the
                // table still on screen, so the table must not be cleared before AddValues.
                SDI12Communication.RemoveDevice(SelectedDevice.Name, SerialInterface);

                // Wait 1 second to remove the device
                Thread.Sleep(1000);

                // Modify the selected device with new parameters, push them to new firmware and then re-download the library table
                SelectedDevice.Name = textbox_deviceName.Text;
                SelectedDevice.SDI12Id = SDI12Communication.AddressToNumber(textbox_sdi12Address.Text);
                SelectedDevice.ModbusId = Convert.ToInt32(textbox_modbusAddress.Text);
                SelectedDevice.ModbusBaudRate = Convert.ToInt32(textbox_modbusBaudRate.Text);
                SelectedDevice.Priority = Convert.ToInt32(textbox_priority.Text);
                SelectedDevice.ReadoutTime = Convert.ToInt32(textbox_readoutTime.Text);

                // Store the selected device name to set the selected index
                string name = SelectedDevice.Name;

                // Checking if the device is deleted by the end of process
                int numDev = SDI12Communication.GetNewDeviceNum(SerialInterface);
                int attempts = 0;
                // Waits until the firmware reports one device fewer than the combobox holds,
                // confirming the removal. Polling gives up after a limited number of attempts if
                // the count never drops.
                while (numDev != (combobox_devices.Items.Count - 1) && attempts < 20)
                {
                    attempts++;
                    numDev = SDI12Communication.GetNewDeviceNum(SerialInterface);

                    // Wait 500 milliseconds
                    Thread.Sleep(500);
                }
                if (numDev != (combobox_devices.Items.Count - 1))
                {
                    SDI12Communication.GetDevices(this, SerialInterface);
                    FillCombobox(false);
                    SDI12Communication.ResumePolling(SerialInterface);
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Failed to update device!\r\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }

                // Add new device
                SDI12Communication.AddDevice(SelectedDevice.Name, SelectedDevice.ModbusId, SelectedDevice.SDI12Id, SelectedDevice.ModbusBaudRate, SelectedDevice.Priority, SelectedDevice.ReadoutTime, SerialInterface);

                // Add values

                AddValues();

                

                SDI12Communication.GetDevices(this, SerialInterface);

                // Reread data from new device to the combobox
                bool success = FillCombobox(false);



                // Set the combobox device index to the chosen name
                SDI12Communication.ResumePolling(SerialInterface);

                if (success)
                {
                    foreach (ComboBoxItem item in combobox_devices.Items)
                    {
                        if (item.Content.ToString() == name)
                        {
                            combobox_devices.SelectedItem = item;

                        }
                    }
                }

                // Set textbox fonts to bold for SDI-12 textboxes
                textbox_deviceName.FontWeight = FontWeights.Bold;
                textbox_sdi12Address.FontWeight = FontWeights.Bold;
                textbox_modbusAddress.FontWeight = FontWeights.Bold;
                textbox_modbusBaudRate.FontWeight = FontWeights.Bold;
                textbox_priority.FontWeight = FontWeights.Bold;
                textbox_readoutTime.FontWeight = FontWeights.Bold;
                button.Visibility= Visibility.Hidden;
            }
        }
       
        private bool CheckDeviceName()
        {
            bool properDeviceName = false;
            bool properLength = false;
            char[] name = textbox_deviceName.Text.ToCharArray();
            // Check if the device name is a capital character
            if(Char.IsUpper(name[0]))
            {
                properDeviceName = true;
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Device name must start with a capital character!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
            }
            // Check if the length of name is less or equal to 17 character. This is because we leave 3 spots for message number.
            if (name.Length <= 17)
            {
                properLength = true;
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Device name must have less than 18 characters!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
            }

            return properDeviceName && properLength;
        }

        private bool CheckIfEmpty()
        {
            bool empty = false;
            // Check if all fields are filled
            if (textbox_deviceName.Text == "" || textbox_sdi12Address.Text == "" || textbox_modbusAddress.Text == "" || textbox_modbusBaudRate.Text == "" || textbox_readoutTime.Text == "" || textbox_priority.Text == "" )
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Please fill all fields before clicking the 'Set' button!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
                empty = true;
            }
            return empty;

        }

        /// <summary>
        /// Check Modbus Id
        /// </summary>
        private bool CheckModbusId()
        {
            int val;
            bool properInt = Int32.TryParse(textbox_modbusAddress.Text, out val);
            if (!properInt)
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Modbus Id value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
                return properInt;
            }
            else
            {
                // 0 is rejected even though the comment in button_set_Clicked mentions 0 to 255.
                if (val < 1 || val > 255)
                {
                    Dispatcher.Invoke(() =>
                    {
                        Effect = new System.Windows.Media.Effects.BlurEffect();
                        App_MessageBoxWindow.Show("", "Valid Modbus Id values are 1-255!", App_MessageBoxWindow.MessageBoxButton.OK);
                        Effect = null;
                        return;
                    });
                    return false;
                }
                else return properInt;
            }
        }

        /// <summary>
        /// Check if the text from SDI-12 Id box is a valid SDI-12 Id value.
        /// </summary>
        /// <returns>
        ///  TRUE when SDI-12 Id value is valid
        ///  FALSE otherwise
        /// </returns>
        private bool CheckSDI12Id()
        {
            bool properNum = true;
            string num = textbox_sdi12Address.Text;
            // The letters A-Z and a-z from their character codes (Enumerable.Range takes a start
            // and a count).
            string[] capital = Enumerable.Range(65, 26).Select(x => ((char)x).ToString()).ToArray();
            string[] small = Enumerable.Range(97, 26).Select(x => ((char)x).ToString()).ToArray();
            string[] integer = Enumerable.Range(0, 10).Select(x => x.ToString()).ToArray();
            if (!capital.Contains(num) && !small.Contains(num) && !integer.Contains(num))
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Valid SDI-12 Id values are 0-9, A-Z and a-z!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
                properNum = false;
            }

            return properNum;
        }

        /// <summary>
        /// Check if Modbus baud rate is integer
        /// </summary>
        private bool CheckBaudRate()
        {
            int val;
            bool properInt = Int32.TryParse(textbox_modbusBaudRate.Text, out val);
            if (!properInt)
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Modbus baud rate value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
            }
            return properInt;
        }
        /// <summary>
        /// Check if priority is 0 or 1
        /// </summary>
        private bool CheckPriority()
        {
            // 0 for low priority, 1 for high priority
            bool rightPriority = false;
            if (textbox_priority.Text == "1" || textbox_priority.Text == "0")
            {
                rightPriority = true;
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Priority can be either 0 or 1!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
            }
            return rightPriority;
            
        }
        /// <summary>
        /// Check if readout time is integer
        /// </summary>
        private bool CheckReadoutTime()
        {
            int val;
            bool properInt = Int32.TryParse(textbox_readoutTime.Text, out val);
            if (!properInt)
            {
                Dispatcher.Invoke(() =>
                {
                    Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Readout time value must be an integer!", App_MessageBoxWindow.MessageBoxButton.OK);
                    Effect = null;
                    return;
                });
            }
            return properInt;
        }


        /// <summary>
        /// Add values
        /// #new_value=<ModbusID>,<Data type>,<Register Address>,<Multiplier>,<offset>,<0 - UnSigned / 1 - Signed>,<NumFormat>, <float format>
        /// </summary>
        private void AddValues()
        {
            // Line that is going to be sent to the device
            string line = "";

            // Modbus id is the same for all the values
            string modbusId = textbox_modbusAddress.Text;

            string dataType = "", regAddress = "", multiplier = "", offset = "", signed = "", numFormat = "", floatFormat = "";

            // Store the number of columns in the measurement panel
            int NumColumns = stackpanel_sdi12Position.Children.Count;

            // Starts at 1 to skip the header row. Each remaining row becomes one "#new_value" line
            // for the same Modbus address.
            for (int i = 1; i < NumColumns; i++)
            {
                 dataType = GetRegisterType(i);
                 regAddress = GetTextblockValue(stackpanel_registerAddress, i);
                 multiplier = GetTextblockValue(stackpanel_multiplier, i);
                 offset = GetOffset(i);
                 signed = GetSignedValue(i);
                 numFormat = GetNumberFormat(i);
                 floatFormat = GetFloatFormat(i);

                // Create value send line
                line = "#new_value=" + modbusId + "," + dataType + ","
                   + regAddress + "," + multiplier + "," + offset + ","
                   + signed + "," + numFormat +  "," +floatFormat + "\r\n";
                SerialInterface.SDI12SendData(line);
            }
          
        }

        private string GetTextblockValue(StackPanel panel, int childIndex)
        {
            return ((panel.Children[childIndex] as Border).Child as TextBlock).Text;
        }

        private string GetRegisterType(int childIndex)
        {
            string val = "";
            // "Holding" is sent as register type 3. Every other text, including input registers,
            // is sent as 4.
            if (GetTextblockValue(stackpanel_registerType, childIndex) == "Holding")
                val = "3";
            else
                val = "4";
            return val;
        }

        private string GetSignedValue(int childIndex)
        {
            string val = "";
            if (GetTextblockValue(stackpanel_signed, childIndex) == "Signed")
                val = "1";
            else
                val = "0";

            return val;
        }

        private string GetOffset(int childIndex)
        {
            string val = GetTextblockValue(stackpanel_offset, childIndex);

            double value = 0;
            // If the text is not a float, value is expected to stay 0, which sends an offset of 0.
            App_RegexFloatMatch.IsFloat(val, out value);

            // DefaultThreadCurrentCulture is null unless it has been set, and ToString(null) then
            // uses the current culture. The decimal separator therefore depends on the machine
            // culture.
            val = value.ToString(System.Globalization.CultureInfo.DefaultThreadCurrentCulture);

            return val;
        }

        private string GetNumberFormat(int childIndex)
        {
            string val = "";
            switch (GetTextblockValue(stackpanel_numberFormat, childIndex))
            {
                case "0":  // Input 16-bit integer
                    val = "0";
                    break;
                case "1": // Input 16-bit hex
                    val = "1";
                    break;
                case "2": // Input 32-bit integer
                    val = "2";
                    break;
                case "3": // Input 32-bit integer mod 10000
                    val = "3";
                    break;
                case "4": // Input 32-bit float
                    val = "4";
                    break;




                case "5": // Holding 16-bit integer
                    val = "5";
                    break;
                case "6": // Holding 16-bit hex
                    val = "6";
                    break;
                case "7": // Holding 32-bit integer
                    val = "7";
                    break;
                case "8": // Holding 32-bit integer mod 10000
                    val = "8";
                    break;
                case "9": // Holding 32-bit float
                    val = "9";
                    break;

            }
            return val;
        }

        private string GetFloatFormat(int childIndex)
        {
            string val = "";
            switch (GetTextblockValue(stackpanel_floatFormat, childIndex))
            {
                case "0":  // Non-float
                    val = "0";
                    break;
                case "1":  // Big endian IEEE (ABCD)
                    val = "1";
                    break;
                case "2":  // Big endian, byte swapped IEEE (BADC)
                    val = "2";
                    break;
                case "3":  // Little endian IEEE (DCBA)
                    val = "3";
                    break;
                case "4":  // Little endian, byte swapped IEEE (CDAB)
                    val = "4";
                    break;
            }
            return val;
        }
            /// <summary>
            /// Remove the value from firmware
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void button_value_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;

            // Get the row of the button
            int rowIndex = (button.Parent as StackPanel).Children.IndexOf(button);
            


            // Remove the value if the button labels is "Remove"
            string modbusId = textbox_modbusAddress.Text;

            if (button.Content.ToString() == "Remove")
            {
                string dataType = GetValueTextBlockText(stackpanel_registerType, rowIndex);
                string regAddress = GetValueTextBlockText(stackpanel_registerAddress, rowIndex);
                // A value is identified for removal by Modbus address, register type text and
                // register address.
                SDI12Communication.RemoveValue(modbusId, dataType, regAddress, SerialInterface);

                // Update measurement table
                UpdateMeasurementTable(UpdateMeasurementTableStatus.Remove);

            }


        }

        private string GetValueTextBlockText(StackPanel panel, int rowIndex)
        {
            return ((panel.Children[rowIndex] as Border).Child as TextBlock).Text;
        }

        public void UpdateMeasurementTable(UpdateMeasurementTableStatus status)
        {

            // Subtracts one because the first child of every measurement column is the header row.
            // This count is compared afterwards with the number of rows rebuilt, and equal counts
            // after an Add or Remove are reported as a failure.
            int previousChildCount = stackpanel_sdi12Position.Children.Count - 1;

            bool isEmpty = true;
            for(int i = 0;i < MeasurementStackpanels.Count;i++)
            {
                // Empty measurement rows
                isEmpty = isEmpty && EmptyRows(MeasurementStackpanels[i]);
            }
            // Also empty buttons
            isEmpty = isEmpty && EmptyRows(stackpanel_buttons);


            if (isEmpty)
            {
                // Update modbus id
                int modbusId = Convert.ToInt32(textbox_modbusAddress.Text);
                FillMeasurementTable(modbusId, previousChildCount, status);
            }
        }

        private bool EmptyRows(StackPanel panel)
        {
            // Count of children, substract the row with value names
            int childCount = panel.Children.Count;
            // Keeps child 0, which is the column header or the Add value button, and removes every
            // child above it.
            while(childCount>1)
            {
                panel.Children.RemoveAt(childCount - 1);
                childCount = panel.Children.Count;
            }
            return true;
        }

        /// <summary>
        /// Add value button clicked event
        /// </summary>
        private void button_addValue_Clicked(object sender, RoutedEventArgs e)
        {
            // Creates a new window only when none is open. The closed window cannot be shown
            // again.
            if(!AddValueWindowOpen)
            AddNewValueWindow = new SDI12AddNewValueWindow(this, SerialInterface);
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            AddNewValueWindow.Show();
            AddValueWindowOpen = true;
          
           

        }
        /// <summary>
        /// Add device button
        /// </summary>
        private void button_addDevice_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            // Show message window if the user wants to add value when it has 8 devices already
            if (NumDevices == 8)
            {
                Dispatcher.Invoke(() =>
                {
                    App_MessageBoxWindow.Show("", "Maximum number of devices has beed added!\n\nPlease remove at least one device before adding a new one.", App_MessageBoxWindow.MessageBoxButton.OK);
                    mw.Effect = null;
                    mw.Activate();
                    return;
                });
                return;
            }
            // If the number of devices is less than 8...
            SDI12AddNewDeviceWindow addNewDeviceWindow = new SDI12AddNewDeviceWindow(SerialInterface, this,Properties);

            addNewDeviceWindow.Show();


        }

        /// <summary>
        /// Button remove device clicked event 
        /// </summary>
        private void button_removeDevice_Clicked(object sender, RoutedEventArgs e)
        {
            // Selected index of the combo box
            int index = combobox_devices.SelectedIndex;

            // Selected item from the combo box
            string deviceName = mw.SDI12Devices[index].Name;

            // Ask the operator for confirmations
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();

            // The index comes from the combobox. The confirmation dialog throws if nothing is
            // selected.
            if (App_MessageBoxWindow.Show("", "Are you sure you want to remove " + deviceName + "?", App_MessageBoxWindow.MessageBoxButton.YesNo)
                == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // If yes remove device
                SDI12Communication.RemoveDevice(index, this, SerialInterface);
            }
            mw.Effect = null;
            mw.Activate();
        }
        /// <summary>
        /// Clear devices button clicked event
        /// </summary>
        private void button_clearDevices_Clicked(object sender, RoutedEventArgs e)
        {
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            // Ask the operator for confirmations
            if (App_MessageBoxWindow.Show("", "Are you sure you want to remove all the devices?", App_MessageBoxWindow.MessageBoxButton.YesNo)
                == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                // Wipe SDI devices from firmware
                SerialInterface.SDI12SendData("#wipe\r\n");

                // Sleep 1 s
                Thread.Sleep(1000);

                // After removing check if another device has been added. If yes, repeat the step.
                if (SDI12Communication.GetNewDeviceNum(SerialInterface) == 0)
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    // Show that all the devices have been removed
                    App_MessageBoxWindow.Show("", "All devices have been removed.", App_MessageBoxWindow.MessageBoxButton.OK);
                    SDI12Communication.ClearDevices();

                    // In case no devices display respective information and hide other controls
                    // Display no devices found message
                    textblock_noDevices.Visibility=Visibility.Visible;
                    // Clear textboxes
                    EmptyProperties();
                    // Empty measurement
                    EmptyMeasurement();

                    // And hide Select device panel, Remove from current device and Clear all device buttons
                    stackpanel_selectDevice.Visibility = Visibility.Collapsed;
                    button_removeDevice.Visibility = Visibility.Collapsed;
                    button_clearDevices.Visibility = Visibility.Collapsed;


                    mw.Effect = null;
                    mw.Activate();
                }

                // If not show saying that the device removing process has not been done properly
                else
                {
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", "Failed to remove all devices.\n\nPlease try again.", App_MessageBoxWindow.MessageBoxButton.OK);

                    mw.Effect = null;
                    mw.Activate();
                }
            }

            mw.Effect = null;
            mw.Activate();
        }
    }
}
