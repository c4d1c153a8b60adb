/*
 * Merges the team-shared copy of a design document into the local one as a three-way merge, and
 * finds orphaned package files and checked-out packages. SyncDesignDocument loads a local copy, an
 * incoming copy and a base copy, then applies each incoming change only where the local copy still
 * matches the base. It does this for the page map, the master map, generator configurations, DPI,
 * ruler guides and package infos. The tree helpers add nodes first, then MoveNodes repositions
 * them using MoveChildrenOfDeleteItems, MoveNodesSameParent and MoveNodesDifferentParent.
 * Checked-out package ids, collected by GetCheckedOutDeletablePackages, protect local work from
 * removal and overwrite.
 */
using System;
using System.IO;
using System.Security;
using System.IO.Packaging;
using System.Collections.Generic;

using Quaratia.IO;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel.Saving.Packaging;
using Quaratia.DocumentModel.Saving.Team;
using Quaratia.Platform;
using System.Windows;
using System.Collections;
using Wintellect.PowerCollections;

using System.Windows.Markup;

using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    public partial class DocumentFile
    {

        public partial class TeamController
        {
            /// <summary>
            /// Skips a whole subtree when "Quaratia:" plus the folder name is listed exactly
            /// (case-sensitive) in _NO_CLEANUP_TYPENAMES. Hidden folders are not entered.
            /// </summary>
            private void CleanUpWorkingDirectoryHelper(DirectoryInfo info, List<AxUri> pathToDelete)
            {
                // Do not clean things up if the directory is flagged otherwise
                String typeTag = "Quaratia:" + info.Name;

                // Subfolders are walked before this folder's own files, so entries from deeper
                // folders come before this folder's entries in pathToDelete.
                if (Array.IndexOf(_NO_CLEANUP_TYPENAMES, typeTag) >= 0) return;

                // Recurs into directories
                foreach (DirectoryInfo dinfo in info.GetDirectories())
                {
                    // Don't recur into hidden directories (aka, TSVN, .svn, and other SVN goodness)
                    if ((dinfo.Attributes & FileAttributes.Hidden) == 0) 
                        CleanUpWorkingDirectoryHelper(dinfo, pathToDelete);
                }
                
                // Check all rppkgs and rppkg directories to make sure they are in the document
                foreach (FileInfo finfo in GetFiles.GetFilesWithExtension(info, ".rppkg", false))
                {
                    // Replace removes every occurrence of ".rppkg" in the name, not just the
                    // suffix, so a file named "<guid>.rppkg" yields "<guid>".
                    String currentId = finfo.Name.Replace(".rppkg", "");

                    // A file name that is not a GUID string makes the Guid constructor throw
                    // FormatException, which ends the whole walk.
                    Guid id = new Guid(currentId);

                    // The id is checked against the live document held by _DocumentFile, not
                    // against a copy loaded from disk.
                    PackageInfo packageInfo = _DocumentFile.Document.GetPackageInfo(id);
                    if (packageInfo == null)
                    {
                        // Both the package file and the folder being scanned are queued, so a
                        // folder holding several orphaned packages is added once per package.
                        pathToDelete.Add(new AxUri(finfo.FullName));
                        pathToDelete.Add(new AxUri(finfo.Directory.FullName));
                    }
                }
            }


            /// <summary>
            /// Exposed to COM clients; it maps the set of checked-out page, master and generator
            /// configuration ids to their team package infos.
            /// </summary>
            [ComVisible(true)]
            public IEnumerable<Team.TeamPackageInfo> GetCheckedOutPackageInfo()
            {
                return GetTeamPackageInfo(GetCheckedOutDeletablePackages(_DocumentFile.Document));
            }

            [ComVisible(true)]
            public static void DebugPrintDocument(DesignDocument dDoc, string header)
            {
            }

            /// <summary>
            /// Paths name three copies: cur is the local file that is edited and written back, new
            /// is the incoming team copy, and old is the common base. The rule throughout is that a
            /// local change against old wins, and an unchanged local value takes the new one.
            /// checkedOutPagesMasters blocks removals and package info overwrites for packages
            /// checked out here.
            /// </summary>
            private void SyncDesignDocument(string curDDocFileName, string newDDocFileName, string oldDDocFileName, Set<Guid> checkedOutPagesMasters, IEnumerable<Guid> updatedPackages)
            {
                OnDebugMessage("SyncDesignDocument");
                DesignDocument dDocCur = (DesignDocument)LoadPackageFromPath(curDDocFileName);
                // The same file is loaded twice: dDocCur is edited in place, while dDocCurNoEdit
                // keeps the local state as loaded. This lets MoveNodes and DeleteNodes tell real
                // local moves from those made by this merge.
                DesignDocument dDocCurNoEdit = (DesignDocument)LoadPackageFromPath(curDDocFileName);
                DesignDocument dDocNew = (DesignDocument)LoadPackageFromPath(newDDocFileName);
                DesignDocument dDocOld = (DesignDocument)LoadPackageFromPath(oldDDocFileName);

                // Example: old 96, cur 96, new 120 sets cur to 120. If cur had been set locally to
                // 144, it stays 144.
                if (dDocCur.DocumentBaseDPI == dDocOld.DocumentBaseDPI)
                {
                    dDocCur.DocumentBaseDPI = dDocNew.DocumentBaseDPI;
                }

                // Adds run first, so nodes that are new upstream already exist in dDocCur when
                // MoveNodes builds its lookups. Moved nodes can then be placed after newly added
                // siblings.
                List<Guid> pageNodesAdded = AddNewNodes(dDocNew.Sitemap, dDocCur.Sitemap, dDocOld.Sitemap);
                // Passing false makes local rearrangements count: nodes that the local copy moved
                // away from the base are left where they are.
                List<Guid> pageNodesMoved = MoveNodes(dDocNew.Sitemap, dDocCur.Sitemap, dDocCurNoEdit.Sitemap, dDocOld.Sitemap, checkedOutPagesMasters, false);
                // Wrapping the result in a List forces the returned sequence to be enumerated
                // here, before the master map is touched.
                List<Guid> pageNodesRemoved = new List<Guid>(DeleteNodes(dDocNew.Sitemap, dDocCur.Sitemap, dDocCurNoEdit.Sitemap, dDocOld.Sitemap, checkedOutPagesMasters));
                IEnumerable<Guid> pageNodesRenamed = RenamedNodes(dDocNew.Sitemap, dDocCur.Sitemap, dDocOld.Sitemap);

                // The same four steps repeat for the master map, using the same checked-out set as
                // pages.
                List<Guid> masterNodesAdded = AddNewNodes(dDocNew.MasterMap, dDocCur.MasterMap, dDocOld.MasterMap);
                List<Guid> masterNodesMoved = MoveNodes(dDocNew.MasterMap, dDocCur.MasterMap, dDocCurNoEdit.MasterMap, dDocOld.MasterMap, checkedOutPagesMasters, false);
                List<Guid> masterNodesRemoved = new List<Guid>(DeleteNodes(dDocNew.MasterMap, dDocCur.MasterMap, dDocCurNoEdit.MasterMap, dDocOld.MasterMap, checkedOutPagesMasters));
                IEnumerable<Guid> masterNodesRenamed = RenamedNodes(dDocNew.MasterMap, dDocCur.MasterMap, dDocOld.MasterMap);

                List<Guid> statusChanged = new List<Guid>();
                AddTeamPackageActions(statusChanged, TeamPackageAction.StatusChanged);
                // Each id list is passed with the TeamPackageAction that names its kind of change;
                // master ids below use the same kinds.
                AddTeamPackageActions(pageNodesAdded, TeamPackageAction.Added);
                AddTeamPackageActions(pageNodesMoved, TeamPackageAction.Moved);
                AddTeamPackageActions(pageNodesRemoved, TeamPackageAction.Removed);
                AddTeamPackageActions(pageNodesRenamed, TeamPackageAction.Rename);

                AddTeamPackageActions(masterNodesAdded, TeamPackageAction.Added);
                AddTeamPackageActions(masterNodesMoved, TeamPackageAction.Moved);
                AddTeamPackageActions(masterNodesRemoved, TeamPackageAction.Removed);
                AddTeamPackageActions(masterNodesRenamed, TeamPackageAction.Rename);

                Set<Guid> dDocNewConfigIds = new Set<Guid>(dDocNew.GeneratorConfigPackageIds);
                Set<Guid> dDocCurConfigIds = new Set<Guid>(dDocCur.GeneratorConfigPackageIds);
                Set<Guid> dDocOldConfigIds = new Set<Guid>(dDocOld.GeneratorConfigPackageIds);
                // targetConfigIds collects configuration ids that became a default in either cur
                // or new since the base. These are re-added if missing and are never removed
                // below.
                Set<Guid> targetConfigIds = new Set<Guid>();

                // Example: if old's default prototype is A and cur's is B, then B is recorded; if
                // new's is C, then C is recorded too.
                if (dDocCur.DefaultPrototypeConfigPackageId != dDocOld.DefaultPrototypeConfigPackageId)
                {
                    targetConfigIds.Add(dDocCur.DefaultPrototypeConfigPackageId);
                }

                if (dDocCur.DefaultSpecConfigPackageId != dDocOld.DefaultSpecConfigPackageId)
                {
                    targetConfigIds.Add(dDocCur.DefaultSpecConfigPackageId);
                }

                if (dDocNew.DefaultPrototypeConfigPackageId != dDocOld.DefaultPrototypeConfigPackageId)
                {
                    targetConfigIds.Add(dDocNew.DefaultPrototypeConfigPackageId);
                }

                if (dDocNew.DefaultSpecConfigPackageId != dDocOld.DefaultSpecConfigPackageId)
                {
                    targetConfigIds.Add(dDocNew.DefaultSpecConfigPackageId);
                }

                // Handles configurations present upstream. One that is in neither cur nor old is
                // new upstream and is added with its package info. One that is in old but not in
                // cur was removed locally and comes back only if it is a changed default or its
                // team info says outdated. One already in cur is left to the package info sync.
                foreach (Guid config in dDocNewConfigIds)
                {
                    if ((!dDocCurConfigIds.Contains(config)) && (!dDocOldConfigIds.Contains(config)))
                    {
                        dDocCur.AddGeneratorConfiguration(config);
                        PackageInfo configPackageInfo = (PackageInfo)dDocNew.GetPackageInfo(config).Copy(dDocCur);
                        dDocCur.SetPackageInfo(configPackageInfo);
                    }
                    else if ((!dDocCurConfigIds.Contains(config)) && (dDocOldConfigIds.Contains(config)))
                    {
                        PackageInfo configPackageInfo = (PackageInfo)dDocNew.GetPackageInfo(config).Copy(dDocCur);
                        if (targetConfigIds.Contains(config))
                        {
                            dDocCur.AddGeneratorConfiguration(config);
                            dDocCur.SetPackageInfo(configPackageInfo);
                        }
                        else if (this.GetTeamPackageInfo(config).IsOutdated)
                        {
                                dDocCur.AddGeneratorConfiguration(config);
                                dDocCur.SetPackageInfo(configPackageInfo);
                        }
                    }
                }

                // Removes a local configuration only when upstream removed it (in old, not in
                // new), it is not checked out here, and it is not a changed default. Example: X in
                // old and cur but not in new, and not checked out, is removed.
                foreach (Guid config in dDocCurConfigIds)
                {
                    if ((!dDocNewConfigIds.Contains(config)) && (dDocOldConfigIds.Contains(config)) && (!checkedOutPagesMasters.Contains(config)) && (!targetConfigIds.Contains(config)))
                        dDocCur.RemoveGeneratorConfiguration(config);
                }

                // Same rule as DPI. It runs after targetConfigIds was filled from the pre-merge
                // values, so overwriting the defaults here does not change what was protected
                // above.
                if (dDocCur.DefaultPrototypeConfigPackageId == dDocOld.DefaultPrototypeConfigPackageId)
                    dDocCur.DefaultPrototypeConfigPackageId = dDocNew.DefaultPrototypeConfigPackageId;
                if (dDocCur.DefaultSpecConfigPackageId == dDocOld.DefaultSpecConfigPackageId)
                    dDocCur.DefaultSpecConfigPackageId = dDocNew.DefaultSpecConfigPackageId;

                // Guides are merged by RulerGuideId, and only Value is compared; orientation and
                // lock state of existing guides are not merged.
                RulerGuideSet newGS = dDocNew.RulerGuideSet;
                RulerGuideSet curGS = dDocCur.RulerGuideSet;
                RulerGuideSet oldGS = dDocOld.RulerGuideSet;

                List<RulerGuideInfo> guidesToAdd = new List<RulerGuideInfo>();
                // A guide is added only if it exists in neither cur nor old. A guide in old but
                // missing from cur was deleted locally and stays deleted.
                foreach (RulerGuide guide in newGS.RulerGuides)
                {
                    if ((!curGS.ContainsGuide(guide.RulerGuideId)) && (!oldGS.ContainsGuide(guide.RulerGuideId)))
                        guidesToAdd.Add(new RulerGuideInfo(guide.RulerGuideId, guide.Orientation, guide.Value, guide.Locked, true));
                }
                if (guidesToAdd.Count > 0)
                    curGS.AddRulerGuides(guidesToAdd);

                // Removals are gathered and applied after the loop, so curGS.RulerGuides is not
                // changed while it is being enumerated.
                List<RulerGuide> guidesToRemove = new List<RulerGuide>();
                foreach (RulerGuide curGuide in curGS.RulerGuides)
                {
                    // Only guides known to the base are touched; guides created locally are kept.
                    // A guide whose value still equals the base follows upstream: it is removed if
                    // gone there, otherwise it takes the upstream value. A locally changed value
                    // is kept.
                    if (oldGS.ContainsGuide(curGuide.RulerGuideId))
                    {
                        RulerGuide oldGuide = oldGS.GetGuide(curGuide.RulerGuideId);
                        if (curGuide.Value == oldGuide.Value)
                        {
                            if(!newGS.ContainsGuide(curGuide.RulerGuideId))
                                guidesToRemove.Add(curGuide);
                            else
                            {
                                RulerGuide newGuide = newGS.GetGuide(curGuide.RulerGuideId);
                                curGuide.Value = newGuide.Value;
                            }
                        }
                    }
                }
                if(guidesToRemove.Count > 0)
                    curGS.RemoveRulerGuides(guidesToRemove);

                DebugPrintDocument(dDocOld, "SyncDDoc AFTER curDDoc");

                // The Where is lazy and is evaluated inside SyncPackageInfos; it drops checked-out
                // ids so local edits to those package infos are not replaced.
                var packagesToSave = updatedPackages.Where(u => !checkedOutPagesMasters.Contains(u));

                IEnumerable<PackageInfo> updatedPackageInfos = SyncPackageInfos(packagesToSave, dDocNew, dDocCur, dDocOld);


                // The merged document is written back to the local path before it becomes the live
                // document through SetDocument, which marks it dirty. The incoming and base copies
                // are disposed afterwards, while dDocCur stays in use as the live document.
                SavePackageToPath(dDocCur, curDDocFileName);
                _DocumentFile.SetDocument(dDocCur, DocumentChangeAction.Refresh, true /*markAsDirty*/, false /*isBusy*/);
                dDocNew.Dispose();
                dDocOld.Dispose();
                OnDebugMessage("END SyncDesignDocument");
            }

            /// <summary>
            /// Copies package infos from dDocSrc into dDocTarget for each id whose info exists in
            /// both documents and differs by Equals. Ids missing from either side are ignored. A
            /// name the target changed relative to dDocRef survives the copy.
            /// </summary>
            private IEnumerable<PackageInfo> SyncPackageInfos(IEnumerable<Guid> pkgIds, DesignDocument dDocSrc, DesignDocument dDocTarget, DesignDocument dDocRef)
            {
                // Grab the package infos from the pkgIds
                
                // Throw out infoes that don't exist in the sourceDoc or don't match between documents
                var packageInfoDiffs = from pkgId in pkgIds
                                       let pkg1 = dDocSrc.GetPackageInfo(pkgId)
                                       let pkg2 = dDocTarget.GetPackageInfo(pkgId)
                                       where pkg1 != null && pkg2 != null && !pkg1.Equals(pkg2)
                                       select pkg1;

                // Now add them into the document
                List<PackageInfo> updatedPackageInfos = packageInfoDiffs.ToList();
                // The ToList call evaluates the query once, before any SetPackageInfo changes
                // dDocTarget, so the filter sees the target's pre-sync infos.
                foreach (PackageInfo updatedPackageInfo in updatedPackageInfos)
                {
                    PackageInfo updatedPackageInfoCopy = (PackageInfo)updatedPackageInfo.Copy(dDocTarget);
                    // preserve any package name changes made in the target document
                    PackageInfo refPackageInfo = dDocRef.GetPackageInfo(updatedPackageInfo.PackageId);
                    // When the base has no info for the package, there is no base name to compare
                    // against, so the source name is used as is.
                    if (refPackageInfo != null)
                    {
                        PackageInfo tarPackageInfo = dDocTarget.GetPackageInfo(updatedPackageInfo.PackageId);
                        // tarPackageInfo is non-null because the query kept only ids present in
                        // the target. Example: base "Home", target "Start", source "Home" with
                        // other changes gives a copy named "Start".
                        if (!tarPackageInfo.PackageName.Equals(refPackageInfo.PackageName))
                        {
                           updatedPackageInfoCopy.PackageName = tarPackageInfo.PackageName;
                        }
                    }
                    dDocTarget.SetPackageInfo(updatedPackageInfoCopy);
                }

                // The returned list holds the source instances, not the copies stored in
                // dDocTarget.
                return updatedPackageInfos;
            }

            /// <summary>
            /// Collects ids from pages, master-map folders and masters, and generator
            /// configurations whose team info reports either a normal or an unsafe checkout. The
            /// Set keeps one entry for an id seen more than once.
            /// </summary>
            private Set<Guid> GetCheckedOutDeletablePackages(DesignDocument dDocCur)
            {
                Set<Guid> checkedOutPackages = new Set<Guid>();

                foreach (Guid id in dDocCur.Sitemap.PageGuids)
                {
                    TeamPackageInfo teamPackageInfo = GetTeamPackageInfo(id);
                    if (teamPackageInfo.IsCheckOut || teamPackageInfo.IsUnsafeCheckOut)
                    {
                        checkedOutPackages.Add(id);
                    }
                }

                foreach (Guid id in dDocCur.MasterMap.FolderOrMasterGuids)
                {
                    TeamPackageInfo teamPackageInfo = GetTeamPackageInfo(id);
                    if (teamPackageInfo.IsCheckOut || teamPackageInfo.IsUnsafeCheckOut)
                        checkedOutPackages.Add(id);
                }

                foreach (Guid generatorConfigPackageId in dDocCur.GeneratorConfigPackageIds)
                {
                    TeamPackageInfo teampkgInfo = GetTeamPackageInfo(generatorConfigPackageId);
                    if (teampkgInfo.IsCheckOut || teampkgInfo.IsUnsafeCheckOut)
                    {
                        checkedOutPackages.Add(generatorConfigPackageId);
                    }
                }

                return checkedOutPackages;
            }

            /// <summary>
            /// Loads a package object through _DocumentFile from a read-mode MultiStore over the
            /// file, then closes the store before the stream it wraps. FileMode.Open throws if the
            /// file does not exist.
            /// </summary>
            private PackageObject LoadPackageFromPath(String curPkgPath)
            {
                FileStream fileStream = new FileStream(curPkgPath, FileMode.Open);
                MultiStore store = new MultiStore(fileStream, PackageStoreAccessMode.Read);
                PackageObject packageObj = _DocumentFile.LoadPackageFromStore(store);
                store.Close();
                fileStream.Close();
                return packageObj;
            }

            #region SyncHelpers
            /// <summary>
            /// Same as the four-argument overload with an empty exclusion list.
            /// </summary>
            private static List<Guid> AddNewNodes(TreeMap srcTreemap, TreeMap destTreemap, TreeMap refTreemap) // Copy all new pages from public doc to local doc
            {
                return AddNewNodes(srcTreemap, destTreemap, refTreemap, new List<Guid>());
            }

            /// <summary>
            /// An id counts as added when it is in the source map but in neither the destination
            /// nor the reference. An id in the reference that is missing from the destination was
            /// deleted locally and is not re-created. The added ids are returned.
            /// </summary>
            private static List<Guid> AddNewNodes(TreeMap srcTreemap, TreeMap destTreemap, TreeMap refTreemap, IEnumerable<Guid> excludePackageId)
            {
                List<Guid> srcGuids = GetMapValueGuidList(srcTreemap);
                Set<Guid> destGuidsSet = new Set<Guid>(GetMapValueGuidList(destTreemap));
                Set<Guid> refGuidsSet = new Set<Guid>(GetMapValueGuidList(refTreemap));
                Set<Guid> excludeGuidSet = new Set<Guid>(excludePackageId);

                // find difference between current and new page guids
                List<Guid> addedGuids = new List<Guid>();
                foreach (Guid newGuid in srcGuids)
                {
                    if (!destGuidsSet.Contains(newGuid) && !refGuidsSet.Contains(newGuid) && !excludeGuidSet.Contains(newGuid))
                        addedGuids.Add(newGuid);
                }
                Dictionary<Guid, Node> newGuidNodeDict = TreeMap.GetGuidToNodeDictionary(srcTreemap);
                Dictionary<Guid, Node> curGuidNodeDict = TreeMap.GetGuidToNodeDictionary(destTreemap);
                Dictionary<Node, Guid> newNodeGuidDict = TreeMap.GetNodeToGuidDictionary(srcTreemap);
                Dictionary<Node, Guid> curNodeGuidDict = TreeMap.GetNodeToGuidDictionary(destTreemap);

                foreach (Guid addedGuid in addedGuids)
                {
                    // Nodes are created in the order GetMapValueGuidList returns the source ids.
                    Node srcNode = newGuidNodeDict[addedGuid];
                    // try to find a safe parent
                    Node destParentNode = FindSafeParentForNode(srcTreemap, destTreemap, srcNode);
                    int srcIndex = srcNode.IndexInParent;
                    //rearranged nodes need to be inserted in the correct location to avoid generation
                    //discrepancies using local page names
                    Node newNode;                    
                    // Placement is coarse: a node that is first under its source parent is
                    // inserted first, and any other index is appended last. Example: a source
                    // index of 3 appends the node as the parent's last child.
                    if (srcIndex == 0)
                        newNode = destParentNode.InsertChild(0);
                    else
                    {
                        newNode = destParentNode.AddChild();
                    }



                    DesignDocument destDoc = (DesignDocument)destTreemap.ParentDocument;
                    DesignDocument srcDoc = (DesignDocument)srcTreemap.ParentDocument;
                    // Site map nodes point straight at the page id and get the page's package
                    // info. In the master map, folders and masters are handled differently.
                    if (destTreemap is SiteTreeMap)
                    {
                        // don't worry about renaming homepages
                        destTreemap.AssignObjectToNode(newNode, addedGuid);
                        PackageInfo pkgInfo = (PackageInfo)srcDoc.GetPackageInfo(addedGuid).Copy(destDoc);
                        destDoc.SetPackageInfo(pkgInfo);
                    }
                    else // MasterTreeFolders
                    {
                        Object o = srcTreemap.GetObjectFromNode(srcNode);
                        if (o is MasterTreeFolder) // for folders create new folders that point to the top level node
                        {
                            // A folder gets a new MasterTreeFolder in the destination owner that
                            // copies only FolderId and Name; no package info is stored for
                            // folders.
                            MasterTreeFolder folderO = new MasterTreeFolder(destTreemap.Owner);
                            folderO.FolderId = addedGuid;
                            folderO.Name = ((MasterTreeFolder)o).Name;
                            destTreemap.AssignObjectToNode(newNode, folderO);
                        }
                        else // otherwise just assign the node to the guid
                        {
                            destTreemap.AssignObjectToNode(newNode, addedGuid);
                            PackageInfo pkgInfo = (PackageInfo)srcDoc.GetPackageInfo(addedGuid).Copy(destDoc);
                            destDoc.SetPackageInfo(pkgInfo);
                        }


                    }
                }
                return addedGuids;
            }

            /// <summary>
            /// Repositions destination nodes that exist in both the source and the reference to
            /// match the source order and parent. It first lifts out children of items deleted
            /// upstream when local moves are respected. It then picks ids the local copy has not
            /// moved, per DidNodeMove on the unedited tree. With ignoreDestTreeMoves true, that
            /// check and the deleted-items step are skipped and every shared id is repositioned. It
            /// returns the ids it rearranged.
            /// </summary>
            private static List<Guid> MoveNodes(TreeMap srcTreemap, TreeMap destTreemap, TreeMap destNoEditTreemap, TreeMap refTreemap, Set<Guid> checkedOutPkgIds, bool ignoreDestTreeMoves)
            {
                List<Guid> srcGuids = GetMapValueGuidList(srcTreemap);
                Set<Guid> srcGuidsSet = new Set<Guid>(srcGuids);
                Set<Guid> refGuidsSet = new Set<Guid>(GetMapValueGuidList(refTreemap));
                Dictionary<Guid, Node> srcGuidNodeDict = TreeMap.GetGuidToNodeDictionary(srcTreemap);
                Dictionary<Guid, Node> destGuidNodeDict = TreeMap.GetGuidToNodeDictionary(destTreemap);
                Dictionary<Node, Guid> srcNodeGuidDict = TreeMap.GetNodeToGuidDictionary(srcTreemap);
                Dictionary<Node, Guid> destNodeGuidDict = TreeMap.GetNodeToGuidDictionary(destTreemap);

                List<Guid> refNodesNeedsMove = new List<Guid>();
                List<Guid> rearrangedNodes = new List<Guid>();
                if (!ignoreDestTreeMoves)
                {
                    rearrangedNodes.AddRange(MoveChildrenOfDeleteItems(srcTreemap, destTreemap, refTreemap, checkedOutPkgIds, srcGuidsSet, refGuidsSet, destGuidNodeDict, srcNodeGuidDict, destNodeGuidDict));
                }

                // find difference between current and new guids
                foreach (Guid refGuid in srcGuids)
                {
                    if (ignoreDestTreeMoves)
                    {
                        if (refGuidsSet.Contains(refGuid))
                            refNodesNeedsMove.Add(refGuid);
                    }else if (refGuidsSet.Contains(refGuid) && !DidNodeMove(destNoEditTreemap, refTreemap, refGuid))
                        refNodesNeedsMove.Add(refGuid);
                }

                foreach (Guid refGuid in refNodesNeedsMove)
                {
                    Node srcNode = srcGuidNodeDict[refGuid];
                    Node destNode = destGuidNodeDict[refGuid];
                    Node srcParentNode = srcNode.ParentNode;
                    Node destParentNode = destNode.ParentNode;

                    // The parents count as the same when both are the root, or both are non-root
                    // with the same guid. Example: a source parent at the root and a destination
                    // parent inside folder F take the different-parent path.
                    if ((srcParentNode.IsRootNode == destParentNode.IsRootNode) && ((srcParentNode.IsRootNode && destParentNode.IsRootNode) || srcNodeGuidDict[srcParentNode] == destNodeGuidDict[destParentNode]))
                    {
                        rearrangedNodes.AddRange(MoveNodesSameParent(refGuid, srcGuidsSet, srcGuidNodeDict, destGuidNodeDict, srcNodeGuidDict, destNodeGuidDict));
                    }
                    else
                    {
                        // if not in the same parent, we need to preserve rearrangements in its prospective location
                        //  move all those pages in the incoming doc to the correct final location before moving this node
                        MoveNodesDifferentParent(refGuid, srcTreemap, destTreemap, srcGuidsSet, srcGuidNodeDict, destGuidNodeDict, srcNodeGuidDict, destNodeGuidDict);
                        // A different-parent move is always reported, even when the node ends up
                        // where it was.
                        rearrangedNodes.Add(refGuid);
                    }
                }
                return rearrangedNodes;
            }

            /// <summary>
            /// Aligns a node's position under an unchanged parent with the source order. It returns
            /// a one-element array with the id when the node moved, and an empty list otherwise.
            /// When both indexes are 0, nothing is done.
            /// </summary>
            private static IEnumerable<Guid> MoveNodesSameParent(Guid valueId, Set<Guid> srcGuidsSet, Dictionary<Guid, Node> srcGuidNodeDict, Dictionary<Guid, Node> destGuidNodeDict, Dictionary<Node, Guid> srcNodeGuidDict, Dictionary<Node, Guid> destNodeGuidDict)
            {
                Node srcNode = srcGuidNodeDict[valueId];
                Node destNode = destGuidNodeDict[valueId];
                Node srcParentNode = srcNode.ParentNode;
                Node destParentNode = destNode.ParentNode;
                int srcIndex = srcNode.IndexInParent;
                int destIndex = destNode.IndexInParent;

                // special case for top of list
                if (destIndex == 0 && srcIndex == 0)
                    return new List<Guid>();

                // The node goes before the first destination sibling that also exists in the
                // source, so local-only siblings stay above it. Example: source [N, A] and
                // destination [L, A, N], where N is at index 2: L is skipped, A is found at 1, and
                // 1 < 2 moves N to index 1.
                if (srcIndex == 0) // means the node is now at the top of the list
                {
                    int parentIndex;
                    for (parentIndex = 0; parentIndex < destParentNode.NumberChildren; parentIndex++)
                    {
                        Node child = destParentNode.Children[parentIndex];
                        Guid childGuid = destNodeGuidDict[child];
                        if (srcGuidsSet.Contains(childGuid))
                            break;
                    }
                    if (parentIndex < destIndex)
                    {
                        destNode.MoveNode(destParentNode, parentIndex);
                        return new Guid[] { valueId };
                    }
                }
                else
                {
                    // Walks back through preceding source siblings. The first one found under the
                    // same destination parent decides the position; siblings missing in the
                    // destination are passed over. Example: source [A, B, N] and destination [N,
                    // A, B]: B is at destination index 2 and N's index 0 is lower, so N moves to
                    // index 3.
                    for (int i = srcIndex - 1; i >= 0; i--)
                    {
                        Guid srcGuid = srcNodeGuidDict[srcParentNode.Children[i]]; // find preceding node in new node
                        Node siblingDestNode;
                        if (destGuidNodeDict.TryGetValue(srcGuid, out siblingDestNode))
                        {
                            siblingDestNode = destGuidNodeDict[srcGuid];
                            //siblingDestNode can be from a different parent node if in local page map the page was
                            //moved but not yet update/get latest
                            if (siblingDestNode.ParentNode != destNode.ParentNode)
                                continue;
                            int siblingDestIndex = siblingDestNode.IndexInParent;
                            // if the dest tree isn't behind the src tree, move node below found node
                            if (destIndex >= siblingDestIndex)
                            {
                                //nothing to do
                                break;
                            }
                            else
                            {
                                destNode.MoveNode(destParentNode, siblingDestIndex + 1);
                                return new Guid[] { valueId };
                            }
                        }
                    }
                }
                return new List<Guid>();
            }

            /// <summary>
            /// Moves a node whose parent differs between the trees. The new parent is the
            /// destination root when the source parent is the root; otherwise FindSafeParentForNode
            /// chooses it.
            /// </summary>
            private static void MoveNodesDifferentParent(Guid valueId, TreeMap srcTreemap, TreeMap destTreemap, Set<Guid> srcGuidsSet, Dictionary<Guid, Node> srcGuidNodeDict, Dictionary<Guid, Node> destGuidNodeDict, Dictionary<Node, Guid> srcNodeGuidDict, Dictionary<Node, Guid> destNodeGuidDict)
            {
                Node srcNode = srcGuidNodeDict[valueId];
                Node destNode = destGuidNodeDict[valueId];
                Node srcParentNode = srcNode.ParentNode;
                Node destParentNode = destNode.ParentNode;
                int srcIndex = srcNode.IndexInParent;
                int destIndex = destNode.IndexInParent;

                // Moves a node that has a different parent between documents
                Node newParentNode;
                if (srcParentNode.IsRootNode)
                {
                    newParentNode = destNode.Tree;
                }
                else
                {
                    Guid newParentGuid = srcNodeGuidDict[srcParentNode];
                    newParentNode = FindSafeParentForNode(srcTreemap, destTreemap, srcNode);
                }

                // An empty new parent takes the node at index 0. Otherwise, a node first in the
                // source goes before the first child that also exists in the source. If no child
                // exists in the source, the scan ends at NumberChildren and the node is appended.
                if (newParentNode.NumberChildren == 0)
                {
                    destNode.MoveNode(newParentNode, 0);
                    return;
                }
                if (srcIndex == 0)
                {
                    if (newParentNode.NumberChildren == 0)
                    {
                        destNode.MoveNode(newParentNode, 0);
                        return;
                    }
                    else
                    {
                        int parentIndex;
                        for (parentIndex = 0; parentIndex < newParentNode.NumberChildren; parentIndex++)
                        {
                            Node child = newParentNode.Children[parentIndex];
                            Guid childGuid = destNodeGuidDict[child];
                            if (srcGuidsSet.Contains(childGuid)) // we found the location in the tree where we should insert this guid
                                break;
                        }
                        destNode.MoveNode(newParentNode, parentIndex);
                    }
                }
                else
                {
                    Guid siblingGuid = srcNodeGuidDict[srcParentNode.Children[srcIndex - 1]];
                    Node siblingDestNode = null;
                    int i;
                    // Finds the nearest preceding source sibling that has any destination node.
                    // The lookup does not check which parent that node sits under.
                    for (i = srcIndex - 1; i >= 0; i--)
                    {
                        siblingGuid = srcNodeGuidDict[srcParentNode.Children[i]];
                        if (destGuidNodeDict.TryGetValue(siblingGuid, out siblingDestNode))
                            break;
                    }
                    // No preceding sibling exists in the destination, so the first-in-source rule
                    // is used instead.
                    if (i == -1)
                    {
                        int parentIndex;
                        for (parentIndex = 0; parentIndex < newParentNode.NumberChildren; parentIndex++)
                        {
                            Node child = newParentNode.Children[parentIndex];
                            Guid childGuid = destNodeGuidDict[child];
                            if (srcGuidsSet.Contains(childGuid)) // we found the location in the tree where we should insert this guid
                                break;
                        }

                        destNode.MoveNode(newParentNode, parentIndex);
                    }
                    else
                    {
                        if (siblingDestNode != null)
                        {
                            destNode.MoveNode(newParentNode, siblingDestNode.IndexInParent + 1);
                        }
                    }
                }
            }

            /// <summary>
            /// Handles items deleted upstream, meaning ids in the reference but not the source. For
            /// each one still in the destination, its id and every id in its DepthFirstNodeList are
            /// collected. It returns the ids of nodes it moved.
            /// </summary>
            private static List<Guid> MoveChildrenOfDeleteItems(TreeMap srcTreemap, TreeMap destTreemap, TreeMap refTreemap, Set<Guid> checkedOutPkgIds, Set<Guid> srcGuidsSet, Set<Guid> refGuids, Dictionary<Guid, Node> destGuidNodeDict, Dictionary<Node, Guid> srcNodeGuidDict, Dictionary<Node, Guid> destNodeGuidDict)
            {
                List<Guid> rearrangedNodes = new List<Guid>();

                Set<Guid> deletedItemsInRef = refGuids.Difference(srcGuidsSet); // deletes
                Set<Guid> deletedItemAndDescendents = new Set<Guid>();
                foreach (Guid deletedItem in deletedItemsInRef)
                {
                    if (destGuidNodeDict.ContainsKey(deletedItem))
                    {
                        Node node = destGuidNodeDict[deletedItem];
                        Node[] descendentNodes = node.DepthFirstNodeList;
                        foreach (Node descendentNode in descendentNodes)
                        {
                            deletedItemAndDescendents.Add(destNodeGuidDict[descendentNode]);
                        }
                    }
                }

                // Subtracting the deleted ids that are not checked out leaves the descendants of
                // deleted items, plus any deleted items that are checked out here. Example:
                // upstream deletes folder F, not checked out, holding pages P and Q; P and Q are
                // moved and F is not.
                Set<Guid> deletedUncheckedout = deletedItemsInRef.Difference(checkedOutPkgIds);
                Set<Guid> deletedUncheckOutAndChildren = deletedItemAndDescendents.Difference(deletedUncheckedout);
                List<Guid> destGuids = GetMapValueGuidList(destTreemap);
                foreach (Guid destGuid in destGuids)
                {
                    if (deletedUncheckOutAndChildren.Contains(destGuid)) // if we arent checked out then re-arrange these nodes to the top 
                    {
                        Node destNode = destGuidNodeDict[destGuid];
                        // The tree arguments are swapped, so the parent found lies in the source
                        // tree. It is mapped back to the destination through its guid, or to the
                        // destination root when it is the root. Each node is moved to index 0 of
                        // that parent.
                        Node destParentNode = FindSafeParentForNode(destTreemap, srcTreemap, destNode);
                        Node newParentNode = null;
                        if (destParentNode.IsRootNode)
                            newParentNode = destTreemap.Tree;
                        else
                            newParentNode = destGuidNodeDict[srcNodeGuidDict[destParentNode]];
                        destNode.MoveNode(newParentNode, 0);
                        rearrangedNodes.Add(destGuid);
                    }
                }
                return rearrangedNodes;
            }
            #endregion
        }        
    }
}
