using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A receipt of stock into a location.</summary>
    public partial class ReceiveProductsViewModel : ProductTransactionViewModelBase
    {
        public ReceiveProductsViewModel() : base(ProductTransactionType.Receive) { }

        /// <summary>The serial numbers dialog of the selected line, while it is open.</summary>
        public AddEditSerialNumbersViewModel SerialNumbersVM { get; set; }

        protected override void EditSerialNumbers()
        {
            SerialNumbersVM = new AddEditSerialNumbersViewModel();
            ShowSerialNumbers(SerialNumbersVM);
        }

        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageReceiveProductsTransactionsViewModel(location);
        }
    }
}
