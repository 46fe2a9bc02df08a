/*
 * Unit tests drive the cashbook bank-reconciliation view model the way a user would: pick the
 * first bank account, add statement lines, fill in one line, then post, save or close off. Dialogs
 * are answered by queuing canned replies on the test message box and UI services before each
 * action. The posting tests read back the journals written around the current time and compare
 * their amounts with hand-worked tax splits. The variance tests set balances directly, and the
 * close-off tests count statement lines before and after the command runs.
 */
#region Namespaces

using System;
using System.Collections.Generic;

using System.Linq;
using System.Threading;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

#endregion

namespace Mellelix.Tests.Financials_Tests
{
	public partial class CashbookMain_Tests : TestBase
	{
		/// <summary>
		/// Posts a 100 credit with GST included in the amount. The expected split is 100 / 1.15 =
		/// 86.96 net to the GL account and 13.04 tax, with the full 100 debited to the bank, which
		/// implies a 15% rate.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void PostStatementLineGSTInclusive_Valid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];

			// The service sits in a static field on the base class, so every view model in the run
			// shares it and its queued replies.
			var messageBoxService = (TestMessageBoxService) InfEditableValidatingViewModelBase._messageBoxService;

			// Queues the reply for an OK/Cancel prompt, so the action continues without a real
			// dialog.
			messageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.AddNewLineCommand.Execute(true);

			// Three lines are added but only the last is selected and filled in; the others are
			// left as added.
			viewmodel.SelectedStatementLine = viewmodel.StatementLinesSource.Last();

			DateTime dte = DateTime.Now;

			viewmodel.SelectedStatementLine.Code = "1050";
			viewmodel.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			viewmodel.SelectedStatementLine.Credit = 100;
			viewmodel.SelectedStatementLine.Description = "UnitTest";

			List<DOFinTaxGroup> tgs = viewmodel.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			// Takes the first tax group whose name contains "GST"; if none matches, gsttg is null
			// and the next line throws.
			var gsttg = tgs.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
			viewmodel.SelectedStatementLine.TaxGroupID = gsttg.TaxGroupID;
			DOFinAccountGL acct = viewmodel.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
			viewmodel.SelectedStatementLine.TransactionGLAccountID = acct.AccountID;
			viewmodel.SelectedStatementLine.TransactionDate = dte;

			viewmodel.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;
			viewmodel.PostStatementCommand.Execute(true);

			// The one-day window each side of dte picks up journals posted during this run,
			// whatever the time of day.
			List<DOFinJournal> transjournal = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(acct.AccountID, dte.AddDays(-1), dte.AddDays(1), true);
			List<DOFinJournal> bankjournal = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(viewmodel.SelectedBankAccount.AccountID, dte.AddDays(-1), dte.AddDays(1), true);
			// The tax journals are read from a fixed account ID, so this test depends on the test
			// data routing GST postings to that account.
			List<DOFinJournal> taxjournals = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, dte.AddDays(-1), dte.AddDays(1), true);

			// These checks stop the test with a clear message before the [0] indexing below could
			// throw on an empty list.
			if (transjournal.Count == 0) 
			{
				Assert.Fail("No transaction account journals were saved.");
			}
			if (bankjournal.Count == 0)
			{
				Assert.Fail("No bank account journals were saved.");
			}
			if (taxjournals.Count == 0)
			{
				Assert.Fail("No tax journals were saved.");
			}

			// check credit & debits
			bool validResult = true;
			// All three amounts fold into one flag, so a failure shows only the final AreEqual and
			// not which amount was off.
			if (transjournal[0].Credit != 86.96)
			{
				validResult = false;
			}
			if (taxjournals[0].Credit != 13.04)
			{
				validResult = false;
			}
			if (bankjournal[0].Debit != 100)
			{
				validResult = false;
			}

			Assert.AreEqual(true, validResult);
		}

		/// <summary>
		/// Same flow as the inclusive test, but tax is added on top. 100 stays as the net credit,
		/// 15 is credited as tax and the bank is debited 100 + 15 = 115.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void PostStatementLineGSTExclusive_Valid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];

			var messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			messageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.AddNewLineCommand.Execute(true);

			viewmodel.SelectedStatementLine = viewmodel.StatementLinesSource.Last();

			DateTime dte = DateTime.Now;

			viewmodel.SelectedStatementLine.Code = "1050";
			viewmodel.SelectedStatementLine.Payee = "Unit Test Tax Excl";
			viewmodel.SelectedStatementLine.Credit = 100;
			viewmodel.SelectedStatementLine.Description = "UnitTest";

			List<DOFinTaxGroup> tgs = viewmodel.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			var gsttg = tgs.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
			viewmodel.SelectedStatementLine.TaxGroupID = gsttg.TaxGroupID;
			DOFinAccountGL acct = viewmodel.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
			viewmodel.SelectedStatementLine.TransactionGLAccountID = acct.AccountID;
			viewmodel.SelectedStatementLine.TransactionDate = dte;

			viewmodel.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
			viewmodel.PostStatementCommand.Execute(true);

			List<DOFinJournal> transjournal = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(acct.AccountID, dte.AddDays(-1), dte.AddDays(1), true);
			List<DOFinJournal> bankjournal = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(viewmodel.SelectedBankAccount.AccountID, dte.AddDays(-1), dte.AddDays(1), true);
			List<DOFinJournal> taxjournals = viewmodel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, dte.AddDays(-1), dte.AddDays(1), true);

			if (transjournal.Count == 0)
			{
				Assert.Fail("No transaction account journals were saved.");
			}
			if (bankjournal.Count == 0)
			{
				Assert.Fail("No bank account journals were saved.");
			}
			if (taxjournals.Count == 0)
			{
				Assert.Fail("No tax journals were saved.");
			}

			// check credit & debits
			bool validResult = true;
			if (transjournal[0].Credit != 100)
			{
				validResult = false;
			}
			// 15 is 15% of the 100 net amount, the same rate the inclusive test's 13.04 implies.
			if (taxjournals[0].Credit != 15)
			{
				validResult = false;
			}
			if (bankjournal[0].Debit != 115)
			{
				validResult = false;
			}

			Assert.AreEqual(true, validResult);
		}

	
		/// <summary>
		/// With closing and current balances equal, the variance is expected to be exactly zero.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void Variance_Valid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];
			TestMessageBoxService messageBoxService = new TestMessageBoxService();

			var _messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			_messageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			// Both balances are set directly, so no statement lines are needed for the variance to
			// be computed.
			viewmodel.ClosingBalance = 123.45;
			viewmodel.CurrentBalance = 123.45;

			Assert.AreEqual(0.00, viewmodel.Variance);
		}

		/// <summary>
		/// The balances differ by 987.65 - 123.45 = 864.20, so any non-zero variance passes; the
		/// sign is not checked.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void Variance_Invalid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];
			TestMessageBoxService messageBoxService = new TestMessageBoxService();

			var _messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			_messageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			viewmodel.ClosingBalance = 987.65;
			viewmodel.CurrentBalance = 123.45;

			Assert.AreNotEqual(0.00, viewmodel.Variance);
		}

		/// <summary>
		/// Close-off without a CloseOffDate is expected to leave the new line in place. The source
		/// count ends one higher than before the add.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void CloseOff_Invalid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];

			var uiService = (TestUIVisualizerService)InfEditableValidatingViewModelBase._uiVisualizerService;
			// Queues the result of the next dialog the UI service shows, so that dialog counts as
			// accepted.
			uiService.ShowDialogResultResponders.Enqueue(() => true);

			var _messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			// Queues No for the next Yes/No prompt raised during close-off.
			_messageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);

			int lineCount = viewmodel.StatementLinesSource.Count;

			List<DOFinAccountGL> glAccounts = viewmodel.CurrentClientHelper.ClientFinancial.GetGLAccounts();
			// SingleOrDefault returns null if no account has code 1050 and throws if more than one
			// does.
			var GSTExclusive = glAccounts.SingleOrDefault(x => x.AccountCode == "1050");

			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.SelectedStatementLine = viewmodel.StatementLinesSource.Last();
			viewmodel.SelectedStatementLine.Debit = 1500;
			viewmodel.SelectedStatementLine.IsReconciled = true;
			viewmodel.SelectedStatementLine.TransactionGLAccount = GSTExclusive;
			// Wait blocks until the closing balance is computed, so close-off sees the updated
			// figure.
			viewmodel.CalculateStatementClosingBalanceAsync(viewmodel.SelectedBankAccount.BankAccount.OpeningBankRecBal).Wait();
			viewmodel.CloseOffCommand.Execute(true);

			Assert.AreEqual(lineCount + 1, viewmodel.StatementLinesSource.Count);
		}
		
		/// <summary>
		/// With a close-off date, transaction date and source set on a reconciled line, close-off
		/// is expected to remove that line. Lines reloaded from the data then number the same as
		/// before the add.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void CloseOff_Valid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];

			var uiService = (TestUIVisualizerService)InfEditableValidatingViewModelBase._uiVisualizerService;
			uiService.ShowDialogResultResponders.Enqueue(() => true);

			var _messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			_messageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);

			int lineCount = viewmodel.StatementLinesSource.Count;

			List<DOFinAccountGL> glAccounts = viewmodel.CurrentClientHelper.ClientFinancial.GetGLAccounts();
			var GSTExclusive = glAccounts.SingleOrDefault(x => x.AccountCode == "1050");

			// CloseOffDate is set before the line is added, unlike the invalid test, which never
			// sets it.
			viewmodel.CloseOffDate = DateTime.Now;

			viewmodel.AddNewLineCommand.Execute(true);
			viewmodel.SelectedStatementLine = viewmodel.StatementLinesSource.Last();
			viewmodel.SelectedStatementLine.Debit = 1500;
			viewmodel.SelectedStatementLine.IsReconciled = true;
			viewmodel.SelectedStatementLine.TransactionGLAccount = GSTExclusive;
			viewmodel.SelectedStatementLine.TransactionDate = DateTime.Now;
			viewmodel.SelectedStatementLine.Source = "** Direct to Bank **";

			// The synchronous calculation finishes before close-off runs, so no Wait is needed
			// here.
			viewmodel.CalculateStatementClosingBalance();
			viewmodel.CloseOffCommand.Execute(true);

			// Counts lines freshly loaded from the data rather than the in-memory source, which
			// still held the added line.
			Assert.AreEqual(lineCount, viewmodel.GetStatementLinesSynchronous().Count);
		}

		/// <summary>
		/// Saves one reconciled, GST-inclusive line and checks that the variance against a
		/// cent-rounded balance is zero.
		/// </summary>
		[TestMethod]
		[TestCategory("Cashbook")]
		public void SaveStatementLineVarianceTest_Valid()
		{
			CbBankRecViewModel viewmodel = new CbBankRecViewModel();
			viewmodel.InitializeViewModel();

			viewmodel.SelectedBankAccount = viewmodel.BankAccounts[0];

			var messageBoxService = (TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService;

			messageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			viewmodel.AddNewLineCommand.Execute(true);

			viewmodel.SelectedStatementLine = viewmodel.StatementLinesSource.Last();

			DateTime dte = DateTime.Now;

			viewmodel.SelectedStatementLine.Code = "1050";
			viewmodel.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			// 987.6551 rounds to 987.66 at two decimals, so the zero variance below holds only if
			// the figure derived from this line is compared at cent precision.
			viewmodel.SelectedStatementLine.Credit = 987.6551;
			viewmodel.SelectedStatementLine.Description = "UnitTest";

			List<DOFinTaxGroup> tgs = viewmodel.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			var gsttg = tgs.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
			viewmodel.SelectedStatementLine.TaxGroupID = gsttg.TaxGroupID;
			DOFinAccountGL acct = viewmodel.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
			viewmodel.SelectedStatementLine.TransactionGLAccountID = acct.AccountID;
			viewmodel.SelectedStatementLine.TransactionDate = dte;

			viewmodel.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;

			viewmodel.SelectedStatementLine.IsReconciled = true;

			// The line is saved, not posted, so it stays on the statement as reconciled.
			viewmodel.SaveStatementCommand.Execute(true);

			// Reloads the statement lines so the saved line feeds the balance figures the variance
			// is computed from.
			viewmodel.GetStatementLines();

			viewmodel.CurrentBalance = 987.66;

			// Pauses two seconds before reading Variance, leaving time for any background reload
			// or recalculation started above to finish.
			Thread.Sleep(2000);

			Assert.AreEqual(0.00, viewmodel.Variance);

		}
	}
}
