namespace Quaratia.DocumentModel.Saving.Team
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Lock state of a package in a team project.
    /// </summary>
    public enum TeamLockType
    {
        [ComVisible(true)]
        None = 0,

        [ComVisible(true)]
        Local = 1,

        [ComVisible(true)]
        External = 2,

        [ComVisible(true)]
        Unsafe = 3
    }
}
