/*
 * Shows one step of the channel-profile wizard, where the user enters a y offset for the chosen
 * profile shape. The constructor draws the shape from this page's resources, puts the page into
 * the wizard frame and pre-fills any nonzero stored offset. Next checks the text and, if it
 * parses, stores it on the shared ChannelProfile and builds the x-offset page. Otherwise it shows
 * a localized warning. Back rebuilds the geometry page from the profile's shape number and
 * parameters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace TalveVio
{
    public partial class WL_ProfileWizardYoffsetPage : Page
    {
        ChannelProfile ChannelProfile;
        WL_ChannelProfilePage WL_ChannelProfilePage;
        WL_ProfileWizardWindow WL_ProfileWizardWindow;

        Canvas Canvas_shape;

        App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

        public WL_ProfileWizardYoffsetPage()
        {
            InitializeComponent();
        }

        public WL_ProfileWizardYoffsetPage(ChannelProfile channelProfile, WL_ProfileWizardWindow wizardWindow, WL_ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();

            this.ChannelProfile = channelProfile;
            this.WL_ProfileWizardWindow = wizardWindow;
            this.WL_ChannelProfilePage = channelProfilePage;

            // The label shows the profile's unit in brackets.
            textblock_yOffset.Text = "y offset [" + channelProfile.unit + "]";

            InitPage(this.ChannelProfile.shapeNumber);

            System.Threading.Thread.Sleep(100);
            this.WL_ProfileWizardWindow.frame_wizard.Content = this;

            textbox_yOffset.Focus();

            // A stored offset of zero is not pre-filled. The box then stays empty, and Next
            // reports that no offset was entered until the user types one, including 0.
            if(this.ChannelProfile.yOffset != 0)
                textbox_yOffset.Text = this.ChannelProfile.yOffset.ToString();
        }


        /// <summary>
        /// Shapes 1 to 9 each pick the matching canvas resource for both the display and
        /// Canvas_shape. For any other number the display is left as it was and Canvas_shape keeps
        /// its old value, which is null on first use. That value is still passed to
        /// SetTextblockValues.
        /// </summary>
        private void InitPage(int shapeNumber)
        {
            ContentControl contentControl = (ContentControl)canvas_shape.Children[0];

            switch (shapeNumber)
            {
                case 1:
                    contentControl.Content = this.Resources["canvas_shape1"];
                    Canvas_shape = this.Resources["canvas_shape1"] as Canvas;
                    break;
                case 2:
                    contentControl.Content = this.Resources["canvas_shape2"];
                    Canvas_shape = this.Resources["canvas_shape2"] as Canvas;
                    break;
                case 3:
                    contentControl.Content = this.Resources["canvas_shape3"];
                    Canvas_shape = this.Resources["canvas_shape3"] as Canvas;
                    break;
                case 4:
                    contentControl.Content = this.Resources["canvas_shape4"];
                    Canvas_shape = this.Resources["canvas_shape4"] as Canvas;
                    break;
                case 5:
                    contentControl.Content = this.Resources["canvas_shape5"];
                    Canvas_shape = this.Resources["canvas_shape5"] as Canvas;
                    break;
                case 6:
                    contentControl.Content = this.Resources["canvas_shape6"];
                    Canvas_shape = this.Resources["canvas_shape6"] as Canvas;
                    break;
                case 7:
                    contentControl.Content = this.Resources["canvas_shape7"];
                    Canvas_shape = this.Resources["canvas_shape7"] as Canvas;
                    break;
                case 8:
                    contentControl.Content = this.Resources["canvas_shape8"];
                    Canvas_shape = this.Resources["canvas_shape8"] as Canvas;
                    break;
                case 9:
                    contentControl.Content = this.Resources["canvas_shape9"];
                    Canvas_shape = this.Resources["canvas_shape9"] as Canvas;
                    break;
                default:
                    break;
            }
            this.WL_ProfileWizardWindow.SetTextblockValues(Canvas_shape, ChannelProfile);
        }

        private void button_next_Clicked(object sender, RoutedEventArgs e)
        {
            // The parsed value is stored on the profile only when the text is filled and valid.
            // The profile object is shared with the other wizard pages.
            TableFilled filled;
            double input;
            CheckIfTableFilled(textbox_yOffset, out filled, out input);
            if (filled == TableFilled.Filled)
            {
                ChannelProfile.yOffset = input;
                new WL_ProfileWizardXoffsetPage(ChannelProfile, WL_ProfileWizardWindow, WL_ChannelProfilePage);
            }
            else if (filled == TableFilled.NotFilled)
            {
                // While the message box is shown, the wizard window is blurred. Afterwards the
                // blur moves back to the main window and the wizard is brought to the front again.
                WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_set_y_offset_before_proceeding"));
                WL_ProfileWizardWindow.Effect = null;
                mw.Effect = new BlurEffect();
                WL_ProfileWizardWindow.Activate();
            }
            else if (filled == TableFilled.WrongInput)
            {
                WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                WL_ProfileWizardWindow.Effect = null;
                mw.Effect = new BlurEffect();
                WL_ProfileWizardWindow.Activate();
            }
        }

        private void button_back_Clicked(object sender, RoutedEventArgs e)
        {
            // Going back builds a new geometry page from the profile's current shape and
            // parameters instead of reusing an earlier page.
            WL_ProfileWizardGeometryPage WL_ProfileWizardGeometryPage = new WL_ProfileWizardGeometryPage(ChannelProfile.shapeNumber, ChannelProfile.parameters, WL_ProfileWizardWindow, WL_ChannelProfilePage);
            WL_ProfileWizardWindow.frame_wizard.Content = WL_ProfileWizardGeometryPage;
        }

        private void EnterPressed(object sender, KeyEventArgs e)
        {
            // Enter raises the Next button's Click event, so it runs the same checks as a mouse
            // click.
            if (e.Key == Key.Return)
                this.button_next.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            return;
        }

        /// <summary>
        /// An empty box gives NotFilled with an offset of 0. Any other text, including spaces only,
        /// goes to App_RegexFloatMatch.IsFloat, which sets the offset. A failed parse gives
        /// WrongInput.
        /// </summary>
        private static void CheckIfTableFilled(TextBox textbox, out TableFilled check, out double yOffset)
        {
            check = TableFilled.Filled;
            if (textbox.Text == "")
            {
                check = TableFilled.NotFilled;
                yOffset = 0;
            }
            else
            {
                if (!App_RegexFloatMatch.IsFloat(textbox.Text, out yOffset))
                    check = TableFilled.WrongInput;
            }
        }

        private enum TableFilled
        {
            Filled,
            NotFilled,
            WrongInput
        }
    }
}
