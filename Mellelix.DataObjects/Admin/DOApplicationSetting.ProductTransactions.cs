namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>A posted receipt makes its unit cost the product's latest purchase cost.</summary>
        public bool Products_UpdateLatestCost { get; set; } = true;
    }
}
