using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.DataObjects.Staff;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests.Staff
{
    /// <summary>
    ///This is a test class for StaffUnitTests and is intended
    ///to contain all StaffUnitTests Unit Tests
    ///</summary>
    [TestClass()]
    public class StaffUnitTests : TestBase
    {
    }
}
