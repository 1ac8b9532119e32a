/*
 * A two-step picker that lets the user choose a measured quantity and unit, or type a custom pair,
 * and writes the choice back into the owning measurement window. The constructor that takes that
 * window builds a sorted category list and one list of localized quantity names per known
 * category, then loads the category box. Choosing a category refills the quantity box, and
 * choosing a quantity maps its localized text back to a Quantity object. Next loads that
 * quantity's units, and OK copies the ids, unit, name and a "Name [Unit]" caption into whichever
 * measurement panel is visible. The step panels are swapped by toggling visibility in pairs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using static TalveVio.SmartObserverPlus_AddMeasurementWindow;

namespace TalveVio
{
    public partial class SmartObserverPlus_DefineQuantityAndUnitWindow : Window
    {
        /// <summary>
        /// The main window is this dialog's owner; CloseWindow also puts a blur back on it when the
        /// dialog goes away.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private SmartObserverPlus_AddMeasurementWindow Win;

        /// <summary>
        /// The quantity list is taken from the measurement window and is the source for every list
        /// below; without it everything stays empty.
        /// </summary>
        private List<Quantity> Quantities = new List<Quantity>();
        private List<string> Categories = new List<string>();
        /// <summary>
        /// Each per-category list holds localized quantity names with no duplicates. All joins
        /// them, so a name filed under two categories appears in All twice.
        /// </summary>
        private List<string> Meteo = new List<string>();
        private List<string> WaterQuality = new List<string>();
        private List<string> AirQuality = new List<string>();
        private List<string> Hydro = new List<string>();
        private List<string> Structural = new List<string>();
        private List<string> Agro = new List<string>();
        private List<string> All = new List<string>();

        // Initialize
        public SmartObserverPlus_DefineQuantityAndUnitWindow()
        {
            InitializeComponent();
            Owner = mw;

            // 1st step selection as default on open
            stackpanel_qty.Visibility = Visibility.Visible;
            stackpanel_unit.Visibility = Visibility.Collapsed;
            stackpanel_custom.Visibility = Visibility.Collapsed;
        }

        // Initialize with the measurement window to fill
        public SmartObserverPlus_DefineQuantityAndUnitWindow(SmartObserverPlus_AddMeasurementWindow win)
        {
            InitializeComponent();
            Owner = mw;

            Win = win;
            // The quantity list must be assigned before the two fill calls, because both iterate
            // over it.
            Quantities = win.Quantities;
            FillCategories();
            FillOtherLists();

            // 1st step selection as default on open
            stackpanel_qty.Visibility = Visibility.Visible;
            stackpanel_unit.Visibility = Visibility.Collapsed;
            stackpanel_custom.Visibility = Visibility.Collapsed;

            stackpanel_qtyButtons.Visibility = Visibility.Visible;
            stackpanel_unitButtons.Visibility = Visibility.Collapsed;
            stackpanel_customButtons.Visibility = Visibility.Collapsed;

            // Fill 1.step category combobox
            var ci = new ComboBoxItem();
            // The first entry is always "All", ahead of the sorted categories, so selecting index
            // 0 offers every quantity from the six known categories.
            string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish("All");
            App_LocalizationProvider.SetContentID(ci, localizationKey);
            combobox_selectCategory.Items.Add(ci);

            foreach (string category in Categories)
            {
                ci = new ComboBoxItem();
                localizationKey = App_LocalizationProvider.GetLocalizationKeyFromEnglish(category);
                App_LocalizationProvider.SetContentID(ci, localizationKey);
                combobox_selectCategory.Items.Add(ci);
            }
            // Selecting the first entry lets the category handler fill the quantity box with the
            // All list as soon as the window opens.
            combobox_selectCategory.SelectedIndex = 0;
        }

        // Fills Categories list
        private void FillCategories()
        {
            // Collects distinct category names and sorts them. For example, categories
            // Meteorology, Hydrology, Meteorology give [Hydrology, Meteorology].
            foreach (var quantity in Quantities)
            {
                string c = quantity.Category; // fetch
                if (!Categories.Contains(c))
                    Categories.Add(c); // add if not exists
            }
            Categories.Sort();
        }

        // Fills Other Lists
        private void FillOtherLists()
        {
            foreach (var quantity in Quantities)
            {
                string c = quantity.Category; // fetch
                string n = quantity.Name;
                // Names are stored already translated into the current language, so the handlers
                // below must translate the shown text back to English before comparing.
                n = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(n)); // localize

                switch (c)
                {
                    case "Meteorology":
                        if (!Meteo.Contains(n)) // add if not exists
                            Meteo.Add(n); 
                        break;
                    case "Water quality":
                        if (!WaterQuality.Contains(n)) // add if not exists
                            WaterQuality.Add(n);
                        break;
                    case "Air quality":
                        if (!AirQuality.Contains(n)) // add if not exists
                            AirQuality.Add(n);
                        break;
                    case "Hydrology":
                        if (!Hydro.Contains(n)) // add if not exists
                            Hydro.Add(n);
                        break;
                    case "Structural monitoring":
                        if (!Structural.Contains(n)) // add if not exists
                            Structural.Add(n);
                        break;
                    case "Agriculture":
                        if (!Agro.Contains(n)) // add if not exists
                            Agro.Add(n);
                        break;
                    // A category outside these six gets no list. It still shows in the category
                    // box, but choosing it leaves the quantity box unchanged.
                    default:
                        break;
                }
            }
            // All is filled before any list is sorted and is then sorted on its own, so the order
            // of these AddRange calls does not affect what is shown.
            All.AddRange(Meteo);
            All.AddRange(WaterQuality);
            All.AddRange(AirQuality);
            All.AddRange(Hydro);
            All.AddRange(Structural);
            All.AddRange(Agro);

            Meteo.Sort();
            WaterQuality.Sort();
            AirQuality.Sort();
            Hydro.Sort();
            Structural.Sort();
            Agro.Sort();
            All.Sort();
        }

        private void combobox_selectCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ci = ((sender as ComboBox).SelectedItem as ComboBoxItem);
            string content = ci.Content.ToString();
            // The shown text is turned into its key in the current language, then into the English
            // original, because the switch matches English category names.
            string str = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(content));

            switch (str)
            {
                case "Hydrology":
                    FillQtyCombobox(Hydro);
                    break;
                case "Agriculture":
                    FillQtyCombobox(Agro);
                    break;
                case "Air quality":
                    FillQtyCombobox(AirQuality);
                    break;
                case "Meteorology":
                    FillQtyCombobox(Meteo);
                    break;
                case "Structural monitoring":
                    FillQtyCombobox(Structural);
                    break;
                case "Water quality":
                    FillQtyCombobox(WaterQuality);
                    break;
                case "All":
                    FillQtyCombobox(All);
                    break;
                default:
                    break;
            }
        }

        private void combobox_selectQuantity_SelectionChagned(object sender, SelectionChangedEventArgs e)
        {
            var ci = (sender as ComboBox).SelectedItem as ComboBoxItem;
            // Clearing the quantity box fires this handler with no selected item, which is why
            // null is checked.
            if (ci != null)
            {
                // The item's content id is resolved back to the English name and compared with
                // Quantity.Name. There is no break, so if two quantities share a name the last one
                // wins. If nothing matches, SelectedQty keeps its earlier value.
                string content = App_LocalizationProvider.GetOriginalString(App_LocalizationProvider.GetContentID(ci));
                foreach (var qnt in Quantities)
                {
                    if (content == qnt.Name)
                    {
                        SelectedQty = qnt; // save the selected quantity
                    }
                }
            }
        }
        /// <summary>
        /// SelectedQty stays null until a quantity has been matched; Next and FillMeasurementWindow
        /// both read it.
        /// </summary>
        private Quantity SelectedQty;

        private void combobox_selectUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var ci = ((sender as ComboBox).SelectedItem as ComboBoxItem);
            if (ci != null)
                SelectedUnit = ci.Content.ToString(); // save the selected unit
        }
        private string SelectedUnit;

        private void FillQtyCombobox(List<string> list)
        {
            combobox_selectQuantity.Items.Clear();
            foreach (string qty in list)
            {
                var ci = new ComboBoxItem();
                // The list entries are already localized, so the key is looked up from the current
                // language, and the content is set to the localized string again.
                string localizationKey = App_LocalizationProvider.GetLocalizationKeyFromCurrentLanguage(qty);
                App_LocalizationProvider.SetContentID(ci, localizationKey);
                string localizedString = App_LocalizationProvider.GetLocalizedString(localizationKey);
                ci.Content = localizedString;
                combobox_selectQuantity.Items.Add(ci);
            }
            combobox_selectQuantity.SelectedIndex = 0;
        }

        /// <summary>
        /// Unit strings are shown exactly as they appear in Quantity.Units, with no translation.
        /// The exact text is kept because FillMeasurementWindow finds the unit again by string
        /// equality.
        /// </summary>
        private void FillUnitCombobox(string[] units)
        {
            combobox_selectUnit.Items.Clear();
            foreach (string unit in units)
            {
                var ci = new ComboBoxItem();
                ci.Content = unit;
                combobox_selectUnit.Items.Add(ci);
            }
            combobox_selectUnit.SelectedIndex = 0;
        }

        // Close window by canceling
        private void CloseWindow()
        {
            // After the dialog closes, the measurement window loses its effect and is brought to
            // the front, while the main window behind it gets the blur again.
            Close();
            Win.Effect = null;
            Win.Activate();
            mw.Effect = new BlurEffect();
        }

        #region 1.Step > select Quantity
        private void button_qtyCancel_Clicked(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void button_qtyCustom_Clicked(object sender, RoutedEventArgs e)
        {
            stackpanel_qty.Visibility = Visibility.Collapsed;
            stackpanel_unit.Visibility = Visibility.Collapsed;
            stackpanel_custom.Visibility = Visibility.Visible;

            stackpanel_qtyButtons.Visibility = Visibility.Collapsed;
            stackpanel_unitButtons.Visibility = Visibility.Collapsed;
            stackpanel_customButtons.Visibility = Visibility.Visible;
        }

        private void button_qtyNext_Clicked(object sender, RoutedEventArgs e)
        {
            // The unit box is refilled from the quantity that is currently selected, so going Back
            // and choosing another quantity replaces the earlier units.
            FillUnitCombobox(SelectedQty.Units);

            // Fill 2nd Side selections
            stackpanel_qty.Visibility = Visibility.Collapsed;
            stackpanel_unit.Visibility = Visibility.Visible;
            stackpanel_custom.Visibility = Visibility.Collapsed;

            stackpanel_qtyButtons.Visibility = Visibility.Collapsed;
            stackpanel_unitButtons.Visibility = Visibility.Visible;
            stackpanel_customButtons.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 2.Step > Select Unit
        private void button_unitCancel_Clicked(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void button_unitBack_Clicked(object sender, RoutedEventArgs e)
        {
            // Back
            stackpanel_qty.Visibility = Visibility.Visible;
            stackpanel_unit.Visibility = Visibility.Collapsed;
            stackpanel_custom.Visibility = Visibility.Collapsed;

            stackpanel_qtyButtons.Visibility = Visibility.Visible;
            stackpanel_unitButtons.Visibility = Visibility.Collapsed;
            stackpanel_customButtons.Visibility = Visibility.Collapsed;
        }

        private void button_unitOk_Clicked(object sender, RoutedEventArgs e)
        {
            FillMeasurementWindow();
            CloseWindow();
        }
        #endregion

        #region Custom Quantity
        private void button_customCancel_Clicked(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void button_customOk_Clicked(object sender, RoutedEventArgs e)
        {
            // A custom entry has no catalogue ids, so both ids are set to the marker "Custom" and
            // the typed text is stored as it was entered.
            Win.QtyId = "Custom";
            Win.UnitId = "Custom";
            Win.Unit = textbox_customUnit.Text;
            Win.Quantity = textbox_customName.Text;

            // Write to button
            string text = textbox_customName.Text + " [" + textbox_customUnit.Text + "]";
            // Only the first visible panel, checked in the order SDI-12, Modbus, analog, digital,
            // proprietary, gets the caption and name. If none is visible, only the Win properties
            // change.
            if((Win.stackpanel_sdi12Msr.Visibility == Visibility.Visible))
            {
                Win.button_sdi12DefineQtyAndUnit.Content = text;
                Win.textbox_sdi12MsrName.Text = textbox_customName.Text;
            }
            else if ((Win.stackpanel_modbusMsr.Visibility == Visibility.Visible))
            {
                Win.button_modbusDefineQtyAndUnit.Content = text;
                Win.textbox_modbusMsrName.Text = textbox_customName.Text;
            }
            else if ((Win.stackpanel_analogInMsr.Visibility == Visibility.Visible))
            {
                Win.button_analogInDefineQtyAndUnit.Content = text;
                Win.textbox_analogInMsrName.Text = textbox_customName.Text;
            }
            else if ((Win.stackpanel_digitalInMsr.Visibility == Visibility.Visible))
            {
                Win.button_digitalInDefineQtyAndUnit.Content = text;
                Win.textbox_digitalInMsrName.Text = textbox_customName.Text;
            }
            else if ((Win.stackpanel_proprietaryMsr.Visibility == Visibility.Visible))
            {
                Win.button_proprietaryDefineQtyAndUnit.Content = text;
                Win.textbox_proprietaryMsrName.Text = textbox_customName.Text;
            }

            // In view mode the update button is made visible so the changed quantity and unit can
            // be saved to the existing measurement.
            if (Win.AddOrView == AddOrViewEnum.View) // update msr
            {
                Win.button_updateMsrProps.Visibility = Visibility.Visible;
            }

            CloseWindow();
        }
        #endregion

        private void FillMeasurementWindow()
        {
            string qtyId = SelectedQty.UUQID;
            int unitId = 0; string unitUUID;
            // Looks up the position of the chosen unit so its id can be read from the parallel
            // UUUIDS array. For example, Units {"m","cm"} with "cm" chosen give index 1, so
            // UUUIDS[1] is used. If the unit is not found, the index stays 0 and the first id is
            // used.
            for (int i = 0; i < SelectedQty.Units.Length; i++)
            {
                if (SelectedQty.Units[i] == SelectedUnit)
                {
                    unitId = i;
                    break;
                }
            }
            unitUUID = SelectedQty.UUUIDS[unitId];

            Win.QtyId = qtyId; 
            Win.UnitId = unitUUID; 
            Win.Unit = SelectedUnit;
            // The stored quantity name is the English Name translated into the current language,
            // so it matches the text shown in the quantity box.
            string quantity = App_LocalizationProvider.GetLocalizedString(App_LocalizationProvider.GetLocalizationKeyFromEnglish(SelectedQty.Name));
            Win.Quantity = quantity;

            string text = quantity + " [" + SelectedUnit + "]";
            // Unlike the custom path, this path sets only the button caption and leaves the
            // measurement name textbox as it is.
            if ((Win.stackpanel_sdi12Msr.Visibility == Visibility.Visible))
            {
                Win.button_sdi12DefineQtyAndUnit.Content = text;
            }
            else if ((Win.stackpanel_modbusMsr.Visibility == Visibility.Visible))
            {
                Win.button_modbusDefineQtyAndUnit.Content = text;
            }
            else if ((Win.stackpanel_analogInMsr.Visibility == Visibility.Visible))
            {
                Win.button_analogInDefineQtyAndUnit.Content = text;
            }
            else if ((Win.stackpanel_digitalInMsr.Visibility == Visibility.Visible))
            {
                Win.button_digitalInDefineQtyAndUnit.Content = text;
            }
            else if ((Win.stackpanel_proprietaryMsr.Visibility == Visibility.Visible))
            {
                Win.button_proprietaryDefineQtyAndUnit.Content = text;
            }

            if (Win.AddOrView == AddOrViewEnum.View) // update msr
            {
                Win.button_updateMsrProps.Visibility = Visibility.Visible; 
            }
        }
    }

    /// <summary>
    /// A catalogue entry for one quantity. Units and UUUIDS are parallel arrays, so the id of
    /// Units[i] is UUUIDS[i], and they must be the same length.
    /// </summary>
    public class Quantity
    {
        public string Name { get; set; }
        public string UUQID { get; set; }
        public string Category { get; set; }
        public string[] Units { get; set; }
        public string[] UUUIDS { get; set; }
        /// <summary>
        /// The parameter order is name, category, id, which differs from the order of the
        /// properties, so callers must pass the category second.
        /// </summary>
        public Quantity(string name, string category, string uuqid, string[] units, string[] uuuids)
        {
            Name = name;
            UUQID = uuqid;
            Category = category;
            Units = units;
            UUUIDS = uuuids;
        }
    }
}
