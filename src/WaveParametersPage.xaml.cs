/*
 * Shows a table of advanced wave parameters for a device and keeps their values current as data
 * arrives. The constructor keeps only the properties of the AdvancedWaveParameter kind, subscribes
 * to each one's NewPropertyData event and adds one row per property across five parallel
 * StackPanels (formatted name, raw variable name, value, unit, description). A row is identified
 * only by its child index in each panel. When a property reports data, the handler switches to the
 * UI thread, and UpdateProperties finds the row by the raw name, asks GetWaveParam for the display
 * unit and divisor, scales the number and writes the value and unit cells. GetWaveParam reads the
 * selected device's length unit from the main window on each call, so the unit shown follows the
 * selection in effect at each update.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TalveVio
{
    public partial class WaveParametersPage : Page
    {
        /// <summary>
        /// Full property list handed in by the caller; only entries of the AdvancedWaveParameter
        /// kind get rows, and the rest are ignored.
        /// </summary>
        List<DeviceProperty> Properties;
        /// <summary>
        /// Main window, used for unit lists, the selected device index, unit ratios and number
        /// formatting; GetWaveParam and UpdateProperties both dereference it.
        /// </summary>
        MainWindow mw;
        
        public WaveParametersPage(List<DeviceProperty> properties)
        {
            // Must come first so the named StackPanels and the scroll viewer declared in the XAML
            // exist when rows are added.
            InitializeComponent();
            Properties = properties;
            // The cast throws if the application's main window is not a MainWindow; it has to run
            // before FillStackPanels because GetWaveParam reads mw while the rows are built.
            mw = (MainWindow)Application.Current.MainWindow;
            // Rows are built once here; later data events only rewrite the value and unit cells.
            FillStackPanels();
        }

        private void FillStackPanels()
        {
            // Rows follow list order, and each matching property adds exactly one child to each of
            // the five panels, which keeps index i in every panel pointing at the same row.
            foreach (DeviceProperty property in Properties)
            {
                if (property.GetSettingOrDataType() == SettingOrDataType.AdvancedWaveParameter)
                {
                    // One shared handler serves every row; it tells the rows apart by the sender's
                    // name, not by subscription.
                    property.NewPropertyData += DeviceProperty_OnNewData;

                    // Only the formatted label is used here; the unit and multiplier are looked up
                    // again on every update.
                    WaveParam param = GetWaveParam(property.GetName());
                    AddFormatedNameToStackpanel(stackpanel_name, param.formatedText);

                    // This cell's text is the key UpdateProperties matches against, so it must
                    // stay equal to GetName().
                    AddTextblockToStackpanel(stackpanel_variableName, property.GetName());
                    // Value and unit start empty and are filled on the first data event for this
                    // property.
                    AddTextblockToStackpanel(stackpanel_value, "");
                    AddTextblockToStackpanel(stackpanel_unit, "");
                    AddTextblockToStackpanel(stackpanel_desc, property.GetDescription());
                }
            }
        }

        /// <summary>
        /// Converts the new data to text with ToString, so the value reaches UpdateProperties as a
        /// string and is parsed back into a number there.
        /// </summary>
        private void DeviceProperty_OnNewData(object sender, DataPropertyNewDataArgs e)
        {
            // The cast limits this handler to DeviceProperty senders, as attached in
            // FillStackPanels.
            DeviceProperty property = (DeviceProperty)sender;
            object data = e.Data;
            string propertyValue = "";
            string propertyName = "";

            // get name
            propertyName = property.GetName();

            // get value as string
            propertyValue = data.ToString();
            // Name and value are captured before Dispatcher.Invoke, which runs UpdateProperties on
            // the page's UI thread and blocks the raising thread until it finishes; the StackPanel
            // children can only be touched from that thread.
            Dispatcher.Invoke(() => UpdateProperties(propertyName, propertyValue));
        }

        /// <summary>
        /// Scans every row instead of stopping at the first match, so duplicate names would each be
        /// updated. A name with no row changes no cells, but the column widths are still
        /// recalculated.
        /// </summary>
        private void UpdateProperties(string name, string value)
        {
            for (int i = 0; i < stackpanel_variableName.Children.Count; i++)
            {
                // The casts assume every child is a Border wrapping a TextBlock, which
                // AddTextblockToStackpanel produces for the variable-name, value and unit panels.
                Border border = (Border)stackpanel_variableName.Children[i];
                TextBlock tb = (TextBlock)border.Child; // textblock of name
                if (tb.Text == name)
                {
                    // Looked up on each update, so a change of the selected device or its unit is
                    // picked up on the next data event.
                    WaveParam param = GetWaveParam(name);

                    // text block of value
                    Border border1 = (Border)stackpanel_value.Children[i];
                    TextBlock tb1 = (TextBlock)border1.Child;
                    // textblock of unit
                    Border border2 = (Border)stackpanel_unit.Children[i];
                    TextBlock tb2 = (TextBlock)border2.Child;
                    // The unit cell is rewritten on each update and stays blank when GetWaveParam
                    // returns an empty unit.
                    tb2.Text = param.unit;
                    double value1 = 0;
                    // RegexFloatMatch.IsFloat supplies the number through its out parameter; the
                    // scaling below uses whatever value it writes there.
                    RegexFloatMatch.IsFloat(value, out value1);
                    // Stays 1 unless the unit branch below picks another factor.
                    double ratio = 1;

                    // if it's a parameter, that has a unit (not time or frequency)
                    if (param.unit != "" && param.unit != "s" && param.unit != "mHz")
                    {
                        string unit_ = param.unit;
                        // Area units are compared with the same Superscript strings that
                        // GetWaveParam produces for the E rows, so both places must build them the
                        // same way; any other non-empty unit is treated as a length.
                        if (unit_ == MainWindow.Superscript("ft^2"))
                        {
                            // Fixed factor for square feet; for example, a raw 250 becomes 0.00108
                            // * 250 / 1 = 0.27.
                            ratio = 0.00108;
                        }
                        else if (unit_ == MainWindow.Superscript("cm^2"))
                        {
                            // Square centimetres are shown as received, apart from the multiplier.
                            ratio = 1;
                        }
                        else
                        {
                            // Ratio between "mm" and the row's length unit, taken from the main
                            // window's unit tables.
                            ratio = mw.GetUnitRatio("mm", unit_, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                        }

                        // get value according to the unit it's displayed in
                        value1 = ratio * value1 / param.multiplier;

                        // The main window's level formatter turns the scaled double into the
                        // displayed text.
                        tb1.Text = mw.formatLevelStringForDataAndSettings(value1);
                    }
                    else
                    {
                        // Time, frequency and unitless values are divided by their multiplier and
                        // rounded to a whole number. Convert.ToInt32 rounds halves to even, so a
                        // raw 125 with multiplier 10 gives 12.5 and shows 12, while a raw 135
                        // shows 14. Length and area rows also land here while no valid device is
                        // selected, because their unit is then empty.
                        value1 = Convert.ToInt32(value1 / param.multiplier);
                        tb1.Text = value1.ToString();
                    }
                }
            }

            // Widths are recomputed on every update from the scroll viewer's current width minus
            // 30, split 2:1:1:6 among name, value, unit and description. For example, an
            // ActualWidth of 1030 gives 200, 100, 100 and 600. The raw-name panel is not resized
            // here.
            double actualwidth = scrollviewer_waveParams.ActualWidth - 30;
            // Before layout ActualWidth is 0, which gives -30, so the widths are left alone until
            // the viewer has a real size.
            if (actualwidth > 0)
            {
                stackpanel_name.Width = actualwidth * 2 / 10;
                stackpanel_value.Width = actualwidth * 1 / 10;
                stackpanel_unit.Width = actualwidth * 1 / 10;
                stackpanel_desc.Width = actualwidth * 6 / 10;
            }
        }

        /// <summary>
        /// Builds one white-bordered cell holding a single left-aligned white TextBlock and appends
        /// it as the next row of the given panel.
        /// </summary>
        private void AddTextblockToStackpanel(StackPanel stackpanel, string text)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.White;
            double width = scrollviewer_waveParams.Width;
            double actualwidth = scrollviewer_waveParams.ActualWidth;

            // Only the name column draws a left edge, so neighbouring columns share single
            // vertical lines instead of doubled ones.
            if (stackpanel == stackpanel_name)
            {
                border.BorderThickness = new Thickness(1, 0, 1, 1);
            }
            else
            {
                border.BorderThickness = new Thickness(0, 0, 1, 1);
            }
            // The stripe is chosen from the row count before this cell is added: row 0 is
            // transparent, row 1 gets the dark blue fill, and so on. Because every panel gains one
            // child per row, the stripes line up across columns.
            if (stackpanel.Children.Count % 2 == 0) // if it's one of the even rows
            {
                border.Background = Brushes.Transparent;
            }
            else // if it's an odd row
            {
                border.Background = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93));
            }

            // add textblock to the border
            TextBlock tb = new TextBlock();
            tb.Foreground = Brushes.White;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            // The left margin of 10 indents the text from the cell border.
            tb.Margin = new Thickness(10, 2, 2, 2);
            tb.Text = text;
            border.Child = tb;

            // add border to stackpanel
            stackpanel.Children.Add(border);
        }

        /// <summary>
        /// Builds the label cell for the name column from a four-part array. Parts 0 and 2 are
        /// normal size, and parts 1 and 3 are font size 9 aligned to the bottom, so { "T", "sum",
        /// "/T", "total" } reads as T with a small lowered "sum", then /T with a small lowered
        /// "total". The array needs at least four entries or the indexing throws.
        /// </summary>
        private void AddFormatedNameToStackpanel(StackPanel stackpanel, string[] text)
        {
            Border border = new Border();
            border.BorderBrush = Brushes.White;
            double width = scrollviewer_waveParams.Width;
            double actualwidth = scrollviewer_waveParams.ActualWidth;

            // Same border and stripe rules as AddTextblockToStackpanel, so this cell matches the
            // other cells of its row.
            if (stackpanel == stackpanel_name)
            {
                border.BorderThickness = new Thickness(1, 0, 1, 1);
            }
            else
            {
                border.BorderThickness = new Thickness(0, 0, 1, 1);
            }
            if (stackpanel.Children.Count % 2 == 0) // if it's one of the even rows
            {
                border.Background = Brushes.Transparent;
            }
            else // if it's an odd row
            {
                border.Background = new SolidColorBrush(Color.FromArgb(255, 39, 59, 93));
            }

            // add formated text (text is array of 4 strings) to stackpanel
            StackPanel sp = new StackPanel();
            // Puts the four parts side by side on one line inside the cell.
            sp.Orientation = Orientation.Horizontal;

            TextBlock tb = new TextBlock();
            tb.Foreground = Brushes.White;
            tb.HorizontalAlignment = HorizontalAlignment.Left;
            // Only the first part gets the 10-unit left indent used by plain cells; the other
            // parts follow it directly.
            tb.Margin = new Thickness(10, 2, 2, 2);
            tb.Text = text[0];

            TextBlock tb1 = new TextBlock();
            tb1.Foreground = Brushes.White;
            tb1.HorizontalAlignment = HorizontalAlignment.Left;
            tb1.Margin = new Thickness(0, 2, 2, 2);
            tb1.FontSize = 9;
            tb1.VerticalAlignment = VerticalAlignment.Bottom;
            tb1.Text = text[1];

            TextBlock tb2 = new TextBlock();
            tb2.Foreground = Brushes.White;
            tb2.HorizontalAlignment = HorizontalAlignment.Left;
            tb2.Margin = new Thickness(0, 2, 2, 2);
            tb2.Text = text[2];

            TextBlock tb3 = new TextBlock();
            tb3.Foreground = Brushes.White;
            tb3.HorizontalAlignment = HorizontalAlignment.Left;
            tb3.Margin = new Thickness(0, 2, 2, 2);
            tb3.FontSize = 9;
            tb3.VerticalAlignment = VerticalAlignment.Bottom;
            tb3.Text = text[3];

            sp.Children.Add(tb);
            sp.Children.Add(tb1);
            sp.Children.Add(tb2);
            sp.Children.Add(tb3);

            border.Child = sp;

            // add border to stackpanel
            stackpanel.Children.Add(border);
        }

        /// <summary>
        /// Maps a raw property name to its display label, unit and divisor. The defaults are an
        /// empty unit and multiplier 1, and an unknown name returns those with four null label
        /// parts. Length-type rows take the selected device's unit from mw.LXunits only when
        /// SelectedDeviceIndex is not -1 and lies within the list; otherwise the unit stays empty.
        /// </summary>
        private WaveParam GetWaveParam(string name)
        {
            WaveParam param = new WaveParam();
            // Exactly four parts, matching what AddFormatedNameToStackpanel indexes.
            param.formatedText = new string[4];
            param.unit = "";
            param.multiplier = 1;


            switch (name)
            {
                // H and LVL rows show in the selected device's length unit with multiplier 1, so
                // UpdateProperties converts them through GetUnitRatio.
                case "wa1_1":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "avg";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_2":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "10%";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_3":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "2%";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_4":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "max";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                // Count-type rows keep an empty unit and multiplier 1, so the received number is
                // shown rounded to an integer.
                case "wa1_5":
                    param.formatedText[0] = "Wave count";
                    param.formatedText[1] = "";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa1_6":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "stdev";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_7":
                    param.formatedText[0] = "LVL";
                    param.formatedText[1] = "10 s";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_8":
                    param.formatedText[0] = "LVL";
                    param.formatedText[1] = "1 min";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_9":
                    param.formatedText[0] = "LVL";
                    param.formatedText[1] = "5 min";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa1_10":
                    param.formatedText[0] = "LVL";
                    param.formatedText[1] = "10 min";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                // Time rows use unit "s" and multiplier 10, so a raw 123 shows as 12 after
                // dividing and rounding.
                case "wa2_1":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "H33%";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                case "wa2_2":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "33%";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                case "wa2_3":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "stdev";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                case "wa2_4":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "longest";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                case "wa2_5":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "highest";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                // Three-part label with a normal-size "/T" between the small parts. The unit is
                // empty and the multiplier is 1000, so a raw 1500 shows as 2, and a raw 2500 also
                // shows as 2 under half-to-even rounding.
                case "wa2_6":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "sum";
                    param.formatedText[2] = "/T";
                    param.formatedText[3] = "total";
                    param.unit = "";
                    param.multiplier = 1000;
                    break;
                case "wa2_7":
                    param.formatedText[0] = "Subseries count";
                    param.formatedText[1] = "";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa2_8":
                    param.formatedText[0] = "Validity";
                    param.formatedText[1] = "";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa2_9":
                    param.formatedText[0] = "Errors";
                    param.formatedText[1] = "0-sigma";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa2_10":
                    param.formatedText[0] = "Errors";
                    param.formatedText[1] = "4-sigma";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa2_11":
                    param.formatedText[0] = "Errors";
                    param.formatedText[1] = "4-delta";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa2_12":
                    param.formatedText[0] = "Interpolated count";
                    param.formatedText[1] = "";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                // Single-letter label with no unit and multiplier 1, shown as a rounded integer.
                case "wa3_1":
                    param.formatedText[0] = "v";
                    param.formatedText[1] = "";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "";
                    param.multiplier = 1;
                    break;
                case "wa3_2":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "30-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_3":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "30-500";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                case "wa3_4":
                    param.formatedText[0] = "T";
                    param.formatedText[1] = "30-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 10;
                    break;
                // E rows get an area unit: square feet when the selected unit is "ft" or "in",
                // square centimetres for any other unit, and no unit at all when no valid device
                // is selected.
                case "wa3_5":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "30-500";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_6":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "30-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_7":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "500-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_8":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "200-500";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_9":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "200-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                case "wa3_10":
                    param.formatedText[0] = "E";
                    param.formatedText[1] = "100-200";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        if (mw.LXunits[mw.SelectedDeviceIndex] != "ft" && mw.LXunits[mw.SelectedDeviceIndex] != "in")
                        {
                            param.unit = MainWindow.Superscript("cm^2");
                        }
                        else
                        {
                            param.unit = MainWindow.Superscript("ft^2");
                        }
                    }
                    param.multiplier = 1;
                    break;
                // Frequency rows use "mHz" with multiplier 1, so they take the integer branch in
                // UpdateProperties without unit conversion.
                case "wa4_1":
                    param.formatedText[0] = "F";
                    param.formatedText[1] = "max 30-500";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "mHz";
                    param.multiplier = 1;
                    break;
                case "wa4_2":
                    param.formatedText[0] = "F";
                    param.formatedText[1] = "max 30-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "mHz";
                    param.multiplier = 1;
                    break;
                // M rows use "s" with multiplier 1000, so a raw 4200 shows as 4.
                case "wa4_3":
                    param.formatedText[0] = "M";
                    param.formatedText[1] = "-1 30-500";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 1000;
                    break;
                case "wa4_4":
                    param.formatedText[0] = "M";
                    param.formatedText[1] = "-1 30-1000";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    param.unit = "s";
                    param.multiplier = 1000;
                    break;
                // Uses the same selected length unit as the other H rows and the same fallback to
                // an empty unit.
                case "wa4_5":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "30-100";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
                case "wa4_6":
                    param.formatedText[0] = "H";
                    param.formatedText[1] = "30-142.5";
                    param.formatedText[2] = "";
                    param.formatedText[3] = "";
                    if (mw.SelectedDeviceIndex != -1 && mw.LXunits.Count > mw.SelectedDeviceIndex)
                    {
                        param.unit = mw.LXunits[mw.SelectedDeviceIndex];
                    }
                    param.multiplier = 1;
                    break;
            }
            return param;
        }
    }
}
