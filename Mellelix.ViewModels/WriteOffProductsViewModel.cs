/*
 * Write-off entry over the shared transaction base, which handles location choice and lines; this
 * kind only fixes its type.
 */
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A write-off of stock at a location.</summary>
    public partial class WriteOffProductsViewModel : ProductTransactionViewModelBase
    {
        public WriteOffProductsViewModel() : base(ProductTransactionType.WriteOff) { }

        /// <summary>
        /// Called by the base when the managed location is chosen.
        /// </summary>
        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageWriteOffProductsTransactionsViewModel(location);
        }
    }
}
