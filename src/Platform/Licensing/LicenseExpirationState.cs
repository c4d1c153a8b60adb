using System;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Quaratia.Platform.Licensing
{
    /// <summary>
    /// The expiration state of a report in a program with a license
    /// expiration.
    /// </summary>
    [Flags]
    internal enum LicenseExpirationState
    {
        /// <summary>
        /// Report can be generated as-is.
        /// </summary>
        Valid = 1,
        /// <summary>
        /// Report cannot be generated because it was generated with a different
        /// trial license than the program that is currently running.
        /// </summary>
        IncorrectLicensee = 2,
        /// <summary>
        /// Report cannot be generated because the license is expired.
        /// </summary>
        Expired = 4
    }
}
