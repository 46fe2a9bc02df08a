namespace Mellelix.CommonUtilities
{
    /// <summary>The keys of the messages that view models send each other through the mediator.</summary>
    public static class InfMessageTokens
    {
        public const string AppSettingsChangedMessage = "Admin.AppSettingsChangedMessage";
    }
}
