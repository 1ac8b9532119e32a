/*
 * Collects the parameter values and unit for one of nine channel profile shapes as the first step
 * of the profile wizard. The constructor loads the shape's input panel and drawing from page
 * resources through InitPage, fills in any given parameters and focuses the first box. Next, or
 * Return in a box, runs CheckIfTableFilled over the panel. A complete table becomes a
 * ChannelProfile that is handed, with the wizard window and profile page, to
 * ProfileWizardYoffsetPage; any other result shows a message. Cancel closes the wizard and clears
 * the blur on the main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ProfileWizardGeometryPage.xaml
    /// </summary>
    public partial class ProfileWizardGeometryPage : Page
    {
        private ProfileWizardWindow ProfileWizardWindow;
        private ChannelProfilePage ChannelProfilePage;
        /// <summary>
        /// Shape chosen for this page, from 1 to 9; copied into the ChannelProfile when Next
        /// succeeds.
        /// </summary>
        private int ShapeNumber;
        MainWindow mw = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Input panel for the chosen shape, set by InitPage: one StackPanel per parameter with its
        /// TextBox as second child, then a last row holding the unit selector.
        /// </summary>
        private WrapPanel Wrappanel_shape;
        private Canvas Canvas_shape;

        public ProfileWizardGeometryPage()
        {
            InitializeComponent();
        }

        public ProfileWizardGeometryPage(int shapeNumber, double[] parameters, ProfileWizardWindow wizardWindow, ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();
            // InitPage must run before the panel is read below, since it sets Wrappanel_shape; a
            // shape number outside 1 to 9 leaves the field null.
            InitPage(shapeNumber);
            this.ShapeNumber = shapeNumber;

            this.ProfileWizardWindow = wizardWindow;
            this.ChannelProfilePage = channelProfilePage;

            StackPanel stackpanel = (StackPanel)Wrappanel_shape.Children[0];
            TextBox textbox = (TextBox)stackpanel.Children[1];
            textbox.Focus();

            // Values fill the input rows in order, so parameters must not be longer than the
            // number of rows; an array built by CheckIfTableFilled has exactly one value per row.
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    StackPanel stackpanel1 = (StackPanel)Wrappanel_shape.Children[i];
                    TextBox textbox1 = (TextBox)stackpanel1.Children[1];

                    textbox1.Text = parameters[i].ToString();
                }
            }
        }

        /// <summary>
        /// Each case shows the shape's two resources inside the ContentControls of the XAML panels
        /// wrappanel_shape and canvas_shape, and keeps those same objects in fields, so later reads
        /// reach the controls on screen.
        /// </summary>
        private void InitPage(int shapeNumber)
        {
            ContentControl content_wrappanel_setWizard = (ContentControl)wrappanel_shape.Children[0];
            ContentControl content_canvas_shape = (ContentControl)canvas_shape.Children[0];

            switch (shapeNumber)
            {
                case 1:

                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape1"];
                    content_canvas_shape.Content = this.Resources["canvas_shape1"];

                    Wrappanel_shape = this.Resources["wrappanel_shape1"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape1"] as Canvas;

                    break;

                case 2:

                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape2"];
                    content_canvas_shape.Content = this.Resources["canvas_shape2"];

                    Wrappanel_shape = this.Resources["wrappanel_shape2"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape2"] as Canvas;

                    break;

                case 3:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape3"];
                    content_canvas_shape.Content = this.Resources["canvas_shape3"];

                    Wrappanel_shape = this.Resources["wrappanel_shape3"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape3"] as Canvas;

                    break;

                case 4:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape4"];
                    content_canvas_shape.Content = this.Resources["canvas_shape4"];

                    Wrappanel_shape = this.Resources["wrappanel_shape4"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape4"] as Canvas;

                    break;

                case 5:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape5"];
                    content_canvas_shape.Content = this.Resources["canvas_shape5"];

                    Wrappanel_shape = this.Resources["wrappanel_shape5"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape5"] as Canvas;

                    break;

                case 6:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape6"];
                    content_canvas_shape.Content = this.Resources["canvas_shape6"];

                    Wrappanel_shape = this.Resources["wrappanel_shape6"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape6"] as Canvas;

                    break;

                case 7:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape7"];
                    content_canvas_shape.Content = this.Resources["canvas_shape7"];

                    Wrappanel_shape = this.Resources["wrappanel_shape7"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape7"] as Canvas;

                    break;

                case 8:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape8"];
                    content_canvas_shape.Content = this.Resources["canvas_shape8"];

                    Wrappanel_shape = this.Resources["wrappanel_shape8"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape8"] as Canvas;

                    break;

                case 9:
                    content_wrappanel_setWizard.Content = this.Resources["wrappanel_shape9"];
                    content_canvas_shape.Content = this.Resources["canvas_shape9"];

                    Wrappanel_shape = this.Resources["wrappanel_shape9"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape9"] as Canvas;

                    break;
            }
        }

        private void button_next_Clicked(object sender, RoutedEventArgs e)
        {
            TableFilled check;

            CheckIfTableFilled(Wrappanel_shape, out check, out double[] parameters, out string unit);

            // Error cases blur the wizard only while the message is open, then blur the main
            // window again and bring the wizard back to the front.
            switch (check)
            {
                case TableFilled.Filled:

                    // The entered values and the selected unit become the profile that travels
                    // through the following wizard pages.
                    var channelProfile = new ChannelProfile
                    {
                        shapeNumber = this.ShapeNumber,
                        parameters = parameters,
                        unit = unit
                    };

                    ProfileWizardYoffsetPage ChannelWizardPage2_new =
                        new ProfileWizardYoffsetPage(channelProfile, ProfileWizardWindow, this.ChannelProfilePage);
                    break;

                case TableFilled.NotFilled:
                    this.ProfileWizardWindow.Effect = new BlurEffect();
                    MessageBoxWindow.Show("",
                        "Please fill the whole table before proceeding.");
                    this.ProfileWizardWindow.Effect = null;

                    mw.Effect = new BlurEffect();
                    this.ProfileWizardWindow.Activate();
                    break;

                case TableFilled.WrongFormat:
                    this.ProfileWizardWindow.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Warning: Wrong input format.");
                    this.ProfileWizardWindow.Effect = null;

                    mw.Effect = new BlurEffect();
                    this.ProfileWizardWindow.Activate();
                    break;

                case TableFilled.UnitNotSelected:
                    this.ProfileWizardWindow.Effect = new BlurEffect();
                    MessageBoxWindow.Show("", "Please select the unit before proceeding.");
                    this.ProfileWizardWindow.Effect = null;

                    mw.Effect = new BlurEffect();
                    this.ProfileWizardWindow.Activate();
                    break;
            }
        }

        private enum TableFilled
        {
            Filled,
            NotFilled,
            WrongFormat,
            UnitNotSelected
        }

        /// <summary>
        /// Reads one value per input row into parameters and the unit from the last row. check
        /// starts as Filled and each problem overwrites it, so the last problem found wins, and any
        /// empty or non-numeric box replaces UnitNotSelected. Example: boxes '' and 'abc' with a
        /// unit give WrongFormat; boxes '2' and '' with no unit give NotFilled.
        /// </summary>
        private static void CheckIfTableFilled(WrapPanel wrappanel, out TableFilled check, out double[] parameters,
            out string unit)
        {
            check = TableFilled.Filled;
            int numberOfChildren = wrappanel.Children.Count;

            // The last child is the unit row, so there is one parameter per remaining child; empty
            // or invalid boxes leave 0 in their slot.
            parameters = new double[numberOfChildren - 1];

            // Unit row path: its first child is a ContentControl whose content is a StackPanel
            // with the ComboBox as second child.
            ContentControl content = ((ContentControl)((StackPanel)wrappanel.Children[numberOfChildren - 1]).Children[0]);

            ComboBoxItem selectedUnit =
                (ComboBoxItem)((ComboBox)((StackPanel)content.Content).Children[1]).SelectedItem;

            if (selectedUnit == null)
            {
                check = TableFilled.UnitNotSelected;
                unit = "";
            }
            else
            {
                unit = selectedUnit.Content.ToString();
            }

            for (int i = 0; i < numberOfChildren - 1; i++)
            {
                StackPanel stackpanel = (StackPanel)wrappanel.Children[i];
                TextBox textbox = (TextBox)stackpanel.Children[1];

                if (textbox.Text == "")
                {
                    check = TableFilled.NotFilled;
                }
                else if (RegexFloatMatch.IsFloat(textbox.Text, out double result))
                {
                    parameters[i] = result;
                }
                else
                {
                    check = TableFilled.WrongFormat;
                }
            }
        }

        /// <summary>
        /// Closes the wizard and removes the blur that the wizard's message paths leave on the main
        /// window.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.ProfileWizardWindow.Close();

            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Return in a box runs the same validation as clicking Next.
        /// </summary>
        private void EnterPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                button_next.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }
    }
}
