/*
 * Builds a table of a device's advanced wave parameters and keeps its values current. On first
 * load a worker thread goes through the property list. For each property of the advanced wave type
 * it adds one cell to each column panel through the dispatcher, then subscribes to that property's
 * data event. Rows are matched by position: cell i of every column belongs to the same property,
 * and updates find their row by the raw name stored in the variable-name column. Each update looks
 * up the parameter's label, unit and divisor again, scales or converts the raw value, and resizes
 * the visible columns.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

// ALTERNATE BLUE       : 27395D

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for LX_WaveParametersPage.xaml
    /// </summary>
    public partial class LX_WaveParametersPage : System.Windows.Controls.Page
    {
        /// <summary>
        /// The property list handed in by the caller. The page keeps that same list object and
        /// reads it on the worker thread during the fill.
        /// </summary>
        private List<DeviceProperty> Properties;
        /// <summary>
        /// The application's main window. It supplies the selected device index, the per-device
        /// unit list and the unit conversion and formatting helpers.
        /// </summary>
        private App_MainWindow mw;
        /// <summary>
        /// Cleared after the first load, so a later Loaded event does not add a second set of rows
        /// and a second handler per property.
        /// </summary>
        private bool FirstLoad = true;
        

        /// <summary>
        /// Stores the property list and casts the main window, which throws if the main window is
        /// of another type. The table itself is built only when the page loads.
        /// </summary>
        public LX_WaveParametersPage(List<DeviceProperty> properties)
        {
            InitializeComponent();
            this.Properties = properties;
            mw = (App_MainWindow)Application.Current.MainWindow;
        }

        /// <summary>
        /// Starts the fill on a new thread, so the load handler returns at once. The thread adds
        /// every control through the dispatcher.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (FirstLoad)
            {
                Thread t = new Thread(() => FillStackPanels());
                t.Start();
                
                // The flag is cleared right after the thread starts, not when the fill ends, so a
                // second load while the fill is still running also does nothing.
                FirstLoad = false;
            }

            
        }

        /// <summary>
        /// Runs on the worker thread. Each add helper blocks in Dispatcher.Invoke until the UI
        /// thread has added the cell, so the five columns grow in step and row i means the same
        /// property in each. Properties of any other type get no row and no handler.
        /// </summary>
        private void FillStackPanels()
        {
            foreach(DeviceProperty property in Properties)
            {
                if(property.GetSettingOrDataType() == SettingOrDataType.AdvancedWaveParameter)
                {
                    // An unknown name gives a parameter whose four label parts are null, unit ""
                    // and divisor 1.
                    WaveParam param = GetWaveParam(property.GetName());

                    AddFormatedNameToStackpanel(stackpanel_name, param.formatedText);
                    // The name is stored without localization because UpdateProperties compares
                    // this cell's Text with the property name to find the row.
                    AddTextblockToStackpanel(stackpanel_variableName, property.GetName(), false);
                    // Value and unit cells start empty and are filled by the first data event for
                    // this property.
                    AddTextblockToStackpanel(stackpanel_value, "", false);
                    AddTextblockToStackpanel(stackpanel_unit, "", false);
                    // Only the description is localized, with its text used as the English lookup.
                    AddTextblockToStackpanel(stackpanel_desc, property.GetDescription(), true);

                    // The handler is attached only after all five cells of the row exist, so any
                    // data for this property finds a complete row.
                    property.NewPropertyData += DeviceProperty_OnNewData;
                }
            }
        }

        /// <summary>
        /// Runs on whatever thread raises the data event. It reads the name and the value text
        /// there, then passes both to UpdateProperties on the UI thread. Dispatcher.Invoke is
        /// blocking, so the raising thread waits until the cells are updated.
        /// </summary>
        private void DeviceProperty_OnNewData(object sender, DataPropertyNewDataArgs e)
        {
            DeviceProperty property = (DeviceProperty)sender;

            object data = e.Data;

            string propertyValue = "";
            string propertyName = "";

            propertyName = property.GetName();
            propertyValue = data.ToString();

            Dispatcher.Invoke(() =>
            {
                UpdateProperties(propertyName, propertyValue);
            });
        }

        /// <summary>
        /// Scans every row instead of stopping at the first match, so if two rows hold the same
        /// name, both get the value. A name with no row leaves every cell unchanged, but the
        /// columns are still resized.
        /// </summary>
        private void UpdateProperties(string name, string value)
        {
            for (int i = 0; i < stackpanel_variableName.Children.Count; i++)
            {
                // Relies on each variable-name cell being a Border around a TextBlock, as
                // AddTextblockToStackpanel builds it.
                if (((TextBlock)((Border)stackpanel_variableName.Children[i]).Child).Text == name)
                {
                    // The parameter is looked up again on every update, so the unit follows the
                    // device selection at the time the data arrives, not at the time the row was
                    // made.
                    WaveParam param = GetWaveParam(name);

                    // The same index i is used in the value and unit columns. This holds because
                    // every row added exactly one cell to each column.
                    TextBlock valueTextBlock = (TextBlock)((Border)stackpanel_value.Children[i]).Child;
                    TextBlock unitTextBlock = (TextBlock)((Border)stackpanel_unit.Children[i]).Child;

                    unitTextBlock.Text = param.unit;
                    double val = 0;
                    App_RegexFloatMatch.IsFloat(value, out val);
                    double ratio = 1;
                    // Units "", "s" and "mHz" skip conversion and show the scaled value. Everything
                    // else is treated as a length or area unit, converted, and then formatted as a
                    // level.
                    if (param.unit != "" && param.unit != "s" && param.unit != "mHz")
                    {
                        if(param.unit == App_MainWindow.Superscript("ft^2"))
                        {
                            // Worked example: raw 1000 with divisor 1 gives 0.00108 × 1000 / 1 =
                            // 1.08 before formatting.
                            ratio = 0.00108;                             
                        }
                        else if (param.unit == App_MainWindow.Superscript("cm^2"))
                        {
                            // cm² values are passed through unchanged apart from the division by
                            // the divisor.
                            ratio = 1;
                        }
                        else
                        {
                            // Any other unit is a length unit taken from the device unit list, and
                            // the ratio is looked up with "mm" as the source unit.
                            ratio = mw.GetUnitRatio("mm", param.unit, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                        }
                        
                        // Multiplies first, then divides. Length and area rows all have divisor 1,
                        // so for them only the ratio changes the value.
                        val = ratio * val / param.multiplier;
                        valueTextBlock.Text = mw.formatLevelStringForDataAndSettings(val);
                    }
                    else
                    {
                        // The raw value is divided by the multiplier and shown with its fraction.
                        // Example: raw 125 with multiplier 10 gives 12.5, and raw 2600 with
                        // multiplier 1000 gives 2.6.
                        val = val / param.multiplier;
                        // Uses plain double text, so the digits and decimal separator follow the
                        // current culture.
                        valueTextBlock.Text = val.ToString();
                    }
                    
                }
            }
                
            // Uses the scroll viewer's current rendered width. Before the first layout pass that
            // width is 0, the result is negative, and the widths stay as they are.
            double totalWidth = scrollviewer_waveParams.ActualWidth - 30;

            if (totalWidth > 0)
            {
                // The shares are 2:1:1:6 out of ten parts. A viewer 1030 wide leaves 1000, giving
                // name 200, value 100, unit 100 and description 600. The variable-name column gets
                // no width here.
                stackpanel_name.Width = 2 * totalWidth / 10;
                stackpanel_value.Width = 1 * totalWidth / 10;
                stackpanel_unit.Width = 1 * totalWidth / 10;
                stackpanel_desc.Width = 6 * totalWidth / 10;
            }
        }
        
        /// <summary>
        /// Adds one table cell to the given column. All work happens inside Dispatcher.Invoke, so
        /// the worker thread may call it, and it returns only after the cell is in the panel.
        /// </summary>
        private void AddTextblockToStackpanel(StackPanel stackpanel, string text, bool localize)
        {
            this.Dispatcher.Invoke(() =>
            {
                Border border = new Border();
                border.BorderBrush = System.Windows.Media.Brushes.White;
                // Only cells in the name column draw a left line. Cells in every other column draw
                // right and bottom lines only, so neighbouring cells share a single divider.
                if (stackpanel == stackpanel_name)
                {
                    border.BorderThickness = new Thickness(1, 0, 1, 1);
                }
                else
                {
                    border.BorderThickness = new Thickness(0, 0, 1, 1);
                }

                // The stripe is chosen from this column's count before the add: rows 0, 2 and 4
                // are transparent, and rows 1, 3 and 5 are dark blue. Every row adds one cell per
                // column, so the stripes line up across the columns.
                if (stackpanel.Children.Count % 2 == 0)
                {
                    border.Background = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    border.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0x27, 0x39, 0x5D));
                }

                TextBlock textBlock = new TextBlock();
                textBlock.Foreground = System.Windows.Media.Brushes.White;
                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.Margin = new Thickness(10, 2, 2, 2);
                // With localize set, no Text is assigned and the localization provider supplies
                // the content. Such a cell therefore cannot be found by a text match.
                if (!localize)
                {
                    textBlock.Text = text;
                }
                else
                {
                    // The given text is treated as English and mapped to a localization key.
                    string key = App_LocalizationProvider.GetLocalizationKeyFromEnglish(text);
                    App_LocalizationProvider.SetContentID(textBlock, key);
                }

                border.Child = textBlock;
                stackpanel.Children.Add(border);
            });
        }

        /// <summary>
        /// Builds a name cell with the same border and stripe rules as AddTextblockToStackpanel,
        /// but with four text runs side by side. The array needs at least four entries, which
        /// GetWaveParam always provides.
        /// </summary>
        private void AddFormatedNameToStackpanel(StackPanel stackpanel, string[] text)
        {
            this.Dispatcher.Invoke(() =>
            {
                Border border = new Border();
                border.BorderBrush = System.Windows.Media.Brushes.White;
                if (stackpanel == stackpanel_name)
                {
                    border.BorderThickness = new Thickness(1, 0, 1, 1);
                }
                else
                {
                    border.BorderThickness = new Thickness(0, 0, 1, 1);
                }

                if (stackpanel.Children.Count % 2 == 0)
                {
                    border.Background = System.Windows.Media.Brushes.Transparent;
                }
                else
                {
                    border.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0x27, 0x39, 0x5D));
                }

                StackPanel textStackPanel = new StackPanel();
                textStackPanel.Orientation = Orientation.Horizontal;


                // Runs one and three use normal size. Runs two and four are 9-point and
                // bottom-aligned, so they sit low like subscripts. Example: wa2_6 gives "T",
                // "sum", "/T", "total", which reads as T-sum over T-total.
                TextBlock textBlock1 = new TextBlock();
                textBlock1.Foreground = System.Windows.Media.Brushes.White;
                textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
                // Only the first run has a left margin of 10, matching the plain cells. The later
                // runs start flush after it.
                textBlock1.Margin = new Thickness(10,2,2,2);
                textBlock1.Text = text[0];

                TextBlock textBlock2 = new TextBlock();
                textBlock2.Foreground = System.Windows.Media.Brushes.White;
                textBlock2.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock2.Margin = new Thickness(0, 2, 2, 2);
                textBlock2.FontSize = 9;
                textBlock2.VerticalAlignment = VerticalAlignment.Bottom;
                textBlock2.Text = text[1];

                TextBlock textBlock3 = new TextBlock();
                textBlock3.Foreground = System.Windows.Media.Brushes.White;
                textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock3.Margin = new Thickness(0, 2, 2, 2);
                textBlock3.Text = text[2];

                TextBlock textBlock4 = new TextBlock();
                textBlock4.Foreground = System.Windows.Media.Brushes.White;
                textBlock4.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock4.Margin = new Thickness(0, 2, 2, 2);
                textBlock4.FontSize = 9;
                textBlock4.VerticalAlignment = VerticalAlignment.Bottom;
                textBlock4.Text = text[3];

                textStackPanel.Children.Add(textBlock1);
                textStackPanel.Children.Add(textBlock2);
                textStackPanel.Children.Add(textBlock3);
                textStackPanel.Children.Add(textBlock4);

                border.Child = textStackPanel;
                stackpanel.Children.Add(border);
            });
        }
        
        /// <summary>
        /// Maps a property name to its label parts, unit text and divisor. It starts from an empty
        /// unit and a divisor of 1, which a name without a case keeps. Length and area units depend
        /// on the main window's selected device and its unit list, so the result can change between
        /// calls.
        /// </summary>
        private WaveParam GetWaveParam(string name)
        {
            WaveParam retparam = new WaveParam();
            // Always four entries, since AddFormatedNameToStackpanel reads indexes 0 to 3. Entries
            // that a case does not set stay null.
            retparam.formatedText = new string[4];

            retparam.unit = "";
            retparam.multiplier = 1;

            switch (name)
            {
                case ("wa1_1"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "avg";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        // A length unit is taken only when a device is selected and has an entry
                        // in LXunits. Otherwise the unit stays "", and UpdateProperties shows the
                        // value without conversion.
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_2"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "10%";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_3"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "2%";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_4"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "max";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_5"):
                    {
                        // Count parameters keep no unit and divisor 1, so UpdateProperties shows
                        // the raw number unchanged.
                        retparam.formatedText[0] = "Wave count";
                        retparam.formatedText[1] = "";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_6"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "stdev";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_7"):
                    {
                        // Level rows take the same device length unit as the height rows, so their
                        // values also go through the mm conversion.
                        retparam.formatedText[0] = "LVL";
                        retparam.formatedText[1] = "10 s";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_8"):
                    {
                        retparam.formatedText[0] = "LVL";
                        retparam.formatedText[1] = "1 min";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_9"):
                    {
                        retparam.formatedText[0] = "LVL";
                        retparam.formatedText[1] = "5 min";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa1_10"):
                    {
                        retparam.formatedText[0] = "LVL";
                        retparam.formatedText[1] = "10 min";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_1"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "H33%";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // Raw periods are divided by 10 for display. Example: raw 87 gives 8.7,
                        // which is shown as 8.7 s.
                        retparam.unit = "s";

                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa2_2"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "33%";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // Same period scaling as wa2_1: the raw value is divided by 10 and shown
                        // in s.
                        retparam.unit = "s";
                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa2_3"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "stdev";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";
                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa2_4"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "longest";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";
                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa2_5"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "highest";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";
                        retparam.multiplier = 10;
                        break;
                    }

                case ("wa2_6"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "sum";
                        retparam.formatedText[2] = "/T";
                        retparam.formatedText[3] = "total";
                        retparam.unit = "";
                        // Unitless ratio, divided by 1000 in UpdateProperties.
                        retparam.multiplier = 1000;
                        break;
                    }
                case ("wa2_7"):
                    {
                        // Unitless with divisor 1, so the raw count is shown as received.
                        retparam.formatedText[0] = "Subseries count";
                        retparam.formatedText[1] = "" ;
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_8"):
                    {
                        retparam.formatedText[0] = "Validity";
                        retparam.formatedText[1] = "";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_9"):
                    {
                        retparam.formatedText[0] = "Errors";
                        retparam.formatedText[1] = "0-sigma";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_10"):
                    {
                        retparam.formatedText[0] = "Errors";
                        retparam.formatedText[1] = "4-sigma";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_11"):
                    {
                        retparam.formatedText[0] = "Errors";
                        retparam.formatedText[1] = "4-delta";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa2_12"):
                    {
                        retparam.formatedText[0] = "Interpolated count";
                        retparam.formatedText[1] = "";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_1"):
                    {
                        // Empty unit and divisor 1, so the value is shown as received.
                        retparam.formatedText[0] = "v" ;
                        retparam.formatedText[1] = "";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_2"):
                    {
                        // A ranged height uses the device length unit, the same way as wa1_1.
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "30-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_3"):
                    {
                        // Same period scaling as the other T rows: divided by 10 and shown in s.
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "30-500";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";

                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa3_4"):
                    {
                        retparam.formatedText[0] = "T";
                        retparam.formatedText[1] = "30-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";

                        retparam.multiplier = 10;
                        break;
                    }
                case ("wa3_5"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "30-500";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // The area unit follows the selected length unit: "ft" or "in" gives ft²,
                        // and any other unit gives cm². With no device selected, the unit stays ""
                        // and the value is shown unconverted.
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            // The area strings are built with Superscript here and again in
                            // UpdateProperties. The unit comparison there matches because both
                            // strings come from the same call.
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_6"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "30-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // Same area unit rule as wa3_5.
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_7"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "500-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_8"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "200-500";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_9"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "200-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa3_10"):
                    {
                        retparam.formatedText[0] = "E";
                        retparam.formatedText[1] = "100-200";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                            {
                                retparam.unit = App_MainWindow.Superscript("cm^2");
                            }
                            else
                            {
                                retparam.unit = App_MainWindow.Superscript("ft^2");
                            }
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa4_1"):
                    {
                        retparam.formatedText[0] = "F";
                        retparam.formatedText[1] = "max 30-500";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // mHz is in the no-conversion list, so this value is shown unconverted.
                        retparam.unit = "mHz";

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa4_2"):
                    {
                        // Same as wa4_1: mHz with divisor 1, shown unconverted.
                        retparam.formatedText[0] = "F";
                        retparam.formatedText[1] = "max 30-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "mHz";
                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa4_3"):
                    {
                        retparam.formatedText[0] = "M";
                        retparam.formatedText[1] = "-1 30-500";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        retparam.unit = "s";

                        // Divided by 1000 to give seconds. Example: raw 1499 gives
                        // 1.499, which is shown as 1.499 s.
                        retparam.multiplier = 1000;
                        break;
                    }
                case ("wa4_4"):
                    {
                        retparam.formatedText[0] = "M";
                        retparam.formatedText[1] = "-1 30-1000";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";
                        // Same scaling as wa4_3: divided by 1000 and shown in s.
                        retparam.unit = "s";
                        retparam.multiplier = 1000;
                        break;
                    }
                case ("wa4_5"):
                    {
                        // A ranged height uses the device length unit and the mm conversion, like
                        // the other H rows.
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "30-100";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                case ("wa4_6"):
                    {
                        retparam.formatedText[0] = "H";
                        retparam.formatedText[1] = "30-142.5";
                        retparam.formatedText[2] = "";
                        retparam.formatedText[3] = "";

                        if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                        {
                            retparam.unit = mw.LXunits[mw.SelectedDeviceIndex];
                        }

                        retparam.multiplier = 1;
                        break;
                    }
                    // Names without a case return the defaults set above.
                    default:
                        break;
            }
            return retparam;
        }
    }

    /// <summary>
    /// Display description of one parameter: four label runs for the name cell, the unit text for
    /// the unit column, and the divisor applied to the raw value.
    /// </summary>
    public class WaveParam
    {
        /// <summary>
        /// Read by index 0 to 3, so it needs at least four entries.
        /// </summary>
        public string[] formatedText { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// Used as a divisor, not a factor: UpdateProperties divides the raw value by it. A value
        /// of 0 would give infinity or NaN.
        /// </summary>
        public double multiplier { get; set; }
    }
}
