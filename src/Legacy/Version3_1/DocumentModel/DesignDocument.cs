/*
 * Models a design document: a sitemap of pages, a reference library, a template library, and a
 * built-in library of ready-made HTML control elements, with lookups across them and the steps
 * that read and write the document. A new document gets its sitemap and empty libraries from the
 * constructor. A loaded one gets them from LoadObjectData, and OnFinishedLoading then builds the
 * control library, the package list and the two tree maps. CommitObjectData writes those derived
 * maps and package infos back together with the generator configurations, so it depends on the
 * load-finish step having run first. ConvertFor35Stage2 copies notes into annotations and builds
 * generator configurations from the loaded prototype and report settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.DocumentModel.Generators;
using Quaratia.Legacy.Version3_1.Libraries;
using Quaratia.Legacy.Version3_1.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
    /// An object of this type represents an ordinary design document.
	/// </summary>
    [Serializable]
    internal class DesignDocument : PersistableDocument
    {
        /// <summary>
        /// Rebuilt from the sitemap and libraries in OnFinishedLoading and kept out of binary
        /// serialization; ConvertFor35Stage2 appends to it and CommitObjectData writes it out.
        /// </summary>
        [NonSerialized]
        private ArrayList _PackageInfos;
        /// <summary>
        /// Copy of the sitemap's page tree built at load finish; CommitObjectData writes it under
        /// the "sitemap" entry.
        /// </summary>
        private SiteTreeMap _SiteMapNew;
        /// <summary>
        /// Tree grouping references and templates, built at load finish and written under the
        /// "mastermap" entry.
        /// </summary>
        private MasterTreeMap _MasterMap;

        private Sitemap _Sitemap;
        private Library _ReferenceLibrary;
        private Library _TemplateLibrary;
        private Library _HtmlLibrary;
        private string _SavedProductName = "";

        /// <summary>
        /// Filled by ConvertFor35Stage2 and written in order by CommitObjectData; nothing in this
        /// class reads it back on load.
        /// </summary>
        private ArrayList _GeneratorConfigurations = new ArrayList();
        private GeneratorConfiguration _DefaultPrototypeConfiguration;
        private GeneratorConfiguration _DefaultSpecificationConfiguration;

        private Prototype _Prototype;
        private Report _Report;

        /// <summary>
        /// The field target keeps subscriber delegates out of the serialized object graph, so
        /// handlers do not have to be serializable.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler HtmlLibraryChanged;

        /// <summary>
        /// Raised by LoadHTMLLibrary only after the new library is stored, so handlers that read
        /// HtmlLibrary see the rebuilt one; the null check skips raising when nothing is
        /// subscribed.
        /// </summary>
        protected virtual void OnHtmlLibraryChanged(EventArgs e) 
		{
			if (HtmlLibraryChanged != null) 
			{
				HtmlLibraryChanged(this, e);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <c>Document</c> class.
		/// </summary>
        public DesignDocument() : this (true)
        {}
		
        /// <summary>
        /// Sets only the identity through the base class and skips the name, sitemap and library
        /// setup, so those fields stay null until LoadObjectData fills them.
        /// </summary>
        public DesignDocument(System.Guid id) : base(id)
        {}

        /// <summary>
        /// With init false the sitemap starts with no pages; with true it gets one child node under
        /// the tree whose page is named "Home". The HTML control library is not built here; that
        /// happens on a measurement-unit change or at load finish.
        /// </summary>
        public DesignDocument(bool init) : base(init)
        {
            Name = "Untitled";
            Sitemap theSitemap = new Sitemap(this);

            if (init)
            {
                // The page for the new node exists as soon as the node is added, because GetPage
                // returns it right away for renaming.
                Node root = theSitemap.Tree.AddChild();
                Page rootPage = theSitemap.GetPage(root);
                rootPage.Name = "Home";
            }
            Sitemap = theSitemap;
            
            // Both libraries start empty; a loaded document replaces them with the stored ones in
            // LoadObjectData.
            _ReferenceLibrary = new Library(this);
            _TemplateLibrary = new Library(this);

            AttachEvents();
        }

        /// <summary>
        /// Builds a fresh library of control elements each time it runs and replaces the previous
        /// one, so repeated calls never accumulate duplicates. Every element follows the same
        /// pattern: create the object at the origin, drag one resize box by a size given in pixels
        /// and converted into the document's MeasurementUnits, call Resize, then wrap the object in
        /// a library element with a name and an icon taken by index from the shared icon list.
        /// </summary>
        private void LoadHTMLLibrary()
        {
            Library hL = new Library(this);

            // Objects belong to the library's containing document, not to the library itself.
            ImageBox iB = new ImageBox(hL.ContainingDocument);
            iB.Location = new PointF(0, 0);
            // Dragging the bottom-right box by the converted size sets width and height together,
            // for example 50 by 50 pixels for the image box.
            ResizeBox ieResizeBox = iB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            iB.LoadDisplayedImage(ImageListContainer.LibraryIconsImageList.Images[13],"");
            // Sizes are written in pixels so the default element sizes look the same whatever unit
            // the document measures in; the conversion turns them into that unit before the box
            // moves.
            ieResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                    MeasurementUnits,
                    DiagramUnits.Pixels,
                    new SizeF(50, 50)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);

            // Resize applies the box movement to the object's bounds; the element is added to the
            // library only after this, so it carries the final size.
            iB.Resize();
            DiagramLibraryElement drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(iB);
            drb.Name = "Image";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[12];
            hL.AddElement(drb);

            RichTextPanel rtb = new RichTextPanel(hL.ContainingDocument);
            rtb.Location = new PointF(0, 0);
            // The right-hand box moves only sideways, so the zero height in the size below leaves
            // the panel's height as it was and widens it by 150 pixels.
            ResizeBox rtResizeBox = rtb.ResizeBoxes[ResizeBoxPosition.Right];
            rtResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                    MeasurementUnits,
                    DiagramUnits.Pixels,
                    new SizeF(150, 0)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);

            rtb.Resize();

            // The variable is reused for each new element; the earlier one is already in the
            // library, so reassigning it does not drop it.
            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(rtb);
            drb.Name = "Text Panel";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[9];
            hL.AddElement(drb);

            Hyperlink hB = new Hyperlink(hL.ContainingDocument);
            // The element is created and named before the hyperlink is sized, but is added to the
            // library only after Resize, so it still holds the sized object.
            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(hB);
            drb.Name = "Hyperlink";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[5];

            hB.Location = new PointF(0, 0);
            rtResizeBox = hB.ResizeBoxes[ResizeBoxPosition.Right];
            rtResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(100, 0)),
                    ResizeBoxMovementFreedom.LeftRight |
                    ResizeBoxMovementFreedom.UpDown);
            hB.Resize();

            hL.AddElement(drb);

            // Bottom-right drag of 175 by 75 pixels sets the rectangle's full size.
            RectangleObject rO = new RectangleObject(hL.ContainingDocument);
            rO.Location = new PointF(0, 0);
            ResizeBox rOresizeBox = rO.ResizeBoxes[ResizeBoxPosition.BottomRight];
            rOresizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                    MeasurementUnits,
                    DiagramUnits.Pixels,
                    new SizeF(175, 75)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            rO.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(rO);
            drb.Name = "Rectangle";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[8];
            hL.AddElement(drb);

            // 87.5 by 25 pixels; the fractional width is kept as a float through the conversion.
            Button bB = new Button(hL.ContainingDocument);
            bB.Location = new PointF(0,0);
            ResizeBox buttonResizeBox = bB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            buttonResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(87.5f, 25)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            bB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(bB);
            drb.Name = "Button";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[2];
            hL.AddElement(drb);

            Table tb = new Table(hL.ContainingDocument);
            tb.Location = new PointF(0, 0);
            ResizeBox tableResizeBox = tb.ResizeBoxes[ResizeBoxPosition.BottomRight];
            tableResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(100, 20)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            tb.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(tb);
            drb.Name = "Table";
            // Rows and columns are set after Resize and after the object is inside the element,
            // giving the library table a 3 by 3 grid inside the 100 by 20 pixel bounds.
            tb.Rows = 3;
            tb.Columns = 3;
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[14];
            hL.AddElement(drb);

            TextBox txtB = new TextBox(hL.ContainingDocument);
            txtB.Location = new PointF(0, 0);
            ResizeBox textBoxResizeBox = txtB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            textBoxResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(175, 25)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            txtB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(txtB);
            drb.Name = "Text Field";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[11];
            hL.AddElement(drb);

            TextArea txtA = new TextArea(hL.ContainingDocument);
            txtA.Location = new PointF(0, 0);
            ResizeBox textAreaResizeBox = txtA.ResizeBoxes[ResizeBoxPosition.BottomRight];
            textAreaResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(175, 75)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            txtA.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(txtA);
            drb.Name = "Text Area";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[10];
            hL.AddElement(drb);

            // Only the width of the droplist is meant to change: its height is fixed at the 22
            // pixels set here.
            ComboBox comB = new ComboBox(hL.ContainingDocument);
            comB.Location = new PointF(0, 0);
            ResizeBox comboResizeBox = comB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            comboResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(175, 22)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            
            // Every resize box except Left and Right is locked against user moves, so users can
            // stretch the droplist sideways only; the initial drag above happens before the lock.
            foreach (ResizeBox rBox in comB.ResizeBoxes)
            {
                if (rBox.Position != ResizeBoxPosition.Right &&
                    rBox.Position != ResizeBoxPosition.Left)
                    rBox.AllowUserMove = false; 
            }
            comB.Resize();
            // Text is cleared after resizing so the library droplist starts with no displayed
            // text.
            comB.Text = "";


            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(comB);
            drb.Name = "Droplist";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[4];
            hL.AddElement(drb);

            ListBox lbB = new ListBox(hL.ContainingDocument);
            lbB.Location = new PointF(0, 0);
            ResizeBox listResizeBox = lbB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            listResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(175, 75)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            lbB.Resize();
            // Same clearing as the droplist, so the list box shows no text when placed.
            lbB.Text = "";

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(lbB);
            drb.Name = "List Box";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[6];
            hL.AddElement(drb);

            // Checkbox and radio button are widened to 100 pixels by their right-hand box only,
            // keeping their default height.
            Checkbox cB = new Checkbox(hL.ContainingDocument);
            cB.Location = new PointF(0, 0);
            ResizeBox cResizeBox = cB.ResizeBoxes[ResizeBoxPosition.Right];
            cResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(100, 0)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            cB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(cB);
            drb.Name = "Checkbox";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[3];
            hL.AddElement(drb);

            RadioButton rdB = new RadioButton(hL.ContainingDocument);
            rdB.Location = new PointF(0, 0);
            ResizeBox rdResizeBox = rdB.ResizeBoxes[ResizeBoxPosition.Right];
            rdResizeBox.MoveBox(
                (SizeF)UnitFunctions.Convert(
                        MeasurementUnits,
                        DiagramUnits.Pixels,
                        new SizeF(100, 0)),
                ResizeBoxMovementFreedom.LeftRight |
                ResizeBoxMovementFreedom.UpDown);
            rdB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(rdB);
            drb.Name = "Radio Button";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[7];
            hL.AddElement(drb);

            // A 200 by 10 pixel box gives the horizontal line its length along the x axis.
            HorizontalLine hlB = new HorizontalLine(hL.ContainingDocument);
            hlB.Location = new PointF(0, 0);
            ResizeBox hlResizeBox = hlB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            hlResizeBox.MoveBox(
               (SizeF)UnitFunctions.Convert(
                       MeasurementUnits,
                       DiagramUnits.Pixels,
                       new SizeF(200, 10)),
               ResizeBoxMovementFreedom.LeftRight |
               ResizeBoxMovementFreedom.UpDown);
            hlB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(hlB);
            drb.Name = "Horizontal Line";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[15];
            hL.AddElement(drb);

            VerticalLine vlB = new VerticalLine(hL.ContainingDocument);
            vlB.Location = new PointF(0, 0);
            ResizeBox vlResizeBox = vlB.ResizeBoxes[ResizeBoxPosition.BottomRight];
            // The size is passed as a DualSize here rather than a SizeF; the converted result is
            // still cast to SizeF for MoveBox, so the line ends up 10 wide and 200 tall in pixels.
            vlResizeBox.MoveBox(
               (SizeF)UnitFunctions.Convert(
                       MeasurementUnits,
                       DiagramUnits.Pixels,
                       new DualSize(10, 200)),
               ResizeBoxMovementFreedom.LeftRight |
               ResizeBoxMovementFreedom.UpDown);
            vlB.Resize();

            drb = new DiagramLibraryElement(hL.ContainingDocument);
            drb.LibraryDiagram.DiagramObjects.Add(vlB);
            drb.Name = "Vertical Line";
            drb.LibraryIcon = ImageListContainer.LibraryIconsImageList.Images[16];
            hL.AddElement(drb);

            // Stored only after all elements are added, so a reader of HtmlLibrary never sees a
            // half-built library.
            _HtmlLibrary = hL;
            OnHtmlLibraryChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The base handling runs first, then the whole control library is rebuilt so its element
        /// sizes are converted into the document's current units.
        /// </summary>
        protected override void OnMeasurementUnitsChanged(MeasurementUnitsChangedEventArgs e)
        {
            base.OnMeasurementUnitsChanged(e);
            LoadHTMLLibrary();
        }

        private void AttachEvents()
        {
        }

        /// <summary>
        /// Tries format with 1, 2, 3 and so on and returns the first result that is not a key in
        /// ht. Example: format "Page {0}" with keys "Page 1" and "Page 2" returns "Page 3".
        /// </summary>
        [ComVisible(true)]
        public String GetUniqueUnusedName(string format, Hashtable ht)
        {
            // Counting starts at 1, so a free "{0}" slot of 1 is always preferred over higher
            // numbers.
            int i = 1;
            while (true)
            {
                string candidate = String.Format(format, i);
                if (!IsNameCollision(candidate, ht))
                    return candidate;

                ++i;
            }
        }

        /// <summary>
        /// Runs after the stored entries are read: the control library is built first, then the
        /// package list and both tree maps are derived from the loaded sitemap and libraries. The
        /// base call comes last, so anything it triggers already finds these fields set.
        /// </summary>
        protected override void OnFinishedLoading(EventArgs e)
        {
            LoadHTMLLibrary();
            _PackageInfos = GetPackageInfos();
            _SiteMapNew = GetSiteTreeMap();
            _MasterMap = GetMasterTreeMap();
            base.OnFinishedLoading(e);
        }

        /// <summary>
        /// Reading the name can change the document: if the containing document holds an annotation
        /// for this object, the old name from that annotation is restored and the annotation is
        /// removed. So the first read after annotating consumes it, and later reads just return the
        /// stored name.
        /// </summary>
        [ComVisible(true)]
        public override String Name
        {
            [ComVisible(true)]
            get
            {
                if(this.ContainingDocument.IsAnnotated(this))
                {
                    Annotation ann = this.ContainingDocument.GetAnnotation(this);
                    if(ann != null)
                    {
                        // Assigning through the setter stores the restored name in the base before
                        // it is returned below.
                        this.Name = ann.NameOld;
                    }
                    // Removed even when GetAnnotation returned null, so the annotated mark is
                    // cleared in either case.
                    this.ContainingDocument.RemoveAnnotation(this);
                }
                return base.Name;
            }
            [ComVisible(true)]
            set { base.Name = value; }
        }

        /// <summary>
        /// Only keys of ht are checked, never its values; matching follows the table's own key
        /// comparer.
        /// </summary>
        private bool IsNameCollision(String newID, Hashtable ht)
        {
            return ht.ContainsKey(newID);
        }

        #region Public Properties

        [ComVisible(true)]
        public String SavedProductName
        {
            [ComVisible(true)]
            get { return _SavedProductName; }
            [ComVisible(true)]
            set { _SavedProductName = value; }
        }

        [ComVisible(true)]
        public Sitemap Sitemap
        {
            [ComVisible(true)]
            get { return _Sitemap; }
            [ComVisible(true)]
            set 
            { 
                _Sitemap = value;
            }
        }

        /// <summary>
        /// Pages in depth-first order from the sitemap tree. The first node of the list is the
        /// tree's own top node, which has no page of its own, so the array is one shorter than the
        /// node list and each index reads the node one place later.
        /// </summary>
        [ComVisible(true)]
        public Page[] DepthFirstPageList
        {
            [ComVisible(true)]
            get
            {
                Node[] depthFirstNodes = Sitemap.Tree.DepthFirstNodeList;
                // Example: a node list of tree top, Home, About gives a two-element array, Home
                // then About.
                Page[] pages = new Page[depthFirstNodes.Length - 1]; // skip root
                for(int i = 0; i < pages.Length; i++)
                {
                    pages[i] = Sitemap.GetPage(depthFirstNodes[i+1]); // skip root
                }

                return pages;
            }
        }
        [ComVisible(true)]
        public void PopulateNodeTables(Hashtable nodeTable,Hashtable nameTable,Node n)
        {
        }

        [ComVisible(true)]
        public Library ReferenceLibrary
        {
            [ComVisible(true)]
            get { return _ReferenceLibrary; }
        }

        [ComVisible(true)]
        public Library TemplateLibrary
        {
            [ComVisible(true)]
            get { return _TemplateLibrary; }
        }

        [ComVisible(true)]
        public Library HtmlLibrary
        {
            [ComVisible(true)]
            get { return _HtmlLibrary; }
        }

        [ComVisible(true)]
        public Prototype Prototype
        {
            [ComVisible(true)]
            get { return _Prototype; }
        }

        [ComVisible(true)]
        public Report Report
        {
            [ComVisible(true)]
            get { return _Report; }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Returns the name of the first page in depth-first order whose active template equals t,
        /// or null when no page uses it. Pages without an active template are passed over.
        /// </summary>
        [ComVisible(true)]
        public string TemplateInUse(Template t)
        {

            foreach (Page p in DepthFirstPageList)
            {
                if (p.Diagram.ActiveTemplate != null && p.Diagram.ActiveTemplate.Equals(t))
                {
                    return p.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by reference identifier, not by object identity, so a separate Reference object
        /// with the same identifier counts as contained.
        /// </summary>
        [ComVisible(true)]
        public bool ContainsReference(Reference r)
        {
            foreach (ReferenceLibraryElement rle in ReferenceLibrary.Elements)
            {
                if (r.ReferenceIdentifier == rle.ContainedReference.ReferenceIdentifier)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same identifier-based test as ContainsReference, applied to the template library through
        /// the page-fragment identifier.
        /// </summary>
        [ComVisible(true)]
        public bool ContainsTemplate(Template t)
        {
            foreach (TemplateLibraryElement tle in TemplateLibrary.Elements)
            {
                if (t.PageFragmentIdentifier == tle.ContainedTemplate.PageFragmentIdentifier)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan of the template library; returns the first element whose template carries
        /// pfIdentifier, or null.
        /// </summary>
        [ComVisible(true)]
        public TemplateLibraryElement GetTemplateLibraryElement(Guid pfIdentifier)
        {
            foreach (TemplateLibraryElement tle in TemplateLibrary.Elements)
            {
                if (pfIdentifier == tle.ContainedTemplate.PageFragmentIdentifier)
                {
                    return tle;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan like GetTemplateLibraryElement; GetReference below does the same walk but
        /// returns the contained reference instead of its library element.
        /// </summary>
        [ComVisible(true)]
        public ReferenceLibraryElement GetReferenceLibraryElement(Guid refIdentifier)
        {
            foreach (ReferenceLibraryElement rle in ReferenceLibrary.Elements)
            {
                if (refIdentifier == rle.ContainedReference.ReferenceIdentifier)
                {
                    return rle;
                }
            }
            return null;
        }

        [ComVisible(true)]
        public Reference GetReference(Guid refIdentifier)
        {
            foreach (ReferenceLibraryElement rle in ReferenceLibrary.Elements)
            {
                if (refIdentifier == rle.ContainedReference.ReferenceIdentifier)
                {
                    return rle.ContainedReference;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the name of the first place that places r on its diagram, checking templates
        /// before pages, or null when none does. A template that uses r is therefore reported even
        /// if pages use it too.
        /// </summary>
        [ComVisible(true)]
        public string ReferenceInUse(Reference r)
        {
            // Template names come from the library element, not from the template object itself.
            foreach (TemplateLibraryElement tle in TemplateLibrary.Elements)
            {
                foreach (DiagramObject o in tle.ContainedTemplate.Diagram.DiagramObjects)
                {
                    if (typeof(ReferenceDiagramObject).IsInstanceOfType(o))
                    {
                        ReferenceDiagramObject rdo = (ReferenceDiagramObject)o;
                        if (rdo.ContainedReference.Equals(r))
                        {
                            return tle.Name;
                        }
                    }
                }
            }
            // Pages are searched in depth-first order, so the reported page is the first one in
            // that walk.
            foreach (Page p in DepthFirstPageList)
            {
                foreach (DiagramObject o in p.Diagram.DiagramObjects)
                {
                    if (typeof(ReferenceDiagramObject).IsInstanceOfType(o))
                    {
                        ReferenceDiagramObject rdo = (ReferenceDiagramObject)o;
                        if (rdo.ContainedReference.Equals(r))
                        {
                            return p.Name;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For every page, reference and template, creates a new annotation of field-set type
        /// "PageFragment" and copies the object's notes into its "Default" property. It then
        /// creates three generator configurations, fills them from the loaded prototype and report
        /// settings, and adds a package info for each. It needs _Prototype and _Report loaded and
        /// _PackageInfos already built by OnFinishedLoading.
        /// </summary>
        [ComVisible(true)]
        public void ConvertFor35Stage2()
        {
            // Each page from DepthFirstPageList is taken as a PageFragment, the same base the
            // reference and template loops below work through.
            foreach (PageFragment pf in DepthFirstPageList)
            {
                // Any earlier annotation on the object is replaced, not merged.
                pf.Annotation = new Annotation(pf.ContainingDocument, pf);
                pf.Annotation.AnnotationFieldSetType = "PageFragment";
                pf.Annotation.SetPropertyValue("Default", pf.Notes, PageFragmentAnnotationFieldSet.PropertyKey);
            }

            foreach (ReferenceLibraryElement rle in ReferenceLibrary.Elements)
            {
                Reference r = rle.ContainedReference;
                r.Annotation = new Annotation(r.ContainingDocument, r);
                r.Annotation.AnnotationFieldSetType = "PageFragment";
                r.Annotation.SetPropertyValue("Default", r.Notes, PageFragmentAnnotationFieldSet.PropertyKey);
            }

            foreach (TemplateLibraryElement tle in TemplateLibrary.Elements)
            {
                Template t = tle.ContainedTemplate;
                t.Annotation = new Annotation(t.ContainingDocument, t);
                t.Annotation.AnnotationFieldSetType = "PageFragment";
                t.Annotation.SetPropertyValue("Default", t.Notes, PageFragmentAnnotationFieldSet.PropertyKey);
            }

            // The HTML prototype and Word specification configurations become the defaults; the
            // CSV report configuration is only listed.
            HtmlPrototypeGeneratorConfiguration hpgc =
                new HtmlPrototypeGeneratorConfiguration(this);

            Word2000SpecificationGeneratorConfiguration wsgc =
                new Word2000SpecificationGeneratorConfiguration(this);

            CsvAnnotationReportGeneratorConfiguration carc =
                new CsvAnnotationReportGeneratorConfiguration(this);

            _DefaultPrototypeConfiguration = hpgc;
            _DefaultSpecificationConfiguration = wsgc;

            _GeneratorConfigurations.Add(hpgc);
            _GeneratorConfigurations.Add(wsgc);
            _GeneratorConfigurations.Add(carc);

            // Prototype settings are copied field by field; the link style goes through an
            // explicit cast into the configuration's enum type.
            hpgc.DestinationFolder = _Prototype.DestinationFolder;
            hpgc.ShowAnnotations = _Prototype.ShowAnnotations;
            hpgc.RichTextAsImage = _Prototype.RichTextAsImage;
            hpgc.LinkStyle = (PrototypeLinkStyle)_Prototype.LinkStyle;
            hpgc.UseLabels = _Prototype.UseLabels;
            hpgc.ElementFields = _Prototype.ElementFields;

            wsgc.ReportPath = _Report.ReportPath;
            wsgc.NumberDocs = _Report.NumberDocs;
            
            // Finds the report field selections named "Link" and "Interactions"; when several
            // share a name, the last one seen wins.
            SelectObject link = null;
            SelectObject interactions = null;
            foreach (SelectObject so in _Report.ElementTableFieldsNoInitialize)
            {
                if (so.TextValue == "Link")
                {
                    link = so;
                }
                else if (so.TextValue == "Interactions")
                {
                    interactions = so;
                }
            }

            // Renaming so "Link" takes the name "Interactions". If "Interactions" already exists,
            // the annotation property key is renamed to "Interactions1" first and the old field
            // follows it. Example: fields Link and Interactions become Interactions and
            // Interactions1. With no Link field nothing changes.
            if (link != null)
            {
                if (interactions == null)
                {
                    link.TextValue = "Interactions";
                }
                else
                {
                    // The property key is renamed before the selections change, so the stored
                    // property stays in step with the field that now refers to it.
                    DiagramObjectAnnotationFieldSet.PropertyKey.RenameProperty("Interactions", "Interactions1");
                    link.TextValue = "Interactions";
                    interactions.TextValue = "Interactions1";
                }
            }

            // The same list whose entries were just renamed is handed over, so the renaming
            // carries into the specification configuration.
            wsgc.AnnotationPropertyNameSelectObjects = _Report.ElementTableFieldsNoInitialize;

            // Each package info gets an empty preview stream rather than a thumbnail.
            PackageInfo sPackageInfo = new PackageInfo(this);
            sPackageInfo.Package = _DefaultSpecificationConfiguration;
            sPackageInfo.PackageName = "Word Spec 1";
            sPackageInfo.Preview = new MemoryStream();

            PackageInfo pPackageInfo = new PackageInfo(this);
            pPackageInfo.Package = _DefaultPrototypeConfiguration;
            pPackageInfo.PackageName = "Html Prototype 1";
            pPackageInfo.Preview = new MemoryStream();

            PackageInfo rPackageInfo = new PackageInfo(this);
            rPackageInfo.Package = carc;
            rPackageInfo.PackageName = "Csv Report 1";
            rPackageInfo.Preview = new MemoryStream();

            // Appended after the per-fragment package infos built at load finish, so they end up
            // at the end of the saved list.
            _PackageInfos.Add(sPackageInfo);
            _PackageInfos.Add(pPackageInfo);
            _PackageInfos.Add(rPackageInfo);
        }
        #endregion

        #region Mappings

        /// <summary>
        /// Copies the shape of oldNode's subtree under newNode, adding one new child per old child
        /// in the same order and binding it to the old child's page. The recursion goes only into
        /// non-leaf children, so its depth equals the depth of the tree.
        /// </summary>
        private void GetSiteTreeMapHelper(SiteTreeMap newStm, Sitemap oldSm, Node newNode, Node oldNode)
        {
            Node[] children = oldNode.Children;
            for(int i=0;i<children.Length;i++)
            {
                Node childNode = children[i];
                Node newChildNode = newNode.AddChild();
                Page childPage = oldSm.GetPage(childNode);
                newStm.AssignObjectToNode(newChildNode,childPage);
                if (!childNode.IsLeafNode)
                {
                    GetSiteTreeMapHelper(newStm, oldSm, newChildNode, childNode);
                }
            }
        } // GetSiteTreeMapHelper

        /// <summary>
        /// The new map's top node mirrors the sitemap's top node and gets no page; pages are
        /// assigned from its children downward.
        /// </summary>
        private SiteTreeMap GetSiteTreeMap()
        {
            SiteTreeMap newSiteMap = new SiteTreeMap(this);
            GetSiteTreeMapHelper(newSiteMap,Sitemap,newSiteMap.Tree, Sitemap.Tree);
            return newSiteMap;
        }

        /// <summary>
        /// Builds a two-group tree: a "References" node holding each reference and a "Templates"
        /// node holding each non-blank template. A group is created only when it would have
        /// entries.
        /// </summary>
        private MasterTreeMap GetMasterTreeMap()
        {
            MasterTreeMap masterMap = new MasterTreeMap(this);

            if(ReferenceLibrary.Elements.Length > 0)
            {
                Node referenceRoot = masterMap.Tree.AddChild();
                masterMap.AssignObjectToNode(referenceRoot,"References");
                foreach(ReferenceLibraryElement rle in ReferenceLibrary.Elements)
                {
                    Node childNode = referenceRoot.AddChild();
                    masterMap.AssignObjectToNode(childNode,rle.ContainedReference);
                }
            }

            if(TemplateLibrary.Elements.Length > 0)
            {
                // The template group is skipped when the single template is blank. Example:
                // templates [blank] gives no group, while [blank, A] gives a group holding only A.
                if(!(TemplateLibrary.Elements.Length == 1 &&
                    ((TemplateLibraryElement)TemplateLibrary.Elements[0]).IsBlank))
                {
                    Node templateRoot = masterMap.Tree.AddChild();
                    masterMap.AssignObjectToNode(templateRoot,"Templates");
                    foreach(TemplateLibraryElement tle in TemplateLibrary.Elements)
                    {
                        // Blank templates are left out one by one even when the group exists.
                        if(!tle.IsBlank)
                        {
                            Node childNode = templateRoot.AddChild();
                            masterMap.AssignObjectToNode(childNode,tle.ContainedTemplate);
                        }
                    }
                }
            }

            return masterMap;
        }
        #endregion

        #region populate package infos
        /// <summary>
        /// Collects pages in depth-first order, then references, then templates, and wraps each in
        /// a package info with a 128 by 128 JPEG thumbnail as its preview. Unlike GetMasterTreeMap,
        /// blank templates are included here.
        /// </summary>
        private ArrayList GetPackageInfos()
        {
            ArrayList packages = new ArrayList();
            
            // The whole node list is walked, including the top node; nodes without a page are
            // dropped by the null check.
            Node[] nodes = _Sitemap.Tree.DepthFirstNodeList;
            foreach (Node currentNode in nodes)
            {
                Page p = _Sitemap.GetPage(currentNode);
                if(p != null)
                {
                    packages.Add(p);
                }
            }

            foreach (ReferenceLibraryElement rle in _ReferenceLibrary.Elements)
            {
                packages.Add(rle.ContainedReference);
            }

            foreach (TemplateLibraryElement tle in _TemplateLibrary.Elements)
            {
                packages.Add(tle.ContainedTemplate);
            }

            ArrayList packageInfos = new ArrayList();

            // Each gathered object is taken as a PageFragment, the common base of pages,
            // references and templates.
            foreach (PageFragment pfragment in packages)
            {
                PackageInfo packageInfo;

                // References get a MasterPackageInfo with its default mode. Templates get one set
                // to Background. Anything else, meaning pages, gets a plain PackageInfo.
                if (pfragment is Reference)
                {
                    packageInfo = new MasterPackageInfo(this);
                }
                else if (pfragment is Template)
                {
                    packageInfo = new MasterPackageInfo(this);
                    ((MasterPackageInfo)packageInfo).Mode = MasterMode.Background;
                }
                else
                {
                    packageInfo = new PackageInfo(this);
                }
                
                packageInfo.Package = pfragment;
                packageInfo.PackageName = pfragment.Name;
              
                // The bitmap is saved into an in-memory stream and disposed right after, so only
                // the stream outlives this step.
                System.Drawing.Bitmap thumbnail = pfragment.GetThumbnail(128, 128);
                System.IO.Stream previewStream = new System.IO.MemoryStream();
                thumbnail.Save(previewStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                thumbnail.Dispose();
                packageInfo.Preview = previewStream;

                packageInfos.Add(packageInfo);
            }

            return packageInfos;
        }
        #endregion

        #region Persistable methods

        /// <summary>
        /// Writes the derived maps, the product name, the generator configurations and the package
        /// infos to the context. _SiteMapNew, _MasterMap and _PackageInfos are set only in
        /// OnFinishedLoading in this code, so saving depends on that step having run.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // The "sitemap" entry is written from the tree map built at load finish, while
            // LoadObjectData reads the same key as a Sitemap.
            AssociatedContext.SaveEntry("sitemap", new ObjectReference(_SiteMapNew, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("mastermap", new ObjectReference(_MasterMap, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("saved-product-name", _SavedProductName);
            // The "name" entry is written as an empty scalar regardless of the current Name.
            AssociatedContext.SaveEntry("name", new Scalar(String.Empty, AssociatedContext.DocumentContext));

            // The ordered list is registered in the context first and filled afterwards, one
            // object reference per configuration in list order.
            OrderedList gclist = new OrderedList(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("generator-configurations", gclist);
            foreach (GeneratorConfiguration gc in _GeneratorConfigurations)
            {
                gclist.SaveEntry(new ObjectReference(gc, AssociatedContext.DocumentContext));
            }

            AssociatedContext.SaveEntry("default-prototype-configuration", new ObjectReference(_DefaultPrototypeConfiguration, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("default-specification-configuration", new ObjectReference(_DefaultSpecificationConfiguration, AssociatedContext.DocumentContext));

            // Package infos are written in list order: pages, references and templates first, then
            // any added by ConvertFor35Stage2.
            ArrayList packageInfos = _PackageInfos;
            OrderedList piList = new OrderedList(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("package-infos", piList);
            foreach (PackageInfo pinfo in packageInfos)
            {
                piList.SaveEntry(new ObjectReference(pinfo, AssociatedContext.DocumentContext));
            }
        }

        /// <summary>
        /// Reads the stored sitemap, prototype, report and both libraries by key, casting each
        /// entry directly, so any of them missing from the context ends the load with an exception.
        /// The HTML control library and the derived maps are built later, in OnFinishedLoading.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            _Sitemap = (Sitemap)((ObjectReference)AssociatedContext.GetEntry("sitemap")).ReferredObject;
            _Prototype = (Prototype)((ObjectReference)AssociatedContext.GetEntry("prototype")).ReferredObject;
            _Report = (Report)((ObjectReference)AssociatedContext.GetEntry("report")).ReferredObject;
            _TemplateLibrary = (Library)((ObjectReference)AssociatedContext.GetEntry("template-library")).ReferredObject;
            _ReferenceLibrary = (Library)((ObjectReference)AssociatedContext.GetEntry("reference-library")).ReferredObject;
            // The product name entry is optional: when it is absent the field keeps its
            // empty-string default.
            Scalar savedProductName = (Scalar)AssociatedContext.GetEntry("saved-product-name");
            if (savedProductName != null)
            {
                _SavedProductName = savedProductName.Value.ToString();
            }
            AttachEvents();
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:DesignDocument"; }
        }
        #endregion
    }
}
