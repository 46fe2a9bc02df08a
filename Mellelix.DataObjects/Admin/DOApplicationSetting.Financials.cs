namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>Foreign currencies can be set up and used.</summary>
        public bool System_MultiCurrencyActive { get; set; }
    }
}
