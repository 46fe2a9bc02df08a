using Mellelix.DataObjects.Security;
using Mellelix.DataObjects.Staff;

namespace Mellelix.DataObjects.Transient
{
    /// <summary>The signed-in user: staff member and module flags.</summary>
    public class UserSession
    {
        public DOUser User { get; set; }
        public DOStaffMember StaffMember { get; set; }
        public bool HasModuleFinancials { get; set; }
    }
}
