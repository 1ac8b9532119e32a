/*
 * Abstract base for the view models behind the settings rows, holding each row's text, unit,
 * visibility, font weight, background and commands. Name, Unit, ButtonVisibility,
 * ControlVisibility, FontWeight and Background raise PropertyChanged from their setters so bound
 * views refresh. The commands are assigned from outside, and the row user controls run
 * MouseDownCommand on a preview mouse press.
 */
using TalveVio.Constant;
using TalveVio.Core.Function;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TalveVio
{
    public abstract class App_Setting_ViewModel : INotifyPropertyChanged
    {
        private string _name { get; set; }
        public string Id { get; set; }
        public string Description { get; set; }
        public string NameKey { get; set; }
        public string DescKey { get; set; }
        private string _unit { get; set; }
        /// <summary>
        /// UnitVisibility, Width, Id, Description and the key properties raise no change
        /// notification, so only their values at binding time reach the view.
        /// </summary>
        public Visibility UnitVisibility { get; set; }
        public double Width { get; set; }
        private Visibility _buttonVisibility { get; set; }
        private Visibility _controlVisibility { get; set; }
        private SolidColorBrush _background { get; set; }
        private FontWeight _fontWeight { get; set; }
        

        public string Name { get { return _name; } set { _name = value; OnPropertyChanged("Name"); } }
        public string Unit { get { return _unit; } set { _unit = value; OnPropertyChanged("Unit"); } }
        public Visibility ButtonVisibility
        {
            get { return _buttonVisibility; }
            set
            {
                _buttonVisibility = value;
                OnPropertyChanged("ButtonVisibility");

                // Visible gives Normal weight, while Hidden or Collapsed gives Bold; assigning
                // FontWeight here raises its own notification too.
                if (ButtonVisibility == Visibility.Visible)
                    FontWeight = FontWeights.Normal;
                else
                    FontWeight = FontWeights.Bold;
            }
        }
        public Visibility ControlVisibility { get { return _controlVisibility; } set { _controlVisibility = value; OnPropertyChanged("ControlVisibility"); } }
        public FontWeight FontWeight { get { return _fontWeight; } set { _fontWeight = value; OnPropertyChanged("FontWeight"); } }
        public SolidColorBrush Background { get { return _background; } set { _background = value; OnPropertyChanged("Background"); } }

        public ICommand SetValueCommand { get; set; }
        public ICommand MouseDownCommand { get; set; }
        public ICommand SetTimeCommand { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match the property name exactly, or bound views will not refresh.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
