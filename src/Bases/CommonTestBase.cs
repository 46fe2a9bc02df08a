using Mellelix.ViewModels;

namespace Mellelix.Tests.Bases
{
    /// <summary>The helpers that the area tests share.</summary>
    public partial class CommonTestBase : TestBase
    {
        /// <summary>Lets `this.MainVM` reach the static main view model.</summary>
        protected new MainViewModel MainVM
        {
            get { return TestBase.MainVM; }
        }
    }
}
