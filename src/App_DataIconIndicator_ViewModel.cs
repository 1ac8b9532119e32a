namespace TalveVio
{
    /// <summary>
    /// Data icon for a status reading (an indicator) shown as text without a unit. Every setter
    /// raises PropertyChanged.
    /// </summary>
    public class App_DataIconIndicator_ViewModel : App_DataIcon_ViewModel
    {
    }
}
