/*
 * Checks that a bank reconciliation statement line can be closed off when the close-off date
 * equals its transaction date, and when it falls one day later. Both tests run one helper. It adds
 * a reconciled, unposted credit line, scripts the test dialog services, runs CloseOffCommand and
 * asserts on CanClose of the view model's edVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.ViewModels;
using Mellelix.CommonUtilities;
using Cinch;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        [TestCategory("Cashbook")]
        [TestMethod]
        public void ClosingDateEqualToTransactionDate_Valid()
        {
            CloseOffStatementLine(0);
        }

        [TestMethod]
        [TestCategory("Cashbook2")]
        public void ClosingDateGreaterThanTransactionDate_Valid()
        {
            CloseOffStatementLine(1);
        }

        private void CloseOffStatementLine(int closeOffDaysAfterTransaction)
        {
            var viewModel = new CbBankRecViewModel();
            viewModel.InitializeViewModel();
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.OK));

            viewModel.AddNewLineCommand.Execute(true);
            viewModel.SelectedStatementLine = viewModel.StatementLinesSource.Last();

            var transactionDate = DateTime.Now;
            // Zero uses the current time. Any other value adds that many whole days, so 1 gives
            // the same clock time tomorrow.
            var closeOffDate = closeOffDaysAfterTransaction == 0
                ? DateTime.Now
                : DateTime.Now.AddDays(closeOffDaysAfterTransaction);

            var statementLine = viewModel.SelectedStatementLine;
            statementLine.Code = "1050";
            statementLine.Payee = "Unit Test closing date";
            statementLine.Credit = 100d;
            statementLine.Description = "UnitTest";

            List<DOFinTaxGroup> taxGroups = viewModel.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // Requires the client to have a tax group whose name contains "Exempt". Otherwise
            // FirstOrDefault returns null and the next line throws a NullReferenceException.
            var exemptTaxGroup = taxGroups.FirstOrDefault(taxGroup => taxGroup.TaxGroup.Contains("Exempt"));
            statementLine.TaxGroupID = exemptTaxGroup.TaxGroupID;

            DOFinAccountGL glAccount = viewModel.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            statementLine.TransactionGLAccountID = glAccount.AccountID;
            statementLine.TransactionDate = transactionDate;
            statementLine.TaxMode = TaxModeType.Inclusive;
            statementLine.IsReconciled = true;
            statementLine.IsPosted = false;

            // Queued before CloseOffCommand runs so that a dialog shown during close-off is
            // answered by this lambda. It reads viewModel.edVM at call time rather than when
            // queued, sets its value to closeOffDate, executes its OK command and reports true.
            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                var enterDateViewModel = viewModel.edVM;
                enterDateViewModel.Value.DataValue = closeOffDate;
                enterDateViewModel.OKCommand.Execute(true);
                return true;
            }));

            viewModel.CloseOffCommand.Execute(true);

            Assert.IsTrue(viewModel.edVM.CanClose.Equals(true));
        }
    }
}
