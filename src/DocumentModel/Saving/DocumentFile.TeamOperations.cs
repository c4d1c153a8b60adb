/*
 * Drives shared-project work for a document: creating, fetching and opening a team project,
 * bracketing repository work between BeginOperations and EndOperations, committing chosen packages
 * and updating packages from the repository. Per-package repository status is held in two
 * dictionaries. _CurrentTeamPackageInfos is the baseline from the last finished operation.
 * _TeamPackageInfosFromLastUpdate is set to a fresh dictionary by BeginOperations and back to null
 * by EndOperations, and while it is set GetTeamPackageInfo reads only from it. EndOperations
 * compares the two, raises one event listing changed packages, then promotes the new snapshot.
 * ReleaseDntLock opens each operation and LockDntFolder closes it.
 */
namespace Quaratia.DocumentModel.Saving
{
    using Quaratia.DocumentModel.Saving.Team;
    using Quaratia.International;
    using Quaratia.Linq;
    using System.Linq;
    using Quaratia.Linq.Collections;
    using Quaratia.Platform;
    using Quaratia.Platform.Storage;
    using Quaratia.Platform.Storage.RevisionTracking;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using Wintellect.PowerCollections;

    public partial class DocumentFile
    {
        public partial class TeamController
        {
            #region Teaming
            /// <summary>
            /// Any file load clears _IsTeamProject, so a newly loaded document is treated as
            /// non-shared until OpenTeamProject sets the flag again.
            /// </summary>
            private void DocumentFile_BeforeDocumentChanged(object sender, DocumentChangeEventArgs e)
            {
                if (e.Action == DocumentChangeAction.FileLoad)
                {
                    _IsTeamProject = false;
                }
            }

            [ComVisible(true)]
            public void BeginOperations()
            {
                OnDebugMessage("Begin Operations");
                // The lock is released before the snapshot refresh and team file save below, and
                // is retaken only by EndOperations or EndOperationsOnError.
                this.ReleaseDntLock();
                this._OperationsInProgress = true;
                // A fresh empty snapshot is installed before the refresh, so GetTeamPackageInfo
                // reads from it for the rest of the operation.
                this._TeamPackageInfosFromLastUpdate = new Dictionary<Guid, TeamPackageInfo>();
                this.UpdateTeamPackageInfos(false);
                // With no baseline yet, the new snapshot is copied as the baseline; otherwise the
                // second loop in EndOperations would find every package missing from the baseline
                // and report all of them as changed.
                if (this._CurrentTeamPackageInfos.Count == 0)
                    this._CurrentTeamPackageInfos = new Dictionary<Guid, TeamPackageInfo>(this._TeamPackageInfosFromLastUpdate);
                this.SaveTeamFile(true);
            }

            [ComVisible(true)]
            public void EndOperationsOnError()
            {
                // ensure the team controller is not left in a bad state

                try
                {
                    // The flag is cleared first, and any exception from maintenance is swallowed,
                    // so the controller always leaves operation mode. Unlike EndOperations, no
                    // package actions are raised and the snapshot is not promoted.
                    this._OperationsInProgress = false;
                    if (this.IsTeamProject)
                    {
                        this.Repository.PerformMaintenance(this._WorkingDirUri);
                    }
                }
                catch
                {
                }

                // Kept outside the try so the lock is retaken even when maintenance throws.
                this.LockDntFolder();
            }

            [ComVisible(true)]
            public void EndOperations(bool updateStatus)
            {
                OnDebugMessage("End Operations " + updateStatus);
                // The refresh gets true only when updateStatus is set and IsRepositoryOnline
                // returns true; otherwise it runs with false, as in BeginOperations.
                this.UpdateTeamPackageInfos(updateStatus && this.IsRepositoryOnline());
                // First pass over the baseline: a package is queued as StatusChanged when it is
                // missing from the new snapshot or its info differs. Example: a package present in
                // both with differing info is queued once; one present only in the baseline is
                // also queued once.
                foreach (TeamPackageInfo info in this._CurrentTeamPackageInfos.Values)
                {
                    // The document's own package is never reported by this pass.
                    if (info.PackageId == _DocumentFile.Document.PackageId)
                        continue;
                    TeamPackageInfo info2;
                    if (this._TeamPackageInfosFromLastUpdate.TryGetValue(info.PackageId, out info2))
                    {
                        if (info.IsDifferentFrom(info2))
                        {
                            this._TeamPackageActions.Add(new AxPair<Guid, TeamPackageAction>(info.PackageId, TeamPackageAction.StatusChanged));
                        }
                    }
                    else
                    {
                        this._TeamPackageActions.Add(new AxPair<Guid, TeamPackageAction>(info.PackageId, TeamPackageAction.StatusChanged));
                    }
                }
                // Second pass catches packages that appear only in the new snapshot; unlike the
                // first pass it does not skip the document's own package.
                foreach (Guid guid in this._TeamPackageInfosFromLastUpdate.Keys)
                {
                    if (!this._CurrentTeamPackageInfos.ContainsKey(guid))
                    {
                        this._TeamPackageActions.Add(new AxPair<Guid, TeamPackageAction>(guid, TeamPackageAction.StatusChanged));
                    }
                }
                // Operation mode ends before the event fires, so handlers see
                // _OperationsInProgress as false.
                this._OperationsInProgress = false;
                if (this._TeamPackageActions.Count > 0)
                {
                    TeamPackageActionEventArgs args = new TeamPackageActionEventArgs(this._TeamPackageActions);
                    this.OnPackageAction(args);
                }
                // The new snapshot becomes the baseline and the temporary one is nulled, so later
                // GetTeamPackageInfo calls fall back to _CurrentTeamPackageInfos; the action list
                // is emptied for the next operation.
                this._CurrentTeamPackageInfos = new Dictionary<Guid, TeamPackageInfo>(this._TeamPackageInfosFromLastUpdate);
                this._TeamPackageActions.Clear();
                this._TeamPackageInfosFromLastUpdate = null;
                this.LockDntFolder();
                this.SaveTeamFile(true);
            }

            [ComVisible(true)]
            public IEnumerable<TeamPackageInfo> GetAllTeamPackageInfos()
            {
                // Deferred query mapping every document package to its team info; since
                // GetTeamPackageInfo synthesizes missing entries, each package yields one item,
                // and which snapshot is read depends on when the caller enumerates.
                return (from p in this._DocumentFile.Document.GetAllPackageInfos()
                        select new { p = p }).Select(x => this.GetTeamPackageInfo(x.p.PackageId));
            }

            [ComVisible(true)]
            public TeamPackageInfo GetTeamPackageInfo(Guid packageId)
            {
                TeamPackageInfo info;
                // While a temporary snapshot exists it is the only source, even if the package is
                // present in _CurrentTeamPackageInfos but absent here.
                if (this._TeamPackageInfosFromLastUpdate != null)
                {
                    this._TeamPackageInfosFromLastUpdate.TryGetValue(packageId, out info);
                }
                else
                {
                    this._CurrentTeamPackageInfos.TryGetValue(packageId, out info);
                }
                // Packages with no entry get a synthesized info with local state New and lock type
                // None; it is not stored, so each such call returns a new object.
                if (info == null)
                {
                    RepositoryItemInfo info2 = new RepositoryItemInfo();
                    info2.LocalState = RepositoryItemState.New;
                    info2.LockInfo = new RepositoryItemLock();
                    info2.LockInfo.LockType = RepositoryLockType.None;
                    info = new TeamPackageInfo();
                    info.PackageId = packageId;
                    info.PackageRepoInfo = info2;
                }
                return info;
            }

            [ComVisible(true)]
            public bool OpenTeamProject(string projectFileName, out string errorMessage)
            {
                // The lock is released before loading and is retaken only on success; on failure
                // the method returns without retaking it.
                this.ReleaseDntLock();
                bool flag = this.LoadTeamFile(projectFileName, out errorMessage);
                // On a failed load the team flag is cleared and errorMessage carries what
                // LoadTeamFile reported.
                if (!flag)
                {
                    this._IsTeamProject = false;
                    return false;
                }
                this.MakeRefDDoc();
                // Same snapshot pattern as BeginOperations, but the result becomes the baseline at
                // once and the temporary dictionary is nulled, so no operation is left open; any
                // queued actions are dropped.
                this._TeamPackageInfosFromLastUpdate = new Dictionary<Guid, TeamPackageInfo>();
                this._TeamPackageActions.Clear();
                this.UpdateTeamPackageInfos(false);
                this._CurrentTeamPackageInfos = new Dictionary<Guid, TeamPackageInfo>(this._TeamPackageInfosFromLastUpdate);
                this._TeamPackageInfosFromLastUpdate = null;
                // If no reference copy of the design document exists, the working copy is reverted
                // to its repository state and then copied to create one, overwriting nothing else.
                if (!File.Exists(this._RefDDocFileName))
                {
                    this.Repository.Revert(new AxUri(this._WorkingCopyDDocFileName));
                    File.Copy(this._WorkingCopyDDocFileName, this._RefDDocFileName, true);
                }
                // The team flag is set only once the snapshot and reference copy exist, before the
                // document is refreshed and both maps get an empty tree update pair.
                this._IsTeamProject = true;
                _DocumentFile.Refresh();
                _DocumentFile._Document.Sitemap.BeginTreeUpdate();
                _DocumentFile._Document.Sitemap.EndTreeUpdate();
                _DocumentFile._Document.MasterMap.BeginTreeUpdate();
                _DocumentFile._Document.MasterMap.EndTreeUpdate();
                this.LockDntFolder();
                return true;
            }

            private void PopulateTeamPathProperties(string localPath, string repoPath)
            {
                // The working copy and the local store are sibling folders under a DO_NOT_EDIT
                // folder in localPath. Example: localPath P with a backslash SEP gives the local
                // store P\DO_NOT_EDIT\LocalStore, and _TeamFileRoot stays P.
                string str = SEP + "DO_NOT_EDIT" + SEP + "SVN";
                string str2 = SEP + "DO_NOT_EDIT" + SEP + "LocalStore";
                this._ProviderUri = new AxUri(repoPath);
                this._WorkingDirUri = new AxUri(localPath + str);
                this._LocalStoreUri = new AxUri(localPath + str2);
                this._TeamFileRoot = localPath;
            }

            [ComVisible(true)]
            public string CreateTeamProject(string projectName, string localPath, string repoPath)
            {
                // A new TeamData for the document replaces any earlier one before paths are set.
                this._TeamFile = new TeamData(this._DocumentFile.Document)
                {
                    ProjectName = projectName
                };
                this.PopulateTeamPathProperties(localPath, repoPath);
                AxUri uri = new AxUri(repoPath);
                // Only a file-based repository path is created locally; any other repository URI
                // goes straight to GetWorkingCopy.
                if (uri.IsFile)
                {
                    // Create and place repo if it doesn't exist
                    this.Repository.Create(uri.LocalPath);
                }
                // The working copy is fetched before any files are written into the working dir.
                this.Repository.GetWorkingCopy(this._ProviderUri, this._WorkingDirUri);
                // The steps through CreatePackageFilePlaceHolders build the full document in the
                // temp directory: save hooks run, settings are copied into the team file, the
                // design document is saved, the document is cleaned, written to temp storage, the
                // storage cleaned, then the version file and package placeholders added.
                this._DocumentFile.OnBeforeDocumentSave(EventArgs.Empty);
                this.TeamFile.DocumentSettings = this._DocumentFile.DocumentSettings;
                this.SaveDesignDocument();
                this._DocumentFile.CleanUpDocument();
                this._DocumentFile.SaveToTempStorage();
                this._DocumentFile.CleanUpStorage();
                this.CopyVersionFile();
                this.CreatePackageFilePlaceHolders();
                // The temp directory is mirrored into the working dir, scheduled for addition and
                // committed as the first check-in with a localized message naming the project.
                CopyDirectory(this._DocumentFile._TempDirectory, this._WorkingDirUri.LocalPath, false, false);
                this.Repository.Add(this._WorkingDirUri, true);
                this.Repository.Commit(this._WorkingDirUri, string.Format(Local.GetString("Shared Project {0} first check in"), projectName));
                // The local store folder is created only after the first commit succeeds.
                Directory.CreateDirectory(this._LocalStoreUri.LocalPath);
                this.SaveTeamFile(true);
                // Returns the project file path; example: root P, project Demo and a backslash SEP
                // give P\Demo.rpprj.
                return this._TeamFileRoot + SEP + this._TeamFile.ProjectName + ".rpprj";
            }


            private void CreatePackageFilePlaceHolders()
            {
                // Gives every package in the document a file at its package file name, so the
                // whole package layout exists before the temp directory is copied into the working
                // dir.
                foreach (PackageInfo info in this._DocumentFile.Document.GetAllPackageInfos())
                {
                    string fileName = this._DocumentFile.GetPackageFileName(info.PackageId, info.PackageTypeName);
                    WriteBlankFile(fileName);
                }
            }


            private static void WriteBlankFile(string fileName)
            {
                // Creates any missing parent folder, then a one-byte file holding zero only if
                // nothing exists there; an existing file is never overwritten, so real package
                // content survives.
                FileInfo info = new FileInfo(fileName);
                if (!Directory.Exists(info.DirectoryName))
                {
                    info.Directory.Create();
                }
                if (!info.Exists)
                {
                    FileStream stream = info.Create();
                    stream.WriteByte(0);
                    stream.Close();
                }
            }

            [ComVisible(true)]
            public string GetTeamProject(string projectName, string repoPath, string localPath)
            {
                // Joins an existing shared project; note the parameter order differs from
                // CreateTeamProject, with repoPath before localPath.
                this._TeamFile = new TeamData(this._DocumentFile.Document)
                {
                    ProjectName = projectName
                };
                this.PopulateTeamPathProperties(localPath, repoPath);
                // The working copy is fetched first, then its DesignDocument folder seeds the
                // local store.
                this.Repository.GetWorkingCopy(this._ProviderUri, this._WorkingDirUri);
                CopyDirectory(this._WorkingDirUri.LocalPath + SEP + "DesignDocument", this._LocalStoreUri.LocalPath + SEP + "DesignDocument", false, false);
                // Directory.CreateDirectory does nothing when the folder exists, so this only
                // ensures the local store exists.
                Directory.CreateDirectory(this._LocalStoreUri.LocalPath);
                // Unlike CreateTeamProject, the team file is saved with false and nothing is
                // committed.
                this.SaveTeamFile(false);
                return this._TeamFileRoot + SEP + this._TeamFile.ProjectName + ".rpprj";
            }

            [ComVisible(true)]
            public void Commit(
                IEnumerable<Guid> commitIds
                , string logMessage
                , DocumentSyncReport dDocSyncReport
                , bool releaseLocalLocks)
            {
                OnDebugMessage("TeamController:Commit");

                // Save the DDoc so we that are committing the latest version
                this.SaveDesignDocument();
                // Schedules the Page and Master trees and the configuration entries for addition
                // before the paths to commit are gathered.
                this.AddAllPackagesToRevisionProvider();
                List<AxUri> commitPaths = this.GetCommitPaths(commitIds);
                // The design document's working copy joins the commit only when the sync report
                // shows modifications.
                if (dDocSyncReport.HasModifications)
                {
                    string dDocFileName = this._WorkingCopyDDocFileName;
                    commitPaths.Add(new AxUri(dDocFileName));
                }
                this.CleanUpWorkingDirectory();
                // Only the gathered paths are committed, rooted at the working dir;
                // releaseLocalLocks is passed through unchanged.
                Repository.Commit(commitPaths, this._WorkingDirUri, logMessage, releaseLocalLocks);
                // After the commit the reference design document, the package snapshot and the
                // locks of the committed ids are refreshed in that order.
                this.UpdateRefDDoc();
                this.UpdateTeamPackageInfos(false);
                this.RemoveUnsafeLock(commitIds);

                OnDebugMessage("END TeamController:Commit");
            }

            private List<AxUri> GetCommitPaths(IEnumerable<Guid> commitIds)
            {
                OnDebugMessage("TeamController:GetCommitPaths");
                // Turns package ids into the working-dir paths to commit, adding parent folders
                // where the repository does not know them yet.
                List<AxUri> paths = new List<AxUri>();

                foreach (Guid packageId in commitIds)
                {
                    string pkgFileName = this.GetPackageWorkingDirFileName(packageId);
                    FileInfo pkgFileInfo = new FileInfo(pkgFileName);

                    // A placeholder is written so the path exists even for a package never saved
                    // to the working dir; an existing file is kept.
                    TeamController.WriteBlankFile(pkgFileName);

                    // If the package file's grandparent folder is itself New in the repository, it
                    // is committed too.
                    if (this.Repository.GetSingleStatus(new AxUri(pkgFileInfo.Directory.Parent.FullName), false).LocalState == RepositoryItemState.New)
                        paths.Add(new AxUri(pkgFileInfo.Directory.Parent.FullName));

                    TeamPackageInfo pkgInfo = this.GetTeamPackageInfo(packageId);
                    // A new package commits its folder and its file; a known package commits only
                    // its file. Example: file W\Page\x\f adds W\Page when that folder is New, then
                    // W\Page\x and W\Page\x\f if the package is new.
                    if (pkgInfo.IsNew)
                    {
                        paths.Add(new AxUri(pkgFileInfo.DirectoryName));
                        paths.Add(new AxUri(pkgFileInfo.FullName));
                    }
                    else
                    {
                        paths.Add(new AxUri(pkgFileName));
                    }
                }
                OnDebugMessage("END TeamController:GetCommitPaths");
                return paths;
            }

            private void AddAllPackagesToRevisionProvider()
            {
                string srcPath, dstPath;
                string dstPathConfigExt;
                string dstPathConfigExt2;
                string dstPathConfigExt4;
                string dstPathConfigExt5;

                // Source and destination paths are the same, so each tree is added only when it
                // already exists in the working dir.
                srcPath = this._WorkingDirUri.LocalPath + SEP + "Page";
                dstPath = this._WorkingDirUri.LocalPath + SEP + "Page";
                if (Directory.Exists(srcPath))
                {
                    this.Repository.Add(new AxUri(dstPath), true);
                }

                srcPath = this._WorkingDirUri.LocalPath + SEP + "Master";
                dstPath = this._WorkingDirUri.LocalPath + SEP + "Master";
                if (Directory.Exists(srcPath))
                {
                    this.Repository.Add(new AxUri(dstPath), true);
                }

                // Each entry name is the text after the colon; the first yields
                // HtmlPrototypeGeneratorConfiguration. These four entries are added without an
                // existence check.
                dstPathConfigExt = "Quaratia:HtmlPrototypeGeneratorConfiguration".Substring("Quaratia:HtmlPrototypeGeneratorConfiguration".IndexOf(":") + 1);
                this.Repository.Add(new AxUri(this._WorkingDirUri.LocalPath + SEP + dstPathConfigExt), true);
                dstPathConfigExt2 = "Quaratia:CsvAnnotationReportGeneratorConfiguration".Substring("Quaratia:CsvAnnotationReportGeneratorConfiguration".IndexOf(":") + 1);
                this.Repository.Add(new AxUri(this._WorkingDirUri.LocalPath + SEP + dstPathConfigExt2), true);
                dstPathConfigExt4 = "Quaratia:Word2000SpecificationGeneratorConfiguration".Substring("Quaratia:Word2000SpecificationGeneratorConfiguration".IndexOf(":") + 1);
                this.Repository.Add(new AxUri(this._WorkingDirUri.LocalPath + SEP + dstPathConfigExt4), true);
                dstPathConfigExt5 = "Quaratia:Word2007SpecificationGeneratorConfiguration".Substring("Quaratia:Word2007SpecificationGeneratorConfiguration".IndexOf(":") + 1);
                this.Repository.Add(new AxUri(this._WorkingDirUri.LocalPath + SEP + dstPathConfigExt5), true);
            }
            private IEnumerable<Guid> GetCheckInExclusionList(List<Guid> packageIds)
            {
                // Returns packages to leave out of a check-in: new, non-design-document packages
                // that are neither requested nor needed by a requested one. For a non-team project
                // the result is empty.
                Set<Guid> set = new Set<Guid>();
                Set<Guid> found = new Set<Guid> { this._DocumentFile.Document.PackageId };
                if (this.IsTeamProject)
                {
                    Set<Guid> set2 = new Set<Guid>();
                    // GetDependentPackageIds may append new pages to packageIds, so the Contains
                    // check in the loop also sees those additions.
                    Set<Guid> set3 = new Set<Guid>(this.GetDependentPackageIds(packageIds));
                    foreach (PackageInfo info in this._DocumentFile.Document.GetAllPackageInfos())
                    {
                        if (info.PackageTypeName != "Quaratia:DesignDocument")
                        {
                            TeamPackageInfo teamPackageInfo = this.GetTeamPackageInfo(info.PackageId);
                            // Example: a new package that is requested or required by a requested
                            // one stays in the check-in; a new one that is neither is excluded.
                            if (teamPackageInfo.IsNew && (!set3.Contains(info.PackageId) && !packageIds.Contains(info.PackageId)))
                            {
                                set.Add(info.PackageId);
                            }
                            else if (teamPackageInfo.IsModified)
                            {
                                set2.Add(info.PackageId);
                            }
                        }
                    }
                    found = found.Intersection(set3);
                    found = found.Union(set2);
                }
                return set;
            }

            /// <summary>
            /// Determines all dependent dependent packages (directly or indirectly)
            /// given a list of packages depends upon these other dependent packages
            /// and returns the set of dependent packages in as a list of package ids
            /// </summary>
            /// <param name="packageIds"></param>
            /// <returns></returns>
            private IEnumerable<Guid> GetDependentPackageIds(List<Guid> packageIds)
            {
                // Sitemap and master map lookups are merged into one dictionary per direction; on
                // a shared key the master map entry wins.
                var docNodeToId = TreeMap.GetNodeToGuidDictionary(_DocumentFile.Document.Sitemap);
                foreach (var item in TreeMap.GetNodeToGuidDictionary(_DocumentFile.Document.MasterMap))
                    docNodeToId[item.Key] = item.Value;
                var docIdToNode = TreeMap.GetGuidToNodeDictionary(_DocumentFile.Document.Sitemap);
                foreach (var item in TreeMap.GetGuidToNodeDictionary(_DocumentFile.Document.MasterMap))
                    docIdToNode[item.Key] = item.Value;

                // new_pkgs holds every Page or Master package whose team info is New; only these
                // can end up in the result.
                Set<Guid> new_pkgs = new Set<Guid>();
                foreach (PackageInfo pkgInfo in _DocumentFile.Document.GetAllPackageInfos())
                {
                    if (pkgInfo.PackageTypeName != "Quaratia:Page" && pkgInfo.PackageTypeName != "Quaratia:Master")
                        continue;
                    TeamPackageInfo tpkgInfo = this.GetTeamPackageInfo(pkgInfo.PackageId);
                    if (tpkgInfo.IsNew)
                        new_pkgs.Add(pkgInfo.PackageId);
                }

                Set<Guid> dependentPackageIds = new Set<Guid>();
                // A new page with at least one checked-in child is appended to the caller's
                // packageIds, so its ancestors and dependencies are pulled in too; this changes
                // the argument list.
                foreach (PackageInfo pkgInfo in _DocumentFile.Document.GetAllPackageInfos())
                {
                    if (pkgInfo.PackageTypeName != "Quaratia:Page")
                        continue;
                    TeamPackageInfo tpkgInfo = this.GetTeamPackageInfo(pkgInfo.PackageId);
                    if (!tpkgInfo.IsNew)
                        continue;
                    Node n = _DocumentFile.Document.Sitemap.GetNodeFromValueId(pkgInfo.PackageId);
                    // Pages without a sitemap node are skipped.
                    if (n == null)
                        continue;
                    Node[] children = n.Children;
                    foreach (Node c in children)
                    {
                        Guid c_pgkId = _DocumentFile.Document.Sitemap.GetObjectAsGuidFromNode(c);
                        if (GetTeamPackageInfo(c_pgkId).IsCheckedIn)
                        {
                            packageIds.Add(tpkgInfo.PackageId);
                            // One checked-in child is enough, so the scan stops there.
                            break;
                        }
                    }
                }

                GetDependentPackageIdsHelper(packageIds, dependentPackageIds, new_pkgs, docIdToNode, docNodeToId);
                return dependentPackageIds;
            }

            private void GetDependentPackageIdsHelper(IEnumerable<Guid> packageIds
                , Set<Guid> dependentPackageIds
                , Set<Guid> addedPkgIds
                , Dictionary<Guid, Node> curGuidNodeDict
                , Dictionary<Node, Guid> curNodeGuidDict)
            {
                // Closure over new packages: for each id it collects the id itself if new, each
                // new ancestor up to the root, and each new package it depends on, then recurses
                // on the ancestors and dependencies just added. Ids already collected are not
                // queued again, which ends the recursion.
                List<Guid> followupPkgIds = new List<Guid>();
                foreach (Guid packageId in packageIds)
                {
                    // Ids missing from the merged node map are skipped entirely, dependencies
                    // included.
                    if (curGuidNodeDict.ContainsKey(packageId) == false)
                        continue;
                    Node curNode = curGuidNodeDict[packageId];
                    Node curParentNode = curNode.ParentNode;

                    if (addedPkgIds.Contains(packageId))
                        dependentPackageIds.Add(packageId);

                    // Example: page C under new B under new A under the root adds and queues B and
                    // A; when B is processed again the walk stops at A, already collected.
                    while (curParentNode.IsRootNode == false)
                    {
                        Guid curNodeGuid = curNodeGuidDict[curParentNode];
                        if (dependentPackageIds.Contains(curNodeGuid))
                            break;
                        if (addedPkgIds.Contains(curNodeGuid))
                        {
                            dependentPackageIds.Add(curNodeGuid);
                            followupPkgIds.Add(curNodeGuid);
                        }
                        curNode = curParentNode;
                        curParentNode = curNode.ParentNode;
                    }

                    // The dependency step runs after the ancestor walk and is skipped when the
                    // package has no info.
                    PackageInfo pkgInfo = _DocumentFile.Document.GetPackageInfo(packageId);
                    if (pkgInfo == null)
                        continue;
                    foreach (ObjectDependency dep in pkgInfo.Dependencies)
                    {
                        Guid dependOnId = dep.DependencyId;

                        // Only new packages not yet collected are added and queued for the next
                        // round.
                        if (dependentPackageIds.Contains(dependOnId) || addedPkgIds.Contains(dependOnId) == false)
                            continue;

                        dependentPackageIds.Add(dependOnId);
                        followupPkgIds.Add(dependOnId);
                    }
                }

                if (followupPkgIds.Count > 0)
                {
                    GetDependentPackageIdsHelper(followupPkgIds, dependentPackageIds, addedPkgIds, curGuidNodeDict, curNodeGuidDict);
                }
            }

            [ComVisible(true)]
            public bool UpdatePackages(
                  IEnumerable<Guid> packageIds
                , out IEnumerable<Guid> conflictIdsOut
                , out IEnumerable<PackageInfo> deletedPkgInfoFromRepo)
            {
                OnDebugMessage("TeamController:UpdatePackages " + packageIds.Count());

                this.UpdateTeamPackageInfos(true);

                // conflictIdsOut is bound to the list at once, so the caller's variable refers to
                // it even if a later step throws.
                List<Guid> conflictIds = new List<Guid>();
                conflictIdsOut = conflictIds;

                // Get the latest version of DDoc regardless -- this should be relativly 
                // harmless since only 'Quaratia:' packages are tracked in .ddoc (as of 5.5RC1)
                this.SaveDesignDocument();

                // if we have a file that is modified only because it was created we revert it
                // so the revisions of it will stay the same
                this.RevertWCDesignDocument();

                // The three design document paths are captured before any repository update.
                string curDDocFileName = this._CurrentDDocFileName;
                string wc_dDocFileName = this._WorkingCopyDDocFileName;
                string refDDocFileName = this._RefDDocFileName;
                // Checked-out deletable packages are taken from the in-memory document before
                // syncing, for use by SyncDesignDocument.
                Set<Guid> checkedOutPkgIds = this.GetCheckedOutDeletablePackages(this._DocumentFile.Document);

                IEnumerable<PackageInfo> newPkgInfoFromRepo;      // packages newly added to DDoc from repository
                IEnumerable<PackageInfo> deletedPkgInfoFromRepo2; // packages deleted from DDoc from repository
                GetDesignDocumentUpdateInformation(out newPkgInfoFromRepo, out deletedPkgInfoFromRepo2);

                Set<Guid> pkgIdSet = new Set<Guid>(packageIds);
                // Only deleted packages the caller asked for are reported back; the deferred Where
                // filters against pkgIdSet each time the caller enumerates.
                deletedPkgInfoFromRepo = deletedPkgInfoFromRepo2.Where(p => pkgIdSet.Contains(p.PackageId));

                Set<Guid> allPkgIds_except_DDoc = new Set<Guid>(this._DocumentFile.GetMemoryRetainedPackageIds());
                Set<Guid> allPkgIds = pkgIdSet.Union(allPkgIds_except_DDoc);

                // The working dir is synced for memory-retained packages before the update, and
                // the temp directory is synced for them after it.
                this.SyncWorkingDirectory(allPkgIds_except_DDoc);

                IEnumerable<AxUri> updatePaths = this.GetUpdatePaths(allPkgIds, newPkgInfoFromRepo, deletedPkgInfoFromRepo2);


                // The repository is contacted only when at least one path needs updating.
                if (updatePaths.IsEmpty() == false)
                {
                    // perform the actual update
                    OnDebugMessage("NSVN update");

                    Repository.Update(this._WorkingDirUri, updatePaths);
                    OnDebugMessage("End NSVN update");
                }

                this.SyncTempDirectory(allPkgIds_except_DDoc);

                // Before continuing, make sure DDoc is in the right state
                // open document while keeping current state if the incoming document is conflicted
                this.SyncDesignDocument(curDDocFileName, wc_dDocFileName, refDDocFileName, checkedOutPkgIds, packageIds);

                // now update the local store for the next update
                string local_dDocFileName = this._LocalStoreCurDDocFileName;
                // File.Copy does not create folders, so the local store's design document folder
                // is created first if missing.
                FileInfo fi = new FileInfo(local_dDocFileName);
                if (Directory.Exists(fi.DirectoryName) == false)
                    fi.Directory.Create();
                File.Copy(curDDocFileName, local_dDocFileName, true);
                UpdateRefDDoc();

                // Sync packages specifically added from updated DDoc
                if (newPkgInfoFromRepo.Count() > 0)
                    // need to sync temp directories in this case.
                    // and it was not appreceated for these packages.
                    this.SyncTempDirectory(newPkgInfoFromRepo.Select(p => p.PackageId));

                // A final refresh after all syncing, so the conflict check below reads fresh
                // status.
                this.UpdateTeamPackageInfos(false);


                // Conflicts are collected over requested and memory-retained ids alike; the method
                // itself always returns true.
                foreach (Guid packageId in allPkgIds)
                {
                    TeamPackageInfo tpkgInfo = this.GetTeamPackageInfo(packageId);
                    if (tpkgInfo != null && tpkgInfo.IsConflicted)
                        conflictIds.Add(packageId);
                }
                conflictIdsOut = conflictIds;
                OnDebugMessage("END TeamController:UpdatePackages");
                return true;
            }

            /// <summary>
            /// this should be called before any update to our local store since we do not want
            /// to accidentally update our local store with file of a deleted package
            /// </summary>
            private void RevertWCDesignDocument()
            {
                // If the design document's own package is marked modified, its working copy is
                // reverted to the repository version before syncing.
                TeamPackageInfo tpkgInfo = this.GetTeamPackageInfo(_DocumentFile.Document.PackageId);
                if (tpkgInfo.IsModified)
                {
                    Repository.Revert(new AxUri(this._WorkingCopyDDocFileName));
                }
            }

            private List<AxUri> GetUpdatePaths(
                IEnumerable<Guid> packageIds
                , IEnumerable<PackageInfo> newFromRepo
                , IEnumerable<PackageInfo> deletedFromRepo)
            {
                List<AxUri> uris = new List<AxUri>();

                // for new packages, we do not know if other new packages might be located in the same folders
                foreach (var pkgInfo in newFromRepo)
                {
                    // For a new package the update target is its folder when the grandparent
                    // exists locally, otherwise the grandparent. Example: working dir W and zip
                    // path Page\a\b\f give W\Page\a\b if W\Page\a exists, else W\Page\a.
                    string packageFile = DocumentFile.GetPackageZipPath(pkgInfo.PackageId, pkgInfo.PackageTypeName);
                    string newPkgFileName = this._WorkingDirUri.LocalPath + SEP + packageFile;
                    string parentDirPath = newPkgFileName.Substring(0, newPkgFileName.LastIndexOf(SEP));
                    string grandParentDirPath = parentDirPath.Substring(0, parentDirPath.LastIndexOf(SEP));

                    if (Directory.Exists(grandParentDirPath))
                    {
                        uris.Add(new AxUri(parentDirPath));
                    }
                    else
                    {
                        uris.Add(new AxUri(grandParentDirPath));
                    }
                }

                // same is true for packages that going to be removed
                foreach (var pkgInfo in deletedFromRepo)
                {
                    string packageFile = DocumentFile.GetPackageZipPath(pkgInfo.PackageId, pkgInfo.PackageTypeName);
                    string deletedPkgFileName = this._WorkingDirUri.LocalPath + SEP + packageFile;
                    string parentDirPath = deletedPkgFileName.Substring(0, deletedPkgFileName.LastIndexOf(SEP));
                    string grandParentDirPath = parentDirPath.Substring(0, parentDirPath.LastIndexOf(SEP));
                    //update whole folder in case additional packages might be picking up deletes from same folder
                    if (Directory.Exists(grandParentDirPath) && Directory.GetDirectories(grandParentDirPath).Length <= 2)
                    {
                        uris.Add(new AxUri(grandParentDirPath));
                    }
                    else
                    {
                        uris.Add(new AxUri(parentDirPath));
                    }
                }

                // Requested and memory-retained packages are added by file path only when their
                // team info is outdated.
                foreach (Guid packageId in packageIds)
                {
                    TeamPackageInfo tpInfo = this.GetTeamPackageInfo(packageId);
                    if (tpInfo.IsOutdated)
                    {
                        string pkgFileName = this.GetPackageWorkingDirFileName(packageId);
                        uris.Add(new AxUri(pkgFileName));
                    }
                }
                return uris;
            }
            #endregion
        }
    }
}
