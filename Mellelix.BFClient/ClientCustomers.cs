using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>The customer rules: customers, invoices and quotes, budgets, contract rates, back-orders and periodic charges.</summary>
    public partial class ClientCustomers
    {
        private readonly ClientHelper helper;

        public ClientCustomers(ClientHelper helper)
        {
            this.helper = helper;
        }

        #region Customers

        /// <summary>A new active customer; with persist it is stored at once and has its ids.</summary>
        public DOCustomer CreateCustomer(bool persist)
        {
            DOCustomer customer = new DOCustomer { IsActive = true, InactiveDate = GlobalConstants.MinimumDate };
            if (persist)
                SaveCustomer(customer);
            return customer;
        }

        public DOCustomer GetCustomerByCustomerIDNatural(int customerIDNatural)
        {
            return helper.Store.Query<DOCustomer>(x => x.CustomerIDNatural == customerIDNatural).SingleOrDefault();
        }

        public DOCustomer GetCustomerByCustomerIDLite(int customerID)
        {
            return helper.Store.Find<DOCustomer>(customerID);
        }

        /// <summary>The customer; it holds nothing that the lite read leaves out.</summary>
        public DOCustomer GetCustomerByCustomerIDFull(int customerID)
        {
            return GetCustomerByCustomerIDLite(customerID);
        }

        /// <summary>
        /// Stores the customer (new or existing) and returns it as stored. A new customer gets its ids. Making a
        /// customer inactive dates it today; making it active again clears the date.
        /// </summary>
        public DOCustomer SaveCustomer(DOCustomer customer)
        {
            if (!String.IsNullOrWhiteSpace(customer.CustomerCode)
                && helper.Store.Query<DOCustomer>(x => x.CustomerID != customer.CustomerID && x.CustomerCode == customer.CustomerCode).Any())
                throw new ValidationException("The customer code " + customer.CustomerCode + " is used by another customer.");

            if (customer.IsActive)
                customer.InactiveDate = GlobalConstants.MinimumDate;
            else if (customer.InactiveDate == GlobalConstants.MinimumDate)
                customer.InactiveDate = DateTime.Today;

            if (helper.Store.Find<DOCustomer>(customer.CustomerID) == null)
            {
                if (customer.CustomerIDNatural == 0)
                    customer.CustomerIDNatural = helper.Store.Query<DOCustomer>().Select(x => x.CustomerIDNatural).DefaultIfEmpty().Max() + 1;
                helper.Store.Insert(customer);
            }
            else
                helper.Store.Update(customer);
            return GetCustomerByCustomerIDLite(customer.CustomerID);
        }

        #endregion

        #region Invoices and quotes

        public DOCustomerInvoice CreateCustomerInvoice()
        {
            return new DOCustomerInvoice { InvoiceDate = DateTime.Today };
        }

        /// <summary>Stores the invoice without its transaction object; an invoice whose id is not stored is added under that id (a new one gets its id).</summary>
        public DOCustomerInvoice SaveCustomerInvoice(DOCustomerInvoice invoice)
        {
            if (invoice.ProductTransactionObject != null)
                invoice.ProductTransactionID = invoice.ProductTransactionObject.ProductTransactionID;
            DOCustomerInvoice row = (DOCustomerInvoice)invoice.Clone();
            row.ProductTransactionObject = null;
            invoice.InvoiceID = helper.Store.Save(row).InvoiceID;
            return invoice;
        }

        /// <summary>The customer's invoices, pending and posted, without their transactions.</summary>
        public List<DOCustomerInvoice> GetCustomerInvoicesByCustomerID(int customerID)
        {
            return helper.Store.Query<DOCustomerInvoice>(x => x.CustomerID == customerID);
        }

        /// <summary>
        /// Posts the invoice as one piece: posts its product transaction, stores the charge-to and delivery contacts,
        /// posts the sales to the GL (each line at its total to the cent: the gross to the customer control account, the
        /// net to sales, the tax to the tax group's sales tax account) and stores the invoice posted. Without a customer
        /// control account nothing is written.
        /// </summary>
        public DOCustomerInvoice PostCustomerInvoiceAtomic(DOCustomerInvoice invoice, DOProductTransaction transaction, DOContactDetail chargeTo, DOContactDetail delivery)
        {
            DOApplicationSetting settings = helper.ClientSecurity.GetApplicationSettings();
            if (helper.Store.Find<DOFinAccountGL>(settings.Financials_CtlLnkCustomerControl) == null)
                throw new ValidationException("The customer control account is not set up.");

            helper.ClientProducts.PostProductTransaction(transaction);
            invoice.ProductTransactionObject = transaction;
            invoice.ChargeToContactDetailID = helper.ClientSecurity.SaveContactDetail(chargeTo).ContactDetailID;
            invoice.DeliveryContactDetailID = helper.ClientSecurity.SaveContactDetail(delivery).ContactDetailID;

            List<DOFinJournal> journals = new List<DOFinJournal>();
            List<DOFinTaxDetail> taxDetails = new List<DOFinTaxDetail>();
            foreach (DOProductTransactionLine line in transaction.TransactionLines.Where(x => x.TransactionLineTotal != 0))
            {
                double tax = helper.ClientFinancial.CalculateTax(line.TaxGroupID, TaxModeType.Exclusive, Math.Round(line.TransactionLineTotal, 2), out double net);
                journals.Add(new DOFinJournal { AccountID = settings.Financials_CtlLnkCustomerControl, Debit = Math.Round(net + tax, 2) });
                journals.Add(new DOFinJournal { AccountID = settings.Financials_CtlLnkSales, Credit = net });
                journals.Add(new DOFinJournal { AccountID = helper.ClientFinancial.TaxAccountID(line.TaxGroupID, true), Credit = tax });
                taxDetails.Add(new DOFinTaxDetail { TaxGroupID = line.TaxGroupID, TaxDate = invoice.InvoiceDate, TotalAmount = Math.Round(net + tax, 2), TaxAmount = tax });
            }
            if (journals.Count > 0)
            {
                int auditNum = helper.ClientFinancial.PostJournals(journals);
                foreach (DOFinTaxDetail taxDetail in taxDetails)
                {
                    taxDetail.AuditNum = auditNum;
                    helper.Store.Insert(taxDetail);
                }
            }

            invoice.IsPending = false;
            invoice.IsPosted = true;
            return SaveCustomerInvoice(invoice);
        }

        /// <summary>Moves a pending invoice to another customer.</summary>
        public void SwapCustomerPendingInvoice(int invoiceID, int newCustomerID)
        {
            DOCustomerInvoice invoice = helper.Store.Find<DOCustomerInvoice>(invoiceID);
            if (invoice == null || !invoice.IsPending)
                throw new ValidationException("Only a pending invoice can be moved to another customer.");
            invoice.CustomerID = newCustomerID;
            helper.Store.Update(invoice);
        }

        /// <summary>A new, unsaved quote dated today, with a new sale transaction.</summary>
        public DOCustomerQuote CreateCustomerQuote()
        {
            return new DOCustomerQuote
            {
                QuoteDate = DateTime.Today,
                ProductTransactionObject = new DOProductTransaction { TransactionType = ProductTransactionType.ManualSale, TransactionDate = DateTime.Now }
            };
        }

        /// <summary>Makes and stores a pending invoice, dated today, for the quote's customer, job and transaction.</summary>
        public DOCustomerInvoice CreateInvoiceFromQuote(DOCustomerQuote quote)
        {
            DOCustomerInvoice invoice = CreateCustomerInvoice();
            invoice.CustomerID = quote.CustomerID;
            invoice.JobID = quote.JobID;
            invoice.QuoteID = quote.QuoteID;
            invoice.ProductTransactionID = quote.ProductTransactionID;
            invoice.ProductTransactionObject = quote.ProductTransactionObject;
            invoice.IsPending = true;
            return SaveCustomerInvoice(invoice);
        }

        #endregion

        #region Budgets, contract rates and back-orders

        public DOCustomerBudget CreateCustomerBudget(int customerId, DateTime budgetDate)
        {
            return new DOCustomerBudget { CustomerID = customerId, BudgetDate = budgetDate.Date };
        }

        public DOCustomerBudget SaveCustomerBudget(DOCustomerBudget budget)
        {
            return helper.Store.Save(budget);
        }

        public DOCustomerBudget GetCustomerBudget(int customerId, DateTime budgetDate)
        {
            return helper.Store.Query<DOCustomerBudget>(x => x.CustomerID == customerId && x.BudgetDate == budgetDate.Date).SingleOrDefault();
        }

        public DOCustomerContractRate CreateCustomerContractRate(int customerID)
        {
            return new DOCustomerContractRate { CustomerID = customerID };
        }

        /// <summary>The balances whose back-ordered quantity can be filled, at least in part, from free stock.</summary>
        public IList<DOProductBalance> GenerateFillableBackorders()
        {
            return helper.Store.Query<DOProductBalance>(x => x.BackOrder > 0 && x.InStockQuantity - x.Allocated > 0);
        }

        #endregion

        #region Periodic charges

        /// <summary>A new, unsaved charge against the entity, due today.</summary>
        public DOPeriodicCharge CreatePeriodicCharge(PeriodicChargeEntityType entityType, int entityID)
        {
            return new DOPeriodicCharge { EntityType = entityType, EntityID = entityID, NextDueDate = DateTime.Today };
        }

        public DOPeriodicCharge SavePeriodicCharge(DOPeriodicCharge periodicCharge)
        {
            return helper.Store.Save(periodicCharge);
        }

        public List<DOPeriodicCharge> GetPeriodicChargesByEntity(PeriodicChargeEntityType entityType, int entityID)
        {
            return helper.Store.Query<DOPeriodicCharge>(x => x.EntityType == entityType && x.EntityID == entityID);
        }

        public DOPeriodicCharge GetPeriodicChargeByPeriodicChargeID(int periodicChargeID)
        {
            return helper.Store.Find<DOPeriodicCharge>(periodicChargeID);
        }

        public void DeletePeriodicCharge(int periodicChargeID)
        {
            helper.Store.Delete(new DOPeriodicCharge { PeriodicChargeID = periodicChargeID });
        }

        #endregion
    }
}
