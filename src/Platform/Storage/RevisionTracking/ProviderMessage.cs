namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// A progress or status report from a revision tracking provider, with text to show the user.
    /// </summary>
    public class ProviderMessage
    {
        public ProviderMessage(ProviderMessageType type, string friendlyText)
        {
            Type = type;
            FriendlyText = friendlyText;
        }

        public ProviderMessageType Type { get; private set; }
        public string FriendlyText { get; private set; }
    }
}
