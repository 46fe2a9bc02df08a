/*
 * Reads a location's transactions once, in the constructor, and holds the selected transaction and
 * the chosen button for the code that shows it. The all-kinds constructor joins two server reads,
 * one of location-managed transactions and one of the rest. The single-kind constructor makes only
 * the read that ClientProducts.IsManagedFromLocation picks for that kind, and then filters it. The
 * subclasses fix the kind for manual sale, receive, write-off and transfer.
 */
using System.Collections.Generic;
using System.Linq;
using Mellelix.BFClient;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>
    /// The transaction manager of a location: lists the location's unposted transactions (of one kind, or of every
    /// kind) and records whether the user starts a new one or edits the selected one.
    /// </summary>
    public partial class ManageBaseProductsTransactionsViewModel : InfViewModelBase
    {
        /// <summary>
        /// Nothing in this class acts on these values; they are only held in ButtonSelection.
        /// </summary>
        public enum TransactionOption
        {
            AddNew,
            EditSelected,
            CreateNew,
            SaveOnly,
            KeepExistingTransaction,
            Yes_ShowTransactionAfterProccessing
        }

        public ManageBaseProductsTransactionsViewModel(DOProductLocation location)
        {
            // The second argument picks location-managed (true) or other (false) transactions, so
            // concatenating both reads covers every kind, location-managed ones first, with no
            // filtering by type.
            Transactions = CurrentClientHelper.ClientProducts.GetProductTransactions(location.ProductLocationID, true, false)
                .Concat(CurrentClientHelper.ClientProducts.GetProductTransactions(location.ProductLocationID, false, false)).ToList();
        }

        public ManageBaseProductsTransactionsViewModel(DOProductLocation location, ProductTransactionType transactionType)
        {
            // IsManagedFromLocation decides which of the two reads holds this kind, and Where
            // keeps only that kind from it.
            Transactions = CurrentClientHelper.ClientProducts.GetProductTransactions(location.ProductLocationID, ClientProducts.IsManagedFromLocation(transactionType), false)
                .Where(x => x.TransactionType == transactionType).ToList();
        }

        /// <summary>
        /// Materialized with ToList, so the list is fixed at construction and does not follow later
        /// changes.
        /// </summary>
        public IEnumerable<DOProductTransaction> Transactions { get; }

        public DOProductTransaction SelectedTransaction { get; set; }

        public TransactionOption ButtonSelection { get; set; }
    }

    public partial class ManageManualSaleTransactionsViewModel : ManageBaseProductsTransactionsViewModel
    {
        /// <summary>
        /// Fixes the kind to ManualSale; ManualSaleProductsViewModel creates this view model for
        /// its transaction list.
        /// </summary>
        public ManageManualSaleTransactionsViewModel(DOProductLocation location) : base(location, ProductTransactionType.ManualSale) { }
    }

    public partial class ManageReceiveProductsTransactionsViewModel : ManageBaseProductsTransactionsViewModel
    {
        public ManageReceiveProductsTransactionsViewModel(DOProductLocation location) : base(location, ProductTransactionType.Receive) { }
    }

    public partial class ManageWriteOffProductsTransactionsViewModel : ManageBaseProductsTransactionsViewModel
    {
        public ManageWriteOffProductsTransactionsViewModel(DOProductLocation location) : base(location, ProductTransactionType.WriteOff) { }
    }

    public partial class ManageTransferProductsTransactionsViewModel : ManageBaseProductsTransactionsViewModel
    {
        public ManageTransferProductsTransactionsViewModel(DOProductLocation location) : base(location, ProductTransactionType.Transfer) { }
    }
}
