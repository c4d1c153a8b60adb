/*
 * States a repository item can report; None is the zero default.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    public enum RepositoryItemState
    {
        None = 0,
        New = 1,
        Modified = 2,
        Deleted = 3,
        Conflicted = 4,
        Invalid = 5
    }
}
