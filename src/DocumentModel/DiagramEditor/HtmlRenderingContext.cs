/*
 * Holds the shared state for one HTML export pass over diagram pages: output buffers for markup
 * and style sheets, a table of script ids per object, and caches that let images already generated
 * be reused. Rendering code sets CurrentObject and ReferenceChain as it walks into reference
 * objects, and the ids, paths and lookups here read those two values, so both must describe the
 * object being rendered before anything is requested. Image lookups work in two layers: a map
 * keyed by master that ties an object inside a referenced master to a file, and definition maps
 * that match images by their drawing parameters. While master reuse is active, the resource path
 * properties switch to the referenced master's folder.
 */
namespace Quaratia.DocumentModel.DiagramEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;

    using Quaratia.DocumentModel.Objects;
    using Quaratia.Platform.Drawing;

    public class HtmlRenderingContext
    {
        #region Constructors and Destructors

        /// <summary>
        /// Output buffers start with room for 4000 characters each; MasterObjectIdToPath and
        /// MasterIdToResourcesPath are not created here and must be assigned before any call
        /// reaches them with master reuse active.
        /// </summary>
        public HtmlRenderingContext()
        {
            this.FullResourcePath = "";
            this.PageIdToPageFileName = new Hashtable();
            this.Html = new StringBuilder(4000);
            this.Css = new StringBuilder(4000);
            this.Ie6Css = new StringBuilder(4000);
            this.ReferenceChain = new ArrayList();
            this.PositionType = "absolute";
            this.PreloadImages = new List<string>();
            this.DoNotWrapText = false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Maps a key built by GetKey (reference ids joined with colons, then the object id) to the
        /// script id handed out for that key.
        /// </summary>
        private readonly Hashtable _IdTable = new Hashtable();
        private readonly Dictionary<ImageBoxImageFileDefinition, string> _ImageBoxImageDefinitionToPath =
            new Dictionary<ImageBoxImageFileDefinition, string>();
        private readonly Dictionary<ShapeImageFileDefinition, string> _ShapeImageFileDefinitionToPath =
            new Dictionary<ShapeImageFileDefinition, string>();

        /// <summary>
        /// Numeric suffix of the next script id; only CurrentScriptObjectId advances it, so ids
        /// handed out by one context do not repeat.
        /// </summary>
        private int _IdCounter;
        private PageStyle _PageStyle;
        private bool _TryReuseMasterImages;
        private string _ResourcePath;
        private string _FullResourcePath;

        /// <summary>
        /// Links an object inside a referenced master, plus a sub identifier, to the image file
        /// already written for it; lookups scan it with IsSameAs rather than using the dictionary's
        /// key lookup.
        /// </summary>
        [ComVisible(true)]
        public Dictionary<MasterImageFileDefinition, string> MasterObjectIdToPath;
        #endregion

        #region Properties

        [ComVisible(true)]
        public bool BringToFrontOnSwapOut { get; set; }

        [ComVisible(true)]
        public bool ParentRenderedImage { get; set; }

        [ComVisible(true)]
        public bool UsePointFontUnit { get; set; }

        [ComVisible(true)]
        public int DocumentDPI { get; set; }

        [ComVisible(true)]
        public string PositionType { get; set; }

        [ComVisible(true)]
        public ArrayList ReferenceChain { get; set; }

        [ComVisible(true)]
        public AxRectangleF ReferenceOffset { get; set; }

        [ComVisible(true)]
        public DiagramObject CurrentObject { get; set; }

        [ComVisible(true)]
        public StringBuilder Html { get; private set; }

        [ComVisible(true)]
        public StringBuilder Css { get; private set; }

        [ComVisible(true)]
        public StringBuilder Ie6Css { get; private set; }

        [ComVisible(true)]
        public Hashtable PageIdToPageFileName { get; set; }

        [ComVisible(true)]
        public List<string> PreloadImages { get; private set; }

        [ComVisible(true)]
        public bool AllowBasicLinksInHtml { get; set; }

        [ComVisible(true)]
        public PageStyle PageStyle
        {
            get
            {
                return this._PageStyle;
            }
            set
            {
                // The three sketch flags are copied at assignment, so later changes on the same
                // PageStyle reach this context only when the property is set again; null clears
                // all three.
                this._PageStyle = value;
                if (this._PageStyle == null)
                {
                    this.HasSketchShapeChanges = this.HasSketchImageChanges = this.HasSketchTextChanges = false;
                }
                else
                {
                    this.HasSketchShapeChanges = this._PageStyle.HasSketchShapeChanges;
                    this.HasSketchImageChanges = this._PageStyle.HasSketchImageChanges;
                    this.HasSketchTextChanges = this._PageStyle.HasSketchTextChanges;
                }
            }
        }

        [ComVisible(true)]
        public bool HasSketchShapeChanges { get; set; }

        [ComVisible(true)]
        public bool HasSketchImageChanges { get; set; }

        [ComVisible(true)]
        public bool HasSketchTextChanges { get; set; }

        [ComVisible(true)]
        public bool TryReuseMasterImages
        {
            get
            {
                // Sketch changes to shapes or images alter the drawn pixels, and sketch text does
                // too when rich text is rendered as an image, so in those cases master images are
                // not shared, whatever the stored setting.
                if (this.HasSketchImageChanges || this.HasSketchShapeChanges)
                {
                    return false;
                }
                else if (this.HasSketchTextChanges && this.RichTextAsImage)
                {
                    return false;
                }

                return this._TryReuseMasterImages;
            }
            set
            {
                this._TryReuseMasterImages = value;
            }
        }

        [ComVisible(true)]
        public string CurrentScriptObjectId
        {
            get
            {
                // Ids are allocated on first read: the first new key gets "u0", the next "u1", and
                // reading again with the same ReferenceChain and CurrentObject returns the stored
                // id.
                string key = this.GetKey(this.ReferenceChain, this.CurrentObject);
                if (!this._IdTable.Contains(key))
                {
                    string newId = "u" + string.Format("{0}", this._IdCounter++);
                    this._IdTable[key] = newId;
                    return newId;
                }
                return this._IdTable[key] as string;
            }
        }

        [ComVisible(true)]
        public string ResourcePath
        {
            get
            {
                if (this.TryReuseMasterImages)
                {
                    Guid rdoMasterId = this.CurrentMasterId;

                    if (rdoMasterId != Guid.Empty)
                    {
                        // The current master id must be a key here; the Dictionary indexer throws
                        // KeyNotFoundException otherwise.
                        string fullResPath = this.MasterIdToResourcesPath[rdoMasterId];

                        // Keeps only the text after the last slash: "res/m1" gives "m1"; with no
                        // slash LastIndexOf returns -1, so the whole string comes back.
                        return fullResPath.Substring(fullResPath.LastIndexOf("/") + 1, fullResPath.Length - fullResPath.LastIndexOf("/") - 1);
                    }
                }       
                return this._ResourcePath;
            }
            set
            {
                this._ResourcePath = value;
            }
        }

        [ComVisible(true)]
        public string FullResourcePath
        {
            get
            {
                if (this.TryReuseMasterImages)
                {
                    Guid rdoMasterId = this.CurrentMasterId;

                    if (rdoMasterId != Guid.Empty)
                    {
                        // Every reference to the same master resolves to that master's one folder
                        // instead of the page's own.
                        return this.MasterIdToResourcesPath[rdoMasterId];
                    }
                }    
                return this._FullResourcePath;
            }
            set
            {
                this._FullResourcePath = value;
            }
        }

        private Guid CurrentMasterId
        {
            get
            {
                // Only the innermost reference counts; each ReferenceChain entry must be a
                // ReferenceDiagramObject or the cast below throws.
                if (this.ReferenceChain.Count > 0)
                {
                    ReferenceDiagramObject rdo = (ReferenceDiagramObject)this.ReferenceChain[this.ReferenceChain.Count - 1];

                    return rdo.ReferredMasterId;
                }
                return Guid.Empty;
            }
        }

        [ComVisible(true)]
        public bool RichTextAsImage { get; set; }
        
        [ComVisible(true)]
        public Dictionary<Guid, string> MasterIdToResourcesPath { get; set; }

        [ComVisible(true)]
        public bool DoNotWrapText { get; set; }

        #endregion

        #region Public Methods

        [ComVisible(true)]
        public void AddShapeImageFileDefinitionToPath(string subIdentifier, string type, string shape, float cornerRadius, Fill fill, Fill borderFill, ConnectorLineStyle lineStyle, float borderWidth, AxSizeF size, string path)
        {
            // The returned id, Guid.Empty when reuse is off, becomes part of the definition, so
            // lookups only match images made under the same master.
            Guid rdoMasterId = AddMasterObjectIdToPath(subIdentifier, path);
     
            ShapeImageFileDefinition file = new ShapeImageFileDefinition(rdoMasterId, type, shape, cornerRadius, fill, borderFill, lineStyle, borderWidth, size);

            this._ShapeImageFileDefinitionToPath.Add(file, path);
        }

        [ComVisible(true)]
        public void AddImageBoxImageFileDefinitionToPath(string subIdentifier, string hash, AxRectangleF preserveCornersRect, AxSizeF size, string path)
        {
            Guid rdoMasterId = AddMasterObjectIdToPath(subIdentifier, path);

            ImageBoxImageFileDefinition file = new ImageBoxImageFileDefinition(rdoMasterId, hash, preserveCornersRect, size);

            this._ImageBoxImageDefinitionToPath.Add(file, path);
        }

        [ComVisible(true)]
        public Guid AddMasterObjectIdToPath(string subIdentifier, string path)
        {
            Guid rdoMasterId = Guid.Empty;
            if (this.TryReuseMasterImages)
            {
                rdoMasterId = this.CurrentMasterId;
                if (rdoMasterId != Guid.Empty)
                {
                    // CurrentObject must be set here; its id tells apart the different members of
                    // one master.
                    Guid drawingMemberOfGroup = this.CurrentObject.UniqueIdentifier;

                    this.MasterObjectIdToPath.Add(new MasterImageFileDefinition(rdoMasterId, drawingMemberOfGroup, subIdentifier), path);
                }
            }
            return rdoMasterId;
        }

        [ComVisible(true)]
        public string GetExistingImagePath(string subIdentifier, bool useGeneratedImage, string hash, AxRectangleF preserveCornersRect, AxSizeF size)
        {
            // Starting empty lets the length check tell a hit from a miss, since
            // GetPathFromMasterObjectId writes retVal only when it finds a match.
            string retVal = "";
            Guid rdoMasterId = this.GetPathFromMasterObjectId(subIdentifier, ref retVal);
            if (retVal.Length > 0)
            {
                return retVal;
            }

            ImageBoxImageFileDefinition imageFile = new ImageBoxImageFileDefinition(rdoMasterId, hash, preserveCornersRect, size);

            foreach (ImageBoxImageFileDefinition file in this._ImageBoxImageDefinitionToPath.Keys)
            {
                if (file.IsSameAs(imageFile, useGeneratedImage))
                {
                    string path = this._ImageBoxImageDefinitionToPath[file];

                    // Recording the hit under the master link lets the next lookup for this object
                    // and sub identifier end at the first step.
                    if (rdoMasterId != Guid.Empty)
                    {
                        this.AddMasterObjectIdToPath(subIdentifier, path);
                    }

                    return path;
                }
            }

            // An empty string means no known image matches these parameters.
            return "";
        }


        [ComVisible(true)]
        public Guid GetPathFromMasterObjectId(string subIdentifier, ref string retVal)
        {            
            Guid rdoMasterId = Guid.Empty;
            if (this.TryReuseMasterImages)
            {
                rdoMasterId = this.CurrentMasterId;
                if (rdoMasterId != Guid.Empty)
                {
                    Guid objId = this.CurrentObject.UniqueIdentifier;

                    MasterImageFileDefinition thisMasterImage = new MasterImageFileDefinition(rdoMasterId, objId, subIdentifier);

                    // The scan does not stop on a match, so if several keys match, the last one
                    // enumerated supplies the path.
                    foreach (MasterImageFileDefinition file in this.MasterObjectIdToPath.Keys)
                    {
                        if (thisMasterImage.IsSameAs(file))
                        {
                            retVal = this.MasterObjectIdToPath[file];
                        }
                    }
                }
            }
            return rdoMasterId;
        }

        [ComVisible(true)]
        public string GetExistingImagePath(string subIdentifier, string type, string shape, float cornerRadius, Fill fill, Fill borderFill, ConnectorLineStyle lineStyle, float borderWidth, AxSizeF size)
        {
            string retVal = "";
            Guid rdoMasterId = this.GetPathFromMasterObjectId(subIdentifier, ref retVal);
            if (retVal.Length > 0)
            {
                return retVal;
            }

            // Same two-step lookup as the image-box overload, matching on shape drawing parameters
            // instead of hash and preserved corners.
            ShapeImageFileDefinition imageFile = new ShapeImageFileDefinition(rdoMasterId, type, shape, cornerRadius, fill, borderFill, lineStyle, borderWidth, size);

            foreach (ShapeImageFileDefinition file in this._ShapeImageFileDefinitionToPath.Keys)
            {
                if (file.IsSameAs(imageFile))
                {
                    string path = this._ShapeImageFileDefinitionToPath[file];

                    if (rdoMasterId != Guid.Empty)
                    {
                        this.AddMasterObjectIdToPath(subIdentifier, path);
                    }

                    return path;
                }
            }

            return "";
        }

        [ComVisible(true)]
        public void ClearImageFileDefinitionToPath()
        {
            this._ShapeImageFileDefinitionToPath.Clear();
        }

        [ComVisible(true)]
        public string GetScriptObjectId(DiagramObject obj, ArrayList refChain)
        {
            // A null chain means the object sits directly on the page, which gives a key made of
            // its own id alone.
            if (refChain == null)
            {
                refChain = new ArrayList();
            }
            string key = this.GetKey(refChain, obj);
            if (!this._IdTable.Contains(key))
            {
                // Unlike CurrentScriptObjectId this never allocates; an object without an id
                // yields an empty string.
                return "";
            }
            return this._IdTable[key] as string;
        }

        [ComVisible(true)]
        public string GetScriptObjectId(IEnumerable<Guid> rdoPath, Guid objId)
        {          
            // Takes the reference ids directly, so callers without DiagramObject instances build
            // the same key as the chain-based overload.
            string key = this.GetKey(rdoPath, objId);
            if (!this._IdTable.Contains(key))
            {
                return "";
            }
            return this._IdTable[key] as string;                
        }

        #endregion

        #region Methods

        private string GetKey(IEnumerable<Guid> rdoPath, Guid objId)
        {
            string key = null;
            foreach (Guid id in rdoPath)
            {
                // Starting from null works because C# concatenation treats null as empty: path [A,
                // B] and object C give "A:B:C", and an empty path gives just "C".
                key += id + ":";
            }
            key += objId;
            return key;
        }

        private string GetKey(ArrayList refChain, DiagramObject child)
        {
            List<Guid> idList = new List<Guid>();
            // Each chain entry is cast to DiagramObject, and only its UniqueIdentifier enters the
            // key.
            foreach (DiagramObject obj in refChain)
            {
                idList.Add(obj.UniqueIdentifier);
            }

            return GetKey(idList, child.UniqueIdentifier);
        }

        #endregion
    }
}
