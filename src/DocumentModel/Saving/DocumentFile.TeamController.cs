/*
 * Merges the changes made in the open design document into the working copy on disk before a
 * commit, using the reference copy on disk as the base for several comparisons.
 * SyncDesignDocumentForCommit loads the reference and working documents. It runs add, move, delete
 * and rename passes over the sitemap and the master map, then three-way comparisons of generator
 * configurations, package infos and ruler guides. Each step writes local changes into the working
 * document and sets a flag on a DocumentSyncReport. DeleteNodes relies on DidNodeMove to keep
 * nodes that changed position rather than vanished, and RenamedNodes copies a name only when the
 * target still has its base name. The working document is saved once at the end.
 */
namespace Quaratia.DocumentModel.Saving
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using Quaratia.Platform;
    using Quaratia.DocumentModel;
    using Quaratia.DocumentModel.Saving.Team;
    using System.IO;
    using Quaratia.Linq;
    using System.Linq;
    using Wintellect.PowerCollections;

    public partial class DocumentFile
    {
        #region TeamController

        public partial class TeamController
        {
            private static readonly char SEP = Path.DirectorySeparatorChar;

            #region Syncing and Comparing
            
            /// <summary>
            /// Removes from the destination tree each value that the reference tree holds but the
            /// source tree no longer does, unless it is in excludeSet or DidNodeMove reports it as
            /// moved, and returns the removed values. A removal takes the package out of the
            /// destination's owning DesignDocument and the node out of the tree.
            /// </summary>
            static List<Guid> DeleteNodes(TreeMap srcTreemap, TreeMap destTreemap, TreeMap destNoEditTreemap, TreeMap refTreemap, Set<Guid> excludeSet)
            {
                List<Guid> srcValueList = GetMapValueGuidList(srcTreemap);
                List<Guid> refValueList = GetMapValueGuidList(refTreemap);
                List<Guid> destValueList = GetMapValueGuidList(destTreemap);
                List<Guid> deletedValueList = new List<Guid>();
                List<Guid> orderedRemovalQueue = new List<Guid>();

                // Sets give fast membership checks in the loop over destination values.
                Set<Guid> srcValues = new Set<Guid>(srcValueList);
                Set<Guid> refValues = new Set<Guid>(refValueList);

                // Built once before any node is removed, and the second loop looks up each queued
                // value here rather than rebuilding the map after each removal.
                Dictionary<Guid, Node> destValueToNodeDictionary = TreeMap.GetGuidToNodeDictionary(destTreemap);

                foreach (var guid in destValueList)
                {
                    // A value absent from the reference is never queued, since it was not in the
                    // base; a value in the destination and the reference but gone from the source
                    // is queued.
                    if (!srcValues.Contains(guid) && refValues.Contains(guid) && !excludeSet.Contains(guid))
                    {
                        // value existed in the ref treemap and got deleted on working copy for deletion
                        orderedRemovalQueue.Add(guid);
                    }
                }

                //process removal queue
                orderedRemovalQueue.Reverse();

                // The queue was reversed just above, so values are removed in the opposite of
                // their destination list order.
                foreach (var guid in orderedRemovalQueue)
                {
                    // Before actually deleting, we need to check if the node was moved to another parent
                    if (!DidNodeMove(destNoEditTreemap, refTreemap, guid))
                    {
                        // The move check compares destNoEditTreemap with the reference tree, while
                        // the removal is applied to destTreemap.
                        Node current = destValueToNodeDictionary[guid];

                        ((DesignDocument)destTreemap.Owner).RemovePackage(guid);
                        destTreemap.RemoveNode(current);

                        deletedValueList.Add(guid);
                    }
                }

                // Only values actually removed are returned; queued values judged as moved are
                // left out.
                return deletedValueList;
            }

            /// <summary>
            /// Decides whether the node holding nodeValueGuid sits elsewhere in curTreemap than in
            /// refTreemap. It returns true when the node is missing from either tree, its parent
            /// changed, or a sibling that came before it in the reference now comes after it, and
            /// false when it keeps its parent and relative order.
            /// </summary>
            static bool DidNodeMove(TreeMap curTreemap, TreeMap refTreemap, Guid nodeValueGuid)
            {
                Dictionary<Guid, Node> curValueToNodeDictionary = TreeMap.GetGuidToNodeDictionary(curTreemap);
                Dictionary<Guid, Node> refValueToNodeDictionary = TreeMap.GetGuidToNodeDictionary(refTreemap);

                Dictionary<Node, Guid> curNodeToValueDictionary = TreeMap.GetNodeToGuidDictionary(curTreemap);
                Dictionary<Node, Guid> refNodeToValueDictionary = TreeMap.GetNodeToGuidDictionary(refTreemap);

                if (!refValueToNodeDictionary.ContainsKey(nodeValueGuid))
                {
                    //null referenced node means that there is a deleted and new node under the same parent making
                    // the original node be considered as a new node instead of node that moved and the new node moved to the position of the original node
                    return true;
                }

                Node curNode;

                // A value absent from the current tree is also treated as moved, so DeleteNodes
                // will not remove it.
                if (!curValueToNodeDictionary.TryGetValue(nodeValueGuid, out curNode))
                {
                    return true;
                }

                Node refNode = refValueToNodeDictionary[nodeValueGuid];

                Node curParentNode = curNode.ParentNode;
                Node refParentNode = refNode.ParentNode;

                // A node that went between the root level and a nested parent, in either
                // direction, counts as moved.
                if (curParentNode.IsRootNode != refParentNode.IsRootNode)
                {
                    return true;
                }

                // Both parents have the same root-ness here, so the first half holds only when
                // both are the root; otherwise the two parents must carry the same value.
                if (curParentNode.IsRootNode == refParentNode.IsRootNode && curParentNode.IsRootNode == true
                    || curNodeToValueDictionary[curParentNode] == refNodeToValueDictionary[refParentNode])
                {
                    int curIndex = curNode.IndexInParent;
                    int refIndex = refNode.IndexInParent;

                    // The node is the first child under the same parent in both trees, so nothing
                    // can precede it and it has not moved.
                    if (curIndex == 0 && refIndex == 0)
                    {
                        return false;
                    }

                    // Walks the siblings that preceded the node in the reference, nearest first,
                    // skipping those missing from the current tree. Example: reference children
                    // [A, B, C] and current [C, A, B] give C curIndex 0, and B at current index 2
                    // comes after it, so the result is true. Reference [A, B] and current [A, X,
                    // B] give B curIndex 2 and A index 0, so an inserted sibling alone is not a
                    // move.
                    for (int i = refIndex - 1; i >= 0; i--)
                    {
                        Guid curSibNodeValue = refNodeToValueDictionary[refParentNode.Children[i]];
                        Node curSibNode;

                        if (curValueToNodeDictionary.TryGetValue(curSibNodeValue, out curSibNode))
                        {
                            if (curIndex < curSibNode.IndexInParent)
                            {
                                return true;
                            }
                        }
                    }

                    // Every preceding sibling still found in the current tree still comes before
                    // the node.
                    return false;
                }
                else
                {
                    // The parents carry different values, so the node was reparented.
                    return true;
                }
            }

            /// <summary>
            /// Carries renames from newTreeMap into curTreeMap by three-way comparison. A name is
            /// replaced only when the current name still equals the reference name and the new name
            /// differs, so a name already changed in the current tree is kept. Returns the renamed
            /// values.
            /// </summary>
            private List<Guid> RenamedNodes(TreeMap newTreeMap, TreeMap curTreeMap, TreeMap refTreeMap)
            {
                var curNodeToValueDictionary = TreeMap.GetNodeToGuidDictionary(curTreeMap);
                List<Guid> renamedValues = new List<Guid>();

                DesignDocument dDocNew = (DesignDocument)newTreeMap.ParentDocument;
                DesignDocument dDocCur = (DesignDocument)curTreeMap.ParentDocument;
                DesignDocument dDocRef = (DesignDocument)refTreeMap.ParentDocument;

                // Every value in the current tree is checked, whether it resolves to a package id
                // or to a folder.
                foreach (Guid curNodeValue in curNodeToValueDictionary.Values)
                {
                    object curNodeObj = curTreeMap.GetObjectFromValueId(curNodeValue);
                    // Values that resolve to a Guid take their name from the PackageInfo; others
                    // are cast to MasterTreeFolder and use its Name.
                    if (curNodeObj is Guid)
                    {
                        // this is a sitemap node, its name is the the package name
                        if (this.GetTeamPackageInfo(curNodeValue).IsNew)
                        {
                            // Packages that the team package info marks as new are skipped.
                            continue;
                        }
                        PackageInfo curInfo = dDocCur.GetPackageInfo(curNodeValue),
                            newInfo = dDocNew.GetPackageInfo(curNodeValue),
                            refInfo = dDocRef.GetPackageInfo(curNodeValue);
                        // A package missing from the new or the reference document is left alone.
                        if (newInfo != null && refInfo != null)
                        {
                            string curName = curInfo.PackageName,
                                newName = newInfo.PackageName,
                                refName = refInfo.PackageName;
                            // Example: reference 'Home', current 'Home' and new 'Start' change the
                            // current name to 'Start'; reference 'Home', current 'Main' and new
                            // 'Start' keep 'Main'.
                            if (curName == refName && curName != newName)
                            {
                                renamedValues.Add(curNodeValue);
                                curInfo.PackageName = newName;
                            }
                        }
                    }
                    else // curNodeObj is MasterTreeFolder
                    {
                        MasterTreeFolder curFolder = (MasterTreeFolder)curNodeObj,
                            newFolder = newTreeMap.GetObjectFromValueId(curNodeValue) as MasterTreeFolder,
                            refFolder = refTreeMap.GetObjectFromValueId(curNodeValue) as MasterTreeFolder;
                        // Same rule for folders; the as casts make a value that is not a folder in
                        // the new or reference tree skip the comparison.
                        if (newFolder != null && refFolder != null)
                        {
                            string curName = curFolder.Name,
                                newName = newFolder.Name,
                                refName = refFolder.Name;
                            if (curName == refName && curName != newName)
                            {
                                renamedValues.Add(curNodeValue);
                                curFolder.Name = newName;
                            }
                        }
                    }
                }

                return renamedValues;
            }


            /// <summary>
            /// Finds where newNode can be attached in destTreeMap. The result is the nearest
            /// ancestor of newNode in srcTreeMap whose value also exists in the destination, found
            /// by a depth-first scan, or the destination root when none does. The loop ends because
            /// each pass climbs one level and reaching the source root yields the destination root.
            /// </summary>
            static Node FindSafeParentForNode(TreeMap srcTreeMap, TreeMap destTreeMap, Node newNode)
            {
                Node newParent = null;
                Node srcParent = newNode.ParentNode;
                while (newParent == null)
                {
                    if (srcParent.IsRootNode)
                    {
                        newParent = destTreeMap.Tree;
                        break;
                    }

                    Guid srcParentValue = srcTreeMap.GetObjectAsGuidFromNode(srcParent);
                    foreach (var node in destTreeMap.Tree.DepthFirstNodeList)
                    {
                        // The root is not matched by value; it is only reached through the
                        // IsRootNode branch above.
                        if (node.IsRootNode)
                        {
                            continue;
                        }

                        Guid destNodeValue = destTreeMap.GetObjectAsGuidFromNode(node);
                        if (destNodeValue == srcParentValue)
                        {
                            newParent = node;
                            break;
                        }
                    }
                    // No match at this level, so the next ancestor up is tried.
                    srcParent = srcParent.ParentNode;
                }
                return newParent;
            }
            /// <summary>
            /// The packages deleted locally since the reference copy that the working copy still
            /// holds.
            /// </summary>
            private IEnumerable<PackageInfo> GetEffectiveDeletedPackageInfos(DesignDocument refDDoc, DesignDocument localDDoc, DesignDocument workingDDoc)
            {
                // ToList fixes the result at call time, before later passes in
                // SyncDesignDocumentForCommit remove packages from the working document and change
                // what IsPackageExists reports.
                return refDDoc.GetAllPackageInfos().Where(pkg => !localDDoc.IsPackageExists(pkg.PackageId) && workingDDoc.IsPackageExists(pkg.PackageId)).ToList();
            }

            /// <summary>
            /// Syncs local design document with repo design doc
            /// <para>THIS SHOULD BE USED FOR COMMIT SYNC ONLY, NOT UPDATES</para>
            /// </summary>
            /// <param name="commitIds"></param>
            /// <returns></returns>
            DocumentSyncReport SyncDesignDocumentForCommit(IEnumerable<Guid> commitIds)
            {
                DocumentSyncReport report = new DocumentSyncReport();
                // Collects the ids of packages added to the working copy by the tree passes and
                // the generator sync; it becomes AddedDependentPackageIds.
                List<Guid> addedPackageIds = new List<Guid>();

                // sync sitemap, suppose nodes only added
                string workingCopyPath = _WorkingCopyDDocFileName;
                string refPath = _RefDDocFileName;

                // The local document is the one in memory; the reference and working copies are
                // loaded fresh from their files.
                DesignDocument localDDoc = _DocumentFile.Document;
                DesignDocument refDDoc = (DesignDocument)LoadPackageFromPath(refPath);
                DesignDocument workingDDoc = (DesignDocument)LoadPackageFromPath(workingCopyPath);

                // DPI is flagged as modified against the reference, but copied into the working
                // copy whether or not it changed.
                report.DPIModified = localDDoc.DocumentBaseDPI != refDDoc.DocumentBaseDPI;
                workingDDoc.DocumentBaseDPI = localDDoc.DocumentBaseDPI;

                // Computed before the tree passes, which remove packages from the working
                // document.
                report.DeletedPackageInfos = GetEffectiveDeletedPackageInfos(refDDoc, localDDoc, workingDDoc);
                // Added node
                bool fixParent = true;
                // The exclusion list derived from commitIds limits only the add passes; the move
                // and delete passes get empty sets.
                var exclusionList = new List<Guid>(GetCheckInExclusionList(new List<Guid>(commitIds)));
                // Each map gets add, move, delete, then rename. The working map serves as both
                // destination and reference here, so DeleteNodes queues any working value missing
                // locally. RenamedNodes, whose current and reference names then always match,
                // copies over any differing local name.
                List<Guid> addedSitemapValues = AddNewNodes(localDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap, exclusionList);
                List<Guid> movedSitemapValues = MoveNodes(localDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap, new Set<Guid>(), fixParent);
                List<Guid> deletedSitemapValues = DeleteNodes(localDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap, new Set<Guid>());
                List<Guid> renamedSitemapValues = RenamedNodes(localDDoc.Sitemap, workingDDoc.Sitemap, workingDDoc.Sitemap);

                // The same four passes run over the master map.
                List<Guid> addedMasterValues = AddNewNodes(localDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap, exclusionList);
                List<Guid> movedMasterValues = MoveNodes(localDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap, new Set<Guid>(), fixParent);
                List<Guid> deletedMasterValues = DeleteNodes(localDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap, new Set<Guid>());
                List<Guid> renamedMasterValues = RenamedNodes(localDDoc.MasterMap, workingDDoc.MasterMap, workingDDoc.MasterMap);

                #region check if master ids in package list are new
                List<Guid> nonAddMasterIds = new List<Guid>();
                // Only added master values that have a PackageInfo in the local document are
                // reported as added packages.
                foreach (Guid addedMasterId in addedMasterValues)
                {
                    PackageInfo pkgInfo = localDDoc.GetPackageInfo(addedMasterId);
                    if (pkgInfo != null)
                    {
                        nonAddMasterIds.Add(addedMasterId);
                    }
                }
                #endregion

                // A map counts as modified when any of its four passes changed at least one value.
                report.SitemapModified = addedSitemapValues.Count > 0 || movedSitemapValues.Count > 0 || deletedSitemapValues.Count > 0 || renamedSitemapValues.Count > 0;
                report.MasterListModified = addedMasterValues.Count > 0 || movedMasterValues.Count > 0 || deletedMasterValues.Count > 0 || renamedMasterValues.Count > 0;

                addedPackageIds.AddRange(addedSitemapValues);
                addedPackageIds.AddRange(nonAddMasterIds);

                #region sync generators package infos
                // Id sets from each document; working_GconfigIds is a snapshot taken before any
                // configs are added below.
                Set<Guid> ref_GConfigIds = new Set<Guid>(refDDoc.GeneratorConfigPackageIds);
                Set<Guid> cur_GConfigIds = new Set<Guid>(localDDoc.GeneratorConfigPackageIds); // copy
                Set<Guid> working_GconfigIds = new Set<Guid>(workingDDoc.GeneratorConfigPackageIds);

                // Configs present in the reference but removed locally.
                Set<Guid> removedConfigPackages = ref_GConfigIds.Difference(cur_GConfigIds);
                Set<Guid> defaultPackges = new Set<Guid>();
                // Default config ids changed locally since the reference; such an id is added to
                // the working copy even if the reference already listed it.
                if (localDDoc.DefaultPrototypeConfigPackageId != refDDoc.DefaultPrototypeConfigPackageId)
                {
                    defaultPackges.Add(localDDoc.DefaultPrototypeConfigPackageId);
                }

                if (localDDoc.DefaultSpecConfigPackageId != refDDoc.DefaultSpecConfigPackageId)
                {
                    defaultPackges.Add(localDDoc.DefaultSpecConfigPackageId);
                }
                // sync explicitly added packages - this is different than the standard added new config
                // because the standard add does not have a package info until it has been saved
                foreach (var pkgId in localDDoc.GeneratorConfigPackageIds)
                {
                    // Configs the working copy already has are not added again.
                    if (working_GconfigIds.Contains(pkgId))
                    {
                        continue;
                    }
                    // A config missing from the working copy is added when it is a changed default
                    // or is new since the reference. One the reference had but the working copy
                    // lacks is otherwise left out.
                    if (defaultPackges.Contains(pkgId) || !ref_GConfigIds.Contains(pkgId))
                    {
                        // sync this and add
                        report.GeneratorListModified = true;
                        // The PackageInfo is copied into the working document before the config id
                        // is registered there.
                        PackageInfo copiedInfo = (PackageInfo)localDDoc.GetPackageInfo(pkgId).Copy(workingDDoc);
                        workingDDoc.SetPackageInfo(copiedInfo);
                        workingDDoc.AddGeneratorConfiguration(pkgId);
                        addedPackageIds.Add(pkgId);
                    }
                }

                // sync name changes
                var sameConfigs = ref_GConfigIds.Intersection(cur_GConfigIds).Intersection(working_GconfigIds);

                // Only configs in all three documents are compared. refName is read from the local
                // document and repoName from the reference, and a difference writes the local name
                // into the working copy.
                foreach (var id in sameConfigs)
                {
                    string refName = localDDoc.GetPackageInfo(id).PackageName,
                        repoName = refDDoc.GetPackageInfo(id).PackageName;
                    if (refName != repoName)
                    {
                        workingDDoc.GetPackageInfo(id).PackageName = refName;
                        report.GeneratorListModified = true;
                    }
                }

                // delete
                foreach (var id in removedConfigPackages)
                {
                    // A locally removed config is removed from the working copy only if it is
                    // still there.
                    if (working_GconfigIds.Contains(id))
                    {
                        report.GeneratorListModified = true;
                        workingDDoc.RemoveGeneratorConfiguration(id);
                    }
                }

                // Defaults are assigned after the add loop, which has already put a changed
                // default config into the working copy if it was missing.
                if (localDDoc.DefaultPrototypeConfigPackageId != refDDoc.DefaultPrototypeConfigPackageId)
                {
                    report.GeneratorListModified = true;
                    workingDDoc.DefaultPrototypeConfigPackageId = localDDoc.DefaultPrototypeConfigPackageId;
                }

                if (localDDoc.DefaultSpecConfigPackageId != refDDoc.DefaultSpecConfigPackageId)
                {
                    report.GeneratorListModified = true;
                    workingDDoc.DefaultSpecConfigPackageId = localDDoc.DefaultSpecConfigPackageId;
                }
                #endregion

                // PackageInfosModified is true when SyncPackageInfos returned any info.
                IEnumerable<PackageInfo> syncedInfos = SyncPackageInfos(commitIds, localDDoc, workingDDoc, workingDDoc);
                report.PackageInfosModified = !syncedInfos.IsEmpty();

                #region Syncing Guides
                // sync ruler guides packages - added or changed guides
                var refRulerGuideSet = refDDoc.RulerGuideSet;
                var localRulerGuideSet = localDDoc.RulerGuideSet;
                var workingRulerGuideSet = workingDDoc.RulerGuideSet;
                var srcInfos = new List<RulerGuideInfo>();

                // If the working copy has the guide, its value is updated only when the local
                // value differs from the reference. If the working copy lacks it, the guide is
                // re-added when it is new since the reference or its local value changed. Example:
                // a guide at 100 in the reference and locally but absent from the working copy
                // stays absent; at 120 locally it is added back at 120.
                foreach (var localRulerGuide in localRulerGuideSet.RulerGuides)
                {
                    var localGuideId = localRulerGuide.RulerGuideId;
                    if (workingRulerGuideSet.ContainsGuide(localGuideId))
                    {
                        // A guide in the working copy but not in the reference is left unchanged.
                        if (refRulerGuideSet.ContainsGuide(localGuideId))
                        {
                            var refRulerGuide = refRulerGuideSet.GetGuide(localGuideId);
                            var workingRulerGuide = workingRulerGuideSet.GetGuide(localGuideId);
                            if (localRulerGuide.Value != refRulerGuide.Value)
                            {
                                // update work guide from local guide
                                workingRulerGuide.Value = localRulerGuide.Value;
                                report.GuidesModified = true;
                            }

                        }
                    }
                    else
                    {
                        if (!refRulerGuideSet.ContainsGuide(localGuideId))
                        {
                            var rInfo = new RulerGuideInfo(localGuideId, localRulerGuide.Orientation, localRulerGuide.Value, localRulerGuide.Locked, true);
                            srcInfos.Add(rInfo);
                            continue;
                        }
                        var refRulerGuide = refRulerGuideSet.GetGuide(localGuideId);
                        if (localRulerGuide.Value != refRulerGuide.Value)
                        {
                            var rInfo = new RulerGuideInfo(localGuideId, localRulerGuide.Orientation, localRulerGuide.Value, localRulerGuide.Locked, true);
                            srcInfos.Add(rInfo);

                        }
                    }
                }

                // Guides to add are batched into a single AddRulerGuides call.
                if (srcInfos.Count > 0)
                {
                    workingRulerGuideSet.AddRulerGuides(srcInfos);
                    report.GuidesModified = true;
                }

                var removedGuides = new List<RulerGuide>();
                // A guide in the reference but gone locally is removed from the working copy if
                // the working copy still has it, passing the working copy's own guide object to
                // RemoveRulerGuides.
                foreach (var refGuide in refRulerGuideSet.RulerGuides)
                {
                    if (!localRulerGuideSet.ContainsGuide(refGuide.RulerGuideId))
                    {
                        if (workingRulerGuideSet.ContainsGuide(refGuide.RulerGuideId))
                        {
                            var workingGuide = workingRulerGuideSet.GetGuide(refGuide.RulerGuideId);
                            removedGuides.Add(workingGuide);
                        }
                    }
                }

                if (removedGuides.Count > 0)
                {
                    workingRulerGuideSet.RemoveRulerGuides(removedGuides);
                    report.GuidesModified = true;
                }
                #endregion

                // Only the working copy file is saved; the reference file is only read.
                SavePackageToPath(workingDDoc, workingCopyPath);


                // Save info on added/removed packages/masters
                report.AddedDependentPackageIds = addedPackageIds;
                
                // The report carries the flags set above and the added package ids: sitemap
                // additions, master additions with package infos, and newly added generator
                // configs.
                return report;
            }


            #endregion
        }
        #endregion
    }
}
