namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>The tax group a new product starts with.</summary>
        public int Products_DefaultTaxGroupID { get; set; } = 1;
    }
}
