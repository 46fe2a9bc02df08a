using System;
using Mellelix.DataObjects.Products;

namespace Mellelix.DataObjects.Customers
{
    /// <summary>An invoice to a customer over a product transaction. A pending invoice is not posted yet.</summary>
    public partial class DOCustomerInvoice : DOBase
    {
        [Key]
        public int InvoiceID { get; set; }
        public string InvoiceNumber { get; set; }
        public int CustomerID { get; set; }
        public DateTime InvoiceDate { get; set; }
        public int JobID { get; set; }
        public int QuoteID { get; set; }
        public bool IsPending { get; set; }
        public bool IsPosted { get; set; }
        public int ChargeToContactDetailID { get; set; }
        public int DeliveryContactDetailID { get; set; }
        public int ProductTransactionID { get; set; }

        /// <summary>The invoice's transaction with its lines; stored in its own table.</summary>
        public DOProductTransaction ProductTransactionObject { get; set; }
    }

    /// <summary>A quote to a customer over a product transaction; an invoice can be made from it.</summary>
    public partial class DOCustomerQuote : DOBase
    {
        public int QuoteID { get; set; }
        public int CustomerID { get; set; }
        public DateTime QuoteDate { get; set; }
        public int JobID { get; set; }
        public int ProductTransactionID { get; set; }
        public DOProductTransaction ProductTransactionObject { get; set; }
    }
}
