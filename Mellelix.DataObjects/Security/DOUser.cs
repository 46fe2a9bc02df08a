/*
 * A login account: its username and password, the staff member it belongs to, and whether it has
 * the financials module.
 */
namespace Mellelix.DataObjects.Security
{
    public partial class DOUser : DOBase
    {
        public int UserID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int StaffMemberID { get; set; }
        public bool HasModuleFinancials { get; set; }
    }
}
