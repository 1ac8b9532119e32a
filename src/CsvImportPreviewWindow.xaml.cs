/*
 * Shows a preview of an imported two-column data set (first, second and last points) and lets the
 * user pick the unit the values were read in. On import, the shared arrays are converted to the
 * target unit and shifted so the first x is zero. Then the channel profile page's tables and
 * k-factor canvas markers are cleared, and its coordinate table is rebuilt from the arrays. Import
 * and cancel both close the window and reactivate the main window with its effect removed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for CsvImportPreviewWindow.xaml
    /// </summary>
    public partial class CsvImportPreviewWindow : Window
    {
        public CsvImportPreviewWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Placeholder instance; the parameterized constructor replaces it with the caller's page,
        /// which is the one import edits.
        /// </summary>
        private ChannelProfilePage ChannelProfilePage = new ChannelProfilePage(new SerialInterface());
        private MainWindow mw = (MainWindow)Application.Current.MainWindow;
        public bool buttonImportClicked = false;
        public bool buttonClicked = false;
        private double[] First;
        private double[] Second;
        private string Unit;
        private string ComboboxUnit;

        /// <summary>
        /// The arrays are held by reference, so import changes the caller's arrays in place. Both
        /// need at least two elements, or indexing element 1 throws.
        /// </summary>
        public CsvImportPreviewWindow(double[] first, double[] second, string unit, ChannelProfilePage profilePage)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            First = first;
            Second = second;
            Unit = unit;
            ChannelProfilePage = profilePage;
            // Selecting index 0 may raise SelectionChanged, but the unit is read again explicitly
            // so ComboboxUnit is set either way.
            combobox_unit.SelectedIndex = 0;
            ComboBoxItem content = (ComboBoxItem)combobox_unit.SelectedItem;
            ComboboxUnit = content.Content.ToString();
            textblock_xFirst.Text = First[0].ToString();
            textblock_yFirst.Text = Second[0].ToString();
            textblock_xSecond.Text = First[1].ToString();
            textblock_ySecond.Text = Second[1].ToString();
            textblock_xLast.Text = First[First.Length - 1].ToString();
            textblock_yLast.Text = Second[Second.Length - 1].ToString();
        }

        private void button_import_Clicked(object sender, RoutedEventArgs e)
        {
            // Conversion runs only when the chosen unit differs from the target unit. For example,
            // with ratio 1000, x = 0.5 becomes 500.
            if (Unit != ComboboxUnit)
            {
                var ratio = mw.GetUnitRatio(ComboboxUnit, Unit, MainWindow.LXUnitsDictionary, MainWindow.LXUnitsRatioDictionary);
                // Both arrays are indexed up to First.Length, so Second must be at least as long
                // as First.
                for (int i = 0; i < First.Length; i++)
                {
                    First[i] = ratio * First[i];
                    Second[i] = ratio * Second[i];
                }
            }

            // The offset is taken after conversion, so it is in the target unit. For example, x =
            // {2, 5, 9} becomes {0, 3, 7}; y is left unshifted.
            double offset = First[0];
            for (int i = 0; i < First.Length; i++)
            {
                if (offset != 0)
                {
                    First[i] -= offset;
                }
            }

            ChannelProfilePage.EmptyTable(ChannelProfilePage.stackpanel_coordinates);
            ChannelProfilePage.EmptyTable(ChannelProfilePage.stackpanel_kFactor);
            // Ellipses are hidden rather than removed. Green paths, matched by reference to
            // Brushes.Green, lose their geometry; other children are untouched.
            for (int i = 0; i < ChannelProfilePage.canvas_kFactor.Children.Count; i++)
            {
                FrameworkElement element = (FrameworkElement)ChannelProfilePage.canvas_kFactor.Children[i];
                if (element.GetType() == typeof(System.Windows.Shapes.Ellipse))
                {
                    ((System.Windows.Shapes.Ellipse)element).Visibility = Visibility.Hidden;
                    continue;
                }
                if (element.GetType() == typeof(System.Windows.Shapes.Path))
                {
                    System.Windows.Shapes.Path path = (System.Windows.Shapes.Path)element;
                    if (path.Fill == Brushes.Green || path.Stroke == Brushes.Green)
                    {
                        path.Data = null;
                        continue;
                    }
                }
            }
            ChannelProfilePage.textblock_defaultKFactor.Visibility = Visibility.Visible;

            (double[], double[]) tuple = (First, Second);
            ChannelProfilePage.CreateAndFillTables(tuple, ChannelProfilePage.stackpanel_coordinates);

            // Shown so the user can keep or revert the imported values.
            ChannelProfilePage.button_SaveChanges.Visibility = Visibility.Visible;
            ChannelProfilePage.button_DiscardChanges.Visibility = Visibility.Visible;
            Close();
            mw.Activate();
            mw.Effect = null;
        }

        /// <summary>
        /// Leaves the arrays and the profile page unchanged.
        /// </summary>
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Activate();
            mw.Effect = null;
        }

        private void combobox_unit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            ComboBoxItem content = (ComboBoxItem)cmb.SelectedItem;
            ComboboxUnit = content.Content.ToString();
            // Only the column headers follow the selection. The displayed values are converted
            // only on import.
            textblock_x.Text = "x [" + ComboboxUnit + "]";
            textblock_y.Text = "y [" + ComboboxUnit + "]";
        }
    }
}
