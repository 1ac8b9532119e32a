using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Channel profile of the level and flow radar: the channel geometry (a predefined shape or an
    /// x/y table), the sensor offsets and the level/k-factor table. WL_DrawChannelProfile draws
    /// them on this page's canvases; the profile is read from and saved to the device over RS-232
    /// text commands (basic connection) or Modbus registers (other connections).
    /// </summary>
    public partial class WL_ChannelProfilePage : Page
    {
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        private App_SerialInterface SerialInterface;

        public WL_DrawChannelProfile Draw;
        /// <summary>
        /// Profile shown on the page, kept in step with the tables. An empty profile until one has
        /// been read from the device or defined.
        /// </summary>
        public ChannelProfile ChannelProfile = new ChannelProfile();
        /// <summary>
        /// Last profile read from or saved to the device, restored by Discard changes.
        /// </summary>
        private ChannelProfile SavedProfile;

        /// <summary>
        /// Range of the last drawing, in channel units; written by WL_DrawChannelProfile.
        /// </summary>
        public double xLow, xHigh, yLow, yHigh;
        /// <summary>
        /// Water level in channel units: sensor y offset minus the reported distance.
        /// </summary>
        public double Level;
        // Level and velocity typed in InputLevelAndVelocity.
        public double InputLevel, InputVelocity;
        private double Velocity;
        public string loadedConfigFileName = "";

        /// <summary>
        /// Children of each table that are not data rows: the header row, and at the end the input
        /// row (its add button always visible) and two buttons. Data rows lie at indices
        /// 1 .. Count - 4.
        /// </summary>
        public int FixedTableFieldsNum = 4;

        public enum DefinigProfileStatus
        {
            Active,
            Inactive
        }
        public DefinigProfileStatus DefiningProfile = DefinigProfileStatus.Inactive;

        /// <summary>
        /// Init asks for a (new) check of the device: it is the same state as ProcessRunning, so
        /// the status loop of WL_TabsPage queries the device until it answers Defined, NotDefined
        /// or Error.
        /// </summary>
        public enum ProfileDefined
        {
            Init,
            Defined,
            NotDefined,
            Error,
            ProcessRunning = Init,
            InProcess = Init
        }
        public ProfileDefined ProfileDefinedStatus = ProfileDefined.Init;

        private bool loading = false;
        private const string GetProfileCommand = "gfc\r\n";
        private const string GetProfileReply = "gfc ";
        private const string SetProfileCommand = "sfc ";
        private const string SetProfileReply = "sfc ";
        private const int RS232Timeout = 5000;
        private const string NoResponse = "#no_response";

        public WL_ChannelProfilePage(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            SerialInterface = serialInterface;
            Draw = new WL_DrawChannelProfile(this);

            button_channelGeometry.Content = App_LocalizationProvider.GetLocalizedString("t_channel_geometry");
            button_dischargeParametres.Content = App_LocalizationProvider.GetLocalizedString("t_discharge_parameters");
            button_loadConfig.Content = App_LocalizationProvider.GetLocalizedString("t_load_configuration");
            button_saveConfig.Content = App_LocalizationProvider.GetLocalizedString("t_save_configuration");
            button_editShape.Content = App_LocalizationProvider.GetLocalizedString("t_select_shape");
            button_addPoint.Content = App_LocalizationProvider.GetLocalizedString("t_add_point");
            button_importCsv.Content = App_LocalizationProvider.GetLocalizedString("t_import_csv");
            button_addKFactor.Content = App_LocalizationProvider.GetLocalizedString("t_add_k_factor");
            button_estimateKFactors.Content = App_LocalizationProvider.GetLocalizedString("t_estimate_k_factors");
            button_expandKFactors.Content = App_LocalizationProvider.GetLocalizedString("t_expand_k_factors");
            button_SaveChanges.Content = App_LocalizationProvider.GetLocalizedString("t_save_changes");
            button_DiscardChanges.Content = App_LocalizationProvider.GetLocalizedString("t_discard_changes");
            textblock_defaultKFactor.Text = App_LocalizationProvider.GetLocalizedString("t_default_k_factor_values");
        }

        #region Profile on the page

        /// <summary>
        /// Shows a profile: its geometry (parameters of a predefined shape, or the x/y table for
        /// shape 0), the sensor offsets, and the drawing. Values given in another unit (the wizard
        /// lets the user choose one) are converted to the device's display unit. A profile not
        /// coming from the device or a file counts as an unsaved change.
        /// </summary>
        public void InitializeChannelProfilePage(ChannelProfile profile, bool fromDeviceOrFile = false)
        {
            string unit = CurrentUnit();
            if (profile.unit != null && profile.unit != "" && unit != "" && profile.unit != unit)
            {
                double ratio = mw.GetUnitRatio(profile.unit, unit, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
                profile.xOffset *= ratio;
                profile.yOffset *= ratio;
                profile.parameters = Scale(profile.parameters, ratio);
                profile.xCoordinates = Scale(profile.xCoordinates, ratio);
                profile.yCoordinates = Scale(profile.yCoordinates, ratio);
                profile.levels = Scale(profile.levels, ratio);
            }
            if (unit != "")
            {
                profile.unit = unit;
            }
            ChannelProfile = profile;
            SetUnitTexts(unit);

            loading = true;
            if (profile.shapeNumber == 0)
            {
                EmptyTable(stackpanel_coordinates);
                if (profile.xCoordinates != null && profile.yCoordinates != null)
                {
                    for (int i = 0; i < profile.xCoordinates.Length; i++)
                    {
                        AddRow(stackpanel_coordinates, profile.xCoordinates[i].ToString(), profile.yCoordinates[i].ToString());
                    }
                }
            }
            else
            {
                FillShapeParameters(profile, unit);
            }

            // A new hand-defined profile has no sensor position yet: the offsets are asked for.
            if (profile.shapeNumber != 0 || fromDeviceOrFile)
            {
                textbox_xOffset.Text = mw.formatLevelStringForChannelProfile(profile.xOffset);
                textbox_yOffset.Text = mw.formatLevelStringForChannelProfile(profile.yOffset);
                textblock_xOffset.Text = textbox_xOffset.Text + " " + unit;
                textbox_xOffset.FontWeight = FontWeights.Bold;
                textbox_yOffset.FontWeight = FontWeights.Bold;
                button_setXOffset.Visibility = Visibility.Hidden;
                button_setYOffset.Visibility = Visibility.Hidden;
            }
            else
            {
                textbox_xOffset.Text = "";
                textbox_yOffset.Text = "";
                textblock_warning.Text = App_LocalizationProvider.GetLocalizedString("t_sensor_position_not_set");
            }
            loading = false;

            ShowGeometry();
            if (!fromDeviceOrFile)
            {
                ShowChangeButtons();
            }
            RedrawProfile();
        }

        /// <summary>
        /// Redraws the profile and the k-factor curve for the current level.
        /// </summary>
        public void RedrawProfile()
        {
            if (ChannelProfile == null || mw.SelectedDeviceIndex < 0 || mw.SelectedDeviceIndex >= mw.LXunits.Count)
            {
                return;
            }
            double[] p = ChannelProfile.parameters;
            switch (ChannelProfile.shapeNumber)
            {
                case 0:
                    PointCollection points = Draw.GetPointCollection(stackpanel_coordinates, canvas_profileLine, true);
                    if (points.Count > 0)
                    {
                        Draw.DrawStraightLines(points, Level, false);
                    }
                    else
                    {
                        path_profileLine.Data = null;
                        canvas_level.Visibility = Visibility.Hidden;
                        Draw.ClearAxes();
                    }
                    break;
                case 1:
                    Draw.DrawShape12(p[0], p[1], p[2], Level);
                    break;
                case 2:
                    Draw.DrawShape12(p[0], 0, p[1], Level);
                    break;
                case 3:
                    Draw.DrawEllipse(p[0], Level);
                    break;
                default:
                    GetComboDimensions(ChannelProfile, out double r, out double h1, out double h2, out double d1, out double d2);
                    Draw.DrawCombo(r, d1, d2, h1, h2, Level);
                    break;
            }

            if (stackpanel_kFactor.Children.Count > FixedTableFieldsNum)
            {
                Draw.DrawLines(stackpanel_kFactor);
            }
            else
            {
                Draw.ClearCanvas(canvas_kFactor, true);
                path_kFactor.Data = null;
            }
        }

        /// <summary>
        /// New reading from the data page: the level is the sensor height (y offset) minus the
        /// reported distance, both in the level unit.
        /// </summary>
        public void RefreshProfile(double distance, string levelUnit, double velocity, string velocityUnit)
        {
            Dispatcher.Invoke(() =>
            {
                if (App_RegexFloatMatch.IsFloat(textbox_yOffset.Text, out double yOffset))
                {
                    Level = yOffset - distance;
                }
                Velocity = velocity;
                if (ChannelProfile != null && IsVisible)
                {
                    RedrawProfile();
                }
            });
        }

        /// <summary>
        /// Places the distance arrow from the sensor down to the water level and writes the
        /// distance (sensor y offset minus level).
        /// </summary>
        public void SetDistanceCanvas(string unit, double level)
        {
            if (!App_RegexFloatMatch.IsFloat(textbox_yOffset.Text, out double yOffset))
            {
                textblock_distance.Text = "distance";
                textblock_distanceUnit.Text = "";
                return;
            }
            textblock_distance.Text = FormatLength(yOffset - level, unit);
            textblock_distanceUnit.Text = unit;

            double levelY = canvas_profileLine.Height / 2;
            if (yHigh != yLow)
            {
                levelY = canvas_profileLine.Height * (yHigh - level) / (yHigh - yLow);
            }
            levelY = Math.Max(0, Math.Min(canvas_profileLine.Height, levelY));

            // The profile canvas starts below the sensor row; the arrow starts under the sensor.
            double start = Canvas.GetTop(canvas_sensor) + canvas_sensor.Height;
            double end = canvas_sensorXOffset.Height + levelY;
            Canvas.SetTop(line_distance, start);
            line_distance.Height = Math.Max(0, end - start);
            Canvas.SetTop(path_distanceArrow, end - path_distanceArrow.Height);
            Canvas.SetTop(path_distanceEndLine, end);
            Canvas.SetTop(textblock_distance, start + (end - start) / 2);
            Canvas.SetTop(textblock_distanceUnit, start + (end - start) / 2 + 15);
        }

        /// <summary>
        /// Corner points of the trapezoid (shape 1: top width, bottom width, height) or triangle
        /// (shape 2: top width, height) in channel units, in the order top left, bottom left,
        /// bottom right, top right, the narrower side centred on the wider one.
        /// </summary>
        public PointCollection GetShape12pointCollection(ChannelProfile profile)
        {
            double d1 = profile.parameters[0];
            double d2 = profile.shapeNumber == 2 ? 0 : profile.parameters[1];
            double h = profile.shapeNumber == 2 ? profile.parameters[1] : profile.parameters[2];
            double width = Math.Max(d1, d2);

            PointCollection points = new PointCollection();
            points.Add(new Point(width / 2 - d1 / 2, h));
            points.Add(new Point(width / 2 - d2 / 2, 0));
            points.Add(new Point(width / 2 + d2 / 2, 0));
            points.Add(new Point(width / 2 + d1 / 2, h));
            return points;
        }

        /// <summary>
        /// Circle of radius r with a trapezoid of height h1 on it from the joint height h2; d1 is
        /// the top width and d2 the width at the joint (shapes 4 to 9).
        /// </summary>
        private static void GetComboDimensions(ChannelProfile profile, out double r, out double h1, out double h2, out double d1, out double d2)
        {
            double[] p = profile.parameters;
            r = p[0];
            h1 = p[1];
            if (profile.shapeNumber == 4)
            {
                h2 = r;
                d1 = 2 * r;
                d2 = d1;
            }
            else if (profile.shapeNumber == 5)
            {
                h2 = r;
                d1 = p[2];
                d2 = 2 * r;
            }
            else if (profile.shapeNumber == 6 || profile.shapeNumber == 8)
            {
                h2 = p[2];
                d1 = p[3];
                d2 = d1;
            }
            else
            {
                h2 = p[2];
                d1 = p[3];
                d2 = p[4];
            }
        }

        #endregion

        #region Tables

        /// <summary>
        /// Removes every data row, keeping the header and the three fixed children at the end.
        /// </summary>
        public void EmptyTable(StackPanel panel)
        {
            while (panel.Children.Count > FixedTableFieldsNum)
            {
                panel.Children.RemoveAt(1);
            }
            if (panel == stackpanel_kFactor)
            {
                textblock_defaultKFactor.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Replaces the rows of a table with the given pairs (x and y, or level and k) and redraws.
        /// Filling the coordinate table makes the profile a user-defined one (shape 0).
        /// </summary>
        public void CreateAndFillTables((double[], double[]) values, StackPanel panel)
        {
            loading = true;
            EmptyTable(panel);
            for (int i = 0; i < values.Item1.Length; i++)
            {
                AddRow(panel, values.Item1[i].ToString(), values.Item2[i].ToString());
            }
            loading = false;

            if (panel == stackpanel_coordinates)
            {
                if (ChannelProfile == null || ChannelProfile.shapeNumber != 0)
                {
                    ChannelProfile = new ChannelProfile() { shapeNumber = 0, unit = CurrentUnit(), levels = ChannelProfile?.levels, kFactors = ChannelProfile?.kFactors };
                }
                SetUnitTexts(CurrentUnit());
                ShowGeometry();
            }
            else
            {
                textblock_defaultKFactor.Visibility = values.Item1.Length > 0 ? Visibility.Collapsed : Visibility.Visible;
                button_expandKFactors.Visibility = Visibility.Visible;
            }
            SyncProfileFromTables();
            RedrawProfile();
        }

        /// <summary>
        /// False, with a message, while a row of the table is not finished (an empty field, a row
        /// edited but not confirmed, or values typed in the input row but not added).
        /// </summary>
        public bool CheckIfSet(StackPanel panel)
        {
            for (int i = 1; i < panel.Children.Count - FixedTableFieldsNum + 1; i++)
            {
                StackPanel row = (StackPanel)panel.Children[i];
                if (((TextBox)row.Children[0]).Text == "" || ((TextBox)row.Children[1]).Text == "" || row.Children[2].Visibility == Visibility.Visible)
                {
                    string key = panel == stackpanel_kFactor ? "t_finish_adding_k_factor" : "t_finish_adding_point";
                    mw.ShowMessage(App_LocalizationProvider.GetLocalizedString(key));
                    return false;
                }
            }
            StackPanel inputRow = (StackPanel)panel.Children[panel.Children.Count - (FixedTableFieldsNum - 1)];
            if (((TextBox)inputRow.Children[0]).Text != "" || ((TextBox)inputRow.Children[1]).Text != "")
            {
                string key = panel == stackpanel_kFactor ? "t_finish_adding_k_factor" : "t_finish_adding_point";
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString(key));
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when there are no unsaved changes, or the user chose to discard them. Keep leaves
        /// the page open (false).
        /// </summary>
        public bool CheckIfSaved()
        {
            if (button_SaveChanges.Visibility != Visibility.Visible)
            {
                return true;
            }
            mw.Effect = new BlurEffect();
            App_MessageBoxWindow.MessageBoxResult result = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_profile_has_been_changed"), App_MessageBoxWindow.MessageBoxButton.DiscardKeep);
            mw.Effect = null;
            mw.Activate();
            if (result == App_MessageBoxWindow.MessageBoxResult.Discard)
            {
                DiscardChanges();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Inserts a data row (two text boxes, a confirm button shown while the row is edited, and a
        /// delete button) before the input row. The drawing stops reading rows at the first
        /// visible confirm button, so only confirmed rows are drawn.
        /// </summary>
        private void AddRow(StackPanel panel, string first, string second)
        {
            StackPanel row = new StackPanel() { Orientation = Orientation.Horizontal };
            TextBox textbox1 = new TextBox() { Width = 90, Margin = new Thickness(2), Text = first };
            TextBox textbox2 = new TextBox() { Width = 90, Margin = new Thickness(2), Text = second };
            Button confirm = new Button() { Content = "\u2713", Width = 24, Margin = new Thickness(2), Visibility = Visibility.Hidden };
            Button delete = new Button() { Content = "\u2715", Width = 24, Margin = new Thickness(2) };

            textbox1.TextChanged += row_TextChanged;
            textbox2.TextChanged += row_TextChanged;
            textbox1.KeyDown += row_KeyDown;
            textbox2.KeyDown += row_KeyDown;
            confirm.Click += row_confirm_Clicked;
            delete.Click += row_delete_Clicked;

            row.Children.Add(textbox1);
            row.Children.Add(textbox2);
            row.Children.Add(confirm);
            row.Children.Add(delete);
            panel.Children.Insert(panel.Children.Count - (FixedTableFieldsNum - 1), row);
        }

        /// <summary>
        /// Finished rows of a table as (first column, second column); rows whose text is not a
        /// number are left out.
        /// </summary>
        private (double[], double[]) ReadTable(StackPanel panel)
        {
            List<double> first = new List<double>();
            List<double> second = new List<double>();
            for (int i = 1; i < panel.Children.Count - FixedTableFieldsNum + 1; i++)
            {
                StackPanel row = (StackPanel)panel.Children[i];
                if (row.Children[2].Visibility != Visibility.Visible
                    && App_RegexFloatMatch.IsFloat(((TextBox)row.Children[0]).Text, out double a)
                    && App_RegexFloatMatch.IsFloat(((TextBox)row.Children[1]).Text, out double b))
                {
                    first.Add(a);
                    second.Add(b);
                }
            }
            return (first.ToArray(), second.ToArray());
        }

        /// <summary>
        /// Copies the finished table rows into ChannelProfile (null arrays for an empty table).
        /// </summary>
        private void SyncProfileFromTables()
        {
            if (ChannelProfile == null)
            {
                return;
            }
            if (ChannelProfile.shapeNumber == 0)
            {
                (double[] x, double[] y) = ReadTable(stackpanel_coordinates);
                ChannelProfile.xCoordinates = x.Length > 0 ? x : null;
                ChannelProfile.yCoordinates = y.Length > 0 ? y : null;
            }
            (double[] levels, double[] k) = ReadTable(stackpanel_kFactor);
            ChannelProfile.levels = levels.Length > 0 ? levels : null;
            ChannelProfile.kFactors = k.Length > 0 ? k : null;
        }

        private void Changed()
        {
            if (!loading)
            {
                SyncProfileFromTables();
                ShowChangeButtons();
            }
        }

        private void row_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!loading)
            {
                StackPanel row = (StackPanel)((TextBox)sender).Parent;
                row.Children[2].Visibility = Visibility.Visible;
            }
        }

        private void row_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                StackPanel row = (StackPanel)((TextBox)sender).Parent;
                ConfirmRow(row);
            }
        }

        private void row_confirm_Clicked(object sender, RoutedEventArgs e)
        {
            ConfirmRow((StackPanel)((Button)sender).Parent);
        }

        /// <summary>
        /// A row counts once both fields hold numbers; then it is drawn.
        /// </summary>
        private void ConfirmRow(StackPanel row)
        {
            if (App_RegexFloatMatch.IsFloat(((TextBox)row.Children[0]).Text, out double a) && App_RegexFloatMatch.IsFloat(((TextBox)row.Children[1]).Text, out double b))
            {
                row.Children[2].Visibility = Visibility.Hidden;
                if (row.Parent == stackpanel_kFactor)
                {
                    textblock_defaultKFactor.Visibility = Visibility.Collapsed;
                }
                Changed();
                RedrawProfile();
            }
            else
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
            }
        }

        private void row_delete_Clicked(object sender, RoutedEventArgs e)
        {
            StackPanel row = (StackPanel)((Button)sender).Parent;
            StackPanel panel = (StackPanel)row.Parent;
            panel.Children.Remove(row);
            if (panel == stackpanel_kFactor && panel.Children.Count <= FixedTableFieldsNum)
            {
                textblock_defaultKFactor.Visibility = Visibility.Visible;
            }
            Changed();
            RedrawProfile();
        }

        #endregion

        #region Device

        /// <summary>
        /// Asks the device (RS-232) whether it holds a profile.
        /// </summary>
        public ProfileDefined IfExistsProfile(bool showError)
        {
            string response = RequestRS232Profile();
            if (response == null)
            {
                ShowConnectionError(showError);
                return ProfileDefined.Error;
            }
            if (response.Trim() == "busy")
            {
                return ProfileDefined.ProcessRunning;
            }
            ChannelProfile profile = ChannelProfile.FromRS232String(response, 1, CurrentUnit());
            if (profile == null)
            {
                ShowConnectionError(showError);
                return ProfileDefined.Error;
            }
            return profile.HasGeometry() || profile.levels != null ? ProfileDefined.Defined : ProfileDefined.NotDefined;
        }

        /// <summary>
        /// Asks the device (Modbus) whether it holds a profile: the shape number and the point and
        /// k-factor counts of the flow parameter block.
        /// </summary>
        public ProfileDefined IfExistsModbusProfile()
        {
            int[] registers = CurrentDevice().GetFlowParamsRegisters();
            ushort[] values = registers.Length < 3 ? null : ReadRegisters(registers, 3);
            if (values == null)
            {
                return ProfileDefined.Error;
            }
            return values[0] != 0 || values[1] != 0 || values[2] != 0 ? ProfileDefined.Defined : ProfileDefined.NotDefined;
        }

        /// <summary>
        /// Reads the profile over RS-232 and shows it. False when the device does not answer with a
        /// profile.
        /// </summary>
        public bool GetFlowParams(bool showProgress)
        {
            WL_LoadingProfileProgressBarWindow progressBar = StartProgress(showProgress);
            try
            {
                string response = RequestRS232Profile();
                progressBar?.OnProgressChanged(60);
                ChannelProfile profile = response == null ? null : ChannelProfile.FromRS232String(response, FromMm(), CurrentUnit());
                if (profile == null)
                {
                    return false;
                }
                LoadProfile(profile);
                progressBar?.OnProgressChanged(100);
                return true;
            }
            finally
            {
                progressBar?.Close();
            }
        }

        /// <summary>
        /// Reads the profile from the device's Modbus registers and shows it. False when a register
        /// cannot be read.
        /// </summary>
        public bool GetModbusFlowParams(bool showProgress)
        {
            WL_LoadingProfileProgressBarWindow progressBar = StartProgress(showProgress);
            try
            {
                RalsatraDevice device = CurrentDevice();
                int[] flowRegisters = device.GetFlowParamsRegisters();
                if (flowRegisters.Length < 5)
                {
                    return false;
                }
                ushort[] flowParams = ReadRegisters(flowRegisters, flowRegisters.Length);
                if (flowParams == null)
                {
                    return false;
                }
                progressBar?.OnProgressChanged(20);
                int nPoints = flowParams[1];
                int nKFactors = flowParams[2];
                ushort[] x = ReadRegisters(device.GetXCoordinatesRegisters(), nPoints);
                progressBar?.OnProgressChanged(40);
                ushort[] y = ReadRegisters(device.GetYCoordinatesRegisters(), nPoints);
                progressBar?.OnProgressChanged(60);
                ushort[] levels = ReadRegisters(device.GetLevelRegisters(), nKFactors);
                progressBar?.OnProgressChanged(80);
                ushort[] kFactors = ReadRegisters(device.GetKFactorRegisters(), nKFactors);
                if (x == null || y == null || levels == null || kFactors == null)
                {
                    return false;
                }
                LoadProfile(ChannelProfile.FromRegisterValues(flowParams, x, y, levels, kFactors, FromMm(), CurrentUnit()));
                progressBar?.OnProgressChanged(100);
                return true;
            }
            finally
            {
                progressBar?.Close();
            }
        }

        /// <summary>
        /// Writes the profile on the page to the device. On success it becomes the saved profile.
        /// </summary>
        public bool SaveProfile()
        {
            ChannelProfile profile = BuildProfileFromPage();
            if (profile == null)
            {
                return false;
            }
            bool saved = SerialInterface.Connection == App_SerialInterface.ConnectionType.BasicConnection
                ? SaveRS232Profile(profile)
                : SaveModbusProfile(profile);

            mw.Effect = new BlurEffect();
            if (saved)
            {
                ChannelProfile = profile;
                SavedProfile = CopyProfile(profile);
                ProfileDefinedStatus = ProfileDefined.Defined;
                HideChangeButtons();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_changes_saved_to_device"));
            }
            else
            {
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_save_changes_fail"));
            }
            mw.Effect = null;
            mw.Activate();
            return saved;
        }

        /// <summary>
        /// Restores the last saved profile, or the empty state when none was saved.
        /// </summary>
        public void DiscardChanges()
        {
            if (SavedProfile != null)
            {
                LoadProfile(CopyProfile(SavedProfile));
            }
            else
            {
                WL_TabsPage tabsPage = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                tabsPage.ResetCanvas();
                ChannelProfile = new ChannelProfile();
                tabsPage.NavigateToPage(WL_TabsPage.ProfileStatus.Empty);
            }
            HideChangeButtons();
        }

        private bool SaveRS232Profile(ChannelProfile profile)
        {
            SerialInterface.SendRS232Command(SetProfileCommand + profile.ToRS232String(ToMm()) + "\r\n", SetProfileReply, 1);
            return SerialInterface.GetRS232Response(SetProfileReply, RS232Timeout).Trim() == "OK";
        }

        /// <summary>
        /// Writes the whole profile, or nothing when a part of it does not fit the register map.
        /// </summary>
        private bool SaveModbusProfile(ChannelProfile profile)
        {
            List<(int[] registers, ushort[] values)> writes = profile.GetRegisterWrites(CurrentDevice(), ToMm());
            return writes != null && writes.All(w => WriteRegisters(w.registers, w.values));
        }

        /// <summary>
        /// Profile from the page: offsets from the text boxes, geometry from the table (shape 0) or
        /// the shape parameters, levels and k-factors from the k-factor table. Null, with a
        /// message, when the sensor position or the geometry is missing.
        /// </summary>
        private ChannelProfile BuildProfileFromPage()
        {
            string key = null;
            if (!App_RegexFloatMatch.IsFloat(textbox_xOffset.Text, out double xOffset) || !App_RegexFloatMatch.IsFloat(textbox_yOffset.Text, out double yOffset))
            {
                key = "t_sensor_position_not_set";
                xOffset = 0;
                yOffset = 0;
            }
            else if (ChannelProfile == null || (ChannelProfile.shapeNumber == 0 && ReadTable(stackpanel_coordinates).Item1.Length < 2))
            {
                key = "t_no_profile_geometry_defined";
            }
            if (key != null)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString(key));
                return null;
            }

            ChannelProfile profile = new ChannelProfile();
            profile.shapeNumber = ChannelProfile.shapeNumber;
            profile.unit = CurrentUnit();
            profile.xOffset = xOffset;
            profile.yOffset = yOffset;
            if (profile.shapeNumber == 0)
            {
                (double[] x, double[] y) = ReadTable(stackpanel_coordinates);
                profile.xCoordinates = x;
                profile.yCoordinates = y;
            }
            else
            {
                profile.parameters = ChannelProfile.parameters;
            }
            (double[] levels, double[] kFactors) = ReadTable(stackpanel_kFactor);
            profile.levels = levels.Length > 0 ? levels : null;
            profile.kFactors = kFactors.Length > 0 ? kFactors : null;
            return profile;
        }

        /// <summary>
        /// Shows a profile read from the device and keeps it as the saved one.
        /// </summary>
        private void LoadProfile(ChannelProfile profile)
        {
            SavedProfile = CopyProfile(profile);
            InitializeChannelProfilePage(profile, true);
            if (profile.levels != null && profile.kFactors != null)
            {
                CreateAndFillTables((profile.levels, profile.kFactors), stackpanel_kFactor);
            }
            else
            {
                EmptyTable(stackpanel_kFactor);
            }
            ProfileDefinedStatus = profile.HasGeometry() || profile.levels != null ? ProfileDefined.Defined : ProfileDefined.NotDefined;
            HideChangeButtons();
        }

        /// <summary>
        /// Text after the reply tag, or null when the device does not answer in time.
        /// </summary>
        private string RequestRS232Profile()
        {
            SerialInterface.SendRS232Command(GetProfileCommand, GetProfileReply, 1);
            string response = SerialInterface.GetRS232Response(GetProfileReply, RS232Timeout);
            if (response == NoResponse)
            {
                return null;
            }
            return response.Trim();
        }

        /// <summary>
        /// Reads count registers, one at a time, from the given addresses. Null when there are not
        /// enough addresses or a read fails.
        /// </summary>
        private ushort[] ReadRegisters(int[] registers, int count)
        {
            if (count > registers.Length)
            {
                return null;
            }
            ushort[] values = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                App_SerialInterface.ModbusResponse response = SerialInterface.ModbusReadFunction(Convert.ToByte(SerialInterface.ModbusID), (ushort)registers[i], 1);
                if (response.Response != App_SerialInterface.ModbusResponseType.ReadOK)
                {
                    return null;
                }
                values[i] = response.ValuesOut[0];
            }
            return values;
        }

        /// <summary>
        /// Writes the values to the first addresses, one register each. False when a write is not
        /// confirmed.
        /// </summary>
        private bool WriteRegisters(int[] registers, ushort[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (SerialInterface.ModbusWriteFunction(Convert.ToByte(SerialInterface.ModbusID), (ushort)registers[i], values[i]).Response != App_SerialInterface.ModbusResponseType.WriteOK)
                {
                    return false;
                }
            }
            return true;
        }

        private RalsatraDevice CurrentDevice()
        {
            return mw.ConnectedDevices[mw.SelectedDeviceIndex];
        }

        private WL_LoadingProfileProgressBarWindow StartProgress(bool showProgress)
        {
            if (!showProgress)
            {
                return null;
            }
            WL_LoadingProfileProgressBarWindow progressBar = new WL_LoadingProfileProgressBarWindow();
            progressBar.textblock_loading.Text = App_LocalizationProvider.GetLocalizedString("t_loading_profile_params");
            progressBar.Show();
            progressBar.OnProgressChanged(0);
            return progressBar;
        }

        private void ShowConnectionError(bool showError)
        {
            if (showError)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_error_loading_profile"));
            }
        }

        #endregion

        #region Helpers

        private string CurrentUnit()
        {
            if (mw.SelectedDeviceIndex >= 0 && mw.SelectedDeviceIndex < mw.LXunits.Count)
            {
                return mw.LXunits[mw.SelectedDeviceIndex];
            }
            return ChannelProfile?.unit ?? "";
        }

        /// <summary>
        /// Factor from the display unit to millimetres, the device's unit.
        /// </summary>
        private double ToMm()
        {
            return mw.GetUnitRatio(CurrentUnit(), "mm", App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
        }

        private double FromMm()
        {
            return mw.GetUnitRatio("mm", CurrentUnit(), App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);
        }

        /// <summary>
        /// Decimals follow the unit: 3 for m, 2 for ft, 1 otherwise.
        /// </summary>
        private static string FormatLength(double value, string unit)
        {
            if (unit == "m")
            {
                return value.ToString("0.000");
            }
            else if (unit == "ft")
            {
                return value.ToString("0.00");
            }
            return value.ToString("0.0");
        }

        private static double[] Scale(double[] values, double ratio)
        {
            return values?.Select(v => v * ratio).ToArray();
        }

        private static ChannelProfile CopyProfile(ChannelProfile profile)
        {
            return new ChannelProfile()
            {
                shapeNumber = profile.shapeNumber,
                unit = profile.unit,
                parameters = (double[])profile.parameters?.Clone(),
                xCoordinates = (double[])profile.xCoordinates?.Clone(),
                yCoordinates = (double[])profile.yCoordinates?.Clone(),
                xOffset = profile.xOffset,
                yOffset = profile.yOffset,
                levels = (double[])profile.levels?.Clone(),
                kFactors = (double[])profile.kFactors?.Clone()
            };
        }

        private void SetUnitTexts(string unit)
        {
            textblock_xOffsetUnit.Text = unit;
            textblock_yOffsetUnit.Text = unit;
            textblock_xOffsetUnit2.Text = "";
            textblock_x.Text = "x [" + unit + "]";
            textblock_y.Text = "y [" + unit + "]";
            textblock_kLevel.Text = "Level [" + unit + "]";
            textblock_xAxisUnit.Text = "x [" + unit + "]";
            textblock_yAxisUnit.Text = "y [" + unit + "]";
        }

        /// <summary>
        /// Lists the parameters of a predefined shape, named as in the wizard (t1, t2, ...).
        /// </summary>
        private void FillShapeParameters(ChannelProfile profile, string unit)
        {
            wrappanel_channelGeometry.Children.Clear();
            double[] parameters = profile.parameters ?? new double[0];
            for (int i = 0; i < parameters.Length; i++)
            {
                StackPanel row = new StackPanel() { Orientation = Orientation.Horizontal };
                row.Children.Add(new TextBlock() { Foreground = Brushes.White, Width = 60, Margin = new Thickness(2), Text = "t" + (i + 1) });
                row.Children.Add(new TextBlock() { Foreground = Brushes.White, Width = 90, Margin = new Thickness(2), Text = mw.formatLevelStringForChannelProfile(parameters[i]) + " " + unit });
                wrappanel_channelGeometry.Children.Add(row);
            }
        }

        private void ShowGeometry()
        {
            bool userDefined = ChannelProfile == null || ChannelProfile.shapeNumber == 0;
            scrollviewer_channelGeometry.Visibility = userDefined ? Visibility.Visible : Visibility.Collapsed;
            wrappanel_channelGeometry.Visibility = userDefined ? Visibility.Collapsed : Visibility.Visible;
            scrollviewer_dischargeParametres.Visibility = Visibility.Collapsed;
        }

        private void ShowChangeButtons()
        {
            button_SaveChanges.Visibility = Visibility.Visible;
            button_DiscardChanges.Visibility = Visibility.Visible;
        }

        private void HideChangeButtons()
        {
            button_SaveChanges.Visibility = Visibility.Hidden;
            button_DiscardChanges.Visibility = Visibility.Hidden;
        }

        #endregion

        #region Click events

        private void button_channelGeometry_Clicked(object sender, RoutedEventArgs e)
        {
            ShowGeometry();
        }

        private void button_dischargeParametres_Clicked(object sender, RoutedEventArgs e)
        {
            scrollviewer_channelGeometry.Visibility = Visibility.Collapsed;
            wrappanel_channelGeometry.Visibility = Visibility.Collapsed;
            scrollviewer_dischargeParametres.Visibility = Visibility.Visible;
            textblock_defaultKFactor.Visibility = stackpanel_kFactor.Children.Count > FixedTableFieldsNum ? Visibility.Collapsed : Visibility.Visible;
        }

        private void button_SaveChanges_Clicked(object sender, RoutedEventArgs e)
        {
            if (CheckIfSet(stackpanel_coordinates) && CheckIfSet(stackpanel_kFactor))
            {
                SaveProfile();
            }
        }

        private void button_DiscardChanges_Clicked(object sender, RoutedEventArgs e)
        {
            DiscardChanges();
        }

        private void textbox_offset_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!loading)
            {
                Button setButton = sender == textbox_xOffset ? button_setXOffset : button_setYOffset;
                setButton.Visibility = Visibility.Visible;
                ((TextBox)sender).FontWeight = FontWeights.Normal;
            }
        }

        private void textbox_offset_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SetOffset((TextBox)sender);
            }
        }

        private void button_setOffset_Clicked(object sender, RoutedEventArgs e)
        {
            SetOffset(sender == button_setXOffset ? textbox_xOffset : textbox_yOffset);
        }

        /// <summary>
        /// Takes a sensor offset once it is a number and redraws the sensor and the distance.
        /// </summary>
        private void SetOffset(TextBox textbox)
        {
            if (!App_RegexFloatMatch.IsFloat(textbox.Text, out double value))
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                return;
            }
            textbox.FontWeight = FontWeights.Bold;
            if (textbox == textbox_xOffset)
            {
                button_setXOffset.Visibility = Visibility.Hidden;
                textblock_xOffset.Text = mw.formatLevelStringForChannelProfile(value) + " " + CurrentUnit();
                if (ChannelProfile != null) { ChannelProfile.xOffset = value; }
            }
            else
            {
                button_setYOffset.Visibility = Visibility.Hidden;
                if (ChannelProfile != null) { ChannelProfile.yOffset = value; }
            }
            ShowChangeButtons();
            RedrawProfile();
        }

        private void button_addPoint_Clicked(object sender, RoutedEventArgs e)
        {
            if (AddInputRow(stackpanel_coordinates, textbox_newX, textbox_newY) && (ChannelProfile == null || ChannelProfile.shapeNumber != 0))
            {
                ChannelProfile = new ChannelProfile() { shapeNumber = 0, unit = CurrentUnit() };
                SyncProfileFromTables();
                RedrawProfile();
            }
        }

        private void button_addKFactor_Clicked(object sender, RoutedEventArgs e)
        {
            if (AddInputRow(stackpanel_kFactor, textbox_newLevel, textbox_newK))
            {
                textblock_defaultKFactor.Visibility = Visibility.Collapsed;
            }
        }

        private void textbox_newPoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                button_addPoint.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void textbox_newKFactor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                button_addKFactor.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        /// <summary>
        /// Moves the values of a table's input row into a new data row. Both must be numbers.
        /// </summary>
        private bool AddInputRow(StackPanel panel, TextBox first, TextBox second)
        {
            string key = null;
            if (first.Text == "" || second.Text == "")
            {
                key = "t_fill_all_fields_before_add";
            }
            else if (!App_RegexFloatMatch.IsFloat(first.Text, out double a) || !App_RegexFloatMatch.IsFloat(second.Text, out double b))
            {
                key = "t_wrong_input_format_warning";
            }
            if (key != null)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString(key));
                return false;
            }
            AddRow(panel, first.Text, second.Text);
            first.Text = "";
            second.Text = "";
            first.Focus();
            Changed();
            RedrawProfile();
            return true;
        }

        private void button_clearPoints_Clicked(object sender, RoutedEventArgs e)
        {
            EmptyTable(stackpanel_coordinates);
            Changed();
            RedrawProfile();
        }

        private void button_importCsv_Clicked(object sender, RoutedEventArgs e)
        {
            WL_ProfileCsvImportExport csv = new WL_ProfileCsvImportExport();
            WL_ProfileCsvImportPreviewWindow preview = csv.ReadCsv(0, CurrentUnit(), SerialInterface.FWVersion, this);
            if (preview != null)
            {
                mw.Effect = new BlurEffect();
                preview.Show();
            }
        }

        private void button_loadConfig_Clicked(object sender, RoutedEventArgs e)
        {
            ChannelProfile loaded = new ChannelProfile();
            WL_ProfileConfigurationToOrFromXml.LoadConfig(this, loaded);
            // A cancelled dialog leaves the new profile empty and the page as it was.
            if (loaded.HasGeometry() || loaded.levels != null)
            {
                if (ChannelProfile != null && loaded.shapeNumber == 0)
                {
                    ChannelProfile.xOffset = loaded.xOffset;
                    ChannelProfile.yOffset = loaded.yOffset;
                }
                RedrawProfile();
            }
        }

        private void button_saveConfig_Clicked(object sender, RoutedEventArgs e)
        {
            if (ChannelProfile != null)
            {
                WL_ProfileConfigurationToOrFromXml.SaveConfig(this, ChannelProfile);
            }
        }

        private void button_editShape_Clicked(object sender, RoutedEventArgs e)
        {
            WL_ProfileShapesWindow shapesWindow = new WL_ProfileShapesWindow(this);
            mw.Effect = new BlurEffect();
            shapesWindow.Show();
        }

        /// <summary>
        /// The estimation needs a geometry, the sensor position, and the level and surface velocity
        /// last reported by the device; while the device reports no velocity, the user types both.
        /// </summary>
        private void button_estimateKFactors_Clicked(object sender, RoutedEventArgs e)
        {
            if (!App_RegexFloatMatch.IsFloat(textbox_xOffset.Text, out double xOffset) || !App_RegexFloatMatch.IsFloat(textbox_yOffset.Text, out double yOffset)
                || ChannelProfile == null || !ChannelProfile.HasGeometry())
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_k_factor_estimation_warning"));
                return;
            }
            SyncProfileFromTables();

            double level = Level, velocity = Velocity;
            if (velocity == 0)
            {
                mw.Effect = new BlurEffect();
                if (new InputLevelAndVelocity(this).ShowDialog() != true)
                {
                    mw.Effect = null;
                    return;
                }
                level = InputLevel;
                velocity = InputVelocity;
            }
            mw.Effect = new BlurEffect();
            new WL_kFactorEstimationInputParamsWindow(this, level, velocity, yLow, yOffset, xOffset).Show();
        }

        private void button_expandKFactors_Clicked(object sender, RoutedEventArgs e)
        {
            if (stackpanel_kFactor.Children.Count - FixedTableFieldsNum < 2)
            {
                mw.ShowMessage(App_LocalizationProvider.GetLocalizedString("t_more_discharge_params_needed"));
                return;
            }
            mw.Effect = new BlurEffect();
            new WL_kFactorExtrapolationWindow(this).Show();
        }

        #endregion
    }
}
