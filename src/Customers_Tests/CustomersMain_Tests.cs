/*
 * Tests the customer client API end to end through view models: creating and finding customers,
 * posting invoices, budgets, backorders, contract rates, quotes, periodic charges, active status
 * and moving a pending invoice to another customer. Before every test, Initialize builds fresh
 * view models and an invoice shell, then saves a new customer into _customerViewModel, whose IDs
 * most tests reuse. Most tests call CurrentClientHelper.ClientCustomers to create or change an
 * object, save it, read it back by ID and assert that it is present or absent. The posting tests
 * first save a new GL account as the customer control setting, then post. Location, product,
 * transaction and GL helpers come from CommonTestBase.
 */
using System;
using System.Collections.Generic;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Assert = Microsoft.VisualStudio.TestTools.UnitTesting.Assert;
using System.Linq;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Customers;
using Mellelix.CommonUtilities;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Financials;

namespace Mellelix.Tests.Customers_Tests
{
    [TestClass]
    public class CustomersMain_Tests : Bases.CommonTestBase
    {
        /// <summary>
        /// Holds the customer built in Initialize; its CurrentCustomer supplies the CustomerID and
        /// CustomerIDNatural that most tests look up.
        /// </summary>
        private AddEditCustomerViewModel _customerViewModel;
        private CustomerEnterInvoiceViewModel _customerEnterInvoiceViewModel;
        private ManageBaseProductsTransactionsViewModel _manageBaseProductsTransactionsViewModel;
        /// <summary>
        /// Created empty in Initialize for every test, but only the posting tests fill in its
        /// customer and product transaction.
        /// </summary>
        private DOCustomerInvoice _currentInvoice;
        private AddEditPeriodicChargeViewModel _periodicChargeViewModel;
        /// <summary>
        /// This and _deliveryVM only carry the charge-to and delivery contact details that the
        /// first posting test passes to PostCustomerInvoiceAtomic.
        /// </summary>
        private ProductLocationContactViewModel _chargeToVM;
        private ProductLocationContactViewModel _deliveryVM;

        /// <summary>
        /// Backing store for the TestContext property, which MSTest assigns before the tests run.
        /// </summary>
        private TestContext testContextInstance;

        [TestInitialize]
        public override void Initialize()
        {
            // Base setup runs first, so its helpers and location data are ready before any view
            // model or Helper_ call below uses them.
            base.Initialize();
            _customerViewModel = new AddEditCustomerViewModel();
            _customerEnterInvoiceViewModel = new CustomerEnterInvoiceViewModel();
            _chargeToVM = new ProductLocationContactViewModel();
            _deliveryVM = new ProductLocationContactViewModel();
            // The invoice shell comes from the enter-invoice view model's client helper, and no
            // customer is set on it yet.
            _currentInvoice = _customerEnterInvoiceViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerInvoice();
            _periodicChargeViewModel = new AddEditPeriodicChargeViewModel();
            var dL = Helper_Get_ProductLocation(locationNameOfChristchurch);
            _manageBaseProductsTransactionsViewModel = new ManageBaseProductsTransactionsViewModel(dL);
            // Passing persist true saves the customer, so lookups by CustomerID and
            // CustomerIDNatural in the tests can find it.
            BuildNewCustomer(_customerViewModel, null, true);
        }

        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        /// <summary>
        /// Uses the given customer, or asks ClientCustomers.CreateCustomer(persist) for a new one
        /// when it is null, and makes it vm.CurrentCustomer; every call in this file passes null,
        /// so each call produces a new customer.
        /// </summary>
        private void BuildNewCustomer(AddEditCustomerViewModel vm, DOCustomer customer, bool persist)
        {
            if (customer == null)
            {
                customer = vm.CurrentClientHelper.ClientCustomers.CreateCustomer(persist);
            }
            vm.CurrentCustomer = customer;
        }

        [TestMethod]
        public void CreateCustomer_CustomerAdded_IsTrue()
        {
            // This replaces the customer from Initialize with a second saved one, so the lookup
            // below checks the newest customer.
            BuildNewCustomer(_customerViewModel, null, true);

            var newCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);

            Assert.IsNotNull(newCustomer, string.Format("Customer with CustomerIDNatural of {0} was not saved.", _customerViewModel.CurrentCustomer.CustomerIDNatural));
        }

        [TestMethod]
        public void CreateCustomer_CustomerAdded_IsFalse()
        {
            // With persist false, the test expects CreateCustomer to return a customer that a
            // lookup by natural ID cannot find.
            BuildNewCustomer(_customerViewModel, null, false);

            var newCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);

            // A non-null result here means CreateCustomer(false) still wrote the customer.
            Assert.IsNull(newCustomer, string.Format("Customer with CustomerIDNatural of {0} was saved to the database but should not have been", _customerViewModel.CurrentCustomer.CustomerIDNatural));
        }

        #region Customer Tests
        [TestMethod]
        public void GetCustomerByCustomerIDFull_CustomerExists_IsTrue()
        {
            // Looks up the customer saved in Initialize; only the presence of a result is checked,
            // not its contents.
            var CheckCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDFull(_customerViewModel.CurrentCustomer.CustomerID);

            Assert.IsNotNull(CheckCustomer, string.Format("Customer with CustomerID of {0} was not found in the database", _customerViewModel.CurrentCustomer.CustomerID));
        }

        [TestMethod]
        public void GetCustomerByCustomerIDLite_CustomerExists_IsTrue()
        {
            // Same check through the Lite lookup, which also only has to return something for the
            // saved CustomerID.
            var CheckCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDLite(_customerViewModel.CurrentCustomer.CustomerID);

            Assert.IsNotNull(CheckCustomer, string.Format("Customer with CustomerID of {0} was not found in the database", _customerViewModel.CurrentCustomer.CustomerID));
        }
        #endregion

        #region CustomerProductTransaction Tests
        [TestMethod]
        public void PostCustomerInvoiceAtomic_CustomerInvoicePosted_IsTrue()
        {
            // Builds a product transaction for the Christchurch location and attaches it to the
            // invoice shell along with the Initialize customer.
            var dL = Helper_Get_ProductLocation(locationNameOfChristchurch);
            var productTransaction = Helper_Get_ProductTransaction(dL);

            _currentInvoice.CustomerID = _customerViewModel.CurrentCustomer.CustomerID;
            _currentInvoice.ProductTransactionObject = productTransaction;
            // Each contact detail is a new, empty object from ClientSecurity; nothing is filled in
            // before posting.
            _chargeToVM.ContactDetail = _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.CreateContactDetail();
            _deliveryVM.ContactDetail = _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.CreateContactDetail();

            var newGL = Helper_AddGLAccount();
            // A new GL account becomes the customer control setting, and the settings are saved
            // before the post below.
            _customerEnterInvoiceViewModel.CurrentApplicationSettingContext.Financials_CtlLnkCustomerControl = newGL.AccountID;
            _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(_customerEnterInvoiceViewModel.CurrentApplicationSettingContext);

            var customerinvoice = _customerEnterInvoiceViewModel.CurrentClientHelper.ClientCustomers.PostCustomerInvoiceAtomic(_currentInvoice, productTransaction, _chargeToVM.ContactDetail, _deliveryVM.ContactDetail);

            // Only a non-null returned invoice is checked; no journal amounts are compared.
            Assert.IsNotNull(customerinvoice, string.Format("CustomerInvoice with InvoiceID of {0} was not found in the database", _currentInvoice.InvoiceID));
        }

        [TestMethod]
        public void PostCustomerInvoiceAtomic_PartCentLine_JournalsBalance()
        {
            var productTransaction = Helper_Get_ProductTransaction(Helper_Get_ProductLocation(locationNameOfChristchurch));
            var product = Helper_AddProduct("KTL-200", "Kettle");
            // 2.5 x 13.99 is 34.975: a line total that is not a whole number of cents.
            var line = new DOProductTransactionLine { ProductIDReference = product.ProductID, ProductCode = product.ProductCode, TaxGroupID = product.TaxGroupID, Quantity = 2.5, Rate = 13.99 };
            line.Recalculate();
            productTransaction.TransactionLines.Add(line);
            _currentInvoice.CustomerID = _customerViewModel.CurrentCustomer.CustomerID;
            var controlGL = Helper_AddGLAccount();
            // As in the first posting test, a fresh control account is saved in the settings
            // before posting.
            _customerEnterInvoiceViewModel.CurrentApplicationSettingContext.Financials_CtlLnkCustomerControl = controlGL.AccountID;
            _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(_customerEnterInvoiceViewModel.CurrentApplicationSettingContext);

            _customerEnterInvoiceViewModel.CurrentClientHelper.ClientCustomers.PostCustomerInvoiceAtomic(_currentInvoice, productTransaction,
                _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.CreateContactDetail(), _customerEnterInvoiceViewModel.CurrentClientHelper.ClientSecurity.CreateContactDetail());

            // Debits equal credits to the cent, across every account posted to.
            var clientFinancial = _customerEnterInvoiceViewModel.CurrentClientHelper.ClientFinancial;
            // Collects transactions for every GL account posted from one day before now to one day
            // after, so the window includes this post and any other posting made in the same
            // window.
            var journals = clientFinancial.GetGLAccounts().SelectMany(x => clientFinancial.GetAccountTransactionsByDatePosted(x.AccountID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true)).ToList();
            // Each amount is cast to decimal before summing, so the totals compare exactly; if one
            // side held 34.98 and the other 34.97, the sums would differ by 0.01 and the test
            // would fail.
            Assert.AreEqual(journals.Sum(x => (decimal)x.Debit), journals.Sum(x => (decimal)x.Credit));
        }
        #endregion

        #region CustomerBudget Tests
        [TestMethod]
        public void CustomerBudgetCreateSaveRetrive_CustomerBudgetCreateSaveRetrive_Successfull()
        {
            var startDate = new DateTime(2014, 4, 1);
            // Creates a budget for the Initialize customer at a fixed start date; the same
            // customer ID and date are used to read it back.
            var customerBudget = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerBudget(customerId: _customerViewModel.CurrentCustomer.CustomerID, budgetDate: startDate);
            Assert.IsNotNull(customerBudget, string.Format("Could not create a budget for customer with CustomerId of {0} ", _customerViewModel.CurrentCustomer.CustomerID));

            _customerViewModel.CurrentClientHelper.ClientCustomers.SaveCustomerBudget(customerBudget);

            // Reading back with the same key after SaveCustomerBudget shows that the save
            // round-trips; a null here means the save or the lookup failed.
            customerBudget = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerBudget(customerId: _customerViewModel.CurrentCustomer.CustomerID, budgetDate: startDate);
            Assert.IsNotNull(customerBudget, string.Format("Could not retrive a budget for customer with CustomerId of {0} ", _customerViewModel.CurrentCustomer.CustomerID));
        }
        #endregion CustomerBudget Tests

        #region CustomerBackorder Tests
        [TestMethod]
        public void CreateCustomerBackorder_CustomerBackorderCreated_IsTrue()
        {
            // GenerateFillableBackorders takes no customer, so this test does not depend on the
            // customer from Initialize.
            var CreateCustomerBackorder = _customerViewModel.CurrentClientHelper.ClientCustomers.GenerateFillableBackorders();

            // Any non-null result passes, whatever it contains.
            Assert.IsNotNull(CreateCustomerBackorder);
        }
        #endregion CustomerBackorder Tests

        #region CustomerContractRate Tests
        [TestMethod]
        public void CreateCustomerContractRate_CustomerContractRateCreated_IsTrue()
        {
            // Only checks that a contract rate object is returned for the Initialize customer; it
            // is not saved or read back.
            var CreateCustomerContractRate = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerContractRate(_customerViewModel.CurrentCustomer.CustomerID);

            Assert.IsNotNull(CreateCustomerContractRate, string.Format("Could not create a contract rate for customer with CustomerId of {0} ", _customerViewModel.CurrentCustomer.CustomerID));
        }
        #endregion CustomerContractRate Tests

        #region CustomerInvoice Tests
        [TestMethod]
        public void CreateCustomerInvoice_CustomerInvoiceCreated_IsTrue()
        {
            // CreateCustomerInvoice takes no customer argument, so the customer ID in the message
            // is for context only.
            var CreateCustomerInvoice = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerInvoice();

            Assert.IsNotNull(CreateCustomerInvoice, string.Format("Could not create an invoice for customer with CustomerId of {0} ", _customerViewModel.CurrentCustomer.CustomerID));
        }
        #endregion CustomerInvoice Tests

        #region CustomerQuote Tests
        [TestMethod]
        public void CreateCustomerQuote_CustomerQuoteCreated_IsTrue()
        {
            // As with the invoice, the quote is created with no customer argument and is not
            // saved.
            var CreateCustomerQuote = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerQuote();

            Assert.IsNotNull(CreateCustomerQuote, string.Format("Could not create a quote for customer with CustomerId of {0} ", _customerViewModel.CurrentCustomer.CustomerID));
        }

        [TestMethod]
        public void CreateInvoiceFromQuote_InvoiceFromQuoteCreated_IsTrue()
        {
            // Builds a quote for the Initialize customer, then uses its JobID to find the invoice
            // created from it.
            var createCustomerQuote = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerQuote();
            createCustomerQuote.CustomerID = _customerViewModel.CurrentCustomer.CustomerID;

            // Clears the lines on the quote's own transaction object; that object is replaced by
            // the helper's transaction further down.
            createCustomerQuote.ProductTransactionObject.TransactionLines = new List<DOProductTransactionLine>();

            // The JobID is a marker: it is the only field used below to pick out the invoice made
            // from this quote.
            createCustomerQuote.JobID = 1999;

            var dL = Helper_Get_ProductLocation(locationNameOfChristchurch);
            var productTransaction = Helper_Get_ProductTransaction(dL);

            // Both the ID and the object are set from the same transaction, so the two stay in
            // agreement.
            createCustomerQuote.ProductTransactionID = productTransaction.ProductTransactionID;
            createCustomerQuote.ProductTransactionObject = productTransaction;

            // Sets the quote date to the same GlobalConstants.MinimumDate value that the
            // inactive-customer tests treat as unset.
            createCustomerQuote.QuoteDate = GlobalConstants.MinimumDate;

            _customerViewModel.CurrentClientHelper.ClientCustomers.CreateInvoiceFromQuote(createCustomerQuote);

            var customerInvoices = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerInvoicesByCustomerID(_customerViewModel.CurrentCustomer.CustomerID);

            // SingleOrDefault throws if more than one invoice for this customer has the marker
            // JobID; the customer from Initialize starts with none.
            var invoice = customerInvoices.SingleOrDefault(x => x.JobID.Equals(createCustomerQuote.JobID));

            Assert.IsNotNull(invoice, string.Format("Could not create an invoice from the quote with with QuoteID of {0} ", createCustomerQuote.QuoteID));
        }
        #endregion CustomerQuote Tests

        #region CustomerPeriodic Tests
        [TestMethod]
        public void CreatePeriodicCharge_ChargeCreated_IsTrue()
        {
            // Only checks that a charge object is returned for the customer entity; it is not
            // saved.
            var CreatePeriodicCharge = _customerViewModel.CurrentClientHelper.ClientCustomers.CreatePeriodicCharge(PeriodicChargeEntityType.Customer, _customerViewModel.CurrentCustomer.CustomerID);

            Assert.IsNotNull(CreatePeriodicCharge, string.Format("Could not create a periodic charge  for customer with of CustomerID {0} ", _customerViewModel.CurrentCustomer.CustomerID));
        }

        [TestMethod]
        public void DeletePeriodicCharge_ChargeDeleted_IsTrue()
        {
            // Creates a charge, saves it with a GL account and today's due date, then finds it,
            // deletes it and expects a lookup by ID to return null.
            var periodicCharge = _customerViewModel.CurrentClientHelper.ClientCustomers.CreatePeriodicCharge(PeriodicChargeEntityType.Customer, _customerViewModel.CurrentCustomer.CustomerID);

            var newGL = Helper_AddGLAccount();
            if (periodicCharge != null)
            {
                periodicCharge.GLAccountID = newGL.AccountID;

                // The due date of today is the key used below to pick this charge out of the
                // customer's charges.
                periodicCharge.NextDueDate = DateTime.Today;
                _customerViewModel.CurrentClientHelper.ClientCustomers.SavePeriodicCharge(periodicCharge);
            }

            var periodicCharges = _customerViewModel.CurrentClientHelper.ClientCustomers.GetPeriodicChargesByEntity(PeriodicChargeEntityType.Customer, _customerViewModel.CurrentCustomer.CustomerID);

            // SingleOrDefault throws if two of this customer's charges are due today; the fresh
            // customer has only the one saved above.
            var checkperiodicCharge = periodicCharges.SingleOrDefault(x => x.NextDueDate.Equals(DateTime.Today));

            Assert.IsNotNull(checkperiodicCharge, string.Format("Could not create a periodic charge  for customer with of CustomerID {0} ", _customerViewModel.CurrentCustomer.CustomerID));

            if (checkperiodicCharge != null)
            {
                _customerViewModel.CurrentClientHelper.ClientCustomers.DeletePeriodicCharge(checkperiodicCharge.PeriodicChargeID);
            }
            // Looks the charge up by its ID after the delete; a null result is the success case.
            var secondCheckPerCharge = _customerViewModel.CurrentClientHelper.ClientCustomers.GetPeriodicChargeByPeriodicChargeID(checkperiodicCharge.PeriodicChargeID);

            Assert.IsNull(secondCheckPerCharge, string.Format("Could not delete periodic charge with a PeriodicChargeID {0} ", checkperiodicCharge.PeriodicChargeID));
        }
        #endregion CustomerPeriodic Tests

        #region Customer Create Tests
        [TestMethod]
        public void SetCustomerAsInactive_CheckInactiveDateSet()
        {
            // Saves a new customer, checks that its InactiveDate starts at the MinimumDate value,
            // saves it as inactive and expects the save to set the date.
            BuildNewCustomer(_customerViewModel, null, true);

            var oldCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);

            if (oldCustomer != null)
            {
                // MinimumDate stands for "no inactive date"; any other value before the save means
                // the test cannot show that the save set it.
                if (oldCustomer.InactiveDate != GlobalConstants.MinimumDate)
                {
                    Assert.Fail("Customer inactive date was already set");
                }
                oldCustomer.IsActive = false;
                // Gives the customer a new, distinct code before the save.
                oldCustomer.CustomerCode = System.Guid.NewGuid().ToString();

                _customerViewModel.CurrentClientHelper.ClientCustomers.SaveCustomer(oldCustomer);
                var savedCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);
                // Re-reads the customer by natural ID, so the check sees the stored values rather
                // than the local object.
                Assert.IsTrue(!savedCustomer.IsActive && savedCustomer.InactiveDate != GlobalConstants.MinimumDate, "Customer is active or inactive date is not set");
            }
            else
            {
                Assert.Fail("Customer was not saved.");
            }
        }

        [TestMethod]
        public void SetCustomerAsInactive_CheckInactiveDateCleared()
        {
            // Same start as the test above, then sets the customer active again and expects the
            // inactive date to go back to MinimumDate.
            BuildNewCustomer(_customerViewModel, null, true);

            var oldCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);

            if (oldCustomer != null)
            {
                if (oldCustomer.InactiveDate != GlobalConstants.MinimumDate)
                {
                    Assert.Fail("Customer inactive date was already set");
                }
                oldCustomer.IsActive = false;
                oldCustomer.CustomerCode = System.Guid.NewGuid().ToString();

                _customerViewModel.CurrentClientHelper.ClientCustomers.SaveCustomer(oldCustomer);
                var savedCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerByCustomerIDNatural(_customerViewModel.CurrentCustomer.CustomerIDNatural);
                // These two checks confirm that the inactive save worked before the reversal is
                // tested.
                if (savedCustomer.InactiveDate == GlobalConstants.MinimumDate)
                {
                    Assert.Fail("Customer has not had inactive date set");
                }
                if (savedCustomer.IsActive)
                {
                    Assert.Fail("Customer is not inactive");
                }
                savedCustomer.IsActive = true;

                // Asserts on the object that SaveCustomer returns rather than re-reading the
                // customer.
                var savedCustomer1 = _customerViewModel.CurrentClientHelper.ClientCustomers.SaveCustomer(savedCustomer);
                Assert.IsTrue(savedCustomer1.IsActive && savedCustomer1.InactiveDate == GlobalConstants.MinimumDate);
            }
            else
            {
                Assert.Fail("Customer was not saved.");
            }

            Assert.IsNotNull(oldCustomer, string.Format("Customer with CustomerIDNatural of {0} was not saved.", _customerViewModel.CurrentCustomer.CustomerIDNatural));
        }
        #endregion Customer Create Tests

        #region Customer Swap Pending
        [TestMethod]
        public void SwapCustomerPendingInvoice_CustomerPendingInvoiceSwaped_IsTrue()
        {
            // Saves a pending invoice for the Initialize customer, moves it to a second saved
            // customer, then checks both customers' invoice lists.
            var dL = Helper_Get_ProductLocation(locationNameOfChristchurch);
            var productTransaction = Helper_Get_ProductTransaction(dL);

            var pendingInvoice = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomerInvoice();
            pendingInvoice.InvoiceID = 1;
            pendingInvoice.CustomerID = _customerViewModel.CurrentCustomer.CustomerID;
            // A random five-character invoice number keeps each run's invoice number distinct.
            pendingInvoice.InvoiceNumber = Helper_GenerateRandomString(5, true);
            pendingInvoice.IsPending = true;
            pendingInvoice.ProductTransactionID = productTransaction.ProductTransactionID;
            pendingInvoice.ProductTransactionObject = productTransaction;

            // The lookups below use the InvoiceID on the invoice returned by this save.
            var savedCustomerInvoice = _customerViewModel.CurrentClientHelper.ClientCustomers.SaveCustomerInvoice(pendingInvoice);

            var newCustomer = _customerViewModel.CurrentClientHelper.ClientCustomers.CreateCustomer(true);

            // The swap takes only the invoice ID and the receiving customer's ID; the current
            // owner is not passed.
            _customerViewModel.CurrentClientHelper.ClientCustomers.SwapCustomerPendingInvoice(savedCustomerInvoice.InvoiceID, newCustomer.CustomerID);

            var receiverInvoices = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerInvoicesByCustomerID(newCustomer.CustomerID);
            var receiverInvoice = receiverInvoices.SingleOrDefault(x => x.InvoiceID.Equals(savedCustomerInvoice.InvoiceID));
            var ownerInvoices = _customerViewModel.CurrentClientHelper.ClientCustomers.GetCustomerInvoicesByCustomerID(_customerViewModel.CurrentCustomer.CustomerID);
            var ownerInvoice = ownerInvoices.SingleOrDefault(x => x.InvoiceID.Equals(savedCustomerInvoice.InvoiceID));
            string message = string.Format("Customer Invoice # {0} could not be swapped from Customer with ID of: '{1}' to Customer with ID of: {2})", savedCustomerInvoice.InvoiceNumber,
                _customerViewModel.CurrentCustomer.CustomerID,
                newCustomer.CustomerID);
            // Both checks must hold: the invoice is gone from the original customer's invoices and
            // present in the new customer's invoices.
            Assert.IsNull(ownerInvoice, message);
            Assert.IsNotNull(receiverInvoice, message);
        }
        #endregion
    }
}
