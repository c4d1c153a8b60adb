/*
 * Lock kinds for a repository item; None is the zero default.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    public enum RepositoryLockType
    {
        None = 0,
        Local = 1,
        External = 2
    }
}
