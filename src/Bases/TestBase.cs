/*
 * Prepares each test: fresh dialog and message-box doubles go on the shared view-model base, the
 * store is reset and STAFF signs in; the main view model is built once per run.
 */
using Cinch;
using Mellelix.BFClient;
using Mellelix.BFProxy;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Bases
{
    /// <summary>Every test starts from the seed, signed in as STAFF, with fresh test services.</summary>
    public class TestBase
    {
        public static MainViewModel MainVM { get; set; }

        protected TestUIVisualizerService testUIVservice;
        protected TestMessageBoxService testMessageBoxService;

        protected SessionObject SessionObject
        {
            get { return SessionObject.Instance; }
        }

        [TestInitialize]
        public virtual void Initialize()
        {
            testUIVservice = new TestUIVisualizerService();
            testMessageBoxService = new TestMessageBoxService();
            // Installed before login, so any dialog from sign-in onward reaches the doubles, which
            // throw on an unanswered question.
            InfViewModelBase._uiVisualizerService = testUIVservice;
            InfViewModelBase._messageBoxService = testMessageBoxService;

            DataStore.ResetAll();
            LoginViewModel login = new LoginViewModel();
            login.Databases = login.GetDatabasesFromServerConfig();
            login.Username = "STAFF";
            // Takes the second configured database, so at least two must be listed.
            login.SelectedItem = login.Databases[1];
            login.LoginUserCommand.Execute(null);

            if (MainVM == null)
                MainVM = new MainViewModel();
        }
    }
}
