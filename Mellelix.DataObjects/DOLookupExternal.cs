namespace Mellelix.DataObjects
{
    /// <summary>The lists of user-maintained lookup values.</summary>
    public enum LookupExternal
    {
        ProductPromosUsed
    }

    /// <summary>One value of a user-maintained lookup list.</summary>
    public partial class DOLookupExternal : DOBase
    {
        [Key]
        public int LookupID { get; set; }
        public LookupExternal LookupType { get; set; }
        public string Description { get; set; }
    }
}
