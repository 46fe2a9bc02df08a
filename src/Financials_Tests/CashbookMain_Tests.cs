using Cinch;
using Mellelix.BFClient;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Financials_Tests
{
    #region Cashbook Main Table

    [TestClass]
    public partial class CashbookMain_Tests : TestBase
    {

    }

    #endregion
}
