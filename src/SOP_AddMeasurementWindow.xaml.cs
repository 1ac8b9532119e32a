/*
 * Implements a WPF dialog that adds a new measurement to an instrument, or shows and edits an
 * existing one, for instruments on SDI-12, Modbus, analog-in, digital-in or proprietary
 * interfaces. The constructor loads a fixed quantity catalogue, shows the input panel that matches
 * the instrument's interface type and, for a value index other than -1, fills that panel from the
 * stored value and switches to View mode. In View mode any edit reveals an update button. The add
 * and update buttons run a per-interface check, build a ValueParams from the controls in
 * SetMeasurementParams, store it through the instrument's SetValue and redraw the row on the
 * owning devices page. The chosen quantity and unit travel as a "name [unit]" caption on the
 * define button, which is split again and mapped through the catalogue to quantity and unit ids. A
 * blur effect on this window or the main window marks which window sits behind a message box or
 * child window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Media.Effects;
using System.Threading;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_AddMeasurementWindow.xaml
    /// </summary>
    public partial class SmartObserverPlus_AddMeasurementWindow : Window
    {
        #region Constructor + initialization
        /// <summary>
        /// Add is the default value of the AddOrView field. Only FillWindow switches it to View,
        /// and ShowHelpAndReconfigureButton acts only in View mode.
        /// </summary>
        public enum AddOrViewEnum
        {
            Add,
            View
        }
        /// <summary>
        /// Read once while this window is constructed. The cast throws InvalidCastException if the
        /// application's main window is of another type. The window serves as owner and is blurred
        /// and reactivated around every dialog.
        /// </summary>
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Devices page that opened this window. After a measurement is added or updated, its
        /// measurement list, warning text and configuration button are changed.
        /// </summary>
        SmartObserverPlus_DevicesPage Page;
        /// <summary>
        /// Index into Instrument.Values of the measurement being shown, or -1 for a new one.
        /// CheckModbusParams skips this index when looking for an occupied register, so an edited
        /// value is never reported as clashing with itself.
        /// </summary>
        int ValueIndex = -1;
        public SOPInstrument Instrument;
        public AddOrViewEnum AddOrView;
        /// <summary>
        /// Quantity, QtyId, Unit and UnitId hold the current quantity and unit choice. FillWindow
        /// loads them from the stored value, SetMeasurementParams copies Unit, UnitId and QtyId
        /// into the new ValueParams, and GetQtyId and GetUnitId fall back to a "Custom" id kept
        /// here. They are public, and the define-quantity window is constructed with this window
        /// instance.
        /// </summary>
        public string Quantity = "";
        public string QtyId = "";
        public string Unit = "";
        public string UnitId = "";
        /// <summary>
        /// Catalogue filled by FillQuantities. With the parameterless constructor it stays empty,
        /// and then GetQty returns an empty string for every id.
        /// </summary>
        public List<Quantity> Quantities = new List<Quantity>();

        /// <summary>
        /// Creates the window without a page or instrument. Instrument stays null and no panel is
        /// set up, so the handlers that read Instrument need the other constructor.
        /// </summary>
        public SmartObserverPlus_AddMeasurementWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the window up for one instrument: valueIndex -1 opens it for adding, and any other
        /// index shows that entry of instrument.Values. The order matters. FillQuantities must run
        /// before FillWindow because GetQty looks ids up in the catalogue. SetVisibilityOfElements
        /// sets the default selections and hidden conversion fields, which FillWindow then
        /// overwrites for an existing value.
        /// </summary>
        public SmartObserverPlus_AddMeasurementWindow(SmartObserverPlus_DevicesPage page, SOPInstrument instrument, int valueIndex)
        {
            InitializeComponent();
            // As owner, the main window keeps this window above it.
            this.Owner = mw;
            Page = page;
            Instrument = instrument;
            ValueIndex = valueIndex;
            FillQuantities();
            SetVisibilityOfElements();
            FillWindow(Instrument, ValueIndex);
        }


        /// <summary>
        /// Shows one of the five measurement panels according to the interface type and collapses
        /// the other four. A type not listed here leaves every panel's visibility unchanged. For
        /// SDI-12 and Modbus the multiplier and offset fields start hidden; the unit conversion
        /// Checked handlers show them.
        /// </summary>
        private void SetVisibilityOfElements() // Stackpanel msr elements depending on argument instrumentInterface
        {
            switch (Instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    this.stackpanel_sdi12Msr.Visibility = Visibility.Visible;
                    this.stackpanel_modbusMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_analogInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_digitalInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_proprietaryMsr.Visibility = Visibility.Collapsed;
                    this.textblock_sdi12Multiplier.Visibility = Visibility.Collapsed;
                    this.textblock_sdi12Offset.Visibility = Visibility.Collapsed;
                    this.textbox_sdi12Multiplier.Visibility = Visibility.Collapsed;
                    this.textbox_sdi12Offset.Visibility = Visibility.Collapsed;
                    // The first command is the default. FillWindow replaces it for an existing
                    // measurement.
                    this.combobox_sdi12Command.SelectedIndex = 0;
                    break;
                case InterfaceType.MODBUS:
                    this.stackpanel_sdi12Msr.Visibility = Visibility.Collapsed;
                    this.stackpanel_modbusMsr.Visibility = Visibility.Visible;
                    this.stackpanel_analogInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_digitalInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_proprietaryMsr.Visibility = Visibility.Collapsed;
                    this.textblock_modbusMultiplier.Visibility = Visibility.Collapsed;
                    this.textblock_modbusOffset.Visibility = Visibility.Collapsed;
                    this.textbox_modbusMultiplier.Visibility = Visibility.Collapsed;
                    this.textbox_modbusOffset.Visibility = Visibility.Collapsed;
                    // The first register type and data type are the defaults. These indexes are
                    // cast directly to and from the enum values in FillWindow and
                    // SetMeasurementParams.
                    this.combobox_modbusRegisterType.SelectedIndex = 0;
                    this.combobox_modbusDataType.SelectedIndex = 0;
                    break;
                case InterfaceType.ANALOG_IN:
                    this.stackpanel_sdi12Msr.Visibility = Visibility.Collapsed;
                    this.stackpanel_modbusMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_analogInMsr.Visibility = Visibility.Visible;
                    this.stackpanel_digitalInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_proprietaryMsr.Visibility = Visibility.Collapsed;
                    break;
                case InterfaceType.DIGITAL_IN:
                    this.stackpanel_sdi12Msr.Visibility = Visibility.Collapsed;
                    this.stackpanel_modbusMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_analogInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_digitalInMsr.Visibility = Visibility.Visible;
                    this.stackpanel_proprietaryMsr.Visibility = Visibility.Collapsed;
                    // The interface config is cast to ConfigDigitalIn, so a digital-in instrument
                    // must carry that config type. A pulse counter hides the multiplier and
                    // two-point calibration controls, and every other digital type shows them.
                    if (((ConfigDigitalIn)Instrument.InstrumentInterface.Config).Type == TypeDigital.TYPE_DIGITAL_PULSE_COUNTER)
                    {
                        this.textblock_digitalInMultiplier.Visibility = Visibility.Collapsed;
                        this.textbox_digitalInMultiplier.Visibility = Visibility.Collapsed;
                        this.textblock_digitalTwoPointCalibration.Visibility = Visibility.Collapsed;
                        this.button_digitalInTwoPointCalibration.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.textblock_digitalInMultiplier.Visibility = Visibility.Visible;
                        this.textbox_digitalInMultiplier.Visibility = Visibility.Visible;
                        this.textblock_digitalTwoPointCalibration.Visibility = Visibility.Visible;
                        this.button_digitalInTwoPointCalibration.Visibility = Visibility.Visible;
                    }
                    break;
                case InterfaceType.PROPRIETARY:
                    this.stackpanel_sdi12Msr.Visibility = Visibility.Collapsed;
                    this.stackpanel_modbusMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_analogInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_digitalInMsr.Visibility = Visibility.Collapsed;
                    this.stackpanel_proprietaryMsr.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Does nothing for valueIndex -1, which leaves the add layout in place. For an existing
        /// value it swaps the add buttons for the reconfigure buttons, casts the stored ValueDesc
        /// to the subtype that matches the interface, and copies its fields into that panel's
        /// controls.
        /// </summary>
        private void FillWindow(SOPInstrument instrument, int valueIndex)
        {
            if (valueIndex != -1)  // existing measurement
            {
                this.textblock_title.Text = App_LocalizationProvider.GetLocalizedString("t_measurement_properties");
                this.stackpanel_addMsrButtons.Visibility = Visibility.Collapsed;
                this.stackpanel_reconfigureMsrButtons.Visibility = Visibility.Visible;
                // Caption used when the stored quantity id is neither in the catalogue nor
                // "Custom".
                string stringDefine = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish("Define"));
                // instrument.Values must hold an entry at valueIndex; otherwise the list indexer
                // throws here, after the title and buttons have already been switched.
                ValueDesc valuedesc = instrument.Values[valueIndex];
                switch (instrument.InstrumentInterface.Type)
                {
                    case InterfaceType.SDI_12:
                        ValueDescSdi12 valuedescSdi12 = (ValueDescSdi12)valuedesc;  // sdi12 msr props
                        this.textbox_sdi12MsrName.Text = valuedescSdi12.Name;
                        Unit = valuedescSdi12.Unit;
                        UnitId = valuedescSdi12.UUUID;
                        QtyId = valuedescSdi12.UUQID;
                        // GetQty returns the localized catalogue name, or an empty string when the
                        // id is not in the catalogue, as with "Custom". The caption then reads,
                        // for example, "Wind speed [m/s]" for a catalogue quantity. It becomes the
                        // measurement name plus unit for "Custom", and the Define text otherwise.
                        // The same pattern repeats for every interface below.
                        Quantity = GetQty(QtyId);
                        if (Quantity != "")
                            this.button_sdi12DefineQtyAndUnit.Content = Quantity + " [" + Unit + "]";
                        else
                        {
                            // A custom quantity has no catalogue name, so the measurement's own
                            // name takes its place in the caption.
                            if (QtyId != "Custom")
                                this.button_sdi12DefineQtyAndUnit.Content = stringDefine;
                            else
                                this.button_sdi12DefineQtyAndUnit.Content = valuedescSdi12.Name + " [" + Unit + "]";
                        }
                        // The stored flags and the field index go straight into the controls; the
                        // command is matched separately below.
                        this.checkbox_sdi12UseChecksums.IsChecked = valuedescSdi12.Crc;
                        // scrollbar_ValueChanged mirrors this value into the number shown beside
                        // the scrollbar.
                        this.scrollbar_sdi12ResponseFieldIndex.Value = valuedescSdi12.Field;
                        // If checking this box raises checkbox_sdi12UnitConversion_Checked, the
                        // multiplier and offset boxes filled next become visible.
                        this.checkbox_sdi12UnitConversion.IsChecked = valuedescSdi12.UnitConversion;
                        if (valuedescSdi12.UnitConversion)
                        {
                            this.textbox_sdi12Multiplier.Text = valuedescSdi12.Multiplier.ToString();
                            this.textbox_sdi12Offset.Text = valuedescSdi12.Offset.ToString();
                        }
                        // Finds the combobox entry whose text equals the stored command. The loop
                        // has no break, so when texts repeat the last match wins.
                        int indexSdi12Command = -1;
                        for (int i = 0; i < combobox_sdi12Command.Items.Count; i++)
                        {
                            if (((ComboBoxItem)combobox_sdi12Command.Items[i]).Content.ToString() == valuedescSdi12.Command)
                            {
                                indexSdi12Command = i;
                            }
                        }
                        if (indexSdi12Command != -1)
                        {
                            this.combobox_sdi12Command.SelectedIndex = indexSdi12Command;
                        }
                        else
                        {
                            // A command that matches no entry is shown as a custom command: the
                            // last entry is selected and the custom fields reveal the stored text.
                            this.combobox_sdi12Command.SelectedIndex = this.combobox_sdi12Command.Items.Count - 1;
                            this.textblock_sdi12CustomCommand.Visibility = Visibility.Visible;
                            this.textbox_sdi12CustomCommand.Visibility = Visibility.Visible;
                            this.textbox_sdi12CustomCommand.Text = valuedescSdi12.Command;
                        }
                        break;
                    case InterfaceType.MODBUS:  // modbus msr props
                        ValueDescModbus valuedescModbus = (ValueDescModbus)valuedesc;
                        this.textbox_modbusMsrName.Text = valuedescModbus.Name;
                        Unit = valuedescModbus.Unit;
                        UnitId = valuedescModbus.UUUID;
                        QtyId = valuedescModbus.UUQID;
                        Quantity = GetQty(QtyId);
                        if (Quantity != "")
                            this.button_modbusDefineQtyAndUnit.Content = Quantity + " [" + Unit + "]";
                        else
                        {
                            if (QtyId != "Custom")
                                this.button_modbusDefineQtyAndUnit.Content = stringDefine;
                            else
                                this.button_modbusDefineQtyAndUnit.Content = valuedescModbus.Name + " [" + Unit + "]";
                        }
                        // Enum values are used directly as combobox indexes, so the register and
                        // data type items must be listed in enum order. SetMeasurementParams
                        // stores SelectedIndex back the same way.
                        this.combobox_modbusRegisterType.SelectedIndex = (int)valuedescModbus.RegType;
                        this.textbox_modbusRegisterAddress.Text = valuedescModbus.RegAddress.ToString();
                        this.combobox_modbusDataType.SelectedIndex = (int)valuedescModbus.DataType;
                        // Multiplier and offset are filled only when conversion is on. Otherwise
                        // the boxes keep whatever text they had.
                        this.checkbox_modbusUnitConversion.IsChecked = valuedescModbus.UnitConversion;
                        if (valuedescModbus.UnitConversion)
                        {
                            this.textbox_modbusMultiplier.Text = valuedescModbus.Multiplier.ToString();
                            this.textbox_modbusOffset.Text = valuedescModbus.Offset.ToString();
                        }
                        break;
                    case InterfaceType.ANALOG_IN:   // analogin msr props
                        ValueDescAnalogIn valuedescAnalogin = (ValueDescAnalogIn)valuedesc;
                        this.textbox_analogInMsrName.Text = valuedescAnalogin.Name;
                        Unit = valuedescAnalogin.Unit;
                        UnitId = valuedescAnalogin.UUUID;
                        QtyId = valuedescAnalogin.UUQID;
                        Quantity = GetQty(QtyId);
                        if (Quantity != "")
                            this.button_analogInDefineQtyAndUnit.Content = Quantity + " [" + Unit + "]";
                        else
                        {
                            if (QtyId != "Custom")
                                this.button_analogInDefineQtyAndUnit.Content = stringDefine;
                            else
                                this.button_analogInDefineQtyAndUnit.Content = valuedescAnalogin.Name + " [" + Unit + "]";
                        }
                        // Analog inputs have no unit conversion switch, so multiplier and offset
                        // are always filled.
                        this.textbox_analogInMultiplier.Text = valuedescAnalogin.Multiplier.ToString();
                        this.textbox_analogInOffset.Text = valuedescAnalogin.Offset.ToString();
                        break;
                    case InterfaceType.DIGITAL_IN:  // digitalin msr props
                        ValueDescDigitalIn valuedescDigitalin = (ValueDescDigitalIn)valuedesc;
                        this.textbox_digitalInMsrName.Text = valuedescDigitalin.Name;
                        Unit = valuedescDigitalin.Unit;
                        UnitId = valuedescDigitalin.UUUID;
                        QtyId = valuedescDigitalin.UUQID;
                        Quantity = GetQty(QtyId);
                        if (Quantity != "")
                            this.button_digitalInDefineQtyAndUnit.Content = Quantity + " [" + Unit + "]";
                        else
                        {
                            if (QtyId != "Custom")
                                this.button_digitalInDefineQtyAndUnit.Content = stringDefine;
                            else
                                this.button_digitalInDefineQtyAndUnit.Content = valuedescDigitalin.Name + " [" + Unit + "]";
                        }
                        // Reads the digital type again from the instrument's config, the same
                        // source SetVisibilityOfElements used to hide or show the multiplier.
                        ConfigDigitalIn configDigitalIn = (ConfigDigitalIn)instrument.InstrumentInterface.Config;
                        // Parsing the enum's own name back yields the same TypeDigital value as
                        // configDigitalIn.Type.
                        TypeDigital digitalType = (TypeDigital)System.Enum.Parse(typeof(TypeDigital), configDigitalIn.Type.ToString(), false);
                        // For a pulse counter the multiplier box stays hidden and unfilled, which
                        // matches SetVisibilityOfElements.
                        if (digitalType != TypeDigital.TYPE_DIGITAL_PULSE_COUNTER)
                            this.textbox_digitalInMultiplier.Text = valuedescDigitalin.Multiplier.ToString();
                        break;
                    // Proprietary values fill only the name and the quantity caption.
                    case InterfaceType.PROPRIETARY:     // proprietary msr props
                        ValueDescProprietary valuedescProprietary = (ValueDescProprietary)valuedesc;
                        this.textbox_proprietaryMsrName.Text = valuedescProprietary.Name;
                        Unit = valuedescProprietary.Unit;
                        UnitId = valuedescProprietary.UUUID;
                        QtyId = valuedescProprietary.UUQID;
                        Quantity = GetQty(QtyId);
                        if (Quantity != "")
                            this.button_proprietaryDefineQtyAndUnit.Content = Quantity + " [" + Unit + "]";
                        else
                        {
                            if (QtyId != "Custom")
                                this.button_proprietaryDefineQtyAndUnit.Content = stringDefine;
                            else
                                this.button_proprietaryDefineQtyAndUnit.Content = valuedescProprietary.Name + " [" + Unit + "]";
                        }
                        break;
                }
                // AddOrView becomes View only after every control has been filled. Change handlers
                // raised during filling therefore still see Add and leave the update button
                // hidden, and the button is also collapsed here explicitly.
                this.button_updateMsrProps.Visibility = Visibility.Collapsed;
                AddOrView = AddOrViewEnum.View;
            }
        }
        #endregion Constructor + initialization

        #region Events

        /// <summary>
        /// Shared by the text boxes. Any edit in View mode reveals the update button.
        /// </summary>
        private void textbox_textChanged(object sender, TextChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
        }

        /// <summary>
        /// Shared by the register type and data type comboboxes, with the same effect as a text
        /// edit.
        /// </summary>
        private void combobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
        }

        /// <summary>
        /// Besides marking a change, switches between the response field index, used for listed
        /// commands, and the custom command text box. It also sets the highest field index the
        /// scrollbar allows for the selected command.
        /// </summary>
        private void combobox_sdi12Command_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            ComboBoxItem selectedItem = (ComboBoxItem)combobox_sdi12Command.SelectedItem;
            // The custom entry is recognised by its localized text, so the item's content must
            // equal the current language's "t_custom_command" string.
            if (selectedItem.Content.ToString() != App_LocalizationProvider.GetLocalizedString("t_custom_command"))
            {
                this.textblock_sdi12ResponseFieldIndex.Visibility = Visibility.Visible;
                this.stackpanel_sdi12ResponseFieldIndex.Visibility = Visibility.Visible;
                // The label after the field index label gets a top margin of 30 while the field
                // index row is shown, and 8 while it is hidden.
                SetMarginOfNextElement(this.stackpanel_sdi12MsrNames, this.textblock_sdi12ResponseFieldIndex, new Thickness(0, 30, 0, 0));
                this.textblock_sdi12CustomCommand.Visibility = Visibility.Collapsed;
                this.textbox_sdi12CustomCommand.Visibility = Visibility.Collapsed;
                // A listed command whose text starts with "M" caps the field index at 9. A command
                // starting with any other letter allows up to 99. The label beside the scrollbar
                // shows the same maximum.
                if (selectedItem.Content.ToString().StartsWith("M"))
                {
                    this.scrollbar_sdi12ResponseFieldIndex.Maximum = 9;
                    this.textblock_sdi12ResponseFieldIndexMaxValue.Text = "9";
                }
                else
                {
                    this.scrollbar_sdi12ResponseFieldIndex.Maximum = 99;
                    this.textblock_sdi12ResponseFieldIndexMaxValue.Text = "99";
                }
            }
            else
            {
                this.textblock_sdi12ResponseFieldIndex.Visibility = Visibility.Collapsed;
                this.stackpanel_sdi12ResponseFieldIndex.Visibility = Visibility.Collapsed;
                // The field index scrollbar keeps its value while hidden. SetMeasurementParams
                // still stores it for a custom command.
                SetMarginOfNextElement(this.stackpanel_sdi12MsrNames, this.textblock_sdi12ResponseFieldIndex, new Thickness(0, 8, 0, 0));
                this.textblock_sdi12CustomCommand.Visibility = Visibility.Visible;
                this.textbox_sdi12CustomCommand.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Finds child in parent and sets the margin of the child that follows it. The loop stops
        /// one short of the last child, so a child in last place has no follower and nothing
        /// changes. A child that is not found also changes nothing.
        /// </summary>
        private void SetMarginOfNextElement(StackPanel parent, TextBlock child, Thickness thickenss)
        {
            for (int i = 0; i < parent.Children.Count - 1; i++)
            {
                // Every child inspected, and its follower, is cast to TextBlock, so the panel is
                // expected to hold only TextBlocks up to that point.
                if ((TextBlock)parent.Children[i] == child)
                {
                    ((TextBlock)parent.Children[i + 1]).Margin = thickenss;
                    break;
                }
            }
        }

        /// <summary>
        /// Plain checkboxes only mark a change in View mode.
        /// </summary>
        private void checkbox_Checked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
        }

        /// <summary>
        /// Unchecking marks a change the same way checking does.
        /// </summary>
        private void checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
        }

        /// <summary>
        /// Turning unit conversion on shows the multiplier and offset fields that
        /// SetVisibilityOfElements hid. CheckSdi12Params uses their visibility to decide whether to
        /// validate them.
        /// </summary>
        private void checkbox_sdi12UnitConversion_Checked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            this.textblock_sdi12Multiplier.Visibility = Visibility.Visible;
            this.textblock_sdi12Offset.Visibility = Visibility.Visible;
            this.textbox_sdi12Multiplier.Visibility = Visibility.Visible;
            this.textbox_sdi12Offset.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the fields again. With the checkbox off, SetMeasurementParams stores multiplier 1
        /// and offset 0, whatever the hidden boxes still contain.
        /// </summary>
        private void checkbox_sdi12UnitConversion_Unchecked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            this.textblock_sdi12Multiplier.Visibility = Visibility.Collapsed;
            this.textblock_sdi12Offset.Visibility = Visibility.Collapsed;
            this.textbox_sdi12Multiplier.Visibility = Visibility.Collapsed;
            this.textbox_sdi12Offset.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Modbus counterpart of the SDI-12 handler. CheckModbusParams does not read these fields,
        /// so their text is first checked when SetMeasurementParams parses it.
        /// </summary>
        private void checkbox_modbusUnitConversion_Checked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            this.textblock_modbusMultiplier.Visibility = Visibility.Visible;
            this.textblock_modbusOffset.Visibility = Visibility.Visible;
            this.textbox_modbusMultiplier.Visibility = Visibility.Visible;
            this.textbox_modbusOffset.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hiding leaves the text in place. With the checkbox off, SetMeasurementParams ignores it
        /// and stores 1 and 0.
        /// </summary>
        private void checkbox_modbusUnitConversion_Unchecked(object sender, RoutedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            this.textblock_modbusMultiplier.Visibility = Visibility.Collapsed;
            this.textblock_modbusOffset.Visibility = Visibility.Collapsed;
            this.textbox_modbusMultiplier.Visibility = Visibility.Collapsed;
            this.textbox_modbusOffset.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the scrollbar's value as a whole number in the panel next to it.
        /// </summary>
        private void scrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelpAndReconfigureButton(element);
            ScrollBar scrollbar = (ScrollBar)sender;
            // Convert.ToInt32 rounds to the nearest integer, with halves to even, so 3.6 shows as
            // 4 and 2.5 as 2. SetMeasurementParams uses the same conversion when it stores the
            // field index.
            int value = Convert.ToInt32(scrollbar.Value);
            StackPanel parent = (StackPanel)scrollbar.Parent;
            // Expected layout: the scrollbar's parent StackPanel has a second child StackPanel,
            // whose second child is the value TextBlock. With a single child nothing is updated.
            if (parent.Children.Count > 1)
            {
                TextBlock text = (TextBlock)((StackPanel)parent.Children[1]).Children[1];
                text.Text = value.ToString(); // Update StackPanel's value
            }
        }

        /// <summary>
        /// In View mode any change shows the update button. In Add mode the call has no effect,
        /// because a new measurement is saved through the confirm button.
        /// </summary>
        private void ShowHelpAndReconfigureButton(FrameworkElement element)
        {
            if (AddOrView == AddOrViewEnum.View)
            {
                this.button_updateMsrProps.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Validates the panel for the instrument's interface, then appends the measurement and
        /// adds its row on the page.
        /// </summary>
        private void button_confirmAddMsr_Clicked(object sender, RoutedEventArgs e)
        {
            Boolean allValid = false;
            switch (Instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    allValid = CheckSdi12Params();
                    break;
                case InterfaceType.MODBUS:
                    allValid = CheckModbusParams();
                    break;
                case InterfaceType.ANALOG_IN:
                    allValid = CheckAnalogInParams();
                    break;
                case InterfaceType.DIGITAL_IN:
                    allValid = CheckDigitalInParams();
                    break;
                case InterfaceType.PROPRIETARY:
                    allValid = CheckProprietaryParams();
                    break;
            }
            // The failing validator has already blurred this window for its message. Here that
            // blur is removed, the main window stays blurred behind, and this window is focused
            // again so the input can be corrected.
            if (!allValid)
            {
                mw.Effect = new BlurEffect();
                this.Effect = null;
                this.Activate();
                return;
            }
            // insertAt -1 marks a new value. A null result means a multiplier or offset text
            // failed to parse; its message has been shown, and this window stays open.
            ValueParams msr = SetMeasurementParams(Instrument, -1);
            if (msr != null)
            {
                this.Close();
                // Instrument.Values.Count - 1 is read after SetValue has run, so it indexes the
                // last entry of the list.
                Page.AddMeasurementToStackPanel(Instrument, -1, Instrument.Values.Count - 1);
                // After any change the page shows its warning text and enables its configuration
                // update button.
                this.Page.textblock_warning.Visibility = Visibility.Visible;
                this.Page.button_updateConfiguration.IsEnabled = true;
                mw.Effect = null;
                mw.Activate();
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure, each blurring this window and showing
        /// one message: the name is not empty, a quantity is defined, a custom command ends in "!",
        /// and, only while the multiplier box is visible, both conversion texts are non-empty
        /// floats.
        /// </summary>
        private bool CheckSdi12Params()
        {
            bool allValid = true;
            if (textbox_sdi12MsrName.Text == "")
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_msr_name_and_unit_warning"));
                return false;
            }
            // A quantity counts as undefined while the button still shows the localized "t_define"
            // text. Any other caption passes.
            if (this.button_sdi12DefineQtyAndUnit.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_define"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_define_qty_and_unit"));
                return false;
            }
            ComboBoxItem item = (ComboBoxItem)combobox_sdi12Command.SelectedItem;
            // Only the final character is checked. "aXY!" passes and "aXY" fails.
            if (item.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_custom_command") && !textbox_sdi12CustomCommand.Text.EndsWith("!"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_custom_command_warning"));
                return false;
            }
            // Visibility is used instead of the checkbox state. The unit conversion handlers keep
            // the two in step.
            if (this.textbox_sdi12Multiplier.Visibility == Visibility.Visible)
            {
                // Empty texts are rejected explicitly, and both texts must also parse through
                // App_RegexFloatMatch.IsFloat. The parsed numbers are discarded, because
                // SetMeasurementParams parses them again.
                bool bothTextboxesNotEmpty = (this.textbox_sdi12Multiplier.Text == "" || this.textbox_sdi12Offset.Text == "") ? false : true;
                double multiplier = 0;
                double offset = 0;
                Boolean floatsAreValid = App_RegexFloatMatch.IsFloat(this.textbox_sdi12Multiplier.Text, out multiplier) && App_RegexFloatMatch.IsFloat(this.textbox_sdi12Offset.Text, out offset);
                if (!(bothTextboxesNotEmpty && floatsAreValid))
                {
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_multiplier_and_offset_warning"));
                    return false;
                }
            }
            return allValid;
        }
        /// <summary>
        /// Checks in order: the name is not empty, a quantity is defined, the register address is
        /// an integer from 0 to 65535, and no other measurement of this instrument uses the same
        /// register type and address.
        /// </summary>
        private bool CheckModbusParams()
        {
            bool allValid = true;
            if (textbox_modbusMsrName.Text == "")
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_msr_name_and_unit_warning"));
                return false;
            }
            if (this.button_modbusDefineQtyAndUnit.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_define"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_define_qty_and_unit"));
                return false;
            }
            var portRange = default(long);
            // Parsing as long lets values such as 70000 or -1 parse and then fail the range check.
            // Text such as "12a", or a number too large for long, fails the parse. Both paths show
            // the same range message and clear the blur themselves.
            if (long.TryParse(textbox_modbusRegisterAddress.Text, out portRange))
            {
                // A register address is 16 bits, 0 through 65535.
                if (portRange >= 0 && portRange <= 65535)
                {
                    allValid = true;
                }
                else
                {
                    allValid = false;
                    this.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_address_range"));
                    this.Effect = null;
                    return false;
                }
            }
            else
            {
                allValid = false;
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_modbus_address_range"));
                this.Effect = null;
                return false;
            }
            // In add mode ValueIndex is -1, so every existing value is compared. In View mode the
            // edited value is skipped. Example: if another value uses holding register 40 and the
            // user enters 40 with the holding type selected, the check fails.
            for (int i = 0; i < Instrument.Values.Count; i++)
            {
                if (i != ValueIndex)
                {
                    // Each value of the instrument is cast to ValueDescModbus.
                    ValueDescModbus measurement = (ValueDescModbus)Instrument.Values[i];
                    ComboBoxItem comboboxRegType = (ComboBoxItem)combobox_modbusRegisterType.SelectedItem;
                    // The register type is read from the selected item's text through Enum.Parse,
                    // ignoring case, so each item's text must be a RegType name. The address has
                    // already passed the range check, so Convert.ToInt32 receives a value from 0
                    // to 65535.
                    if (measurement.RegType == (RegType)Enum.Parse(typeof(RegType), comboboxRegType.Content.ToString(), true) && measurement.RegAddress == Convert.ToInt32(textbox_modbusRegisterAddress.Text)) // reg type and address already occupied
                    {
                        string registerType = "";
                        // Only INPUT and HOLDING have a phrase. For any other register type the
                        // message starts with an empty string.
                        switch (measurement.RegType)
                        {
                            case RegType.INPUT:
                                registerType = App_LocalizationProvider.GetLocalizedString("t_an_input_register");
                                break;
                            case RegType.HOLDING:
                                registerType = App_LocalizationProvider.GetLocalizedString("t_a_holding_register");
                                break;
                        }
                        this.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", registerType + " " + App_LocalizationProvider.GetLocalizedString("t_selected_address_occupied"));
                        this.Effect = null;
                        return false;
                    }
                }
            }

            return allValid;
        }
        /// <summary>
        /// Checks only that a quantity is defined. Multiplier and offset are parsed later in
        /// SetMeasurementParams, which shows its own message and returns null if they fail.
        /// </summary>
        private bool CheckAnalogInParams()
        {
            bool allValid = true;
            if (this.button_analogInDefineQtyAndUnit.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_define"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_define_qty_and_unit"));
                return false;
            }

            return allValid;
        }
        /// <summary>
        /// Same single check as for analog input. The multiplier is parsed in SetMeasurementParams,
        /// and only while its box is visible.
        /// </summary>
        private bool CheckDigitalInParams()
        {
            bool allValid = true;
            if (this.button_digitalInDefineQtyAndUnit.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_define"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_define_qty_and_unit"));
                return false;
            }

            return allValid;
        }

        /// <summary>
        /// Proprietary measurements carry no conversion values, so the quantity is the only thing
        /// to check.
        /// </summary>
        private bool CheckProprietaryParams()
        {
            bool allValid = true;
            if (this.button_proprietaryDefineQtyAndUnit.Content.ToString() == App_LocalizationProvider.GetLocalizedString("t_define"))
            {
                this.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_define_qty_and_unit"));
                return false;
            }

            return allValid;
        }

        /// <summary>
        /// Parses text as a double through App_RegexFloatMatch.IsFloat and narrows it to float.
        /// result is assigned even when parsing fails, so callers must test the return value. A
        /// double beyond float range becomes infinity through Convert.ToSingle instead of failing.
        /// </summary>
        private bool CheckUnitConversionTextBoxes(string text, out float result)
        {
            double tmpResult = 0;
            bool noError = App_RegexFloatMatch.IsFloat(text, out tmpResult);
            result = Convert.ToSingle(tmpResult);
            return noError;
        }

        /// <summary>
        /// Builds a ValueParams from the panel for the instrument's interface and passes it to
        /// instrument.SetValue at insertAt: -1 for a new value, otherwise the index being replaced.
        /// It returns null without calling SetValue when a multiplier or offset text fails to
        /// parse. In that case it shows a message, unblurs this window and blurs the main window
        /// again, so this dialog stays in front.
        /// </summary>
        public ValueParams SetMeasurementParams(SOPInstrument instrument, int insertAt)
        {
            // Unit and ids start from the fields, and each case below then recomputes UUQID and
            // UUUID from the define button's caption.
            ValueParams msr = new ValueParams();
            msr.Unit = Unit;
            msr.UUUID = UnitId;
            msr.UUQID = QtyId;
            // An edited value keeps its measurement ID; SetValue creates one only for a new value.
            if (insertAt != -1)
                msr.MSRID = (instrument.Values[insertAt] as ValueDescMeasured)?.MsrID;
            float multiplier = 0;
            float offset = 0;
            string qtyUnit = "";
            switch (instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    msr.Name = textbox_sdi12MsrName.Text;
                    qtyUnit = this.button_sdi12DefineQtyAndUnit.Content.ToString();
                    // The caption "Air temperature [°C]" splits into "Air temperature" and "[°C]".
                    // The brackets stay on the unit part; GetUnitId compares it with "[°C]".
                    string[] qtyAndUnit = GetQtyAndUnit(qtyUnit);
                    // GetQtyId and GetUnitId both keep "Custom" when the field holds it, so a
                    // custom quantity without a catalogue match stays custom.
                    msr.UUQID = GetQtyId(qtyAndUnit[0]);
                    msr.UUUID = GetUnitId(qtyAndUnit[0], qtyAndUnit[1]);
                    // The custom command box is visible exactly while the custom entry is
                    // selected, so its text takes the place of the combobox item.
                    if (this.textbox_sdi12CustomCommand.Visibility == Visibility.Visible)
                    {
                        msr.Command = this.textbox_sdi12CustomCommand.Text.ToString();
                    }
                    else
                    {
                        ComboBoxItem item = (ComboBoxItem)combobox_sdi12Command.SelectedItem;
                        msr.Command = item.Content.ToString();
                    }
                    // The checkbox states are cast from bool?, so each box must be checked or
                    // unchecked, never indeterminate.
                    msr.Crc = (bool)this.checkbox_sdi12UseChecksums.IsChecked;
                    // The scrollbar value is rounded to an int the same way as the number shown
                    // beside it.
                    msr.Field = Convert.ToInt32(this.scrollbar_sdi12ResponseFieldIndex.Value);
                    msr.UnitConversion = (bool)this.checkbox_sdi12UnitConversion.IsChecked;

                    // With conversion off the multiplier is stored as 1 and the offset as 0,
                    // whatever the hidden boxes contain.
                    if (msr.UnitConversion == true)
                    {
                        // CheckSdi12Params already validated both texts while they were visible.
                        // Parsing them again here yields the float values, and && stops at the
                        // first box that fails.
                        if (CheckUnitConversionTextBoxes(this.textbox_sdi12Multiplier.Text, out multiplier) && CheckUnitConversionTextBoxes(this.textbox_sdi12Offset.Text, out offset))
                        {
                            msr.Multiplier = (float)multiplier;
                            msr.Offset = offset;
                        }
                        else
                        {
                            this.Effect = new BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_multiplier_and_offset_warning"));
                            this.Effect = null;
                            mw.Effect = new BlurEffect();
                            return null;
                        }
                    }
                    else
                    {
                        msr.Multiplier = 1f;
                        msr.Offset = 0f;
                    }
                    break;
                case InterfaceType.MODBUS:
                    msr.Name = textbox_modbusMsrName.Text;
                    qtyUnit = this.button_modbusDefineQtyAndUnit.Content.ToString();
                    qtyAndUnit = GetQtyAndUnit(qtyUnit);
                    msr.UUQID = GetQtyId(qtyAndUnit[0]);
                    msr.UUUID = GetUnitId(qtyAndUnit[0], qtyAndUnit[1]);
                    // The combobox indexes are stored as register type and data type, mirroring
                    // FillWindow's casts.
                    msr.RegType = this.combobox_modbusRegisterType.SelectedIndex;
                    // CheckModbusParams has already limited this text to 0 through 65535.
                    msr.RegAddress = Convert.ToInt32(this.textbox_modbusRegisterAddress.Text);
                    msr.DataType = this.combobox_modbusDataType.SelectedIndex;
                    msr.UnitConversion = (bool)this.checkbox_modbusUnitConversion.IsChecked;
                    // Same conversion rule as SDI-12: parsed multiplier and offset when the box is
                    // checked, otherwise 1 and 0.
                    if (msr.UnitConversion == true)
                    {
                        if (CheckUnitConversionTextBoxes(this.textbox_modbusMultiplier.Text, out multiplier) && CheckUnitConversionTextBoxes(this.textbox_modbusOffset.Text, out offset))
                        {
                            msr.Multiplier = (float)multiplier;
                            msr.Offset = offset;
                        }
                        else
                        {
                            this.Effect = new BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_multiplier_and_offset_warning"));
                            this.Effect = null;
                            mw.Effect = new BlurEffect();
                            return null;
                        }
                    }
                    else
                    {
                        msr.Multiplier = 1;
                        msr.Offset = 0;
                    }
                    break;
                case InterfaceType.ANALOG_IN:
                    msr.Name = textbox_analogInMsrName.Text;
                    qtyUnit = this.button_analogInDefineQtyAndUnit.Content.ToString();
                    qtyAndUnit = GetQtyAndUnit(qtyUnit);
                    msr.UUQID = GetQtyId(qtyAndUnit[0]);
                    msr.UUUID = GetUnitId(qtyAndUnit[0], qtyAndUnit[1]);
                    // Analog input always stores a multiplier and an offset because it has no
                    // conversion switch.
                    if (CheckUnitConversionTextBoxes(this.textbox_analogInMultiplier.Text, out multiplier) && CheckUnitConversionTextBoxes(this.textbox_analogInOffset.Text, out offset))
                    {
                        msr.Multiplier = multiplier;
                        msr.Offset = offset;
                    }
                    else
                    {
                        this.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_multiplier_and_offset_warning"));
                        this.Effect = null;
                        mw.Effect = new BlurEffect();
                        return null;
                    }
                    break;
                case InterfaceType.DIGITAL_IN:
                    msr.Name = textbox_digitalInMsrName.Text;
                    qtyUnit = this.button_digitalInDefineQtyAndUnit.Content.ToString();
                    qtyAndUnit = GetQtyAndUnit(qtyUnit);
                    msr.UUQID = GetQtyId(qtyAndUnit[0]);
                    msr.UUUID = GetUnitId(qtyAndUnit[0], qtyAndUnit[1]);
                    // The multiplier box is hidden for pulse counters, which then store multiplier
                    // 1. No offset is set for digital inputs.
                    if (this.textbox_digitalInMultiplier.Visibility == Visibility.Visible)
                    {
                        if (CheckUnitConversionTextBoxes(this.textbox_digitalInMultiplier.Text, out multiplier))
                        {
                            msr.Multiplier = multiplier;
                        }
                        else
                        {
                            this.Effect = new BlurEffect();
                            App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_multiplier_warning"));
                            this.Effect = null;
                            mw.Effect = new BlurEffect();
                            return null;
                        }
                    }
                    else
                    {
                        msr.Multiplier = 1;
                    }
                    break;
                case InterfaceType.PROPRIETARY:
                    // Proprietary values store only their name and ids. Multiplier and offset are
                    // not set here.
                    msr.Name = textbox_proprietaryMsrName.Text;
                    qtyUnit = this.button_proprietaryDefineQtyAndUnit.Content.ToString();
                    qtyAndUnit = GetQtyAndUnit(qtyUnit);
                    msr.UUQID = GetQtyId(qtyAndUnit[0]);
                    msr.UUUID = GetUnitId(qtyAndUnit[0], qtyAndUnit[1]);
                    break;
            }
            // Reached only when every parse above succeeded. The value is stored at the same
            // insertAt the caller passed.
            instrument.SetValue(msr, insertAt);
            return msr;
        }

        /// <summary>
        /// Splits a caption into the text before a trailing bracketed unit and that unit with its
        /// brackets kept.
        /// </summary>
        private string[] GetQtyAndUnit(string qtyandunit)
        {
            string[] qtyAndUnit = new string[2];
            // Example: "Carbon Dioxide (CO₂) [ppm]" gives "Carbon Dioxide (CO₂)" and "[ppm]". A
            // caption without a trailing bracket, such as the Define text, gives the whole trimmed
            // caption and "". Empty brackets "[]" do not satisfy the unit group, so they stay in
            // the name part.
            var match = System.Text.RegularExpressions.Regex.Match(qtyandunit, @"^(.*?)\s*(\[[^\]]+\])?$");

            var part1 = match.Groups[1].Value.Trim();
            // If the caption holds a line break the pattern fails. Groups[1] is then empty and
            // Groups[2] does not succeed, so both parts come back empty.
            var bracketedPart = match.Groups[2].Success ? match.Groups[2].Value : "";
            qtyAndUnit[0] = part1;
            qtyAndUnit[1] = bracketedPart;
            return qtyAndUnit;
        }

        /// <summary>
        /// Finds the instrument by reference in the page's SOPInstruments and reads the panel at
        /// the same index in stackpanel_devices, so the two lists must stay in the same order. It
        /// returns true when any measurement button of that device shows exactly msrNameAndUnit,
        /// such as "Wind speed [m/s]".
        /// </summary>
        private bool hasReadOnlyMeasurement(SOPInstrument instrument, string msrNameAndUnit)
        {
            bool containsWrongMsr = false;
            for (int i = 0; i < Page.SOPInstruments.Count; i++)
            {
                if (Page.SOPInstruments[i] == instrument)
                {
                    StackPanel device = (StackPanel)Page.stackpanel_devices.Children[i];
                    // Side effect: each time the matching device panel is inspected, its margin is
                    // set to 15 on the right and 10 at the bottom.
                    device.Margin = new Thickness(0, 0, 15, 10);
                    // Expected layout: the device panel's third child holds one StackPanel per
                    // measurement, whose first child is the caption button.
                    StackPanel measurements = (StackPanel)device.Children[2];
                    for (int j = 0; j < measurements.Children.Count; j++)
                    {
                        string msrButton = ((Button)((StackPanel)measurements.Children[j]).Children[0]).Content.ToString();
                        if (msrButton == msrNameAndUnit)  // readonly == non editable msr names/units
                        {
                            containsWrongMsr = true;
                            // Only the inner loop stops here. The outer loop keeps scanning
                            // instruments, but it matches only the one equal to instrument.
                            break;
                        }
                    }
                }
            }
            return containsWrongMsr;
        }

        #region Help events
        /// <summary>
        /// Closes without storing anything. The main window loses its blur and gets focus back.
        /// </summary>
        private void button_cancelAddMsr_Clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Runs the same validation as adding, then replaces the value at ValueIndex and redraws
        /// its row in place.
        /// </summary>
        private void button_updateMsrProps_Clicked(object sender, RoutedEventArgs e)
        {
            Boolean allValid = false;
            switch (Instrument.InstrumentInterface.Type)
            {
                case InterfaceType.SDI_12:
                    allValid = CheckSdi12Params();
                    break;
                case InterfaceType.MODBUS:
                    allValid = CheckModbusParams();
                    break;
                case InterfaceType.ANALOG_IN:
                    allValid = CheckAnalogInParams();
                    break;
                case InterfaceType.DIGITAL_IN:
                    allValid = CheckDigitalInParams();
                    break;
                case InterfaceType.PROPRIETARY:
                    allValid = CheckProprietaryParams();
                    break;
            }
            if (!allValid)
            {
                mw.Effect = new BlurEffect();
                this.Effect = null;
                this.Activate();
                return;
            }
            // A null result means a conversion text failed to parse. The window stays open with
            // the main window blurred.
            ValueParams measurement = SetMeasurementParams(Instrument, ValueIndex);
            if (measurement != null)
            {
                // Both index arguments are ValueIndex because the edited value keeps its position
                // in instrument.Values.
                Page.AddMeasurementToStackPanel(Instrument, ValueIndex, ValueIndex);
                // The UI thread pauses for 250 ms here before the window closes, and no input is
                // processed meanwhile.
                System.Threading.Thread.Sleep(250);
                this.Close();
                // The main window is blurred only while the confirmation message is up, then
                // cleared and focused.
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_measurement_properties_updated"));
                mw.Effect = null;
                mw.Activate();
                this.Page.textblock_warning.Visibility = Visibility.Visible;
                this.Page.button_updateConfiguration.IsEnabled = true;
            }
        }

        /// <summary>
        /// A visible update button means an edit made in View mode has not been saved, so the user
        /// is asked before it is discarded. Answering No keeps the window open and removes its
        /// blur. Without pending edits the window simply closes.
        /// </summary>
        private void button_closeMsrProps_Clicked(object sender, RoutedEventArgs e)
        {
            if (button_updateMsrProps.Visibility == Visibility.Visible)
            {
                this.Effect = new BlurEffect();
                if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_close_window_without_saving"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
                {
                    this.Close();
                    mw.Effect = null;
                    mw.Activate();
                    return;
                }
                else
                {
                    this.Effect = null;
                    return;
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
        /// Blurs this window and opens the quantity and unit window non-modally, passing this
        /// instance. Show returns at once, so this handler ends while the child window is still
        /// open.
        /// </summary>
        private void button_defineQtyAndUnit_Clicked(object sender, RoutedEventArgs e)
        {
            this.Effect = new BlurEffect();
            SmartObserverPlus_DefineQuantityAndUnitWindow defineQtyAndUnitWindow = new SmartObserverPlus_DefineQuantityAndUnitWindow(this);
            defineQtyAndUnitWindow.Show();
        }

        /// <summary>
        /// Shows the help for the label that sits in the same row as the input that was clicked.
        /// </summary>
        private void previewMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            ShowHelp(element);
        }

        /// <summary>
        /// Relies on a two-column layout: the input sits in a StackPanel, and the first child of
        /// that panel's parent is a StackPanel of labels in the same order. The input's position
        /// picks the label at the same position; a click on the third input shows the third label's
        /// help. If the element is not found, index stays -1 and the help does not change.
        /// </summary>
        private void ShowHelp(FrameworkElement element)
        {
            // The new StackPanel is replaced in both branches below.
            StackPanel parent = new StackPanel();
            if (element.GetType() == typeof(ScrollBar))
            {
                // Scrollbars sit one panel deeper, inside their own StackPanel, so their
                // grandparent is the row panel.
                parent = (StackPanel)((StackPanel)element.Parent).Parent;
            }
            else
            {
                parent = (StackPanel)element.Parent;
            }
            StackPanel grandParent = (StackPanel)((StackPanel)parent.Parent).Children[0];
            int index = -1;
            for (int i = 0; i < parent.Children.Count; i++)
            {
                if ((FrameworkElement)parent.Children[i] == element)
                {
                    index = i;
                }
            }
            // Nothing is shown if the label panel has no child at index.
            for (int j = 0; j < grandParent.Children.Count; j++)
            {
                if (j == index)
                {
                    TextBlock textblock = (TextBlock)grandParent.Children[j];
                    ShowHelpText(textblock);
                }
            }
        }

        /// <summary>
        /// Clicking a label shows its help directly.
        /// </summary>
        private void textblock_previewMouseDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            TextBlock textblock = (TextBlock)sender;
            ShowHelpText(textblock);
        }

        /// <summary>
        /// Maps a label's XAML name to a pair of localization keys for the help title and text.
        /// Several labels share keys, for example every two-point calibration label and every
        /// quantity and unit label.
        /// </summary>
        private void ShowHelpText(TextBlock textblock)
        {
            switch (textblock.Name)
            {
                case "textblock_sdi12MsrName":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_msr_name_help");
                    break;
                case "textblock_sdi12QtyAndUnit":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_qty_and_unit");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_qty_and_unit_help");
                    break;
                case "textblock_sdi12Command":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_sdi12_command");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_command_help");
                    break;
                case "textblock_sdi12CustomCommand":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_custom_command2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_custom_command_help");
                    break;
                case "textblock_sdi12ResponseFieldIndex":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_response_field_index");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_response_field_index_help");
                    break;
                case "textblock_sdi12UseChecksums":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_use_checksums");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_use_checksums_help");
                    break;
                case "textblock_sdi12UnitConversion":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_unit_conversion");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_unit_conversion_help");
                    break;
                case "textblock_sdi12Multiplier":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_multiplier2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_multiplier_help");
                    break;
                case "textblock_sdi12Offset":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_offset2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_sdi12_offset_help");
                    break;
                case "textblock_sdi12TwoPointCalibration":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_two_point_calibration");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_two_point_calibration_help");
                    break;
                case "textblock_modbusMsrName":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_msr_name_help");
                    break;
                case "textblock_modbusQtyAndUnit":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_qty_and_unit");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_qty_and_unit_help");
                    break;
                case "textblock_modbusRegisterType":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_register_type2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_reg_type_help");
                    break;
                case "textblock_modbusRegisterAddress":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_register_address");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_reg_address_help");
                    break;
                case "textblock_modbusDataType":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_data_type");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_data_type_help");
                    break;
                case "textblock_modbusUnitConversion":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_unit_conversion");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_unit_conversion_help");
                    break;
                case "textblock_modbusMultiplier":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_multiplier2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_multiplier_help");
                    break;
                case "textblock_modbusOffset":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_offset2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_modbus_offset_help");
                    break;
                case "textblock_modbusTwoPointCalibration":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_two_point_calibration");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_two_point_calibration_help");
                    break;
                case "textblock_analogInMsrName":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_analog_in_msr_name_help");
                    break;
                case "textblock_analogInQtyAndUnit":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_qty_and_unit");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_qty_and_unit_help");
                    break;
                case "textblock_analogInMultiplier":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_multiplier2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_analog_in_multiplier_help");
                    break;
                case "textblock_analogInOffset":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_offset2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_analog_in_offset_help");
                    break;
                case "textblock_analogInTwoPointCalibration":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_two_point_calibration");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_two_point_calibration_help");
                    break;
                case "textblock_digitalInMsrName":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_digital_in_msr_name_help");
                    break;
                case "textblock_digitalInQtyAndUnit":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_qty_and_unit");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_qty_and_unit_help");
                    break;
                case "textblock_digitalInMultiplier":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_multiplier2");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_digital_in_multiplier_help");
                    break;
                case "textblock_digitalTwoPointCalibration":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_two_point_calibration");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_two_point_calibration_help");
                    break;
                case "textblock_proprietaryMsrName":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_digital_in_msr_name_help");
                    break;
                case "textblock_proprietaryDefineQtyAndUnit":
                    App_LocalizationProvider.SetContentID(this.textblock_helpTitle, "t_qty_and_unit");
                    App_LocalizationProvider.SetContentID(this.textblock_helpText, "t_qty_and_unit_help");
                    break;
                // Any label name not listed clears both help fields.
                default:
                    this.textblock_helpTitle.Text = "";
                    this.textblock_helpText.Text = "";
                    break;
            }
        }
        /// <summary>
        /// Opens the calibration window non-modally with this instance and blurs this window, as
        /// the define button does.
        /// </summary>
        private void button_twoPointCalibrationClicked(object sendre, RoutedEventArgs e)
        {
            this.Effect = new BlurEffect();
            SmartObserverPlus_TwoPointCalibrationWindow twoPointCalibrationWindow = new SmartObserverPlus_TwoPointCalibrationWindow(this);
            twoPointCalibrationWindow.Show();
        }

        /// <summary>
        /// Fills the catalogue. Each entry holds a display name, a category, a quantity id, and two
        /// parallel arrays of unit symbols and unit ids at matching positions; GetUnitId depends on
        /// that alignment. The names are English strings that GetQty and GetQtyId translate through
        /// localization keys. Each call appends, so a second call would duplicate every entry.
        /// </summary>
        private void FillQuantities()
        {
            // Unit ids depend on the quantity as well as the symbol: "°C" maps to "degC" here but
            // to "degree_celsius" for Temperature. This is why GetUnitId takes the quantity name
            // as well as the unit.
            Quantities.Add(new Quantity("Air temperature", "Meteorology", "AIRTEMP", new string[] { "°C", "K", "°F" }, new string[] { "degC", "Kelvin", "degF" }));
            Quantities.Add(new Quantity("Turbidity NTU", "Water quality", "TURBIDNTU", new string[] { "NTU" }, new string[] { "nephelometric_turbidity_unit" }));
            Quantities.Add(new Quantity("Turbidity FNU", "Water quality", "TURBIDFNU", new string[] { "FNU" }, new string[] { "formazin_nephelometric_unit" }));
            Quantities.Add(new Quantity("Air quality index (AQI)", "Air quality", "AIRQUAL", new string[] { "AQI" }, new string[] { "air_quality_index" }));
            // Wind speed's "km/h" at index 1 pairs with "kilometer_per_hour" at index 1 of the id
            // array.
            Quantities.Add(new Quantity("Wind speed", "Meteorology", "WINDSPD", new string[] { "m/s", "km/h", "mph" }, new string[] { "meter_per_second", "kilometer_per_hour", "mile_per_hour" }));
            Quantities.Add(new Quantity("Wind direction", "Meteorology", "WINDDIR", new string[] { "°" }, new string[] { "deg_wind" }));
            Quantities.Add(new Quantity("Precipitation", "Meteorology", "PRECIP", new string[] { "mm", "in" }, new string[] { "millimeter", "inch" }));
            Quantities.Add(new Quantity("Relative humidity", "Meteorology", "RELHUM", new string[] { "%" }, new string[] { "percent" }));
            Quantities.Add(new Quantity("Solar radiation", "Meteorology", "SOLARAD", new string[] { "W/m²", "kW/m²" }, new string[] { "watt_per_square_meter", "kilowatt_per_square_meter" }));
            Quantities.Add(new Quantity("Evaporation rate", "Meteorology", "EVAPORATE", new string[] { "mm/day" }, new string[] { "millimeter_per_day" }));
            Quantities.Add(new Quantity("Particulate Matter (PM1)", "Air quality", "PM1", new string[] { "µg/m³" }, new string[] { "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Particulate Matter (PM10)", "Air quality", "PM10", new string[] { "µg/m³" }, new string[] { "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Particulate Matter (PM2.5)", "Air quality", "PM2_5", new string[] { "µg/m³" }, new string[] { "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Carbon Monoxide (CO)", "Air quality", "CO", new string[] { "ppm", "mg/m³" }, new string[] { "ppm", "mg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Carbon Dioxide (CO₂)", "Air quality", "CO2", new string[] { "ppm", "mg/m³" }, new string[] { "ppm", "mg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Sulfur Dioxide (SO₂)", "Air quality", "SO2", new string[] { "ppm", "µg/m³" }, new string[] { "ppm", "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Hydrogen Sulfide (H₂S)", "Air quality", "H2S", new string[] { "ppm", "µg/m³" }, new string[] { "ppm", "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Methane (CH₄)", "Air quality", "CH4", new string[] { "ppm", "mg/m³" }, new string[] { "ppm", "mg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Nitrogen Dioxide (NO₂)", "Air quality", "NO2AIR", new string[] { "ppm", "µg/m³" }, new string[] { "ppm", "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Ozone (O₃)", "Air quality", "O3", new string[] { "ppm", "µg/m³" }, new string[] { "ppm", "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("Ammonia (NH₃)", "Water quality", "NH3", new string[] { "ppm", "µg/m³" }, new string[] { "ppm", "ug_per_cubic_meter" }));
            Quantities.Add(new Quantity("pH", "Water quality", "PH", new string[] { "pH" }, new string[] { "pH_units" }));
            Quantities.Add(new Quantity("Dissolved Oxygen (DO)", "Water quality", "DO", new string[] { "mg/L", "% saturation" }, new string[] { "mg_per_liter", "percent_saturation" }));
            Quantities.Add(new Quantity("Oxidation-Reduction Potential (ORP)", "Water quality", "ORP", new string[] { "mV" }, new string[] { "millivolt" }));
            Quantities.Add(new Quantity("Conductivity", "Water quality", "COND", new string[] { "µS/cm", "mS/cm" }, new string[] { "microsiemens_per_cm", "millisiemens_per_cm" }));
            Quantities.Add(new Quantity("Total Dissolved Solids (TDS)", "Water quality", "TDS", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Chlorine (Cl₂)", "Water quality", "CL2", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Nitrate (NO₃⁻)", "Water quality", "NO3", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Nitrite (NO₂⁻)", "Water quality", "NO2WATER", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Ammonium (NH₄⁺)", "Water quality", "NH4", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Phosphate (PO₄³⁻)", "Water quality", "PO4", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Total Phosphorus", "Water quality", "TOTPHOS", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Biochemical Oxygen Demand (BOD)", "Water quality", "BOD", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Chemical Oxygen Demand (COD)", "Water quality", "COD", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Alkalinity", "Water quality", "ALKALINITY", new string[] { "mg/L CaCO₃" }, new string[] { "mg_per_liter_CaCO3" }));
            Quantities.Add(new Quantity("Hardness", "Water quality", "HARDNESS", new string[] { "mg/L CaCO₃" }, new string[] { "mg_per_liter_CaCO3" }));
            Quantities.Add(new Quantity("Distance to Water", "Hydrology", "WATER_DISTANCE", new string[] { "m", "cm", "ft" }, new string[] { "meter", "centimeter", "foot" }));
            Quantities.Add(new Quantity("Water Level", "Hydrology", "WATER_LEVEL", new string[] { "m", "cm", "ft" }, new string[] { "meter", "centimeter", "foot" }));
            Quantities.Add(new Quantity("Water Flow Rate", "Hydrology", "WATER_FLOW", new string[] { "m³/s", "L/s", "ft³/s" }, new string[] { "cubic_meter_per_second", "liter_per_second", "cubic_foot_per_second" }));
            Quantities.Add(new Quantity("Water Discharge", "Hydrology", "WATER_DISCHARGE", new string[] { "m³/s", "L/s", "ft³/s" }, new string[] { "cubic_meter_per_second", "liter_per_second", "cubic_foot_per_second" }));
            Quantities.Add(new Quantity("Total Flow", "Hydrology", "TOTAL_FLOW", new string[] { "m³", "L", "ft³" }, new string[] { "cubic_meter", "liter", "cubic_foot" }));
            Quantities.Add(new Quantity("Salinity", "Water quality", "SALINITY", new string[] { "ppt", "psu" }, new string[] { "parts_per_thousand", "practical_salinity_units" }));
            Quantities.Add(new Quantity("Wave Height", "Hydrology", "WAVE_HEIGHT", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Wave Period", "Hydrology", "WAVE_PERIOD", new string[] { "s" }, new string[] { "second" }));
            Quantities.Add(new Quantity("Tidal Range", "Hydrology", "TIDAL_RANGE", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Tidal Velocity", "Hydrology", "TIDAL_VELOCITY", new string[] { "m/s", "cm/s", "ft/s" }, new string[] { "meter_per_second", "centimeter_per_second", "foot_per_second" }));
            Quantities.Add(new Quantity("River Stage", "Hydrology", "RIVER_STAGE", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Groundwater Level", "Hydrology", "GROUNDWATER_LEVEL", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Stream Velocity", "Hydrology", "STREAM_VELOCITY", new string[] { "m/s", "cm/s", "ft/s" }, new string[] { "meter_per_second", "centimeter_per_second", "foot_per_second" }));
            Quantities.Add(new Quantity("Suspended Sediment Concentration", "Water quality", "SEDIMENT_CONC", new string[] { "mg/L", "ppm" }, new string[] { "mg_per_liter", "ppm" }));
            Quantities.Add(new Quantity("Total Suspended Solids (TSS)", "Water quality", "TSS", new string[] { "mg/L" }, new string[] { "mg_per_liter" }));
            Quantities.Add(new Quantity("Seawater Density", "Water quality", "SEAWATER_DENSITY", new string[] { "kg/m³" }, new string[] { "kg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Water Temperature", "Water quality", "WATER_TEMP", new string[] { "°C", "K", "°F" }, new string[] { "degC", "Kelvin", "degF" }));
            Quantities.Add(new Quantity("Chlorophyll-a Concentration", "Water quality", "CHL_A", new string[] { "µg/L", "mg/m³" }, new string[] { "ug_per_liter", "mg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Phytoplankton Biomass", "Water quality", "PHYTO_BIOMASS", new string[] { "µg/L", "mg/m³" }, new string[] { "ug_per_liter", "mg_per_cubic_meter" }));
            Quantities.Add(new Quantity("Chlorophyll Fluorescence", "Water quality", "CHL_FLUORESCENCE", new string[] { "RFU" }, new string[] { "relative_fluorescence_units" }));
            Quantities.Add(new Quantity("Cloud Cover", "Meteorology", "CLOUD_COVER", new string[] { "%", "okta" }, new string[] { "percent", "okta" }));
            Quantities.Add(new Quantity("Cloud Base Height", "Meteorology", "CLOUD_BASE_HEIGHT", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Cloud Top Height", "Meteorology", "CLOUD_TOP_HEIGHT", new string[] { "m", "ft" }, new string[] { "meter", "foot" }));
            Quantities.Add(new Quantity("Cloud Optical Thickness", "Meteorology", "CLOUD_OPTICAL_THICKNESS", new string[] { "dimensionless" }, new string[] { "dimensionless" }));
            Quantities.Add(new Quantity("Cloud Water Path", "Meteorology", "CLOUD_WATER_PATH", new string[] { "g/m²" }, new string[] { "g_per_square_meter" }));
            Quantities.Add(new Quantity("Strain", "Structural monitoring", "STRAIN", new string[] { "με", "dimensionless" }, new string[] { "microstrain", "dimensionless" }));
            Quantities.Add(new Quantity("Stress", "Structural monitoring", "STRESS", new string[] { "Pa", "kPa", "MPa", "psi" }, new string[] { "pascal", "kilopascal", "megapascal", "psi" }));
            Quantities.Add(new Quantity("Deformation", "Structural monitoring", "DEFORMATION", new string[] { "mm", "in" }, new string[] { "millimeter", "inch" }));
            Quantities.Add(new Quantity("Displacement", "Structural monitoring", "DISPLACEMENT", new string[] { "mm", "cm", "in" }, new string[] { "millimeter", "centimeter", "inch" }));
            Quantities.Add(new Quantity("Load-induced Stress", "Structural monitoring", "LOAD_STRESS", new string[] { "N", "kN", "lb" }, new string[] { "newton", "kilonewton", "pound_force" }));
            Quantities.Add(new Quantity("Thermal Expansion", "Structural monitoring", "THERMAL_EXPANSION", new string[] { "mm", "in" }, new string[] { "millimeter", "inch" }));
            Quantities.Add(new Quantity("Temperature", "Structural monitoring", "TEMP", new string[] { "°C", "K", "°F" }, new string[] { "degree_celsius", "kelvin", "degree_fahrenheit" }));
            Quantities.Add(new Quantity("Vibration Frequency", "Structural monitoring", "VIBRATION_FREQ", new string[] { "Hz", "kHz" }, new string[] { "hertz", "kilohertz" }));
            Quantities.Add(new Quantity("Acceleration", "Structural monitoring", "ACCELERATION", new string[] { "m/s²", "g" }, new string[] { "meter_per_square_second", "g_force" }));
            Quantities.Add(new Quantity("Rotation", "Structural monitoring", "ROTATION", new string[] { "°", "rad" }, new string[] { "degree", "radian" }));
            Quantities.Add(new Quantity("Crack Width", "Structural monitoring", "CRACK_WIDTH", new string[] { "mm", "in" }, new string[] { "millimeter", "inch" }));
            Quantities.Add(new Quantity("Settlement", "Structural monitoring", "SETTLEMENT", new string[] { "mm", "cm", "in" }, new string[] { "millimeter", "centimeter", "inch" }));
            Quantities.Add(new Quantity("Snow Water Equivalent (SWE)", "Meteorology", "SWE", new string[] { "mm", "in" }, new string[] { "millimeter", "inch" }));
            Quantities.Add(new Quantity("Snow Depth", "Meteorology", "SNOW_DEPTH", new string[] { "cm", "in" }, new string[] { "centimeter", "inch" }));
            Quantities.Add(new Quantity("Road Surface Temperature", "Meteorology", "ROAD_TEMP", new string[] { "°C", "K", "°F" }, new string[] { "degree_celsius", "kelvin", "degree_fahrenheit" }));
            Quantities.Add(new Quantity("Road Icing Condition", "Meteorology", "ROAD_ICING", new string[] { "Yes/No" }, new string[] { "yes_no" }));
            Quantities.Add(new Quantity("Current Weather Condition", "Meteorology", "CURRENT_WEATHER", new string[] { "Code" }, new string[] { "weather_code" }));
            Quantities.Add(new Quantity("Solar Irradiance", "Meteorology", "SOLAR_IRRADIANCE", new string[] { "W/m²" }, new string[] { "watt_per_square_meter" }));
            Quantities.Add(new Quantity("Leaf Wetness", "Agriculture", "LEAF_WETNESS", new string[] { "%", "index" }, new string[] { "percent", "index" }));
            Quantities.Add(new Quantity("Soil Moisture", "Agriculture", "SOIL_MOISTURE", new string[] { "%", "m³/m³" }, new string[] { "percent", "cubic_meter_per_cubic_meter" }));
            Quantities.Add(new Quantity("Soil Temperature", "Agriculture", "SOIL_TEMP", new string[] { "°C", "K", "°F" }, new string[] { "degree_celsius", "kelvin", "degree_fahrenheit" }));
            Quantities.Add(new Quantity("Soil Conductivity", "Agriculture", "SOIL_COND", new string[] { "µS/cm" }, new string[] { "microsiemens_per_cm" }));
            Quantities.Add(new Quantity("Soil Salinity", "Agriculture", "SOIL_SALINITY", new string[] { "ppt" }, new string[] { "parts_per_thousand" }));
            Quantities.Add(new Quantity("Wind Gust", "Meteorology", "WIND_GUST", new string[] { "m/s", "km/h", "mph" }, new string[] { "meter_per_second", "kilometer_per_hour", "mile_per_hour" }));
            Quantities.Add(new Quantity("Air Pressure", "Meteorology", "AIR_PRESSURE", new string[] { "hPa", "kPa", "psi" }, new string[] { "hectopascal", "kilopascal", "pound_per_square_inch" }));
            Quantities.Add(new Quantity("Fog Density", "Meteorology", "FOG_DENSITY", new string[] { "g/m³" }, new string[] { "grams_per_cubic_meter" }));
            Quantities.Add(new Quantity("Visibility", "Meteorology", "VISIBILITY", new string[] { "m", "km", "mi" }, new string[] { "meter", "kilometer", "mile" }));
            Quantities.Add(new Quantity("UV Index", "Meteorology", "UV_INDEX", new string[] { "Index" }, new string[] { "index" }));
            Quantities.Add(new Quantity("Precipitation Intensity", "Meteorology", "PRECIP_INTENSITY", new string[] { "mm/h" }, new string[] { "millimeter_per_hour" }));
            Quantities.Add(new Quantity("Precipitation Type", "Meteorology", "PRECIP_TYPE", new string[] { "Type" }, new string[] { "precip_type_code" }));
            Quantities.Add(new Quantity("Barometric Pressure", "Meteorology", "BARO_PRESSURE", new string[] { "hPa", "atm" }, new string[] { "hectopascal", "atmosphere" }));
            Quantities.Add(new Quantity("Lightning Count", "Meteorology", "LIGHTNING_COUNT", new string[] { "count" }, new string[] { "count" }));
            Quantities.Add(new Quantity("Evapotranspiration", "Meteorology", "EVAPOTRANSP", new string[] { "mm/day" }, new string[] { "millimeter_per_day" }));

        }
        /// <summary>
        /// Returns the localized name of the first entry whose UUQID equals id. An id not in the
        /// catalogue, including "Custom" or an empty id, gives "". Example: "WINDSPD" gives the
        /// current language's form of "Wind speed".
        /// </summary>
        private string GetQty(string id)
        {
            string quantity = "";
            foreach (Quantity qty in Quantities)
            {
                if (qty.UUQID == id)
                {
                    // The English name is first turned into a localization key, which is then
                    // looked up for the current language.
                    quantity = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(qty.Name));
                    break;
                }
            }
            return quantity;
        }
        /// <summary>
        /// Turns a displayed, localized quantity name back into the catalogue's English name
        /// through the localization keys, then returns its UUQID. It returns "" when nothing
        /// matches, for example for the Define caption; a custom quantity keeps its "Custom" id.
        /// </summary>
        private string GetQtyId(string name)
        {
            string qtyId = QtyId == "Custom" ? QtyId : "";
            // The caption text is mapped to its localization key and then to the original English
            // text, which must equal a catalogue name exactly, including case.
            name = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(name));
            foreach (Quantity qty in Quantities)
            {
                // The break makes the first matching entry win.
                if (qty.Name == name)
                {
                    qtyId = qty.UUQID;
                    break;
                }
            }
            return qtyId;
        }
        /// <summary>
        /// As in GetQtyId, the displayed name is turned back into the catalogue's English name.
        /// There is no break, so the last matching quantity wins.
        /// </summary>
        private string GetUnitId(string name, string unit)
        {
            // A stored "Custom" unit id survives when no quantity name matches; any other
            // unmatched name gives "".
            string unitId = UnitId == "Custom" ? UnitId : "";
            name = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(name));
            foreach (Quantity qty in Quantities)
            {
                if (qty.Name == name)
                {
                    // The unit arrives in its brackets, "[°F]". When no unit matches, index
                    // stays 0 and the first unit's id is returned.
                    int index = 0;
                    for (int i = 0; i < qty.Units.Length; i++)
                    {
                        // Example: "Wind speed" with "[km/h]" matches at index 1 and yields
                        // "kilometer_per_hour". With a unit of "", index stays 0 and
                        // "meter_per_second" is returned.
                        if ("[" + qty.Units[i] + "]" == unit)
                        {
                            index = i;
                            break;
                        }
                    }
                    unitId = qty.UUUIDS[index];
                }
            }
            return unitId;
        }
        #endregion

        #endregion Events

    }
}
