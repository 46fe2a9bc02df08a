using System.Linq;
using System.Windows.Input;
using Cinch;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>Saving and posting the current transaction, and the serial numbers of the selected line.</summary>
    public abstract partial class ProductTransactionViewModelBase
    {
        /// <summary>Saves the transaction without posting it.</summary>
        public ICommand SaveCommand { get; }

        /// <summary>Saves and posts the transaction.</summary>
        public ICommand ProcessCommand { get; }

        public ICommand SerialNumberCommand { get; }

        /// <summary>
        /// Brings the totals up to date and saves (and with post, posts) the current transaction; it stays current.
        /// A posted transaction is not saved or posted again.
        /// </summary>
        private void SaveTransaction(bool post)
        {
            if (CurrentTransaction == null || CurrentTransaction.IsPosted)
                return;
            CalculateTaxTotals();
            try
            {
                if (post)
                    CurrentClientHelper.ClientProducts.PostProductTransaction(CurrentTransaction);
                else
                    CurrentClientHelper.ClientProducts.SaveProductTransaction(CurrentTransaction);
            }
            catch (ValidationException ex)
            {
                _messageBoxService.ShowError(ex.Message);
            }
        }

        /// <summary>Opens the serial numbers of the selected line; each kind shows its own dialog through ShowSerialNumbers.</summary>
        protected virtual void EditSerialNumbers()
        {
        }

        /// <summary>Shows the dialog with the selected line's serial numbers; when accepted, the line gets the list.</summary>
        protected void ShowSerialNumbers(AddEditSerialNumbersViewModel serialNumbersVM)
        {
            DOProductTransactionLine line = SelectedTransactionLine;
            if (line == null)
                return;
            foreach (string serialNumber in line.SerialNumbers)
                serialNumbersVM.SerialNumbers.Add(serialNumber);
            if (_uiVisualizerService.ShowDialog("AddEditSerialNumbersView", serialNumbersVM) == true)
                line.SerialNumbers = serialNumbersVM.SerialNumbers.ToList();
        }
    }
}
