using System;
using System.Collections.Generic;
using System.IO;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// Provides functionality within a document package for revision control.
    /// </summary>
    public interface IRevisionTrackingProvider
    {
        /// <summary>
        /// Gets all supported authentication types for this provider instance.
        /// </summary>
        AuthenticationType SupportedAuthenticationTypes { get; }

        /// <summary>
        /// Gets or sets the URI authentication information for this provider.  This
        /// should be specified before any other calls are made to this provider.
        /// </summary>
        AuthenticationInfo AuthenticationCredentials { set; }

        ///<summary>
        ///Specifies the extensions of any file that should not be automatially added to revision control.
        ///</summary>
        IEnumerable<string> IgnoredExtensions { set; }

        /// <summary>
        /// Triggered whenever the provider has something to communicate back to
        /// the user.
        /// </summary>
        event ProviderMessageEventHandler Message;

        /// <summary>
        /// Equivalent of calling u, v => p.Get(u, v) where p is this(same) provider.
        /// </summary>
        /// <param name="providerUri"> Url to existing location. Must be in same repository as local directory provided. </param>
        /// <param name="localDirectory"> Path to destination. </param>
        void GetCleanCopy(AxUri providerUri, AxUri localDirectory);

        /// <summary>
        /// Checks out a working copy from a repository.
        /// </summary>
        /// <param name="providerUri"> Url to existing location. </param>
        /// <param name="localDirectory"> Path to destination. </param>
        void GetWorkingCopy(AxUri providerUri, AxUri localDirectory);

        /// <summary>
        /// Adds a new file or directory that exists in the local copy, but not in revision tracking.
        /// </summary>
        /// <param name="localPath"> Local path to new file. </param>
        /// <param name="recurse"> Recursive Add </param>
        void Add(AxUri localPath, bool recurse);

        /// <summary>
        /// Deletes a file or directory from revision tracking.
        /// </summary>
        /// <param name="localPath"> Local path to the file or directory. </param>
        void Delete(AxUri localPath);

        /// <summary>
        /// Updates the state of an entire working copy.
        /// </summary>
        /// <param name="workingRoot"> Root of the working copy. </param>
        /// <param name="localPath"> Path to working copy. Updates only files in this working copy. </param>
        void UpdateWorkingCopy(AxUri workingRoot, AxUri localPath);
        
        /// <summary>
        /// Updates the state of a list of files within a working copy.
        /// </summary>
        /// <param name="workingRoot"> Root of the working copy. </param>
        /// <param name="files"> The files within the working copy to update. </param>
        void Update(AxUri workingRoot, IEnumerable<AxUri> files);

        /// <summary>
        /// Update the repository location of a working copy set. No Commits necessary.
        /// </summary>
        /// <param name="newProviderUrl"> New url to repository. Must be in same repository as the old one. </param>
        /// <param name="localDirectory"> Working copy in local file system. </param>
        void Relocate(AxUri newProviderUrl, AxUri localDirectory);

        /// <summary>
        /// Commits the local file to the revision repository, and releases any working copy locks that exist.
        /// </summary>
        /// <param name="localPath"> Path of file </param>
        /// <param name="message"> Message for this revision. </param>
        void Commit(AxUri localPath, string message);

        /// <summary>
        /// Commits the local files to the revision repository, optionally releasing any working copy locks that exist.
        /// </summary>
        /// <param name="localPaths"> Files to commit </param>
        /// <param name="workingRoot"> Root of the working copy </param>
        /// <param name="message"> Message for this revision. </param>
        /// <param name="releaseLocks"> True to release the locks on the files. </param>
        void Commit(IEnumerable<AxUri> localPaths, AxUri workingRoot, string message, bool releaseLocks);

        /// <summary>
        /// Locks the file in the local, filesystem; the revision control server may then also lock the file.
        /// </summary>
        /// <param name="localFile"> This file will be locked locally, then the remote server will be queried for a lock. If a lock is not available then the method fails. </param>
        /// <param name="message"> Lock message. </param>
        /// <param name="force"> True to lock, forcing out other lock tokens if they exist. </param>
        void Lock(AxUri localFile, string message, bool force);

        /// <summary>
        /// Locks the file in the local, filesystem; the revision control server may then also lock the file.
        /// </summary>
        /// <param name="localFile"> This file will be locked locally, then the remote server will be queried for a lock. If a lock is not available then the method fails. </param>
        /// <param name="message"> Lock message. </param>
        void Lock(AxUri localFile, string message);

        /// <summary>
        /// Locks the list of files.
        /// </summary>
        /// <param name="files"> The list of files to lock </param>
        void Lock(IEnumerable<AxUri> files, string message);

        /// <summary>
        /// Locks the list of files with optional force.
        /// </summary>
        /// <param name="files"> The list of files to lock </param>
        void Lock(IEnumerable<AxUri> files, string message, bool force);

        /// <summary>
        /// Unlocks the file in revision tracking, this should release the file locking feature so no other user is prohibited from editing the file.
        /// </summary>
        /// <param name="localFile"> Unlocks a file, freeing it for editing by other users. </param>
        /// <param name="force"> Forces an unlock. </param>
        void Unlock(AxUri localFile, bool force);

        /// <summary>
        /// Unlocks the list of files wich optional force.
        /// </summary>
        /// <param name="files"> The list of files to unlock. </param>
        void Unlock(IEnumerable<AxUri> files, bool force);

        /// <summary>
        /// Gets information about all revisions of the local file that are
        /// on the server.
        /// </summary>
        /// <param name="localPath">The local file to evaluate revision information for.</param>
        /// <returns>An enumerable list of revision information.</returns>
        IEnumerable<UriRevisionInfo> GetHistory(AxUri localPath);
        /// <summary>
        /// Gets information about all revisions of the local file that are
        /// on the server between a given interval.
        /// </summary>
        /// <param name="localPath">The local file to evaluate revision information for.</param>
        /// <param name="startRevisionTag">The first revision to evaluate.  Can be null to just request the top revision.</param>
        /// <param name="endRevisionTag">The second revision to evaluate.  Can be null to just request the bottom revision.</param>
        /// <returns>An enumerable list of revision information.</returns>
        IEnumerable<UriRevisionInfo> GetHistory(AxUri localPath, string startRevisionTag, string endRevisionTag);
        /// <summary>
        /// Restores files to the state of a specified revision.
        /// </summary>
        /// <param name="providerPath"> Path in revision control </param>
        /// <param name="localPath"> File or directory in working copy to revert </param>
        /// <param name="revisionTag"> Revision to restore </param>
        void RevertToRevision(AxUri providerPath, AxUri localPath, string revisionTag);
        /// <summary>
        /// Restores a working copy to its unmodifed state.
        /// </summary>
        /// <param name="fileName"> The file to restore. </param>
        void Revert(AxUri fileName);
        /// <summary>
        /// Restores a set of working copies to their unmodified states.
        /// </summary>
        /// <param name="fileName"> The files to restore. </param>
        void Revert(IEnumerable<AxUri> fileName);

        /// <summary>
        /// Recieve the specified reviswion for the specified file. 
        /// </summary>
        /// <param name="providerUri"> Path in revision control </param>
        /// <param name="localPath"> Copy target </param>
        /// <param name="revisionTag"> Revision tag </param>
        void GetRevision(AxUri providerUri, AxUri localPath, string revisionTag);

        /// <summary>
        /// Makes a new directory in local revision tracking.
        /// </summary>
        /// <param name="localUri"> Path to directory.</param>
        void MakeDirectory(AxUri localUri);

        /// <summary>
        /// The full contents of a repository directory.
        /// </summary>
        /// <param name="providerUri"> Url to existing target. </param>
        IEnumerable<AxUri> ListContents(AxUri providerUri);

        /// <summary>
        /// Performs repository maintenance.
        /// </summary>
        /// <param name = "localDirectory">The directory to perform maintennance on.</param>
        void PerformMaintenance(AxUri localDirectory);

        /// <summary>
        /// Provides the revision version of the specified local path.
        /// </summary>
        /// <param name="localPath"> The local path. </param>
        /// <returns>A repository version.</returns>
        AxUri GetProviderUri(AxUri localPath);

        /// <summary>
        /// Gets the status of a specific location on the local file structure,
        /// optionally updating it with information from a connected repository.
        /// </summary>
        /// <param name="localPath">The local directory on which to obtain information.</param>
        /// <param name="connectToRepository">Flags this methos to update the status flags from
        /// the repository.</param>
        /// <returns>An enumeration of status information of all children of the directory,
        /// or the information for the file itself if a file.</returns>
        IEnumerable<RepositoryItemInfo> GetStatus(AxUri localPath, bool connectToRepository);

        /// <summary>
        /// Single-item counterpart of GetStatus. On a directory, GetStatus yields an entry for
        /// every child, so use this method when only the entry for localPath itself is wanted.
        /// connectToRepository has the same meaning as in GetStatus. When true, the status flags
        /// are updated from the repository, which means contacting it; this can take noticeably
        /// longer than a local query. When false, no repository information is used. The result is
        /// a single RepositoryItemInfo rather than a sequence, so callers cannot rely on an empty
        /// enumeration to signal an unversioned path. Check the returned value before reading its
        /// fields.
        /// </summary>
        RepositoryItemInfo GetSingleStatus(AxUri localPath, bool connectToRepository);

        /// <summary>
        /// Returns the availability status of the repository.
        /// </summary>
        /// <param name="providerUri">The Uri of the repository to check.</param>
        /// <returns>The status of the reposting at the time of calling.</returns>
        RevisionProviderState Availability(AxUri providerUri);

        ///<summary>
        ///Notifies the provider that a file (or directory) has been manually resolved.
        ///</summary>
        void Resolved(AxUri localPath);

        /// <summary>
        /// Equivalent of svn export.
        /// </summary>
        /// <param name="providerUri"> Path/Url to unversioned directory. </param>
        /// <param name="destPath"> Local path. </param>
        /// <param name="revision"> Optional. Revision to pull from provider URI. </param>
        void Export(AxUri providerUri, AxUri destPath, string revision);

        /// <summary>
        /// Export a single file as a stream.
        /// </summary>
        /// <param name="filePath"> Provider URI for the file. </param>
        /// <param name="destStream"> The stream holding the exported file. </param>
        /// <param name="revision"> Revision for the file. </param>
        void ExportFileToStream(AxUri filePath, out Stream destStream, string revision);

        /// <summary>
        /// Takes a plain directory name and a log message, unlike MakeDirectory(AxUri), whose
        /// summary limits it to local revision tracking and which takes no message. The two
        /// overloads are not interchangeable; pick this one only when a log message is part of the
        /// operation. directoryName is a string, not an AxUri, so convert any AxUri before calling.
        /// </summary>
        void MakeDirectory(string directoryName, string logMessage);

        /// <summary>
        /// Takes a plain string path, whereas almost every other member of this interface takes an
        /// AxUri; convert before calling.
        /// </summary>
        void Create(string localPath);
    }
}
