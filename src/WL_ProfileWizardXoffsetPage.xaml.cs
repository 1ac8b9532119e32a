/*
 * Final wizard step: asks for the x offset of the ChannelProfile built on the earlier steps and
 * shows the chosen shape with its dimensions. The constructor puts the page into the wizard frame
 * itself, so creating the page is enough to show it. Next validates the single text box with
 * CheckIfTableFilled. Only a Filled result writes xOffset, closes the wizard and shows the
 * device's tabs page with the channel profile page. Back rebuilds the y offset page from the same
 * profile object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_ProfileWizardXoffsetPage.xaml
    /// </summary>
    public partial class WL_ProfileWizardXoffsetPage : Page
    {
        /// <summary>
        /// Profile object shared with the earlier steps; this page writes only xOffset, and Back
        /// passes the same object on.
        /// </summary>
        ChannelProfile ChannelProfile;
        WL_ChannelProfilePage WL_ChannelProfilePage;
        WL_ProfileWizardWindow WL_ProfileWizardWindow;

        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        Canvas Canvas_shape;

        public WL_ProfileWizardXoffsetPage()
        {
            InitializeComponent();
        }

        public WL_ProfileWizardXoffsetPage(ChannelProfile channelProfile, WL_ProfileWizardWindow wizardWindow, WL_ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();
            this.ChannelProfile = channelProfile;
            this.WL_ChannelProfilePage = channelProfilePage;    
            this.WL_ProfileWizardWindow = wizardWindow;

            // Shows the unit chosen on the geometry step, for example "x offset [mm]".
            textblock_xOffset.Text = "x offset [" + channelProfile.unit + "]";
            textbox_xOffset.Focus();
            // InitPage uses WL_ProfileWizardWindow, so the fields must be assigned before it runs.
            InitPage(channelProfile.shapeNumber);
            System.Threading.Thread.Sleep(100);
            this.WL_ProfileWizardWindow.frame_wizard.Content = this;
        }

        private void InitPage(int shapeNumber)
        {
            // The XAML holder canvas_shape wraps one ContentControl whose Content becomes the
            // shape's canvas resource.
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
            }
            // Writes parameters[i] into the TextBlock named textblock_t{i+1}_shape{n} inside the
            // resource's first child canvas. For example, shape 2 with parameters {1.5, 0.8} sets
            // textblock_t1_shape2 and textblock_t2_shape2. The parameters must be non-null and the
            // shape must be 1 to 9, since no case sets Canvas_shape otherwise.
            this.WL_ProfileWizardWindow.SetTextblockValues(Canvas_shape, this.ChannelProfile);
        }


        private void button_next_Clicked(object sender, RoutedEventArgs e)
        {
            // get x-offset
            CheckIfTableFilled(textbox_xOffset, out TableFilled check, out double xOffset);

            if (check == TableFilled.Filled)
            {
                // The offset is stored only on this path, so a value typed before pressing Back is
                // not kept.
                this.ChannelProfile.xOffset = xOffset;

                this.WL_ProfileWizardWindow.Close();

                mw.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_channel_geometry_defined_success"));
                mw.WizardGeometryDefined = true;
                mw.Activate();

                // The selected device's tabs page is shown in the main frame, and the channel
                // profile page is initialised from this profile and shown inside that tabs page.
                WL_TabsPage tabsPage = (WL_TabsPage)mw.TabsPages[mw.SelectedDeviceIndex];
                mw.frame_Setting.Content = tabsPage;

                this.WL_ChannelProfilePage.InitializeChannelProfilePage(this.ChannelProfile, false);
                tabsPage.frame_settingsAndData.Content = this.WL_ChannelProfilePage;
                this.WL_ChannelProfilePage.textblock_defaultKFactor.Visibility = Visibility.Visible;

            }
            else if (check == TableFilled.NotFilled)
            {
                // Each error branch blurs the wizard during the message, clears that blur, applies
                // the main window's blur again and brings the wizard to the front.
                this.WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_set_y_offset_before_proceeding"));
                this.WL_ProfileWizardWindow.Effect = null;

                mw.Effect = new BlurEffect();
                this.WL_ProfileWizardWindow.Activate();
            }
            else if (check == TableFilled.WrongInput)
            {
                this.WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                this.WL_ProfileWizardWindow.Effect = null;

                mw.Effect = new BlurEffect();
                this.WL_ProfileWizardWindow.Activate();
            }
        }

        /// <summary>
        /// Builds a new y offset page from the same profile object instead of returning to an
        /// earlier page instance.
        /// </summary>
        private void button_back_Clicked(object sender, RoutedEventArgs e)
        {
            WL_ProfileWizardYoffsetPage wizardPage = new WL_ProfileWizardYoffsetPage(this.ChannelProfile, this.WL_ProfileWizardWindow, this.WL_ChannelProfilePage);
            this.WL_ProfileWizardWindow.frame_wizard.Content = wizardPage;
        }

        /// <summary>
        /// Return triggers the Next handler, validation included.
        /// </summary>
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
        /// The out value is named yOffset but receives the x offset. Empty text gives NotFilled and
        /// 0; otherwise IsFloat chooses between Filled and WrongInput, and the caller uses the
        /// value only when the result is Filled.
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
                {
                    check = TableFilled.WrongInput;
                }
            }
        }
    }
}
