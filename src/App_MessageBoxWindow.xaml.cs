/*
 * Shows a custom modal message box over the main window. Each Show call funnels into the
 * four-argument overload, which builds a new window, fills the title and text, collapses the
 * buttons and image that don't apply, blurs the main window and calls ShowDialog. The button click
 * handler writes the choice into the static _result and closes the window. ShowDialog then returns
 * and Show hands that value back. The open box, the main window reference and the result are held
 * in static fields shared by Show and the click handler, so only one box is handled at a time.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace TalveVio
{
    public partial class App_MessageBoxWindow : Window
    {

        #region Private variables

        /// <summary>
        /// Each Show call replaces this with a new window, and Button_Click sets it back to null
        /// after closing, so only the latest box is tracked.
        /// </summary>
        private static App_MessageBoxWindow _messageBox;
        /// <summary>
        /// Captured when the class is first used and refreshed by every constructor call, so the
        /// blur and reactivation act on whatever window is the main window when the latest box was
        /// built.
        /// </summary>
        private static App_MainWindow mw = (App_MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// The static Show reads this after ShowDialog returns, and the instance click handler
        /// writes it; its start value No is overwritten with None before each box opens.
        /// </summary>
        private static MessageBoxResult _result = MessageBoxResult.No;
        private static int _selectedIndex = 0;

        #endregion

        #region Constructors and methods

        public App_MessageBoxWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            mw = (App_MainWindow)Application.Current.MainWindow;
        }

        /// <summary>
        /// Maps a preset type to a button set and an icon, then delegates to the four-argument
        /// overload; for example, Warning gives a single OK button with Warning.png. A type outside
        /// the five listed values returns No without opening a box.
        /// </summary>
        public static MessageBoxResult Show(string caption, string msg, MessageBoxType type, MessageBoxImage image)
        {
            mw.Effect = new BlurEffect();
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
                    return MessageBoxResult.No;
            }
        }
        /// <summary>
        /// Shows only a message with an OK button; the empty caption makes the four-argument
        /// overload collapse the title line.
        /// </summary>
        public static MessageBoxResult Show(string msg)
        {
            return Show(string.Empty, msg, MessageBoxButton.OK, MessageBoxImage.None);
        }
        public static MessageBoxResult Show(string caption, string text)
        {
            return Show(caption, text, MessageBoxButton.OK, MessageBoxImage.None);
        }

        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button)
        {
            return Show(caption, text, button, MessageBoxImage.None);
        }

        /// <summary>
        /// Builds a fresh window on every call, so no layout from an earlier box carries over. All
        /// setup must happen before ShowDialog, because ShowDialog blocks until the box closes and
        /// only then is _result read.
        /// </summary>
        public static MessageBoxResult Show(string caption, string text, MessageBoxButton button,
                                            MessageBoxImage image)
        {
            // The instance must exist first, since SetVisibilityOfButtons and SetImageOfMessageBox
            // work on the static _messageBox rather than on a parameter.
            _messageBox = new App_MessageBoxWindow();

            //Title and Text
            if (caption == "")
                _messageBox.MessageTitle.Visibility = Visibility.Collapsed;
            else
                _messageBox.MessageTitle.Text = caption;

            _messageBox.txtMsg.Text = text;

            //Button
            SetVisibilityOfButtons(button);
            //Images
            SetImageOfMessageBox(image);
            // The blur is removed again once the box closes.
            mw.Effect = new BlurEffect();
            _result = MessageBoxResult.None;
            // Modal, and owned by the main window through the constructor; this returns only after
            // Button_Click, or any other close, has closed the window.
            _messageBox.ShowDialog();
            mw.Effect = null;
            // _result keeps the value set by the button click. It is reset to None before the box
            // opens, so if the box closes without a button click, None is returned.
            return _result;
        }

        /// <summary>
        /// Every button is visible by default; each case collapses the buttons that don't belong to
        /// it and focuses a default button, so Enter picks that one. YesNoCancel collapses OK and
        /// the extra buttons.
        /// </summary>
        private static void SetVisibilityOfButtons(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                    _messageBox.btnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.btnNo.Visibility = Visibility.Collapsed;
                    _messageBox.btnYes.Visibility = Visibility.Collapsed;
                    _messageBox.btnDiscard.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Collapsed;
                    _messageBox.btnContinue.Visibility = Visibility.Collapsed;
                    _messageBox.btnOk.Focus();
                    break;
                // OKCancel and YesNoCancel give focus to Cancel, and YesNo to No, so pressing
                // Enter picks the choice that does not go ahead.
                case MessageBoxButton.OKCancel:
                    _messageBox.btnNo.Visibility = Visibility.Collapsed;
                    _messageBox.btnYes.Visibility = Visibility.Collapsed;
                    _messageBox.btnDiscard.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Collapsed;
                    _messageBox.btnContinue.Visibility = Visibility.Collapsed;
                    _messageBox.btnCancel.Focus();
                    break;
                case MessageBoxButton.YesNo:
                    _messageBox.btnOk.Visibility = Visibility.Collapsed;
                    _messageBox.btnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.btnDiscard.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Collapsed;
                    _messageBox.btnContinue.Visibility = Visibility.Collapsed;
                    _messageBox.btnNo.Focus();
                    break;
                case MessageBoxButton.YesNoCancel:
                    _messageBox.btnOk.Visibility = Visibility.Collapsed;
                    _messageBox.btnDiscard.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Collapsed;
                    _messageBox.btnContinue.Visibility = Visibility.Collapsed;
                    _messageBox.btnCancel.Focus();
                    break;
                // The two custom sets also set their own buttons to Visible explicitly, as well as
                // collapsing the standard ones.
                case MessageBoxButton.DiscardKeep:
                    _messageBox.btnDiscard.Visibility = Visibility.Visible;
                    _messageBox.btnKeep.Visibility = Visibility.Visible;
                    _messageBox.btnOk.Visibility = Visibility.Collapsed;
                    _messageBox.btnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.btnNo.Visibility = Visibility.Collapsed;
                    _messageBox.btnYes.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Collapsed;
                    _messageBox.btnContinue.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Focus();
                    break;
                case MessageBoxButton.ContactRalsatraContinue:
                    _messageBox.btnDiscard.Visibility = Visibility.Collapsed;
                    _messageBox.btnKeep.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Visibility = Visibility.Visible;
                    _messageBox.btnContinue.Visibility = Visibility.Visible;
                    _messageBox.btnOk.Visibility = Visibility.Collapsed;
                    _messageBox.btnCancel.Visibility = Visibility.Collapsed;
                    _messageBox.btnNo.Visibility = Visibility.Collapsed;
                    _messageBox.btnYes.Visibility = Visibility.Collapsed;
                    _messageBox.btnContactRalsatra.Focus();
                    break;
            }
        }

        #endregion

        #region Image

        /// <summary>
        /// Only the four icon values load a picture; None, or any other value, collapses the image
        /// element so no empty space is left for it.
        /// </summary>
        private static void SetImageOfMessageBox(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Warning:
                    _messageBox.SetImage("Warning.png");
                    break;
                case MessageBoxImage.Question:
                    _messageBox.SetImage("Question.png");
                    break;
                case MessageBoxImage.Information:
                    _messageBox.SetImage("Information.png");
                    break;
                case MessageBoxImage.Error:
                    _messageBox.SetImage("Error.png");
                    break;
                default:
                    _messageBox.img.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Shared by every button: the sender is compared with each named button to choose the
        /// result, and any other sender yields None.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == btnOk)
                _result = MessageBoxResult.OK;
            else if (sender == btnYes)
                _result = MessageBoxResult.Yes;
            else if (sender == btnNo)
                _result = MessageBoxResult.No;
            else if (sender == btnCancel)
                _result = MessageBoxResult.Cancel;
            else if (sender == btnDiscard)
                _result = MessageBoxResult.Discard;
            else if (sender == btnKeep)
                _result = MessageBoxResult.Keep;
            else if (sender == btnContactRalsatra)
                _result = MessageBoxResult.ContactRalsatra;
            else if (sender == btnContinue)
                _result = MessageBoxResult.Continue;
            else
                _result = MessageBoxResult.None;

            // Blocks the UI thread for 100 ms before the window closes.
            Task.Delay(100).Wait();
            // Closing makes ShowDialog in Show return, and Show then reads _result; the blur is
            // cleared here and again in Show.
            this.Close();
            mw.Effect = null;
            mw.Activate();
            // Dropping the reference means the next Show starts from a new window.
            _messageBox = null;
        }

        #endregion

        #region Enumerations

        /// <summary>
        /// Nested in the class, so inside it these names hide the System.Windows enums of the same
        /// name. The values are OK 0, OKCancel 1, YesNoCancel 3, YesNo 4, DiscardKeep 5 and
        /// ContactRalsatraContinue 6; the first four match WPF's MessageBoxButton numbers.
        /// </summary>
        public enum MessageBoxButton
        {
            OK,
            OKCancel,
            YesNoCancel = 3,
            YesNo,
            DiscardKeep,
            ContactRalsatraContinue
        };

        public enum MessageBoxImage
        {
            Warning,
            Question,
            Information,
            Error,
            None
        };

        /// <summary>
        /// Yes = 6 restarts the count: Yes 6, No 7, Discard 8, Keep 9, ContactRalsatra 10, Continue
        /// 11. None through No match WPF's MessageBoxResult values.
        /// </summary>
        public enum MessageBoxResult
        {
            None,
            OK,
            Cancel,
            Yes = 6,
            No,
            Discard,
            Keep,
            ContactRalsatra,
            Continue
        };

        /// <summary>
        /// Used only by the first Show overload to pick a preset of buttons and icon.
        /// </summary>
        public enum MessageBoxType
        {
            ConfirmationWithYesNo,
            ConfirmationWithYesNoCancel,
            Information,
            Error,
            Warning
        }; 

        #endregion

        private void SetImage(string imageName)
        {
            // The path points into the application's Resources/images folder;
            // UriKind.RelativeOrAbsolute accepts it as a relative Uri.
            var uri = new Uri($"/Resources/images/{imageName}", UriKind.RelativeOrAbsolute);
            img.Source = new BitmapImage(uri);
        }

        private void MessageBoxWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left press starts DragMove, which lets the user move the box by dragging it
            // and needs the left button held down.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }

        }
    }
}
