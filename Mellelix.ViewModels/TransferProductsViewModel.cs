using System.Windows.Input;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>A transfer of stock from one location to another; it is made at the from-location.</summary>
    public partial class TransferProductsViewModel : ProductTransactionViewModelBase
    {
        public TransferProductsViewModel() : base(ProductTransactionType.Transfer) { }

        /// <summary>Saves and posts the transfer: the stock moves from one location to the other.</summary>
        public ICommand TransferCommand
        {
            get { return ProcessCommand; }
        }

        protected override ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location)
        {
            return new ManageTransferProductsTransactionsViewModel(location);
        }
    }
}
