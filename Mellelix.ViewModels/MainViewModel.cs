using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>The main window's view model.</summary>
    public partial class MainViewModel : InfViewModelBase
    {
        /// <summary>Registers the message sinks that each area declares.</summary>
        public MainViewModel()
        {
            Mediator.Instance.Register(this);
        }
    }
}
