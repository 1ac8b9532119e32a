/*
 * Holds the values a data icon's view binds to: identifier, name, value, background, icon,
 * tooltip, name and description keys, and visibility. Each property writes its field and then
 * reports the change through PropertyChanged so bound views refresh. The shown subclasses add no
 * members, so every field and notification lives here.
 */
using System.ComponentModel;
using System.Windows;
namespace TalveVio
{
    /// <summary>
    /// Members shared by the data icons (App_DataIconValueAndUnit_ViewModel,
    /// App_DataIconValueOnly_ViewModel, App_DataIconIndicator_ViewModel); the data templates and
    /// the data pages tell them apart by their type. Every setter stores the field first and then
    /// raises PropertyChanged, so handlers read the new value; the event fires on every
    /// assignment, even when the value is unchanged.
    /// </summary>
    public abstract class App_DataIcon_ViewModel: INotifyPropertyChanged
    {
        string _identifier;
        private string _propname;
        private string _propvalue;
        private object _background;
        private string _tooltip;
        private string _namekey;
        private string _desckey;
        private object _icon;
        private Visibility _visibility;

        public string Identifier
        {
            get => _identifier;
            set
            {
                _identifier = value;
                OnPropertyChanged(nameof(Identifier));
            }
        }

        public string PropName
        {
            get => _propname;
            set
            {
                _propname = value;
                OnPropertyChanged(nameof(PropName));
            }
        }

        public string PropValue
        {
            get => _propvalue;
            set
            {
                _propvalue = value;
                OnPropertyChanged(nameof(PropValue));
            }
        }

        /// <summary>
        /// Typed as object so it can hold any content a template can show, not only a string;
        /// nothing checks the type on assignment.
        /// </summary>
        public object BackgroundContent
        {
            get => _background;
            set
            {
                _background = value;
                OnPropertyChanged(nameof(BackgroundContent));
            }
        }

        public object IconContent
        {
            get => _icon;
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(IconContent));
            }
        }

        public string TooltipContent
        {
            get => _tooltip;
            set
            {
                _tooltip = value;
                OnPropertyChanged(nameof(TooltipContent));
            }
        }

        public string NameKey
        {
            get => _namekey;
            set
            {
                _namekey = value;
                OnPropertyChanged(nameof(NameKey));
            }
        }

        public string DescKey
        {
            get => _desckey;
            set
            {
                _desckey = value;
                OnPropertyChanged(nameof(DescKey));
            }
        }

        /// <summary>
        /// Until it is set, the field holds default(Visibility), which is Visible, so a new icon
        /// shows.
        /// </summary>
        public Visibility IconVisibility
        {
            get => _visibility;
            set
            {
                _visibility = value;
                OnPropertyChanged(nameof(IconVisibility));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter passes nameof explicitly. A caller that omits the argument gets its own
        /// member name from CallerMemberName, which inside a property setter is the property's
        /// name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            // The null-conditional call skips raising when no handler is subscribed, so values set
            // before binding are only stored.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
