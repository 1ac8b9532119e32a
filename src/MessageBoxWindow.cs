using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        /// <summary>
        /// Each type picks a fixed button set and image in the Show overload below.
        /// </summary>
        public enum MessageBoxType

        {
            ConfirmationWithYesNo = 0,
            ConfirmationWithYesNoCancel = 1,
            Information = 2,
            Error = 3,
            Warning = 4
        }
        public enum MessageBoxButton
        {
            OK = 0,
            OKCancel = 1,
            YesNoCancel = 3,
            YesNo = 4,
            DiscardKeep = 5

        }
        public enum MessageBoxImage
        {
            Warning,
            Question,
            Information,
            Error,
            None

        }
        /// <summary>
        /// OK, Cancel, Yes and No use the same numbers as WPF's own
        /// System.Windows.MessageBoxResult.
        /// </summary>
        public enum MessageBoxResult
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Yes = 6,
            No = 7,
            Discard = 8,
            Keep = 9
        }
        /// <summary>
        /// This is shared by every box. Show sets it to No before opening a box and Button_Click
        /// writes the clicked button. If the window closes another way, Show returns No.
        /// </summary>
        static MessageBoxResult _result = MessageBoxResult.No;
        static int _selectedIndex = 0;
        private static MainWindow mw;

        /// <summary>
        /// Only one box is tracked at a time. The static helpers below act on this instance.
        /// </summary>
        private static MessageBoxWindow _messageBox;
        public MessageBoxWindow()
        {
            InitializeComponent();
            // Setting the owner lets WindowStartupLocation="CenterOwner" center the box over the
            // main window.
            this.Owner = Application.Current.MainWindow;
            mw = (MainWindow)Application.Current.MainWindow;
        }
        public static MessageBoxResult Show(string caption, string msg, MessageBoxType type, MessageBoxImage image)
        {
            // The blur set here is removed in Button_Click. An unlisted type returns No without
            // showing anything.
            mw = (MainWindow)Application.Current.MainWindow;
            mw.Effect = new System.Windows.Media.Effects.BlurEffect();
            switch (type)
            {
                case MessageBoxType.ConfirmationWithYesNo:
                    return Show(caption, msg, MessageBoxButton.YesNo, MessageBoxImage.Question);
                case MessageBoxType.ConfirmationWithYesNoCancel:
                    return Show(caption, msg, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                case MessageBoxType.Information:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Information);
                case MessageBoxType.Error:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Error);
                case MessageBoxType.Warning:
                    return Show(caption, msg, MessageBoxButton.OK, MessageBoxImage.Warning);
                default:
                    return MessageBoxResult.No; // default
            }
        }
        /// <summary>
        /// Show message box with default caption, OK button, and no message image.
        /// </summary>
        /// <param name="msg">Message to be shown.</param>
        /// <returns>Button pressed</returns>
        public static MessageBoxResult Show(string msg)
        {
            return Show(String.Empty, msg, MessageBoxButton.OK, MessageBoxImage.None);
        }
        /// <summary>
        /// Show message box with OK button and no message image.
        /// </summary>
        /// <param name="caption">Message box title.</param>
        /// <param name="text">Message box message.</param>
        /// <returns>Button pressed</returns>
        public static MessageBoxResult Show(string caption, string text)
        {
            return Show(caption, text, MessageBoxButton.OK, MessageBoxImage.None);
        }
        /// <summary>
        /// Show message box with no message image.
        /// </summary>
        /// <param name="caption">Message box title.</param>
        /// <param name="text">Message box message.</param>
        /// <param name="button">Button to display on message box.</param>
        /// <returns>Button pressed</returns>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button)
        {
            return Show(caption, text, button, MessageBoxImage.None);
        }
        /// <summary>
        /// Show message box. 
        /// </summary>
        /// <param name="caption">Message box title.</param>
        /// <param name="text">Message box message.</param>
        /// <param name="button">Button to display on message box.</param>
        /// <param name="image">Image to display on message box.</param>
        /// <returns>Button pressed</returns>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button, MessageBoxImage image)
        {
            // The named children already exist after InitializeComponent, so the initializer can
            // set their text.
            _messageBox = new MessageBoxWindow
            {
                txtMsg = { Text = text },
                MessageTitle = { Text = caption }
            };
            // These must run after _messageBox is assigned, because both helpers read the static
            // field.
            SetVisibilityOfButtons(button);
            SetImageOfMessageBox(image);
            // ShowDialog blocks until the window closes, so _result is read only after a button
            // has set it, or it stays No if the window closed without a click.
            _result = MessageBoxResult.No;
            _messageBox.ShowDialog();
            return _result;
        }
        /// <summary>
        /// Each case hides the buttons that are not in its set. Discard and Keep start Collapsed in
        /// XAML, so only DiscardKeep shows them. Hidden keeps a button's space in the row, unlike
        /// Collapsed. The focused button is the one Enter activates.
        /// </summary>
        private static void SetVisibilityOfButtons(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK: // show only OK button
                    _messageBox.btnCancel.Visibility = Visibility.Hidden;
                    _messageBox.btnNo.Visibility = Visibility.Hidden;
                    _messageBox.btnYes.Visibility = Visibility.Hidden;
                    _messageBox.btnDiscard.Visibility = Visibility.Hidden;
                    _messageBox.btnKeep.Visibility = Visibility.Hidden;
                    _messageBox.btnOk.Focus();
                    break;
                case MessageBoxButton.OKCancel: // show OK and Cancel buttons
                    _messageBox.btnNo.Visibility = Visibility.Hidden;
                    _messageBox.btnYes.Visibility = Visibility.Hidden;
                    _messageBox.btnDiscard.Visibility = Visibility.Hidden;
                    _messageBox.btnKeep.Visibility = Visibility.Hidden;
                    _messageBox.btnCancel.Focus();
                    break;
                case MessageBoxButton.YesNo: // show Yes and No buttons
                    _messageBox.btnOk.Visibility = Visibility.Hidden;
                    _messageBox.btnCancel.Visibility = Visibility.Hidden;
                    _messageBox.btnDiscard.Visibility = Visibility.Hidden;
                    _messageBox.btnKeep.Visibility = Visibility.Hidden;
                    _messageBox.btnNo.Focus();
                    break;
                case MessageBoxButton.YesNoCancel: // show Yes, No, and Cancel buttons
                    _messageBox.btnDiscard.Visibility = Visibility.Hidden;
                    _messageBox.btnKeep.Visibility = Visibility.Hidden;
                    _messageBox.btnOk.Visibility = Visibility.Hidden;
                    _messageBox.btnCancel.Focus();
                    break;
                case MessageBoxButton.DiscardKeep: // show Discard and Keep buttons
                    _messageBox.btnDiscard.Visibility = Visibility.Visible;
                    _messageBox.btnKeep.Visibility = Visibility.Visible;
                    _messageBox.btnOk.Visibility = Visibility.Hidden;
                    _messageBox.btnCancel.Visibility = Visibility.Hidden;
                    _messageBox.btnNo.Visibility = Visibility.Hidden;
                    _messageBox.btnYes.Visibility = Visibility.Hidden;
                    _messageBox.btnKeep.Focus();
                    break;
            }
        }
        /// <summary>
        /// With None or any unlisted value, the image is hidden but keeps its 40-pixel slot.
        /// </summary>
        private static void SetImageOfMessageBox(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Warning:
                    _messageBox.SetImage("Warning.png"); // load warning image
                    break;
                case MessageBoxImage.Question:
                    _messageBox.SetImage("Question.png"); // load question image
                    break;
                case MessageBoxImage.Information:
                    _messageBox.SetImage("Information.png"); // load information image
                    break;
                case MessageBoxImage.Error:
                    _messageBox.SetImage("Error.png"); // load error image
                    break;
                default:
                    _messageBox.img.Visibility = Visibility.Hidden;
                    break;
            }
        }
        /// <summary>
        /// One handler serves every button and tells them apart by sender.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btnOk)
            {
                _result = MessageBoxResult.OK;
            }
            else if (sender == btnYes)
            {
                _result = MessageBoxResult.Yes;
            }
            else if (sender == btnNo)
            {
                _result = MessageBoxResult.No;
            }
            else if (sender == btnCancel)
            {
                _result = MessageBoxResult.Cancel;
            }
            else if (sender == btnDiscard)
            {
                _result = MessageBoxResult.Discard;
            }
            else if (sender == btnKeep)
            {
                _result = MessageBoxResult.Keep;
            }
            else  // default - None
            {
                _result = MessageBoxResult.None;
            }
            // This blocks the UI thread for 100 ms before the window closes.
            Task.Delay(100).Wait();
            this.Close();

            // Clearing the field means the next Show builds a new window.
            _messageBox = null;

            // This undoes the blur applied by Show or by callers before they opened the box.
            mw.Effect = null;
            mw.Activate();
        }
        private void SetImage(string imageName)
        {
            // A relative URI like "/Resources/images/Error.png" is resolved against the
            // application's resources.
            var uri = new Uri(string.Format("/Resources/images/{0}", imageName), UriKind.RelativeOrAbsolute);
            img.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
        }
        private void MessageBoxWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // With WindowStyle None there is no title bar. A left-button drag anywhere moves the
            // window.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }
    }
}
