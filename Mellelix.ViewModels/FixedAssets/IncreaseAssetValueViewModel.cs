/*
 * Finds an asset from the code put into EntityCode. When the command runs, it sends the entered
 * value and date to the server as an increase to that asset's cost. CurrentAsset changes only
 * through EntityCode, and each new code replaces it.
 */
using System;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Adds a value to an asset's cost from a date.</summary>
    public class IncreaseAssetValueViewModel : InfViewModelBase
    {
        private string entityCode;

        public IncreaseAssetValueViewModel()
        {
            // The wrappers are read when the command executes, so the value and date sent are
            // whatever the fields hold at that moment.
            IncreaseValueCommand = new SimpleCommand(x => CurrentClientHelper.ClientFixedAsset.IncreaseAssetValue(CurrentAsset, Value.DataValue, DateOfPurchase.DataValue));
        }

        /// <summary>The asset code; setting it finds the asset.</summary>
        public string EntityCode
        {
            get { return entityCode; }
            set
            {
                entityCode = value;
                // The lookup runs on every set, and CurrentAsset takes whatever the server returns
                // for the code.
                CurrentAsset = CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(value);
            }
        }

        public DOFixedAsset CurrentAsset { get; private set; }

        public DataWrapper<double> Value { get; } = new DataWrapper<double>();

        public DataWrapper<DateTime> DateOfPurchase { get; } = new DataWrapper<DateTime>();

        public ICommand IncreaseValueCommand { get; }
    }
}
