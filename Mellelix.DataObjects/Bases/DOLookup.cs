namespace Mellelix.DataObjects.Bases
{
    /// <summary>A row of a short reference list, such as the depreciation books; LookupType names the list.</summary>
    public partial class DOLookup : DOBase
    {
        public int LookupID { get; set; }
        public string LookupType { get; set; }
    }
}
