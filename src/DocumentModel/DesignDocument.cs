/*
 * DesignDocument is a persistable document. It holds a site tree of pages, a master tree, a global
 * ruler guide set, an ordered list of generator configuration package ids, and the ids of the
 * default prototype and specification configurations. The init constructor seeds the sitemap with
 * Home and three pages and fills the default annotation property keys. CreateBlankDesignDocument
 * attaches a new document to a file and creates three generator configurations; each is registered
 * as package info, listed, saved and disposed. CommitObjectData writes named entries and
 * LoadObjectData reads them back by saved version; older files keep configuration type names aside
 * until OnLoadComplete applies them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Generators;
using System.Collections;
using System.Runtime.InteropServices;


namespace Quaratia.DocumentModel
{
    public class DesignDocument : PersistableDocument
    {
        /// <summary>
        /// Tree of pages whose nodes hold page package ids; DepthFirstPagePackageIdList casts each
        /// node object to Guid.
        /// </summary>
        private SiteTreeMap _Sitemap;
        /// <summary>
        /// Tree of masters whose nodes may hold either a Guid or a Master object;
        /// DepthFirstMasterPackageIdList accepts both.
        /// </summary>
        private MasterTreeMap _MasterMap;
        /// <summary>
        /// Stays Guid.Empty until CreateBlankDesignDocument or LoadObjectData assigns it.
        /// </summary>
        private Guid _DefaultPrototypeConfigPackageId = Guid.Empty;
        private Guid _DefaultSpecConfigPackageId = Guid.Empty;
        private RulerGuideSet _RulerGuideSet;
        /// <summary>
        /// Non-null only between LoadObjectData for files older than 4.7 and OnLoadComplete; maps
        /// each configuration package id to the type name read from the old file.
        /// </summary>
        private Dictionary<Guid, string> _TempLoadingConfigIdToTypeName;

        [ComVisible(true)]
        public RulerGuideSet RulerGuideSet { [ComVisible(true)] get { return _RulerGuideSet; } }

        /// <summary>
        /// Raised once at the end of ResetPageFragmentPackageIds, after every page and master id
        /// has been replaced and relinked.
        /// </summary>
        public event EventHandler PageFragmentPackageIdsReset;

        protected virtual void OnPageFragmentPackageIdsReset(EventArgs e)
        {
            if (PageFragmentPackageIdsReset != null)
                PageFragmentPackageIdsReset(this, e);
        }

        /// <summary>
        /// Runs the full initialization with init true, so the sitemap gets Home and three pages.
        /// </summary>
        public DesignDocument() : this(true) { }

        /// <summary>
        /// SwapGeneratorConfiguration replaces entries in this list by matching package id.
        /// </summary>
        private List<GeneratorConfiguration> _GeneratorConfigurations = new List<GeneratorConfiguration>();
        /// <summary>
        /// Keeps insertion order, which CommitObjectData preserves when saving. Duplicates are not
        /// checked.
        /// </summary>
        private List<Guid> _GeneratorConfigPackageIds = new List<Guid>();

        /// <summary>
        /// Goes straight to the base constructor, so no sitemap, master map, ruler guide set or
        /// default property keys are created here; those fields stay unset until assigned, e.g. by
        /// LoadObjectData.
        /// </summary>
        public DesignDocument(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

        /// <summary>
        /// Holds the value exactly as set or loaded; only the DocumentType getter maps Unknown to
        /// Standard.
        /// </summary>
        private DesignDocumentType _DocumentType;

        [ComVisible(true)]
        public static void CreateBlankDesignDocument(DocumentFile file, DesignDocumentType docType)
        {
            //create document

            DesignDocument doc = new DesignDocument();
            // The document is attached to the file before any configuration is created. Each
            // configuration below is then saved through that same file.
            file.SetDocument(doc, DocumentChangeAction.FileLoad, false, true);

            doc.DocumentType = docType;

            //create a default prototype configuration
            HtmlPrototypeGeneratorConfiguration prototypeConfig = 
                new HtmlPrototypeGeneratorConfiguration(((PersistableDocument)doc));
            // Registering package info lets GetPackageInfo find the configuration by id.
            // CommitObjectData later reads each listed id's type name from this info.
            doc.CreatePackageInfo(prototypeConfig.PackageId, prototypeConfig.TypeName);
            doc.DefaultPrototypeConfigPackageId = prototypeConfig.PackageId;
            prototypeConfig.Name = Quaratia.International.Local.GetString("Html Prototype 1");
            doc.AddGeneratorConfiguration(prototypeConfig.PackageId);
            // Only the package id stays with the document; the saved configuration object is
            // disposed right after.
            file.SavePackage(prototypeConfig);
            prototypeConfig.Dispose();
            prototypeConfig = null;

            //create a default specification configuration
            Word2007SpecificationGeneratorConfiguration specConfig = 
                new Word2007SpecificationGeneratorConfiguration(doc);
            doc.CreatePackageInfo(specConfig.PackageId, specConfig.TypeName);
            specConfig.Name = Quaratia.International.Local.GetString("Word Spec 1");
            // CommitObjectData reads the type name of this default from its package info, whereas
            // the prototype default is written with a fixed type name.
            doc.DefaultSpecConfigPackageId = specConfig.PackageId;
            doc.AddGeneratorConfiguration(specConfig.PackageId);
            file.SavePackage(specConfig);
            specConfig.Dispose();
            specConfig = null;

            //create a default csv report configuration
            CsvAnnotationReportGeneratorConfiguration csvConfig =
                new CsvAnnotationReportGeneratorConfiguration(doc);
            // The CSV configuration goes into the generator list but is made neither default.
            doc.CreatePackageInfo(csvConfig.PackageId, csvConfig.TypeName);
            csvConfig.Name = Quaratia.International.Local.GetString("Csv Report 1");
            doc.AddGeneratorConfiguration(csvConfig.PackageId);
            file.SavePackage(csvConfig);
            csvConfig.Dispose();
            csvConfig = null;
        }

        public DesignDocument(bool init)
            : base(init)
        {
            // Goes through the overridden Name, so this sets _TempStoreName rather than the base
            // name.
            Name = Quaratia.International.Local.GetString("Untitled");
            //create sitemap to include a home folder and three pages
            Sitemap = new SiteTreeMap(this);
            Node home = null;
            Node page1 = null;
            Node page2 = null;
            Node page3 = null;
            // With init false the sitemap keeps only its root Tree, and home through page3 stay
            // null.
            if (init)
            {
                // Home is child 0 of the root; the pages are children 0, 1 and 2 of Home. A
                // depth-first walk therefore gives Tree, Home, Page 1, Page 2, Page 3.
                home = Sitemap.AddNode(null, Sitemap.Tree, 0, Guid.NewGuid());
                Sitemap.SetNodeName(home, Quaratia.International.Local.GetString("Home"));

                page1 = Sitemap.AddNode(null, home, 0, Guid.NewGuid());
                Sitemap.SetNodeName(page1, Quaratia.International.Local.GetString("Page 1"));

                page2 = Sitemap.AddNode(null, home, 1, Guid.NewGuid());
                Sitemap.SetNodeName(page2, Quaratia.International.Local.GetString("Page 2"));

                page3 = Sitemap.AddNode(null, home, 2, Guid.NewGuid());
                Sitemap.SetNodeName(page3, Quaratia.International.Local.GetString("Page 3"));
            }

            // The master map starts empty whether or not init is set.
            MasterMap = new MasterTreeMap(this);

            //use default document properties
            DocumentPropertyKey objKey = DiagramObjectAnnotationFieldSet.PropertyKey;
            //we look these values up in Annotation.html so do not change keys/values
            objKey.AddProperty(Quaratia.International.Local.GetString("Description"), DocumentDataType.Text);
            // SelectListText holds the options separated by CRLF; the default string yields three
            // options, Proposed, Approved and Incorporated.
            DocumentPropertyKeyItem p1 = objKey.AddProperty(Quaratia.International.Local.GetString("Status"), DocumentDataType.SelectList);
            p1.SelectListText = Quaratia.International.Local.GetString("Proposed\r\nApproved\r\nIncorporated");
            DocumentPropertyKeyItem p2 = objKey.AddProperty(Quaratia.International.Local.GetString("Benefit"), DocumentDataType.SelectList);
            p2.SelectListText = Quaratia.International.Local.GetString("Critical\r\nImportant\r\nUseful");
            objKey.AddProperty(Quaratia.International.Local.GetString("Effort"), DocumentDataType.Text);
            DocumentPropertyKeyItem p3 = objKey.AddProperty(Quaratia.International.Local.GetString("Risk"), DocumentDataType.SelectList);
            p3.SelectListText = Quaratia.International.Local.GetString("High\r\nMedium\r\nLow");
            objKey.AddProperty(Quaratia.International.Local.GetString("Stability"), DocumentDataType.Text);
            objKey.AddProperty(Quaratia.International.Local.GetString("Target Release"), DocumentDataType.Text);
            objKey.AddProperty(Quaratia.International.Local.GetString("Assigned To"), DocumentDataType.Text);
            // The page fragment key gets a single text property, Default.
            DocumentPropertyKey fragmentKey = PageFragmentAnnotationFieldSet.PropertyKey;
            fragmentKey.AddProperty(Quaratia.International.Local.GetString("Default"), DocumentDataType.Text);

            GlobalVariableSet.AddGlobalVariable(Quaratia.International.Local.GetString("OnLoadVariable"));

            // A global ruler guide set is always created here; LoadObjectData replaces it when
            // loading.
            _RulerGuideSet = new RulerGuideSet(this);
            _RulerGuideSet.IsGlobal = true;
        }

        [ComVisible(true)]
        public void AddGeneratorConfiguration(Guid configId)
        {
            // No duplicate check: adding an id twice gives two entries, and CommitObjectData
            // writes both.
            _GeneratorConfigPackageIds.Add(configId);
        }

        [ComVisible(true)]
        public void RemoveGeneratorConfiguration(Guid id)
        {
            // List.Remove drops only the first matching entry, and then the package itself is
            // removed from the document.
            _GeneratorConfigPackageIds.Remove(id);
            RemovePackage(id);
        }

        [ComVisible(true)]
        public DesignDocumentType DocumentType
        {
            [ComVisible(true)]
            get 
            { 
                // Reading never returns Unknown. The stored value is left as is, so
                // CommitObjectData can still write Unknown.
                if( _DocumentType == DesignDocumentType.Unknown )
                {
                    return DesignDocumentType.Standard;
                }
                return _DocumentType; 
            }
            [ComVisible(true)]
            set { _DocumentType = value; }
        }

        [ComVisible(true)]
        public Guid DefaultPrototypeConfigPackageId
        {
            [ComVisible(true)]
            get { return _DefaultPrototypeConfigPackageId; }
            [ComVisible(true)]
            set { _DefaultPrototypeConfigPackageId = value; }
        }
        [ComVisible(true)]
        public Guid DefaultSpecConfigPackageId
        {
            [ComVisible(true)]
            get { return _DefaultSpecConfigPackageId; }
            [ComVisible(true)]
            set { _DefaultSpecConfigPackageId = value; }
        }

        [ComVisible(true)]
        public IEnumerable<Guid> GeneratorConfigPackageIds
        {
            // Returns the list itself, so a caller enumerating it sees later Add and Remove calls,
            // and changing the list mid-enumeration throws.
            [ComVisible(true)]
            get { return _GeneratorConfigPackageIds; }
        }

        [ComVisible(true)]
        public void SwapGeneratorConfiguration(GeneratorConfiguration config)
        {
            // Every entry with a matching package id is replaced, not just the first. If nothing
            // matches, nothing changes and the config is not added.
            Guid setId = config.PackageId;
            for (int setIndex = 0; setIndex < _GeneratorConfigurations.Count; setIndex++)
            {
                if (_GeneratorConfigurations[setIndex].PackageId == setId)
                {
                    _GeneratorConfigurations[setIndex] = config;
                }
            }

        }


        /// <summary>
        /// Matches only the diagram object field set's package id; any other id returns null.
        /// </summary>
        private AnnotationFieldSet GetAnnotationFieldSet(Guid packageId)
        {
            if (DiagramObjectAnnotationFieldSet.PackageId == packageId)
            {
                return DiagramObjectAnnotationFieldSet;
            }
            return null;
        }

        //create a unique id for the name (so that compiled renames don't break)
        [ComVisible(true)]
        public string GetUniqueUnusedName(string format, Hashtable ht)
        {
            // Tries format with 1, 2, 3 and so on until a name is free. For example, format "Page
            // {0}" with "Page 1" and "Page 2" as keys returns "Page 3".
            int i = 1;
            while (true)
            {
                string newName = string.Format(format, i);
                if (!IsNameCollision(newName, ht))
                {
                    return newName;
                }
                i++;
            }
        }

        [ComVisible(true)]
        public void ResetPageFragmentPackageIds()
        {
            // The infos are copied first because the loop removes and re-registers package infos
            // while iterating.
            List<PackageInfo> infos = new List<PackageInfo>(GetAllPackageInfos());
            foreach (PackageInfo info in infos)
            {
                if (info.PackageTypeName.Equals("Quaratia:Page") || info.PackageTypeName.Equals("Quaratia:Master"))
                {
                    //fix package id
                    Guid oldPackageId = info.PackageId;
                    // The old id is removed before the info gets a new id and is registered again.
                    // The tree node still points at the old id until AssignObjectToNode.
                    RemovePackage(oldPackageId);
                    info.ResetPackageId();
                    SetPackageInfo(info);

                    //update sitemap or master map linkage
                    TreeMap map = info.PackageTypeName.Equals("Quaratia:Master") ? (TreeMap)MasterMap : Sitemap;
                    // Looks the node up by the saved old id, since the info now carries the new
                    // one.
                    Node n = map.GetNodeFromObject(oldPackageId);
                    map.AssignObjectToNode(n, info.PackageId);
                }
            }
            OnPageFragmentPackageIdsReset(EventArgs.Empty);

        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // Runs the base first so package infos exist, then overwrites their type names from
            // the old-format data. Clearing the dictionary afterwards means this happens only once
            // per load.
            base.OnLoadComplete(e);
            if (_TempLoadingConfigIdToTypeName != null)
            {
                foreach (KeyValuePair<Guid, string> pair in _TempLoadingConfigIdToTypeName)
                {
                    PackageInfo info = GetPackageInfo(pair.Key);
                    info.PackageTypeName = pair.Value;
                }
                _TempLoadingConfigIdToTypeName = null;
            }
        }

        /// <summary>
        /// Backs Name. Starts empty and is set to the localized "Untitled" by the init constructor.
        /// </summary>
        string _TempStoreName = "";
        [ComVisible(true)]
        public override string Name
        {
            [ComVisible(true)]
            get { return _TempStoreName; }
            [ComVisible(true)]
            set { _TempStoreName = value; }
        }

        /// <summary>
        /// The document's name in its own package info, which Name does not read.
        /// </summary>
        [ComVisible(true)]
        public string BaseName
        {
            [ComVisible(true)]
            get { return base.Name; }
        }


        private bool IsNameCollision(string newID, Hashtable ht)
        {
            // Only the hashtable's keys are compared, case-sensitively as the string keys hash.
            return ht.ContainsKey(newID);
        }


        [ComVisible(true)]
        public SiteTreeMap Sitemap 
        { 
            [ComVisible(true)] 
            get { return _Sitemap; } 
            [ComVisible(true)] 
            set { _Sitemap = value; } 
        }

        [ComVisible(true)]
        public MasterTreeMap MasterMap 
        { 
            [ComVisible(true)] 
            get { return _MasterMap; } 
            [ComVisible(true)] 
            set { _MasterMap = value; } 
        }

        [ComVisible(true)]
        public bool ContainsPagePackageId(Guid id)
        {
            // Builds the full depth-first id array on every call and searches it linearly.
            return Array.IndexOf(DepthFirstPagePackageIdList, id) > -1;
        }

        //Complements the Node list, returns package ids
        [ComVisible(true)]
        public Guid[] DepthFirstPagePackageIdList
        {
            [ComVisible(true)]
            get
            {
                // A sitemap with no root Tree yields an empty array.
                if (Sitemap.Tree != null)
                {
                    Node[] list = Sitemap.Tree.DepthFirstNodeList;
                    // Index 0 of the depth-first list is the root Tree itself, so it is skipped.
                    // For example, the init sitemap gives 5 nodes and 4 page ids: Home and Pages
                    // 1–3.
                    Guid[] plist = new Guid[list.Length - 1];
                    for (int i = 0; i < plist.Length; i++)
                    {
                        //skips 'tree' which doesn't have a package id
                        plist[i] = (Guid)Sitemap.GetObjectFromNode(list[i+1]);
                    }

                    return plist;
                }
                else
                {
                    return new Guid[0];
                }
            }
        }

        [ComVisible(true)]
        public bool ContainsMasterPackageId(Guid id)
        {
            return Array.IndexOf(DepthFirstMasterPackageIdList, id) > -1;
        }

        //Complements the Node list, returns package ids of nodes pointing to package ids OR Masters
        [ComVisible(true)]
        public Guid[] DepthFirstMasterPackageIdList
        {
            [ComVisible(true)]
            get
            {
                ArrayList al = new ArrayList();
                // Unlike the page list, no null check is made on the master root.
                Node[] list = MasterMap.Tree.DepthFirstNodeList;
                // Starts at list[1] to skip the root. Node objects that are neither Guid nor
                // Master are skipped, so the result can be shorter than the node count.
                for (int i = 0; i < list.Length - 1; i++)
                {
                    Node n = list[i + 1];
                    object o = MasterMap.GetObjectFromNode(n);
                    //skips 'tree' which doesn't have a package id
                    if (o is Guid)
                    {
                        Guid g = (Guid)o;
                        al.Add(g);
                    }
                    else if (o is Master)
                    {
                        Guid g = ((Master)o).PackageId;
                        al.Add(g);
                    }
                }
                return (Guid[])al.ToArray(typeof(Guid));
            }
        }

        [ComVisible(true)]
        public void PopulateNodeTables(Hashtable nodeTable, Hashtable nameTable, Node n)
        {
        }

        /// <summary>
        /// Returns a dictionary mapping names to package ids, for pages containing the given master id.
        /// </summary>
        [ComVisible(true)]
        public Dictionary<string, Guid> PageNameToIdContainingMaster(Guid masterId)
        {
            Dictionary<string, Guid> map = new Dictionary<string, Guid>();
            // Pages are visited depth-first. When two qualifying pages share a name, the later
            // one's id overwrites the earlier.
            Guid[] pageIds = DepthFirstPagePackageIdList;
            foreach (Guid id in pageIds)
            {
                PackageInfo pkgInfo = GetPackageInfo(id);
                // A page qualifies when its package info lists masterId as a dependency.
                if (pkgInfo.GetDependencyById(masterId) != null)
                {
                    map[pkgInfo.PackageName] = id;
                }
            }
            return map;
        }

        /// <summary>
        /// Returns a dictionary mapping names to package ids, for masters containing the given master id.
        /// </summary>
        [ComVisible(true)]
        public Dictionary<string, Guid> MasterNameToIdContainingMaster(Guid masterId)
        {
            Dictionary<string, Guid> map = new Dictionary<string, Guid>();
            // Same test as for pages, run over the master ids in depth-first order; a repeated
            // name keeps the last id.
            Guid[] masterIds = DepthFirstMasterPackageIdList;
            foreach (Guid id in masterIds)
            {
                PackageInfo pkgInfo = GetPackageInfo(id);
                if (pkgInfo.GetDependencyById(masterId) != null)
                {
                    map[pkgInfo.PackageName] = id;
                }
            }
            return map;
        }

        /// <summary>
        /// Returns a dictionary mapping names to package ids, for pages/masters containing the given master id.
        /// </summary>
        [ComVisible(true)]
        public Dictionary<string, Guid> PackageNameToIdContainingMaster(Guid masterId)
        {
            Dictionary<string, Guid> map = new Dictionary<string, Guid>();

            // Pages are added first and masters second, so a master sharing a page's name replaces
            // that page's entry.
            Guid[] pageIds = DepthFirstPagePackageIdList;
            foreach (Guid id in pageIds)
            {
                PackageInfo pkgInfo = GetPackageInfo(id);
                if (pkgInfo.GetDependencyById(masterId) != null)
                {
                    map[pkgInfo.PackageName] = id;
                }
            }

            Guid[] masterIds = DepthFirstMasterPackageIdList;
            foreach (Guid id in masterIds)
            {
                PackageInfo pkgInfo = GetPackageInfo(id);
                if (pkgInfo.GetDependencyById(masterId) != null)
                {
                    map[pkgInfo.PackageName] = id;
                }
            }

            return map;
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The base data is committed first, then this document's own named entries.
            base.CommitObjectData();
            // Both maps are saved as internal references; LoadObjectData reads them back through
            // ObjectReference.ReferredObject.
            AssociatedContext.SaveEntry("sitemap", new InternalObjectReference(_Sitemap));
            AssociatedContext.SaveEntry("mastermap", new InternalObjectReference(_MasterMap));

            // The prototype default is always tagged with the HTML prototype type name, whatever
            // configuration the id refers to.
            AssociatedContext.SaveEntry(
                "default-prototype-configuration-id",
                new PackageId(_DefaultPrototypeConfigPackageId, "Quaratia:HtmlPrototypeGeneratorConfiguration"));

            DesignDocument doc = (DesignDocument)ParentDocument;
            // The spec default's type name comes from its package info, so this requires a package
            // info registered under _DefaultSpecConfigPackageId.
            string defaultSpecConfigTypeName = doc.GetPackageInfo(_DefaultSpecConfigPackageId).PackageTypeName;
            AssociatedContext.SaveEntry(
                "default-specification-configuration-id",
                new PackageId(_DefaultSpecConfigPackageId, defaultSpecConfigTypeName));

            OrderedList generatorConfigIds = new OrderedList();
            // The list is registered as an entry first and filled afterwards, one PackageId per
            // configuration in list order.
            AssociatedContext.SaveEntry("generator-configuration-ids", generatorConfigIds);
            foreach (Guid packageId in _GeneratorConfigPackageIds)
            {
                PackageInfo info = GetPackageInfo(packageId);
                generatorConfigIds.SaveEntry(new PackageId(packageId, info.PackageTypeName));
            }

            // Writes the raw stored value, not the Unknown-to-Standard mapping of the getter.
            AssociatedContext.SaveEntry("document-type", new Scalar((int)_DocumentType));

            AssociatedContext.SaveEntry("ruler-guide-set", new InternalObjectReference(_RulerGuideSet));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // The base must load first so the context's entries and package infos are available.
            base.LoadObjectData();
            _Sitemap = (SiteTreeMap) ((ObjectReference) AssociatedContext.GetEntry("sitemap")).ReferredObject;
            _MasterMap = (MasterTreeMap) ((ObjectReference) AssociatedContext.GetEntry("mastermap")).ReferredObject;

            // Files from 4.7 on use the "-id" entry names; 5.5 and later also store the document
            // type. Older files use the earlier entry names handled in the else branch.
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(4, 7))
            {
                if (AssociatedContext.PackageContext.SavedVersion >= new Version(5, 5))
                {                                  
                    _DocumentType = (DesignDocumentType)((Quaratia.DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("document-type")).Value;
                }

                _DefaultPrototypeConfigPackageId = ((PackageId) AssociatedContext.GetEntry("default-prototype-configuration-id")).Value;
                _DefaultSpecConfigPackageId = ((PackageId) AssociatedContext.GetEntry("default-specification-configuration-id")).Value;

                OrderedList generatorConfigIds = (OrderedList)AssociatedContext.GetEntry("generator-configuration-ids");
                foreach (PackageId id in generatorConfigIds)
                {
                    // Appends to whatever the list already holds.
                    _GeneratorConfigPackageIds.Add(id.Value);
                }
            }
            else
            {
                // Old files store these entries in a form that must be converted to PackageId.
                PackageId pkgId = (PackageId)AssociatedContext.GetEntry("default-prototype-configuration").ConvertTo(typeof(PackageId));
                _DefaultPrototypeConfigPackageId = pkgId.Value;
                PackageId pkgId2 = (PackageId)AssociatedContext.GetEntry("default-specification-configuration").ConvertTo(typeof(PackageId));
                _DefaultSpecConfigPackageId = pkgId2.Value;

                // The type names collected here are applied to the package infos in
                // OnLoadComplete, after the base load completes.
                _TempLoadingConfigIdToTypeName = new Dictionary<Guid, string>();
                OrderedList generatorConfigurationIdList = (OrderedList)AssociatedContext.GetEntry("generator-configurations");
                foreach (ObjectReference oRef in generatorConfigurationIdList)
                {
                    PackageId id = (PackageId)oRef;
                    _GeneratorConfigPackageIds.Add(id.Value);
                    _TempLoadingConfigIdToTypeName[id.Value] = id.PackageTypeName;
                }
            }


            // Files before 6.0 have no ruler guide set entry, so a new global one is created with
            // Owner.
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0))
            {
                _RulerGuideSet = (RulerGuideSet)((ObjectReference)AssociatedContext.GetEntry("ruler-guide-set")).ReferredObject;
                _RulerGuideSet.IsGlobal = true;
            }
            else
            {
                _RulerGuideSet = new RulerGuideSet(Owner);
                _RulerGuideSet.IsGlobal = true;
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            // A fixed type name, independent of any instance state.
            [ComVisible(true)]
            get { return "Quaratia:DesignDocument"; }
        }


    }

    /// <summary>
    /// Event data carrying a single tree Node. The setter is private, so the node cannot change
    /// after construction.
    /// </summary>
    public class TreeMapNodeEventArgs : EventArgs
    {
        private Node _Node;

        public TreeMapNodeEventArgs(Node node)
        {
            Node = node;
        }

        [ComVisible(true)]
        public Node Node
        {
            [ComVisible(true)]
            get { return _Node; }
            private set { _Node = value; }
        }
    }
}
