/*
 * Keeps a team project's revision-controlled working directory, the document's temp directory and
 * the in-memory design document in step, and handles the team project file, version upgrades,
 * history and export. Files move in two directions: SyncWorkingDirectory copies package files from
 * temp storage into the working copy, while SyncTempDirectory and LoadTeamFile mirror the working
 * copy back into temp and reload the document from it. Most methods share the same state:
 * _WorkingDirUri, _DocumentFile._TempDirectory, _ProviderUri and the Repository provider. Several
 * methods release the document file lock or the DO_NOT_EDIT lock first and take it again at the
 * end, so the order of steps matters.
 */
namespace Quaratia.DocumentModel.Saving
{
    using Quaratia.DocumentModel.Saving.Packaging;
    using Quaratia.DocumentModel.Saving.Team;
    using Quaratia.International;
    using Quaratia.IO;
    using Quaratia.Linq;
    using System.Linq;
    using Quaratia.Linq.Collections;
    using Quaratia.Platform;
    using Quaratia.Platform.Storage;
    using Quaratia.Platform.Storage.RevisionTracking;
    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Wintellect.PowerCollections;

    public partial class DocumentFile
    {
        public partial class TeamController
        {
            #region Working Directory Synchronization

            /// <summary>
            /// Exposed to COM. Pushes the listed packages, plus every package kept in memory, from
            /// temp storage into the working copy, overwriting what is there.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void SyncWorkingDirectory(IEnumerable<Guid> packageIds)
            {
                // The sequence is enumerated several times (Count, IsEmpty, Union), so callers
                // should pass a sequence that gives the same items each time it is read.
                OnDebugMessage("TeamController:SyncWC selective " + packageIds.Count());
                // The design document is saved and storage is cleaned even when the list turns out
                // to be empty; only the per-package copy is skipped.
                SaveDesignDocument();
                _DocumentFile.CleanUpStorage();
                if (packageIds.IsEmpty()) return;

                // Also sync anything that is alwasy in memory
                var dependentIds = _DocumentFile.GetMemoryRetainedPackageIds();
                // Union drops duplicates, so a package that is both requested and memory-retained
                // is copied once.
                foreach (Guid pkgId in packageIds.Union(dependentIds))
                {
                    // Assumes every id has a PackageInfo; an unknown id gives a null info and
                    // fails when its type name is read on the next lines.
                    PackageInfo info = _DocumentFile.Document.GetPackageInfo(pkgId);
                    // wc is the package's path inside the working copy and temp is its path in
                    // temp storage; the copy below goes from temp to wc.
                    string wc = GetPackageWorkingDirFileName(pkgId);
                    string temp = _DocumentFile.GetPackageFileName(pkgId, info.PackageTypeName);
                    FileInfo iTemp = new FileInfo(wc);
                    // A new package's folder may not exist in the working copy yet, and File.Copy
                    // does not create folders.
                    if (!Directory.Exists(iTemp.DirectoryName))
                        Directory.CreateDirectory(iTemp.DirectoryName);
                    // A package with no temp file yet gets a blank file, so the working copy still
                    // receives an entry for it.
                    if (!File.Exists(temp))
                        WriteBlankFile(temp);
                    File.Copy(temp, wc, true);
                }
            }

            /// <summary>
            /// Exposed to COM. Makes the temp directory mirror the whole working copy and then
            /// reloads the document from temp with the given change action.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void SyncTempDirectory(bool skipDesignDocument, DocumentChangeAction action)
            {
                OnDebugMessage("TeamController:SyncTemp whole");
                // Deletes first, copies second: SyncDirectory removes temp entries that no longer
                // exist in the working copy, then CopyDirectory overwrites or adds the rest.
                // Copying alone would leave stale packages behind.
                SyncDirectory(null, _WorkingDirUri.LocalPath, _DocumentFile._TempDirectory,
                              skipDesignDocument, false);
                CopyDirectory(_WorkingDirUri.LocalPath, _DocumentFile._TempDirectory, skipDesignDocument, false);
                _DocumentFile.LoadFromTempStorage(action, true, false);
            }

            /// <summary>
            /// Appends one (package id, action) pair for each id, in input order.
            /// </summary>
            private void AddTeamPackageActions(IEnumerable<Guid> packageIds, TeamPackageAction action)
            {
                foreach (Guid pkgId in packageIds)
                    _TeamPackageActions.Add(new AxPair<Guid, TeamPackageAction>
                        { First = pkgId, Second = action });
            }

            /// <summary>
            /// FileMode.Truncate needs the file to exist already and empties it, so this overwrites
            /// an existing package file and throws if there is none.
            /// </summary>
            private void SavePackageToPath(PackageObject pkg, string path)
            {
                FileStream stream = new FileStream(path, FileMode.Truncate);
                MultiStore store = new MultiStore(stream, PackageStoreAccessMode.Write);
                // The serialized package goes into a single part named "package" inside the
                // multi-part store.
                Stream fstr1 = store.CreatePart("package");
                PackagePersistenceContext context = new PackagePersistenceContext(pkg);
                context.PackageStore = store;
                // SaveExternally is true here for a standalone package file, unlike SaveTeamFile,
                // which sets it to false.
                context.SaveExternally = true;
                Dictionary<ObjectDependency, object> dependentCache;
                // The dependent-object cache handed back by SaveObjectData is not used after this
                // call.
                context.SaveObjectData(out dependentCache);
                _DocumentFile.DebugCheckPackage(context, pkg);
                BinaryPersistenceIO.Save(context, fstr1);
                // The part stream is closed before the store, so its data is in place when the
                // store writes out.
                fstr1.Close();
                store.Close();
            }

            /// <summary>
            /// Walks dest and removes whatever has no counterpart in src: files missing from src
            /// are deleted, and subfolders missing from src are removed with their contents. When
            /// syncWorking is true nothing is deleted and only the recursion happens.
            /// </summary>
            private static void SyncDirectory(IRevisionTrackingProvider repository, string src, string dest,
                                              bool skipDesignDocument, bool syncWorking)
            {
                DirectoryInfo destDir = new DirectoryInfo(dest);
                foreach (FileSystemInfo entry in destDir.GetFileSystemInfos())
                {
                    string srcPath = Path.Combine(src, entry.Name);
                    string destPath = Path.Combine(dest, entry.Name);
                    if (entry is FileInfo)
                    {
                        // Example: if dest holds a.pkg and src does not, a.pkg is deleted unless
                        // syncWorking is set.
                        if (!File.Exists(srcPath) && !syncWorking)
                            File.Delete(destPath);
                    }
                    else if (!destPath.Contains(".svn") && !srcPath.Contains(".svn"))
                    {
                        // With skipDesignDocument, any folder whose path contains "DesignDocument"
                        // is left as it is, contents included.
                        if (skipDesignDocument && destPath.Contains("DesignDocument"))
                            continue;
                        if (!Directory.Exists(srcPath))
                        {
                            DirectoryInfo destSubDir = new DirectoryInfo(destPath);
                            if (!syncWorking)
                            {
                                // Attributes are cleared first because a recursive delete throws
                                // on read-only entries.
                                MakeEverythingNormal(destPath);
                                destSubDir.Delete(true);
                            }
                        }
                        else
                        {
                            SyncDirectory(repository, srcPath, destPath, skipDesignDocument, syncWorking);
                        }
                    }
                }
            }

            /// <summary>
            /// Sets every file and folder under path, at any depth, to FileAttributes.Normal, which
            /// clears read-only and other flags. The path itself is not changed.
            /// </summary>
            private static void MakeEverythingNormal(string path)
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                foreach (FileSystemInfo entry in dir.GetFileSystemInfos())
                {
                    entry.Attributes = FileAttributes.Normal;
                    if (entry is DirectoryInfo)
                        MakeEverythingNormal(Path.Combine(path, entry.Name));
                }
            }

            /// <summary>
            /// Recursively copies src into dest, overwriting files and creating folders as needed.
            /// It only adds and overwrites; removing stale entries is left to SyncDirectory.
            /// </summary>
            private static void CopyDirectory(string src, string dest, bool skipDesignDocument, bool copysvnfolders)
            {
                DirectoryInfo srcDir = new DirectoryInfo(src);
                foreach (FileSystemInfo entry in srcDir.GetFileSystemInfos())
                {
                    string destPath = Path.Combine(dest, entry.Name);
                    if (entry is FileInfo)
                    {
                        string fullName = entry.FullName;
                        // A file whose full path contains "rppkg" is copied only if the path also
                        // ends with "rppkg". Example: x.rppkg is copied, x.rppkg.tmp is skipped,
                        // notes.txt is copied.
                        if (!fullName.Contains("rppkg") || fullName.EndsWith("rppkg"))
                            File.Copy(entry.FullName, destPath, true);
                    }
                    else if (copysvnfolders || !destPath.EndsWith(".svn"))
                    {
                        // The same DesignDocument rule as SyncDirectory, so callers can bring that
                        // folder over separately.
                        if (skipDesignDocument && destPath.Contains("DesignDocument"))
                            continue;
                        Directory.CreateDirectory(destPath);
                        CopyDirectory(entry.FullName, destPath, skipDesignDocument, copysvnfolders);
                    }
                }
            }

            #endregion

            /// <summary>
            /// A SiteTreeMap gives its page ids. Any other map is cast to MasterTreeMap, so a map
            /// of another type throws InvalidCastException.
            /// </summary>
            private static List<Guid> GetMapValueGuidList(TreeMap treemap)
            {
                if (treemap is SiteTreeMap)
                    return ((SiteTreeMap)treemap).PageGuids;
                return ((MasterTreeMap)treemap).FolderOrMasterGuids;
            }

            /// <summary>
            /// Exposed to COM. Writes the TeamData object to &lt;team
            /// root&gt;&lt;SEP&gt;&lt;project name&gt;.rpprj, copying the document settings into it
            /// first unless copySettings is false.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void SaveTeamFile(bool copySettings = true)
            {
                // The document file lock is released while the project file is written and taken
                // again at the end. An exception in between leaves it released.
                _DocumentFile.ReleaseFileLock();
                if (copySettings)
                    _TeamFile.DocumentSettings = _DocumentFile.DocumentSettings;
                PackagePersistenceContext context = new PackagePersistenceContext(_TeamFile);
                context.SaveExternally = false;
                context.SaveObjectData();
                // Create empties an existing file, so a shorter new file leaves no old trailing
                // bytes in place.
                Stream stream = File.Create(_TeamFileRoot + SEP + _TeamFile.ProjectName + ".rpprj");
                BinaryPersistenceIO.Save(context, stream);
                stream.Close();
                _DocumentFile.LockFile();
            }

            /// <summary>
            /// Exposed to COM. Opens a team project: it rebuilds the temp directory from the local
            /// DesignDocument store and the working copy, loads storage, reads the .rpprj into
            /// _TeamFile, then reloads the document. It returns false with errorMessage set on a
            /// read-only file, a cancelled load or a failed storage load.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public bool LoadTeamFile(string projectFileName, out string errorMessage)
            {
                FileInfo projectFile = new FileInfo(projectFileName);
                if (AxExtentions.IsReadOnly(projectFile))
                {
                    errorMessage = Local.GetString("This file is marked read only and cannot be opened.");
                    return false;
                }

                FileLoadCancelEventArgs loadArgs = new FileLoadCancelEventArgs(projectFileName);
                // Handlers of the before-load event can veto the load; their message becomes
                // errorMessage.
                _DocumentFile.OnBeforeFileLoaded(loadArgs);
                if (loadArgs.Cancel)
                {
                    errorMessage = loadArgs.CancelMessage;
                    return false;
                }

                // The working copy's provider URI is found from the DO_NOT_EDIT\SVN folder next to
                // the project file.
                string svnPath = SEP + "DO_NOT_EDIT" + SEP + "SVN";
                // The previous storage and file name are kept so that a failed storage load can
                // restore them below.
                IStorageProvider previousStorage = _DocumentFile._TempStorage;
                string previousFileName = _DocumentFile._FileName;
                _DocumentFile.ReleaseFileLock();
                _DocumentFile.FileName = projectFileName;
                PopulateTeamPathProperties(projectFile.DirectoryName,
                    Repository.GetProviderUri(new AxUri(projectFile.DirectoryName + svnPath)).ToString());
                _DocumentFile._TempStorage = AxPlatform.PlatformServices.CreateStorageProvider(_DocumentFile.FileLockingEnabled);
                // DesignDocument comes from the local store, and the working-copy sync and copy
                // that follow skip it, so the working copy never overwrites or deletes it in temp.
                CopyDirectory(_LocalStoreUri.LocalPath + SEP + "DesignDocument",
                              _DocumentFile._TempDirectory + SEP + "DesignDocument", false, false);
                bool skipDesignDocument = true;
                SyncDirectory(null, _WorkingDirUri.LocalPath, _DocumentFile._TempDirectory, skipDesignDocument, false);
                CopyDirectory(_WorkingDirUri.LocalPath, _DocumentFile._TempDirectory, skipDesignDocument, false);

                // A null version means the storage could not be loaded; errorMessage has been
                // filled by LoadStorage.
                Version savedVersion = _DocumentFile._TempStorage.LoadStorage(new AxUri(_DocumentFile._TempDirectory), out errorMessage);
                if (savedVersion == null)
                {
                    // Only the storage provider and file name are put back and the lock is
                    // retaken; the team path properties set above keep their new values.
                    _DocumentFile._TempStorage = previousStorage;
                    _DocumentFile._FileName = previousFileName;
                    _DocumentFile.LockFile();
                    return false;
                }
                _DocumentFile._SavedVersion = savedVersion;

                Stream projectStream = File.OpenRead(projectFileName);
                // The project file is deserialized against the document's legacy base DPI, and its
                // object graph is built in order: create objects, resolve references, then
                // BeginLoad and FinishLoad.
                PackagePersistenceContext context = (PackagePersistenceContext)BinaryPersistenceIO.Load(projectStream, _DocumentFile.Document.LegacyDocumentBaseDPI);
                context.CreateObjects(_DocumentFile.Document);
                PackagePersistenceContext.LoadAndProcessObjectReferences(context, false);
                context.BeginLoad();
                context.FinishLoad();
                // The root object of the project file is the team data.
                _TeamFile = (TeamData)context.RootObject;
                projectStream.Close();

                // The document is reloaded from the freshly built temp directory only after the
                // team data is in place.
                _DocumentFile.LoadFromTempStorage(DocumentChangeAction.FileLoad, true, false);
                _DocumentFile.LockFile();
                return true;
            }

            /// <summary>
            /// Exposed to COM. Gives one name per id, in input order, with the text "null" for ids
            /// the given document does not know.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public string[] DebugGetPkgNames(IEnumerable<Guid> pkgIds, DesignDocument doc)
            {
                List<string> names = new List<string>();
                foreach (Guid pkgId in pkgIds)
                {
                    PackageInfo pkgInfo = doc.GetPackageInfo(pkgId);
                    names.Add(pkgInfo == null ? "null" : pkgInfo.PackageName);
                }
                return names.ToArray();
            }

            /// <summary>
            /// Exposed to COM. Builds a report on how the design document changed for a commit of
            /// commitIds. It also lists packages outside commitIds that have to go with the commit.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void PrepCommitDesignDocument(IEnumerable<Guid> commitIds,
                                              out DocumentSyncReport dDocSyncReport)
            {
                OnDebugMessage("TeamController:PrepCommitDDoc " + commitIds.Count());

                dDocSyncReport = new DocumentSyncReport();
                var allpkgids = new List<Guid>();
                string cacheFile = _CurrentDDocFileName;
                var DDoc = _DocumentFile.Document;
                GetTeamPackageInfo(DDoc.PackageId);

                // The inner report's change flags and deleted infos are copied over field by
                // field; its dependent list is merged with more ids below rather than copied.
                DocumentSyncReport innerReport = SyncDesignDocumentForCommit(commitIds);
                dDocSyncReport.DPIModified = innerReport.DPIModified;
                dDocSyncReport.DeletedPackageInfos = innerReport.DeletedPackageInfos;
                dDocSyncReport.SitemapModified = innerReport.SitemapModified;
                dDocSyncReport.MasterListModified = innerReport.MasterListModified;
                dDocSyncReport.GeneratorListModified = innerReport.GeneratorListModified;
                dDocSyncReport.PackageInfosModified = innerReport.PackageInfosModified;
                dDocSyncReport.GuidesModified = innerReport.GuidesModified;

                allpkgids.AddRange(innerReport.AddedDependentPackageIds);

                // Memory-retained packages join the list only when they can be checked in and are
                // modified.
                foreach (Guid pkgId in _DocumentFile.GetMemoryRetainedPackageIds())
                {
                    var teamInfo = GetTeamPackageInfo(pkgId);
                    if (teamInfo.CanCheckIn && teamInfo.IsModified)
                        allpkgids.Add(pkgId);
                }
                // The set drops duplicates, and the requested ids are then removed. Example:
                // dependents {B, C}, modified retained {C, D} and commitIds {B} give {C, D}.
                var depAndParentPackageIds = new Set<Guid>(allpkgids);
                depAndParentPackageIds.RemoveMany(commitIds);
                dDocSyncReport.AddedDependentPackageIds = depAndParentPackageIds;
            }

            /// <summary>
            /// Grows the id set until it stops changing. Each round adds, for every id, the
            /// dependencies gathered by AddDependentPagesAndMasters and then the parent packages of
            /// all ids found so far. It returns only the ids that were not in the input.
            /// </summary>
            private IEnumerable<Guid> GetDependentAndParentPackages(IEnumerable<Guid> pkgIds)
            {
                Set<Guid> pset = new Set<Guid>(pkgIds);
                Set<Guid> retSet = pset.Clone();
                while (true)
                {
                    Set<Guid> tempSet = new Set<Guid>();
                    foreach (Guid id in retSet)
                    {
                        tempSet.Add(id);
                        AddDependentPagesAndMasters(id, tempSet);
                    }
                    foreach (Guid id in tempSet.Clone())
                        tempSet.AddMany(GetAllParentPackageIds(id));
                    // tempSet always holds every id of retSet, so the same count means nothing new
                    // was added and the set is complete.
                    if (tempSet.Count == retSet.Count)
                    {
                        return retSet.Difference(pset);
                    }
                    retSet = tempSet;
                }
            }

            /// <summary>
            /// The packages above the page or master in its tree, nearest first; master folders
            /// are skipped.
            /// </summary>
            private IEnumerable<Guid> GetAllParentPackageIds(Guid pkgId)
            {
                // The package is looked up in the sitemap first and then in the master map, and
                // map stays set to whichever tree held it, for the parent lookups below.
                List<Guid> parentIds = new List<Guid>();
                TreeMap map = _DocumentFile.Document.Sitemap;
                Node node = map.GetNodeFromValueId(pkgId);
                if (node == null)
                {
                    map = _DocumentFile.Document.MasterMap;
                    node = map.GetNodeFromValueId(pkgId);
                }
                // An id found in neither tree has no parents, and an empty list is returned.
                if (node == null)
                    return parentIds;
                // Climbs up to, but not including, the tree's root node.
                for (Node parent = node.ParentNode; !parent.IsRootNode; parent = parent.ParentNode)
                {
                    Guid parentId = map.GetObjectAsGuidFromNode(parent);
                    if (_DocumentFile.Document.GetPackageInfo(parentId) != null)
                        parentIds.Add(parentId);
                }
                return parentIds;
            }

            /// <summary>
            /// Adds the ids of package dependencies, strong or weak, to allDepIds; other dependency
            /// types are ignored. Ids already in the set are not added again.
            /// </summary>
            private void AddDependentPagesAndMasters(Guid pkgId, Set<Guid> allDepIds)
            {
                PackageInfo pkgInfo = _DocumentFile.Document.GetPackageInfo(pkgId);
                foreach (var dep in pkgInfo.Dependencies)
                {
                    if (dep.DependencyType == ObjectDependencyType.StrongPackage || dep.DependencyType == ObjectDependencyType.WeakPackage)
                    {
                        if (!allDepIds.Contains(dep.DependencyId))
                        {
                            allDepIds.Add(dep.DependencyId);
                            AddDependentPagesAndMasters(pkgId, allDepIds);
                        }
                    }
                }
            }

            #region Version/Upgrade Functionalty

            /// <summary>
            /// Replaces every .version file in the temp directory with one named after the running
            /// assembly's version, using the default-settings versionheader file as its content.
            /// </summary>
            private void CopyVersionFile()
            {
                // delete old headers
                DirectoryInfo ptrDir = new DirectoryInfo(_DocumentFile._TempDirectory);
                foreach (FileInfo file in ptrDir.GetFilesWithExtension(".version").ToList())
                {
                    // Attributes are cleared so read-only version files can still be deleted.
                    file.Attributes = FileAttributes.Normal;
                    file.Delete();
                }

                // Copy over version file
                Version version = Assembly.GetExecutingAssembly().GetName().Version;
                string versionFile = SEP + "{0}.{1}.{2}.{3}.version";
                versionFile = string.Format(versionFile, version.Major, version.Minor, version.Build, version.Revision);
                File.Copy(AxPlatform.ApplicationFiles.DefaultSettingsPath + SEP + "versionheader",
                    _DocumentFile._TempDirectory + versionFile, true);
            }

            /// <summary>
            /// Exposed to COM. Marks the shared folder as being at this application's version by
            /// placing a new .version file and the Word specification generator folder in it and
            /// committing them. With convertWholeProject it commits the whole working copy instead.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void UpgradeSharedFolder(bool convertWholeProject)
            {
                string versionFile =
                    Assembly.GetExecutingAssembly().GetName().Version.ToString() + ".version";

                AxUri newVersion = new AxUri(_WorkingDirUri.LocalPath + SEP + versionFile);

                // The temp copy must exist before the working-copy copy below reads from it.
                CopyVersionFile();

                // Check to see if there is an existing version file
                var existingVersionFiles = Quaratia.IO.GetFiles.WithExtensionFromDir(_WorkingDirUri.LocalPath, ".version").ToArray();
                // Only the first version file found is checked; if its name differs from the
                // current one it is deleted from the repository.
                if (existingVersionFiles.Length >= 1 && existingVersionFiles[0] != newVersion.LocalPath)
                {
                    // delete it
                    Repository.Delete(new AxUri(existingVersionFiles[0]));
                }

                // Copy it into the working directory
                if (!File.Exists(versionFile))
                {
                    File.Copy(_DocumentFile._TempDirectory + SEP + versionFile, newVersion.LocalPath, true);
                }

                List<AxUri> updateTargets = new List<AxUri>();

                // Check for a word specification generator folder
                AxUri wordSpecGenFolderUri = new AxUri(_WorkingDirUri.LocalPath + SEP + "Quaratia:Word2007SpecificationGeneratorConfiguration".Substring("Quaratia:Word2007SpecificationGeneratorConfiguration".IndexOf(":") + 1));

                if (!Directory.Exists(wordSpecGenFolderUri.LocalPath))
                {
                    Directory.CreateDirectory(wordSpecGenFolderUri.LocalPath);
                    updateTargets.Add(wordSpecGenFolderUri);
                }
                else
                {
                    // A folder that already exists is still committed when the repository reports
                    // it as New, meaning not yet versioned.
                    var wcstate = Repository.GetSingleStatus(wordSpecGenFolderUri, false);
                    if (wcstate.LocalState == RepositoryItemState.New)
                    {
                        updateTargets.Add(wordSpecGenFolderUri);
                    }
                }

                if (convertWholeProject)
                {
                    // Save pages, packages, and all their data
                    SaveDesignDocument();
                    // The whole project is saved and added recursively, and every package is
                    // locked before the commit.
                    _DocumentFile.Save();
                    Repository.Add(_WorkingDirUri, true);

                    var pkgIds = new List<Guid>();
                    foreach (PackageInfo info in _DocumentFile.Document.GetAllPackageInfos())
                        pkgIds.Add(info.PackageId);
                    LockPackage(pkgIds, Local.GetString("Shared Folder upgrade"), true);

                    Repository.Commit(new AxUri[] { _WorkingDirUri }, _WorkingDirUri,
                        string.Format(Local.GetString("Upgraded Shared Project to {0}"), Assembly.GetExecutingAssembly().GetName().Version), true);
                }
                else
                {
                    // Only the version file and the generator folder are added; the commit covers
                    // updateTargets, which includes the version file and, when it is new, the
                    // folder.
                    Repository.Add(newVersion, true);
                    Repository.Add(wordSpecGenFolderUri, true);
                    updateTargets.Add(newVersion);

                    Repository.Commit(updateTargets, _WorkingDirUri,
                        string.Format(Local.GetString("Upgraded Shared Project to {0}"), Assembly.GetExecutingAssembly().GetName().Version), true);
                }
            }

            #endregion       

            [System.Runtime.InteropServices.ComVisible(true)]
            public void SyncDesignDocument(bool syncSiteMap, bool syncMasterMap, bool syncGenerators)
            {
            }

            /// <summary>
            /// Exposed to COM. Lazy: each package's info is fetched only when the result is
            /// enumerated.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public IEnumerable<TeamPackageInfo> GetTeamPackageInfo(IEnumerable<Guid> packageIds)
            {
                foreach (Guid pkgId in packageIds)
                    yield return GetTeamPackageInfo(pkgId);
            }

            /// <summary>
            /// Exposed to COM. Splits the ids by IsNew, keeping input order: new packages go to
            /// notVersionedOut and all others are returned.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public IEnumerable<Guid> GetVersionedPackageId(IEnumerable<Guid> packageIds, out IEnumerable<Guid> notVersionedOut)
            {
                List<Guid> versionedList = new List<Guid>();
                List<Guid> notVersionedList = new List<Guid>();

                foreach (Guid pkgId in packageIds)
                {
                    var info = GetTeamPackageInfo(pkgId);
                    if (info.IsNew)
                        notVersionedList.Add(pkgId);
                    else
                        versionedList.Add(pkgId);
                }
                notVersionedOut = notVersionedList;
                return versionedList;
            }

            #region Other Helper Functions

            /// <summary>
            /// Exposed to COM. True only when the provider reports Online for the current provider
            /// URI.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public bool IsRepositoryOnline()
            {
                return Repository.Availability(this._ProviderUri) == RevisionProviderState.Online;
            }

            #endregion

            #region Temp Functions to get things working

            /// <summary>
            /// The working-copy path is the working directory plus the package's relative zip path
            /// as given by GetPackageZipPath.
            /// </summary>
            private string GetPackageWorkingCopyFileName(PackageInfo pkgInfo)
            {
                string packageZipFilePath = DocumentFile.GetPackageZipPath(pkgInfo.PackageId, pkgInfo.PackageTypeName);
                string packageZipPath = _WorkingDirUri.LocalPath
                    + SEP + packageZipFilePath;
                return packageZipPath;
            }

            /// <summary>
            /// Needs an id with a PackageInfo; a null info fails inside
            /// GetPackageWorkingCopyFileName.
            /// </summary>
            private string GetPackageWorkingDirFileName(Guid pageFragmentId)
            {
                PackageInfo pkgInfo = _DocumentFile.Document.GetPackageInfo(pageFragmentId);
                return GetPackageWorkingCopyFileName(pkgInfo);
            }

            #endregion

            /// <summary>
            /// Exposed to COM. Gives the history of the whole project at the current provider URI.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public IEnumerable<UriRevisionInfo> GetProjectHistory()
            {
                return Repository.GetHistory(_ProviderUri);
            }

            /// <summary>
            /// Exposed to COM. Gives history for any resource between two revision tags, passed
            /// straight to the repository.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public IEnumerable<UriRevisionInfo> GetProjectHistory(AxUri resourcePath, string startRevisionTag, string endRevisionTag)
            {
                return Repository.GetHistory(resourcePath, startRevisionTag, endRevisionTag);
            }

            /// <summary>
            /// Deletes zero-length files at any depth, and deletes a folder only if it was already
            /// empty when listed. A folder emptied during this pass is kept, and a non-empty
            /// starting folder is never deleted.
            /// </summary>
            private void PruneEmptyFilesAndDirs(DirectoryInfo dir)
            {
                FileSystemInfo[] entries = dir.GetFileSystemInfos();
                if (entries.Length == 0)
                {
                    dir.Delete();
                    return;
                }
                foreach (FileSystemInfo entry in entries)
                {
                    if (entry is DirectoryInfo)
                    {
                        PruneEmptyFilesAndDirs((DirectoryInfo)entry);
                    }
                    else if (entry is FileInfo)
                    {
                        FileInfo file = (FileInfo)entry;
                        if (file.Length == 0)
                            file.Delete();
                    }
                }
            }

            /// <summary>
            /// Exposed to COM. Zips either the live temp directory ("Current") or a fresh export of
            /// the given revision, then copies the zip to destRPFileName. The instance temp folder
            /// is unlocked for the duration and relocked in finally, even on failure.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void ExportProjectToRPFile(AxUri providerPath, string revisionTag, string destRPFileName)
            {
                AxPlatform.PlatformServices.ApplicationFiles.UnlockInstanceTempFolder();
                try
                {
                    string exportDir = "";
                    if (revisionTag == "Current")
                    {
                        // For "Current" the pruning below acts on the live temp directory itself.
                        exportDir = _DocumentFile._TempDirectory;
                    }
                    else
                    {
                        exportDir = AxPlatform.CreateRandomFolder(null);
                        Repository.Export(providerPath, new AxUri(exportDir), revisionTag);
                    }
                    PruneEmptyFilesAndDirs(new DirectoryInfo(exportDir));

                    DirectoryInfo exportDirInfo = new DirectoryInfo(exportDir);
                    // The zip is built next to the export folder, not inside it, so it does not
                    // include itself. The "N" format gives 32 hex digits with no dashes.
                    string zipFileName = exportDirInfo.Parent.FullName + SEP + Guid.NewGuid().ToString("N") + ".rp";
                    if (File.Exists(zipFileName))
                        File.Delete(zipFileName);

                    FastZip zip = new FastZip();
                    // The export folder is zipped recursively with an empty file filter.
                    zip.CreateZip(zipFileName, exportDir, true, "");

                    // The zip is reopened and its first entry header is read before the copy.
                    FileStream zipStream = File.OpenRead(zipFileName);
                    ZipInputStream zipInput = new ZipInputStream(zipStream);
                    zipInput.GetNextEntry();
                    zipInput.Close();

                    // The temporary zip is copied to the destination, overwriting any file there,
                    // and then deleted.
                    File.Copy(zipFileName, destRPFileName, true);
                    File.Delete(zipFileName);
                }
                finally
                {
                    AxPlatform.PlatformServices.ApplicationFiles.LockInstanceTempFolder();
                }
            }

            /// <summary>
            /// Exposed to COM. The DO_NOT_EDIT lock is released before the working copy is
            /// relocated and taken again once _ProviderUri points at the new location.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public void RelocateProvider(AxUri newProviderPath)
            {
                ReleaseDntLock();
                Repository.Relocate(newProviderPath, _WorkingDirUri);
                _ProviderUri = newProviderPath;
                LockDntFolder();
            }

            /// <summary>
            /// Exposed to COM. Reads the provider's version from the name of the first .version
            /// file it lists. When the application is older than the provider, messageStream
            /// carries that file's head content; otherwise it is empty.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public Version GetProviderVersion(AxUri providerPath, out Stream messageStream)
            {
                Version providerVersion = new Version();
                foreach (AxUri item in Repository.ListContents(providerPath))
                {
                    if (item.ToString().EndsWith(".version"))
                    {
                        string versionText = item.Segments[item.Segments.Length - 1];
                        // Example: a last segment of "2.5.0.1.version" gives the version 2.5.0.1.
                        Match match = Regex.Match(versionText, "(\\d+\\.\\d+\\.\\d+\\.\\d+)");
                        versionText = match.Groups[1].Value;
                        providerVersion = new Version(versionText);
                        Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
                        if (appVersion < providerVersion)
                            Repository.ExportFileToStream(item, out messageStream, RevisionTag.Head);
                        else
                            messageStream = new MemoryStream();
                        return providerVersion;
                    }
                }
                // With no version file, messageStream is null and the result is the default
                // Version, 0.0.
                messageStream = null;
                return providerVersion;
            }

            /// <summary>
            /// Runs the helper over the working copy twice. The first list of items is updated from
            /// the repository; then the list is built again after that update and each item in it
            /// is deleted from the repository.
            /// </summary>
            private void CleanUpWorkingDirectory()
            {
                List<AxUri> items = new List<AxUri>();
                CleanUpWorkingDirectoryHelper(new DirectoryInfo(_WorkingDirUri.LocalPath), items);
                Repository.Update(_WorkingDirUri, items);

                items = new List<AxUri>();
                CleanUpWorkingDirectoryHelper(new DirectoryInfo(_WorkingDirUri.LocalPath), items);
                foreach (AxUri item in items)
                    Repository.Delete(item);
            }
        }
    }
}
