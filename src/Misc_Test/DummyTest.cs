/*
 * A TestBase subclass with one method that asserts true and one empty method.
 */
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Misc_Test
{
	[TestClass]
	public class DummyTest : TestBase
	{
		public void Dummy()
		{
			Assert.IsTrue(true);
		}

		public void dummy()
		{

		}
	}
}
