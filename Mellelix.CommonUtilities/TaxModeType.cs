namespace Mellelix.CommonUtilities
{
    /// <summary>How an amount carries its tax. Each mode goes by several names, which share its value.</summary>
    public enum TaxModeType
    {
        /// <summary>No tax is worked out on the amount.</summary>
        None = 0,
        Exempt = None,

        /// <summary>The amount includes the tax.</summary>
        Inclusive = 1,
        Include = Inclusive,
        Incl = Inclusive,
        TaxInclusive = Inclusive,
        TaxIncusive = Inclusive,

        /// <summary>The tax is added on top of the amount.</summary>
        Exclusive = 2,
        TaxExclusive = Exclusive,
        TaxAdd = Exclusive
    }
}
