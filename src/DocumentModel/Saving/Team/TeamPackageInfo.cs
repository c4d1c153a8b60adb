/*
 * Summarizes one package's team state from its repository item info and a local unsafe check-out
 * flag, and derives from them which check-out, check-in, edit and update actions are allowed. Lock
 * state is resolved in PackageLockType, and the status and permission properties build on its
 * getter. Most members dereference PackageRepoInfo, so it must be set before they are read.
 * IsDifferentFrom compares the derived flags and GetStatusDescription names them.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Platform.Storage.RevisionTracking;

namespace Quaratia.DocumentModel.Saving.Team
{
    public class TeamPackageInfo
    {
        private Guid _PackageId;

        private RepositoryItemInfo _PackageRepoInfo;

        /// <summary>
        /// Set only through the PackageLockType setter, and while true it overrides any lock
        /// reported by the repository.
        /// </summary>
        private bool _IsUnsafeCheckOut;

        private PackageType _PackageType;

        [ComVisible(true)]
        public bool IsModified
        {
            [ComVisible(true)]
            get { return _PackageRepoInfo.LocalState == RepositoryItemState.Modified; }
        }

        [ComVisible(true)]
        public bool IsConflicted
        {
            [ComVisible(true)]
            get { return _PackageRepoInfo.LocalState == RepositoryItemState.Conflicted; }
        }

        [ComVisible(true)]
        public bool IsUnsafeCheckOut
        {
            [ComVisible(true)]
            get { return _IsUnsafeCheckOut; }
        }

        [ComVisible(true)]
        public bool IsOutdated
        {
            // Reads the repository-side state rather than the local one, unlike IsModified.
            [ComVisible(true)]
            get { return _PackageRepoInfo.RepoState == RepositoryItemState.Modified; }
        }

        [ComVisible(true)]
        public bool IsNew
        {
            [ComVisible(true)]
            get { return _PackageRepoInfo.LocalState == RepositoryItemState.New; }
        }

        [ComVisible(true)]
        public bool IsCheckedIn
        {
            // An unsafe check-out makes the lock type Unsafe, so such a package is not counted as
            // checked in.
            [ComVisible(true)]
            get { return (PackageLockType == TeamLockType.None || PackageLockType == TeamLockType.External) && _PackageRepoInfo.LocalState != RepositoryItemState.New; }
        }

        [ComVisible(true)]
        public bool IsCheckOut
        {
            [ComVisible(true)]
            get
            {
                return PackageLockType == TeamLockType.Local;
            }
        }
        
        [ComVisible(true)]
        public bool IsExternalCheckOut
        {
            [ComVisible(true)]
            get
            {
                return PackageLockType == TeamLockType.External;
            }
        }

        [ComVisible(true)]
        public bool CanCheckOut
        {
            [ComVisible(true)]
            get
            {
                // A package locked by someone else still counts as available, because
                // IsExternalCheckOut and IsCheckedIn are both true for it, so only a local lock
                // blocks this.
                return !IsCheckOut && (IsCheckedIn || IsUnsafeCheckOut || IsExternalCheckOut);
            }
        }

        [ComVisible(true)]
        public bool CanUndoCheckOut
        {
            [ComVisible(true)]
            get
            {
                return IsCheckOut || IsUnsafeCheckOut;
            }
        }

        [ComVisible(true)]
        public bool CanCheckIn
        {
            [ComVisible(true)]
            get
            {
                // CanEdit uses the same condition, so a package is editable exactly when it can be
                // checked in.
                return IsNew || IsCheckOut || IsUnsafeCheckOut;
            }
        }

        [ComVisible(true)]
        public bool CanEdit
        {
            [ComVisible(true)]
            get
            {
                return IsNew || IsCheckOut || IsUnsafeCheckOut;
            }
        }

        [ComVisible(true)]
        public bool CanUpdate
        {
            [ComVisible(true)]
            get
            {
                // An unsafe check-out does not block updating, since only the local lock and the
                // new state are tested.
                return !IsCheckOut && !IsNew;
            }
        }

        [ComVisible(true)]
        public PackageType PackageType
        {
            [ComVisible(true)]
            get { return _PackageType; }
            [ComVisible(true)]
            set { _PackageType = value; }
        }

        [ComVisible(true)]
        public Guid PackageId
        {
            [ComVisible(true)]
            get { return _PackageId; }
            [ComVisible(true)]
            set { _PackageId = value; }
        }

        [ComVisible(true)]
        public TeamLockType PackageLockType
        {
            [ComVisible(true)]
            get
            {
                // Priority is unsafe, then local lock, then external lock, and with the unsafe
                // flag set the repository info is not read at all.
                if (_IsUnsafeCheckOut)
                {
                    return TeamLockType.Unsafe;
                }

                if (_PackageRepoInfo.LockInfo.LocalLock)
                {
                    return TeamLockType.Local;
                }

                if (_PackageRepoInfo.LockInfo.ExternalLock)
                {
                    return TeamLockType.External;
                }

                return TeamLockType.None;
            }
            [ComVisible(true)]
            set
            {
                // Only Unsafe is stored: assigning Local, External or None clears the flag, and
                // the getter then reports whatever LockInfo says. For example, setting Local on a
                // package with no repository lock yields None.
                _IsUnsafeCheckOut = value == TeamLockType.Unsafe;
            }
        }

        [ComVisible(true)]
        public RepositoryItemInfo PackageRepoInfo
        {
            [ComVisible(true)]
            get
            {
                return _PackageRepoInfo;
            }
            [ComVisible(true)]
            set
            {
                _PackageRepoInfo = value;
            }
        }

        [ComVisible(true)]
        public bool IsDifferentFrom(TeamPackageInfo other)
        {
            // The three null checks come first because the flag comparisons below dereference the
            // repository info of both sides, and other itself must not be null.
            if (this._PackageRepoInfo == null && other._PackageRepoInfo == null)
            {
                return false;
            }

            if (this._PackageRepoInfo == null && other._PackageRepoInfo != null)
            {
                return true;
            }

            if (this._PackageRepoInfo != null && other._PackageRepoInfo == null)
            {
                return true;
            }

            // Only derived state flags are compared, so PackageId and PackageType do not affect
            // the result.
            if (IsNew != other.IsNew)
            {
                return true;
            }

            if (IsConflicted != other.IsConflicted)
            {
                return true;
            }

            if (IsModified != other.IsModified)
            {
                return true;
            }

            if (IsOutdated != other.IsOutdated)
            {
                return true;
            }

            if (IsCheckOut != other.IsCheckOut)
            {
                return true;
            }

            if (IsExternalCheckOut != other.IsExternalCheckOut)
            {
                return true;
            }

            if (IsCheckedIn != other.IsCheckedIn)
            {
                return true;
            }

            if (IsUnsafeCheckOut != other.IsUnsafeCheckOut)
            {
                return true;
            }

            return false;
        }

        [ComVisible(true)]
        public string GetStatusDescription()
        {
            // Checks run from local check-out down to new and the first match wins, so a package
            // locked externally, with no other flag, reports CheckedIn. A conflicted package that
            // is also unsafely checked out reports Conflict.
            var result = "CheckedIn";
            if (IsCheckOut)
            {
                result = "CheckedOut";
            }
            else if (IsConflicted)
            {
                result = "Conflict";
            }
            else if (IsUnsafeCheckOut)
            {
                result = "UnsafeCheckOut";
            }
            else if (IsNew)
            {
                result = "New";
            }

            return result;
        }
    }
}
