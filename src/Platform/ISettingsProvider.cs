namespace Quaratia.Platform
{
    /// <summary>
    /// Persistent string settings by key; a missing key reads as null.
    /// </summary>
    internal interface ISettingsProvider
    {
        string this[string key] { get; set; }
        void Remove(string key);
    }
}
