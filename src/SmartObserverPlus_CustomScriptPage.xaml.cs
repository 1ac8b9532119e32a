/*
 * Lets the user view, import, edit, upload, clear and reload the Python script held on the device,
 * in an AvalonEdit editor with dark-mode highlighting. The first Loaded event downloads the script
 * through SmartObserverPlus_CustomPythonScript, and the reload button does the same on demand.
 * Upload and clear blur the main window and ask for confirmation; on No this page removes the
 * blur, and on Yes it leaves the blur in place and passes the bytes to UploadScript.
 * ScriptOnDevice holds the text compared in CheckIfSaved to spot edits that have not been
 * uploaded.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using Microsoft.Win32;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System.Xml;

namespace TalveVio
{
    public partial class SmartObserverPlus_CustomScriptPage : Page
    {
        private App_MainWindow mw = (App_MainWindow)App.Current.MainWindow;

        private App_SerialInterface SerialInterface;

        /// <summary>
        /// Set back to true when the user discards unsaved edits in CheckIfSaved, so the next
        /// Loaded event downloads the script again.
        /// </summary>
        private bool FirstLoad = true;


        /// <summary>
        /// Leaves SerialInterface null; download and upload use whatever this page holds.
        /// </summary>
        public SmartObserverPlus_CustomScriptPage()
        {
            InitializeComponent();
            SetPythonDarkMode();
        }

        public SmartObserverPlus_CustomScriptPage(App_SerialInterface serialInterface)
        {
            InitializeComponent();
            SerialInterface = serialInterface;

            SetPythonDarkMode();
        }

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            if (FirstLoad)
            {
                SmartObserverPlus_CustomPythonScript CustomPythonScript = new SmartObserverPlus_CustomPythonScript();
                CustomPythonScript.DownloadScript(SerialInterface, this);
                FirstLoad = false;
            }
        }


        private void SetPythonDarkMode()
        {
            // The highlighting definition is read as XML from the Python_Dark_Mode resource bytes;
            // the using block disposes the reader once the definition is loaded.
            using (XmlTextReader reader = new XmlTextReader(new StreamReader(new MemoryStream(Properties.Resources.Python_Dark_Mode))))
            {
                textbox_python.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
            }
        }


        public string ScriptOnDevice = "";
        /// <summary>
        /// Returns true when the editor text equals ScriptOnDevice. Otherwise it returns false,
        /// unless the call is not from a disconnect and the user answers Yes; then the editor and
        /// ScriptOnDevice are emptied and FirstLoad is reset, and it returns true. With
        /// disconnectDeviceClicked true, no dialog appears and any difference returns false.
        /// </summary>
        public bool CheckIfSaved(bool disconnectDeviceClicked)
        {
            bool loadCorrect = true;

            if (ScriptOnDevice != textbox_python.Text)
            {
                loadCorrect = false;

                if (disconnectDeviceClicked == false)
                {
                    mw.Effect = new BlurEffect();
                    App_MessageBoxWindow.MessageBoxResult MessageBoxResult1 = App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_script_not_uploaded") + "\n\n" + App_LocalizationProvider.GetLocalizedString("t_leave_without_uploading"), App_MessageBoxWindow.MessageBoxButton.YesNo);
                    mw.Effect = null;
                    mw.Activate();

                    if (MessageBoxResult1 == App_MessageBoxWindow.MessageBoxResult.Yes)
                    {
                        loadCorrect = true;
                        ScriptOnDevice = "";
                        textbox_python.Text = "";
                        FirstLoad = true;
                    }
                }
            }

            return loadCorrect;
        }


        /// <summary>
        /// Set by the last import and passed to every later upload, even after the text has been
        /// edited by hand.
        /// </summary>
        private bool isMPY = false;
        private void button_importScript_Clicked(object sender, RoutedEventArgs e)
        {
            byte[] bytes = null;

            OpenFileDialog OpenFileDialog = new OpenFileDialog();
            OpenFileDialog.Filter = "Python Files (*.py;*.mpy)|*.py;*.mpy";
            if (OpenFileDialog.ShowDialog() == true)
            {
                bytes = File.ReadAllBytes(OpenFileDialog.FileName);
                // Ordinal, case-sensitive test, so "script.MPY" is treated as plain Python.
                if (OpenFileDialog.FileName.Contains(".mpy"))
                {
                    isMPY = true;
                }
                else
                {
                    isMPY = false;
                }
                // Bytes become text through Encoding.Default, and upload turns the text back into
                // bytes with the same encoding.
                textbox_python.Text = Encoding.Default.GetString(bytes);
            }
        }

        private void button_uploadScript_Clicked(object sender, RoutedEventArgs e)
        {
            byte[] bytes = null;

            mw.Effect = new BlurEffect();
            if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_python_script_upload_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                bytes = Encoding.Default.GetBytes(textbox_python.Text);
                SmartObserverPlus_CustomPythonScript CustomPythonScript = new SmartObserverPlus_CustomPythonScript();
                CustomPythonScript.UploadScript(SerialInterface, this, bytes, isMPY, false);
            }
            else
            {
                mw.Effect = null;
                mw.Activate();
            }
        }

        private void button_clearScript_Clicked(object sender, RoutedEventArgs e)
        {
            string script = "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_1") + "\n" +
                                   "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_2") + "\n" +
                                   "# " + App_LocalizationProvider.GetLocalizedString("t_no_script_comment_3");

            // ASCII turns any non-ASCII character in the localized comments into '?'.
            byte[] bytes = Encoding.ASCII.GetBytes(script);
            // This local hides the field, so clearing always uploads the placeholder as plain
            // Python, whatever was imported last.
            bool isMPY = false;

            mw.Effect = new BlurEffect();
            if (App_MessageBoxWindow.Show("", App_LocalizationProvider.GetLocalizedString("t_python_script_clear_confirm"), App_MessageBoxWindow.MessageBoxButton.YesNo) == App_MessageBoxWindow.MessageBoxResult.Yes)
            {
                SmartObserverPlus_CustomPythonScript CustomPythonScript = new SmartObserverPlus_CustomPythonScript();
                CustomPythonScript.UploadScript(SerialInterface, this, bytes, isMPY, true);
            }
            else
            {
                mw.Effect = null;
                mw.Activate();
            }
        }

        /// <summary>
        /// Downloads at once, with no confirmation and no check for unsaved edits.
        /// </summary>
        private void button_reloadScript_Clicked(object sender, RoutedEventArgs e)
        {
            SmartObserverPlus_CustomPythonScript CustomPythonScript = new SmartObserverPlus_CustomPythonScript();
            CustomPythonScript.DownloadScript(SerialInterface, this);
        }
    }
}
