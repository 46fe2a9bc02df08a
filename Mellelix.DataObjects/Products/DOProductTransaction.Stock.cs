using System.Collections.Generic;

namespace Mellelix.DataObjects.Products
{
    public partial class DOProductTransactionLine
    {
        /// <summary>The serial numbers of the line's units.</summary>
        public List<string> SerialNumbers { get; set; } = new List<string>();
    }
}
