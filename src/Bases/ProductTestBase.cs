using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.CommonUtilities;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Products;
using Mellelix.ViewModels;
using Cinch;

namespace Mellelix.Tests.Bases
{
    /// <summary>
    /// Base for product transaction tests. Each helper queues dialog responders before the step
    /// that opens the dialog, because the test UI service answers dialogs in queue order.
    /// </summary>
    public class ProductTestBase : CommonTestBase
    {
        #region Helper Methods

        protected ManualSaleProductsViewModel Helper_ManualSaleSingleItem(string prodCode, string locationFromDesc)
        {
            // The default line is one unit at a rate of 100.
            return Helper_ManualSaleSingleItem(prodCode, locationFromDesc, 1.0D, 100.0D);
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected ManualSaleProductsViewModel Helper_ManualSaleSingleItem(string prodCode, string locationFromDesc, double quantity, double rate)
        {
            ManualSaleProductsViewModel vm = new ManualSaleProductsViewModel();
            // Set before any other member so the view model runs in its unit-test mode for the
            // rest of the setup.
            vm.IsUnitTest = true;
            vm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(vm.CurrentClientHelper.ClientProducts.GetProductLocations(false));

            // Some error is left in the queue from the 'temporary' store load. Just remove it as it is not that I have to maintain backward compatibility right now.
            if (base.testUIVservice.ShowDialogResultResponders.Count > 0)
                base.testUIVservice.ShowDialogResultResponders.Dequeue();

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // First queued responder: it answers the transaction manager dialog by choosing a
                // new transaction, so a fresh empty transaction is edited.
                vm.ManageLocationTransactionsVM.ButtonSelection = ManageManualSaleTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });
            vm.SilentLocationChange = false;
            // Single throws unless exactly one location has this description, so a missing or
            // duplicated description fails the test here.
            vm.SelectedFromLocation = vm.Locations.Single(x => x.Description == locationFromDesc);
            vm.SelectedTransactionLine.ProductCode = prodCode;
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Answers the product lookup dialog by resolving the code set on the line just
                // above.
                vm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });
            // Indicate Data is saved
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() => { return false; });
            // Consumes the lookup responder and then the false responder queued before it, so
            // those must be queued before this call.
            vm.CodeCommand.Execute(true); // Sends to default location as a to location is required

            // Rate and quantity are set only after the code is committed, so the product lookup
            // does not overwrite them.
            vm.SelectedTransactionLine.Rate = rate;
            vm.SelectedTransactionLine.Quantity = quantity;

            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => {
                // Any OK/Cancel prompt raised later, such as at save time, is answered with OK.
                return CustomDialogResults.OK;
            });

            return vm;
        }

        protected ReceiveProductsViewModel Helper_ReceiveProductSingleItem(string prodCode, string locationToDesc)
        {
            // Default receipt line: quantity 1 at rate 100.
            return Helper_ReceiveProductSingleItem(prodCode, locationToDesc, 1.0D, 100.0D);
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected ReceiveProductsViewModel Helper_ReceiveProductSingleItem(string prodCode, string locationToDesc, double quantity, double rate)
        {
            ReceiveProductsViewModel rpvm = new ReceiveProductsViewModel();
            rpvm.IsUnitTest = true;
            rpvm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(rpvm.CurrentClientHelper.ClientProducts.GetProductLocations(false));

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });
            // Choosing the to-location opens the transaction manager dialog, which takes the
            // AddNew responder queued above.
            rpvm.SelectedToLocation = rpvm.Locations.Single(x => x.Description == locationToDesc);

            // The staff member is copied from the current session. Its contact detail and search
            // result are filled in explicitly so the transaction holds complete staff data.
            rpvm.CurrentTransaction.SoldByStaffMemberObject = rpvm.CurrentUserSession.StaffMember;
            rpvm.CurrentTransaction.SoldByStaffMemberObject.ContactDetail = rpvm.CurrentClientHelper.ClientSecurity.GetContactDetail(rpvm.CurrentTransaction.SoldByStaffMemberObject.ContactDetailID);
            // FirstOrDefault leaves SoldByStaffResult null when the search returns no matching
            // staff ID.
            rpvm.CurrentTransaction.SoldByStaffResult = rpvm.CurrentClientHelper.ClientStaff.SearchStaffMembers(true, true).FirstOrDefault(x => x.StaffMemberID == rpvm.CurrentTransaction.SoldByStaffID);

            rpvm.SelectedTransactionLine.ProductCode = prodCode;

            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });

            // A serial-number dialog is answered only when the view model has serial-number
            // handling. It adds one manual serial and confirms.
            if (rpvm.SerialNumbersVM != null)
            {
                base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                {
                    rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                    rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                    rpvm.SerialNumbersVM.OKCommand.Execute(true);
                    return true;
                });
            }

            // Committing the code consumes the lookup responder, and the serial responder when one
            // was queued.
            rpvm.CodeCommand.Execute(true); // Sends to default location as a to location is required

            // These values must be assigned after the code is committed in order for the previous value to be in place
            rpvm.SelectedTransactionLine.Quantity = quantity;
            rpvm.SelectedTransactionLine.Rate = rate;
            // Recalculate is called after both quantity and rate are set, so line totals use the
            // new values. With the defaults, 1 at 100 gives 100.
            rpvm.SelectedTransactionLine.Recalculate();

            // Intentionally Set the Cost
            rpvm.SelectedTransactionLine.Cost = rate;

            // Tax totals are calculated last so they reflect the recalculated line and the cost
            // set just above.
            rpvm.CalculateTaxTotals();

            return rpvm;
        }

        /// <summary>
        /// Default write-off line: quantity 1 at rate 100.
        /// </summary>
        protected WriteOffProductsViewModel Helper_WriteOffProductSingleItem(string prodCode, string locationFromDesc)
        {
            return Helper_WriteOffProductSingleItem(prodCode, locationFromDesc, 1.0D, 100.0D);
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected WriteOffProductsViewModel Helper_WriteOffProductSingleItem(string prodCode, string locationFromDesc, double quantity, double rate)
        {
            WriteOffProductsViewModel vm = new WriteOffProductsViewModel();
            vm.IsUnitTest = true;
            vm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(vm.CurrentClientHelper.ClientProducts.GetProductLocations(false));

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.ManageLocationTransactionsVM.ButtonSelection = ManageWriteOffProductsTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });
            // Choosing the from-location takes the AddNew responder queued above.
            vm.SelectedFromLocation = vm.Locations.Single(x => x.Description == locationFromDesc);

            vm.CurrentTransaction.SoldByStaffMemberObject = vm.CurrentUserSession.StaffMember;
            vm.CurrentTransaction.SoldByStaffMemberObject.ContactDetail = vm.CurrentClientHelper.ClientSecurity.GetContactDetail(vm.CurrentTransaction.SoldByStaffMemberObject.ContactDetailID);
            vm.CurrentTransaction.SoldByStaffResult = vm.CurrentClientHelper.ClientStaff.SearchStaffMembers(true, true).FirstOrDefault(x => x.StaffMemberID == vm.CurrentTransaction.SoldByStaffID);
            vm.SelectedTransactionLine.ProductCode = prodCode;

            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });

            // Committing the code consumes the product lookup responder.
            vm.CodeCommand.Execute(true); // Sends to default location as a to location is required

            // These values must be assigned after the code is committed in order for the previous value to be in place
            vm.SelectedTransactionLine.Quantity = quantity;
            vm.SelectedTransactionLine.Rate = rate;
            // Line totals are recalculated before the tax totals that depend on them.
            vm.SelectedTransactionLine.Recalculate();
            vm.CalculateTaxTotals();

            return vm;
        }

        protected TransferProductsViewModel Helper_TransferProductSingleItem(string prodCode, string locationFromDesc, string locationToDesc)
        {
            // Default transfer line: quantity 1 at rate 100.
            return Helper_TransferProductSingleItem(prodCode, locationFromDesc, locationToDesc, 1.0D, 100.0D);
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected TransferProductsViewModel Helper_TransferProductSingleItem(string prodCode, string locationFromDesc, string locationToDesc, double quantity, double rate)
        {
            TransferProductsViewModel vm = new TransferProductsViewModel();
            vm.IsUnitTest = true;
            vm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(vm.CurrentClientHelper.ClientProducts.GetProductLocations(false));

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.ManageLocationTransactionsVM.ButtonSelection = ManageTransferProductsTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });

            // Both locations must match exactly one description each. The from-location is set
            // first, and it takes the AddNew responder.
            vm.SelectedFromLocation = vm.Locations.Single(x => x.Description == locationFromDesc);
            vm.SelectedToLocation = vm.Locations.Single(x => x.Description == locationToDesc);

            vm.CurrentTransaction.SoldByStaffMemberObject = vm.CurrentUserSession.StaffMember;
            vm.CurrentTransaction.SoldByStaffMemberObject.ContactDetail = vm.CurrentClientHelper.ClientSecurity.GetContactDetail(vm.CurrentTransaction.SoldByStaffMemberObject.ContactDetailID);
            vm.CurrentTransaction.SoldByStaffResult = vm.CurrentClientHelper.ClientStaff.SearchStaffMembers(true, true).FirstOrDefault(x => x.StaffMemberID == vm.CurrentTransaction.SoldByStaffID);
            vm.SelectedTransactionLine.ProductCode = prodCode;

            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });

            // Committing the code consumes the product lookup responder.
            vm.CodeCommand.Execute(true); // Sends to default location as a to location is required

            // These values must be assigned after the code is committed in order for the previous value to be in place
            vm.SelectedTransactionLine.Quantity = quantity;
            vm.SelectedTransactionLine.Rate = rate;
            vm.SelectedTransactionLine.Recalculate();
            vm.CalculateTaxTotals();

            return vm;
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected ManualSaleProductsViewModel Helper_ManualSaleEditTransaction(string prodCode, string locationFromDesc)
        {
            // Opens an existing manual sale instead of adding one, so a sale must already exist.
            ManualSaleProductsViewModel vm = new ManualSaleProductsViewModel();
            vm.IsUnitTest = true;
            vm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(vm.CurrentClientHelper.ClientProducts.GetProductLocations(false));


            // Some error is left in the queue from the 'temporary' store load. Just remove it as it is not that I have to maintain backward compatibility right now.
            if (base.testUIVservice.ShowDialogResultResponders.Count > 0)
                base.testUIVservice.ShowDialogResultResponders.Dequeue();

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Picks the first listed transaction. If none exists, SelectedTransaction is null
                // and edit is still chosen.
                vm.ManageLocationTransactionsVM.SelectedTransaction = vm.ManageLocationTransactionsVM.Transactions.FirstOrDefault();
                vm.ManageLocationTransactionsVM.ButtonSelection = ManageManualSaleTransactionsViewModel.TransactionOption.EditSelected;
                return true;
            });
            vm.SilentLocationChange = false;
            vm.SelectedFromLocation = vm.Locations.Single(x => x.Description == locationFromDesc);
            vm.SelectedTransactionLine.ProductCode = prodCode;
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });
            // Indicate Data is saved
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() => { return false; });
            // Quantity and rate are not set here, so the line keeps its existing values.
            vm.CodeCommand.Execute(true); // Sends to default location as a to location is required


            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() =>
            {
                return CustomDialogResults.OK;
            });

            return vm;
        }
    
        
        protected OrderProductsViewModel Helper_OrderProductSingleItem(string prodCode, string locationToDesc, DOProduct product)
        {
            // Default order line: quantity 1 at rate 100.
            return Helper_OrderProductSingleItem(prodCode, locationToDesc, 1.0D, 100.0D, product);
        }

        /// <summary>
        /// This must be only one line for test purposes, proprietary options must shut off from the DOTransaction class if set
        /// </summary>
        /// <returns></returns>
        protected OrderProductsViewModel Helper_OrderProductSingleItem(string prodCode, string locationToDesc, double quantity, double rate, DOProduct product)
        {
            OrderProductsViewModel opvm = new OrderProductsViewModel();
            opvm.IsUnitTest = true;
            opvm.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(opvm.CurrentClientHelper.ClientProducts.GetProductLocations(false));

            // Manage transaction
            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // The order uses the shared base transaction options, not a manager type of its
                // own.
                opvm.ManageLocationTransactionsVM.ButtonSelection = ManageBaseProductsTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });
            opvm.SelectedToLocation = opvm.Locations.Single(x => x.Description == locationToDesc);
            // A new order-number generator is seeded with the transaction's current order number.
            opvm.OrderNumberVM = new AutoGenerateNumberViewModel();
            opvm.OrderNumberVM.NextAutoNumber = opvm.CurrentTransaction.OrderNumber;

            opvm.SelectedTransactionLine.ProductCode = prodCode;
            // The line type is set to an order line before the product lookup runs.
            opvm.SelectedTransactionLine.TransactionLineType = ProductTransactionLineType.OrderTransaction;

            base.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                opvm.ProductLookupVM.EntityLookup.VerifyEntityCode(prodCode);
                return true;
            });

            // CodeCommand is never executed here, so the lookup responder queued above stays in
            // the queue until a later dialog uses it.
            opvm.SelectedTransactionLine.Quantity = quantity;
            opvm.SelectedTransactionLine.Rate = rate;
            opvm.SelectedTransactionLine.Recalculate();

            // Intentionally Set the Cost
            opvm.SelectedTransactionLine.Cost = rate;

            // Tax group and rate IDs are fixed at 1 and do not depend on the product.
            opvm.SelectedTransactionLine.TaxGroupID = 1;
            opvm.SelectedTransactionLine.TaxRateID = 1;

            // Fix for unit testing
            opvm.SelectedTransactionLine.ProductIDReference = product.ProductID;

            return opvm;
        }


        #endregion
    }
}
