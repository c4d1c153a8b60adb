namespace Quaratia.Platform
{
    /// <summary>
    /// Saved as its integer value in the settings, so the values must not change.
    /// </summary>
    internal enum Browser
    {
        Default,
        InternetExplorer,
        Firefox,
        Safari,
        Chrome
    }
}
