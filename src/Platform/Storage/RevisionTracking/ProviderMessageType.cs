/*
 * Kinds of provider message, each pinned to an explicit number so that casts from integers stay
 * stable. The numbers fall in groups with gaps between them: 0–12 for working-copy and update
 * actions, 15–24 for commit, blame and lock outcomes, 50–51 for finish and log text, and 1000
 * upward for progress and status updates.
 */
namespace Quaratia.Platform.Storage.RevisionTracking
{
    public enum ProviderMessageType
    {
        Add = 0,
        Copy = 1,
        Delete = 2,
        Restore = 3,
        Revert = 4,
        FailedRevert = 5,
        Resolved = 6,
        Skip = 7,
        UpdateDelete = 8,
        UpdateAdd = 9,
        UpdateUpdate = 10,
        UpdateCompleted = 11,
        UpdateExternal = 12,
        CommitModified = 15,
        CommitAdded = 16,
        CommitDeleted = 17,
        CommitReplaced = 18,
        CommitPostfixTxDelta = 19,
        BlameRevision = 20,
        Locked = 21,
        Unlocked = 22,
        FailedLock = 23,
        FailedUnlock = 24,
        Finished = 50,
        LogMessage = 51,
        ProgressMessage = 1000,
        ItemStatusUpdate = 1001
    }
}
