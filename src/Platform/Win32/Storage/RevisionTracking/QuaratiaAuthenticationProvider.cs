using Quaratia.Platform.Storage.RevisionTracking;

namespace Quaratia.Platform.Win32.Storage.RevisionTracking
{
    /// <summary>
    /// Where the revision tracking providers ask for credentials: the handlers subscribed to
    /// AuthenticationRequested fill them in, or cancel.
    /// </summary>
    internal static class QuaratiaAuthenticationProvider
    {
        public static event AuthenticationEventHandler AuthenticationRequested;

        /// <summary>
        /// Without a subscribed handler the request is cancelled.
        /// </summary>
        public static void GetAuthenticationInfo(AuthenticationEventArgs e)
        {
            if (AuthenticationRequested != null)
                AuthenticationRequested(e);
            else
                e.Cancel = true;
        }
    }
}
