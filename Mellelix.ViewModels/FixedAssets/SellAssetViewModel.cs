/*
 * Sells the asset in EntityResult at the value and date entered, first asking whether its
 * depreciation should be brought up to the sale date.
 */
using System;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Sells an asset.</summary>
    public class SellAssetViewModel : InfViewModelBase
    {
        public SellAssetViewModel()
        {
            SellAssetCommand = new SimpleCommand(x => SellAsset());
        }

        /// <summary>The asset being sold.</summary>
        public DOFixedAsset EntityResult { get; set; }

        public DataWrapper<double> Value { get; } = new DataWrapper<double>();

        public DataWrapper<DateTime> DateOfSale { get; } = new DataWrapper<DateTime>();

        public ICommand SellAssetCommand { get; }

        private void SellAsset()
        {
            // Any answer other than Yes, including closing the box, sells without that
            // depreciation; the sale goes ahead either way.
            bool depreciate = _messageBoxService.ShowYesNo("Bring the asset's depreciation up to the date of sale?") == CustomDialogResults.Yes;
            CurrentClientHelper.ClientFixedAsset.SellFixedAsset(EntityResult, Value.DataValue, DateOfSale.DataValue, depreciate);
        }
    }
}
