/*
 * Wraps an NSvn Subversion client behind a COM-visible revision tracking provider, mapping AxUri
 * paths and revision tags onto client calls and mapping client statuses back into
 * RepositoryItemInfo records. Every operation goes through the one shared _Client, which
 * InitClient rebuilds whenever credentials change, so calls made after a credential change use the
 * new client. Each XAsync method queues a worker on the thread pool, packs its arguments into an
 * object array, and the matching XSync method unpacks them by position and calls the synchronous
 * method. Progress and log activity are reported to listeners through the Message event, as
 * ProviderMessage objects.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Quaratia.IO;
using Quaratia.Linq;
using System.Linq;
using NSvn.Common;
using NSvn.Core;
using System.Threading;
using System.Text.RegularExpressions;
using Quaratia.Win32Wrapper;
using Wintellect.PowerCollections;
using Quaratia.Platform.Storage.RevisionTracking;

namespace Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn
{
    partial class NSvnProvider :
        IAsyncRevisionTrackingProvider
    {
        /// <summary>
        /// Platform directory separator, used by Create to build local repository paths.
        /// </summary>
        static readonly char SEP = Path.DirectorySeparatorChar;

        /// <summary>
        /// Shared client for every operation; it is replaced as a whole by InitClient, never
        /// patched in place.
        /// </summary>
        private Client _Client;
        /// <summary>
        /// Explicit credentials; while null, prompts go to the platform authentication providers
        /// instead, and SupportedAuthenticationTypes reports Default.
        /// </summary>
        private AuthenticationInfo _AuthenticationInfo;
        /// <summary>
        /// Suffixes that Add skips, compared case-insensitively against the end of each file path;
        /// null entries are ignored.
        /// </summary>
        private List<string> _IgnoredExtensions = new List<string>();

        /// <summary>
        /// Setting this also rebuilds the client, so the new credentials reach HandlePrompt through
        /// a fresh set of auth providers.
        /// </summary>
        [ComVisible(true)]
        public AuthenticationInfo AuthenticationCredentials { [ComVisible(true)]
        get { return _AuthenticationInfo; } [ComVisible(true)]
        set { 
            _AuthenticationInfo = value;
            InitClient();
        } }
        /// <summary>
        /// The setter copies the given sequence into a new list, so later changes to the caller's
        /// collection do not reach Add; the getter returns the live list.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<string> IgnoredExtensions { [ComVisible(true)]
        get { return _IgnoredExtensions; } [ComVisible(true)]
        set { _IgnoredExtensions = new List<string>(value); } }
        /// <summary>
        /// Raised for progress updates and for each log entry read. OnMessage checks for null, so
        /// raising it with no subscribers does nothing.
        /// </summary>
        public event ProviderMessageEventHandler Message;
        protected virtual void OnMessage(ProviderMessageEventArgs e) {
            if(Message != null) {
                Message(this, e);
            }
        }

        /// <summary>
        /// The client must exist before any operation runs, so it is built here with no stored
        /// credentials.
        /// </summary>
        public NSvnProvider()
        {
            InitClient();
        }

        /// <summary>
        /// Runs result callbacks such as the ListContents handler. The base version calls the
        /// delegate directly on the worker thread; a subclass can override it to run the delegate
        /// elsewhere.
        /// </summary>
        protected virtual void Invoke(RunDelegate d) {
            d();
        }

        /// <summary>
        /// Rebuilds the client with every provider registered; the stored credentials are given
        /// to it when it prompts.
        /// </summary>
        private void InitClient()
        {
            // This hack fixes PLT-376
            Kernel32.SetEnvironmentVariable("APR_ICONV_PATH", "");

            // The environment variable is cleared before the client is created, and the client
            // then receives file-based providers first and interactive prompt providers last.
            _Client = new Client();
            // Stored and cached credential providers come before the prompt providers, so saved
            // credentials can answer before HandlePrompt or the SSL callbacks are asked.
            _Client.AuthBaton.Add(AuthenticationProvider.GetWindowsSimpleProvider());
            _Client.AuthBaton.Add(AuthenticationProvider.GetSimpleProvider());
            _Client.AuthBaton.Add(AuthenticationProvider.GetUsernameProvider());
            _Client.AuthBaton.Add(AuthenticationProvider.GetSslServerTrustFileProvider());
            _Client.AuthBaton.Add(AuthenticationProvider.GetSslClientCertFileProvider());
            _Client.AuthBaton.Add(AuthenticationProvider.GetSslClientCertPasswordFileProvider());
            // The 2 passed to each prompt provider is its retry limit for that realm.
            _Client.AuthBaton.Add(
                AuthenticationProvider.GetSimplePromptProvider(
                    new SimplePromptDelegate(HandlePrompt), 2));
            _Client.AuthBaton.Add(
                AuthenticationProvider.GetSslServerTrustPromptProvider(
                new SslServerTrustPromptDelegate(SslServerTrustAcceptCallback)));
            _Client.AuthBaton.Add(
                AuthenticationProvider.GetSslClientCertPromptProvider(
                new SslClientCertPromptDelegate(SslClientCertPrompt), 2));
            _Client.AuthBaton.Add(
                AuthenticationProvider.GetSslClientCertPasswordPromptProvider(
                new SslClientCertPasswordPromptDelegate(SslClientCertPasswordPrompt), 2));

            // Forwards transfer progress to Message listeners through Client_Progress.
            _Client.Progress += new ProgressDelegate(Client_Progress);
        }

        /// <summary>
        /// Answers with the credentials set on this provider, or else passes the prompt to the
        /// platform's authentication providers. Returning null makes the client give up for this
        /// realm, and the next request raises the event again.
        /// </summary>
        private SimpleCredential HandlePrompt(string realm, string username, bool maySave)
        {
            // Explicit credentials always win, and the server's suggested username is ignored when
            // they are set.
            if (_AuthenticationInfo != null)
                return new SimpleCredential(_AuthenticationInfo.UserName, _AuthenticationInfo.Password, maySave);

            // Get authentication information from subscribed authentication providers, if any
            AuthenticationEventArgs e = new AuthenticationEventArgs();
            e.Realm = realm;
            e.Username = username;
            e.MaySave = maySave;
            QuaratiaAuthenticationProvider.GetAuthenticationInfo(e);

            // If authentication was provided, pass it along to the NSvn client. Otherwise, cancel
            // Future notifications of this issue will trigger subsequent authentication events until credentials are handled
            if(e.Cancel == false) {
                return (new SimpleCredential(e.Username, e.Password, e.MaySave));
            } else {
                return (null);
            }
        }

        /// <summary>
        /// Returns a trust credential that accepts no certificate failures (AcceptedFailures None),
        /// keeping only the caller's maySave choice.
        /// </summary>
        private SslServerTrustCredential SslServerTrustAcceptCallback(string realm, SslFailures failures, SslServerCertificateInfo info, bool maySave)
        {
            SslServerTrustCredential ssc = new SslServerTrustCredential();
            ssc.AcceptedFailures = SslFailures.None;
            ssc.MaySave = maySave;
            return ssc;
        }

        /// <summary>
        /// Both client certificate callbacks return empty credential objects with no file or
        /// password filled in.
        /// </summary>
        private SslClientCertificatePasswordCredential SslClientCertPasswordPrompt(string realm, bool maySave)
        {
            SslClientCertificatePasswordCredential cert = new SslClientCertificatePasswordCredential();
            return cert;
        }

        private SslClientCertificateCredential SslClientCertPrompt(string realm, bool maySave)
        {
            SslClientCertificateCredential cert = new SslClientCertificateCredential();
            return cert;
        }


        // Implementation details
        [ComVisible(true)]
        public AuthenticationType SupportedAuthenticationTypes { [ComVisible(true)]
        get {
            // Reports UserNameAndPassword only when explicit credentials have been set through
            // AuthenticationCredentials.
            if (_AuthenticationInfo == null)
                return AuthenticationType.Default;
            else
                return AuthenticationType.UserNameAndPassword;
        } }

        [ComVisible(true)]
        public void AddAsync(AxUri localPath, bool recurse)
        {
            // Returns at once. Any exception from Add is thrown on the pool thread, and the caller
            // gets no completion signal.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AddSync), new object[] { localPath, recurse });
        }
        /// <summary>
        /// The array order must match what AddAsync packs: path at index 0, recurse flag at index
        /// 1. Each Sync method below follows the same positional contract as its Async method.
        /// </summary>
        protected void AddSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localPath = (AxUri)lArgs[0];
            bool recurse = (bool)lArgs[1];
            Add(localPath, recurse);
        }
        
        [ComVisible(true)]
        public void CommitAsync(AxUri localPath, string message)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(CommitSync), new object[] { localPath, message });
        }
        protected void CommitSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localPath = (AxUri)lArgs[0];
            string message = (string)lArgs[1];
            Commit(localPath, message);
        }
        
        [ComVisible(true)]
        public void GetRevisionAsync(AxUri providerUri, AxUri localPath, string revisionTag)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetRevisionSync), new object[] { providerUri, localPath, revisionTag });
        }
        protected void GetRevisionSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            AxUri localPath = (AxUri)lArgs[1];
            string revisionTag = (string)lArgs[2];
            GetRevision(providerUri, localPath, revisionTag);
        }
        
        [ComVisible(true)]
        public void GetCleanCopyAsync(AxUri providerUri, AxUri localDirectory)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetCleanCopySync), new object[] { providerUri, localDirectory });
        }
        protected void GetCleanCopySync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            AxUri localDirectory = (AxUri)lArgs[1];
            GetCleanCopy(providerUri, localDirectory);
        }
        [ComVisible(true)]
        public void GetWorkingCopyAsync(AxUri providerUri, AxUri localDirectory)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetWorkingCopySync), new object[] { providerUri, localDirectory });
        }
        protected void GetWorkingCopySync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            AxUri localDirectory = (AxUri)lArgs[1];
            GetWorkingCopy(providerUri, localDirectory);
        }
        
        [ComVisible(true)]
        public void ListContentsAsync(AxUri providerUri, ListContentsHandler aHandler)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(ListContentsSync),
                    new object[] { providerUri, aHandler });
        }
        protected void ListContentsSync(Object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            ListContentsHandler lch = (ListContentsHandler)lArgs[1];
            // ListContents is a lazy iterator, so the copy into a list forces every client call to
            // run here on the worker thread, before the handler is invoked.
            IEnumerable<AxUri> vals = ListContents(providerUri);
            List<AxUri> valsList = new List<AxUri>(vals);
            // Hands the fully built list to the handler through Invoke.
            Invoke(delegate() { lch(valsList); });
        }
        
        [ComVisible(true)]
        public void LockAsync(AxUri localFile, string message) { LockAsync(localFile, message, false); }
        [ComVisible(true)]
        public void LockAsync(AxUri localFile, string message, bool force)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(LockSync), new object[] { localFile, message, force });
        }
        protected void LockSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localFile = (AxUri)lArgs[0];
            string message = (string)lArgs[1];
            bool force = (bool)lArgs[2];
            Lock(localFile, message, force);
        }
        
        [ComVisible(true)]
        public void RelocateAsync(AxUri newProviderUrl, AxUri localDirectory)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(RelocateSync), new object[] { newProviderUrl, localDirectory });
        }
        protected void RelocateSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            AxUri localDirectory = (AxUri)lArgs[1];
            Relocate(providerUri, localDirectory);
        }
        
        [ComVisible(true)]
        public void MakeDirectoryAsync(AxUri providerUri)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(MakeDirectorySync), new object[] { providerUri });
        }
        protected void MakeDirectorySync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerUri = (AxUri)lArgs[0];
            MakeDirectory(providerUri);
        }
        
        [ComVisible(true)]
        public void PerformMaintenanceAsync(AxUri localDirectory)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(PerformMaintenanceSync), new object[] { localDirectory });
        }
        protected void PerformMaintenanceSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localDirectory = (AxUri)lArgs[0];
            PerformMaintenance(localDirectory);
        }
        [ComVisible(true)]
        public void RevertToRevisionAsync(AxUri providerPath, AxUri localPath, string revisionTag)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(RevertToRevisionSync), new object[] { providerPath, localPath, revisionTag });
        }
        protected void RevertToRevisionSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri providerPath = (AxUri)lArgs[0];
            AxUri localPath = (AxUri)lArgs[1];
            string revisionTag = (string)lArgs[2];
            RevertToRevision(providerPath, localPath, revisionTag);
        }
        
        [ComVisible(true)]
        public void UnlockAsync(AxUri localFile)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(UnlockSync), new object[] { localFile });
        }
        protected void UnlockSync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localFile = (AxUri)lArgs[0];
            bool force = true;
            Unlock(localFile, force); // Default to true for force, since user clicked on this action (never the provider)
        }
        [ComVisible(true)]
        public void UpdateWorkingCopyAsync(AxUri localFile)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateWorkingCopySync), new object[] { localFile });
        }
        protected void UpdateWorkingCopySync(object state)
        {
            object[] lArgs = (object[])state;
            AxUri localFile = (AxUri)lArgs[0];
        }
        /// <summary>
        /// Adds only what is not yet versioned. A file is added alone; a directory is added without
        /// its contents and then walked entry by entry, so the hidden and ignored-extension checks
        /// are applied to every file in it.
        /// </summary>
        [ComVisible(true)]
        public void Add(AxUri localPath, bool recurse)
        {
            string pathStr = localPath.LocalPath;
            // A hidden file fails this test and falls into the directory branch, where
            // DirectoryInfo.Exists is false for a file path, so a hidden file is silently skipped.
            if (File.Exists(pathStr) && (File.GetAttributes(pathStr) & FileAttributes.Hidden) == 0)
            {
                foreach (string ext in _IgnoredExtensions)
                {
                    // Example: with ".tmp" in the list, "C:\w\Data.TMP" is skipped because both
                    // sides are lowercased before EndsWith.
                    if (ext != null && pathStr.ToLower().EndsWith(ext.ToLower()))
                    {
                        return;
                    }
                }

                // Only add a file if it doesn't already exist in the repository
                Status updateStatus = _Client.SingleStatus(pathStr);
                // A file already under version control (any other status) is left as it is, so
                // calling Add twice does not fail.
                if (updateStatus.TextStatus == StatusKind.Unversioned || updateStatus.TextStatus == StatusKind.None)
                {
                    _Client.Add(pathStr, Recurse.Full);
                }
            }
            else
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(pathStr);
                // When recurse is false, a directory path does nothing at all, not even adding the
                // directory itself; hidden directories are skipped with all their contents.
                if (recurse && directoryInfo.Exists && (directoryInfo.Attributes & FileAttributes.Hidden) <= 0)
                {
                    // Only add a directory if it doesn't already exist (only add a blank directory node)
                    Status updateStatus = _Client.SingleStatus(pathStr);
                    if (updateStatus.TextStatus == StatusKind.Unversioned ||
                        updateStatus.TextStatus == StatusKind.None)
                    {
                        // Recurse.None adds only the directory node. Its children are added one by
                        // one below, so each can be filtered.
                        _Client.Add(pathStr, Recurse.None);
                    }

                    // GetFileSystemEntries returns files and subdirectories together, so each
                    // child goes back through Add and is sorted by the File.Exists test.
                    string[] files = Directory.GetFileSystemEntries(pathStr); // Get sub-directories and files in one array
                    foreach (string file in files) {
                        // Guards against a child entry that equals the parent path, which would
                        // otherwise recurse on the same directory.
                        if (file != pathStr) {
                            Add(new AxUri(file), recurse);
                        }
                    }
                }
            }
        }

        [ComVisible(true)]
        public void Commit(AxUri localPath, string message) { Commit(localPath, message, false); }
        private void Commit(AxUri localPath, string message, bool releaseLocks)
        {
            // We need to mark deleted files as having be locked so that
            // they are unlocked on committal (if the user wIshes to release locks)
            IEnumerable<RepositoryItemInfo> statusInformation = GetStatus(localPath, true);
            // Status is read with a repository connection. Deleted items are force-unlocked first,
            // and conflicted items are marked resolved, before the commit is attempted.
            foreach (RepositoryItemInfo info in statusInformation)
            {
                if (info.LocalState == RepositoryItemState.Deleted)
                {
                    Boolean force = true;
                    _Client.Unlock(new string[] { info.LocalUri.LocalPath }, force); //Use true for force
                }

                if (info.LocalState == RepositoryItemState.Conflicted)
                {
                    // We need to resolve a conflict if one exists
                    _Client.Resolved(info.LocalUri.LocalPath, Recurse.Full);
                }
            }

            // Commit data
            LogMessageHandler logMessageHandler = new LogMessageHandler();
            logMessageHandler.Message = message;
            // The client obtains the commit message by raising LogMessage; this handler supplies
            // the given text. The subscription is added on every call and is never removed.
            _Client.LogMessage += new LogMessageDelegate(logMessageHandler.handleLogMessage);
            // The third argument is keepLocks, so releaseLocks=true lets the commit drop held
            // locks. A HEAD-only log read follows with an empty callback.
            _Client.Commit(new string[] { localPath.LocalPath }, Recurse.Full, !releaseLocks);

            // Immediately after commiting, update the local log repository
            _Client.Log(new string[] { localPath.LocalPath }, Revision.Head, Revision.Head, true, true, GetLogMessage);
        }

        /// <summary>
        /// Commits only the listed paths plus every item under workingRoot that is scheduled for
        /// deletion. An empty list returns before any client call.
        /// </summary>
        [ComVisible(true)]
        public void Commit(IEnumerable<AxUri> localPaths, AxUri workingRoot, string message, bool releaseLocks)
        {
            if (Algorithms.Count(localPaths) == 0)
            {
                return;
            }

            // Get all paths to be committed
            Set<string> committablePaths = new Set<string>();
            // The Set removes duplicates, so a path listed twice, or listed and also found
            // deleted, is committed once.
            foreach (AxUri localPath in localPaths) {
                committablePaths.Add(localPath.LocalPath);
            }

            // We need to mark deleted files as having be locked so that
            // they are unlocked on committal (if the user wIshes to release locks)
            IEnumerable<RepositoryItemInfo> statusInformation = GetStatus(workingRoot, false);
            // Status here does not contact the repository; only local deletion state is needed to
            // find what to unlock and include.
            foreach (RepositoryItemInfo info in statusInformation)
            {
                if (info.LocalState == RepositoryItemState.Deleted)
                {
                    Boolean force = true;
                    _Client.Unlock(new string[] { info.LocalUri.LocalPath }, force); //Use true for force

                    committablePaths.Add(info.LocalUri.LocalPath);
                }
            }

            // Resolve conflicts
            foreach (AxUri localPath in localPaths)
            {
                // Conflicts are checked only for the listed paths, not for the extra deleted ones.
                RepositoryItemInfo info = GetSingleStatus(localPath, false);

                if (info.LocalState == RepositoryItemState.Conflicted)
                {
                    // We need to resolve a conflict if one exists
                    _Client.Resolved(info.LocalUri.LocalPath, Recurse.Full);
                }
            }

            // Commit data
            LogMessageHandler logMessageHandler = new LogMessageHandler();
            logMessageHandler.Message = message;
            _Client.LogMessage += new LogMessageDelegate(logMessageHandler.handleLogMessage);
            // The paths are sorted before they are passed to the commit.
            _Client.Commit(Algorithms.Sort(committablePaths), Recurse.Full, !releaseLocks);
        }

        [ComVisible(true)]
        public void Delete(AxUri localPath)
        {
            // Passes force=true, so local modifications do not stop the deletion.
            _Client.Delete(new string[] { localPath.LocalPath }, true);
        }
        
        [ComVisible(true)]
        public void GetCleanCopy(AxUri providerUri, AxUri localDirectory) {
            // Exports an unversioned copy of HEAD, with no working copy metadata.
            _Client.Export(ToSVNUriFormat(providerUri), localDirectory.LocalPath, Revision.Head, true);
        }

        [ComVisible(true)]
        public void GetRevision(AxUri providerUri, AxUri localPath, string revisionTag) {
            // revisionTag goes through Revision.Parse, so it accepts whatever forms that parser
            // accepts, unlike RevertToRevision, which needs a plain number.
            Revision theRevision = Revision.Parse(revisionTag);
            _Client.Checkout(ToSVNUriFormat(providerUri), localPath.LocalPath, theRevision, Recurse.Full);
        }

        [ComVisible(true)]
        public void GetWorkingCopy(AxUri providerUri, AxUri localDirectory) {
            string providerUrl = ToSVNUriFormat(providerUri);

            // Checks out HEAD, using HEAD as both peg and operative revision, recursively.
            _Client.Checkout(providerUrl, localDirectory.LocalPath, Revision.Head, Revision.Head, Recurse.Full, true);
        }
        
        [ComVisible(true)]
        public void Relocate(AxUri newProviderUrl, AxUri localDirectory) {
            // Detect local relocation
            AxUri oldRepositoryUri = GetProviderUri(localDirectory);
            // A file-scheme target is treated as the same repository moved, so the stored URL is
            // rewritten from the current one (read by GetProviderUri) to the new one. Any other
            // scheme switches the working copy to the new URL at HEAD.
            if (newProviderUrl.IsFile) {
                _Client.Relocate(localDirectory.LocalPath, ToSVNUriFormat(oldRepositoryUri), ToSVNUriFormat(newProviderUrl), Recurse.Full);
            } else {
                _Client.Switch(localDirectory.LocalPath, ToSVNUriFormat(newProviderUrl).ToString(), Revision.Head, Recurse.Full);
            }
        }

        [ComVisible(true)]
        public void MakeDirectory(AxUri localUri) {
            // Runs MakeDir with whatever LogMessage handlers earlier commits have already attached
            // to the client.
            _Client.MakeDir(new string[] { localUri.LocalPath });
        }

        [ComVisible(true)]
        public void PerformMaintenance(AxUri localDirectory)
        {
            // Runs Subversion cleanup on the working copy, releasing stale working copy locks left
            // by interrupted operations.
            _Client.Cleanup(localDirectory.LocalPath);
        }

        [ComVisible(true)]
        public void RevertToRevision(AxUri providerPath, AxUri localPath, string revisionTag)
        {
            // int.Parse throws FormatException for non-numeric tags such as "HEAD"; only numbered
            // revisions work here.
            int revision = int.Parse(revisionTag);
            _Client.Checkout(ToSVNUriFormat(providerPath), localPath.LocalPath, Revision.FromNumber(revision), Recurse.Full);
        }

        [ComVisible(true)]
        public void Revert(AxUri localFileName) { Revert(new AxUri[] { localFileName }); }
        [ComVisible(true)]
        public void Revert(IEnumerable<AxUri> fileNames) {
            // Each path is reverted non-recursively, so a directory path reverts only the
            // directory's own properties and scheduling.
            var s = fileNames.Select(fn => fn.LocalPath).ToArray();
            _Client.Revert(s, Recurse.None);
        }
        
        [ComVisible(true)]
        public void UpdateWorkingCopy(AxUri workingRoot, AxUri localPath) {
            // Routes a single path through the list-based Update.
            Update(workingRoot, new AxUri[] { localPath });
        }
        [ComVisible(true)]
        public void Update(AxUri workingRoot, IEnumerable<AxUri> files)
        {
            List<string> localFiles = new List<string>();
            foreach (AxUri localFile in files)
            {
                localFiles.Add(localFile.LocalPath);
            }

            // The temporary folder sits under the system temp path and carries a new GUID, so
            // concurrent updates do not share a folder. It is created only when the first
            // obstruction is met.
            string tempDirBase = Path.GetTempPath();
            string tempDir = @"Quaratia/PackageTemp/";
            Guid guid = Guid.NewGuid();
            string tempPath = tempDirBase + tempDir + guid.ToString();

            bool passed = false;
            // Maps each saved package copy to its original location, so the files can be put back
            // once an update succeeds.
            Dictionary<string, string> tempToOldLocation = new Dictionary<string, string>();
            // Repeats the update until it succeeds or fails with an error other than an add
            // obstruction. Each obstruction is cleared by CleanForUpdate before the next try.
            while (!passed) {
                try {
                    // Updates all paths to HEAD in one call; on an obstruction, the whole call is
                    // retried from the start.
                    _Client.Update(localFiles.ToArray(), Revision.Head, Recurse.Full, true);

                    // Restore packages if updating packages fails
                    foreach (KeyValuePair<string, string> tempToOld in tempToOldLocation) {
                        // Runs only after a successful update. Every package file moved aside by
                        // CleanForUpdate is copied back, overwriting whatever the update put
                        // there.
                        FileInfo info = new FileInfo(tempToOld.Value);
                        // The grandparent of the restored file is re-added recursively, so the
                        // package folder and everything in it return to version control.
                        DirectoryInfo directory = info.Directory.Parent;
                        if (!info.Directory.Exists) {
                            info.Directory.Create();
                        }

                        File.Copy(tempToOld.Key, tempToOld.Value, true);
                        this.Add(new AxUri(directory.FullName), true); // Set all package files back in Version Control
                    }

                    passed = true;
                } catch (SvnClientException ex) {
                    // Example: for the message "Failed to add file 'C:\w\p\a.version': object of
                    // the same name already exists", group 1 captures C:\w\p\a.version as the
                    // obstructing path.
                    Match m = Regex.Match(ex.Message, @"Failed to add [a-zA-Z]+ '(.*)': object of the same name already exists");
                    if (m.Success) { // Failed to add some object
                        if (!Directory.Exists(tempPath)) {
                            Directory.CreateDirectory(tempPath);
                        }
                        passed = false;
                        string failedAddedPath = m.Groups[1].Value;
                        // Removes or moves the obstruction so that the next pass can add the
                        // incoming item.
                        CleanForUpdate(tempToOldLocation, tempPath, failedAddedPath);
                    } else {
                        passed = true;
                        throw ex;
                    }
                }
            }

            // Delete temporary storage
            if (Directory.Exists(tempPath)) {
                // Deletes the folder together with the saved copies, after they have been
                // restored.
                Directory.Delete(tempPath, true);
            }
        }
        /// <summary>
        /// Clears one obstructing path in one of three ways. A ".version" file is deleted. A path
        /// containing ".rppkg" is treated as a package file: it is saved and its whole folder is
        /// reverted and removed. Any other path is treated as a directory: its .rppkg files are
        /// saved and then the directory is reverted and removed.
        /// </summary>
        private void CleanForUpdate(Dictionary<string, string> tempToOldLocation, string tempDir, string oldPath) {
            // A path ending in ".version" is matched by suffix and deleted without a backup, so
            // its local content is lost.
            if (oldPath.EndsWith(".version")) {
                //Delete Files
                FileInfo fileInfo = new FileInfo(oldPath);
                fileInfo.Delete();
            } else if (oldPath.Contains(".rppkg")) {
                // Save files to another location
                FileInfo file = new FileInfo(oldPath);
                // The copy's name is tempDir followed by the file name, so the original folder
                // structure is not kept; tempToOldLocation is what records where each copy
                // belongs.
                string tmpPath = tempDir + file.Name;
                File.Copy(oldPath, tmpPath);
                tempToOldLocation[tmpPath] = oldPath;

                // The revert undoes any scheduled changes before the folder is deleted from disk,
                // so the update can bring in the repository's version.
                _Client.Revert(new string[] { file.Directory.FullName }, Recurse.Full);
                file.Directory.Delete(true);
            } else {
                // Save files to another location
                DirectoryInfo dir = new DirectoryInfo(oldPath);
                // Only .rppkg files are preserved; all other content of the directory is discarded
                // by the delete that follows.
                foreach (FileInfo file in GetFiles.GetFilesWithExtension(dir, ".rppkg", true).ToList()) {
                    string tmpPath = tempDir + file.Name;
                    File.Copy(file.FullName, tmpPath);
                    tempToOldLocation[tmpPath] = file.FullName;
                }

                // Same order as the package case: revert the scheduling first, then remove the
                // directory from disk.
                _Client.Revert(new string[] { oldPath }, Recurse.Full);
                dir.Delete(true);
            }
        }

        [ComVisible(true)]
        public void Lock(AxUri localFile, string messsage) { Lock(localFile, messsage, false); }
        [ComVisible(true)]
        public void Lock(AxUri localFile, string message, bool force) {
            // Locks one file, passing message as the lock comment.
            _Client.Lock(new string[] { localFile.LocalPath }, message, force);
        }

        [ComVisible(true)]
        public void Lock(IEnumerable<AxUri> files, string message) { Lock(files, message, false); }
        /// <summary>
        /// Builds one array so that all files are locked in a single client call.
        /// </summary>
        [ComVisible(true)]
        public void Lock(IEnumerable<AxUri> files, string message, bool force){
            List<string> sFiles = new List<string>();
            foreach (AxUri file in files) {
                sFiles.Add(file.LocalPath);
            }
            _Client.Lock(sFiles.ToArray(), message, force);
        }

        [ComVisible(true)]
        public void Unlock(AxUri localFile, bool force) {
            _Client.Unlock(new string[] { localFile.LocalPath }, force);
        }

        [ComVisible(true)]
        public void Unlock(IEnumerable<AxUri> files, bool force) {
            List<string> sFiles = new List<string>();
            foreach (AxUri file in files) {
                sFiles.Add(file.LocalPath);
            }
            // Unlocks all files in one client call; force controls whether locks held by others
            // are broken.
            _Client.Unlock(sFiles.ToArray(), force);
        }

        [ComVisible(true)]
        public IEnumerable<AxUri> ListContents(AxUri providerUri) {
            string path = ToSVNUriFormat(providerUri);
            // Lists only the direct children at HEAD.
            DirectoryEntry[] contents = _Client.List(path, Revision.Head, Recurse.None);
            foreach (DirectoryEntry direntry in contents) {
                string curri = path + @"\" + direntry.Path;
                if (direntry.NodeKind == NodeKind.Dir) {
                    curri += @"/";
                }
                yield return new AxUri(curri);
            }
        }
        [ComVisible(true)]
        public IEnumerable<UriRevisionInfo> GetHistory(AxUri localPath) {
            // Requests the full range from revision 1 to HEAD; with these tags, the 100-entry stop
            // below never applies.
            return GetHistory(localPath, "1", RevisionTag.Head);
        }

        [ComVisible(true)]
        public IEnumerable<UriRevisionInfo> GetHistory(AxUri localPath, string startRevisionTag, string endRevisionTag) {
            List<UriRevisionInfo> histories = new List<UriRevisionInfo>();

            // Both tags go through Revision.Parse. One LOG message is raised before reading
            // starts, then one per entry.
            Revision startRevision = Revision.Parse(startRevisionTag);
            Revision endRevision = Revision.Parse(endRevisionTag);

            ProviderMessage message = new ProviderMessage(
                ProviderMessageType.LogMessage, "LOG");
            ProviderMessageEventArgs args = new ProviderMessageEventArgs(message);
            OnMessage(args);

            // Get data for the log. If access violation exceptions occur, at least proceed to the next step
            try
            {
                // The end revision is passed first, so entries are read from the end revision back
                // toward the start revision.
                _Client.Log(new string[] { ToSVNUriFormat(localPath) }, endRevision, startRevision, false, true, delegate(LogMessage logMsg)
                {
                    HandleLogMessage(histories, logMsg);
                    // Stops after revision 1, or once 100 entries are collected, but the 100-entry
                    // stop applies only when the start is not "1" and the end is not HEAD.
                    if (logMsg.Revision == 1 || (histories.Count > 99 && startRevisionTag != "1" && endRevisionTag != RevisionTag.Head))
                    {
                        // Throwing from the callback is how reading is cut short. The catch below
                        // swallows this exception type, and the entries collected so far are
                        // returned.
                        AccessViolationException exception = new AccessViolationException("Stop getting log messages");
                        throw exception;
                    }
                });
            }
            catch (AccessViolationException) { }

            return (histories);
        }

        private void HandleLogMessage(List<UriRevisionInfo> currentHistories, LogMessage logMsg)
        {
            // Revision, date, message and author of each entry become one UriRevisionInfo, with
            // the revision number turned into a string tag.
            currentHistories.Add(new UriRevisionInfo(logMsg.Revision.ToString(), logMsg.Date, logMsg.Message, logMsg.Author));

            ProviderMessage message = new ProviderMessage(
                ProviderMessageType.LogMessage, "LOG");
            ProviderMessageEventArgs args = new ProviderMessageEventArgs(message);
            OnMessage(args);

        }

        [ComVisible(true)]
        public AxUri GetProviderUri(AxUri localPath) {

            // Get URI Provider
            String providerUri = _Client.UrlFromPath(localPath.LocalPath).Replace("///%5C", "//");

            // Get AxUri
            AxUri result = new AxUri(providerUri);
            
            return (result);
        }
        [ComVisible(true)]
        public void Import(AxUri providerUri, AxUri localPath) {
            // Imports the local tree into the repository recursively; the local folder does not
            // become a working copy.
            _Client.Import(localPath.LocalPath, ToSVNUriFormat(providerUri), Recurse.Full);
        }
        /// <summary>
        /// Returns one RepositoryItemInfo per status entry under localPath. connectToRepository
        /// decides whether repository state and locks are read, which affects RepoState and the
        /// lock broken flag.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<RepositoryItemInfo> GetStatus(AxUri localPath, bool connectToRepository) {            
            // Check Update Status
            Status single = _Client.SingleStatus(localPath.LocalPath);

            // Get statuses
            List<RepositoryItemInfo> itemList = new List<RepositoryItemInfo>();
            // Runs once per entry while Status is executing, so itemList is complete once the call
            // returns.
            StatusCallback statHandler = delegate(string path, global::NSvn.Core.Status stat)
            {
                // Get item info
                RepositoryItemInfo info = GetRepositoryItemInfo(path, stat, connectToRepository);
                itemList.Add(info);
            };

            int reviation;
            // The revision number reported through the out parameter is not used.
            _Client.Status(out reviation, localPath.LocalPath,
                Revision.Unspecified, statHandler, true, true, connectToRepository, true);

            return (itemList);
        }

        /// <summary>
        /// Maps one NSvn status to the provider's model: local text state, lock details and the
        /// state reported by the repository. Without connectToRepository the repository's locks
        /// were not read, so no lock is reported broken.
        /// </summary>
        private RepositoryItemInfo GetRepositoryItemInfo(string path, global::NSvn.Core.Status stat, bool connectToRepository)
        {
            // Get local info
            RepositoryItemInfo result = new RepositoryItemInfo();
            RepositoryItemLock repoLock = new RepositoryItemLock();
            result.LocalUri = new AxUri(path);
            switch (stat.TextStatus)
            {
                case global::NSvn.Core.StatusKind.None:
                case global::NSvn.Core.StatusKind.Unversioned:
                case global::NSvn.Core.StatusKind.Added:
                    result.LocalState = RepositoryItemState.New;
                    break;
                case global::NSvn.Core.StatusKind.Normal:
                    result.LocalState = RepositoryItemState.None;
                    break;
                case global::NSvn.Core.StatusKind.Deleted:
                    result.LocalState = RepositoryItemState.Deleted;
                    break;
                case global::NSvn.Core.StatusKind.Modified:
                    result.LocalState = RepositoryItemState.Modified;
                    break;
                case global::NSvn.Core.StatusKind.Conflicted:
                    result.LocalState = RepositoryItemState.Conflicted;
                    // The conflict file names are relative to the item's folder. Example:
                    // "C:\w\a.txt" gives "C:\w\", and with ConflictNew "a.txt.r5" the new-revision
                    // file is "C:\w\a.txt.r5". A path with no backslash gives an empty prefix.
                    String dir = path.Substring(0,path.LastIndexOf("\\")+1);

                    AxUri newRev = new AxUri(dir + stat.Entry.ConflictNew);
                    AxUri oldRev = new AxUri(dir + stat.Entry.ConflictOld);
                    result.ConflictNewRevUri = newRev;
                    result.ConflictOldRevUri = oldRev;
                    break;
                default:
                    result.LocalState = RepositoryItemState.Invalid;
                    break;
            }

            // Author and repository are filled in only for entries that have versioning data and a
            // recognised local state.
            if (stat.Entry != null && result.LocalState != RepositoryItemState.Invalid)
            {
                result.LastAuthor = stat.Entry.CommitAuthor;
                result.RepoUri = new AxUri(stat.Entry.Repository);
            }

            // New and unversioned items never report a lock, because the block below is skipped
            // for them.
            result.Locked = false;

            // Get repository item info
            if (result.LocalState != RepositoryItemState.New)
            {
                // Tokens from both sides are kept so that they can be compared after both branches
                // have run.
                string reposLockToken = null;
                string localLockToken = null;
                if (stat.ReposLock != null)
                {
                    result.Locked = true;
                    repoLock.RepoLockAuthor = stat.ReposLock.Owner;
                    repoLock.Owner = stat.ReposLock.Owner;
                    repoLock.Comment = stat.ReposLock.Comment;
                    repoLock.LockDate = stat.ReposLock.CreationDate;
                    // A repository lock starts out marked External; a local token found below
                    // changes this to Local.
                    repoLock.LockType = RepositoryLockType.External;
                    reposLockToken = stat.ReposLock.Token;
                }
                if (stat.Entry != null)
                {
                    repoLock.RepoPath = new AxUri(stat.Entry.Repository);
                    localLockToken = stat.Entry.LockToken;
                    // A local lock token marks the item as locked even when the repository
                    // reported no lock, for example when the repository was not asked.
                    if (stat.Entry.LockToken != null)
                    {
                        result.Locked = true;
                        repoLock.LockType = RepositoryLockType.Local;
                        // The repository's owner is preferred; the local entry's owner is used
                        // only when the repository gave none.
                        if (repoLock.Owner == null)
                            repoLock.Owner = stat.Entry.LockOwner;
                    }
                }

                repoLock.LockBroken = false;
                repoLock.LockStolen = false;
                // A token held locally but missing in the repository means the lock was broken,
                // when the repository was asked.
                // Two different non-null tokens mean it was stolen. Equal tokens, including both
                // null, leave both flags false.
                if (localLockToken != null && reposLockToken == null)
                    repoLock.LockBroken = connectToRepository;
                else if (localLockToken != null && localLockToken != reposLockToken)
                    repoLock.LockStolen = true;
            }

            result.LockInfo = repoLock;
                
            // Maps the repository side: unchanged, missing or added count as None, and any status
            // not listed becomes Invalid.
            switch (stat.RepositoryTextStatus)
            {
                case global::NSvn.Core.StatusKind.None:
                case global::NSvn.Core.StatusKind.Normal:
                case global::NSvn.Core.StatusKind.Added:
                    result.RepoState = RepositoryItemState.None;
                    break;
                case global::NSvn.Core.StatusKind.Deleted:
                    result.RepoState = RepositoryItemState.Deleted;
                    break;
                case global::NSvn.Core.StatusKind.Modified:
                    result.RepoState = RepositoryItemState.Modified;
                    break;
                default:
                    result.RepoState = RepositoryItemState.Invalid;
                    break;
            }

            return (result);
        }

        [ComVisible(true)]
        public void Client_Progress(object sender, global::NSvn.Core.ProgressEventArgs args)
        {
            // Example: 512 of 2048 bytes is sent as the text "512/2048".
            ProviderMessage message = new ProviderMessage(
                ProviderMessageType.ProgressMessage, args.Progress + "/" + args.Total);
            ProviderMessageEventArgs e = new ProviderMessageEventArgs(message);
            OnMessage(e);
        }

        /// <summary>
        /// Empty callback for the HEAD-only log reads after commits and MakeDirectory; the entries
        /// are discarded.
        /// </summary>
        [ComVisible(true)]
        public void GetLogMessage(LogMessage aLM){ }

        /// <summary>
        /// Reports Online, PartiallyOnline or Offline. File URIs are judged from disk only; any
        /// other scheme is judged by trying a HEAD list of the URL.
        /// </summary>
        [ComVisible(true)]
        public RevisionProviderState Availability(AxUri providerUri) {
            // Offline is kept when a file path, its share and its drive are all missing.
            RevisionProviderState result = RevisionProviderState.Offline;

            // Path exists?
            if (providerUri.IsFile)
            {
                // Detect for SEAMLESS_Win32 Directory Structure
                if (Directory.Exists(providerUri.LocalPath)) {
                    // Validate Repository
                    if (CheckSVNProviderPath(providerUri.LocalPath)) {
                        result = RevisionProviderState.Online;
                    } else {
                        result = RevisionProviderState.PartiallyOnline;
                    }
                } else if (providerUri.IsUnc) {
                    string newPath = @"\\" + providerUri.Host + @"\" + providerUri.Segments[1];
                    if (Directory.Exists(@"\\" + newPath)) {
                        result = RevisionProviderState.PartiallyOnline;
                    }
                } else if (Directory.Exists(providerUri.Segments[1])) {
                    result = RevisionProviderState.PartiallyOnline;                    
                }
            }
            else {
                // Test for Remote Connection (maybe there's a better call)
                try {
                    // Success of the list call is all that is checked; the listing itself is not
                    // used.
                    _Client.List(providerUri.ToString(), Revision.Head, Recurse.None);
                    result = RevisionProviderState.Online;
                } catch (global::NSvn.Core.SvnClientException ex) {
                    switch (ex.ErrorCode) {
                        // These two error codes mean the server was reached but refused or could
                        // not find the path. Any other client error is treated as a lost
                        // connection, and other exception types are not caught.
                        case 160013: // E160013; URL doesn't exist
                        case 210005: // E210005; no valid authentication credentials in server (if you correct account / password setting)
                            result = RevisionProviderState.PartiallyOnline;
                            break;
                        default: // (give the 'offline' message because of loss connection or other cases)
                            result = RevisionProviderState.Offline;
                            break;
                    }
                }
            }

            return (result); 
        }

        /// <summary>
        /// A folder is treated as a repository only if it has all five standard subfolders: db,
        /// conf, dav, hooks and locks.
        /// </summary>
        private static bool CheckSVNProviderPath(string path)
        {
            // Detect Path For SEAMLESS_Win32 directory structure
            string db = path + @"/db";
            string conf = path + @"/conf";
            string dav = path + @"/dav";
            string hooks = path + @"/hooks";
            string locks = path + @"/locks";

            if (!Directory.Exists(path) || !Directory.Exists(db) || !Directory.Exists(conf) ||
                !Directory.Exists(dav) || !Directory.Exists(hooks) || !Directory.Exists(locks)) {
                return false;
            }

            return true;
        }

        [ComVisible(true)]
        public void Resolved(AxUri localUri)
        {
            _Client.Resolved(localUri.LocalPath, Recurse.Full);
        }

        [ComVisible(true)]
        public void Export(AxUri providerUri, AxUri destPath, string revision)
        {
            _Client.Export(ToSVNUriFormat(providerUri), destPath.LocalPath, Revision.Parse(revision), true);
        }

        [ComVisible(true)]
        public void ExportFileToStream(AxUri filePath, out Stream destStream, string revision)
        {
            // The whole file content is buffered in memory; the caller owns the stream and must
            // dispose it.
            destStream = new MemoryStream();
            _Client.Cat(destStream, ToSVNUriFormat(filePath), Revision.Parse(revision));
            // The stream is rewound so that the caller reads from the first byte, not from where
            // Cat stopped writing.
            destStream.Seek(0, SeekOrigin.Begin);
        }

        private string ToSVNUriFormat(AxUri path)
        {
            if (path.IsUnc) {
                return path.AbsoluteUri.Replace("file://", @"file:///\\");
            }
            return path.AbsoluteUri;
        }

        [ComVisible(true)]
        public void MakeDirectory(string directory, string logMessage)
        {
            // Supplies the log message for MakeDir through the LogMessage event, the same way the
            // commits do.
            LogMessageHandler logMessageHandler = new LogMessageHandler();
            logMessageHandler.Message = logMessage;
            _Client.LogMessage += new LogMessageDelegate(logMessageHandler.handleLogMessage);

            // directory is passed as given, without ToSVNUriFormat.
            _Client.MakeDir(new string[] { directory });

            // Update log so that this directory can be renamed if necessary
            _Client.Log(new string[] { directory }, Revision.Head, Revision.Head, true, true, GetLogMessage);
        }

        /// <summary>
        /// Creates a new repository by copying the bundled template from the default settings
        /// folder and then adding the empty directories it needs.
        /// </summary>
        [ComVisible(true)]
        public void Create(string localPath)
        {
            // Copy source and file to destination file
            string SVN_EMPTY = AxPlatform.PlatformServices.ApplicationFiles.DefaultSettingsPath + SEP + "svn-repo" + SEP + "default";
            // The null argument is passed as is to CopyDirectory.
            AxPlatform.CopyDirectory(SVN_EMPTY, localPath, null);

            // Fix for SVN 1.4.2 beta(3)
            // Create the dav/ and db/transactions subdirectories
            // Must be empty directory, but must be there for the repository to be activated
            // NOTE : These directories can be changed, via configuration, but it is easiest to leave them at their default location
            Directory.CreateDirectory(localPath + SEP + "dav");
            // CreateDirectory also creates db if it is missing and does nothing for folders that
            // already exist, so running Create twice on the same path does not fail here.
            Directory.CreateDirectory(localPath + SEP + "db" + SEP + "transactions");
        }

        /// <summary>
        /// Parameterless callback type that Invoke runs, used to deliver results such as
        /// ListContents output.
        /// </summary>
        protected delegate void RunDelegate();
    }
}
