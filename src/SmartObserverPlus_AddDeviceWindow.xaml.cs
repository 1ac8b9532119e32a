/*
 * Runs the dialog for adding a measuring instrument to a devices page, or for viewing and changing
 * one already in that page's list. The four-argument constructor stores the page, the instrument,
 * its list position and whether it was imported; FillWindow then picks Add or View mode and loads
 * any stored configuration into the controls. Selection, text, scroll-bar and check-box handlers
 * show only the rows that fit the chosen interface and measurement mode, and in View mode they
 * reveal the update button once anything changes. Confirming or updating runs the Check methods
 * against the other entries of Page.SOPInstruments, then ConfigureNewSOPInstrument reads the
 * controls back into a new SOPInstrument that is added to, or replaces an entry in, the page's
 * list. Camera settings that have no controls are carried from load to save in the Hidden object,
 * and the main window stays blurred while the dialog is open.
 */
using System;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Net.NetworkInformation;
using System.Windows.Controls.Primitives;

namespace TalveVio
{
    public partial class SmartObserverPlus_AddDeviceWindow : Window
    {
        /// <summary>
        /// Cast once, when the window object is created, so it throws InvalidCastException if the
        /// application's main window is any other type; every close path clears its Effect and
        /// reactivates it.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// Holds the camera settings that have no controls on this window; FillDeviceParams fills
        /// it from a loaded RS-232 config, and SetHiddenCamParams writes it back when a View-mode
        /// save rebuilds the config.
        /// </summary>
        private HiddenCameraParams Hidden = new HiddenCameraParams(); 

        /// <summary>
        /// Page owns the instrument list that is validated against and changed; Instrument is only
        /// read, for the fields FillWindow loads and for the imported values the add path reuses.
        /// </summary>
        private SmartObserverPlus_DevicesPage Page;
        private SOPInstrument Instrument;
        /// <summary>
        /// Defaults to Add, the enum's first member, until FillWindow sets it, so handlers fired
        /// while the controls are being filled see Add mode.
        /// </summary>
        private AddOrViewEnum AddOrView;
        /// <summary>
        /// Position of the edited instrument in Page.SOPInstruments; every duplicate check skips
        /// this index, and the update button replaces the entry at it.
        /// </summary>
        private int InstrumentIndex;
        /// <summary>
        /// True when the instrument came from an import: the window opens in Add mode, yet loads
        /// the imported settings and keeps its measurement values.
        /// </summary>
        private bool Imported;

        /// <summary>
        /// Only builds the controls; Page, Instrument and the other state stay unset, and the
        /// handlers that read them need the four-argument constructor.
        /// </summary>
        public SmartObserverPlus_AddDeviceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: InitWindow resets the controls before any state is stored, and FillWindow
        /// runs last because it reads Instrument and Imported.
        /// </summary>
        public SmartObserverPlus_AddDeviceWindow(SmartObserverPlus_DevicesPage page, SOPInstrument instrument, int instrumentIndex, bool imported)
        {
            InitializeComponent();
            InitWindow();

            this.Owner = mw;
            // The blur stays on the main window while this dialog is open and is removed on each
            // close path by setting the Effect to null.
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();

            Page = page;
            Instrument = instrument;
            Imported = imported;
            InstrumentIndex = instrumentIndex;

            FillWindow();
        }

        /// <summary>
        /// Hides every settings and button panel and selects the first item of each combo box, so
        /// FillWindow starts from a known state.
        /// </summary>
        private void InitWindow()
        {
            stackpanel_deviceSettings.Visibility = Visibility.Hidden;

            stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
            stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
            stackpanel_configModbusNames.Visibility = Visibility.Hidden;
            stackpanel_configModbusValues.Visibility = Visibility.Hidden;
            stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
            stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
            stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
            stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;

            stackpanel_addDeviceButtons.Visibility = Visibility.Hidden;
            stackpanel_reconfigureDeviceButtons.Visibility = Visibility.Hidden;

            // Setting SelectedIndex raises SelectionChanged here; AddOrView still holds Add, so
            // ShowReconfigureButton does nothing during this reset.
            combobox_powerConnection.SelectedIndex = 0;
            combobox_dataInterface.SelectedIndex = 0;

            combobox_SDI12Port.SelectedIndex = 0;

            combobox_modbusPort.SelectedIndex = 0;
            combobox_modbusBaudRate.SelectedIndex = 0;
            combobox_modbusParity.SelectedIndex = 0;
            combobox_modbusStopBits.SelectedIndex = 0;

            combobox_analogInPort.SelectedIndex = 0;
            combobox_analogInMsrType.SelectedIndex = 0;
            combobox_analogInVoltageRange.SelectedIndex = 0;
            combobox_analogInAveragingType.SelectedIndex = 0;

            combobox_digitalInPort.SelectedIndex = 0;
            combobox_digitalInMsrMode.SelectedIndex = 0;

            // Writes the scroll bar's minimum, maximum and current value as SDI-12 address
            // characters into the labels beside it.
            SetSDI12Scrollbar(scrollbar_SDI12Address);
        }

        /// <summary>
        /// Chooses Add or View mode from the instrument and fills the title, text boxes, combo
        /// boxes and interface settings, then shows the matching button row.
        /// </summary>
        private void FillWindow()
        {
            stackpanel_deviceSettings.Visibility = Visibility.Visible;

            // A null Type marks a new, empty instrument; an imported one also opens in Add mode
            // even when its Type is set.
            if (Instrument.Type == null || Imported)
            {
                AddOrView = AddOrViewEnum.Add;

                textblock_title.Text = App_LocalizationProvider.GetLocalizedString("t_add_instrument");
                textbox_instrumentType.Text = Instrument.Type;
                textbox_instrumentDesc.Text = Instrument.Description;

                // An imported instrument carries a full configuration, so it is loaded exactly as
                // in View mode, while a new one keeps the first entries.
                if (Imported)
                {
                    // The enum values are used directly as item positions, so the power and
                    // interface combo boxes must list items in enum order.
                    combobox_powerConnection.SelectedIndex = (int)Instrument.PowerLine;
                    combobox_dataInterface.SelectedIndex = (int)Instrument.InstrumentInterface.Type;
                    // The visible panel is picked from the item's display text, which is what
                    // SetVisibilityOfConfigStackPanels compares against.
                    ComboBoxItem selectedInterface = (ComboBoxItem)combobox_dataInterface.SelectedItem;
                    SetVisibilityOfConfigStackPanels(selectedInterface.Content.ToString());
                    FillConfigParams(Instrument);
                }
                else
                {
                    combobox_powerConnection.SelectedIndex = 0;
                    combobox_dataInterface.SelectedIndex = 0;
                }

                stackpanel_addDeviceButtons.Visibility = Visibility.Visible;
                stackpanel_reconfigureDeviceButtons.Visibility = Visibility.Hidden;
            }
            else
            {
                // View mode: the existing instrument is shown with its settings and the update or
                // close buttons instead of add or cancel.
                textblock_title.Text = App_LocalizationProvider.GetLocalizedString("t_instrument_properties");  
                textbox_instrumentType.Text = Instrument.Type;
                textbox_instrumentDesc.Text = Instrument.Description;

                combobox_powerConnection.SelectedIndex = (int)Instrument.PowerLine;
                combobox_dataInterface.SelectedIndex = (int)Instrument.InstrumentInterface.Type;
                ComboBoxItem selectedInterface = (ComboBoxItem)combobox_dataInterface.SelectedItem;
                SetVisibilityOfConfigStackPanels(selectedInterface.Content.ToString());
                // FillConfigParams runs while AddOrView still holds Add, so the SelectionChanged
                // and ValueChanged handlers it triggers do not reveal the update button.
                FillConfigParams(Instrument);

                AddOrView = AddOrViewEnum.View;
                stackpanel_addDeviceButtons.Visibility = Visibility.Hidden;
                stackpanel_reconfigureDeviceButtons.Visibility = Visibility.Visible;
                // Hidden after filling, because checkbox_Checked and checkbox_Unchecked make this
                // button visible without checking the mode and may have fired while the values
                // were loaded.
                button_updateDeviceProps.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// In View mode, any edit shows the update button; button_closeDeviceProps_Clicked later
        /// reads its visibility as the sign of unsaved changes.
        /// </summary>
        private void ShowReconfigureButton()
        {
            if (AddOrView == AddOrViewEnum.View)
            {
                button_updateDeviceProps.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared handler for combo boxes that need no layout change; it only marks the window as
        /// edited.
        /// </summary>
        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
        }

        /// <summary>
        /// Shared handler for text boxes; any typing in View mode shows the update button.
        /// </summary>
        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ShowReconfigureButton();
        }

        /// <summary>
        /// A port change re-applies the wake-up and pulse-counting rows for the current measurement
        /// mode; it does not touch the warm-up, duration or counter-mode rows, which only the mode
        /// handler sets.
        /// </summary>
        private void combobox_digitalInPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
            ComboBoxItem item2 = (ComboBoxItem)((ComboBox)combobox_digitalInPort).SelectedItem;
            ComboBoxItem item3 = (ComboBoxItem)combobox_digitalInMsrMode.SelectedItem;
            // The mode combo box may still have no selection when this fires, so a null item hides
            // both rows instead of throwing.
            if (item3 != null && App_LocalizationProvider.GetContentID(item3) == "t_digital_state")
            {
                textblock_digitalInWakeUp.Visibility = Visibility.Visible;
                checkbox_digitalInWakeUp.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_digitalInWakeUp.Visibility = Visibility.Hidden;
                checkbox_digitalInWakeUp.Visibility = Visibility.Hidden;
            }

            if (item3 != null && App_LocalizationProvider.GetContentID(item3) == "t_pulse_counter")
            {
                textblock_digitalInPulseCounting.Visibility = Visibility.Visible;
                checkbox_digitalInPulseCounting.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_digitalInPulseCounting.Visibility = Visibility.Hidden;
                checkbox_digitalInPulseCounting.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Shows the digital-input rows that belong to the chosen measurement mode, comparing the
        /// item's localization key so the check works in any language.
        /// </summary>
        private void combobox_digitalInMsrMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
            ComboBoxItem item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
            ComboBoxItem item2 = (ComboBoxItem)((ComboBox)combobox_digitalInPort).SelectedItem;

            if (App_LocalizationProvider.GetContentID(item) == "t_digital_state")
            {
                textblock_digitalInWakeUp.Visibility = Visibility.Visible;
                checkbox_digitalInWakeUp.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_digitalInWakeUp.Visibility = Visibility.Hidden;
                checkbox_digitalInWakeUp.Visibility = Visibility.Hidden;
            }

            // Warm-up time and measurement duration apply to both counter modes; they are shown
            // here whatever state the pulse-counting check box is in.
            if (App_LocalizationProvider.GetContentID(item) == "t_pulse_counter" || App_LocalizationProvider.GetContentID(item) == "t_freq_counter")
            {
                textblock_digitalInWarmUpTime.Visibility = Visibility.Visible;
                stackpanel_digitalInWarmUpTimeScrollbar.Visibility = Visibility.Visible;
                textblock_digitalInMsrDuration.Visibility = Visibility.Visible;
                stackpanel_digitalInMsrDurationScrollbar.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_digitalInWarmUpTime.Visibility = Visibility.Hidden;
                stackpanel_digitalInWarmUpTimeScrollbar.Visibility = Visibility.Hidden;
                textblock_digitalInMsrDuration.Visibility = Visibility.Hidden;
                stackpanel_digitalInMsrDurationScrollbar.Visibility = Visibility.Hidden;
            }

            // Counter mode, signal status and pulse counting apply only to the pulse counter;
            // every other mode hides all three pairs.
            if (App_LocalizationProvider.GetContentID(item) == "t_pulse_counter")
            {
                textblock_digitalInPulseCounterMode.Visibility = Visibility.Visible;
                combobox_digitalInPulseCounterMode.Visibility = Visibility.Visible;
                textblock_digitalInSignalStatus.Visibility = Visibility.Visible;
                checkbox_digitalInSignalStatus.Visibility = Visibility.Visible;
                textblock_digitalInPulseCounting.Visibility = Visibility.Visible;
                checkbox_digitalInPulseCounting.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_digitalInPulseCounterMode.Visibility = Visibility.Hidden;
                combobox_digitalInPulseCounterMode.Visibility = Visibility.Hidden;
                textblock_digitalInPulseCounting.Visibility = Visibility.Hidden;
                checkbox_digitalInPulseCounting.Visibility = Visibility.Hidden;
                textblock_digitalInSignalStatus.Visibility = Visibility.Hidden;
                checkbox_digitalInSignalStatus.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Switches the visible settings panel whenever the data interface changes.
        /// </summary>
        private void combobox_dataInterface_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
            ComboBoxItem item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
            // The raw display text is passed on, so the interface names compared in
            // SetVisibilityOfConfigStackPanels must match the item content exactly.
            SetVisibilityOfConfigStackPanels(item.Content.ToString());
        }

        /// <summary>
        /// Shows exactly one names-and-values panel pair for the given interface and hides the
        /// other five; a string that matches no branch leaves every panel as it was.
        /// </summary>
        private void SetVisibilityOfConfigStackPanels(string SmartObserverPlusDeviceInterface)
        {
            // The four technical interfaces are matched by their literal text, while the
            // proprietary one is matched by localization key in the last branch.
            if (SmartObserverPlusDeviceInterface == "SDI-12")
            { 
                stackpanel_configSDI12Names.Visibility = Visibility.Visible;
                stackpanel_configSDI12Values.Visibility = Visibility.Visible;
                stackpanel_configModbusNames.Visibility = Visibility.Hidden;
                stackpanel_configModbusValues.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;
                stackpanel_configRS232Names.Visibility = Visibility.Hidden;
                stackpanel_configRS232Values.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryNames.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryValues.Visibility = Visibility.Hidden;
            }

            else if (SmartObserverPlusDeviceInterface == "Modbus/RS-485")
            {
                stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
                stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
                stackpanel_configModbusNames.Visibility = Visibility.Visible;
                stackpanel_configModbusValues.Visibility = Visibility.Visible;
                stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;
                stackpanel_configRS232Names.Visibility = Visibility.Hidden;
                stackpanel_configRS232Values.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryNames.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryValues.Visibility = Visibility.Hidden;
            }

            else if (SmartObserverPlusDeviceInterface == "Analog IN")
            {
                stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
                stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
                stackpanel_configModbusNames.Visibility = Visibility.Hidden;
                stackpanel_configModbusValues.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInNames.Visibility = Visibility.Visible;
                stackpanel_configAnalogInValues.Visibility = Visibility.Visible;
                stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;
                stackpanel_configRS232Names.Visibility = Visibility.Hidden;
                stackpanel_configRS232Values.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryNames.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryValues.Visibility = Visibility.Hidden;
            }

            else if (SmartObserverPlusDeviceInterface == "Digital IN")
            {
                stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
                stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
                stackpanel_configModbusNames.Visibility = Visibility.Hidden;
                stackpanel_configModbusValues.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInNames.Visibility = Visibility.Visible;
                stackpanel_configDigitalInValues.Visibility = Visibility.Visible;
                stackpanel_configRS232Names.Visibility = Visibility.Hidden;
                stackpanel_configRS232Values.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryNames.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryValues.Visibility = Visibility.Hidden;
            }

            else if (SmartObserverPlusDeviceInterface == "RS-232")
            {
                stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
                stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
                stackpanel_configModbusNames.Visibility = Visibility.Hidden;
                stackpanel_configModbusValues.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;
                stackpanel_configRS232Names.Visibility = Visibility.Visible;
                stackpanel_configRS232Values.Visibility = Visibility.Visible;
                stackpanel_configProprietaryNames.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryValues.Visibility = Visibility.Hidden;

                // A fresh RS-232 device starts with fixed camera defaults; when a stored config is
                // loaded, FillConfigParams runs afterward and replaces these values.
                if(AddOrView == AddOrViewEnum.Add)
                {
                    scrollbar_hydroCamInterval.Value = 60;
                    scrollbar_hydroCamPhotoComp.Value = 80;
                    combobox_hydroCamResolution.SelectedIndex = 7;
                    checkbox_hydroCamSendEveryTime.IsChecked = true;
                }
            }

            else if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(SmartObserverPlusDeviceInterface) == "t_proprietary")
            {
                // The proprietary label is translated, so its text is turned back into its
                // localization key before the comparison above.
                stackpanel_configSDI12Names.Visibility = Visibility.Hidden;
                stackpanel_configSDI12Values.Visibility = Visibility.Hidden;
                stackpanel_configModbusNames.Visibility = Visibility.Hidden;
                stackpanel_configModbusValues.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInNames.Visibility = Visibility.Hidden;
                stackpanel_configAnalogInValues.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInNames.Visibility = Visibility.Hidden;
                stackpanel_configDigitalInValues.Visibility = Visibility.Hidden;
                stackpanel_configRS232Names.Visibility = Visibility.Hidden;
                stackpanel_configRS232Values.Visibility = Visibility.Hidden;
                stackpanel_configProprietaryNames.Visibility = Visibility.Visible;
                stackpanel_configProprietaryValues.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Copies a stored interface configuration into the controls; the Config object is cast to
        /// the class that matches the interface type, so a mismatch throws InvalidCastException.
        /// </summary>
        private void FillConfigParams(SOPInstrument instrument)
        {
            switch (instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    ConfigSdi12 configSdi12 = (ConfigSdi12)instrument.InstrumentInterface.Config;

                    // Enum values used as positions again, so the port lists must follow the enum
                    // order.
                    combobox_SDI12Port.SelectedIndex = (int)configSdi12.Port;
                    textblock_SDI12AddressCurrentValue.Text = configSdi12.Address;
                    // The stored address character is turned back into the scroll-bar position;
                    // for example "C" gives 12, and ValueChanged then rewrites the label from that
                    // position.
                    scrollbar_SDI12Address.Value = sdi12_intAddress(configSdi12.Address);
                    scrollbar_SDI12WarmUpTime.Value = configSdi12.WarmUpTime;
                    break;

                case InterfaceType.MODBUS:
                    ConfigModbus configModbus = (ConfigModbus)instrument.InstrumentInterface.Config;

                    combobox_modbusPort.SelectedIndex = (int)configModbus.Port;
                    // The baud rate is matched by its number as a string, while SetInterfaceConfig
                    // saves the selected position plus two.
                    combobox_modbusBaudRate.SelectedValue = configModbus.Baud.ToString();
                    combobox_modbusStopBits.SelectedIndex = (int)configModbus.Stopbits;
                    combobox_modbusParity.SelectedIndex = (int)configModbus.Parity;
                    textbox_modbussAddress.Text = configModbus.Address;
                    scrollbar_modbusMsrDuration.Value = configModbus.Duration;
                    break;

                case InterfaceType.ANALOG_IN:
                    ConfigAnalogIn configAnalogIn = (ConfigAnalogIn)instrument.InstrumentInterface.Config;

                    combobox_analogInPort.SelectedIndex = (int)configAnalogIn.Port;
                    combobox_analogInMsrType.SelectedIndex = (int)configAnalogIn.Type;
                    combobox_analogInVoltageRange.SelectedIndex = (int)configAnalogIn.Range;
                    scrollbar_analogInMsrDuration.Value = configAnalogIn.Duration;
                    combobox_analogInAveragingType.SelectedIndex = (int)configAnalogIn.Filter;
                    scrollbar_analogInMsrAveraging.Value = configAnalogIn.FilterDuration;
                    scrollbar_analogInWarmUpTime.Value = configAnalogIn.WarmUpTime;
                    break;

                case InterfaceType.DIGITAL_IN:
                    ConfigDigitalIn configDigitalIn = (ConfigDigitalIn)instrument.InstrumentInterface.Config;

                    combobox_digitalInPort.SelectedIndex = (int)configDigitalIn.Port;
                    combobox_digitalInMsrMode.SelectedIndex = (int)configDigitalIn.Type;
                    checkbox_digitalInWakeUp.IsChecked = configDigitalIn.WakeUp;
                    scrollbar_digitalInWarmUpTime.Value = configDigitalIn.WarmUpTime;
                    scrollbar_digitalInMsrDuration.Value = configDigitalIn.MsrDuration;
                    checkbox_digitalInPulseCounting.IsChecked = configDigitalIn.PulseCounting;
                    combobox_digitalInPulseCounterMode.SelectedIndex = (int)configDigitalIn.PulseCounterMode;
                    checkbox_digitalInSignalStatus.IsChecked = configDigitalIn.DetectSignalStatus;
                    break;

                case InterfaceType.RS_232:
                    ConfigRS232 configRS232 = (ConfigRS232)instrument.InstrumentInterface.Config;

                    // The device-type list and the DeviceType enum are in different orders, so the
                    // index goes through a translation method instead of a cast.
                    combobox_RS232DeviceType.SelectedIndex = GetDeviceTypeComboboxIndex(configRS232.DeviceType);
                    combobox_RS232Port.SelectedIndex = (int)configRS232.Port;

                    FillDeviceParams(configRS232);
                    break;

                case InterfaceType.PROPRIETARY:
                    ConfigProprietary configProprietary = (ConfigProprietary)instrument.InstrumentInterface.Config;

                    textbox_proprietaryIdentifier.Text = configProprietary.Identifier;
                    break;
            }
        }

        /// <summary>
        /// Loads the camera settings that have controls and stores the rest in Hidden; device types
        /// other than the camera load nothing here.
        /// </summary>
        private void FillDeviceParams(ConfigRS232 configRS232)
        {
            if(configRS232.DeviceType == DeviceType.TYPE_HYDROCAM)
            {
                // The stored interval is 60 times the minutes shown; for example 3600 shows as 60
                // min, and integer division turns 90 into 1.
                scrollbar_hydroCamInterval.Value = (configRS232.Interval / 60);
                scrollbar_hydroCamPhotoComp.Value = configRS232.PhotoCompRate;
                combobox_hydroCamResolution.SelectedIndex = GetResolutionComboboxIndex(configRS232.PhotoResolution);
                checkbox_hydroCamSendEveryTime.IsChecked = configRS232.SendEveryTime;

                // These values have no controls; keeping them here lets a View-mode save write
                // them back unchanged instead of the Add-mode defaults.
                Hidden.Baud = configRS232.Baud;
                Hidden.CamIrKernel = configRS232.CamIrKernel;
                Hidden.CamIrRmax = configRS232.CamIrRmax;
                Hidden.CamIrRmin = configRS232.CamIrRmin;
                Hidden.CamIrSatur = configRS232.CamIrSatur;
                Hidden.CamIrScale = configRS232.CamIrScale;
                Hidden.CamIrSpray = configRS232.CamIrSpray;
                Hidden.CamIrUse = configRS232.CamIrUse;
                Hidden.Duration = configRS232.Duration;
                Hidden.EndOffset = configRS232.EndOffset;
                Hidden.FocusLevel = configRS232.FocusLevel;
                Hidden.ImageRotate = configRS232.ImageRotate;
                Hidden.RotatedJpegQuality = configRS232.RotatedJpegQuality;
                Hidden.SetZoom = configRS232.SetZoom;
                Hidden.SetFocus = configRS232.SetFocus;
                Hidden.StartOffset = configRS232.StartOffset;
                Hidden.ZoomLevel = configRS232.ZoomLevel;
            }
        }

        /// <summary>
        /// Maps a device type to its combo-box position: the camera is item 0 and TYPE_INVALID is
        /// item 1; any other type also falls back to 0.
        /// </summary>
        private int GetDeviceTypeComboboxIndex(DeviceType type)
        {
            int index = 0;
            switch (type)
            {
                case DeviceType.TYPE_INVALID:
                    index = 1;
                    break;

                case DeviceType.TYPE_HYDROCAM:
                    index = 0;
                    break;
            }
            return index;
        }

        /// <summary>
        /// Maps each camera resolution to its list position, 0 for the smallest up to 9 for the
        /// largest; an unlisted value falls back to 0. GetResolutionEnumIndex is its inverse.
        /// </summary>
        private int GetResolutionComboboxIndex(HydroCamResolution resolution)
        {
            int index = 0;
            switch (resolution)
            {
                case HydroCamResolution.RES_160x120:
                    index = 0;
                    break;

                case HydroCamResolution.RES_320x240:
                    index = 1;
                    break;

                case HydroCamResolution.RES_640x480:
                    index = 2;
                    break;

                case HydroCamResolution.RES_800x600:
                    index = 3;
                    break;

                case HydroCamResolution.RES_1024x768:
                    index = 4;
                    break;

                case HydroCamResolution.RES_1280x960:
                    index = 5;
                    break;

                case HydroCamResolution.RES_1600x1200:
                    index = 6;
                    break;

                case HydroCamResolution.RES_1920x1080:
                    index = 7;
                    break;

                case HydroCamResolution.RES_2048x1536:
                    index = 8;
                    break;

                case HydroCamResolution.RES_2592x1944:
                    index = 9;
                    break;
            }
            return index;
        }

        private void combobox_RS232DeviceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = (ComboBoxItem)((ComboBox)sender).SelectedItem;
        }

        /// <summary>
        /// With no power connection the analog measurement-duration row is hidden and the next row
        /// moves up, with an 8-unit top margin instead of 30.
        /// </summary>
        private void combobox_powerConnection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
            string itemString = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString();

            // Assumes the duration label sits directly in a StackPanel; a different parent type
            // throws InvalidCastException.
            StackPanel mainpanel = (StackPanel)textblock_analogInMsrDuration.Parent;

            // The selected label is turned back into its localization key so the test does not
            // depend on the current language.
            if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(itemString) == "t_ENUM_none")
            {
                SetMarginOfNextElement(mainpanel, textblock_analogInMsrDuration, new Thickness(0, 8, 0, 0));

                textblock_analogInMsrDuration.Visibility = Visibility.Hidden;

                // The scroll-bar panel is checked for null, so this handler does nothing to it if
                // the panel has not been assigned yet when the handler runs.
                if (stackpanel_analogInMsrDurationScrollbar != null)
                {
                    stackpanel_analogInMsrDurationScrollbar.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                SetMarginOfNextElement(mainpanel, textblock_analogInMsrDuration, new Thickness(0, 30, 0, 0));

                textblock_analogInMsrDuration.Visibility = Visibility.Visible;

                if (stackpanel_analogInMsrDurationScrollbar != null)
                {
                    stackpanel_analogInMsrDurationScrollbar.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Sets the margin of the element that directly follows the given child in parent.Children;
        /// if the child is absent or last, nothing changes.
        /// </summary>
        private void SetMarginOfNextElement(StackPanel parent, TextBlock child, Thickness thickenss)
        {
            // Stopping one short of Count keeps i + 1 inside the collection.
            for (int i = 0; i < (parent.Children.Count - 1); i++)
            {
                // Every child checked before the match is cast to TextBlock, so another element
                // type earlier in the panel throws InvalidCastException.
                if ((TextBlock)parent.Children[i] == child)
                {
                    ((TextBlock)parent.Children[i + 1]).Margin = thickenss;
                    break;
                }
            }
        }

        /// <summary>
        /// The voltage-range row applies only when the analog measurement type is voltage; every
        /// other type hides it.
        /// </summary>
        private void combobox_analogInMsrType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowReconfigureButton();
            string itemString = ((ComboBoxItem)((ComboBox)sender).SelectedItem).Content.ToString();

            if (App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(itemString) == "t_voltage")
            {
                textblock_analogInVoltageRange.Visibility = Visibility.Visible;
                combobox_analogInVoltageRange.Visibility = Visibility.Visible;
            }
            else
            {
                textblock_analogInVoltageRange.Visibility = Visibility.Hidden;
                combobox_analogInVoltageRange.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Shared by all settings scroll bars: updates the value label next to the bar in a format
        /// chosen by which bar changed.
        /// </summary>
        private void scrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ShowReconfigureButton();
            ScrollBar scroll = (ScrollBar)sender;
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
            // 2.5 shows as 2 and 3.5 as 4.
            int value = Convert.ToInt32(scroll.Value);

            StackPanel mainpanel = (StackPanel)scroll.Parent;

            // Expects the bar's parent to hold a second child that is a StackPanel whose own
            // second child is the value label; a bar without it gets no label update.
            if (mainpanel.Children.Count > 1)
            {
                StackPanel panel = (StackPanel)mainpanel.Children[1];
                TextBlock textblock = (TextBlock)panel.Children[1];

                // The SDI-12 address is shown as a character, the photo compression as a plain
                // number, the camera interval in minutes, and every other bar in seconds.
                if (scroll == scrollbar_SDI12Address)
                {
                    SetSDI12Scrollbar(scroll);
                }
                else if (scroll == scrollbar_hydroCamPhotoComp)
                {
                    textblock.Text = value.ToString();
                }
                else if (scroll == scrollbar_hydroCamInterval)
                {
                    textblock.Text = value.ToString() + " min";
                }
                else
                {
                    textblock.Text = value.ToString() + " s";
                }
            }
        }

        /// <summary>
        /// Rewrites the minimum, current and maximum labels of the SDI-12 address bar as address
        /// characters.
        /// </summary>
        private void SetSDI12Scrollbar(ScrollBar scroll)
        {
            // The label panel is the second child of the bar's parent; its children are minimum
            // label, current value and maximum label, in that order.
            StackPanel mainpanel = (StackPanel)((StackPanel)scroll.Parent).Children[1];
            TextBlock current = (TextBlock)mainpanel.Children[1];
            int min = Convert.ToInt32(scroll.Minimum);
            int max = Convert.ToInt32(scroll.Maximum);
            int currentValue = Convert.ToInt32(scroll.Value);
            TextBlock textblockMinValue = (TextBlock)mainpanel.Children[0];
            TextBlock textblockMaxValue = (TextBlock)mainpanel.Children[2];

            // The numeric bar positions go through sdi12_charAddress; for example a maximum of 61
            // would show as "z" and a current value of 10 as "A".
            char minChar = (char)min;
            minChar = sdi12_charAddress(minChar);
            textblockMinValue.Text = minChar.ToString();

            char maxChar = (char)max;
            maxChar = sdi12_charAddress(maxChar);
            textblockMaxValue.Text = maxChar.ToString();

            char currentChar = (char)currentValue;
            currentChar = sdi12_charAddress(currentChar);
            current.Text = currentChar.ToString();
        }

        /// <summary>
        /// Turns a position 0 to 61 into an address character: 0–9 give '0'–'9', 10–35 give
        /// 'A'–'Z', 36–61 give 'a'–'z'; for example 12 gives 12 - 10 + 65 = 67, which is 'C'.
        /// </summary>
        private char sdi12_charAddress(char realAddress)
        {
            if (realAddress < 10)
            {
                return (char)((int)realAddress + 48);
            }
            else if (realAddress < 36)
            {
                return (char)((int)realAddress - 10 + 65);
            }
            else if (realAddress < 62)
            {
                return (char)((int)realAddress - 36 + 97);
            }
            // Positions of 62 and above fall through to character 255 instead of a letter or
            // digit.
            return (char)255;
        }

        /// <summary>
        /// Reverses sdi12_charAddress using only the first character of the string; an empty string
        /// or any other character returns 0.
        /// </summary>
        private int sdi12_intAddress(string addressStr)
        {
            char[] characters = addressStr.ToCharArray();

            if (addressStr != "")
            {
                if (characters[0] >= '0' && characters[0] <= '9')
                {
                    // Digits: '7' has code 55, and 55 - 0x30 (48) gives 7.
                    return Convert.ToInt32(characters[0]) - 0x30;
                }
                else if (characters[0] >= 'A' && characters[0] <= 'Z')
                {
                    // Upper case: 'C' has code 67, and 67 - 0x37 (55) gives 12, matching the 10–35
                    // range.
                    return Convert.ToInt32(characters[0]) - 0x37;
                }
                else if (characters[0] >= 'a' && characters[0] <= 'z')
                {
                    // Lower case: 'c' has code 99, and 99 - 0x3D (61) gives 38, matching the 36–61
                    // range.
                    return Convert.ToInt32(characters[0]) - 0x3D;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Adds a new instrument: runs the four checks in order, builds the instrument from the
        /// controls and appends it to the page, flagging that the configuration needs updating.
        /// </summary>
        private void button_confirmAddDevice_Clicked(object sender, RoutedEventArgs e)
        {
            // Each failed check has already shown its own message; re-applying the blur and
            // returning keeps this dialog open for correction.
            if (!CheckTextboxes())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            if (!CheckPorts())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            if (!CheckAddresses())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            if (!CheckIdentifiers())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            // The window closes before the instrument is built, but the code below still reads
            // this window's controls through its fields.
            this.Close();

            SOPInstrument instrument = new SOPInstrument();

            // An imported instrument keeps its measurement values, which get new IDs in
            // CreateMsrIds; a new one starts with an empty list.
            if (Imported)
            {
                instrument = ConfigureNewSOPInstrument(Instrument.Values);
            }
            else
            {
                instrument = ConfigureNewSOPInstrument(new List<ValueDesc>());
            }

            Page.SOPInstruments.Add(instrument);
            // Passes -1 as the position, whereas the update path passes the entry's index in the
            // list.
            Page.AddDeviceToStackPanel(instrument, -1);

            // Shows the page's warning and enables its configuration-update button.
            Page.textblock_warning.Visibility = Visibility.Visible;
            Page.button_updateConfiguration.IsEnabled = true;

            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Returns false after showing a message if type or description is empty, if a visible
        /// proprietary identifier is empty or contains a space, or if the Modbus address is not an
        /// integer from 1 to 65535.
        /// </summary>
        private bool CheckTextboxes()
        {
            bool allowed = false;

            if (textbox_instrumentType.Text != "" && textbox_instrumentDesc.Text != "")
            {
                allowed = true;
            }
            else
            {
                this.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_instrument_type_and_desc_cannot_be_empty"));
                this.Effect = null;
                return allowed;
            }

            // When the proprietary panel is visible, the identifier result is returned at once and
            // the Modbus address test below is skipped.
            if (stackpanel_configProprietaryNames.Visibility == Visibility.Visible)
            {
                if (textbox_proprietaryIdentifier.Visibility == Visibility.Visible && textbox_proprietaryIdentifier.Text == "")
                {
                    this.Effect = new System.Windows.Media.Effects.BlurEffect();
                    MessageBox.Show("Identifier cannot be empty.");
                    this.Effect = null;
                    return false;
                }

                // Only the space character is tested, so an identifier with a tab passes this
                // check.
                if (textbox_proprietaryIdentifier.Text.Contains(" "))
                {
                    this.Effect = new System.Windows.Media.Effects.BlurEffect();
                    MessageBox.Show("Identifier cannot contain spaces.");
                    this.Effect = null;
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // For every other interface the Modbus address box must still hold 1 to 65535; for
            // example "0", "70000" and "abc" all show the same range message.
            long addressValue = 0;

            if (Int64.TryParse(textbox_modbussAddress.Text, out addressValue))
            {
                if (addressValue >= 1 && addressValue <= 65535)
                {
                    allowed = true;
                }
                else
                {
                    allowed = false;
                    this.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_address_range"));
                    this.Effect = null;
                }
            }
            else
            {
                allowed = false;
                this.Effect = new System.Windows.Media.Effects.BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_address_range"));
                this.Effect = null;
            }

            return allowed;
        }

       /// <summary>
       /// Only SDI-12 and Modbus/RS-485 carry an address; for the other interfaces address stays
       /// empty and the check passes.
       /// </summary>
       private bool CheckAddresses()
        {
            bool allowed = true;
            ComboBoxItem dataInterface = (ComboBoxItem)combobox_dataInterface.SelectedItem;
            ComboBoxItem port = new ComboBoxItem();
            string address = "";

            // Branches on the interface's display text, so other interface names fall through
            // without setting address or port.
            switch (dataInterface.Content.ToString())
            {
                case "SDI-12":
                    address = textblock_SDI12AddressCurrentValue.Text;
                    port = (ComboBoxItem)combobox_SDI12Port.SelectedItem;
                    break;

                case "Modbus/RS-485":
                    address = textbox_modbussAddress.Text;
                    port = (ComboBoxItem)combobox_modbusPort.SelectedItem;
                    break;
            }

            // The port item is read only when an address was found, which means one of the two
            // cases above ran and replaced the empty placeholder.
            if (address != "") { 
                allowed = CheckDeviceAddresses(dataInterface.Content.ToString(), port.Content.ToString(), address);
            }

            return allowed;
        }
        
        /// <summary>
        /// Rejects an address already used by another instrument of the same interface on the same
        /// port, showing a message on the first clash.
        /// </summary>
        private bool CheckDeviceAddresses(string dataInterface, string port, string address)
        {
            bool allowed = true;

            for (int i = 0; i < Page.SOPInstruments.Count; i++)
            {
                // Skipping InstrumentIndex lets an instrument being edited keep its own address.
                if (i != InstrumentIndex)
                {
                    SOPInstrument instrument = Page.SOPInstruments[i];

                    if (dataInterface == "SDI-12" && instrument.InstrumentInterface.Type == InterfaceType.SDI_12)
                    {
                        ConfigSdi12 config = (ConfigSdi12)instrument.InstrumentInterface.Config;

                        // Ports are compared as display names from Page.GetPortName, called with
                        // false here and true for Modbus, and addresses as exact strings, so "5"
                        // and "05" count as different.
                        if(Page.GetPortName((int)config.Port, false) == port && config.Address == address)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("",  App_LocalizationProvider.GetLocalizedString("t_sdi12_address_occupied") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_select_another_address"));
                            this.Effect = null;
                            break;
                        }
                    }
                    else if (dataInterface == "Modbus/RS-485" && instrument.InstrumentInterface.Type == InterfaceType.MODBUS)
                    {
                        ConfigModbus config = (ConfigModbus)instrument.InstrumentInterface.Config;

                        if (Page.GetPortName((int)config.Port, true) == port && config.Address == address)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("",  App_LocalizationProvider.GetLocalizedString("t_modbus_address_occupied") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_select_another_address"));
                            this.Effect = null;
                            break;
                        }
                    }
                }
            }

            return allowed;
        }

        /// <summary>
        /// Looks up the selected port position for the current interface and checks it against the
        /// other instruments.
        /// </summary>
        private bool CheckPorts()
        {
            ComboBoxItem dataInterface = (ComboBoxItem)combobox_dataInterface.SelectedItem;
            // Stays -1 when the interface matches no case, such as the proprietary one.
            int port = -1;

            switch (dataInterface.Content.ToString())
            {
                case "SDI-12":
                    port = combobox_SDI12Port.SelectedIndex;
                    break;

                case "Modbus/RS-485":
                    port = combobox_modbusPort.SelectedIndex;
                    break;

                case "Analog IN":
                    port = combobox_analogInPort.SelectedIndex;
                    break;

                case "Digital IN":
                    port = combobox_digitalInPort.SelectedIndex;
                    break;

                case "RS-232":
                    port = combobox_RS232Port.SelectedIndex;
                    break;
            }

            return CheckDevicePorts(dataInterface.Content.ToString(), port);
        }

        /// <summary>
        /// Rejects a port already used by another Analog IN, Digital IN or RS-232 instrument;
        /// SDI-12 and Modbus have no branch here and pass, their clashes being checked by address.
        /// </summary>
        private bool CheckDevicePorts(string dataInterface, int port)
        {
            bool allowed = true;

            for (int i = 0; i < Page.SOPInstruments.Count; i++)
            {
                if (i != InstrumentIndex)
                {
                    SOPInstrument instrument = Page.SOPInstruments[i];

                    // The stored port enum is compared with the combo-box position, so the port
                    // list order must match the enum values.
                    if (dataInterface == "Analog IN" && instrument.InstrumentInterface.Type == InterfaceType.ANALOG_IN)
                    {
                        ConfigAnalogIn config = (ConfigAnalogIn)instrument.InstrumentInterface.Config;
                        
                        if ((int)config.Port == port)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_analog_in_port_occupied") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_select_another_port"));
                            this.Effect = null;
                            break;
                        }
                    }
                    else if (dataInterface == "Digital IN" && instrument.InstrumentInterface.Type == InterfaceType.DIGITAL_IN)
                    {
                        ConfigDigitalIn config = (ConfigDigitalIn)instrument.InstrumentInterface.Config;

                        if ((int)config.Port == port)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_digital_in_port_occupied") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_select_another_port"));
                            this.Effect = null;
                            break;
                        }
                    }
                    else if (dataInterface == "RS-232" && instrument.InstrumentInterface.Type == InterfaceType.RS_232)
                    {
                        ConfigRS232 config = (ConfigRS232)instrument.InstrumentInterface.Config;

                        if ((int)config.Port == port)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_rs232_port_occupied") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_select_another_port"));
                            this.Effect = null;
                            break;
                        }
                    }
                }
            }

            return allowed;
        }
         
        /// <summary>
        /// For the proprietary interface, rejects an identifier equal to another instrument's; the
        /// comparison is exact and case-sensitive.
        /// </summary>
        private bool CheckIdentifiers()
        {
            bool allowed = true;

            string dataInterface = App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(((ComboBoxItem)combobox_dataInterface.SelectedItem).Content.ToString());

            for (int i = 0; i < Page.SOPInstruments.Count; i++)
            {
                if (i != InstrumentIndex)
                {
                    SOPInstrument instrument = Page.SOPInstruments[i];

                    // The label is turned into its localization key first so the test works in any
                    // language; other interfaces never match and pass.
                    if (dataInterface == "t_proprietary" && instrument.InstrumentInterface.Type == InterfaceType.PROPRIETARY)
                    {
                        if (((ConfigProprietary)instrument.InstrumentInterface.Config).Identifier == textbox_proprietaryIdentifier.Text)
                        {
                            allowed = false;
                            this.Effect = new System.Windows.Media.Effects.BlurEffect();
                            MessageBox.Show("An instrument with the same identifier already exists. Please select another identifier.");
                            this.Effect = null;
                            break;
                        }
                    }
                }
            }

            return allowed;
        }

        /// <summary>
        /// Builds a new SOPInstrument from the current control values and the given measurement
        /// values; it is used both for adding and for replacing an entry.
        /// </summary>
        private SOPInstrument ConfigureNewSOPInstrument(List<ValueDesc> values)
        {
            SOPInstrument instrument = new SOPInstrument();
            instrument.Type = textbox_instrumentType.Text;
            instrument.Description = textbox_instrumentDesc.Text;
            // Enum.Parse on the position string gives the enum member with that numeric value, so
            // position 2 becomes value 2; the combo-box order must match the PowerLine enum.
            instrument.PowerLine = (PowerLine)Enum.Parse(typeof(PowerLine), combobox_powerConnection.SelectedIndex.ToString());

            Interface InterfaceDesc = new Interface();
            // The interface type comes from the combo-box position in the same way, so the
            // interface list must follow InterfaceType order.
            InterfaceDesc.Type = (InterfaceType)Enum.Parse(typeof(InterfaceType), combobox_dataInterface.SelectedIndex.ToString());
            InterfaceDesc.Config = SetInterfaceConfig(InterfaceDesc.Type);
            instrument.InstrumentInterface = InterfaceDesc;

            // Measurement values are rebuilt for the chosen interface and get fresh IDs.
            instrument.Values = CreateMsrIds(InterfaceDesc.Type, values);
                      
            return instrument;
        }

        /// <summary>
        /// Returns the values with a new MsrID from CreateMsrId; each value is cast to the class
        /// for the interface, so a mismatched entry throws InvalidCastException.
        /// </summary>
        private List<ValueDesc> CreateMsrIds(InterfaceType type, List<ValueDesc> values)
        {
            List<ValueDesc> newValues = new List<ValueDesc>();

            for (int i = 0; i < values.Count; i++)
            {
                // RS-232 and proprietary types have no case, so for them every value is dropped
                // and the result is empty.
                switch (type)
                {
                    case InterfaceType.SDI_12:
                        ValueDescSdi12 valueSdi12 = (ValueDescSdi12)values[i];
                        valueSdi12.MsrID = valueSdi12.CreateMsrId();
                        newValues.Add(valueSdi12);
                        break;

                    case InterfaceType.MODBUS:
                        ValueDescModbus valueModbus = (ValueDescModbus)values[i];
                        valueModbus.MsrID = valueModbus.CreateMsrId();
                        newValues.Add(valueModbus);
                        break;

                    case InterfaceType.ANALOG_IN:
                        ValueDescAnalogIn valueAnalogIn = (ValueDescAnalogIn)values[i];
                        valueAnalogIn.MsrID = valueAnalogIn.CreateMsrId();
                        newValues.Add(valueAnalogIn);
                        break;

                    case InterfaceType.DIGITAL_IN:
                        ValueDescDigitalIn valueDigitalIn = (ValueDescDigitalIn)values[i];
                        valueDigitalIn.MsrID = valueDigitalIn.CreateMsrId();
                        newValues.Add(valueDigitalIn);
                        break;
                }
                // The loop sleeps 2 ms after every entry, dropped ones included, which blocks the
                // UI thread; for example 50 values take at least 100 ms.
                Thread.Sleep(2);
            }
            return newValues;
        }

        /// <summary>
        /// Gathers the controls for the given interface into one ConfigParams and hands it to the
        /// matching Config subclass through Set.
        /// </summary>
        private Config SetInterfaceConfig(InterfaceType type)
        {
            ConfigParams configParams = new ConfigParams();
            Config config = null;

            switch (type)
            {
                case InterfaceType.SDI_12:
                    config = new ConfigSdi12();

                    // The address is taken from the label, which SetSDI12Scrollbar keeps in sync
                    // with the bar, so the saved value is the character, not the position.
                    configParams.Address = textblock_SDI12AddressCurrentValue.Text;
                    configParams.Port = combobox_SDI12Port.SelectedIndex;
                    configParams.WarmUpTime = Convert.ToInt32(scrollbar_SDI12WarmUpTime.Value);
                    break;

                case InterfaceType.MODBUS:
                    config = new ConfigModbus();

                    configParams.Address = textbox_modbussAddress.Text;
                    configParams.Port = combobox_modbusPort.SelectedIndex;
                    // Stores the index into the standard rates that ConfigModbus.Set expects
                    // (0 for 300 up to 9 for 115200); this list starts at 1200, index 2 there.
                    configParams.Baudrate = combobox_modbusBaudRate.SelectedIndex + 2;
                    configParams.Parity = combobox_modbusParity.SelectedIndex;
                    configParams.Stopbits = combobox_modbusStopBits.SelectedIndex;
                    configParams.Duration = Convert.ToInt32(scrollbar_modbusMsrDuration.Value);
                    break;

                case InterfaceType.ANALOG_IN:
                    config = new ConfigAnalogIn();

                    configParams.Port = combobox_analogInPort.SelectedIndex;
                    configParams.Type = combobox_analogInMsrType.SelectedIndex;
                    configParams.Range = combobox_analogInVoltageRange.SelectedIndex;
                    configParams.Duration = Convert.ToInt32(scrollbar_analogInMsrDuration.Value);
                    configParams.Filter = combobox_analogInAveragingType.SelectedIndex;
                    configParams.FilterDuration = Convert.ToInt32(scrollbar_analogInMsrAveraging.Value);
                    configParams.WarmUpTime = Convert.ToInt32(scrollbar_analogInWarmUpTime.Value);
                    break;

                case InterfaceType.DIGITAL_IN:
                    config = new ConfigDigitalIn();

                    configParams.Port = combobox_digitalInPort.SelectedIndex;
                    configParams.Type = combobox_digitalInMsrMode.SelectedIndex;
                    configParams.WakeUp = (bool)checkbox_digitalInWakeUp.IsChecked;
                    configParams.WarmUpTime = Convert.ToInt32(scrollbar_digitalInWarmUpTime.Value);
                    configParams.MsrDuration = Convert.ToInt32(scrollbar_digitalInMsrDuration.Value);
                    configParams.PulseCounting = (bool)checkbox_digitalInPulseCounting.IsChecked;
                    configParams.PulseCounterMode = combobox_digitalInPulseCounterMode.SelectedIndex;
                    configParams.DetectSignalStatus = (bool)checkbox_digitalInSignalStatus.IsChecked;
                    break;

                case InterfaceType.RS_232:
                    config = new ConfigRS232();

                    // The device-type position is translated back to an enum value before the
                    // camera settings are added.
                    configParams.DeviceType = GetDeviceTypeEnumIndex(combobox_RS232DeviceType.SelectedIndex);
                    configParams.Port = combobox_RS232Port.SelectedIndex;

                    // ConfigParams is passed through SetDeviceParams and the returned object
                    // replaces it, now carrying the device-specific fields.
                    configParams = SetDeviceParams(configParams);
                    break;

                case InterfaceType.PROPRIETARY:
                    config = new ConfigProprietary();

                    configParams.Identifier = textbox_proprietaryIdentifier.Text;
                    break;
            }

            // config must have been assigned by one of the cases above before Set is called.
            config.Set(configParams);

            return config;
        }

        /// <summary>
        /// Adds the fields that belong to the RS-232 device type; TYPE_INVALID adds nothing.
        /// </summary>
        private ConfigParams SetDeviceParams(ConfigParams configParams)
        {
            DeviceType type;
            // The stored int goes through its string form and Enum.Parse to get back to a
            // DeviceType value.
            type = (DeviceType)Enum.Parse(typeof(DeviceType), configParams.DeviceType.ToString());

            switch (type)
            {
                case DeviceType.TYPE_INVALID:
                    break;

                case DeviceType.TYPE_HYDROCAM:

                    // The interval bar is in minutes and is saved multiplied by 60; for example 15
                    // on the bar is saved as 900.
                    configParams.Interval = Convert.ToInt32(scrollbar_hydroCamInterval.Value * 60);
                    configParams.PhotoCompRate = Convert.ToInt32(scrollbar_hydroCamPhotoComp.Value);
                    configParams.PhotoResolution = GetResolutionEnumIndex(combobox_hydroCamResolution.SelectedIndex);
                    configParams.SendEveryTime = (bool)checkbox_hydroCamSendEveryTime.IsChecked;

                    // Add mode gets fixed defaults for the settings that have no controls, while
                    // View mode writes back what FillDeviceParams stored in Hidden; if that never
                    // ran, Hidden keeps its type defaults of 0 and false.
                    if (AddOrView == AddOrViewEnum.Add)
                    {
                        configParams = InitHiddenCamParams(configParams);
                    }
                    else
                    {
                        configParams = SetHiddenCamParams(configParams);
                    }                    
                    break;
            }
            return configParams;
        }

        /// <summary>
        /// Fixed starting values for camera settings that have no controls on this window.
        /// </summary>
        private ConfigParams InitHiddenCamParams(ConfigParams configParams)
        {
            configParams.Baudrate = 9600;
            configParams.CamIrKernel = 25;
            configParams.CamIrRmax = (float)0.9;
            configParams.CamIrRmin = (float)0.1;
            configParams.CamIrSatur = (float)0.1;
            configParams.CamIrScale = 4;
            configParams.CamIrSpray = 2;
            configParams.CamIrUse = false;
            configParams.Duration = 10;
            configParams.EndOffset = 85500;
            configParams.FocusLevel = 0;
            configParams.ImageRotate = 0;
            configParams.RotatedJpegQuality = 65;
            configParams.SetZoom = false;
            configParams.SetFocus = false;
            configParams.StartOffset = 0;
            configParams.ZoomLevel = 0;
            return configParams;
        }

        /// <summary>
        /// Copies every value FillDeviceParams saved in Hidden into the outgoing parameters
        /// unchanged.
        /// </summary>
        private ConfigParams SetHiddenCamParams(ConfigParams configParams)
        {
            configParams.Baudrate = Hidden.Baud;
            configParams.CamIrKernel = Hidden.CamIrKernel;
            configParams.CamIrRmax = Hidden.CamIrRmax;
            configParams.CamIrRmin = Hidden.CamIrRmin;
            configParams.CamIrSatur = Hidden.CamIrSatur;
            configParams.CamIrScale = Hidden.CamIrScale;
            configParams.CamIrSpray = Hidden.CamIrSpray;
            configParams.CamIrUse = Hidden.CamIrUse;
            configParams.Duration = Hidden.Duration;
            configParams.EndOffset = Hidden.EndOffset;
            configParams.FocusLevel = Hidden.FocusLevel;
            configParams.ImageRotate = Hidden.ImageRotate;
            configParams.RotatedJpegQuality = Hidden.RotatedJpegQuality;
            configParams.SetZoom = Hidden.SetZoom;
            configParams.SetFocus = Hidden.SetFocus;
            configParams.StartOffset = Hidden.StartOffset;
            configParams.ZoomLevel = Hidden.ZoomLevel;
            return configParams;
        }

        /// <summary>
        /// Inverse of GetDeviceTypeComboboxIndex for the first item: position 0 gives the camera's
        /// enum value, and any other position returns 0.
        /// </summary>
        private int GetDeviceTypeEnumIndex(int index)
        {
            int type = 0;
            switch (index)
            {
                case 0:
                    type = (int)DeviceType.TYPE_HYDROCAM;
                    break;
           }
            return type;
        }

        /// <summary>
        /// Turns a resolution list position back into the enum value, 0 to 9 in the same order
        /// GetResolutionComboboxIndex uses; other positions return 0.
        /// </summary>
        private int GetResolutionEnumIndex(int index)
        {
            int resolution = 0;
            switch (index)
            {
                case 0:
                    resolution = (int)HydroCamResolution.RES_160x120;
                    break;

                case 1:
                    resolution = (int)HydroCamResolution.RES_320x240;
                    break;

                case 2:
                    resolution = (int)HydroCamResolution.RES_640x480;
                    break;

                case 3:
                    resolution = (int)HydroCamResolution.RES_800x600;
                    break;

                case 4:
                    resolution = (int)HydroCamResolution.RES_1024x768;
                    break;

                case 5:
                    resolution = (int)HydroCamResolution.RES_1280x960;
                    break;

                case 6:
                    resolution = (int)HydroCamResolution.RES_1600x1200;
                    break;

                case 7:
                    resolution = (int)HydroCamResolution.RES_1920x1080;
                    break;

                case 8:
                    resolution = (int)HydroCamResolution.RES_2048x1536;
                    break;

                case 9:
                    resolution = (int)HydroCamResolution.RES_2592x1944;
                    break;
            }
            return resolution;
        }

        /// <summary>
        /// Closes without changing the page and removes the main window's blur.
        /// </summary>
        private void button_cancelAddDevice_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Replaces the edited instrument in the page's list; unlike the add path, it runs only the
        /// text-box and address checks before saving.
        /// </summary>
        private void button_updateDeviceProps_Clicked(object sender, RoutedEventArgs e)
        {
            if (!CheckTextboxes())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            if (!CheckAddresses())
            {
                mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                return;
            }

            // The loop acts only at InstrumentIndex; removing and inserting there leaves Count
            // unchanged, so the iteration stays valid.
            for (int i = 0; i < Page.SOPInstruments.Count; i++)
            {
                if (i == InstrumentIndex)
                {
                    Page.SOPInstruments.RemoveAt(i);

                    // The new entry takes its measurement values from Page.CurrentSOPInstrument,
                    // which get fresh IDs in CreateMsrIds.
                    SOPInstrument instrument = ConfigureNewSOPInstrument(Page.CurrentSOPInstrument.Values);
                    Page.SOPInstruments.Insert(i, instrument);

                    Page.AddDeviceToStackPanel(instrument, i);

                    // Blocks the UI thread for 250 ms before this window closes and the
                    // confirmation is shown over the blurred main window.
                    Thread.Sleep(250);
                    this.Close();
                    mw.Effect = new System.Windows.Media.Effects.BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_instrument_properties_updated"));
                    mw.Effect = null;
                    mw.Activate();

                    Page.textblock_warning.Visibility = Visibility.Visible;
                    Page.button_updateConfiguration.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// The visible update button marks unsaved edits, so closing then asks for Yes or No first;
        /// No clears only this window's blur and keeps it open.
        /// </summary>
        private void button_closeDeviceProps_Clicked(object sender, RoutedEventArgs e)
        {
            if (button_updateDeviceProps.Visibility == Visibility.Visible)
            {
                this.Effect = new System.Windows.Media.Effects.BlurEffect();
                if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_close_window_without_saving"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
                {
                    this.Close();
                    mw.Effect = null;
                    mw.Activate();
                }
                else
                {
                    this.Effect = null;
                }
            }
            else
            {
                this.Close();
                mw.Effect = null;
                mw.Activate();
            }
        }

        /// <summary>
        /// Pulse counting hides the warm-up and duration rows and tightens the following margin to
        /// 8; sending every time hides the camera interval row.
        /// </summary>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            if (cb == checkbox_digitalInPulseCounting)
            {
                textblock_digitalInWarmUpTime.Visibility = Visibility.Hidden;
                stackpanel_digitalInWarmUpTimeScrollbar.Visibility = Visibility.Hidden;
                textblock_digitalInMsrDuration.Visibility = Visibility.Hidden;
                stackpanel_digitalInMsrDurationScrollbar.Visibility = Visibility.Hidden;

                StackPanel mainpanel = (StackPanel)textblock_digitalInPulseCounting.Parent;
                // The duration label is looked up among the children of the pulse-counting label's
                // parent; if it is not there, no margin changes.
                SetMarginOfNextElement(mainpanel, textblock_digitalInMsrDuration, new Thickness(0, 8, 0, 0));
            }
            else if (cb == checkbox_hydroCamSendEveryTime)
            {
                textblock_hydroCamInterval.Visibility = Visibility.Hidden;
                stackpanel_hydroCamIntervalScrollbar.Visibility = Visibility.Hidden;
            }
            // Any check shows the update button regardless of mode, which is why FillWindow hides
            // it again after loading in View mode.
            button_updateDeviceProps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Mirror of checkbox_Checked: shows the same rows again and restores the 30-unit margin.
        /// </summary>
        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;

            if (cb == checkbox_digitalInPulseCounting)
            {
                textblock_digitalInWarmUpTime.Visibility = Visibility.Visible;
                stackpanel_digitalInWarmUpTimeScrollbar.Visibility = Visibility.Visible;
                textblock_digitalInMsrDuration.Visibility = Visibility.Visible;
                stackpanel_digitalInMsrDurationScrollbar.Visibility = Visibility.Visible;

                StackPanel mainpanel = (StackPanel)textblock_digitalInPulseCounting.Parent;
                SetMarginOfNextElement(mainpanel, textblock_digitalInMsrDuration, new Thickness(0, 30, 0, 0));
            }
            else if (cb == checkbox_hydroCamSendEveryTime)
            {
                textblock_hydroCamInterval.Visibility = Visibility.Visible;
                stackpanel_hydroCamIntervalScrollbar.Visibility = Visibility.Visible;
            }
            button_updateDeviceProps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the help text for the setting whose control was clicked.
        /// </summary>
        private void previewMouseDown(object sender, MouseEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;

            ShowHelp(element);
        }

        /// <summary>
        /// Finds the name label for a clicked value control: its position in its panel, then that
        /// panel's position among the value panels, then the label at the same spot among the
        /// names.
        /// </summary>
        private void ShowHelp(FrameworkElement element)
        {
            StackPanel mainpanel = (StackPanel)element.Parent;
            int thirdindex = -1;
            int secondindex = -1;

            // If the same element appeared twice, the last position found would be used.
            for (int i = 0; i < mainpanel.Children.Count; i++)
            {
                if ((FrameworkElement)mainpanel.Children[i] == element)
                {
                    thirdindex = i;
                }
            }

            // Relies on stackpanel_settingNames and stackpanel_settingValues having their panels
            // in the same order and each names panel having its labels in the same order as the
            // controls.
            if (mainpanel != stackpanel_HydroCamParamsValues)
            {
                for (int i = 0; i < stackpanel_settingValues.Children.Count; i++)
                {
                    if ((StackPanel)stackpanel_settingValues.Children[i] == mainpanel)
                    {
                        secondindex = i;
                    }
                }

                // When the parent or element is not found, the index stays -1, no position matches
                // and the help text is left unchanged.
                for (int i = 0; i < stackpanel_settingNames.Children.Count; i++)
                {
                    if (i == secondindex)
                    {
                        StackPanel thirdpanel = (StackPanel)stackpanel_settingNames.Children[i];

                        for (int j = 0; j < thirdpanel.Children.Count; j++)
                        {
                            if (j == thirdindex)
                            {
                                TextBlock textblock = (TextBlock)thirdpanel.Children[j];

                                ShowHelpText(textblock);
                            }
                        }
                    }
                }
            }
            else
            {
                // The camera settings have their own parallel names panel, so the label is taken
                // directly at the element's position.
                TextBlock textblock = (TextBlock)stackpanel_HydroCamParamsNames.Children[thirdindex];

                ShowHelpText(textblock);
            }
        }
        
        /// <summary>
        /// Clicking a label shows its help text directly, without the position lookup.
        /// </summary>
        private void textblock_PreviewMouseDown(object sender, MouseEventArgs e)
        {
            TextBlock textblock = (TextBlock)sender;

            ShowHelpText(textblock);
        }

        /// <summary>
        /// Sets the help title and text from localization keys chosen by the label's Name; some
        /// settings share a help text key.
        /// </summary>
        private void ShowHelpText(TextBlock textblock)
        {
            switch (textblock.Name)
            {
                case "textblock_instrumentType":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_instrument_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_instrument_type_help");
                    break;

                case "textblock_instrumentDesc":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_instrument_description");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_instrument_desc_help");
                    break;

                case "textblock_powerConnection":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_power_connection");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_power_connection_help");
                    break;

                case "textblock_dataInterface":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_data_interface");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_data_interface_help");
                    break;

                case "textblock_SDI12Port":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_sdi12_port_help");
                    break;

                case "textblock_SDI12Address":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_sdi12_address");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_sdi12_address_help");
                    break;

                case "textblock_SDI12WarmUpTime":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_warm_up_time");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_warm_up_time_help");
                    break;

                case "textblock_modbusPort":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_modbus_port_help");
                    break;

                case "textblock_modbusBaudRate":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_baud_rate2");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_modbus_baudrate_help");
                    break;

                case "textblock_modbusParity":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_parity2");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_modbus_parity_help");
                    break;

                case "textblock_modbusStopBits":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_stop_bits2");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_modbus_stopbits_help");
                    break;

                case "textblock_modbusAddress":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_modbus_address2");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_modbus_address_help");
                    break;

                case "textblock_modbusMsrDuration":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_duration");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_measurement_duration_help");
                    break;

                case "textblock_analogInPort":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_port_help");
                    break;

                case "textblock_analogInMsrType":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_msr_type_help");
                    break;

                case "textblock_analogInVoltageRange":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_voltage_range");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_voltage_range_help");
                    break;

                case "textblock_analogInMsrDuration":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_duration");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_msr_duration_help");
                    break;

                case "textblock_analogInWarmUpTime":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_warm_up_time");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_warm_up_time_help");
                    break;

                case "textblock_analogInMsrAveraging":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_averaging");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_msr_avg_help");
                    break;

                case "textblock_analogInAveragingType":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_averaging_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_msr_avg_type_help");
                    break;

                case "textblock_digitalInPort":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_port_help");
                    break;

                case "textblock_digitalInMsrMode":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_mode");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_msr_mode_help");
                    break;

                case "textblock_digitalInWakeUp":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_wake_up");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_wake_up_help");
                    break;

                case "textblock_digitalInWarmUpTime":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_warm_up_time");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_analog_in_warm_up_time_help");
                    break;

                case "textblock_digitalInMsrDuration":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_duration");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_msr_duration_help");
                    break;

                case "textblock_digitalInPulseCounting":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_pulse_counting");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_pulse_counting_help");
                    break;

                case "textblock_digitalInPulseCounterMode":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_pulse_counter_mode");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_pulse_counter_mode_help");
                    break;

                case "textblock_digitalInSignalStatus":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_signal_status");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_digital_in_signal_status_help");
                    break;

                case "textblock_RS232Port":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_port");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_rs232_port_help");
                    break;

                case "textblock_RS232DeviceType":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_device_type");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_rs232_device_type_help");
                    break;

                case "textblock_hydroCamInterval":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_interval");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_interval_help");
                    break;

                case "textblock_hydroCamPhotoComp":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_jpeg_image_quality");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_jpeg_image_quality_help");
                    break;

                case "textblock_hydroCamResolution":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_image_resolution");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_image_resolution_help");
                    break;

                case "textblock_hydroCamSendEveryTime":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_send_every_time");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_send_every_time_help");
                    break;

                case "textblock_proprietaryIdentifier":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_identifier");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_identifier_help");
                    break;

                // An unknown label clears both help fields instead of leaving the previous topic
                // shown.
                default:
                    textblock_helpTitle.Text = "";
                    textblock_helpText.Text = "";
                    break;
            }
        }

        /// <summary>
        /// Add is listed first, so it is the default value until FillWindow decides the mode.
        /// </summary>
        private enum AddOrViewEnum
        {
            Add,
            View
        }

        /// <summary>
        /// Plain holder for the camera settings that have no controls, filled from a loaded config
        /// and written back on save.
        /// </summary>
        private class HiddenCameraParams
        {
            public int Baud { get; set; }
            public bool SetZoom { get; set; }
            public bool CamIrUse { get; set; }
            public int Duration { get; set; }
            public bool SetFocus { get; set; }
            public float CamIrRmax { get; set; }
            public float CamIrRmin { get; set; }
            public int EndOffset { get; set; }
            public int ZoomLevel { get; set; }
            public float CamIrSatur { get; set; }
            public int CamIrScale { get; set; }
            public int CamIrSpray { get; set; }
            public int FocusLevel { get; set; }
            public int CamIrKernel { get; set; }
            public int ImageRotate { get; set; }
            public int StartOffset { get; set; }
            public int RotatedJpegQuality { get; set; }
        }
    }
}
