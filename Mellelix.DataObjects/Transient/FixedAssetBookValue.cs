namespace Mellelix.DataObjects.Transient
{
    /// <summary>An asset's book value in one depreciation book; once it is sold, the gain or loss on the sale.</summary>
    public class FixedAssetBookValue
    {
        public double CurrentBookValue { get; set; }
        public double GainOnSale { get; set; }
        public double LossOnSale { get; set; }
    }
}
