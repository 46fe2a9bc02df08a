namespace Mellelix.BFClient
{
    public partial class ClientUpgrade
    {
        /// <summary>Drops what the client keeps between calls (the session's settings), so the next read loads it again.</summary>
        public void ClearCache()
        {
            SessionObject.Instance.CurrentApplicationSettingContext = null;
        }
    }
}
