using System;

namespace Mellelix.DataObjects.Customers
{
    /// <summary>A customer. CustomerIDNatural is the number the user knows it by, given when it is first stored.</summary>
    public partial class DOCustomer : DOBase
    {
        public int CustomerID { get; set; }
        public int CustomerIDNatural { get; set; }
        public string CustomerCode { get; set; }
        public bool IsActive { get; set; }

        /// <summary>When the customer was made inactive; GlobalConstants.MinimumDate while it is active.</summary>
        public DateTime InactiveDate { get; set; }
    }

    /// <summary>A customer's budget for the period starting on BudgetDate.</summary>
    public partial class DOCustomerBudget : DOBase
    {
        public int CustomerBudgetID { get; set; }
        public int CustomerID { get; set; }
        public DateTime BudgetDate { get; set; }
    }

    /// <summary>A rate agreed with a customer.</summary>
    public partial class DOCustomerContractRate : DOBase
    {
        public int CustomerContractRateID { get; set; }
        public int CustomerID { get; set; }
    }
}
