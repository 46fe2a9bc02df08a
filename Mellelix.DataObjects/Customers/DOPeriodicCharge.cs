using System;

namespace Mellelix.DataObjects.Customers
{
    /// <summary>What a periodic charge's EntityID points at.</summary>
    public enum PeriodicChargeEntityType
    {
        Customer
    }

    /// <summary>A charge raised against an entity each period, to a GL account, next on NextDueDate.</summary>
    public partial class DOPeriodicCharge : DOBase
    {
        public int PeriodicChargeID { get; set; }
        public PeriodicChargeEntityType EntityType { get; set; }
        public int EntityID { get; set; }
        public int GLAccountID { get; set; }
        public DateTime NextDueDate { get; set; }
    }
}
