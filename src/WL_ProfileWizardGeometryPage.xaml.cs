/*
 * Collects the dimensions of one predefined channel shape in the profile wizard and hands them to
 * the y offset step. The constructor calls InitPage first, which places the shape's input panel
 * and drawing from the page resources and keeps the input panel in Wrappanel_shape. Every later
 * step reads the text boxes through that field, so a shape number outside 1 to 9 leaves it null.
 * On Next, CheckIfTableFilled turns the boxes and the unit selector into a status, a parameter
 * array and a unit. Only a Filled status builds a ChannelProfile and creates the next page; any
 * other status shows a message over the blurred wizard window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_ProfileWizardGeometryPage.xaml
    /// </summary>
    public partial class WL_ProfileWizardGeometryPage : Page
    {
        /// <summary>
        /// Wizard host window, blurred behind messages and closed on Cancel; it is passed unchanged
        /// to the next page.
        /// </summary>
        WL_ProfileWizardWindow WL_ProfileWizardWindow;
        /// <summary>
        /// Channel profile page that the wizard finally fills; this page only passes it on.
        /// </summary>
        WL_ChannelProfilePage WL_ChannelProfilePage;
        /// <summary>
        /// Shape number given to the constructor, copied into the ChannelProfile built on Next.
        /// </summary>
        int ShapeNumber;

        App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;

        /// <summary>
        /// The same resource panel that InitPage puts into the XAML wrappanel_shape: one StackPanel
        /// per dimension with its TextBox at index 1, followed by the unit selector as the last
        /// child.
        /// </summary>
        WrapPanel Wrappanel_shape;
        Canvas Canvas_shape;


        public WL_ProfileWizardGeometryPage()
        {
            InitializeComponent();
        }

        public WL_ProfileWizardGeometryPage(int shapeNumber, double[] parameters, WL_ProfileWizardWindow wizardWindow, WL_ChannelProfilePage channelProfilePage)
        {
            InitializeComponent();

            // InitPage must run before the focus and prefill steps below, because both read
            // Wrappanel_shape.
            InitPage(shapeNumber);
            ShapeNumber = shapeNumber;
            this.WL_ProfileWizardWindow = wizardWindow;
            this.WL_ChannelProfilePage = channelProfilePage;

            (((Wrappanel_shape.Children[0] as StackPanel).Children[1]) as TextBox).Focus();
            // parameters[i] goes into the i-th dimension box, so the array may not be longer than
            // the number of dimension boxes; the text uses the current culture's number format.
            if(parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    ((Wrappanel_shape.Children[i] as StackPanel).Children[1] as TextBox).Text = parameters[i].ToString();
                }
            }
        }

        private void InitPage(int shapeNumber)
        {
            // The XAML holders wrappanel_shape and canvas_shape each wrap one ContentControl whose
            // Content is swapped for the shape's resource.
            ContentControl wrappanel_contentControl = (ContentControl)wrappanel_shape.Children[0];
            ContentControl canvas_contentControl = (ContentControl)canvas_shape.Children[0];

            switch (shapeNumber)
            {
                case 1:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape1"];
                    canvas_contentControl.Content = this.Resources["canvas_shape1"];

                    Wrappanel_shape = this.Resources["wrappanel_shape1"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape1"] as Canvas;
                    break;
                case 2:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape2"];
                    canvas_contentControl.Content = this.Resources["canvas_shape2"];

                    Wrappanel_shape = this.Resources["wrappanel_shape2"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape2"] as Canvas;
                    break;
                case 3:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape3"];
                    canvas_contentControl.Content = this.Resources["canvas_shape3"];

                    Wrappanel_shape = this.Resources["wrappanel_shape3"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape3"] as Canvas;
                    break;
                case 4:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape4"];
                    canvas_contentControl.Content = this.Resources["canvas_shape4"];

                    Wrappanel_shape = this.Resources["wrappanel_shape4"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape4"] as Canvas;
                    break;
                case 5:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape5"];
                    canvas_contentControl.Content = this.Resources["canvas_shape5"];

                    Wrappanel_shape = this.Resources["wrappanel_shape5"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape5"] as Canvas;
                    break;
                case 6:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape6"];
                    canvas_contentControl.Content = this.Resources["canvas_shape6"];

                    Wrappanel_shape = this.Resources["wrappanel_shape6"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape6"] as Canvas;
                    break;
                case 7:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape7"];
                    canvas_contentControl.Content = this.Resources["canvas_shape7"];

                    Wrappanel_shape = this.Resources["wrappanel_shape7"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape7"] as Canvas;
                    break;
                case 8:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape8"];
                    canvas_contentControl.Content = this.Resources["canvas_shape8"];

                    Wrappanel_shape = this.Resources["wrappanel_shape8"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape8"] as Canvas;
                    break;
                case 9:
                    wrappanel_contentControl.Content = this.Resources["wrappanel_shape9"];
                    canvas_contentControl.Content = this.Resources["canvas_shape9"];

                    Wrappanel_shape = this.Resources["wrappanel_shape9"] as WrapPanel;
                    Canvas_shape = this.Resources["canvas_shape9"] as Canvas;
                    break;
                // Any other number, including 0, changes nothing and leaves both fields null.
                default:
                    break;
            }
        }

        private void button_next_Clicked(object sender, RoutedEventArgs e)
        {
            CheckIfTableFilled(Wrappanel_shape, out TableFilled check, out double[] parameters, out string unit);

            // The new ChannelProfile carries only the shape, parameters and unit; the offsets are
            // set on later pages. The created page is not kept here, so showing it depends on its
            // own constructor, in the way the x offset page puts itself into the wizard frame.
            if (check == TableFilled.Filled)
            {
                new WL_ProfileWizardYoffsetPage(
                            new ChannelProfile() {  shapeNumber = ShapeNumber,
                                                    parameters = parameters,
                                                    unit = unit},
                                                    this.WL_ProfileWizardWindow,
                                                    this.WL_ChannelProfilePage);
            }
            else if (check == TableFilled.NotFilled)
            {
                // Each error branch blurs the wizard while the message box is open, clears that
                // blur afterwards, applies the main window's blur again and brings the wizard back
                // to the front.
                this.WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_fill_whole_table"));
                this.WL_ProfileWizardWindow.Effect = null;

                mw.Effect = new BlurEffect();
                this.WL_ProfileWizardWindow.Activate();
            }
            else if (check == TableFilled.WrongFormat)
            {
                this.WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_wrong_input_format_warning"));
                this.WL_ProfileWizardWindow.Effect = null;

                mw.Effect = new BlurEffect();
                this.WL_ProfileWizardWindow.Activate();
            }
            else
            {
                // Reached only for UnitNotSelected, which survives only when every dimension box
                // holds a valid number.
                this.WL_ProfileWizardWindow.Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_select_unit_before_proceeding"));
                this.WL_ProfileWizardWindow.Effect = null;

                mw.Effect = new BlurEffect();
                this.WL_ProfileWizardWindow.Activate();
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
        /// The status is overwritten in order, the unit first and then each box, so the last
        /// failing box decides. For example, box 1 empty and box 2 holding "abc" gives WrongFormat,
        /// and a missing unit is reported only when all boxes pass. Entries that fail stay 0 in
        /// parameters.
        /// </summary>
        private static void CheckIfTableFilled(WrapPanel wrappanel, out TableFilled check, out double[] parameters, out string unit)
        {
            check = TableFilled.Filled;
            var n = wrappanel.Children.Count;
            parameters = new double[n-1];

            // The unit ComboBox sits at index 1 of a StackPanel inside the ContentControl that is
            // the first child of the last StackPanel in the wrap panel.
            var comboboxitem = ((((wrappanel.Children[n-1] as StackPanel).Children[0] as ContentControl).Content as StackPanel).Children[1] as ComboBox).SelectedItem as ComboBoxItem;
            if (comboboxitem == null)
            {
                check = TableFilled.UnitNotSelected;
                unit = "";
            }
            else
            {
                // The displayed text of the chosen item becomes the profile's unit string, which
                // the x offset page shows in its label.
                unit = comboboxitem.Content.ToString();
            }

            for (int i = 0; i < n-1; i++)
            {
                TextBox textbox = (wrappanel.Children[i] as StackPanel).Children[1] as TextBox;
                if (textbox.Text == "")
                {
                    check = TableFilled.NotFilled;
                }
                else
                {
                    // Parsing is left to App_RegexFloatMatch.IsFloat, and only a true result
                    // stores the value.
                    if (App_RegexFloatMatch.IsFloat(textbox.Text, out double value))
                    {
                        parameters[i] = value;
                    }
                    else
                    {
                        check = TableFilled.WrongFormat;
                    }
                }
            }
        }

        /// <summary>
        /// Cancel discards the entered values: the wizard closes, and the main window's blur is
        /// removed before that window is activated.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            this.WL_ProfileWizardWindow.Close();
            mw.Effect = null;
            mw.Activate();
        }

        /// <summary>
        /// Return in a text box goes through the same handler as the Next button, validation
        /// included.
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
