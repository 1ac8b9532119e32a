/*
 * Final step of the profile wizard: asks for the x offset of a ChannelProfile that already holds
 * shape, parameters and unit, and shows the shape drawing labelled with those parameters. The
 * constructor places the page in the wizard frame itself. Next, or Return in the box, validates
 * the offset. A valid one is stored on the profile, the wizard closes, and the main window
 * switches to the selected device's settings page showing the ChannelProfilePage built from the
 * profile. Back rebuilds the y offset page from the same profile.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ProfileWizardXoffsetPage.xaml
    /// </summary>
    public partial class ProfileWizardXoffsetPage : Page
    {
        private ChannelProfile ChannelProfile;
        private ChannelProfilePage ChannelProfilePage;
        private ProfileWizardWindow ProfileWizardWindow;

        MainWindow mw = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Shape drawing picked by InitPage; its labels receive the profile's parameter values.
        /// </summary>
        private Canvas Canvas_shape;

        public ProfileWizardXoffsetPage()
        {
            InitializeComponent();
        }

        public ProfileWizardXoffsetPage(ChannelProfile channelProfile, ProfileWizardWindow wizardWindow, ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();

            // These fields must be set before InitPage, which reads ChannelProfile and
            // ProfileWizardWindow to label the drawing.
            this.ChannelProfile = channelProfile;
            this.ChannelProfilePage = channelProfilePage;
            this.ProfileWizardWindow = wizardWindow;

            // The label shows the unit chosen on the geometry page, for example 'x offset [mm]'
            // for unit 'mm'.
            this.textblock_xOffset.Text = "x offset [" + channelProfile.unit + "]";
            this.textbox_xOffset.Focus();

            InitPage(channelProfile.shapeNumber);
            System.Threading.Thread.Sleep(100);
            // The page puts itself into the wizard frame, so callers only need to construct it.
            this.ProfileWizardWindow.frame_wizard.Content = this;
        }

        /// <summary>
        /// Shows the shape's drawing resource inside the ContentControl of canvas_shape, keeps that
        /// same object, then writes the parameter values onto it; a shape outside 1 to 9 leaves
        /// Canvas_shape null.
        /// </summary>
        private void InitPage(int shapeNumber)
        {
            ContentControl content_canvas_shape = (ContentControl)canvas_shape.Children[0];

            switch (shapeNumber)
            {
                case 1:

                    content_canvas_shape.Content = this.Resources["canvas_shape1"];
                    Canvas_shape = this.Resources["canvas_shape1"] as Canvas;

                    break;

                case 2:

                    content_canvas_shape.Content = this.Resources["canvas_shape2"];
                    Canvas_shape = this.Resources["canvas_shape2"] as Canvas;

                    break;

                case 3:
                    content_canvas_shape.Content = this.Resources["canvas_shape3"];
                    Canvas_shape = this.Resources["canvas_shape3"] as Canvas;

                    break;

                case 4:
                    content_canvas_shape.Content = this.Resources["canvas_shape4"];
                    Canvas_shape = this.Resources["canvas_shape4"] as Canvas;

                    break;

                case 5:
                    content_canvas_shape.Content = this.Resources["canvas_shape5"];
                    Canvas_shape = this.Resources["canvas_shape5"] as Canvas;

                    break;

                case 6:
                    content_canvas_shape.Content = this.Resources["canvas_shape6"];
                    Canvas_shape = this.Resources["canvas_shape6"] as Canvas;

                    break;

                case 7:
                    content_canvas_shape.Content = this.Resources["canvas_shape7"];
                    Canvas_shape = this.Resources["canvas_shape7"] as Canvas;

                    break;

                case 8:
                    content_canvas_shape.Content = this.Resources["canvas_shape8"];
                    Canvas_shape = this.Resources["canvas_shape8"] as Canvas;

                    break;

                case 9:
                    content_canvas_shape.Content = this.Resources["canvas_shape9"];
                    Canvas_shape = this.Resources["canvas_shape9"] as Canvas;

                    break;
            }

            ProfileWizardWindow.SetTextblockValues(Canvas_shape, this.ChannelProfile);
        }

        private void button_next_Clicked(object sender, RoutedEventArgs e)
        {
            TableFilled check;

            CheckIfTableFilled(textbox_xOffset, out check, out double xOffset);

            switch (check)
            {
                case TableFilled.Filled:
                    // The offset is stored on the profile object passed in from the earlier pages.
                    this.ChannelProfile.xOffset = xOffset;

                    this.ProfileWizardWindow.Close();

                    mw.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Channel geometry succesfully defined.");             
                    mw.WizardGeometryDefined = true;
                    mw.Activate();

                    // The settings page of the currently selected device goes into the main frame,
                    // and the profile page is then placed inside it.
                    var settingsAndDataPage = mw.SelectedSettingsAndDataPage[mw.SelectedDeviceIndex];
                    mw.frame_Setting.Content = settingsAndDataPage;

                    // The profile page is initialized from the completed profile, with false as
                    // second argument, before it is shown.
                    this.ChannelProfilePage.InitializeChannelProfilePage(this.ChannelProfile, false);
                    settingsAndDataPage.frame_settingsAndData.Content = this.ChannelProfilePage;
                    this.ChannelProfilePage.textblock_defaultKFactor.Visibility = Visibility.Visible;

                    break;

                case TableFilled.NotFilled:
                    this.ProfileWizardWindow.Effect = new BlurEffect();
                    MessageBoxWindow.Show("",
                        "Please set the yOffset value before proceeding.");
                    this.ProfileWizardWindow.Effect = null;

                    mw.Effect = new BlurEffect();
                    this.ProfileWizardWindow.Activate();
                    break;

                case TableFilled.WrongInput:
                    this.ProfileWizardWindow.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Warning: Wrong input format.");
                    this.ProfileWizardWindow.Effect = null;

                    mw.Effect = new BlurEffect();
                    this.ProfileWizardWindow.Activate();
                    break;
            }
        }

        private void button_back_Clicked(object sender, RoutedEventArgs e)
        {
            // The previous page is rebuilt from the same profile, so values entered so far are
            // kept.
            ProfileWizardYoffsetPage ChannelWizardPage2_new =
                new ProfileWizardYoffsetPage(this.ChannelProfile, this.ProfileWizardWindow, this.ChannelProfilePage);
            this.ProfileWizardWindow.frame_wizard.Content = ChannelWizardPage2_new;
        }

        private void EnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                button_next.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private enum TableFilled
        {
            Filled,
            NotFilled,
            WrongInput
        }

        /// <summary>
        /// Empty text gives NotFilled with 0; otherwise RegexFloatMatch.IsFloat fills yOffset or
        /// the result is WrongInput.
        /// </summary>
        private static void CheckIfTableFilled(TextBox textbox, out TableFilled check, out double yOffset)
        {
            check = TableFilled.Filled;

            if (textbox.Text == "")
            {
                check = TableFilled.NotFilled;
                yOffset = 0;
                return;
            }

            if (!RegexFloatMatch.IsFloat(textbox.Text, out yOffset))
            {
                check = TableFilled.WrongInput;
            }
        }
    }
}
