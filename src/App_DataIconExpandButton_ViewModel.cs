using System;
using System.ComponentModel;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Last item of a data page's icons: a button that shows the collapsed icons ("⮞⮞") and hides
    /// them again ("⮜⮜").
    /// </summary>
    public class App_DataIconExpandButton_ViewModel : INotifyPropertyChanged
    {
        private readonly Action ExpandIcons;
        private readonly Action CollapseIcons;
        private bool _expanded;
        private string _expandButtonContent;

        public App_DataIconExpandButton_ViewModel(LX_NewDataPage_ViewModel dataPageViewModel)
            : this(dataPageViewModel.ExpandIcons, dataPageViewModel.CollapseIcons)
        {
        }

        public App_DataIconExpandButton_ViewModel(W_NewDataPage_ViewModel dataPageViewModel)
            : this(dataPageViewModel.ExpandIcons, dataPageViewModel.CollapseIcons)
        {
        }

        public App_DataIconExpandButton_ViewModel(WL_NewDataPage_ViewModel dataPageViewModel)
            : this(dataPageViewModel.ExpandIcons, dataPageViewModel.CollapseIcons)
        {
        }

        private App_DataIconExpandButton_ViewModel(Action expandIcons, Action collapseIcons)
        {
            ExpandIcons = expandIcons;
            CollapseIcons = collapseIcons;
            ExpandCommand = new RelayCommand(_ => Toggle());
        }

        public string ExpandButtonContent
        {
            get => _expandButtonContent;
            set
            {
                _expandButtonContent = value;
                OnPropertyChanged(nameof(ExpandButtonContent));
            }
        }

        public bool Expanded => _expanded;

        public ICommand ExpandCommand { get; }

        /// <summary>
        /// Shows the collapsed icons when they are hidden and hides them when they are shown; the
        /// arrows point the way the next click goes.
        /// </summary>
        public void Toggle()
        {
            _expanded = !_expanded;
            if (_expanded)
            {
                ExpandIcons();
                ExpandButtonContent = "⮜⮜";
            }
            else
            {
                CollapseIcons();
                ExpandButtonContent = "⮞⮞";
            }
            OnPropertyChanged(nameof(Expanded));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
