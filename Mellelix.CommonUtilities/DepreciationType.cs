namespace Mellelix.CommonUtilities
{
    /// <summary>How an asset is depreciated: straight line (on cost) or diminishing value (on book value).</summary>
    public enum DepreciationType
    {
        SL,
        DV
    }
}
