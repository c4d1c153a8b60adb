/*
 * Keeps the per-document view state (collapsed tree nodes, open and selected tabs, hidden diagram
 * objects and types, collapsed dynamic panels, collapsed interaction tree nodes) together with the
 * print settings and the format painter style, and writes it into or reads it from the persistence
 * context. CommitObjectData and LoadObjectData each call one private helper per group, and each
 * Commit helper has a matching Load helper that reads the same keys. Guid-keyed multi-maps are
 * flattened on save into three parallel ordered lists, one entry per key-value pair. On load, the
 * pairs are rebuilt index by index. Hide and show calls on diagram objects raise
 * DiagramObjectVisibilityChanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;
using Enumerable = System.Linq.Enumerable;
using Quaratia.Linq.Collections;
using Quaratia.DocumentModel.Saving;
using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Settings
{
    /// <summary>
    /// Collects all document-specific settings that should be saved with the document.
    /// </summary>
    public class DocumentSettings : PersistableObject
    {
        /// <summary>
        /// Document settings always have this ID, making it easy to locate.
        /// </summary>
        [ComVisibleAttribute(true)]
        public static Guid DOCUMENT_SETTINGS_GUID
        {
            // Builds a new Guid from the same fixed text on every call, so every read returns an
            // equal value.
            [ComVisibleAttribute(true)]
            get { return new Guid("67EDB959-C7E5-46c0-AE81-6D97B48C6E3D"); }
        }

        /// <summary>
        /// Used for a fresh document: it creates the print settings and an empty format painter
        /// style, so both are non-null before any save.
        /// </summary>
        public DocumentSettings(PackageObject owner)
            : base(owner)
        {
            PrintSettings = new PrintSettings(owner);
            FormatPainterStyle = new WidgetStyle(owner, false, "");
        }

        /// <summary>
        /// Leaves the print settings and format painter style null; LoadObjectData assigns them
        /// when the object is read back.
        /// </summary>
        public DocumentSettings(PackageObject owner, Guid id)
            : base(owner, id) { }

        /// <summary>
        /// Field initializers run under both constructors, so every collection starts empty and is
        /// never null before a load.
        /// </summary>
        private List<Guid> _CollapsedPageIds = new List<Guid>();
        private List<Guid> _CollapsedMasterAndFolderIds = new List<Guid>();
        /// <summary>
        /// The tab list starts with capacity 0, and LoadTabStates and the property setter replace
        /// it with a new list anyway.
        /// </summary>
        private List<AxPair<Guid, Guid>> _OpenTabs = new List<AxPair<Guid, Guid>>( /*capacity*/0);
        private AxPair<Guid, Guid> _SelectedTabPkgObjId = new AxPair<Guid, Guid>();

        /// <summary>
        /// The key pair's First is saved under the editor package-id key and Second under the
        /// editor object-id key. One key can map to many values, and the commit and load helpers
        /// turn this into parallel lists.
        /// </summary>
        private MultiDictionary<Pair<Guid, Guid>, Guid> _NotVisibleDiagramObjects = new MultiDictionary<Pair<Guid, Guid>, Guid>();
        private MultiDictionary<Pair<Guid, Guid>, String> _NotVisibleQuaratiaTypes = new MultiDictionary<Pair<Guid, Guid>, string>();
        /// <summary>
        /// These strings are the context keys for the visibility and dynamic panel data. Save and
        /// load both read them from these fields, so changing one changes where both look, and
        /// already saved data stored under the old key is no longer found.
        /// </summary>
        private string notVisibleDObjEditorPackageIds = "not-visible-dobj-editor-package-ids";
        private string notVisibleDObjEditorObjectIds = "not-visible-dobj-editor-object-ids";
        private string notVisibleDObjObjectIds = "not-visible-dobj-object-ids";
        private string notVisibleAxTypeEditorPackageIds = "not-visible-axtype-editor-package-ids";
        private string notVisibleAxTypeEditorObjectIds = "not-visible-axtype-editor-object-ids";
        private string notVisibleAxTypes = "not-visible-axtypes";

        private MultiDictionary<Pair<Guid, Guid>, Guid> _CollapsedDynamicPanelIds = new MultiDictionary<Pair<Guid, Guid>, Guid>();
        private string dpManagerEditorPkgIds = "dpmanager-editor-package-ids";
        private string dpManagerEditorObjIds = "dpmanager-editor-object-ids";
        private string dpManagerObjectIds = "dpmanager-collapse-object-ids";
        private List<Guid> _CollapsedInteractionTreeviewIds = new List<Guid>();

        private PrintSettings _PrintSettings;
        private WidgetStyle _FormatPainterStyle;

        /// <summary>
        /// Every helper writes under its own keys, so they do not overwrite one another. The two
        /// object-valued settings are stored as references to their objects, not copied inline.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            CommitSitemapMastermapStates();
            SaveTabStates();
            CommitDynamicPanelManagerStates();
            CommitVisibilityStates();
            CommitInteractionCaseStates();

            AssociatedContext["FormatPainterStyle"] = new InternalObjectReference(FormatPainterStyle);
            AssociatedContext["print-settings"] = new InternalObjectReference(PrintSettings);
        }

        [ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            LoadSitemapMastermapStates();
            LoadTabStates();
            LoadDynamicPanelManagerStates();
            LoadVisibilityStates();
            LoadInteractionCaseStates();
            // Documents saved at version 6.0 or later carry a format painter style reference. For
            // an older file, for example one saved at 5.2, the comparison fails and a fresh empty
            // style is used instead of reading the entry.
            if(AssociatedContext.PackageContext.SavedVersion >= new Version(6,0))
            {
                FormatPainterStyle = (WidgetStyle)((InternalObjectReference)AssociatedContext["FormatPainterStyle"]).ReferredObject;
            }
            else
            {
                FormatPainterStyle = new WidgetStyle(Owner, false, "");
            }
            // Unlike the style, the print settings entry is read at every version, so the cast
            // expects an ObjectReference to be present under this key.
            PrintSettings = (PrintSettings)((ObjectReference)AssociatedContext["print-settings"]).ReferredObject;
        }

        [ComVisibleAttribute(true)]
        public PrintSettings PrintSettings
        {
            [ComVisibleAttribute(true)]
            get { return _PrintSettings; }
            [ComVisibleAttribute(true)]
            set { _PrintSettings = value; }
        }

        [ComVisibleAttribute(true)]
        public WidgetStyle FormatPainterStyle
        {
            [ComVisibleAttribute(true)]
            get { return _FormatPainterStyle; }
            [ComVisibleAttribute(true)]
            set { _FormatPainterStyle = value; }
        }

        [ComVisibleAttribute(true)]
        public override string TypeName
        {
            [ComVisibleAttribute(true)]
            get { return "Quaratia:DocumentSettings"; }
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<Guid> CollapsedMasterAndFolderIds
        {
            [ComVisibleAttribute(true)]
            get { return _CollapsedMasterAndFolderIds; }
            // The setter copies the incoming sequence into a new list, so later changes to the
            // caller's collection do not leak in. The getter, however, hands out the live list.
            [ComVisibleAttribute(true)]
            set { _CollapsedMasterAndFolderIds = new List<Guid>(value); }
        }

        /// <summary>
        /// List.Add keeps duplicates, so collapsing the same id twice stores it twice.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void CollapseMasterAndFolderId(Guid id)
        {
            _CollapsedMasterAndFolderIds.Add(id);
        }

        [ComVisibleAttribute(true)]
        public void ExpandMasterAndFolderId(Guid id)
        {
            // List.Remove drops only the first match. An id that was collapsed twice stays in the
            // list after one expand.
            _CollapsedMasterAndFolderIds.Remove(id);
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<Guid> CollapsedPageIds
        {
            [ComVisibleAttribute(true)]
            get { return _CollapsedPageIds; }
            [ComVisibleAttribute(true)]
            set { _CollapsedPageIds = new List<Guid>(value); }
        }

        [ComVisibleAttribute(true)]
        public void CollapsePageId(Guid id)
        {
            _CollapsedPageIds.Add(id);
        }

        [ComVisibleAttribute(true)]
        public void ExpandPageId(Guid id)
        {
            _CollapsedPageIds.Remove(id);
        }

        private void CommitSitemapMastermapStates()
        {
            // Each Guid is wrapped in a Scalar before it is stored. LoadSitemapMastermapStates
            // unwraps Scalar.Value, so the two sides must keep the same wrapping.
            OrderedList edList = new OrderedList();
            OrderedList folderList = new OrderedList();
            foreach(Guid id in CollapsedPageIds)
            {
                edList.Add(new Scalar(id));
            }
            foreach (Guid id in CollapsedMasterAndFolderIds)
            {
                folderList.Add(new Scalar(id));
            }
            // These key strings must be exactly the same as the ones read in
            // LoadSitemapMastermapStates.
            AssociatedContext.SaveEntry("collasped-page-ids", edList);
            AssociatedContext.SaveEntry("collasped-master-folder-ids", folderList);
        }

        private void LoadSitemapMastermapStates()
        {
            // The casts expect both entries to be present as OrderedList. Unlike GetGuidList,
            // there is no fallback to an empty list here.
            OrderedList edList = (OrderedList)AssociatedContext.GetEntry("collasped-page-ids");
            OrderedList folderList = (OrderedList)AssociatedContext.GetEntry("collasped-master-folder-ids");
            var edStrings = new List<Guid>();
            var folderStrings = new List<Guid>();

            foreach(var s in edList)
            {
                var scalar = (Scalar)s;
                edStrings.Add((Guid)scalar.Value);
            }
            foreach (var s in folderList)
            {
                var scalar = (Scalar)s;
                folderStrings.Add((Guid)scalar.Value);
            }

            // Assigning through the properties copies the rebuilt lists once more and replaces
            // whatever was collapsed before the load.
            CollapsedPageIds = edStrings;
            CollapsedMasterAndFolderIds = folderStrings;
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<AxPair<Guid, Guid>> OpenTabsPackageAndObjectIds
        {
            [ComVisibleAttribute(true)]
            get { return _OpenTabs; }
            [ComVisibleAttribute(true)]
            set { _OpenTabs = new List<AxPair<Guid, Guid>>(value); }
        }

        [ComVisibleAttribute(true)]
        public AxPair<Guid, Guid> SelectedTabPackageAndObjectId
        {
            [ComVisibleAttribute(true)]
            get { return _SelectedTabPkgObjId; }
            [ComVisibleAttribute(true)]
            set { _SelectedTabPkgObjId = value; }
        }

        void SaveTabStates()
        {
            ObjectPersistenceContext ctx = AssociatedContext;

            // The selected tab is stored as two separate scalar entries, not as a list.
            ctx["selected-tab-package-id"] = _SelectedTabPkgObjId.First;
            ctx["selected-tab-object-id"] = _SelectedTabPkgObjId.Second;

            OrderedList pkgList = new OrderedList();
            OrderedList objList = new OrderedList();
            // Open tabs are split into two parallel lists: entry i of the package list and entry i
            // of the object list together form tab i, in open order.
            foreach(AxPair<Guid, Guid> pair in _OpenTabs)
            {
                pkgList.Add(pair.First);
                objList.Add(pair.Second);
            }

            ctx["open-tab-package-ids"] = pkgList;
            ctx["open-tab-object-ids"] = objList;
        }

        void LoadTabStates()
        {
            // First and Second are set separately on the existing pair instead of replacing it.
            _SelectedTabPkgObjId.First = (Guid)AssociatedContext["selected-tab-package-id"];
            _SelectedTabPkgObjId.Second = (Guid)AssociatedContext["selected-tab-object-id"];

            _OpenTabs = new List<AxPair<Guid, Guid>>();
            
            OrderedList openTabPkgs = (OrderedList)AssociatedContext["open-tab-package-ids"];
            OrderedList openTabObjs = (OrderedList)AssociatedContext["open-tab-object-ids"];

            List<Guid> openTabPkgsList = openTabPkgs.Select(item => (Guid)item).ToList();
            List<Guid> openTabObjsList = openTabObjs.Select(item => (Guid)item).ToList();

            // The count comes from the package list alone, so both lists must have the same
            // length. For example, packages [P1,P2] and objects [O1,O2] rebuild the tabs (P1,O1)
            // and (P2,O2).
            for(int i = 0; i < openTabPkgsList.Count; i++)
            {
                _OpenTabs.Add(new AxPair<Guid, Guid>(openTabPkgsList[i], openTabObjsList[i]));
            }
        }

        /// <summary>
        /// These args specify whether or not to show the diagram object in the given context (editor).
        /// </summary>
        [ComVisibleAttribute(true)]
        public class DiagramObjectVisibilityEventArgs : EventArgs
        {
            [ComVisibleAttribute(true)]
            public Guid PackageId { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
            [ComVisibleAttribute(true)]
            public Guid ObjectId { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
            [ComVisibleAttribute(true)]
            public bool Visible { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
        }

        /// <summary>
        /// These args specify whether or not to show all of the diagram objects in the given context (editor)
        /// of the given Quaratia type.
        /// </summary>
        [ComVisibleAttribute(true)]
        public class AxTypeVisibilityEventArgs : System.EventArgs
        {
            [ComVisibleAttribute(true)]
            public Guid PackageId { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
            [ComVisibleAttribute(true)]
            public string QuaratiaType { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
            [ComVisibleAttribute(true)]
            public bool Visible { [ComVisibleAttribute(true)]get; [ComVisibleAttribute(true)]set; }
        }

        /// <summary>
        /// This event is raised when a diagram object is deemed relevant in a given context.
        /// </summary>
        [ComVisibleAttribute(true)]
        public delegate void DiagramObjectVisibilityEventHandler(object sender, DiagramObjectVisibilityEventArgs args);

        /// <summary>
        /// This event is raised when all diagram objects for the given Quaratia type are deemed relevant in a given context.
        /// </summary>
        [ComVisibleAttribute(true)]
        public delegate void AxTypeVisibilityEventHandler(object sender, AxTypeVisibilityEventArgs args);

        public event DiagramObjectVisibilityEventHandler DiagramObjectVisibilityChanged;

        public event AxTypeVisibilityEventHandler QuaratiaTypeVisibilityChanged;

        [ComVisibleAttribute(true)]
        public IEnumerable<Guid> GetNotVisibleDiagramObject(Pair<Guid, Guid> edKey)
        {
            // ToList returns a snapshot, so a caller cannot change the hidden set through the
            // result, and later hides or shows do not appear in it.
            return _NotVisibleDiagramObjects[edKey].ToList();
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<string> GetNotVisibleQuaratiaTypes(Pair<Guid, Guid> edKey)
        {
            return _NotVisibleQuaratiaTypes[edKey].ToList();
        }

        private void CommitVisibilityStates()
        {
            // Save not visible diagram objects
            OrderedList notVisibleDObjPkgs = new OrderedList();
            OrderedList notVisibleDObjEds = new OrderedList();
            OrderedList notVisibleDObjObjIds = new OrderedList();

            // Each key-value pair becomes one entry at the same index in all three lists. For
            // example, key (P,E) with hidden objects A and B gives packages [P,P], editors [E,E]
            // and objects [A,B].
            foreach(var pair in _NotVisibleDiagramObjects.KeyValuePairs)
            {
                notVisibleDObjPkgs.Add(pair.Key.First);
                notVisibleDObjEds.Add(pair.Key.Second);
                notVisibleDObjObjIds.Add(pair.Value);
            }

            AssociatedContext[notVisibleDObjEditorPackageIds] = notVisibleDObjPkgs;
            AssociatedContext[notVisibleDObjEditorObjectIds] = notVisibleDObjEds;
            AssociatedContext[notVisibleDObjObjectIds] = notVisibleDObjObjIds;

            // Save not visible quaratia types
            OrderedList notVisibleAxTypePkgs = new OrderedList();
            OrderedList notVisibleAxTypeEds = new OrderedList();
            OrderedList notVisibleAxTypes = new OrderedList();
            foreach(var pair in _NotVisibleQuaratiaTypes.KeyValuePairs)
            {
                notVisibleAxTypePkgs.Add(pair.Key.First);
                notVisibleAxTypeEds.Add(pair.Key.Second);
                notVisibleAxTypes.Add(pair.Value);
            }

            AssociatedContext[notVisibleAxTypeEditorPackageIds] = notVisibleAxTypePkgs;
            AssociatedContext[notVisibleAxTypeEditorObjectIds] = notVisibleAxTypeEds;
            // The this qualifier picks the key-string field, because the local list declared above
            // has the same name.
            AssociatedContext[this.notVisibleAxTypes] = notVisibleAxTypes;
        }

        private void LoadVisibilityStates()
        {
            // Load not visible diagram objects
            List<Guid> notVisibleDObjPkgs = GetGuidList((OrderedList)AssociatedContext[notVisibleDObjEditorPackageIds]);
            List<Guid> notVisibleDObjEds = GetGuidList((OrderedList)AssociatedContext[notVisibleDObjEditorObjectIds]);
            List<Guid> notVisibleDObjObjIds = GetGuidList((OrderedList)AssociatedContext[notVisibleDObjObjectIds]);

            // A new map replaces the old one, so hidden entries from before the load are dropped,
            // not merged.
            _NotVisibleDiagramObjects = new MultiDictionary<Pair<Guid, Guid>, Guid>();
            // The package list's count drives all three lists, and they are read by the same index
            // that CommitVisibilityStates wrote them with. If an entry is missing, GetGuidList
            // returns an empty list, which makes the count zero.
            for(int i = 0; i < notVisibleDObjPkgs.Count; i++)
            {
                Pair<Guid, Guid> ed = new Pair<Guid, Guid>(notVisibleDObjPkgs[i], notVisibleDObjEds[i]);
                _NotVisibleDiagramObjects.Add(ed, notVisibleDObjObjIds[i]);
            }

            // Load not visible quaratia types
            List<Guid> notVisibleAxTypePkgs = GetGuidList((OrderedList)AssociatedContext[notVisibleAxTypeEditorPackageIds]);
            List<Guid> notVisibleAxTypeEds = GetGuidList((OrderedList)AssociatedContext[notVisibleAxTypeEditorObjectIds]);
            List<string> notVisibleAxTypes = GetStringList((OrderedList)AssociatedContext[this.notVisibleAxTypes]);

            _NotVisibleQuaratiaTypes = new MultiDictionary<Pair<Guid, Guid>, string>();
            for(int i = 0; i < notVisibleAxTypePkgs.Count; i++)
            {
                Pair<Guid, Guid> ed = new Pair<Guid, Guid>(notVisibleAxTypePkgs[i], notVisibleAxTypeEds[i]);
                _NotVisibleQuaratiaTypes.Add(ed, notVisibleAxTypes[i]);
            }
        }

        [ComVisibleAttribute(true)]
        public void HideDiagramObject(Pair<Guid, Guid> edKey, Guid objId)
        {
            // Checking first keeps the pair from being added twice and raises the hide event only
            // when the state actually changes.
            if (!_NotVisibleDiagramObjects.Contains(edKey, objId))
            {
                _NotVisibleDiagramObjects.Add(edKey, objId);
                OnHideDiagramObject(edKey.First, objId);
            }
        }

        [ComVisibleAttribute(true)]
        public void ShowDiagramObject(Pair<Guid, Guid> edKey, Guid objId)
        {
            // Remove is repeated until it returns false, so every stored copy of the pair is
            // removed, not just one.
            while (_NotVisibleDiagramObjects.Remove(edKey, objId))
            { }
            // The show event is raised even when the object was not hidden, because nothing is
            // checked before it.
            OnShowDiagramObject(edKey.First, objId);
        }

        private void OnHideDiagramObject(Guid pkgId, Guid objId)
        {
            // With no subscribers, the method returns before building the arguments. The event
            // args carry only the package id taken from the key's First, not the editor id.
            if (DiagramObjectVisibilityChanged == null) return;
            DiagramObjectVisibilityEventArgs e = new DiagramObjectVisibilityEventArgs
            {
                ObjectId = objId,
                PackageId = pkgId,
                Visible = false,
            };
            DiagramObjectVisibilityChanged(this, e);
        }

        private void OnShowDiagramObject(Guid pkgId, Guid objId)
        {
            if (DiagramObjectVisibilityChanged == null) return;
            DiagramObjectVisibilityEventArgs e = new DiagramObjectVisibilityEventArgs
            {
                ObjectId = objId,
                PackageId = pkgId,
                Visible = true,
            };
            DiagramObjectVisibilityChanged(this, e);
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<Guid> GetCollapsedDynamicPanelKeys(Pair<Guid, Guid> edKey)
        {
            // This returns the indexer result directly, without the ToList copy that the two
            // visibility getters make.
            return _CollapsedDynamicPanelIds[edKey];
        }

        private void CommitDynamicPanelManagerStates()
        {
            OrderedList pkgs = new OrderedList();
            OrderedList eds = new OrderedList();
            OrderedList objs = new OrderedList();

            // Flattened the same way as the visibility map: one entry per key-value pair at the
            // same index in the package, editor and object lists.
            foreach (KeyValuePair<Pair<Guid, Guid>, Guid> pair in _CollapsedDynamicPanelIds.KeyValuePairs)
            {
                pkgs.Add(pair.Key.First);
                eds.Add(pair.Key.Second);
                objs.Add(pair.Value);
            }

            AssociatedContext[dpManagerEditorPkgIds] = pkgs;
            AssociatedContext[dpManagerEditorObjIds] = eds;
            AssociatedContext[dpManagerObjectIds] = objs;
        }

        private void LoadDynamicPanelManagerStates()
        {
            List<Guid> dpEditorPkgs = GetGuidList((OrderedList)AssociatedContext[dpManagerEditorPkgIds]);
            List<Guid> dpEditorObjs = GetGuidList((OrderedList)AssociatedContext[dpManagerEditorObjIds]);
            List<Guid> dpObjects = GetGuidList((OrderedList)AssociatedContext[dpManagerObjectIds]);

            // LoadVisibilityStates rebuilds its maps the same way: the collapsed panels are
            // replaced, not merged, and the package list's length sets how many entries are read.
            _CollapsedDynamicPanelIds = new MultiDictionary<Pair<Guid, Guid>, Guid>();
            for (int i = 0; i < dpEditorPkgs.Count; i++)
            {
                Pair<Guid, Guid> ed = new Pair<Guid, Guid>(dpEditorPkgs[i], dpEditorObjs[i]);
                _CollapsedDynamicPanelIds.Add(ed, dpObjects[i]);
            }
        }

        /// <summary>
        /// Turns a saved list into Guids and treats a missing entry as an empty list, so a context
        /// without these keys loads with nothing hidden or collapsed.
        /// </summary>
        static List<Guid> GetGuidList(Saveable s)
        {
            OrderedList list = (OrderedList)s;
            List<Guid> ret = new List<Guid>();
            // Casting a null Saveable to OrderedList gives null without throwing, and this check
            // turns it into the empty result.
            if(list == null) return ret; // DNE
            foreach(Saveable item in list)
            {
                ret.Add((Guid)item);
            }
            return ret;
        }

        /// <summary>
        /// Same as GetGuidList, but each item is converted to a string. LoadVisibilityStates uses
        /// it to read the saved type names.
        /// </summary>
        static List<string> GetStringList(Saveable s)
        {
            OrderedList list = (OrderedList)s;
            List<string> ret = new List<string>();
            if (list == null) return ret; // DNE
            foreach (Saveable item in list)
            {
                ret.Add((string)item);
            }
            return ret;
        }

        [ComVisibleAttribute(true)]
        public void CollapseDynamicPanelKey(Pair<Guid, Guid> edKey, Guid objId)
        {
            // Unlike HideDiagramObject, this adds without checking Contains first.
            _CollapsedDynamicPanelIds.Add(edKey, objId);
        }

        [ComVisibleAttribute(true)]
        public void ExpandDynamicPanelKey(Pair<Guid, Guid> edKey, Guid objId)
        {
            // This calls Remove once, unlike ShowDiagramObject, which repeats Remove until it
            // returns false.
            _CollapsedDynamicPanelIds.Remove(edKey, objId);
        }

        [ComVisibleAttribute(true)]
        public IEnumerable<Guid> CollapsedInteractionTreeviewIds
        {
            [ComVisibleAttribute(true)]
            get { return _CollapsedInteractionTreeviewIds; }
            [ComVisibleAttribute(true)]
            set { _CollapsedInteractionTreeviewIds = Enumerable.ToList(value); }
        }

        [ComVisibleAttribute(true)]
        public void ExpandInteractionTreeviewId(Guid caseId)
        {
            _CollapsedInteractionTreeviewIds.Remove(caseId);
        }

        [ComVisibleAttribute(true)]
        public void CollapseInteractionTreeviewId(Guid caseId)
        {
            _CollapsedInteractionTreeviewIds.Add(caseId);
        }

        private void CommitInteractionCaseStates()
        {
            OrderedList treeViewIds = new OrderedList();
            foreach (Guid id in CollapsedInteractionTreeviewIds)
            {
                treeViewIds.Add(new Scalar(id));
            }
            AssociatedContext.SaveEntry("collasped-interaction-treeview-ids", treeViewIds);
        }

        private void LoadInteractionCaseStates()
        {
            // Here a missing entry or an entry of another type makes the method return early, so
            // the collapsed list keeps what it held before the load.
            OrderedList treeViewIds = AssociatedContext.GetEntry("collasped-interaction-treeview-ids") as OrderedList;
            if(treeViewIds == null)
            {
                return;
            }
            List<Guid> strings = new List<Guid>();
            foreach (var s in treeViewIds)
            {
                var scalar = (Scalar)s;
                strings.Add((Guid)scalar.Value);
            }
            // Setting the property copies the rebuilt list and replaces the current collapsed set.
            CollapsedInteractionTreeviewIds = strings;
        }
    }
}
