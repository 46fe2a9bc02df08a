/*
 * Edits the exchange rate of one rate record. Setting CurrencyRate copies its rate into
 * ExchangeRate for editing, and OK writes the edited value back to the record, saves it and
 * closes.
 */
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Common;

namespace Mellelix.ViewModels
{
    /// <summary>Corrects a stored exchange rate.</summary>
    public class EditCurrencyRateViewModel : InfEditableValidatingViewModelBase
    {
        private DOCurrencyRate currencyRate;

        public EditCurrencyRateViewModel()
        {
            // OK stays disabled until a rate record has been set.
            OKCommand = new SimpleCommand(x => OK(), x => CurrencyRate != null);
        }

        /// <summary>The rate edited; its exchange rate is offered for editing.</summary>
        public DOCurrencyRate CurrencyRate
        {
            get { return currencyRate; }
            set
            {
                currencyRate = value;
                ExchangeRate = value.ExchangeRate;
                NotifyPropertyChanged(nameof(CurrencyRate));
            }
        }

        public double ExchangeRate { get; set; }

        public ICommand OKCommand { get; }

        private void OK()
        {
            // The record itself changes only here, so closing without OK leaves it as it was.
            CurrencyRate.ExchangeRate = ExchangeRate;
            CurrentClientHelper.ClientFinancial.SaveCurrencyRate(CurrencyRate);
            RaiseCloseRequest(true);
        }
    }
}
