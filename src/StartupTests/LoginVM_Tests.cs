/*
 * Tests the login view model's command: its guard rejects a blank user name, and executing it
 * against a database from the server config creates a user session only for valid credentials.
 * Each login test loads the databases and queues a Yes answer on the shared test message box
 * service for any yes/no prompt. It then clears the current user session, fills in the
 * credentials, and checks the session after Execute. The session and message box are reached
 * through shared objects, so each test resets the session before logging in.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Cinch;
using Mellelix.ViewModels;
using Mellelix.DataObjects.Transient;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests.StartupTests
{
    [TestClass]
    public class LoginVM_Tests:TestBase
    {
        #region Functions for Interaction Requests

        private static Func<CustomDialogResults> firstResponder;
        private static Func<CustomDialogResults> secondResponder;
        private static Func<CustomDialogResults> thirdResponder;
        private static Func<CustomDialogResults> fourthResponder;

        #endregion

        [TestMethod]
        public void NoUserName_Test()
        {
            LoginViewModel vm = new LoginViewModel();

            // A user name of only spaces must count as missing, so the command's guard is expected
            // to refuse it.
            vm.Username = "               ";

            Assert.AreEqual(false, vm.LoginUserCommand.CanExecute(null));
        }

        [TestMethod]
        public void ValidLogin_Test()
        {
            LoginViewModel vm = new LoginViewModel();
            // The databases must be loaded before SelectedItem can be set from them.
            vm.Databases = vm.GetDatabasesFromServerConfig();

            (InfValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            // Clearing the session first means a session left over from an earlier test cannot
            // make the later non-null check pass.
            vm._sessionObject.CurrentUserSession = null;
        
            vm.Username = "STAFF";
            // The STAFF account is expected to log in with an empty password.
            vm.Password = String.Empty;
            // Index 1 requires the server config to yield at least two databases.
            vm.SelectedItem = vm.Databases[1];
            // If the guard refuses here, Execute would not log in, so this assert marks the test
            // as not having tested the login at all.
            Assert.AreEqual(true, vm.LoginUserCommand.CanExecute(null), "Unable to get permission to execute. Login not actually tested.");

            vm.LoginUserCommand.Execute(null);

            Assert.AreNotEqual(null, vm._sessionObject.CurrentUserSession, "The login failed when it was expected to pass.");

            // Leaves no logged-in session behind for tests that run afterwards.
            vm._sessionObject.CurrentUserSession = null;
        }

        [TestMethod]
        public void InvalidUser_Test()
        {
            LoginViewModel vm = new LoginViewModel();
            vm.Databases = vm.GetDatabasesFromServerConfig();

            (InfValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            vm._sessionObject.CurrentUserSession = null;
           
            // The guard still passes for this unknown user, so a null session afterwards shows
            // that the login itself rejected the user.
            vm.Username = "fakeuserdoe";
            vm.SelectedItem = vm.Databases[1];
            Assert.AreEqual(true, vm.LoginUserCommand.CanExecute(null));

            vm.LoginUserCommand.Execute(null);

            Assert.AreEqual(null, vm._sessionObject.CurrentUserSession, "The login succeeded when invalid user entered.");
        }

        [TestMethod]
        public void InvalidPassword_Test()
        {
            LoginViewModel vm = new LoginViewModel();
            vm.Databases = vm.GetDatabasesFromServerConfig();

            (InfValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            vm._sessionObject.CurrentUserSession = null;
        
            vm.Username = "STAFF";
            vm.Password = "wrongpwd";
            vm.SelectedItem = vm.Databases[1];
            Assert.AreEqual(true, vm.LoginUserCommand.CanExecute(null));

            vm.LoginUserCommand.Execute(null);

            Assert.AreEqual(null, vm._sessionObject.CurrentUserSession, "The login succeeded when incorrect password entered.");
        }

        [TestMethod]
        public void InvalidUsernameAndPassword_Test()
        {
            LoginViewModel vm = new LoginViewModel();
            vm.Databases = vm.GetDatabasesFromServerConfig();

            (InfValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            vm._sessionObject.CurrentUserSession = null;
            
            vm.Username = "testusername";
            vm.Password = "testpassword";
            vm.SelectedItem = vm.Databases[1];
            Assert.AreEqual(true, vm.LoginUserCommand.CanExecute(null));

            vm.LoginUserCommand.Execute(null);

            Assert.AreEqual(null, vm._sessionObject.CurrentUserSession, "The login succeeded when incorrect user and password entered.");
        }
    }
}
