/*
 * Signs a user in against the database chosen from Databases by building a ClientHelper for that
 * database and calling its login. Only when a session comes back is the helper stored in the
 * shared session together with the user. The application settings are then reset and
 * Security.UserSignedIn is sent, which MainViewModel answers by resetting its workspaces.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Cinch;
using Mellelix.BFClient;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Transient;

namespace Mellelix.ViewModels
{
    /// <summary>Signs a user in to the selected database.</summary>
    public class LoginViewModel : InfValidatingViewModelBase
    {
        public LoginViewModel()
        {
            // Needs a non-blank user name and a chosen database; Password may be empty, and it
            // starts as String.Empty rather than null.
            LoginUserCommand = new SimpleCommand(x => LoginUser(), x => !String.IsNullOrWhiteSpace(Username) && SelectedItem != null);
        }

        public string Username { get; set; }

        public string Password { get; set; } = String.Empty;

        public List<string> Databases { get; set; }

        public string SelectedItem { get; set; }

        public ICommand LoginUserCommand { get; }

        public List<string> GetDatabasesFromServerConfig()
        {
            return ServerConfig.GetDatabases();
        }

        private void LoginUser()
        {
            ClientHelper helper = new ClientHelper(SelectedItem);
            UserSession session = helper.ClientSecurity.Login(Username, Password);
            if (session == null)
            {
                // A failed login clears the current user but leaves the earlier client helper and
                // settings in place.
                _sessionObject.CurrentUserSession = null;
                _messageBoxService.ShowError("The user name or password is not correct.");
                return;
            }
            _sessionObject.CurrentClientHelper = helper;
            // Cleared so that no settings from an earlier sign-in stay in the session.
            _sessionObject.CurrentApplicationSettingContext = null;
            _sessionObject.CurrentUserSession = session;
            // Sent last, once the session holds the new helper and user, so receivers see both.
            Mediator.Instance.NotifyColleagues("Security.UserSignedIn", session);
        }
    }
}
