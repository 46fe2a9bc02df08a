/*
 * A person's name; ClientStaff joins FirstName and LastName for display.
 */
namespace Mellelix.DataObjects
{
    public partial class DOContactDetail : DOBase
    {
        public int ContactDetailID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
