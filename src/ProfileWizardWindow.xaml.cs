/*
 * Hosts the profile wizard pages as a child of the main window and writes a profile's parameter
 * values onto the labels of a shape drawing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for ProfileWizardWindow.xaml
    /// </summary>
    public partial class ProfileWizardWindow : Window
    {
        public ProfileWizardWindow()
        {
            InitializeComponent();
            this.Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Parameter i goes to the TextBlock named textblock_t{i+1}_shape{shapeNumber} in the
        /// Canvas that is canvas's first child; other TextBlocks are left unchanged. Example: shape
        /// 3 with [2.5, 4] sets textblock_t1_shape3 to '2.5' and textblock_t2_shape3 to '4'.
        /// </summary>
        public void SetTextblockValues(Canvas canvas, ChannelProfile channelProfile)
        {
            Dictionary<string, int> names_TextBoxes = new Dictionary<string, int>();

            for (int i = 0; i < channelProfile.parameters.Length; i++)
            {
                string name = "textblock_t" + (i + 1) + "_shape" + channelProfile.shapeNumber;
                int index = i;

                names_TextBoxes.Add(name, index);
            }

            foreach (FrameworkElement element in ((Canvas)canvas.Children[0]).Children)
            {
                if (element.GetType() == typeof(TextBlock))
                {
                    TextBlock textBlock = (TextBlock)element;

                    foreach (KeyValuePair<string, int> pair in names_TextBoxes)
                    {
                        if (pair.Key == textBlock.Name)
                        {
                            textBlock.Text = channelProfile.parameters[pair.Value].ToString();
                        }
                    }
                }
            }
        }
       
    }
}
