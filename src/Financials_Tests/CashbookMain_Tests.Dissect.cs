using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.BFClient;
using Mellelix.DataObjects.Financials;
using System.ComponentModel;
using Cinch;
using Mellelix.ViewModels;
using Mellelix.CommonUtilities;

namespace Mellelix.Tests.Financials_Tests
{
	public partial class CashbookMain_Tests : Bases.TestBase
	{
		#region  Dissect

		/// <summary>
		/// Each test repeats the same setup and flips one field. The valid test below shows that
		/// this baseline passes, so each failing assert points at a single guard.
		/// </summary>
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLinePosted_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			// Uses the first bank account, so these tests need at least one bank account in the
			// test data.
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			// The new line is assumed to be the last item in the source collection; if the add
			// command ever inserted elsewhere, an existing line would be edited instead.
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			// The four decimal places check that the rules are not affected by an amount that does
			// not round to cents.
			vm.SelectedStatementLine.Credit = 987.6551;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			// FirstOrDefault returns null when no tax group name contains "GST", and the next line
			// would then throw; the test data needs such a group.
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			// Code "1050" must exist as a GL account, or GLaccount is null and the assignment
			// below throws.
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");	// Bank Account
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			// This is the only field that differs from the valid case, so a false result here can
			// only come from the posted check.
			vm.SelectedStatementLine.IsPosted = true;			// Trigger for this unit test

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(false, actual);
		}
		/// <summary>
		/// The line is added and then deselected, so CanExecute sees a null selection rather than
		/// an empty grid; dissection must be refused when nothing is selected.
		/// </summary>
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLineNull_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = null;				// Trigger for this unit test

			// This date is never used, because no line is filled in when the selection is null.
			DateTime transDate = DateTime.Now;

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(false, actual);
		}
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLineZeroCreditDebit_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			// Both sides are set to zero because a zero-valued line has nothing to divide across
			// accounts; setting only one side could leave the other side with a value from the new
			// line.
			vm.SelectedStatementLine.Credit = 0;
			vm.SelectedStatementLine.Debit = 0;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");	// Bank Account
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			vm.SelectedStatementLine.IsPosted = false;

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(false, actual);
		}
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLineNotParent_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			vm.SelectedStatementLine.Credit = 987.6551;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");	// Bank Account
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			vm.SelectedStatementLine.IsPosted = false;
			// Any non-zero parent id marks this as a child line; child lines are themselves parts
			// of a split and must not be split again.
			vm.SelectedStatementLine.ParentStatementTranID = 1;				// Trigger for this unit test

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(false, actual);
		}
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLineHasChildren_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			vm.SelectedStatementLine.Credit = 987.6551;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");	// Bank Account
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			vm.SelectedStatementLine.IsPosted = false;

			// Dissect it so that it has children, then try again
			vm.DissectionCommand.Execute(true);

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(false, actual);
		}

		/// <summary>
		/// This baseline must stay true. If it starts failing, every _Invalid test in this region
		/// passes without proving anything.
		/// </summary>
		[TestMethod, TestCategory("Cashbook")]
		public void CanDissectStatementLine_Valid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			vm.SelectedStatementLine.Credit = 987.6551;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			vm.SelectedStatementLine.IsPosted = false;

			// Act (When)
			bool actual = vm.DissectionCommand.CanExecute(true);

			// Assert (Then)
			Assert.AreEqual(true, actual);
		}
		#endregion

		#region HasChildren

		/// <summary>
		/// A line that has just been added and filled in, but never dissected, must report no split
		/// parts; compare the test that dissects a line before checking it.
		/// </summary>
		[TestMethod, TestCategory("Cashbook")]
		public void HasChildren_Invalid()
		{
			// Arrange (Given)
			var vm = new CbBankRecViewModel();
			vm.InitializeViewModel();
			vm.SelectedBankAccount = vm.BankAccounts[0];

			// - Prevent the Confirm MessageBox from being displayed, and retain the test input!
			var testMessageBoxService = new Cinch.TestMessageBoxService();
			(InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => { return Cinch.CustomDialogResults.OK; });

			// Add new line & get transaction (SelectedStatementLine)
			vm.AddNewLineCommand.Execute(true);
			vm.SelectedStatementLine = vm.StatementLinesSource.Last();

			// Input values
			DateTime transDate = DateTime.Now;
			vm.SelectedStatementLine.Code = "1050";
			vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
			vm.SelectedStatementLine.Credit = 987.6551;
			vm.SelectedStatementLine.Description = "UnitTest";
			List<DOFinTaxGroup> newTaxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
			DOFinTaxGroup newTaxGroupItem = newTaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));	// Any GST Tax Group
			vm.SelectedStatementLine.TaxGroupID = newTaxGroupItem.TaxGroupID;
			DOFinAccountGL GLaccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
			vm.SelectedStatementLine.TransactionGLAccountID = GLaccount.AccountID;
			vm.SelectedStatementLine.TransactionDate = transDate;
			vm.SelectedStatementLine.TaxMode = TaxModeType.Incl;
			vm.SelectedStatementLine.IsReconciled = false;
			vm.SelectedStatementLine.IsPosted = false;

			// Assert (Then)
			Assert.AreEqual(false, vm.SelectedStatementLine.HasChildren);
		}
		#endregion
	}
}
