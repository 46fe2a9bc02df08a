/*
 * Holds one stock location's key, its description and whether it is marked deleted.
 */
namespace Mellelix.DataObjects.Products
{
    /// <summary>A place that holds stock.</summary>
    public partial class DOProductLocation : DOBase
    {
        public int ProductLocationID { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
    }
}
