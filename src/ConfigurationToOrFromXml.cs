/*
 * Moves a channel profile between the channel profile page and an XML file chosen by the user, as
 * a ProfileConfiguration. LoadConfig reads a file, scales its lengths into the selected device's
 * unit, writes the values into the page's controls and the ChannelProfile, and rebuilds the
 * tables. SaveConfig does the reverse: it reads the offsets and table rows back out of the page's
 * controls and writes them out together with the device unit. Both methods read the main window's
 * device list at SelectedDeviceIndex, so that index must be set before either is called.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace TalveVio
{
    ///------------------------------------------------------------------------------------------------------------
    /// <summary>   To and from xml functions. </summary>
    ///-------------------------------------------------------------------------------------------------------------
    
    class ConfigurationToOrFromXml
    {
        ///------------------------------------------------------------------------------------------------------------
        /// <summary>   Loads a configuration. </summary>
        ///-------------------------------------------------------------------------------------------------------------
        
        public static void LoadConfig(ChannelProfilePage page, ChannelProfile profile)
        {
            MainWindow main = (MainWindow)Application.Current.MainWindow;
            //Dialog for load channel configuration as XML file
            ProfileConfiguration profileConfiguration = new ProfileConfiguration();
            XmlSerializer serializer = null;
            try
            {
                serializer = new XmlSerializer(profileConfiguration.GetType());
            }
            catch
            {
                throw new System.Exception();
            }
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "XML-File | *.xml";
            //If positive response, deserialize XML file and show its values on the page
            if (dialog.ShowDialog() == true)
            {

                // The canvas is reset as soon as a file is picked, before parsing, so it is
                // already cleared even if the parse below fails and the method returns.
                SettingsAndDataPage mainPage = main.SelectedSettingsAndDataPage[main.SelectedDeviceIndex];
                mainPage.ResetCanvas();


                string loadFileName = Path.GetFileName(dialog.FileName);
                StreamReader reader = new StreamReader(Path.GetDirectoryName(dialog.FileName) + @"\" + loadFileName);
                try
                {
                    // Only InvalidOperationException is caught here, since that is what
                    // XmlSerializer throws for malformed or mismatched XML; the reader is closed
                    // in finally on both paths.
                    profileConfiguration = (ProfileConfiguration)serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    main.Effect = new System.Windows.Media.Effects.BlurEffect();
                    MessageBoxWindow.Show("", "Error loading the profile!");
                    main.Effect = null;
                    return;
                }
                finally
                {
                    reader.Close();
                }

                double ratio = 1;
                // A file without a unit element is read as millimetres; files written by
                // SaveConfig always carry the device unit, so their ratio stays 1 on the same
                // device.
                String configUnit = profileConfiguration.unit ?? "mm";

                if (configUnit != main.LXunits[main.SelectedDeviceIndex])
                {
                    // Every length below is multiplied by this factor, whatever GetUnitRatio
                    // returns for the pair; for example a factor of 0.001 turns an offset of 1500
                    // into 1.5.
                    ratio = main.GetUnitRatio(configUnit, main.LXunits[main.SelectedDeviceIndex], MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                }

                // Shape number 0 means the profile is given as x/y coordinate pairs; any other
                // number means a predefined shape described by shapeParams.
                if (profileConfiguration.shapeNumber == 0)
                {
                    (double[] xC, double[] yC) xyCoordinates = (profileConfiguration.x, profileConfiguration.y);
                    if (ratio != 1)
                    {
                        // The loop runs over the x array's length and indexes y with the same
                        // index, so the file must hold at least as many y values as x values. The
                        // arrays are scaled in place, so the deserialized object also holds the
                        // converted values.
                        for (int index = 0; index < xyCoordinates.xC.Length; index++)
                        {
                            xyCoordinates.xC[index] = ratio * xyCoordinates.xC[index];
                            xyCoordinates.yC[index] = ratio * xyCoordinates.yC[index];
                        }
                        profileConfiguration.xOffset = ratio * profileConfiguration.xOffset;
                        profileConfiguration.yOffset = ratio * profileConfiguration.yOffset;
                    }

                    // The decimal places depend on the device unit: three for "m", two for "ft",
                    // one for anything else; for example 1.23456 shows as "1.235" in m, "1.23" in
                    // ft and "1.2" otherwise.
                    if (main.LXunits[main.SelectedDeviceIndex] == "m")
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.000");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.000") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.000");
                    }
                    else if (main.LXunits[main.SelectedDeviceIndex] == "ft")
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.00");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.00") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.00");
                    }
                    else
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.0");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.0") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.0");
                    }

                    // Bold text and hidden set buttons present the loaded offsets as already
                    // applied, so the per-offset set buttons are not needed.
                    page.textbox_xOffset.FontWeight = FontWeights.Bold;
                    page.textbox_yOffset.FontWeight = FontWeights.Bold;
                    page.button_setXOffset.Visibility = Visibility.Hidden;
                    page.button_setYOffset.Visibility = Visibility.Hidden;

                    profile.xOffset = profileConfiguration.xOffset;
                    profile.yOffset = profileConfiguration.yOffset;
                    profile.shapeNumber = profileConfiguration.shapeNumber;
                    // For coordinate profiles the device unit is stored, matching the values that
                    // were just converted to it; shapes store the device unit as well.
                    profile.unit = main.LXunits[main.SelectedDeviceIndex];
                    profile.xCoordinates = new double[xyCoordinates.xC.Length];
                    profile.yCoordinates = new double[xyCoordinates.xC.Length];
                    // The profile ends up sharing the deserialized arrays rather than holding
                    // copies, so later edits to either are seen through both.
                    profile.xCoordinates = xyCoordinates.xC;
                    profile.yCoordinates = xyCoordinates.yC;


                    // The table is built from the already-converted coordinates, so the rows show
                    // values in the device unit.
                    page.CreateAndFillTables(xyCoordinates, page.stackpanel_coordinates);
                }
                else
                {
                    if (ratio != 1)
                    {
                        profileConfiguration.xOffset = ratio * profileConfiguration.xOffset;
                        profileConfiguration.yOffset = ratio * profileConfiguration.yOffset;

                        // Only the shape parameters are scaled, with the same factor as the
                        // offsets, so every parameter is taken to be a length.
                        for (int index = 0; index < profileConfiguration.shapeParams.Length; index++)
                        {
                            profileConfiguration.shapeParams[index] = ratio * profileConfiguration.shapeParams[index];
                        }
                    }

                    if (main.LXunits[main.SelectedDeviceIndex] == "m")
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.000");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.000") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.000");
                    }
                    else if (main.LXunits[main.SelectedDeviceIndex] == "ft")
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.00");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.00") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.00");
                    }
                    else
                    {
                        page.textbox_xOffset.Text = profileConfiguration.xOffset.ToString("0.0");
                        page.textblock_xOffset.Text = profileConfiguration.xOffset.ToString("0.0") + " " + main.LXunits[main.SelectedDeviceIndex];
                        page.textbox_yOffset.Text = profileConfiguration.yOffset.ToString("0.0");
                    }

                    page.textbox_xOffset.FontWeight = FontWeights.Bold;
                    page.textbox_yOffset.FontWeight = FontWeights.Bold;
                    page.button_setXOffset.Visibility = Visibility.Hidden;
                    page.button_setYOffset.Visibility = Visibility.Hidden;

                    // The same device unit is stored here as in the coordinate branch, because the
                    // parameters and offsets were converted to it above.
                    profile.shapeNumber = profileConfiguration.shapeNumber;
                    profile.unit = main.LXunits[main.SelectedDeviceIndex];
                    profile.xOffset = profileConfiguration.xOffset;
                    profile.yOffset = profileConfiguration.yOffset;
                    profile.parameters = new double[profileConfiguration.shapeParams.Length];
                    profile.parameters = profileConfiguration.shapeParams;

                    // The page is rebuilt from the profile; the true argument is passed through
                    // unchanged.
                    page.InitializeChannelProfilePage(profile, true);
                }

                //---Wait some time to prevent UI Thread errors
                System.Threading.Thread.Sleep(500);
                (double[] level, double[] kFactor) levelKfactor = (profileConfiguration.level, profileConfiguration.kFactor);
                // Only levels are scaled; k-factors are kept as read from the file.
                if (ratio != 1)
                {
                    for (int index=0; index < levelKfactor.level.Length; index++)
                    {
                        levelKfactor.level[index] = ratio * levelKfactor.level[index];
                    }
                }

                profile.levels = new double[levelKfactor.level.Length];
                // The k-factor array length is taken from the levels, and both are then replaced
                // by the deserialized arrays, so the stored kFactors keep their own length from
                // the file.
                profile.kFactors = new double[levelKfactor.level.Length];
                profile.levels = levelKfactor.level;
                profile.kFactors = levelKfactor.kFactor;

                // This fills the k-factor table; the row count it creates decides which tab is
                // opened below.
                page.CreateAndFillTables(levelKfactor, page.stackpanel_kFactor);
          
                main.Effect = new System.Windows.Media.Effects.BlurEffect();
                MessageBoxWindow.Show("", "Your configuration has been loaded. Click 'Save changes' to save the cofiguration to the device.");
                // A k-factor panel with no more children than its fixed fields has no data rows,
                // which means the file held no levels. In that case the user is told and the
                // discharge parameters tab is opened by raising its click; otherwise the channel
                // geometry tab is opened.
                if (page.stackpanel_kFactor.Children.Count <= page.FixedTableFieldsNum)
                {
                    main.Effect = new System.Windows.Media.Effects.BlurEffect();
                    MessageBoxWindow.Show("", "No discharge parameters defined. Please enter values manually by clicking the 'Add k-factor' button or estimate the values by clicking the 'Estimate k-factors' button to override the default value.");
                    page.button_dischargeParametres.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));

                    main.Activate();
                    main.Effect = null;
                }
                else
                {
                    page.button_channelGeometry.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
                }
                // The blur is removed and the main window reactivated on both branches, after any
                // message window has closed.
                main.Activate();
                main.Effect = null;

                // The loaded values are not yet on the device, so save and discard are shown for
                // the user to confirm or drop them.
                page.button_SaveChanges.Visibility = Visibility.Visible;
                page.button_DiscardChanges.Visibility = Visibility.Visible;
                // Clearing this flag on the device's settings page marks the profile view as
                // already visited for that device.
                mainPage.profileButtonFirstClick = false;
            }
        }

        ///------------------------------------------------------------------------------------------------------------
        /// <summary>   Saves a configuration. </summary>
        ///-------------------------------------------------------------------------------------------------------------
        
        public static void SaveConfig(ChannelProfilePage page, ChannelProfile profile)
        {
            MainWindow main = (MainWindow)Application.Current.MainWindow;
            //Dialog for save channelconfiguration as XML file for offline use
            ProfileConfiguration profileConfiguration = new ProfileConfiguration();
            profileConfiguration.shapeNumber = profile.shapeNumber;
            profileConfiguration.unit = main.LXunits[main.SelectedDeviceIndex];
            double xOffsetTemp = 0;
            double yOffsetTemp = 0;
            // The value written through the out parameter is stored whatever IsFloat returns, so
            // an offset box holding non-numeric text is saved as whatever value IsFloat leaves
            // there.
            RegexFloatMatch.IsFloat(page.textbox_xOffset.Text, out xOffsetTemp);
            RegexFloatMatch.IsFloat(page.textbox_yOffset.Text, out yOffsetTemp);
            profileConfiguration.xOffset = xOffsetTemp;
            profileConfiguration.yOffset = yOffsetTemp;
            // Rows are read from child index 1 up to index fieldCount, so the panel is expected to
            // hold one fixed child before the data rows, with any other fixed children after them.
            // For example 5 children with 2 fixed fields gives 3 rows, read from children 1 to 3
            // into slots 0 to 2.
            int fieldCount = page.stackpanel_kFactor.Children.Count - page.FixedTableFieldsNum;
            profileConfiguration.level = new double[fieldCount];
            profileConfiguration.kFactor = new double[fieldCount];
            for (int i = 1; i < (fieldCount + 1); i++)
            {
                StackPanel item = (StackPanel)page.stackpanel_kFactor.Children[i];
                // Each row is a StackPanel whose first two children are the level box and the
                // k-factor box, in that order; another layout makes these casts throw.
                TextBox tb_level = (TextBox)item.Children[0];
                TextBox tb_d = (TextBox)item.Children[1];
                //Check Regex of i_levels
                double levelTemp = 0;
                double dTemp = 0;
                RegexFloatMatch.IsFloat(tb_level.Text, out levelTemp);
                RegexFloatMatch.IsFloat(tb_d.Text, out dTemp);
                profileConfiguration.level[i-1] = levelTemp;
                profileConfiguration.kFactor[i-1] = dTemp;
            }

            if (profile.shapeNumber == 0)
            {
                // Coordinate rows follow the same layout as the k-factor rows: one fixed child
                // first, then x and y text boxes in each row.
                int fieldCountGeometry = page.stackpanel_coordinates.Children.Count - page.FixedTableFieldsNum;
                profileConfiguration.x = new double[fieldCountGeometry];
                profileConfiguration.y = new double[fieldCountGeometry];
                for (int i = 1; i < (fieldCountGeometry + 1); i++)
                {
                    StackPanel item = (StackPanel)page.stackpanel_coordinates.Children[i];
                    TextBox tb_x = (TextBox)item.Children[0];
                    TextBox tb_y = (TextBox)item.Children[1];
                    //Check Regex of coordinates
                    double xTemp = 0;
                    double yTemp = 0;
                    RegexFloatMatch.IsFloat(tb_x.Text, out xTemp);
                    RegexFloatMatch.IsFloat(tb_y.Text, out yTemp);
                    profileConfiguration.x[i-1] = xTemp;
                    profileConfiguration.y[i-1] = yTemp;
                }
            }
            else
            {
                // Parametric shapes save the profile's stored parameters, the same array object,
                // instead of values read from the page.
                profileConfiguration.shapeParams = profile.parameters;
            }

            //Save XML file

            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "XML-File | *.xml";

            if (dialog.ShowDialog() == true)
            {

                string fileName = Path.GetFileName(dialog.FileName);
                // The path is rebuilt from the chosen file's folder and name, with a backslash
                // between them.
                StreamWriter writer = new StreamWriter(Path.GetDirectoryName(dialog.FileName) + @"\" + fileName);
                XmlSerializer serializer = null;
                try
                {
                    // The serializer is built only after a file is chosen, so a cancelled dialog
                    // does no serialization work; the file itself is already opened on the line
                    // above.
                    serializer = new XmlSerializer(profileConfiguration.GetType());
                }
                catch
                {
                    throw new System.Exception();
                }
                serializer.Serialize(writer, profileConfiguration);
                // Closing the writer flushes the XML to disk before the confirmation is shown.
                writer.Close();

                main.Effect = new System.Windows.Media.Effects.BlurEffect();
                MessageBoxWindow.Show("", "Your configuration has been saved.");
                main.Effect = null;
                main.Activate();
            }
        }
    }
}
