using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A manual (counter) sale out of a location.</summary>
    public partial class ManualSaleProductsViewModel : ProductTransactionViewModelBase
    {
        public ManualSaleProductsViewModel() : base(ProductTransactionType.ManualSale) { }

        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageManualSaleTransactionsViewModel(location);
        }
    }
}
