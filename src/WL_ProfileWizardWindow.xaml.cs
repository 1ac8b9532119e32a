using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for WL_ProfileWizardWindow.xaml
    /// </summary>
    public partial class WL_ProfileWizardWindow : Window
    {
        public WL_ProfileWizardWindow()
        {
            InitializeComponent();
            // Ties the wizard to the main window as its owner, so it stays in front of it.
            this.Owner = System.Windows.Application.Current.MainWindow;
        }


        /// <summary>
        /// Input values from wrappanel_shape to textblocks on canvas_shape.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="channelProfile"></param>
        public void SetTextblockValues(Canvas canvas, ChannelProfile channelProfile)
        {
            // init dictionary containing textblock name and index to access parameters in channelProfile
            var textblockDict = new Dictionary<string, int>();
            for(int i = 0; i < channelProfile.parameters.Length; i++)
            {
                string textblockName = "textblock_t" + (i + 1).ToString() + "_shape" + channelProfile.shapeNumber.ToString();
                // Every key is unique, because i is different on each pass, so Add never meets a
                // duplicate.
                textblockDict.Add(textblockName, i);
            }

            // find textblocks and assign parameter value
            UIElementCollection childrenOfCanvas = (canvas.Children[0] as Canvas).Children;
            foreach(FrameworkElement element in childrenOfCanvas)
            {
                if (element.GetType() == typeof(TextBlock))
                {
                    TextBlock textblock = (TextBlock)element;
                    foreach (var variable in textblockDict)
                    {
                        if (variable.Key == textblock.Name)
                        {
                            textblock.Text = channelProfile.parameters[(int)variable.Value].ToString();
                        }
                    }
                }
            }
        }
    }
}
