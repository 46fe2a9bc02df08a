using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFClient
{
    /// <summary>The one shared session: the signed-in user, the client helper of their database and its settings.</summary>
    public class SessionObject
    {
        private DOApplicationSetting applicationSettings;

        public static SessionObject Instance { get; } = new SessionObject();

        public UserSession CurrentUserSession { get; set; }

        public ClientHelper CurrentClientHelper { get; set; }

        /// <summary>The settings as last read; setting null makes the next read load them again.</summary>
        public DOApplicationSetting CurrentApplicationSettingContext
        {
            get { return applicationSettings ?? (applicationSettings = CurrentClientHelper?.ClientSecurity.GetApplicationSettings()); }
            set { applicationSettings = value; }
        }
    }
}
