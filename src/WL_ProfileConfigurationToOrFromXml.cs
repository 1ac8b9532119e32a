/*
 * Loads and saves a channel profile as XML, using XmlSerializer and ProfileConfiguration.
 * LoadConfig lets the user pick a file and converts lengths from the file's unit to the selected
 * device's unit. For a user-defined shape (shapeNumber 0), it reduces more than 128 points with
 * Douglas-Peucker before filling the page's tables and the given ChannelProfile. SaveConfig reads
 * offsets and table rows back from the page's text boxes, tags the data with the device's current
 * unit, and writes it where the user chooses. Both methods work on the main window's selected
 * device and report results in message boxes over a blurred window.
 */
using System;
using System.IO;
using System.Windows.Media;
using Microsoft.Win32;
using System.Threading;
using System.Windows.Controls;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Media.Effects;

namespace TalveVio
{
    class WL_ProfileConfigurationToOrFromXml
    {

        /// <summary>
        /// Needs a valid SelectedDeviceIndex and a WL_TabsPage at that index in TabsPages. The
        /// steps run in order: reset the canvas, apply the geometry (offsets plus coordinates or
        /// shape parameters), and only then fill the level and k-factor table.
        /// </summary>
        public static void LoadConfig(WL_ChannelProfilePage page, ChannelProfile profile)
        {
            App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
            ProfileConfiguration profileConfiguration = new ProfileConfiguration();
            XmlSerializer serializer = null;

            // Any failure while constructing the serializer is rethrown as a bare Exception before
            // any dialog opens.
            try
            {
                serializer = new XmlSerializer(profileConfiguration.GetType());
            }
            catch
            {
                throw new Exception();
            }

            OpenFileDialog openDlg = new OpenFileDialog();

            // Set filter for file extension
            openDlg.Filter = "XML-File | *.xml";

            // Display OpenFileDialog by calling ShowDialog method 
            Nullable<bool> result1 = openDlg.ShowDialog();
            // Cancelling the dialog leaves the page and profile untouched.
            if (result1 == true)
            {
                WL_TabsPage page_TabsPage = ((WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex]);
                // The canvas is cleared as soon as a file is chosen, before parsing, so a file
                // that then fails to parse still leaves it cleared.
                page_TabsPage.ResetCanvas();

                #region Load config from xml file
                string filename = Path.GetFileName(openDlg.FileName);
                // The rebuilt path is the chosen file's path. Only the bare name is kept, later
                // stored as loadedConfigFileName.
                StreamReader sr = new StreamReader(Path.GetDirectoryName(openDlg.FileName) + "\\" + filename);
                try
                {
                    // Only InvalidOperationException, which XmlSerializer raises for content it
                    // cannot read, is caught here. Other errors propagate, and finally still
                    // closes the reader.
                    profileConfiguration = (ProfileConfiguration)serializer.Deserialize(sr);
                }
                catch (InvalidOperationException)
                {
                    // A file that is not a profile leaves the new profile empty, so the page keeps its own.
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_error_loading_profile"));
                    mw.Effect = null;
                    return;
                }
                finally
                {
                    sr.Close();
                }
                #endregion

                double conversion_ratio = 1.0;
                string profileConfigurationConfigUnit;
                if (profileConfiguration.unit == null)
                {
                    //"mm" is a default unit used if there is no unit attribute in the loaded XML file (based on the old XML structure)
                    profileConfigurationConfigUnit = "mm";
                }
                else
                {
                    profileConfigurationConfigUnit = profileConfiguration.unit;
                }

                //CONVERSION OF UNITS
                if (profileConfigurationConfigUnit != mw.LXunits[mw.SelectedDeviceIndex])
                {
                    // The ratio multiplies every length read from the file: offsets, coordinates
                    // or shape parameters, and levels, but not k-factors. For example, a ratio of
                    // 10 turns an x offset of 2.5 into 25.
                    conversion_ratio = mw.GetUnitRatio(profileConfigurationConfigUnit, mw.LXunits[mw.SelectedDeviceIndex], App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                }

                #region Load Configuration of the bottom part of the page with offset and coordinates

                if (profileConfiguration.shapeNumber == 0)
                {
                    //USER DEFINED
                    (double[] xValues, double[]yValues) coordinates = (profileConfiguration.x, profileConfiguration.y);
                    #region Conversion if needed x,y
                    // The tuple holds the deserialized arrays themselves, so converting in place
                    // also changes profileConfiguration.x and y. y must be at least as long as x.
                    if (conversion_ratio != 1.0)
                    {
                        for (int i = 0; i < coordinates.xValues.Length; i++)
                        {
                            coordinates.xValues[i] = conversion_ratio * coordinates.xValues[i];
                            coordinates.yValues[i] = conversion_ratio * coordinates.yValues[i];
                        }
                        profileConfiguration.xOffset = conversion_ratio * profileConfiguration.xOffset;
                        profileConfiguration.yOffset = conversion_ratio * profileConfiguration.yOffset;
                    }
                    #endregion
                    //controlling the number of loaded points since the are only 128 plotable points in the XY-plane 
                    if (coordinates.xValues.Length > 128)
                    {

                        #region blur everything when showing the error message
                        // Reached only with more than 128 points: the user is warned, then the
                        // points are simplified. With 128 or fewer, the points are used as read.
                        mw.Effect = new BlurEffect();
                        App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_more_than_128_points"));
                        mw.Effect = null;
                        mw.Activate();
                        #endregion
                        //transforming coordinates into 2D point collection
                        PointCollection pointCollection = new PointCollection();
                        for (int i = 0; i < coordinates.xValues.Length; i++)
                        {
                            Point tmpPnt = new Point();
                            tmpPnt.X = coordinates.xValues[i];
                            tmpPnt.Y = coordinates.yValues[i];
                            pointCollection.Add(tmpPnt);
                        }
                        //computing max line distance needed for the Douglas-Peucker algorithm (recursive)
                        double maximumLineDistance = -1;
                        // The tolerance is scaled by the largest distance of any interior point
                        // from the straight line joining the first and last points.
                        for (int i = 1; i < pointCollection.Count - 1; i++)
                        {
                            double tempDistance = WL_DouglasPeucker.pointToLineDistance(pointCollection[i], pointCollection[0], pointCollection[pointCollection.Count - 1]);
                            if (tempDistance > maximumLineDistance)
                            {
                                maximumLineDistance = tempDistance;
                            }
                        }
                        #region Douglas-Peucker algorithm
                        double toleranceSteps = 1000;
                        int numLoadedPoints = pointCollection.Count;
                        // The tolerance starts at one thousandth of that largest distance. For
                        // example, a 500 distance gives 0.5. The loop reapplies the simplification,
                        // raising the tolerance by that step each pass, until 128 or fewer points
                        // remain.
                        double param = maximumLineDistance / toleranceSteps;
                        PointCollection newPointCollection = pointCollection;
                        // Each pass works on the previous pass's output, not on the original
                        // points.
                        while (numLoadedPoints > 128)
                        {
                            newPointCollection = WL_DouglasPeucker.douglasPeucker(newPointCollection, param);
                            numLoadedPoints = newPointCollection.Count;
                            param += maximumLineDistance / toleranceSteps;
                        }
                        //transform the final PointCollection back to coordinates (x,y) values which will be filled into a table on the UI
                        double[] newxValues = new double[newPointCollection.Count];
                        double[] newyValues = new double[newPointCollection.Count];
                        for (int i = 0; i < newPointCollection.Count; i++)
                        {
                            newxValues[i] = newPointCollection[i].X;
                            newyValues[i] = newPointCollection[i].Y;
                        }
                        coordinates = (newxValues, newyValues);
                        #endregion
                    }

                    // In both branches, offsets are shown in bold and their set buttons are
                    // hidden.
                    page.textbox_xOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.xOffset);
                    page.textblock_xOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.xOffset) + " " + mw.LXunits[mw.SelectedDeviceIndex];
                    page.textbox_yOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.yOffset);
                    page.textbox_xOffset.FontWeight = FontWeights.Bold;
                    page.textbox_yOffset.FontWeight = FontWeights.Bold;
                    page.button_setXOffset.Visibility = System.Windows.Visibility.Hidden;
                    page.button_setYOffset.Visibility = System.Windows.Visibility.Hidden;

                    profile.xOffset = profileConfiguration.xOffset;
                    profile.yOffset = profileConfiguration.yOffset;
                    profile.shapeNumber = profileConfiguration.shapeNumber;
                    // The unit is taken from the file as read, which is null when the file had no
                    // unit attribute. The standard-shape branch stores the device unit instead.
                    profile.unit = profileConfiguration.unit;

                    profile.xCoordinates = new double[coordinates.xValues.Length];
                    profile.yCoordinates = new double[coordinates.xValues.Length];
                    // The profile ends up referencing the coordinate arrays themselves, after
                    // conversion and any simplification.
                    profile.xCoordinates = coordinates.xValues;
                    profile.yCoordinates = coordinates.yValues;

                    page.CreateAndFillTables(coordinates, page.stackpanel_coordinates);
                }
                else
                {
                    #region Conversion if needed parameters
                    // Standard shapes convert both offsets and every shape parameter with the same
                    // ratio.
                    if (conversion_ratio != 1.0)
                    {
                        profileConfiguration.xOffset = conversion_ratio * profileConfiguration.xOffset;
                        profileConfiguration.yOffset = conversion_ratio * profileConfiguration.yOffset;
                        for (int i = 0; i < profileConfiguration.shapeParams.Length; i++)
                        {
                            profileConfiguration.shapeParams[i] = conversion_ratio * profileConfiguration.shapeParams[i];
                        }
                    }
                    #endregion

                    //STANDARD
                    page.textbox_xOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.xOffset);
                    page.textblock_xOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.xOffset) + " " + mw.LXunits[mw.SelectedDeviceIndex];
                    page.textbox_yOffset.Text = mw.formatLevelStringForChannelProfile(profileConfiguration.yOffset);
                    page.textbox_xOffset.FontWeight = FontWeights.Bold;
                    page.textbox_yOffset.FontWeight = FontWeights.Bold;
                    page.button_setXOffset.Visibility = System.Windows.Visibility.Hidden;
                    page.button_setYOffset.Visibility = System.Windows.Visibility.Hidden;

                    profile.shapeNumber = profileConfiguration.shapeNumber;
                    profile.unit = mw.LXunits[mw.SelectedDeviceIndex];      //file will always be saved in a actual unit, conversions will be performed upon loading
                    profile.xOffset = profileConfiguration.xOffset;
                    profile.yOffset = profileConfiguration.yOffset;
                    profile.parameters = new double[profileConfiguration.shapeParams.Length];
                    // The profile shares the deserialized parameter array.
                    profile.parameters = profileConfiguration.shapeParams;

                    page.InitializeChannelProfilePage(profile, true);
                }
                #endregion

                #region Load Configuration of the upper table part(Level - QFactor)

                //temporary data wait until loaded, the ititialization of the page is not beeing completed all at once
                Thread.Sleep(500);

                (double[] levelValues, double[] kFactorValues) configuration = (profileConfiguration.level, profileConfiguration.kFactor);
                #region Conversion if needed levels
                // Only levels are converted; k-factors are kept as read.
                if (conversion_ratio != 1.0)
                {
                    for (int i = 0; i < configuration.levelValues.Length; i++)
                    {
                        configuration.levelValues[i] = conversion_ratio * configuration.levelValues[i];
                    }
                }
                #endregion

                profile.levels = new double[configuration.levelValues.Length];
                profile.kFactors = new double[configuration.levelValues.Length];
                profile.levels = configuration.levelValues;
                profile.kFactors = configuration.kFactorValues;

                // Only the bare file name is kept on the page.
                page.loadedConfigFileName = filename;
                page.CreateAndFillTables(configuration, page.stackpanel_kFactor);

                //message box info
                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_config_has_been_loaded"));
                // A k-factor table with no more children than the fixed fields has no data rows.
                // In that case the page shows the default k-factor, hides the expand button and
                // opens the discharge parameters through a simulated click; otherwise the channel
                // geometry view is opened the same way.
                if (page.stackpanel_kFactor.Children.Count <= page.FixedTableFieldsNum)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_no_discharge_parameters_defined"));
                    page.textblock_defaultKFactor.Visibility = System.Windows.Visibility.Visible;
                    page.button_expandKFactors.Visibility = System.Windows.Visibility.Collapsed;
                    //activate opened windows to contition the page with no level and kfactors
                    page.button_dischargeParametres.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    //this can raise an event to showDischargeParametreWindow
                    mw.Activate();
                    mw.Effect = null;
                }
                else
                {
                    page.button_channelGeometry.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                mw.Activate();
                mw.Effect = null;

                page.button_SaveChanges.Visibility = System.Windows.Visibility.Visible;
                page.button_DiscardChanges.Visibility = System.Windows.Visibility.Visible;
                page_TabsPage.profileButtonFirstClick = false;
                #endregion
            }
        }

        //XML to save File
        public static void SaveConfig(WL_ChannelProfilePage page, ChannelProfile profile)
        {
            App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

            ProfileConfiguration profileConfiguration = new ProfileConfiguration();
            profileConfiguration.shapeNumber = profile.shapeNumber;
            // The file is tagged with the device's unit at save time, and LoadConfig later
            // compares this unit with the device unit selected at load time.
            profileConfiguration.unit = mw.LXunits[mw.SelectedDeviceIndex];

            double xOffset = 0;
            double yOffset = 0;
            // IsFloat's return value is not checked, so text that does not parse stores whatever
            // IsFloat leaves in the out value.
            App_RegexFloatMatch.IsFloat(page.textbox_xOffset.Text, out xOffset);
            App_RegexFloatMatch.IsFloat(page.textbox_yOffset.Text, out yOffset);
            profileConfiguration.xOffset = xOffset;
            profileConfiguration.yOffset = yOffset;




            #region read Levels and kFactors
            // Child 0 is skipped, and children 1 to count are read as rows, each a StackPanel
            // whose first two children are TextBoxes. For example, 5 children with
            // FixedTableFieldsNum 2 give count 3, so rows 1, 2 and 3 go into level[0..2] and
            // kFactor[0..2].
            int count = page.stackpanel_kFactor.Children.Count - page.FixedTableFieldsNum;
            profileConfiguration.level = new double[count];
            profileConfiguration.kFactor = new double[count];

            for (int i = 1; i < count + 1; i++)
            {
                StackPanel line = (StackPanel)page.stackpanel_kFactor.Children[i];
                TextBox txtBoxCoord1 = (TextBox)line.Children[0];
                TextBox txtBoxCoord2 = (TextBox)line.Children[1];

                double coord1 = 0;
                double coord2 = 0;
                App_RegexFloatMatch.IsFloat(txtBoxCoord1.Text, out coord1);
                App_RegexFloatMatch.IsFloat(txtBoxCoord2.Text, out coord2);
                profileConfiguration.level[i - 1] = coord1;
                profileConfiguration.kFactor[i - 1] = coord2;
            }
            #endregion

            // A user-defined shape saves its coordinate table and leaves shapeParams null. A
            // standard shape saves the profile's parameter array and leaves x and y null.
            if (profile.shapeNumber == 0)
            {
                #region read Coordinates
                //UserDefined
                count = page.stackpanel_coordinates.Children.Count - page.FixedTableFieldsNum;
                // The coordinate rows have the same layout and the same skipped first child as the
                // level table.
                profileConfiguration.x = new double[count];
                profileConfiguration.y = new double[count];

                for (int i = 1; i < count + 1; i++)
                {
                    StackPanel line = (StackPanel)page.stackpanel_coordinates.Children[i];
                    TextBox txtBoxCoord1 = (TextBox)line.Children[0];
                    TextBox txtBoxCoord2 = (TextBox)line.Children[1];

                    double coord1 = 0;
                    double coord2 = 0;
                    App_RegexFloatMatch.IsFloat(txtBoxCoord1.Text, out coord1);
                    App_RegexFloatMatch.IsFloat(txtBoxCoord2.Text, out coord2);
                    profileConfiguration.x[i - 1] = coord1;
                    profileConfiguration.y[i - 1] = coord2;
                }
                #endregion
            }
            else
            {
                // This shares the profile's array; nothing is read from the page for a standard
                // shape.
                profileConfiguration.shapeParams = profile.parameters;
            }



            SaveFileDialog dlg = new SaveFileDialog();

            // Set filter for file extension
            dlg.Filter = "XML-File | *.xml";

            // Display SaveFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();

            // Get the selected file name
            if (result == true)
            {
                string fileName = Path.GetFileName(dlg.FileName);
                string fullPath = Path.GetDirectoryName(dlg.FileName) + "\\" + fileName;
                // Any exception while opening, serializing or closing is caught and shows the
                // failure message instead of propagating.
                try
                {
                    StreamWriter writer = new StreamWriter(fullPath);
                    XmlSerializer serializer = new XmlSerializer(profileConfiguration.GetType());
                    serializer.Serialize(writer, profileConfiguration);
                    writer.Close();

                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_config_saved_success"));
                    mw.Effect = null;
                    mw.Activate();
                }
                catch (Exception)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_config_saved_fail"));
                    mw.Effect = null;
                }
            }
        }

    }
    //main configuration data type
    public class ProfileConfiguration
    {
        /// <summary>
        /// 0 means the shape is given by the x and y points; any other value uses shapeParams.
        /// </summary>
        public int shapeNumber;
        /// <summary>
        /// SaveConfig writes the device's unit at save time here, and LoadConfig converts from it.
        /// </summary>
        public string unit;

        public double xOffset;
        public double yOffset;

        /// <summary>
        /// x and y are paired by index and are used only when shapeNumber is 0.
        /// </summary>
        public double[] x;
        public double[] y;

        /// <summary>
        /// level and kFactor are paired by index, and LoadConfig converts only level.
        /// </summary>
        public double[] level;
        public double[] kFactor;

        public double[] shapeParams;
    }
}
