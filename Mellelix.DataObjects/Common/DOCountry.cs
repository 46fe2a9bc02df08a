/*
 * A country; seeded keys are fixed, such as 149 for New Zealand.
 */
namespace Mellelix.DataObjects.Common
{
    public partial class DOCountry : DOBase
    {
        public int CountryID { get; set; }
        public string Name { get; set; }
    }
}
