/*
 * A staff member, with its contact details both as an ID and as a loaded object.
 */
namespace Mellelix.DataObjects.Staff
{
    public partial class DOStaffMember : DOBase
    {
        public int StaffMemberID { get; set; }
        public int ContactDetailID { get; set; }
        public DOContactDetail ContactDetail { get; set; }
    }
}
