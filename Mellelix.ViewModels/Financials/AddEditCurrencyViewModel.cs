using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Common;

namespace Mellelix.ViewModels
{
    /// <summary>Sets a currency up, or updates it, with a new exchange rate.</summary>
    public class AddEditCurrencyViewModel : InfEditableValidatingViewModelBase
    {
        public AddEditCurrencyViewModel()
        {
            Currencies = CurrentClientHelper.ClientFinancial.GetCurrencies(false);
            OKCommand = new SimpleCommand(x => OK(), x => SelectedCurrency != null);
        }

        /// <summary>Under test no view waits for the close request: the caller closes the dialog itself.</summary>
        public bool IsTestMode { get; set; }

        public List<DOCurrency> Currencies { get; }

        public DOCurrency SelectedCurrency { get; set; }

        public double ExchangeRate { get; set; }

        public bool IsManualRate { get; set; }

        /// <summary>The new rate; made on OK when none is given.</summary>
        public DOCurrencyRate CurrencyRate { get; set; }

        public ICommand OKCommand { get; }

        private void OK()
        {
            if (!CurrentApplicationSettingContext.System_MultiCurrencyActive)
            {
                _messageBoxService.ShowError("Turn multi-currency on before setting up a currency.");
                return;
            }
            CurrencyRate = CurrencyRate ?? CurrentClientHelper.ClientFinancial.CreateCurrencyRate(SelectedCurrency, DateTime.Now, ExchangeRate);
            CurrencyRate.ExchangeRate = ExchangeRate;
            CurrencyRate.IsManualRate = IsManualRate;
            CurrentClientHelper.ClientFinancial.SaveCurrency(SelectedCurrency, CurrencyRate);
            if (!IsTestMode)
                RaiseCloseRequest(true);
        }
    }
}
