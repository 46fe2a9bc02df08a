/*
 * Sets up the base transaction view model for orders. Orders have no manager subclass of their
 * own, so their transaction list uses the base manager filtered to Order.
 */
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A purchase order for stock into a location.</summary>
    public partial class OrderProductsViewModel : ProductTransactionViewModelBase
    {
        public OrderProductsViewModel() : base(ProductTransactionType.Order) { }

        public AutoGenerateNumberViewModel OrderNumberVM { get; set; }

        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageBaseProductsTransactionsViewModel(location, ProductTransactionType.Order);
        }
    }
}
