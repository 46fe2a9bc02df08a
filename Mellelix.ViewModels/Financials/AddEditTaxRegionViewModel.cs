using System;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>Edits one tax region; a new blank one to begin with.</summary>
    public class AddEditTaxRegionViewModel : InfEditableValidatingViewModelBase
    {
        public AddEditTaxRegionViewModel()
        {
            CurrentTaxRegion = new DOFinTaxRegion();
            SaveCommand = new SimpleCommand(x => Save(), x => !String.IsNullOrWhiteSpace(CurrentTaxRegion.TaxRegion));
        }

        public DOFinTaxRegion CurrentTaxRegion { get; set; }

        public ICommand SaveCommand { get; }

        /// <summary>Stores the region; the next save adds a new one.</summary>
        private void Save()
        {
            CurrentClientHelper.ClientFinancial.SaveTaxRegion(CurrentTaxRegion);
            CurrentTaxRegion = new DOFinTaxRegion();
        }
    }
}
