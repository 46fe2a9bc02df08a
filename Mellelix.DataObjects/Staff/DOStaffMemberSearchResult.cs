namespace Mellelix.DataObjects.Staff
{
    /// <summary>One row of a staff search.</summary>
    public partial class DOStaffMemberSearchResult
    {
        public int StaffMemberID { get; set; }
        public string Name { get; set; }
    }
}
