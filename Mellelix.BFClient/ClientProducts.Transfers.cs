using System.Collections.Generic;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>Transfers: a saved transfer holds its quantities allocated at the from-location until it is posted.</summary>
    public partial class ClientProducts
    {
        partial void OnTransferSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines)
        {
            ReplaceAllocation(transaction.LocationFromID, lines, savedLines);
        }

        partial void PostTransferLine(DOProductTransaction transaction, DOProductTransactionLine line)
        {
            AllocateStock(line.ProductIDReference, transaction.LocationFromID, -(decimal)line.Quantity);
        }
    }
}
