/*
 * Four variants of a shared setting view model, each holding one kind of value: a choice from a
 * list, a numeric slider value, free text, or a system-time string. Each setter raises a
 * property-change notification. The editable kinds also set the inherited ButtonVisibility to
 * Visible. The slider variant builds its display text from the setting Id, often converting counts
 * to seconds. The textbox variant dims its foreground while read-only.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;


namespace TalveVio
{
    public class App_SettingWithCombobox_ViewModel : App_Setting_ViewModel
    {
        private string _selectedOption;

        public ObservableCollection<string> Options { get; set; }

        public string SelectedOption
        {
            get => _selectedOption;
            set
            {
                _selectedOption = value;
                OnPropertyChanged(nameof(SelectedOption));
                // Every assignment shows the button, even if the same option is assigned again.
                ButtonVisibility = Visibility.Visible;
            }
        }
    }

    public class App_SettingWithScollbar_ViewModel : App_Setting_ViewModel
    {
        private double _value;
        
        public bool IsSnow { get; set; }
        public bool Hz10 { get; set; }

        public double Min { get; set; }
        public double Max { get; set; }

        public string MinText { get; set; }
        public string MaxText { get; set; }

        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
                // ValueText is computed from Value, so its binding has to be refreshed here as
                // well.
                OnPropertyChanged(nameof(ValueText));
                ButtonVisibility = Visibility.Visible;
            }
        }

        private string _valueText;

        public string ValueText
        {
            get
            {
                // The display format is picked by Id, and Value itself is never changed. Ids not
                // matched below are shown as Value converted to an integer with Convert.ToInt32.
                if(Id == "# thld_snr")
                    return Value.ToString("0.##");
                else if(Id == "# filter_len" || Id == "# lvl_filter_len")
                {
                    // Dividing by 10 gives seconds, so a Value of 25 shows as "25 (2.5 s)".
                    double temp_sec = Value / 10;
                    return Value.ToString() + " (" + temp_sec.ToString("0.0") + " s)";
                }
                    
                else if(Id == "# averaging_frame_number")
                {
                    // Here seconds are Value/10 when IsSnow or Hz10 is true. Otherwise Value is
                    // shown as seconds unchanged, so 30 gives "30 (30 s)".
                    if(IsSnow == false)
                    {
                        if(Hz10 == true)
                        {
                            double temp_sec = Value / 10;
                            return Value.ToString() + " (" + temp_sec.ToString("0.0") + " s)";
                        }
                        else
                            return Value.ToString() + " (" + Value.ToString() + " s)";
                    }
                    else
                    {
                        double temp_sec = Value / 10;
                        return Value.ToString() + " (" + temp_sec.ToString("0.0") + " s)";
                    }
                }
                else if(Id == "# sdi12_id")
                {
                    // Value is cast to a character code and mapped through
                    // App_SettingsPage.sdi12_charAddress. The result is shown as a single
                    // character.
                    char temp = (char)(ushort)Value;
                    temp = App_SettingsPage.sdi12_charAddress(temp);
                    return temp.ToString();
                }
                else
                    return Convert.ToInt32(Value).ToString();
            }
            set
            {
                _valueText = value;
                OnPropertyChanged(nameof(ValueText));
            }
        }
    }

    public class App_SettingWithTextbox_ViewModel : App_Setting_ViewModel
    {
        private string _text;

        /// <summary>
        /// A private auto-property that serves as the backing store for IsReadOnly.
        /// </summary>
        private bool _isReadOnly { get; set; }
        
        private SolidColorBrush _foreground { get; set; }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
                // A Text assignment while read-only leaves the button and FontWeight untouched.
                if (!_isReadOnly) {
                    ButtonVisibility = Visibility.Visible;
                    FontWeight = FontWeights.Normal;
                }
            }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
                // Change appearance based on IsReadOnly
                OnPropertyChanged(nameof(IsReadOnly));
                // Invoke runs synchronously on the application dispatcher, so the brush is created
                // and assigned on the UI thread even when IsReadOnly is set from another thread.
                // Read-only uses white at alpha 128, which is about half opacity.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (_isReadOnly)
                    {
                        // Set text to a more faded look
                        Foreground = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255));
                    }
                    else
                    {
                        // Revert to original text styling
                        Foreground = Brushes.White;
                    }
                });
            }
        }
        
        public SolidColorBrush Foreground
        {
            get { return _foreground; }
            set { _foreground = value; OnPropertyChanged(nameof(Foreground)); }
        }
    }

    public class App_SettingWithSystemTime_ViewModel : App_Setting_ViewModel
    {
        private string _text;

        /// <summary>
        /// Unlike the other variants, setting this Text never changes ButtonVisibility.
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }
    }
}
