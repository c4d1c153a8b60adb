/*
 * The TeamController part keeps an open document's design document and package files in step with
 * a revision-controlled repository. It works across four places: the in-memory document, temp
 * storage, the working copy folder, and a reference copy of the design document taken after a
 * sync. _TeamPackageInfosFromLastUpdate caches each package's repository state, keyed by the id
 * parsed from ".rppkg" file names. UpdateTeamPackageInfos rebuilds that cache from a status scan,
 * and the conflict, revert and lock methods read from it. Methods that change the working copy
 * generally save the design document first, then call the repository, then refresh the cache and
 * reload temp storage.
 */
namespace Quaratia.DocumentModel.Saving
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using Quaratia.DocumentModel.Saving.Team;
    using Quaratia.Linq;
    using System.Linq;
    using Quaratia.Platform.Storage.RevisionTracking;
    using System.Text.RegularExpressions;
    using Quaratia.Platform;
    using Wintellect.PowerCollections;

    public partial class DocumentFile
    {
        public partial class TeamController
        {
            /// <summary>
            /// Without connecting to the repo, get a list of packages that have been added or deleted from the repo.
            /// </summary>
            /// <param name="newFromRepo">A list of packages that have been added to the repo.</param>
            /// <param name="deletedFromRepo">A list of packages that have been deleted from the repo.</param>
            /// 
            /// <remarks>
            /// How it works:
            /// <para>
            /// Saving to project will automatically refresh the shared references DesignDocument in the working copy folder.
            /// Each subsequent saving does not overwrite the shared copy but overwrite a different one. (The time is the key)
            /// The references copy are supposingly to be retained unless a save to/update from Repository event happens.
            /// 
            /// This function compares the in-memory DesignDocument with the references copy to get the changes since last Repository sync.
            /// However, the references copy may be out-of-date as it is updated everytime the user executes CheckIn and RevertAll.
            /// Therefore if the references copy is "outdated", the function will revert all modifications, 
            /// copy the repository current version to the local part of the working copy.
            /// </para>
            /// <para>An outdated references copy means the file is updated or deleted in the repository.</para>
            /// </remarks>
            [ComVisible(true)]
            public void GetDesignDocumentUpdateInformation(out IEnumerable<PackageInfo> newFromRepo,
                out IEnumerable<PackageInfo> deletedFromRepo)
            {
                OnDebugMessage("GetDDocUpdateInformation");
                // Writes the in-memory document to temp storage and copies the current design
                // document to the local store, so local edits are on disk before the working copy
                // is inspected.
                SaveDesignDocument();
                string wdocDDocFilePath = _WorkingCopyDDocFileName;
                string refDDocFilePath = _RefDDocFileName;
                TeamPackageInfo wdocDDocInfo = GetTeamPackageInfo(_DocumentFile.Document.PackageId);
                // An outdated working copy design document is reverted before the update, so the
                // update replaces it with the repository file rather than merging into local
                // changes.
                if (wdocDDocInfo.IsOutdated)
                {
                    Repository.Revert(new AxUri(wdocDDocFilePath));
                    Repository.UpdateWorkingCopy(_WorkingDirUri, new AxUri(wdocDDocFilePath));
                }

                // The status scan runs offline (false) over the DesignDocument folder only. Each
                // conflicted entry is settled by copying its ConflictNewRevUri file over the
                // working copy design document and marking it resolved, so the file loaded below
                // is no longer in conflict.
                IEnumerable<RepositoryItemInfo> ddStatus = Repository.GetStatus(new AxUri(_WorkingDirUri.LocalPath + SEP + "DesignDocument"), false);
                foreach (RepositoryItemInfo ddStat in ddStatus)
                {
                    if (ddStat.Conflicted)
                    {
                        File.Copy(ddStat.ConflictNewRevUri.LocalPath, wdocDDocFilePath, true);
                        Repository.Resolved(ddStat.LocalUri);
                    }
                }

                DesignDocument wdocDDoc = (DesignDocument)LoadPackageFromPath(wdocDDocFilePath);
                // Both documents come from disk, not from memory. The Where queries below are lazy
                // and capture these two objects, so they run only when the caller enumerates them.
                // For example, a reference copy holding A,B and a working copy holding B,C gives
                // newFromRepo C and deletedFromRepo A.
                DesignDocument refDDoc = (DesignDocument)LoadPackageFromPath(refDDocFilePath);

                // newFromRepo:   docPkg notin refPkg, but in wdocPkg.
                newFromRepo = wdocDDoc.GetAllPackageInfos().Where(pkg => !refDDoc.IsPackageExists(pkg.PackageId));

                // deletedFromRepo: refPkg notin wdocPkg  (In 95+, refPkg notin docPkg is equvalent to this is the case)
                deletedFromRepo = refDDoc.GetAllPackageInfos().Where(pkg => !wdocDDoc.IsPackageExists(pkg.PackageId));

                OnDebugMessage("END GetDDocUpdateInformation");
            }

            /// <summary>
            /// Pulls the repository head into the whole working directory and merges it into the
            /// open document. The order matters. Local edits are saved and mirrored into the
            /// working copy, and deletable checked-out packages are captured. Then the update runs
            /// and design document conflicts take the ConflictNewRevUri file. The cache is
            /// refreshed offline, the design documents are merged, and the merged result is
            /// mirrored to the local store. Finally the reference copy is reset as the new
            /// baseline.
            /// </summary>
            [ComVisible(true)]
            public void UpdateProject()
            {
                OnDebugMessage("TeamController:UpdateProject");

                #region Store Repository Document
                // Save and refresh everything (track the repository occured modification.)
                SaveDesignDocument();
                // Copies temp storage into the working copy, so package edits are present in the
                // working directory before the repository update runs.
                SyncWorkingDirectory();
                RevertWCDesignDocument();

                string curDDocFileName = _CurrentDDocFileName;
                string wdocDDocFileName = _WorkingCopyDDocFileName;
                string refDDocFileName = _RefDDocFileName;

                // Taken before the repository update, so the set reflects the state before the
                // update; SyncDesignDocument receives it below.
                Set<Guid> deletablePackages = GetCheckedOutDeletablePackages(_DocumentFile.Document);
                #endregion

                #region Repository NSVN Update

                OnDebugMessage("TeamController:UpdateProject NSVN Update");
                // The update target is the whole working directory here, not the single design
                // document file that GetDesignDocumentUpdateInformation updates.
                Repository.UpdateWorkingCopy(_WorkingDirUri, _WorkingDirUri);

                // Same offline conflict handling as in GetDesignDocumentUpdateInformation: each
                // conflicted design document entry takes its ConflictNewRevUri file and is marked
                // resolved before the merge.
                IEnumerable<RepositoryItemInfo> ddStatus = Repository.GetStatus(new AxUri(_WorkingDirUri.LocalPath + SEP + "DesignDocument"), false);
                foreach (RepositoryItemInfo ddStat in ddStatus)
                {
                    if (ddStat.Conflicted)
                    {
                        File.Copy(ddStat.ConflictNewRevUri.LocalPath, wdocDDocFileName, true);
                        Repository.Resolved(ddStat.LocalUri);
                    }
                }
                #endregion

                #region Update Local state
                // Offline refresh, so each entry's repository state, and its lock fields when the
                // earlier lock was external, carry over from the previous cache entry.
                UpdateTeamPackageInfos(false);

                // Select is lazy, so GetAllPackageInfos is read whenever SyncDesignDocument
                // enumerates these ids, not at this line.
                IEnumerable<Guid> updatablePackageIds = _DocumentFile.Document.GetAllPackageInfos().Select(pkg => pkg.PackageId);

                SyncDesignDocument(curDDocFileName, wdocDDocFileName, refDDocFileName, deletablePackages, updatablePackageIds);

                SyncTempDirectory(true, DocumentChangeAction.Refresh);

                // File.Copy does not create directories, so the local store folder is created when
                // missing before the merged current design document is copied there.
                string localStoreCurDDocFileName = this._LocalStoreCurDDocFileName;
                FileInfo fileInfo = new FileInfo(localStoreCurDDocFileName);
                if (!Directory.Exists(fileInfo.DirectoryName))
                {
                    fileInfo.Directory.Create();
                }
                File.Copy(curDDocFileName, localStoreCurDDocFileName, true);

                // Runs last, so the reference copy becomes the new diff baseline only if every
                // earlier step finished; if one throws, the old baseline stays.
                UpdateRefDDoc();
                #endregion
            }

            /// <summary>
            /// Rebuilds the package state cache from a status scan of the working directory and
            /// raises package action events for entries that changed. When connectToRepo is false
            /// or the repository is offline, the scan is local only. In that case each entry's
            /// repository state is copied from the previous cache entry, and its lock fields are
            /// copied too when that earlier lock was external. Ids still cached but not seen in
            /// this scan are dropped at the end.
            /// </summary>
            private void UpdateTeamPackageInfos(bool connectToRepo)
            {
                    this.OnDebugMessage("TeamController:UpdateTeamPackageInfos, connect: " + connectToRepo);
                    // I decide to not clean up the info after each Update, this could help in case the application is started with an uncommitted user session recovery.
                    List<Guid> allChangedPackageIds = new List<Guid>();


                    // Goes online only when asked to and when the repository is reachable;
                    // otherwise it passes false.
                    IEnumerable<RepositoryItemInfo> status = Repository.GetStatus(_WorkingDirUri, connectToRepo ? this.IsRepositoryOnline() : false);

                    // Every package id seen in this scan, used at the end to prune the cache.
                    Set<Guid> workingDirPackageIds = new Set<Guid>();
                    foreach (RepositoryItemInfo itemInfo in status)
                    {
                        string filePath = itemInfo.LocalUri.ToString();
                        if (filePath.EndsWith(".rppkg"))
                        {
                            // The id is the 32 lowercase hex characters before ".rppkg". For
                            // example, ".../0123456789abcdef0123456789abcdef.rppkg" gives that
                            // Guid in N format. A name with uppercase hex does not match, so the
                            // group value is empty and the Guid constructor throws
                            // FormatException.
                            Match match = Regex.Match(filePath, ".*([a-f0-9]{32})\\.rppkg");
                            Guid packageId = new Guid(match.Groups[1].Value);
                            workingDirPackageIds.Add(packageId);

                            TeamPackageInfo teamPackageInfoFromThisUpdate = new TeamPackageInfo();
                            teamPackageInfoFromThisUpdate.PackageId = packageId;

                            // Some repos give us very weird LocalState, so we normalize it here:
                            RepositoryItemState fixedSVNState = NormalizeSVNState(itemInfo.LocalState);
                            // This block only builds a debug message. The package name looked up
                            // below serves only as a label in that message.
                            if( itemInfo.LocalState != fixedSVNState )
                            {
                                // little debug tweak to track down the particular file, name and weird state
                                string fixedStatePackageName;
                                // Global documents are labelled "global". Otherwise the label is
                                // the single matching package name, or a placeholder when zero or
                                // several packages match.
                                if( this._DocumentFile.Document is GlobalDocument )
                                {
                                    fixedStatePackageName = "global";
                                }
                                else
                                {
                                    IEnumerable<PackageInfo> matchingPackages = this._DocumentFile.Document.GetAllPackageInfos().Where(pn => pn.PackageId == packageId);
                                    if( matchingPackages.Count() == 0 )
                                    {
                                        fixedStatePackageName = "unknown-project";
                                    }
                                    else if( matchingPackages.Count() == 1 )
                                    {
                                        fixedStatePackageName = matchingPackages.Single().PackageName;
                                    }
                                    else
                                    {
                                        fixedStatePackageName = "too-many-unknown-projects";
                                    }
                                }
                                OnDebugMessage(string.Format("SVN update by {0} ({1}): {2}: {3} --> {4}", this._DocumentFile.Document.BaseName, fixedStatePackageName, 
                                    itemInfo.LocalUri.LocalPath, itemInfo.LocalState, fixedSVNState));
                            }

                            teamPackageInfoFromThisUpdate.PackageRepoInfo = itemInfo;
                            // The normalized state replaces the raw one, so the comparison and the
                            // Deleted check below see Modified instead of Invalid.
                            teamPackageInfoFromThisUpdate.PackageRepoInfo.LocalState = fixedSVNState;

                            // For a known package, differing from the previous entry raises
                            // Removed when the new local state is Deleted, and StatusChanged
                            // otherwise.
                            if (_TeamPackageInfosFromLastUpdate.ContainsKey(packageId))
                            {
                                if (_TeamPackageInfosFromLastUpdate[packageId].IsDifferentFrom(teamPackageInfoFromThisUpdate))
                                {
                                    
                                    TeamPackageActionEventArgs e;
                                    if (teamPackageInfoFromThisUpdate.PackageRepoInfo.LocalState == RepositoryItemState.Deleted)
                                    {
                                        e = new TeamPackageActionEventArgs(packageId, TeamPackageAction.Removed);
                                    }
                                    else
                                    {
                                        e = new TeamPackageActionEventArgs(packageId, TeamPackageAction.StatusChanged);
                                    }
                                    OnPackageAction(e);
                                    allChangedPackageIds.Add(packageId);
                                }

                                // We have to maintain the repo state on update
                                TeamPackageInfo updatedPackageInfo = _TeamPackageInfosFromLastUpdate[packageId];
                                // An offline scan does not learn repository state or locks held
                                // elsewhere, so RepoState comes from the previous entry. Lock
                                // fields are carried over only when the earlier lock was external;
                                // otherwise they come from this scan.
                                if (!connectToRepo)
                                {
                                    teamPackageInfoFromThisUpdate.PackageRepoInfo.RepoState = updatedPackageInfo.PackageRepoInfo.RepoState;
                                    if (updatedPackageInfo.PackageRepoInfo.LockInfo.ExternalLock)
                                    {
                                        teamPackageInfoFromThisUpdate.PackageRepoInfo.Locked = updatedPackageInfo.PackageRepoInfo.Locked;
                                        teamPackageInfoFromThisUpdate.PackageRepoInfo.LockInfo = updatedPackageInfo.PackageRepoInfo.LockInfo;

                                    }
                                }
                                _TeamPackageInfosFromLastUpdate[packageId] = teamPackageInfoFromThisUpdate;
                            }
                            else
                            {
                                // A package seen for the first time is recorded as changed but
                                // raises no event.
                                allChangedPackageIds.Add(packageId);
                                _TeamPackageInfosFromLastUpdate.Add(packageId, teamPackageInfoFromThisUpdate);

                            }

                            // An unsafe lock recorded in the team file is re-applied to the fresh
                            // entry. SetUnsafeLock also saves the team file, once per such
                            // package.
                            if (_TeamFile.HasUnsafeLock(packageId))
                            {
                                SetUnsafeLock(packageId);
                            }
                        }
                    }

                    // If the package info is remained without updates, it means the package is removed (or reverted if it is added).
                    // Remove the package info from the local cache.
                    Set<Guid> toBeRemoved = new Set<Guid>(_TeamPackageInfosFromLastUpdate.Keys);
                    // Cached ids minus the ids seen now. For example, a cache of {A,B,C} and a
                    // scan of {A,C} removes B.
                    toBeRemoved = toBeRemoved.Difference(workingDirPackageIds);
                    foreach (Guid id in toBeRemoved)
                    {
                        _TeamPackageInfosFromLastUpdate.Remove(id);
                    }
                    OnDebugMessage("END TeamController:UpdateTeamPackageInfos");
                
            } // UpdateTeamPackageInfos

            /// <summary>
            /// A state the provider could not name is taken as a local change, so the package can
            /// still be checked in.
            /// </summary>
            private static RepositoryItemState NormalizeSVNState(RepositoryItemState state)
            {
                // Every other state, including Deleted, passes through unchanged.
                return state == RepositoryItemState.Invalid ? RepositoryItemState.Modified : state;
            }

            /// <summary>
            /// Lists status for every package file in the working directory, plus every document
            /// package that has no working directory entry. It also diffs three design documents:
            /// the repository head exported to a temp file, the reference copy, and the in-memory
            /// one. newFromRepo holds head packages found in neither the current nor the reference
            /// document. deletedFromRepo holds reference packages missing from head, and
            /// deletedLocally holds reference packages missing from the current document. The
            /// document's own package is excluded from all three.
            /// </summary>
            [ComVisible(true)]
            public IEnumerable<TeamPackageInfo> GetSharedProjectStatus(out IEnumerable<PackageInfo> newFromRepo,
                out IEnumerable<PackageInfo> deletedFromRepo, out IEnumerable<PackageInfo> deletedLocally)
            {
                // ReleaseDntLock runs before the try, and LockDntFolder is called in the finally
                // block, so the lock is restored even when the export or load throws.
                ReleaseDntLock();
                List<TeamPackageInfo> tpil = new List<TeamPackageInfo>();
                // Uses online status when the repository is reachable, so repository state and
                // locks are current.
                IEnumerable<RepositoryItemInfo> status = Repository.GetStatus(_WorkingDirUri, IsRepositoryOnline());

                foreach (RepositoryItemInfo itemInfo in status)
                {
                    string fullPath = itemInfo.LocalUri.ToString();
                    if (fullPath.EndsWith(".rppkg"))
                    {
                        // Takes the 32 characters after the last '/' as the id, which relies on
                        // the file name starting with an N-format Guid. A shorter name makes
                        // Substring throw.
                        string pkgId = fullPath.Substring((fullPath.LastIndexOf("/") + 1), 32);
                        Guid pkgGuid = new Guid(pkgId);


                        TeamPackageInfo pinfo = new TeamPackageInfo();
                        pinfo.PackageId = pkgGuid;
                        pinfo.PackageRepoInfo = itemInfo;
                        // The unsafe flag comes from the team file here, not from the cache.
                        if (_TeamFile.HasUnsafeLock(pkgGuid))
                        {
                            pinfo.PackageLockType = TeamLockType.Unsafe;
                        }

                        // The document's own package is labelled Page. Other packages take their
                        // type from the document, and files with no package info keep the default
                        // type.
                        if (pkgGuid == _DocumentFile.Document.PackageId)
                        {
                            pinfo.PackageType = PackageType.Page;
                        }
                        else if (_DocumentFile.Document.IsPackageExists(pkgGuid))
                        {
                            // The document settings, kept beside the packages, have no package
                            // info, as UpdateTeamPackageInfos allows for.
                            pinfo.PackageType = _DocumentFile.Document.GetPackageInfo(pkgGuid).PackageType;
                        }
                        tpil.Add(pinfo);
                    }
                }

                DesignDocument curDDoc;
                DesignDocument refDDoc;

                DesignDocument repoDDoc = null;
                refDDoc = (DesignDocument)LoadPackageFromPath(_RefDDocFileName);
                curDDoc = _DocumentFile.Document;

                string tempDWFileName = null;
                // The instance temp folder is unlocked for the export and relocked in the finally
                // block.
                AxPlatform.PlatformServices.ApplicationFiles.UnlockInstanceTempFolder();
                try
                {
                    tempDWFileName = Path.Combine(AxPlatform.CreateRandomFolder(), "tempdoc.rppkg");

                    // Exports the head revision of the design document package to a temp file,
                    // leaving the working copy untouched.
                    Repository.Export(
                        new AxUri(this._ProviderUri.ToString() + SEP + GetPackageZipPath(_DocumentFile.Document.PackageId, "Quaratia:DesignDocument"))
                        , new AxUri(tempDWFileName)
                        , RevisionTag.Head);
                    if (tempDWFileName != null)
                    {
                        repoDDoc = (DesignDocument)LoadPackageFromPath(tempDWFileName);
                    }

                    // These queries stay lazy and hold the loaded documents, so they run when the
                    // caller enumerates them. For example, reference {A,B}, head {B,C} and current
                    // {A,B,D} give newFromRepo C, deletedFromRepo A and deletedLocally empty.
                    newFromRepo = repoDDoc.GetAllPackageInfos().Where(pInfo => !curDDoc.IsPackageExists(pInfo.PackageId) &&
                                                                !refDDoc.IsPackageExists(pInfo.PackageId)
                                                                && pInfo.PackageId != _DocumentFile.Document.PackageId
                                                                );
                    deletedFromRepo = refDDoc.GetAllPackageInfos().Where(pInfo => !repoDDoc.IsPackageExists(pInfo.PackageId)
                        && pInfo.PackageId != _DocumentFile.Document.PackageId
                        && pInfo.PackageId != _DocumentFile.Document.PackageId
                        );
                    deletedLocally = refDDoc.GetAllPackageInfos().Where(pInfo => !curDDoc.IsPackageExists(pInfo.PackageId)
                        && pInfo.PackageId != _DocumentFile.Document.PackageId
                        && pInfo.PackageId != _DocumentFile.Document.PackageId
                        );

                    if (tempDWFileName != null)
                    {
                        File.Delete(tempDWFileName);
                    }

                    Set<Guid> workingIds = new Set<Guid>(tpil.Select(tp => tp.PackageId));

                    // Document packages with no working directory entry are added with a null
                    // PackageRepoInfo, so callers must allow for that.
                    IEnumerable<TeamPackageInfo> forRemoteOnly = curDDoc.GetAllPackageInfos().Where(pkgInfo => workingIds.NotContains(pkgInfo.PackageId)).Select(
                        pkgInfo => new TeamPackageInfo { PackageId = pkgInfo.PackageId, PackageRepoInfo = null, PackageType = pkgInfo.PackageType });
                    tpil.AddRange(forRemoteOnly);

                }
                finally
                {
                    LockDntFolder();
                    AxPlatform.PlatformServices.ApplicationFiles.LockInstanceTempFolder();
                }

                return tpil;
            }

            /// <summary>
            /// Reads _CurrentTeamPackageInfos as it stands, without refreshing. Returns ids of
            /// packages still in the document whose team info reports a conflict.
            /// </summary>
            [ComVisible(true)]
            public IEnumerable<Guid> GetLocalTeamConflictGuid()
            {
                List<Guid> conflictedTps = new List<Guid>();

                foreach (Guid packageId in this._CurrentTeamPackageInfos.Keys)
                {
                    if (_DocumentFile.Document.GetPackageInfo(packageId) != null)
                    {
                        TeamPackageInfo currentPackageInfo = GetTeamPackageInfo(packageId);

                        if (currentPackageInfo.IsConflicted)
                        {
                            conflictedTps.Add(currentPackageInfo.PackageId);
                        }
                    }
                }

                return conflictedTps;
            }

            /// <summary>
            /// Refreshes the cache offline first, then checks only the given ids. Ids not in the
            /// document and ids with no team info are skipped.
            /// </summary>
            [ComVisible(true)]
            public IEnumerable<Guid> GetLocalTeamConflictGuid(IEnumerable<Guid> packageIds)
            {
                UpdateTeamPackageInfos(false);
                List<Guid> conflictedTps = new List<Guid>();
                foreach (Guid packageId in packageIds)
                {
                    if (_DocumentFile.Document.GetPackageInfo(packageId) != null)
                    {
                        TeamPackageInfo currentPackageInfo = GetTeamPackageInfo(packageId);

                        if (currentPackageInfo != null && currentPackageInfo.IsConflicted)
                        {
                            conflictedTps.Add(packageId);
                        }
                    }
                }
                return conflictedTps;
            }

            /// <summary>
            /// Resolves the given conflicts by taking each package's ConflictNewRevUri file. Cache
            /// entries are captured first because the cache is rebuilt at the end; an id missing
            /// from the cache throws KeyNotFoundException before any file changes. The reverted
            /// working copy design document's infos for these ids are synced into the open
            /// document, which is then saved. Each package file is then overwritten and marked
            /// resolved, temp storage is reloaded for these ids, and the cache is refreshed.
            /// </summary>
            [ComVisible(true)]
            public void ResolveConflict_UpdatePackages(IEnumerable<Guid> updateGuidList)
            {
                if (updateGuidList.IsEmpty())
                {
                    return;
                }

                List<TeamPackageInfo> tps2Resolve = new List<TeamPackageInfo>();

                foreach (Guid conflictGuid in updateGuidList)
                {
                    tps2Resolve.Add(this._TeamPackageInfosFromLastUpdate[conflictGuid]);
                }

                Repository.Revert(new AxUri(_WorkingCopyDDocFileName));
                DesignDocument latestWCDoc = (DesignDocument)LoadPackageFromPath(_WorkingCopyDDocFileName);
                DesignDocument curDoc = _DocumentFile.Document;

                SyncPackageInfos(updateGuidList, latestWCDoc, curDoc, curDoc);

                SaveDesignDocument();
                // The working copy document is needed only for the sync above, so it is disposed
                // once the open document is saved.
                latestWCDoc.Dispose();

                foreach (TeamPackageInfo pinfo in tps2Resolve)
                {
                    string local = pinfo.PackageRepoInfo.ConflictNewRevUri.LocalPath;
                    string picked = pinfo.PackageRepoInfo.ConflictOldRevUri.LocalPath;
                    File.Copy(local, pinfo.PackageRepoInfo.LocalUri.LocalPath, true);

                    Repository.Resolved(pinfo.PackageRepoInfo.LocalUri);
                }
                SyncTempDirectory(updateGuidList);
                UpdateTeamPackageInfos(false);
            }

            /// <summary>
            /// Follows the same preparation as ResolveConflict_UpdatePackages: cache entries are
            /// captured, the design document is reverted and synced, and the open document is
            /// saved. The package files are then reverted through the repository in a single call
            /// instead of being copied over.
            /// </summary>
            [ComVisible(true)]
            public void RevertPackages(IEnumerable<Guid> revertGuidList)
            {
                if (revertGuidList.IsEmpty())
                {
                    return;
                }
                List<TeamPackageInfo> tps2Resolve = new List<TeamPackageInfo>();

                foreach (Guid conflictGuid in revertGuidList)
                {
                    tps2Resolve.Add(this._TeamPackageInfosFromLastUpdate[conflictGuid]);
                }
                
                Repository.Revert(new AxUri(_WorkingCopyDDocFileName));
                DesignDocument latestWCDoc = (DesignDocument)LoadPackageFromPath(_WorkingCopyDDocFileName);
                DesignDocument curDoc = _DocumentFile.Document;

                SyncPackageInfos(revertGuidList, latestWCDoc, curDoc, curDoc);

                SaveDesignDocument();
                latestWCDoc.Dispose();
                Repository.Revert(tps2Resolve.Select(t => t.PackageRepoInfo.LocalUri));
                SyncTempDirectory(revertGuidList);
                UpdateTeamPackageInfos(false);
            }

            /// <summary>
            /// Marks each package resolved and leaves its working file as it is. When a package
            /// cannot be checked in, the unsafe lock is set on the whole given list, not only on
            /// that package, and this repeats for each such package.
            /// </summary>
            [ComVisible(true)]
            public void ResolveConflict_KeepCurrentPackages(IEnumerable<Guid> keepCurrentGuidList)
            {
                if (keepCurrentGuidList.IsEmpty())
                {
                    return;
                }
                List<TeamPackageInfo> tps2Resolve = new List<TeamPackageInfo>();

                foreach (Guid conflictGuid in keepCurrentGuidList)
                {
                    tps2Resolve.Add(this._TeamPackageInfosFromLastUpdate[conflictGuid]);
                }

                foreach (TeamPackageInfo pinfo in tps2Resolve)
                {
                    Repository.Resolved(pinfo.PackageRepoInfo.LocalUri);

                    if (!pinfo.CanCheckIn)
                    {
                        SetUnsafeLock(keepCurrentGuidList);
                    }
                }
                UpdateTeamPackageInfos(false);
            }

            /// <summary>
            /// Locks without forcing.
            /// </summary>
            [ComVisible(true)]
            public void LockPackage(IEnumerable<Guid> pkgIds, string logMessage)
            {
                LockPackage(pkgIds, logMessage, false);
            }

            /// <summary>
            /// Skips ids with no team info and new packages. The remaining working directory files
            /// are locked in one repository call, which is made even when the list is empty.
            /// </summary>
            [ComVisible(true)]
            public void LockPackage(IEnumerable<Guid> pkgIds, string logMessage, bool force)
            {
                OnDebugMessage("LockPakages " + pkgIds.Count());
                List<AxUri> l = new List<AxUri>();
                foreach (Guid pkgId in pkgIds)
                {
                    TeamPackageInfo tp = GetTeamPackageInfo(pkgId);
                    if (tp != null && !tp.IsNew)
                    {
                        string fileName = GetPackageWorkingDirFileName(pkgId);
                        l.Add(new AxUri(fileName));
                    }
                }


                Repository.Lock(l, logMessage, force);
                OnDebugMessage("END LockPakages");
            }

            /// <summary>
            /// Removes the unsafe lock from every known, non-new package, but only checked-out ones
            /// go into the repository unlock. If none do, the method returns before that call.
            /// </summary>
            [ComVisible(true)]
            public void UnlockPackages(IEnumerable<Guid> packageIds)
            {
                OnDebugMessage("Unlock Packages");
                List<AxUri> l = new List<AxUri>();
                foreach (Guid packageId in packageIds)
                {
                    TeamPackageInfo tp = GetTeamPackageInfo(packageId);
                    if (tp != null && !tp.IsNew)
                    {
                        string fileName = GetPackageWorkingDirFileName(packageId);
                        if (tp.IsCheckOut)
                        {
                            l.Add(new AxUri(fileName));
                        }
                        RemoveUnsafeLock(packageId);
                    }
                }

                if (l.IsEmpty())
                {
                    return;
                }
                Repository.Unlock(l, false);
                OnDebugMessage("END Unlock Packages");

            }

            [ComVisible(true)]
            public void SetUnsafeLock(Guid packageId)
            {
                SetUnsafeLock(new Guid[]{packageId});
            }

            /// <summary>
            /// Sets each package's info to Unsafe and records it in the team file, then saves the
            /// team file once for the whole list. GetTeamPackageInfo must return an entry for every
            /// id, since its result is used without a null check.
            /// </summary>
            [ComVisible(true)]
            public void SetUnsafeLock(IEnumerable<Guid> guidList)
            {
                foreach (Guid packageId in guidList)
                {
                    GetTeamPackageInfo(packageId).PackageLockType = TeamLockType.Unsafe;
                    TeamFile.AddUnsafeLock(packageId);
                }
                SaveTeamFile(true);
            }

            [ComVisible(true)]
            public void RemoveUnsafeLock(Guid packageId)
            {
                RemoveUnsafeLock(new Guid[]{packageId});
            }

            /// <summary>
            /// Mirrors SetUnsafeLock: each info goes back to None, the id leaves the team file, and
            /// the team file is saved once. Every id needs an existing team info.
            /// </summary>
            [ComVisible(true)]
            public void RemoveUnsafeLock(IEnumerable<Guid> guidList)
            {
                foreach (Guid packageId in guidList)
                {
                    GetTeamPackageInfo(packageId).PackageLockType = TeamLockType.None;
                    TeamFile.RemoveUnsafeLock(packageId);
                }
                SaveTeamFile(true);
            }

            /// <summary>
            /// Mirrors temp storage into the working copy. It creates placeholders, syncs the
            /// directories through the repository, then copies the files over. Last, it copies the
            /// current design document to the local store.
            /// </summary>
            [ComVisible(true)]
            public void SyncWorkingDirectory()
            {
                OnDebugMessage("TeamController:SyncWC whole");
                CreatePackageFilePlaceHolders();

                SyncDirectory(Repository, _DocumentFile._TempDirectory, _WorkingDirUri.LocalPath, true, true);
                CopyDirectory(_DocumentFile._TempDirectory, _WorkingDirUri.LocalPath, true, false);

                // Despite its name, this local holds the current design document path, which is
                // the copy source; the local store path is the destination.
                string localStoreCurDDocFileName = _CurrentDDocFileName;
                FileInfo fileInfo = new FileInfo(_LocalStoreCurDDocFileName);
                if (!fileInfo.Directory.Exists)
                {
                    fileInfo.Directory.Create();
                }
                File.Copy(localStoreCurDDocFileName, _LocalStoreCurDDocFileName, true);
            }


            /// <summary>
            /// Copies each listed package file from the working directory into temp storage, then
            /// reloads the document from temp storage once. Each id must have package info in the
            /// document, since defInfo is used without a check.
            /// </summary>
            [ComVisible(true)]
            public void SyncTempDirectory(IEnumerable<Guid> packageIds)
            {
                OnDebugMessage("TeamController:SyncTemp selective " + packageIds.Count());
                foreach (Guid packageId in packageIds)
                {
                    PackageInfo defInfo = _DocumentFile.Document.GetPackageInfo(packageId);
                    string packageWorkingDir = GetPackageWorkingDirFileName(packageId);

                    string destPath = _DocumentFile.GetPackageFileName(packageId, defInfo.PackageTypeName);
                    string packageFile = _DocumentFile.GetPackageFileName(packageId, defInfo.PackageTypeName);

                    // packageDir is the folder part of the destination path. It is created before
                    // the copy because File.Copy needs the folder to exist, and CreateDirectory
                    // does nothing when the folder is already there.
                    string packageDir = packageFile.Substring(0, (packageFile.LastIndexOf(SEP)));
                    string packagedirdir = packageDir.Substring(0, (packageDir.LastIndexOf(SEP)));
                    if (!Directory.Exists(packagedirdir))
                    {
                        Directory.CreateDirectory(packageDir);
                    }
                    else
                    {
                        Directory.CreateDirectory(packageDir);
                    }
                    File.Copy(packageWorkingDir, destPath, true);
                }
                // A single reload after all copies, rather than one per package.
                _DocumentFile.LoadFromTempStorage(DocumentChangeAction.Refresh, false, false);

            }

            /// <summary>
            /// Writes the in-memory document to temp storage, then copies the current design
            /// document to the local store path, creating its folder first when missing.
            /// </summary>
            private void SaveDesignDocument()
            {

                _DocumentFile.SaveToTempStorage();

                string toTempDDocFileName = _CurrentDDocFileName;
                string localStoreCurDDocFileName = _LocalStoreCurDDocFileName;

                FileInfo fileInfo = new FileInfo(localStoreCurDDocFileName);
                if (!Directory.Exists(fileInfo.DirectoryName))
                {
                    fileInfo.Directory.Create();
                }

                File.Copy(toTempDDocFileName, localStoreCurDDocFileName, true);
            }

            /// <summary>
            /// Resets the reference copy from the working copy design document. A locally modified
            /// working copy is reverted first, so the reference copy matches the reverted file and
            /// not local edits.
            /// </summary>
            private void UpdateRefDDoc()
            {
                TeamPackageInfo wdocDDocInfo = GetTeamPackageInfo(_DocumentFile.Document.PackageId);
                if (wdocDDocInfo.IsModified) // local repository maintains the references  copy of the design document.
                {
                    Repository.Revert(new AxUri(_WorkingCopyDDocFileName));
                }
                File.Copy(_WorkingCopyDDocFileName, _RefDDocFileName, true);
            }

            /// <summary>
            /// Creates the reference copy only when none exists. Only in that case is the working
            /// copy design document reverted and copied; an existing reference copy is left as it
            /// is.
            /// </summary>
            private void MakeRefDDoc()
            {
                if (!File.Exists(_RefDDocFileName))
                {
                    Repository.Revert(new AxUri(_WorkingCopyDDocFileName));
                    File.Copy(_WorkingCopyDDocFileName, _RefDDocFileName, true);
                }
            }



        } // TeamController
    } // DocumentFile

} // Quaratia.DocumentModel.Saving
