using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;
using Mellelix.BFClient;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>
    /// Entry of a product transaction (sale, receipt, write-off, transfer, order). Choosing the location the
    /// transaction is made at opens the transaction manager, which starts a new transaction or opens a saved one;
    /// the code command looks a product up and puts it on the selected line.
    /// </summary>
    public abstract partial class ProductTransactionViewModelBase : InfEditableValidatingViewModelBase
    {
        private DOProductLocation selectedFromLocation;
        private DOProductLocation selectedToLocation;

        protected ProductTransactionViewModelBase(ProductTransactionType transactionType)
        {
            TransactionType = transactionType;
            CodeCommand = new SimpleCommand(x => LookupProductCode());
            SaveCommand = new SimpleCommand(x => SaveTransaction(false));
            ProcessCommand = new SimpleCommand(x => SaveTransaction(true));
            SerialNumberCommand = new SimpleCommand(x => EditSerialNumbers());
        }

        public ProductTransactionType TransactionType { get; }

        /// <summary>Marks a screen driven without a user at it; entry asks the user nothing either way.</summary>
        public bool IsUnitTest { get; set; }

        /// <summary>When set, choosing the location only moves the current transaction there, without the manager.</summary>
        public bool SilentLocationChange { get; set; }

        public ObservableCollection<DOProductLocation> Locations { get; set; }

        public ManageBaseProductsTransactionsViewModel ManageLocationTransactionsVM { get; private set; }

        public DOProductTransaction CurrentTransaction { get; set; }

        public DOProductTransactionLine SelectedTransactionLine { get; set; }

        public ProductLookupViewModel ProductLookupVM { get; private set; }

        public ICommand CodeCommand { get; }

        public DOProductLocation SelectedFromLocation
        {
            get { return selectedFromLocation; }
            set
            {
                selectedFromLocation = value;
                OnLocationChanged(value, true);
            }
        }

        public DOProductLocation SelectedToLocation
        {
            get { return selectedToLocation; }
            set
            {
                selectedToLocation = value;
                OnLocationChanged(value, false);
            }
        }

        protected abstract ManageBaseProductsTransactionsViewModel CreateManageTransactionsViewModel(DOProductLocation location);

        private void OnLocationChanged(DOProductLocation location, bool isFromLocation)
        {
            if (location == null)
                return;
            if (isFromLocation == ClientProducts.IsManagedFromLocation(TransactionType) && !SilentLocationChange)
            {
                ManageLocationTransactions(location);
                return;
            }
            if (CurrentTransaction == null)
                return;
            if (isFromLocation)
                CurrentTransaction.LocationFromID = location.ProductLocationID;
            else
                CurrentTransaction.LocationToID = location.ProductLocationID;
        }

        /// <summary>
        /// Shows the location's transactions; the answer starts a new one (which takes the other location already
        /// chosen on the screen) or opens the selected one.
        /// </summary>
        private void ManageLocationTransactions(DOProductLocation location)
        {
            ManageLocationTransactionsVM = CreateManageTransactionsViewModel(location);
            if (_uiVisualizerService.ShowDialog("ManageProductsTransactionsView", ManageLocationTransactionsVM) != true)
                return;

            if (ManageLocationTransactionsVM.ButtonSelection == ManageBaseProductsTransactionsViewModel.TransactionOption.EditSelected)
            {
                if (ManageLocationTransactionsVM.SelectedTransaction != null)
                    OpenTransaction(CurrentClientHelper.ClientProducts.GetProductTransactionByIDFull(ManageLocationTransactionsVM.SelectedTransaction.ProductTransactionID));
            }
            else
            {
                OpenTransaction(CurrentClientHelper.ClientProducts.CreateProductTransaction(TransactionType, location));
                bool managedFromLocation = ClientProducts.IsManagedFromLocation(TransactionType);
                OnLocationChanged(managedFromLocation ? selectedToLocation : selectedFromLocation, !managedFromLocation);
            }
        }

        /// <summary>Makes the transaction current with its first line selected (a blank one when it has none).</summary>
        private void OpenTransaction(DOProductTransaction transaction)
        {
            if (transaction.TransactionLines.Count == 0)
                transaction.TransactionLines.Add(new DOProductTransactionLine());
            CurrentTransaction = transaction;
            SelectedTransactionLine = transaction.TransactionLines[0];
        }

        /// <summary>Looks up the code typed on the selected line and fills the line from the product chosen.</summary>
        private void LookupProductCode()
        {
            DOProductTransactionLine line = SelectedTransactionLine;
            if (line == null)
                return;
            ProductLookupVM = new ProductLookupViewModel();
            if (_uiVisualizerService.ShowDialog("ProductLookupView", ProductLookupVM) != true || ProductLookupVM.EntityLookup.SelectedEntity == null)
                return;

            DOProduct product = ProductLookupVM.EntityLookup.SelectedEntity;
            line.ProductIDReference = product.ProductID;
            line.ProductCode = product.ProductCode;
            line.TaxGroupID = product.TaxGroupID;
            if (line.Quantity == 0)
                line.Quantity = 1;
            line.Recalculate();
            OnProductCodeApplied(product);
        }

        /// <summary>After the code command has put the product on the selected line: what the kind asks next.</summary>
        protected virtual void OnProductCodeApplied(DOProduct product)
        {
        }

        /// <summary>Brings the line totals up to date.</summary>
        public void CalculateTaxTotals()
        {
            foreach (DOProductTransactionLine line in CurrentTransaction.TransactionLines)
                line.Recalculate();
        }
    }
}
