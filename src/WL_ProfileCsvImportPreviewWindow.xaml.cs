/*
 * Previews an imported profile given as parallel x (First) and y (Second) arrays, showing its
 * first, second and last points and letting the user pick the unit the values are in. On import,
 * the arrays are scaled to the profile's unit when the two units differ and shifted so the first x
 * is zero. They are then loaded into the owning channel profile page, after its coordinate and
 * k-factor tables and green k-factor drawings are cleared. Both buttons close the window and
 * return focus to the main window.
 */
using System;
using System.Windows;

namespace TalveVio 
{
    public partial class WL_ProfileCsvImportPreviewWindow : Window 
    {
        public bool buttonImportClicked = false;
        public bool buttonClicked = false;

        /// <summary>
        /// Placeholder page that the four-argument constructor replaces with the caller's page,
        /// which is the one the import fills.
        /// </summary>
        private WL_ChannelProfilePage WL_ChannelProfilePage = new WL_ChannelProfilePage(new App_SerialInterface());
        private App_MainWindow mw = (App_MainWindow)System.Windows.Application.Current.MainWindow;
        /// <summary>
        /// Parallel arrays of x and y values; the import changes them in place, so the caller's
        /// arrays change too.
        /// </summary>
        private double[] First, Second;
        /// <summary>
        /// Unit is the unit the profile expects, while ComboboxUnit tracks the unit currently
        /// picked in the combo box.
        /// </summary>
        private string Unit, ComboboxUnit;


        public WL_ProfileCsvImportPreviewWindow()
        {
            InitializeComponent();
        }

        public WL_ProfileCsvImportPreviewWindow(double[] first, double[] second, string unit, WL_ChannelProfilePage profilePage) 
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;

            First = first;
            Second = second;
            Unit = unit;
            WL_ChannelProfilePage = profilePage;

            // Selects the first combo entry and reads it back at once, so ComboboxUnit is set
            // before the user changes the selection.
            combobox_unit.SelectedIndex = 0;
            System.Windows.Controls.ComboBoxItem mySelectedItem1 = (System.Windows.Controls.ComboBoxItem)combobox_unit.SelectedItem;
            ComboboxUnit = mySelectedItem1.Content.ToString();

            // The preview reads indices 0, 1 and the last, so both arrays need at least two
            // values.
            textblock_xFirst.Text = First[0].ToString();
            textblock_yFirst.Text = Second[0].ToString();

            textblock_xSecond.Text = First[1].ToString();
            textblock_ySecond.Text = Second[1].ToString();

            textblock_xLast.Text = First[First.Length - 1].ToString();
            textblock_yLast.Text = Second[Second.Length - 1].ToString();
        }

       // Save calculated values and return to Profile Calculations page
        private void button_import_Clicked(object sender, RoutedEventArgs e)
        {
            if (Unit != ComboboxUnit)
            {
                // The returned ratio multiplies every x and y value; for example, a ratio of 1000
                // turns x = 0.5 into 500. The loop runs over First.Length, so Second must be at
                // least as long.
                double ratio = mw.GetUnitRatio(ComboboxUnit, Unit, App_MainWindow.LXUnitsDictionary, App_MainWindow.LXUnitsRatioDictionary);

                for (int i = 0; i < First.Length; i++) 
                {
                    First[i] = ratio * First[i];
                    Second[i] = ratio * Second[i];
                }
            }

            // firstX is taken before the loop, so zeroing First[0] at i = 0 does not change the
            // offset used for later points: x values {2, 5, 9} become {0, 3, 7}. The y values are
            // not shifted.
            double firstX = First[0];
            for (int i = 0; i < First.Length; i++)
            {
                if (firstX != 0)
                {
                    First[i] = First[i] - firstX;
                }
            }

            WL_ChannelProfilePage.EmptyTable(WL_ChannelProfilePage.stackpanel_coordinates);
            WL_ChannelProfilePage.EmptyTable(WL_ChannelProfilePage.stackpanel_kFactor);

            // Hides every ellipse and clears the geometry of paths whose fill or stroke is the
            // shared Brushes.Green object, compared by reference.
            for (int i = 0; i < WL_ChannelProfilePage.canvas_kFactor.Children.Count; i++) 
            {
                System.Windows.FrameworkElement ell = (System.Windows.FrameworkElement)WL_ChannelProfilePage.canvas_kFactor.Children[i];

                if (ell.GetType() == typeof(System.Windows.Shapes.Ellipse)) 
                {
                    System.Windows.Shapes.Ellipse ellipse = (System.Windows.Shapes.Ellipse)ell;
                    ellipse.Visibility = Visibility.Hidden;
                }
                else if (ell.GetType() == typeof(System.Windows.Shapes.Path)) 
                {
                    System.Windows.Shapes.Path path = (System.Windows.Shapes.Path)ell;
                    if (path.Fill == System.Windows.Media.Brushes.Green || path.Stroke == System.Windows.Media.Brushes.Green) 
                    {
                        path.Data = null;
                    }
                }
            }

            WL_ChannelProfilePage.textblock_defaultKFactor.Visibility = Visibility.Visible;

            var profileTuple = new ValueTuple<double[], double[]>(First, Second);
            // Refills the coordinate table from the converted and shifted arrays, then shows the
            // save and discard buttons so the page's edits can be kept or dropped.
            WL_ChannelProfilePage.CreateAndFillTables(profileTuple, WL_ChannelProfilePage.stackpanel_coordinates);

            WL_ChannelProfilePage.button_SaveChanges.Visibility = System.Windows.Visibility.Visible;
            WL_ChannelProfilePage.button_DiscardChanges.Visibility = System.Windows.Visibility.Visible;

            this.Close();
            mw.Activate();
            mw.Effect = null;
        }

        // Handle Button 'Cancel', discard changes and return to Profile Calculations page
        private void button_cancel_Clicked(object sender, RoutedEventArgs e)
        {
            // Leaves First and Second untouched, since conversion and shifting happen only on
            // import.
            this.Close();
            mw.Activate();
            mw.Effect = null;
        }

        private void combobox_unit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var comboBox = (System.Windows.Controls.ComboBox)sender;
            System.Windows.Controls.ComboBoxItem mySelectedItem = (System.Windows.Controls.ComboBoxItem)comboBox.SelectedItem;

            // The labels follow the picked unit at once, but the values are only converted when
            // Import is pressed.
            ComboboxUnit = mySelectedItem.Content.ToString();

            textblock_x.Text = "x [" + ComboboxUnit + "]";
            textblock_y.Text = "y [" + ComboboxUnit + "]";

            return;
        }
    }
}
