/*
 * Models a stock movement document, its lines and a per-type next-number record. The header holds
 * type, order number, date, the two location IDs, the posted flag and the selling staff member.
 * Setting either staff property also sets SoldByStaffID, so the ID follows whichever of the two
 * was set last with a non-null value.
 */
using System;
using System.Collections.Generic;
using Mellelix.DataObjects.Staff;

namespace Mellelix.DataObjects.Products
{
    /// <summary>A stock movement document: a sale, receipt, write-off, transfer or order, with its lines.</summary>
    public partial class DOProductTransaction : DOBase
    {
        /// <summary>
        /// Backing fields for the two staff properties; setting one does not change the other.
        /// </summary>
        private DOStaffMember soldByStaffMemberObject;
        private DOStaffMemberSearchResult soldByStaffResult;

        public int ProductTransactionID { get; set; }
        public ProductTransactionType TransactionType { get; set; }
        public string OrderNumber { get; set; }
        public DateTime TransactionDate { get; set; }
        public int LocationFromID { get; set; }
        public int LocationToID { get; set; }
        public bool IsPosted { get; set; }
        public int SoldByStaffID { get; set; }
        /// <summary>
        /// Starts as an empty list, not null, so lines can be added to a new transaction straight
        /// away.
        /// </summary>
        public List<DOProductTransactionLine> TransactionLines { get; set; } = new List<DOProductTransactionLine>();

        public DOStaffMember SoldByStaffMemberObject
        {
            get { return soldByStaffMemberObject; }
            set
            {
                soldByStaffMemberObject = value;
                // A null value clears only the object and leaves SoldByStaffID as it was.
                if (value != null)
                    SoldByStaffID = value.StaffMemberID;
            }
        }

        public DOStaffMemberSearchResult SoldByStaffResult
        {
            get { return soldByStaffResult; }
            set
            {
                soldByStaffResult = value;
                // As with SoldByStaffMemberObject: a search row sets the ID, and a null value
                // leaves the ID alone.
                if (value != null)
                    SoldByStaffID = value.StaffMemberID;
            }
        }
    }

    public partial class DOProductTransactionLine : DOBase
    {
        public int ProductTransactionLineID { get; set; }
        public int ProductTransactionID { get; set; }
        public int ProductIDReference { get; set; }
        public string ProductCode { get; set; }
        public ProductTransactionLineType TransactionLineType { get; set; }
        /// <summary>
        /// Quantity, Rate, Cost and the total are doubles, unlike the decimal quantities and costs
        /// of the stock records.
        /// </summary>
        public double Quantity { get; set; }
        public double Rate { get; set; }
        public double Cost { get; set; }
        public double TransactionLineTotal { get; set; }
        public int TaxGroupID { get; set; }
        public int TaxRateID { get; set; }

        /// <summary>Works out the line total (tax exclusive) from quantity and rate; the cost is the user's.</summary>
        public void Recalculate()
        {
            // Example: quantity 3 at rate 2.5 gives 7.5; the tax group and tax rate are not used.
            TransactionLineTotal = Quantity * Rate;
        }
    }

    /// <summary>The next number of each kind of product transaction.</summary>
    public partial class DOProductAutoNumber : DOBase
    {
        public int ProductAutoNumberID { get; set; }
        public ProductTransactionType TransactionType { get; set; }
        public int NextNumber { get; set; }
    }
}
