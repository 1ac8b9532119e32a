namespace TalveVio
{
    /// <summary>
    /// A data icon that shows its value with a unit.
    /// </summary>
    public class App_DataIconValueAndUnit_ViewModel: App_DataIcon_ViewModel
    {
        private string _propunit;

        public string PropUnit
        {
            get => _propunit;
            set
            {
                _propunit = value;
                OnPropertyChanged(nameof(PropUnit));
            }
        }
    }
}
