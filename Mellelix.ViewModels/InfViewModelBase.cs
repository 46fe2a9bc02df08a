/*
 * Gives every view model the one SessionObject instance, through which the client helper, user
 * session and application settings are read. A change made by one view model, such as a sign-in in
 * LoginViewModel, is therefore seen by all of them.
 */
using Cinch;
using Mellelix.BFClient;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Transient;

namespace Mellelix.ViewModels
{
    /// <summary>Base of every view model: the shared session, and the message-box and dialog services.</summary>
    public class InfViewModelBase : ViewModelBase
    {
        /// <summary>
        /// These are static, so one pair of services serves every view model; they are not assigned
        /// here and must be set before any view model shows a message or dialog.
        /// </summary>
        public static IMessageBoxService _messageBoxService;
        public static IUIVisualizerService _uiVisualizerService;

        public readonly SessionObject _sessionObject = SessionObject.Instance;

        public ClientHelper CurrentClientHelper
        {
            get { return _sessionObject.CurrentClientHelper; }
        }

        public UserSession CurrentUserSession
        {
            get { return _sessionObject.CurrentUserSession; }
        }

        public DOApplicationSetting CurrentApplicationSettingContext
        {
            get { return _sessionObject.CurrentApplicationSettingContext; }
            // Writes through to the shared session, so setting null here, as the year close does,
            // clears the settings for every view model.
            set { _sessionObject.CurrentApplicationSettingContext = value; }
        }
    }

    public class InfValidatingViewModelBase : InfViewModelBase
    {
    }

    public class InfEditableValidatingViewModelBase : InfValidatingViewModelBase
    {
    }
}
