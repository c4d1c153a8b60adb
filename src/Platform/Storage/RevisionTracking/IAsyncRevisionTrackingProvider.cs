using System.IO;
namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// Void-returning counterparts of the provider operations. Apart from ListContentsAsync, which
    /// takes a handler, no method returns a result or a completion object. The only channel this
    /// contract offers for outcomes is the inherited Message event. Callers must not assume the
    /// work is done when a call returns, and should subscribe to Message before starting an
    /// operation so early messages are not missed. Credentials still need to be set before the
    /// first call, as the base contract requires. Some signatures differ from the synchronous ones,
    /// so do not swap the two versions blindly. UpdateWorkingCopyAsync takes no workingRoot.
    /// MakeDirectoryAsync takes a provider URI, whereas MakeDirectory(AxUri) takes a local one.
    /// ListContentsAsync passes the entries to its handler instead of returning them.
    /// </summary>
    internal interface IAsyncRevisionTrackingProvider : IRevisionTrackingProvider
    {
        /// <summary>
        /// Equivalent of calling u => v => p.Get(u, v) where p is this(same) provider.
        /// </summary>
        /// <param name="providerUri"> Url to existing location. Must be in same repository as local directory provided. </param>
        /// <param name="localDirectory"> Path to destination. </param>
        void GetCleanCopyAsync(AxUri providerUri, AxUri localDirectory);
        /// <summary>
        /// Checks out a working copy from a repository.
        /// </summary>
        /// <param name="providerUri"> Url to existing location. </param>
        /// <param name="localDirectory"> Path to destination. </param>
        void GetWorkingCopyAsync(AxUri providerUri, AxUri localDirectory);
        /// <summary>
        /// Makes a new directory in revision tracking.
        /// </summary>
        /// <param name="providerUri"> Path to make directory.</param>
        void MakeDirectoryAsync(AxUri providerUri);
        /// <summary>
        /// The full contents of a repository directory.
        /// </summary>
        /// <param name="providerUri"> Url to existing target. </param>
        void ListContentsAsync(AxUri providerUri, ListContentsHandler aHandler);
        /// <summary>
        /// Adds a new file or directory that exists in the local copy, but not in revision tracking.
        /// </summary>
        /// <param name="localPath"> Local path to new file. </param>
        /// <param name="recurse"> Recursive Add </param>
        void AddAsync(AxUri localPath, bool recurse);
        /// <summary>
        /// Updates the state of a working copy.
        /// </summary>
        /// <param name="localPath"> Path to working copy. Updates only files in this working copy. </param>
        void UpdateWorkingCopyAsync(AxUri localPath);
        /// <summary>
        /// Restores files to the state of a specified revision.
        /// </summary>
        /// <param name="providerUri"> Repository </param>
        /// <param name="localPath"> File or directory in working copy to revert </param>
        /// <param name="revisionTag"> Revision to get </param>
        void RevertToRevisionAsync(AxUri providerUri, AxUri localPath, string revisionTag);
        /// <summary>
        /// Recieve the specified reviswion for the specified file. 
        /// </summary>
        /// <param name="providerUri"> Path in revision control </param>
        /// <param name="localPath"> Copy target </param>
        /// <param name="revisionTag"> Revision tag </param>
        void GetRevisionAsync(AxUri providerUri, AxUri localPath, string revisionTag);
        /// <summary>
        /// Commits the local file to the revision repository, and releases any working copy locks that exist.
        /// </summary>
        /// <param name="localPath"> Path of file </param>
        /// <param name="message"> Message for this revision. </param>
        void CommitAsync(AxUri localPath, string message);
        /// <summary>
        /// Update the repository location of a working copy set. No Commits necessary.
        /// </summary>
        /// <param name="newProviderUrl"> New url to repository. Must be in same repository as the old one. </param>
        /// <param name="localDirectory"> Working copy in local file system. </param>
        void RelocateAsync(AxUri newProviderUrl, AxUri localDirectory);
        /// <summary>
        /// Locks the file in the local, filesystem; the revision control server may then also lock the file.
        /// </summary>
        /// <param name="localFile"> This file will be locked locally, then the remote server will be queried for a lock. If a lock is not available then the method fails. </param>
        /// <param name="message"> Lock message. </param>
        /// <param name="force"> True to lock, forcing out other lock tokens if they exist. </param>
        void LockAsync(AxUri localFile, string message, bool force);
        /// <summary>
        /// Locks the file in the local, filesystem; the revision control server may then also lock the file.
        /// </summary>
        /// <param name="localFile"> This file will be locked locally, then the remote server will be queried for a lock. If a lock is not available then the method fails. </param>
        /// <param name="message"> Lock message. </param>
        void LockAsync(AxUri localFile, string message);
        /// <summary>
        /// Unlocks the file in revision tracking, this should release the file locking feature so no other user is prohibited from editing the file.
        /// </summary>
        /// <param name="localFile"> Unlocks a file, freeing it for editing by other users. </param>
        void UnlockAsync(AxUri localFile);
        /// <summary>
        /// Performs repository maintenance.
        /// </summary>
        /// <param name="localDirectory">The directory to perform maintennance on.</param>
        void PerformMaintenanceAsync(AxUri localDirectory);
    }
}
