using System;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// A request for credentials for a realm. A handler fills in Username and Password, or sets
    /// Cancel to give up.
    /// </summary>
    internal class AuthenticationEventArgs : EventArgs
    {
        public string Realm { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Whether the credentials may be stored for later requests.
        /// </summary>
        public bool MaySave { get; set; }
        public bool Cancel { get; set; }
    }
}
