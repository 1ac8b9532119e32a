/*
 * Dialog for adding a new virtual measurement or viewing and editing an existing one in the
 * devices page's VirtualMeasurements list. The constructor that takes a page and an index sets the
 * owner, loads the editor's highlighting and then calls FillWindow, which picks Add or View mode
 * from the index. The Python script is kept as Base64 of its UTF-8 bytes and is decoded only for
 * display. Confirm appends a new entry to the page, while update rewrites the entry in place and
 * relabels its button. Each path that closes the window clears the main window's Effect and
 * activates it again.
 */
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for SmartObserverPlus_AddVirtualMeasurementWindow.xaml
    /// </summary>
    public partial class SmartObserverPlus_AddVirtualMeasurementWindow : Window
    {
        /// <summary>
        /// The cast runs when the field is initialised, so it throws if the application's main
        /// window is not an App_MainWindow.
        /// </summary>
        private App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;

        private SmartObserverPlus_DevicesPage Page;

        private int ValueIndex;

        private enum AddOrViewEnum
        {
            Add,
            View
        }
        private AddOrViewEnum AddOrView;

        /// <summary>
        /// Builds only the XAML controls; the other constructor chains to this one so the controls
        /// exist before it fills them.
        /// </summary>
        public SmartObserverPlus_AddVirtualMeasurementWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A valueIndex of -1 opens the dialog in Add mode; any other value is an index into
        /// page.VirtualMeasurements and must be in range.
        /// </summary>
        public SmartObserverPlus_AddVirtualMeasurementWindow(SmartObserverPlus_DevicesPage page, int valueIndex) : this()
        {
            Owner = mw;
            Page = page;
            ValueIndex = valueIndex;
            // Highlighting is loaded before FillWindow puts the decoded script into the editor.
            SetPythonDarkMode();
            FillWindow(ValueIndex);
        }

        private void FillWindow(int valueIndex)
        {
            if (valueIndex != -1)
            {
                // Titel
                App_LocalizationProvider.SetContentID(textblock_title, "t_virtual_measurement_properties");

                // Fields
                AddOrView = AddOrViewEnum.View;
                VirtualMeasurement virtualMsr = Page.VirtualMeasurements[valueIndex];
                textbox_virtualMsrName.Text = virtualMsr.Name;
                textbox_virtualMsrUnit.Text = virtualMsr.Unit;
                // The stored script must be valid Base64, or FromBase64String throws a
                // FormatException before the window is shown.
                byte[] pythonBytes = Convert.FromBase64String(virtualMsr.Python);
                textbox_python.Text = Encoding.UTF8.GetString(pythonBytes);

                // Buttons
                stackpanel_addMsrButtons.Visibility = Visibility.Collapsed;
                stackpanel_reconfigureMsrButtons.Visibility = Visibility.Visible;
                // Hidden after the fields are filled, so change events raised while filling them
                // cannot leave the save button showing.
                button_updateMsrProps.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Titel
                App_LocalizationProvider.SetContentID(textblock_title, "t_add_virtual_measurement");

                // Fields
                AddOrView = AddOrViewEnum.Add;

                // Buttons
                stackpanel_addMsrButtons.Visibility = Visibility.Visible;
                stackpanel_reconfigureMsrButtons.Visibility = Visibility.Collapsed;
            }
        }

        private void SetPythonDarkMode()
        {
            // The resource bytes hold an XSHD highlighting definition; the using block disposes
            // the reader once loading is done.
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(new MemoryStream(Properties.Resources.Python_Dark_Mode))))
            {
                textbox_python.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }
        }

        private void textbox_textChanged(object sender, TextChangedEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;

            ShowHelpAndReconfigureButton(element);
        }

        private void ShowHelpAndReconfigureButton(FrameworkElement element)
        {
            // In View mode any edit reveals the save button, and button_closeMsrProps_Clicked then
            // reads its visibility as the unsaved-changes flag; in Add mode nothing happens.
            if (AddOrView == AddOrViewEnum.View)
            {
                button_updateMsrProps.Visibility = Visibility.Visible;
            }
        }

        // Window-Control-Click-Events:

        private void button_confirmAddMsr_Clicked(object sender, RoutedEventArgs e)
        {
            // Wenn nicht alle Felder ausgefüllt wurden
            if (textbox_virtualMsrName.Text == "" || textbox_virtualMsrUnit.Text == "" || textbox_python.Text == "")
            {
                // Blurs this window only while the modal message box is open, and removes the blur
                // after the box returns.
                Effect = new BlurEffect();
                App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_fill_all_fields_before_add_virtual"), App_MessageBoxWindow.MessageBoxButton.OK);
                Effect = null;
                return;
            }

            // The script is encoded the same way FillWindow decodes it, so reopening the entry
            // gives back the same text.
            VirtualMeasurement newVirtualMsr = new VirtualMeasurement();
            newVirtualMsr.Name = textbox_virtualMsrName.Text;
            newVirtualMsr.Unit = textbox_virtualMsrUnit.Text;
            byte[] pythonBytes = Encoding.UTF8.GetBytes(textbox_python.Text);
            newVirtualMsr.Python = Convert.ToBase64String(pythonBytes);

            Page.VirtualMeasurements.Add(newVirtualMsr);

            Page.AddVirtualMsrToStackPanel(newVirtualMsr, false);

            // Closing clears whatever effect the main window has while this dialog is open and
            // returns focus to it.
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void button_cancelAddMsr_Clicked(object sender, RoutedEventArgs e)
        {
            Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void button_importPythonScript_Clicked(object sender, RoutedEventArgs e)
        {
            byte[] pythonBytes = null;

            // OpenDialog
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // If the dialog is cancelled, the editor text stays as it was.
            openFileDialog.Filter = "Python Files (*.py;*.mpy)|*.py;*.mpy";
            if (openFileDialog.ShowDialog() == true)
            {
                pythonBytes = File.ReadAllBytes((string)openFileDialog.FileName);
                // The file is decoded with Encoding.Default, the system's default code page, and
                // only shown in the editor; it is stored when confirm or update encodes the editor
                // text as UTF-8.
                textbox_python.Text = Encoding.Default.GetString(pythonBytes);
            }
        }

        private void button_updateMsrProps_Clicked(object sender, RoutedEventArgs e)
        {
            // Daten im Objekt übernehmen
            Page.VirtualMeasurements[ValueIndex].Name = textbox_virtualMsrName.Text;
            Page.VirtualMeasurements[ValueIndex].Unit = textbox_virtualMsrUnit.Text;
            byte[] pythonBytes = Encoding.UTF8.GetBytes(textbox_python.Text);
            Page.VirtualMeasurements[ValueIndex].Python = Convert.ToBase64String(pythonBytes);

            // Textänderung im UI über das UI-Element
            int uiIndex = ValueIndex + 1;
            // Measurement i sits at child i + 1 of stackpanel_virtualMsrs, because child 0 holds
            // something else; for example, ValueIndex 0 reads child 1. The first child of each
            // entry panel is taken to be its button.
            StackPanel panelDevice = (StackPanel)Page.stackpanel_virtualMsrs.Children[uiIndex];
            Button buttonDevice = (Button)panelDevice.Children[0];
            // For name "Temp" and unit "°C" the label becomes " ⮜  Temp[°C]".
            buttonDevice.Content = " ⮜  " + textbox_virtualMsrName.Text + "[" + textbox_virtualMsrUnit.Text + "]";

            Close();
            mw.Effect = null;
            mw.Activate();
        }

        private void button_closeMsrProps_Clicked(object sender, RoutedEventArgs e)
        {
            // A visible update button means the fields were edited in View mode, so the user is
            // asked before closing; answering No removes the blur and keeps the window open.
            if (button_updateMsrProps.Visibility == Visibility.Visible)
            {
                Effect = new BlurEffect();
                if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_close_window_without_saving"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
                {
                    Close();
                    mw.Effect = null;
                    mw.Activate();
                }
                else
                    Effect = null;
            }
            else
            {
                Close();
                mw.Effect = null;
                mw.Activate();
            }
        }

        // **********************************************************************
        //  Help
        // **********************************************************************
        private void previewMouseDown(object sender, MouseEventArgs e)
        {
            // sender must be a FrameworkElement, or the cast throws.
            FrameworkElement element = (FrameworkElement)sender;

            ShowHelp(element);
        }

        private void ShowHelp(FrameworkElement element)
        {
            // TextBox✨
            if (element.GetType() == typeof(TextBox))
            {
                StackPanel textStackPanel = new StackPanel();
                textStackPanel = (StackPanel)element.Parent;
                // The title panel is taken to be the first child of the text box's grandparent
                // StackPanel, with labels in the same order as the inputs.
                StackPanel titleStackPanel = (StackPanel)((StackPanel)textStackPanel.Parent).Children[0];

                // Finds the text box's position among its siblings and then shows help for the
                // label at that same position; for example, the box at child 1 maps to the
                // TextBlock at child 1. If no sibling matches, index stays -1 and no help changes.
                int index = -1;
                for (int i = 0; i < textStackPanel.Children.Count; i++)
                {
                    if (textStackPanel.Children[i] == element)
                    {
                        index = i;
                    }
                }
                for (int i = 0; i < titleStackPanel.Children.Count; i++)
                {
                    if (i == index)
                    {
                        TextBlock textblock = (TextBlock)titleStackPanel.Children[i];
                        ShowHelpText(textblock);
                    }
                }
            }
            else
                ShowHelpText(element);
        }

        private void ShowHelpText(FrameworkElement element)
        {
            // Help is chosen by the label's or editor's Name; an unknown name clears both help
            // fields.
            switch (element.Name)
            {
                case "textblock_virtualMsrName":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_name");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_virtual_msr_name_help");
                    break;

                case "textblock_virtualMsrUnit":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_measurement_unit");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_virtual_msr_unit_help");
                    break;

                case "textbox_python":
                    App_LocalizationProvider.SetContentID(textblock_helpTitle, "t_python_script");
                    App_LocalizationProvider.SetContentID(textblock_helpText, "t_python_script_help");
                    break;

                default:
                    textblock_helpTitle.Text = "";
                    textblock_helpText.Text = "";
                    break;
            }
        }
    }
}
