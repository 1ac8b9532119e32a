namespace TalveVio
{
    /// <summary>
    /// Data icon for a value that carries its own unit in the text (temperature, angle) or none,
    /// so it has no unit field. Every setter raises PropertyChanged.
    /// </summary>
    public class App_DataIconValueOnly_ViewModel : App_DataIcon_ViewModel
    {
    }
}
