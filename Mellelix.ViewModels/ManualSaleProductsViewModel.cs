using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A manual (counter) sale out of a location.</summary>
    public partial class ManualSaleProductsViewModel : ProductTransactionViewModelBase
    {
        public ManualSaleProductsViewModel() : base(ProductTransactionType.ManualSale) { }

        /// <summary>The serial numbers dialog of the selected line, while it is open.</summary>
        public AddEditSerialNumbersViewModel AddEditSerialNumbersVM { get; set; }

        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageManualSaleTransactionsViewModel(location);
        }

        /// <summary>A product whose sold serial numbers are tracked asks for them as soon as it is on the line.</summary>
        protected override void OnProductCodeApplied(DOProduct product)
        {
            if (product.TrackSoldSerialNumbers)
                EditSerialNumbers();
        }

        protected override void EditSerialNumbers()
        {
            AddEditSerialNumbersVM = new AddEditSerialNumbersViewModel();
            ShowSerialNumbers(AddEditSerialNumbersVM);
        }
    }
}
