using System;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// Lock for an item
    /// </summary>
    public class RepositoryItemLock
    {
        #region Properties

        /// <summary>
        /// Comment associated with the lock
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Lock type was either Local or External
        /// </summary>
        public RepositoryLockType LockType
        {
            get { return _LockType; }
            set { _LockType = value; }
        }
        /// <summary>
        /// LocalLock and ExternalLock are both computed from this field, so setting LockType is the
        /// only way to change them.
        /// </summary>
        RepositoryLockType _LockType;

        /// <summary>
        /// Lock was held locally
        /// </summary>
        public bool LocalLock { get { return _LockType == RepositoryLockType.Local; } }

        /// <summary>
        /// Lock was held externally
        /// </summary>
        public bool ExternalLock { get { return _LockType == RepositoryLockType.External; } }
        #endregion

        /// <summary>
        /// Owner of the held lock.  This may be blank if the item is locked
        /// by an unknown entity.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Item held by the lock
        /// </summary>
        public AxUri RepoPath { get; set; }

        /// <summary>
        /// Date lock was created
        /// </summary>
        public DateTime LockDate { get; set; }

        /// <summary>
        /// LockBroken, LockStolen and RepoLockAuthor are plain values; nothing here ties them to
        /// LockType, Owner or each other.
        /// </summary>
        public bool LockBroken { get; set; }

        public bool LockStolen { get; set; }

        public string RepoLockAuthor { get; set; }
    }
}
