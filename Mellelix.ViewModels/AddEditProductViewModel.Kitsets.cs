using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>The product screen's tabs, and its kitset tab: the components of the product.</summary>
    public partial class AddEditProductViewModel
    {
        public enum ProductSettingTabs
        {
            General,
            Pricing,
            Kitsets
        }

        public ProductSettingTabs ProductSettingTab { get; set; }

        public ProductKitsetsViewModel ProductKitsetsVM { get; private set; }

        partial void OnCurrentProductChanged()
        {
            ProductKitsetsVM = new ProductKitsetsViewModel(currentProduct);
        }

        partial void OnProductSaved()
        {
            CurrentClientHelper.ClientProducts.SaveProductComponents(currentProduct.ProductID, ProductKitsetsVM.Components);
        }
    }

    /// <summary>The components of a kitset; they are stored when the product is saved.</summary>
    public class ProductKitsetsViewModel : InfViewModelBase
    {
        private readonly DOProduct product;

        public ProductKitsetsViewModel(DOProduct product)
        {
            this.product = product;
            Components = new ObservableCollection<DOProductComponent>(CurrentClientHelper.ClientProducts.GetProductComponentsByProductID(false, product.ProductID));
            AddCommand = new SimpleCommand(x => AddComponent());
        }

        public ObservableCollection<DOProductComponent> Components { get; }

        /// <summary>The component dialog, while it is open.</summary>
        public AddEditKitsetItemViewModel AddEditKitsetItemVM { get; private set; }

        public ICommand AddCommand { get; }

        /// <summary>Asks for a new component; it is added when the dialog closes with true and a product was chosen.</summary>
        private void AddComponent()
        {
            AddEditKitsetItemVM = new AddEditKitsetItemViewModel(new DOProductComponent { ProductID = product.ProductID });
            if (_uiVisualizerService.ShowDialog("AddEditKitsetItemView", AddEditKitsetItemVM) == true && AddEditKitsetItemVM.CurrentProductComponent.ComponentObject != null)
                Components.Add(AddEditKitsetItemVM.CurrentProductComponent);
        }
    }

    /// <summary>The dialog of one kitset component: its product and quantity.</summary>
    public class AddEditKitsetItemViewModel : InfViewModelBase
    {
        public AddEditKitsetItemViewModel(DOProductComponent component)
        {
            CurrentProductComponent = component;
            OKCommand = new SimpleCommand(x => RaiseCloseRequest(true));
        }

        public DOProductComponent CurrentProductComponent { get; }

        public DOProduct SelectedComponent
        {
            get { return CurrentProductComponent.ComponentObject; }
            set { CurrentProductComponent.ComponentObject = value; }
        }

        public ICommand OKCommand { get; }
    }
}
