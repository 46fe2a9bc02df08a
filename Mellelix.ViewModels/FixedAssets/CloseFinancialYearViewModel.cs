using System;
using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>The dialog that confirms the first day of the new financial year.</summary>
    public class CloseFinancialYearViewModel : InfViewModelBase
    {
        public DataWrapper<DateTime> NewFinancialYear { get; } = new DataWrapper<DateTime>();
    }
}
