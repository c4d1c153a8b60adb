using System;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// The kinds of authentication a revision tracking provider can use.
    /// </summary>
    [Flags]
    public enum AuthenticationType
    {
        /// <summary>
        /// Flags, so SupportedAuthenticationTypes may hold both values; test each bit separately.
        /// </summary>
        Default = 1,
        UserNameAndPassword = 2
    }
}
