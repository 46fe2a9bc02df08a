namespace Mellelix.ViewModels
{
    /// <summary>The main window's view model.</summary>
    public partial class MainViewModel : InfViewModelBase
    {
    }
}
