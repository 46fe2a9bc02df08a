namespace Mellelix.ViewModels
{
    /// <summary>The main window's view model.</summary>
    public class MainViewModel : InfViewModelBase
    {
    }
}
