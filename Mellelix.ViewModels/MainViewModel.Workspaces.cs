using System.Collections.ObjectModel;
using Cinch;
using Mellelix.DataObjects.Transient;

namespace Mellelix.ViewModels
{
    /// <summary>The main window's workspaces (its tabs): the start page, then the screens opened since sign-in.</summary>
    public partial class MainViewModel
    {
        public ObservableCollection<InfViewModelBase> Workspaces { get; } = new ObservableCollection<InfViewModelBase> { new StartPageViewModel() };

        /// <summary>A user signing in starts again from the start page.</summary>
        [MediatorMessageSink("Security.UserSignedIn")]
        private void UserSignedIn(UserSession session)
        {
            Workspaces.Clear();
            Workspaces.Add(new StartPageViewModel());
        }

        /// <summary>Opens the product with this code in a new product screen.</summary>
        [MediatorMessageSink("Products.EditProductMessage")]
        private void EditProduct(string productCode)
        {
            AddEditProductViewModel productVM = new AddEditProductViewModel { CurrentViewMode = ViewMode.EditMode };
            productVM.CurrentProduct = CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            Workspaces.Add(productVM);
        }
    }

    /// <summary>The first workspace of the main window.</summary>
    public class StartPageViewModel : InfViewModelBase
    {
    }
}
