/*
 * Seeds the financial reference rows: GL accounts, countries, two bank accounts, four tax groups
 * with one rate each, the banking methods and five currencies. Keys given here are fixed, and the
 * settings' defaults rely on some of them, such as sales account 393 and tax group 1; Insert
 * throws if a fixed key is used twice.
 */
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFProxy
{
    public static partial class Seed
    {
        /// <summary>Chart of accounts, bank accounts, tax groups and rates, banking methods, countries and currencies.</summary>
        static partial void FillFinancials(DataStore db)
        {
            // Code "1050" (id 393) and "2020" (id 404) are the income and expense accounts, 459/460 the GST accounts.
            void Gl(int id, string code, string name) => db.Insert(new DOFinAccountGL { AccountID = id, AccountCode = code, Name = name });
            // Keep account IDs and codes apart: code "404" is account 104, while account 404 has
            // code "2020".
            Gl(100, "392", "Fixed Asset Adjustments");
            Gl(101, "393", "Gain on Sale of Fixed Assets");
            Gl(102, "394", "Loss on Sale of Fixed Assets");
            Gl(103, "398", "Accumulated Depreciation - Other");
            Gl(104, "404", "Fixed Assets at Cost");
            Gl(105, "405", "Depreciation Expense");
            Gl(106, "406", "Accumulated Depreciation");
            Gl(107, "407", "Depreciation Expense - Location");
            Gl(108, "408", "Fixed Assets at Cost - Location");
            Gl(109, "409", "Accumulated Depreciation - Location");
            Gl(393, "1050", "Sales");
            Gl(404, "2020", "Purchases");
            Gl(459, "2210", "GST Collected");
            Gl(460, "2220", "GST Paid");
            Gl(470, "3925", "Realised Currency Gain/Loss");
            // Accounts 480 and 481 are the GL side of the two bank accounts below.
            Gl(480, "9170", "Cheque Account");
            Gl(481, "9171", "Savings Account");

            // Country 149 is the one both bank accounts use.
            db.Insert(new DOCountry { CountryID = 13, Name = "Australia" });
            db.Insert(new DOCountry { CountryID = 149, Name = "New Zealand" });
            db.Insert(new DOCountry { CountryID = 226, Name = "United States of America" });

            // A bank row points at its GL account through AccountID; its own BankAccountID is left
            // 0, so Insert gives these two the keys 1 and 2.
            db.Insert(new DOFinAccountBank { AccountID = 480, BankAccountNumber = "01-0123-0456789-00", CountryID = 149, NextChequeNumber = 1 });
            db.Insert(new DOFinAccountBank { AccountID = 481, BankAccountNumber = "01-0123-0456789-01", CountryID = 149, NextChequeNumber = 1 });

            // Group 1 is the standard GST group that new products take.
            db.Insert(new DOFinTaxGroup { TaxGroupID = 1, TaxGroup = "GST 15%", GroupType = TaxGroupType.Standard, IsActive = true });
            db.Insert(new DOFinTaxGroup { TaxGroupID = 2, TaxGroup = "Zero Rated", GroupType = TaxGroupType.ZeroRated, IsActive = true });
            db.Insert(new DOFinTaxGroup { TaxGroupID = 3, TaxGroup = "Exempt", GroupType = TaxGroupType.Exempt, IsActive = true });
            db.Insert(new DOFinTaxGroup { TaxGroupID = 4, TaxGroup = "Customs GST", GroupType = TaxGroupType.Customs, IsActive = true });
            // Rates are fractions, 0.15 for 15%, and every rate posts to the same pair of
            // accounts, 459 on sales and 460 on purchases.
            db.Insert(new DOFinTaxRate { TaxRateID = 1, TaxGroupID = 1, Rate = 0.15, SalesTaxAccountID = 459, PurchaseTaxAccountID = 460 });
            db.Insert(new DOFinTaxRate { TaxRateID = 2, TaxGroupID = 2, Rate = 0, SalesTaxAccountID = 459, PurchaseTaxAccountID = 460 });
            db.Insert(new DOFinTaxRate { TaxRateID = 3, TaxGroupID = 3, Rate = 0, SalesTaxAccountID = 459, PurchaseTaxAccountID = 460 });
            db.Insert(new DOFinTaxRate { TaxRateID = 4, TaxGroupID = 4, Rate = 0.15, SalesTaxAccountID = 459, PurchaseTaxAccountID = 460 });

            foreach (string method in new[] { "** Direct to Bank **", "Cash", "Cheque", "EFTPOS", "Credit Card" })
                db.Insert(new DOFinBankingMethod { Description = method });

            // No CurrencyID is set, so NZD to EUR take the keys 1 to 5 in order; only NZD is
            // active and the home currency.
            db.Insert(new DOCurrency { ShortCode = "NZD", Name = "New Zealand Dollar", IsActive = true, IsHomeCurrency = true });
            db.Insert(new DOCurrency { ShortCode = "AUD", Name = "Australian Dollar" });
            db.Insert(new DOCurrency { ShortCode = "USD", Name = "US Dollar" });
            db.Insert(new DOCurrency { ShortCode = "GBP", Name = "Pound Sterling" });
            db.Insert(new DOCurrency { ShortCode = "EUR", Name = "Euro" });
        }
    }
}
