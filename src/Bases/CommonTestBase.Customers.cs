using System;
using System.Linq;
using Mellelix.BFClient;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Products;

namespace Mellelix.Tests.Bases
{
    public partial class CommonTestBase
    {
        private static readonly Random random = new Random();

        protected const string locationNameOfChristchurch = "Christchurch";

        /// <summary>A new sale at the location, by the signed-in staff member, saved with no lines.</summary>
        protected DOProductTransaction Helper_Get_ProductTransaction(DOProductLocation location)
        {
            ClientProducts clientProducts = MainVM.CurrentClientHelper.ClientProducts;
            DOProductTransaction transaction = clientProducts.CreateProductTransaction(ProductTransactionType.ManualSale, location);
            transaction.SoldByStaffMemberObject = MainVM.CurrentUserSession.StaffMember;
            return clientProducts.SaveProductTransaction(transaction);
        }

        /// <summary>A new GL account with a code no account has, saved.</summary>
        protected DOFinAccountGL Helper_AddGLAccount()
        {
            ClientFinancial clientFinancial = MainVM.CurrentClientHelper.ClientFinancial;
            DOFinAccountGL account = clientFinancial.CreateGLAccount();
            do
                account.AccountCode = Helper_GenerateRandomString(6, true);
            while (clientFinancial.GetGLAccountByCode(account.AccountCode) != null);
            account.Name = "Test account " + account.AccountCode;
            return clientFinancial.SaveGLAccount(account);
        }

        /// <summary>A random string of the length: digits only when numeric, else capital letters and digits.</summary>
        protected string Helper_GenerateRandomString(int length, bool numeric)
        {
            string characters = numeric ? "0123456789" : "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Range(0, length).Select(x => characters[random.Next(characters.Length)]).ToArray());
        }
    }
}
