using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>The cashbook: bank accounts, statement lines, posting, close-off and reversal; tax groups and details.</summary>
    public partial class ClientFinancial
    {
        #region Tax

        public List<DOFinTaxGroup> GetTaxGroups(bool activeOnly = true)
        {
            return helper.Store.Query<DOFinTaxGroup>(x => x.IsActive || !activeOnly);
        }

        public DOFinTaxRate GetTaxRate(int taxGroupID)
        {
            return helper.Store.Query<DOFinTaxRate>(x => x.TaxGroupID == taxGroupID).First();
        }

        /// <summary>The tax on an amount entered in the given mode, and the net amount it leaves.</summary>
        public double CalculateTax(int taxGroupID, TaxModeType mode, double amount, out double net)
        {
            DOFinTaxGroup group = helper.Store.Find<DOFinTaxGroup>(taxGroupID);
            double rate = GetTaxRate(taxGroupID).Rate;
            double tax;
            if (mode == TaxModeType.None)
                tax = 0;
            else if (group.GroupType == TaxGroupType.Customs)
                tax = amount; // GST paid to customs: the whole amount is tax
            else
                tax = Math.Round(mode == TaxModeType.Exclusive ? amount * rate : amount * rate / (1 + rate), 2);
            net = mode == TaxModeType.Exclusive && group.GroupType != TaxGroupType.Customs ? amount : Math.Round(amount - tax, 2);
            return tax;
        }

        /// <summary>The tax details of the transactions dated up to the given time.</summary>
        public List<DOFinTaxDetail> GetTaxDetails(DateTime upTo)
        {
            return helper.Store.Query<DOFinTaxDetail>(x => x.TaxDate <= upTo);
        }

        /// <summary>The GL account that the tax group's tax goes to: its sales tax account for money received, else its purchase tax account.</summary>
        public int TaxAccountID(int taxGroupID, bool received)
        {
            DOFinTaxRate rate = GetTaxRate(taxGroupID);
            return received ? rate.SalesTaxAccountID : rate.PurchaseTaxAccountID;
        }

        #endregion

        #region Bank accounts and journals

        /// <summary>The GL accounts that are bank accounts, in code order, with their bank details.</summary>
        public List<DOFinAccountGL> GetBankAccounts()
        {
            List<DOFinAccountBank> banks = helper.Store.Query<DOFinAccountBank>();
            List<DOFinAccountGL> accounts = helper.Store.Query<DOFinAccountGL>(x => banks.Any(b => b.AccountID == x.AccountID))
                .OrderBy(x => x.AccountCode).ToList();
            foreach (DOFinAccountGL account in accounts)
                account.BankAccount = banks.Single(b => b.AccountID == account.AccountID);
            return accounts;
        }

        /// <summary>The bank details of a GL account, or null when it is not a bank account.</summary>
        public DOFinAccountBank GetBankAccountByGL(int accountID)
        {
            return helper.Store.Query<DOFinAccountBank>(x => x.AccountID == accountID).SingleOrDefault();
        }

        public DOFinAccountBank CreateBankAccount()
        {
            return new DOFinAccountBank();
        }

        public List<DOFinBankingMethod> GetBankingMethods()
        {
            return helper.Store.Query<DOFinBankingMethod>();
        }

        /// <summary>The journals of an account posted between the two times, in posting order (or the reverse).</summary>
        public List<DOFinJournal> GetAccountTransactionsByDatePosted(int accountID, DateTime from, DateTime to, bool ascending)
        {
            List<DOFinJournal> journals = helper.Store.Query<DOFinJournal>(x => x.AccountID == accountID && x.DatePosted >= from && x.DatePosted <= to);
            if (!ascending)
                journals.Reverse();
            return journals;
        }

        private int GetNextAuditNumber()
        {
            int journals = helper.Store.Query<DOFinJournal>().Select(x => x.AuditNum).DefaultIfEmpty().Max();
            int statements = helper.Store.Query<DOFinBankStatement>().Select(x => x.AuditNum).DefaultIfEmpty().Max();
            return Math.Max(journals, statements) + 1;
        }

        /// <summary>Posts the journals as one posting, under a new audit number; returns the number.</summary>
        public int PostJournals(List<DOFinJournal> journals)
        {
            int auditNum = GetNextAuditNumber();
            DateTime now = DateTime.Now;
            foreach (DOFinJournal journal in journals)
            {
                journal.AuditNum = auditNum;
                journal.DatePosted = now;
                helper.Store.Insert(journal);
            }
            return auditNum;
        }

        private static void AddJournal(List<DOFinJournal> journals, int accountID, double amount, bool debit)
        {
            if (amount != 0)
                journals.Add(new DOFinJournal { AccountID = accountID, Debit = debit ? amount : 0, Credit = debit ? 0 : amount });
        }

        #endregion

        #region Statement lines

        public DOFinBankStatementTran CreateBankStatementTran(DOFinAccountGL glBankAccount)
        {
            return new DOFinBankStatementTran
            {
                GLBankAccount = glBankAccount,
                GLBankAccountID = glBankAccount.AccountID,
                TransactionDate = GlobalConstants.MinimumDate,
                Children = new List<DOFinBankStatementTran>()
            };
        }

        /// <summary>The lines of the bank's current statement (not closed off), each with its children.</summary>
        public List<DOFinBankStatementTran> GetBankStatementCurrent(DOFinAccountGL glBankAccount)
        {
            List<DOFinBankStatementTran> rows = helper.Store.Query<DOFinBankStatementTran>(x => x.GLBankAccountID == glBankAccount.AccountID && x.BankStatementID == 0);
            foreach (DOFinBankStatementTran row in rows)
            {
                row.GLBankAccount = glBankAccount;
                row.TransactionGLAccount = helper.Store.Find<DOFinAccountGL>(row.TransactionGLAccountID);
                row.Children = rows.Where(x => x.ParentStatementTranID == row.BankStatementTranID).ToList();
            }
            return rows.Where(x => x.ParentStatementTranID == 0).ToList();
        }

        /// <summary>Stores the line and its children. A transfer to another bank account takes the exempt tax group.</summary>
        public void SaveBankStatementTran(DOFinBankStatementTran line)
        {
            SetTransactionGLAccountID(line);
            if (GetBankAccountByGL(line.TransactionGLAccountID) != null)
                line.TaxGroupID = GetTaxGroups(false).First(x => x.GroupType == TaxGroupType.Exempt).TaxGroupID;
            helper.Store.Save(line);
            foreach (DOFinBankStatementTran child in line.Children ?? new List<DOFinBankStatementTran>())
            {
                SetTransactionGLAccountID(child);
                child.ParentStatementTranID = line.BankStatementTranID;
                child.GLBankAccountID = line.GLBankAccountID;
                child.BankStatementID = line.BankStatementID;
                helper.Store.Save(child);
            }
        }

        /// <summary>Why the line can't be posted, or null when it can.</summary>
        public string ValidateBankStatementTran(DOFinBankStatementTran line)
        {
            if (line.TransactionDate <= GlobalConstants.MinimumDate)
                return "Enter the date of every line.";
            foreach (DOFinBankStatementTran row in new[] { line }.Concat(line.Children ?? new List<DOFinBankStatementTran>()))
            {
                SetTransactionGLAccountID(row);
                if (helper.Store.Find<DOFinAccountGL>(row.TransactionGLAccountID) == null)
                    return "Code every line to a GL account.";
                if (helper.Store.Find<DOFinTaxGroup>(row.TaxGroupID) == null)
                    return "Give every line a tax group.";
            }
            if (line.EnteredExchangeRate <= 0 && (IsForeignCurrency(helper.Store.Find<DOFinAccountGL>(line.GLBankAccountID))
                                                  || IsForeignCurrency(helper.Store.Find<DOFinAccountGL>(line.TransactionGLAccountID))))
                return "Enter the exchange rate of every line in a foreign currency.";
            return null;
        }

        /// <summary>
        /// Posts the line to the GL under a new audit number and writes its tax detail. Credit is money received:
        /// the bank is debited. A line coded to another bank account is a funds transfer, which puts the mirror
        /// line on the other bank's current statement. A foreign-currency bank account takes its own currency's
        /// amount, and its exchange adjustment account the difference from the home-currency value.
        /// </summary>
        public void PostBankStatementTran(DOFinBankStatementTran line)
        {
            bool received = line.Credit != 0;
            double amount = received ? line.Credit : line.Debit;
            List<DOFinJournal> journals = new List<DOFinJournal>();
            double bankAmount = amount;
            DOFinAccountGL bankAccount = helper.Store.Find<DOFinAccountGL>(line.GLBankAccountID);
            DOFinAccountGL transactionAccount = helper.Store.Find<DOFinAccountGL>(line.TransactionGLAccountID);
            bool bankForeign = IsForeignCurrency(bankAccount);
            bool transfer = GetBankAccountByGL(line.TransactionGLAccountID) != null;
            double otherAmount = ConvertBankStatementTran(line, bankAccount, transactionAccount, amount);
            double homeAmount = bankForeign ? Math.Round(amount * line.ExchangeRate, 2) : amount;
            double bankHomeAmount = homeAmount;

            if (transfer)
            {
                AddJournal(journals, line.TransactionGLAccountID, otherAmount, !received);
                double otherHomeAmount = bankForeign && IsForeignCurrency(transactionAccount)
                    ? Math.Round(otherAmount * GetCurrencyRateLatestAvailable(transactionAccount.CurrencyID, line.TransactionDate).ExchangeRate, 2)
                    : homeAmount;
                AddExchangeAdjustJournal(journals, transactionAccount, otherAmount, otherHomeAmount, !received);
            }
            else
            {
                if (line.Children != null && line.Children.Count > 0)
                    bankAmount = AddDissectionJournals(journals, line, received, amount);
                else
                {
                    double tax = CalculateTax(line.TaxGroupID, line.TaxMode, amount, out double net);
                    AddJournal(journals, line.TransactionGLAccountID, net, !received);
                    AddJournal(journals, TaxAccountID(line.TaxGroupID, received), tax, !received);
                    bankAmount = Math.Round(net + tax, 2);
                }
                // Money in a foreign currency goes to the other accounts at its home-currency value.
                if (bankForeign)
                    foreach (DOFinJournal journal in journals)
                    {
                        journal.Debit = Math.Round(journal.Debit * line.ExchangeRate, 2);
                        journal.Credit = Math.Round(journal.Credit * line.ExchangeRate, 2);
                    }
                bankHomeAmount = Math.Round(journals.Sum(x => x.Debit + x.Credit), 2);
            }
            journals.Insert(0, new DOFinJournal { AccountID = line.GLBankAccountID, Debit = received ? bankAmount : 0, Credit = received ? 0 : bankAmount });
            AddExchangeAdjustJournal(journals, bankAccount, bankAmount, bankHomeAmount, received);
            // Between two foreign currencies what their rates leave over stays with the bank account.
            double difference = transfer ? Math.Round(journals.Sum(x => x.Debit - x.Credit), 2) : 0;
            AddJournal(journals, line.GLBankAccountID, Math.Abs(difference), difference < 0);
            int auditNum = PostJournals(journals);

            if (transfer)
            {
                DOFinBankStatementTran mirror = CreateBankStatementTran(transactionAccount);
                mirror.Code = bankAccount.AccountCode;
                mirror.TransactionGLAccountID = line.GLBankAccountID;
                mirror.Payee = line.Payee;
                mirror.Description = line.Description;
                mirror.Credit = received ? 0 : otherAmount;
                mirror.Debit = received ? otherAmount : 0;
                mirror.EnteredExchangeRate = line.EnteredExchangeRate;
                mirror.ExchangeRate = line.ExchangeRate;
                mirror.TaxGroupID = line.TaxGroupID;
                mirror.TransactionDate = line.TransactionDate;
                mirror.IsPosted = true;
                mirror.AuditNum = auditNum;
                helper.Store.Save(mirror);
            }
            // The tax detail records the line's amount, in the home currency, with the tax it contains.
            helper.Store.Insert(new DOFinTaxDetail
            {
                AuditNum = auditNum,
                TaxGroupID = line.TaxGroupID,
                TaxDate = line.TransactionDate,
                TotalAmount = homeAmount,
                TaxAmount = CalculateTax(line.TaxGroupID, line.TaxMode == TaxModeType.None ? TaxModeType.None : TaxModeType.Inclusive, homeAmount, out _)
            });

            line.IsPosted = true;
            line.AuditNum = auditNum;
            foreach (DOFinBankStatementTran child in line.Children ?? new List<DOFinBankStatementTran>())
                child.IsPosted = true;
            SaveBankStatementTran(line);
        }

        /// <summary>
        /// Sets the rate the line posts at and gives the amount on its other side. Between the home currency and a
        /// foreign one the entered rate converts at its inverse. Between two foreign currencies it converts as
        /// entered, and the line keeps its own currency's rate.
        /// </summary>
        private double ConvertBankStatementTran(DOFinBankStatementTran line, DOFinAccountGL bankAccount, DOFinAccountGL transactionAccount, double amount)
        {
            bool bankForeign = IsForeignCurrency(bankAccount), otherForeign = IsForeignCurrency(transactionAccount);
            if (bankForeign && otherForeign)
            {
                line.ExchangeRate = GetCurrencyRateLatestAvailable(bankAccount.CurrencyID, line.TransactionDate).ExchangeRate;
                return Math.Round(amount * line.EnteredExchangeRate, 2);
            }
            line.ExchangeRate = bankForeign || otherForeign ? Math.Round(1 / line.EnteredExchangeRate, 6) : 1;
            return Math.Round(amount * line.ExchangeRate, 2);
        }

        /// <summary>The home-currency value of a foreign-currency account's amount goes to its exchange adjustment account, on the same side.</summary>
        private void AddExchangeAdjustJournal(List<DOFinJournal> journals, DOFinAccountGL account, double amount, double homeAmount, bool debit)
        {
            if (IsForeignCurrency(account))
                AddJournal(journals, GetGLForeignCurrencyAdjustAccount(account.AccountID).AccountID, Math.Round(Math.Abs(homeAmount - amount), 2), debit);
        }

        /// <summary>
        /// The journals of a dissected line: each child's net to its own account. The difference between the line
        /// and its children's gross amounts is taken up by the first child. On money received the tax is worked
        /// out on the line as a whole and the bank takes what was posted; on money paid each child claims its own
        /// tax and the bank pays the line's amount.
        /// </summary>
        private double AddDissectionJournals(List<DOFinJournal> journals, DOFinBankStatementTran line, bool received, double amount)
        {
            List<double> nets = new List<double>();
            double childrenTax = 0, childrenGross = 0;
            foreach (DOFinBankStatementTran child in line.Children)
            {
                double tax = CalculateTax(child.TaxGroupID, child.TaxMode, received ? child.Credit : child.Debit, out double net);
                nets.Add(net);
                childrenTax += tax;
                childrenGross += net + tax;
            }
            double offset = Math.Round(amount - childrenGross, 2);
            nets[0] = Math.Round(received ? nets[0] + offset : nets[0] - offset, 2);
            double lineTax = received ? CalculateTax(line.TaxGroupID, line.TaxMode, amount, out _) : Math.Round(childrenTax, 2);

            for (int i = 0; i < nets.Count; i++)
                AddJournal(journals, line.Children[i].TransactionGLAccountID, nets[i], !received);
            AddJournal(journals, TaxAccountID(line.TaxGroupID, received), lineTax, !received);
            return received ? Math.Round(nets.Sum() + lineTax, 2) : amount;
        }

        /// <summary>Reverses a posted line: its journals and tax detail swapped under a new audit number, and a reversing line.</summary>
        public void ReverseBankStatementTran(DOFinBankStatementTran line)
        {
            int auditNum = PostJournals(helper.Store.Query<DOFinJournal>(x => x.AuditNum == line.AuditNum)
                .Select(x => new DOFinJournal { AccountID = x.AccountID, Debit = x.Credit, Credit = x.Debit }).ToList());
            DateTime now = DateTime.Now;
            foreach (DOFinTaxDetail detail in helper.Store.Query<DOFinTaxDetail>(x => x.AuditNum == line.AuditNum))
                helper.Store.Insert(new DOFinTaxDetail { AuditNum = auditNum, TaxGroupID = detail.TaxGroupID, TaxDate = now, TotalAmount = -detail.TotalAmount, TaxAmount = -detail.TaxAmount });

            DOFinBankStatementTran reversal = CreateBankStatementTran(line.GLBankAccount);
            reversal.Code = line.Code;
            reversal.Payee = line.Payee;
            reversal.Description = "Reversal of " + line.Description;
            reversal.Source = line.Source;
            reversal.Credit = line.Debit;
            reversal.Debit = line.Credit;
            reversal.TaxGroupID = line.TaxGroupID;
            reversal.TaxMode = line.TaxMode;
            reversal.TransactionGLAccountID = line.TransactionGLAccountID;
            reversal.TransactionDate = now;
            reversal.IsPosted = true;
            reversal.AuditNum = auditNum;
            helper.Store.Save(reversal);
        }

        /// <summary>Splits a posted line in two posted lines of the same posting: the new one takes the amount.</summary>
        public void SplitBankStatementTran(DOFinBankStatementTran line, double amount, string payeeReference)
        {
            DOFinBankStatementTran part = (DOFinBankStatementTran)line.Clone();
            part.BankStatementTranID = 0;
            part.Children = new List<DOFinBankStatementTran>();
            part.Payee = payeeReference;
            part.Credit = line.Credit != 0 ? amount : 0;
            part.Debit = line.Credit != 0 ? 0 : amount;
            line.Credit = Math.Round(line.Credit - part.Credit, 2);
            line.Debit = Math.Round(line.Debit - part.Debit, 2);
            helper.Store.Save(line);
            helper.Store.Save(part);
        }

        /// <summary>
        /// Closes off the reconciled lines: they leave the current statement for a closed statement with its own
        /// audit number, and its closing balance becomes the bank's opening balance.
        /// </summary>
        public DOFinBankStatement CloseOffBankStatement(DOFinAccountGL glBankAccount, List<DOFinBankStatementTran> lines, DateTime closeOffDate)
        {
            DOFinAccountBank bank = GetBankAccountByGL(glBankAccount.AccountID);
            DOFinBankStatement statement = new DOFinBankStatement
            {
                AccountID = glBankAccount.AccountID,
                CloseOffDate = closeOffDate,
                ClosingBalance = Math.Round(bank.OpeningBankRecBal + lines.Sum(x => x.Credit - x.Debit), 2),
                AuditNum = GetNextAuditNumber()
            };
            helper.Store.Insert(statement);
            foreach (DOFinBankStatementTran line in lines)
            {
                line.BankStatementID = statement.BankStatementID;
                SaveBankStatementTran(line);
            }
            bank.OpeningBankRecBal = statement.ClosingBalance;
            helper.Store.Update(bank);
            return statement;
        }

        private void SetTransactionGLAccountID(DOFinBankStatementTran line)
        {
            if (line.TransactionGLAccountID == 0 && line.TransactionGLAccount != null)
                line.TransactionGLAccountID = line.TransactionGLAccount.AccountID;
        }

        #endregion
    }
}
