/*
 * Dialog that reads a level and a velocity as floats and writes them straight into fields of the
 * channel profile page that opened it. The unit labels come from the main window's unit lists,
 * indexed by the selected device.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for InputLevelAndVelocity.xaml
    /// </summary>
    public partial class InputLevelAndVelocity : Window
    {
        App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        WL_ChannelProfilePage CPage;

        public InputLevelAndVelocity(WL_ChannelProfilePage page)
        {
            InitializeComponent();
            CPage = page;
            Owner = mw;

            textblock_levelUnit.Text = mw.LXunits[mw.SelectedDeviceIndex];
            textblock_velocityUnit.Text = mw.Wunits[mw.SelectedDeviceIndex];
        }

        #region ######### CLICK EVENTS #########

        /// <summary>
        /// click event for OK button
        /// </summary>
        private void button_ok_Clicked(object sender, RoutedEventArgs e)
        {
            // The first parse runs first, so it can write InputLevel even when the velocity text
            // then fails; on any failure the dialog stays open.
            if (App_RegexFloatMatch.IsFloat(textbox_inputLevel.Text, out CPage.InputLevel) 
                && App_RegexFloatMatch.IsFloat(textbox_inputVelocity.Text, out CPage.InputVelocity))
            {
                DialogResult = true;
                mw.Effect = new BlurEffect();
            }
        }

        #endregion
    }
}
