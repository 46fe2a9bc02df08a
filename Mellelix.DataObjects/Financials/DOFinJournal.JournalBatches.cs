namespace Mellelix.DataObjects.Financials
{
    public partial class DOFinJournal
    {
        public string Detail { get; set; }
        /// <summary>A saved journal that its batch deletes when it is saved.</summary>
        public bool IsDeleted { get; set; }
    }
}
