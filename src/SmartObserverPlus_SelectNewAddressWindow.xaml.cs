/*
 * Shown when an instrument being imported has a Modbus or SDI-12 address that clashes, it displays
 * the supplied warning and a single address scrollbar, chosen by the Modbus flag. Each scrollbar
 * move writes the new address straight into the instrument's interface config: a decimal string
 * for Modbus, or a single character for SDI-12. OK asks the devices page to check the addresses
 * again. On success the instrument is added and the list refreshed; otherwise the warning is
 * rewritten with the clashing address and the window stays open for another try.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_SelectNewAddressWindow.xaml
    /// </summary>
    public partial class SmartObserverPlus_SelectNewAddressWindow : Window
    {
        App_MainWindow? mw = (App_MainWindow?)Application.Current.MainWindow;
        private SmartObserverPlus_DevicesPage? DevicesPage;
        private SOPInstrument? Instrument;
        private bool IsModbus;
        /// <summary>
        /// Used only in the success message, which names where the instrument was imported from.
        /// </summary>
        private string StrFilePath = "";

        public SmartObserverPlus_SelectNewAddressWindow()
        {
            InitializeComponent();
        }

        public SmartObserverPlus_SelectNewAddressWindow(string text, bool isModbus, SmartObserverPlus_DevicesPage devicesPage, SOPInstrument instrument, string filePath)
        {
            InitializeComponent();
            Owner = mw;

            DevicesPage = devicesPage;
            Instrument = instrument;
            IsModbus = isModbus;
            StrFilePath = filePath;

            textblock_warning!.Text = text;

            // Only the panel for the instrument's interface is visible, and OnLoad sizes the
            // window from that same panel.
            if (isModbus)
            {
                stackpanel_modbusAddressScrollbar.Visibility = Visibility.Visible;
                stackpanel_SDI12AddressScrollbar.Visibility = Visibility.Collapsed;
            }
            else
            {
                stackpanel_modbusAddressScrollbar.Visibility = Visibility.Collapsed;
                stackpanel_SDI12AddressScrollbar.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Height is summed from whichever address panel is visible, since a collapsed panel
        /// measures zero height. Must run on Loaded so ActualHeight values are measured.
        /// </summary>
        void OnLoad(object sender, RoutedEventArgs e)
        {
            double height1 = textblock_warning!.ActualHeight;
            FrameworkElement addressPanel = IsModbus ? (FrameworkElement)stackpanel_modbusAddressScrollbar : stackpanel_SDI12AddressScrollbar;
            double height2 = addressPanel.ActualHeight;
            double height3 = addressPanel.Margin.Top;
            double height4 = button_ok!.ActualHeight;

            Height = height1 + height2 + height3 + height4 + 20;
        }

        /// <summary>
        /// Handles both scrollbars. The value label is found by position: the parent panel's second
        /// child is a panel whose second child is the label. The Children.Count check skips parents
        /// that lack that sibling.
        /// </summary>
        private void scrollbar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollBar scrollbar = (ScrollBar)sender;
            int thumb = Convert.ToInt32(scrollbar.Value);
            StackPanel parent = (StackPanel)scrollbar.Parent;
            if (parent.Children.Count > 1)
            {
                TextBlock valuetb = (TextBlock)((StackPanel)parent.Children[1]).Children[1];
                if (scrollbar == scrollbar_SDI12Address)
                {
                    SetSDI12Scrollbar(scrollbar);
                }
                else
                {
                    // Modbus addresses are shown and stored as the plain rounded integer, so 17
                    // becomes "17".
                    valuetb.Text = thumb.ToString();

                    ConfigModbus? cfg = (ConfigModbus)Instrument!.InstrumentInterface.Config!;
                    cfg.Address = thumb.ToString();
                }
            }
        }

        /// <summary>
        /// On every change, relabels the minimum, maximum and current values as SDI-12 address
        /// characters and stores the current one in the SDI-12 config. It relies on the sibling
        /// panel holding the min, current and max labels at indexes 0, 1 and 2.
        /// </summary>
        void SetSDI12Scrollbar(ScrollBar scroll)
        {
            StackPanel parent = (StackPanel)((StackPanel)scroll.Parent).Children[1];
            TextBlock textblock = (TextBlock)parent.Children[1];

            int minimum = Convert.ToInt32(scroll.Minimum);
            int maximum = Convert.ToInt32(scroll.Maximum);
            int thumb = Convert.ToInt32(scroll.Value);

            TextBlock minimumTB = (TextBlock)parent.Children[0];
            TextBlock maximumTB = (TextBlock)parent.Children[2];

            char charValue = (char)minimum;
            charValue = sdi12_charAddress(charValue);
            minimumTB.Text = charValue.ToString();

            charValue = (char)maximum;
            charValue = sdi12_charAddress(charValue);
            maximumTB.Text = charValue.ToString();

            charValue = (char)thumb;
            charValue = sdi12_charAddress(charValue);
            textblock.Text = charValue.ToString();

            ConfigSdi12? cfg = (ConfigSdi12)Instrument!.InstrumentInterface.Config!;
            cfg.Address = charValue.ToString();
        }

        /// <summary>
        /// Maps 0 to 9 onto '0' to '9', 10 to 35 onto 'A' to 'Z', and 36 to 61 onto 'a' to 'z' by
        /// offsetting into ASCII. For example, 12 gives 12 - 10 + 65 = 67, which is 'C', and 40
        /// gives 40 - 36 + 97 = 101, which is 'e'. Every value from 62 up maps to character 255.
        /// </summary>
        char sdi12_charAddress(char realAddress)
        {
            if(realAddress < 10)
            {
                return (char)(realAddress + 48);
            }
            else if(realAddress < 36)
            {
                return (char)(realAddress - 10 + 65);
            }
            else if(realAddress < 62)
            {
                return (char)(realAddress - 36 + 97);
            }
            return (char)255;
        }

        void button_ok_Clicked(object sender, RoutedEventArgs e)
        {
            // The instrument's config already holds the address picked with the scrollbar, so this
            // check sees the new value.
            if(DevicesPage!.CheckInstrumentAddresses(Instrument!))
            {
                // Added before ResetInstrumentsList so that the refreshed list includes it.
                DevicesPage.SOPInstruments!.Add(Instrument!);

                DevicesPage.ResetInstrumentsList(DevicesPage!.SOPInstruments!);

                Close();

                mw!.Effect = new BlurEffect();

                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_instrument_imported_from") + " " + StrFilePath);

                mw!.Effect = null;
                mw.Activate();

                // Shows the devices page's warning and enables its update-configuration button.
                DevicesPage.textblock_warning.Visibility = Visibility.Visible;
                DevicesPage.button_updateConfiguration.IsEnabled = true;

                mw!.Effect = null;
                mw!.Activate();
            }
            else
            {
                // On a clash, the address quoted comes from the config, which is the value just
                // chosen. The window stays open, the main window is blurred again and focus
                // returns here.
                string str = "";
                if(IsModbus)
                {
                    ConfigModbus? cfg = (ConfigModbus)Instrument!.InstrumentInterface.Config!;
                    str = App_LocalizationProvider.GetLocalizedString("t_instrument_with_same_modbus_address") + " (" +
                        cfg.Address + ") " + App_LocalizationProvider.GetLocalizedString("t_already_exists");
                }
                else
                {
                    ConfigSdi12? cfg = (ConfigSdi12)Instrument!.InstrumentInterface.Config!;
                    str = App_LocalizationProvider.GetLocalizedString("t_instrument_with_same_sdi12_address") + " (" +
                        cfg.Address + ") " + App_LocalizationProvider.GetLocalizedString("t_already_exists");
                }
                str += "\n\n" + App_LocalizationProvider.GetLocalizedString("t_choose_another_address");
                textblock_warning!.Text = str;

                mw!.Effect = new BlurEffect();

                Activate();
            }
        }
    }
}
