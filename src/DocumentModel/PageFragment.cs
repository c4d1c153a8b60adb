using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Objects;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Shared base for pages and masters. It owns one diagram, one annotation, one interaction tree
    /// and a style chain, and saves and loads them as named entries of its persistence context.
    /// </summary>
    public abstract class PageFragment : PackageObject, INamedObject
    {
        private bool _Disposed = false;

        private InteractionTreeMap _InteractionMap;
        /// <summary>
        /// Event raised when the <seealso cref="InteractionMap"/> gets changed.
        /// </summary>
        public event EventHandler InteractionMapChanged
        {
            [ComVisible(true)] add { interactionMapChanged = (EventHandler)Delegate.Combine(interactionMapChanged, value); }
            [ComVisible(true)] remove { interactionMapChanged = (EventHandler)Delegate.Remove(interactionMapChanged, value); }
        }
        //A backing field for the above event.
        private EventHandler interactionMapChanged;
        /// <summary>
        /// Handles firing the <seealso cref="InteractionMapChanged"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnInteractionMapChanged(EventArgs e)
        {
            if (interactionMapChanged != null) { interactionMapChanged(this, e); }
        }

        /// <summary>
        /// Used for new pages and masters, and builds every part empty.
        /// </summary>
        protected PageFragment(PersistableDocument parentDocument)
            : base(parentDocument)
        {

            //Create a shared diagram for all pages to have.
            Diagram = new Diagram(this);

            Annotation = new Annotation(this);
            Annotation.SetAnnotatedObject(this);
            Annotation.AnnotationFieldSetType = "PageFragment";
            Annotation.IsRichTextValue = true;

            _InteractionMap = new InteractionTreeMap(this);
            _InteractionMap.InteractionObject = this;

            MyStyle = new PageStyle(this) { Overrides = false };
        }

        /// <summary>
        /// Used when loading. Diagram, annotation, interaction map and style stay null until
        /// LoadObjectData runs.
        /// </summary>
        protected PageFragment(Guid id, Guid packageId) : base(id, packageId) { }

        /// <summary>
        /// The flag is set first so that Style throws a clear error instead of touching the style
        /// chain, which is cleared and nulled below. Nulling StyleChain through its setter also
        /// unhooks the PropertyChanged handler.
        /// </summary>
        [ComVisible(true)]
        public override void Dispose()
        {
            // Mark as disposed before Disposing for the ability to get the summary of an object.
            _Disposed = true;

            if (Diagram != null)
            {
                Diagram.Dispose();
                Diagram = null;
            }

            if (Annotation != null)
                Annotation.Dispose();

            MyStyle = null;
            StyleChain.Clear();
            StyleChain = null;
            base.Dispose();
        }

        [ComVisible(true)]
        public void DisposeDependentPackages()
        {
            // Disposes the masters that reference objects on this diagram point to, and clears
            // those links. Masters that are part of a circular reference chain are left alone.
            if (Diagram != null)
            {
                var referenceObjs = Diagram.GetObjectsOnDiagram("Quaratia:DiagramObject:ReferenceDiagramObject", true, true);
                foreach (var dO in referenceObjs)
                {
                    var rDO = (Quaratia.DocumentModel.Objects.ReferenceDiagramObject)dO;
                    if (rDO.ReferredMaster != null && !rDO.HasCircularChain)
                    {
                        rDO.ReferredMaster.Dispose();
                        rDO.ReferredMaster = null;
                    }
                }
            }

        }

        /// <summary>
        /// Updates the information in the parent document's package this
        /// page belongs to. Scans the page for dynamic panels and adds
        /// them to the package information.
        /// </summary>
        private void UpdatePanelInfos()
        {
            //Do nothing if we have no document.
            if (ParentDocument == null)
                return;

            //Try to find an appropriate package info.
            var info = ParentDocument.GetPackageInfo(PackageId);
            // Fragments whose package has no info entry are skipped.
            if (info == null)
                return;

            //Scan the diagram for dynamic panels.
            var dynamicPanels = Diagram.DiagramObjects.GetObjectsOfType<DynamicPanel>();

            //Update the package information. 
            //This includes the panel state information.
            info.UpdateFromRootDynamicPanels(dynamicPanels);
        }

        /// <summary>
        /// Updates the diagram preview of the package this page belongs to.
        /// </summary>
        private void UpdateDiagramPreview()
        {
            // The preview is drawn at magnification 1 without footnotes, and the user's settings
            // are put back afterwards. The defaults only matter when there is no diagram.
            bool oldShowFootnotes = true;
            float oldMagnification = 1f;
            if (Diagram != null)
            {
                oldShowFootnotes = Diagram.ShowFootnotes;
                oldMagnification = Diagram.Magnification;
                Diagram.ShowFootnotes = false;
                Diagram.Magnification = 1;
            }
            var thumbnail = GetThumbnail(128, 128);
            // Writes the preview into the package's "thumbnail" part.
            var stream = AssociatedContext.PackageContext.PackageStore.CreatePart("thumbnail");
            AxPlatform.PlatformServices.DrawingServices.GetDiagramPreview(thumbnail, stream);
            stream.Close();
            thumbnail.Dispose();
            if (Diagram != null)
            {
                Diagram.ShowFootnotes = oldShowFootnotes;
                Diagram.Magnification = oldMagnification;
            }
        }

        [ComVisible(true)]
        public IImage GetThumbnail(int width, int height)
        {
            // A blank white image for an empty page
            if (Diagram == null || Diagram.DiagramObjects.Count == 0)
            {
                IGraphics g;
                var image = AxPlatform.DrawingServices.CreateBitmapWithGraphics(width, height, out g);
                g.FillRectangle(AxBrushes.White, 0, 0, width + 1, height + 1);
                g.Dispose();
                return image;
            }

            var designDoc = ParentDocument as DesignDocument;
            // Widget libraries fit at the largest scale. Every other document fits the whole
            // diagram.
            if (designDoc != null && designDoc.DocumentType == DesignDocumentType.WidgetLibrary)
                return Diagram.RenderThumbnail(true, new AxSize(width, height), Diagram.PageViewMode.fitAtLargestScale);

            return Diagram.RenderThumbnail(true, new AxSize(width, height), Diagram.PageViewMode.fitAtAll);
        }

        [ComVisible(true)]
        public IImage GetThumbnail(AxSize thumbSize)
        {
            return GetThumbnail(thumbSize.Width, thumbSize.Height);
        }

        #region Diagram

        /// <summary>
        /// Drawing related properties find their home in the Diagram object instead of the page.
        /// </summary>
        [ComVisible(true)]
        public Diagram Diagram { [ComVisible(true)] get; private set; }
        //Allows decendants to set the diagram.
        protected void SetDiagram(Diagram d)
        {
            Diagram = d;
        }
        /// <summary>
        /// Sets the <see cref="Quaratia.DocumentModel.PageFragment.Diagram">Diagram</see> property to 
        /// <c>null</c>. This is mostly useful for clean-up on shutdown.
        /// </summary>
        [ComVisible(true)]
        public void ClearDiagramReference()
        {
            // Drops the reference without disposing the diagram.
            Diagram = null;
        }

        #endregion

        #region Annotation

        /// <summary>
        /// Gets the annotation of this page. The annotation may be <c>null</c>.
        /// </summary>
        [ComVisible(true)]
        public Annotation Annotation { [ComVisible(true)] get; private set; }

        /// <summary>
        /// Gets the page note for a given annotation field.
        /// </summary>
        /// <param name="PropertyName">The annotation field to retrieve data from.</param>
        [ComVisible(true)]
        public object GetNotes(string propertyName)
        {
            return Annotation.GetPropertyValue(propertyName);
        }

        #endregion

        #region Interaction Map

        /// <summary>
        /// The interaction tree that defines the interactions that happen on the page.
        /// </summary>
        [ComVisible(true)]
        public InteractionTreeMap InteractionMap
        {
            [ComVisible(true)] get
            {
                return _InteractionMap;
            }
            [ComVisible(true)] set
            {
                // The value must not be null, because its owner is set right away.
                _InteractionMap = value;

                //Set the interaction map's owner to this object.
                _InteractionMap.InteractionObject = this;

                OnInteractionMapChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Style 3.0

        /// <summary>
        /// Only the current chain's changes are forwarded as PageStyleChanged. Assigning null
        /// unhooks the old chain.
        /// </summary>
        private StyleChain<PageStyle> StyleChain
        {
            get { return _StyleChain; }
            set
            {
                if (_StyleChain != null)
                    _StyleChain.PropertyChanged -= StyleChain_PropertyChanged;
                _StyleChain = value;
                if (_StyleChain != null)
                    _StyleChain.PropertyChanged += StyleChain_PropertyChanged;
            }
        }

        private PageStyle _MyStyle;
        private StyleChain<PageStyle> _StyleChain;
        private string _TempStyleName;
        void StyleChain_PropertyChanged(object sender, AxListEventArgs<StyleDefinitions> e)
        {
            OnPageStyleChanged(e);
        }

        [ComVisible(true)]
        public virtual PageStyle Style
        {
            [ComVisible(true)] get
            {
                // The style chain no longer exists after Dispose.
                if (_Disposed)
                    throw new Exception("Getting the style of a disposed page");
                return StyleChain.Flatten();
            }
            [ComVisible(true)] set
            {
                // Since PageFragment doesn't have its own PageStyleSheet, need to look one up to get the base style
                var baseStyle = value.BaseStyleProp != null && value.BaseStyleProp.Overridden
                                    ? ParentDocument.PageStyleSheet.GetPageStyle(value.BaseStyleProp.Value) ?? new PageStyle()
                                    : null;
                StyleChain.SetTopStyle(value, baseStyle, null);
            }
        }

        /// <summary>
        /// Setting MyStyle always rebuilds the chain on top of the document's default page style,
        /// so ParentDocument must be set.
        /// </summary>
        private PageStyle MyStyle
        {
            get { return _MyStyle; }
            set { _MyStyle = value; StyleChain = new StyleChain<PageStyle>(_MyStyle, ParentDocument.PageStyleSheet.DefaultPageStyle); }
        }
        private PageStyle CustomStyle
        {
            get { return ParentDocument.PageStyleSheet.GetPageStyle(MyStyle.BaseStyleProp.Value); }
        }

        public event EventHandler<AxListEventArgs<StyleDefinitions>> PageStyleChanged
        {
            [ComVisible(true)] add { pageStyleChanged = (EventHandler<AxListEventArgs<StyleDefinitions>>)Delegate.Combine(pageStyleChanged, value); }
            [ComVisible(true)] remove { pageStyleChanged = (EventHandler<AxListEventArgs<StyleDefinitions>>)Delegate.Remove(pageStyleChanged, value); }
        }
        private EventHandler<AxListEventArgs<StyleDefinitions>> pageStyleChanged;

        private void OnPageStyleChanged(AxListEventArgs<StyleDefinitions> e)
        {
            if (pageStyleChanged != null)
                pageStyleChanged(this, e);
        }
        #endregion

        /// <summary>
        /// Determines if the interaction tree of this page has any non-leaf nodes.
        /// </summary>
        [ComVisible(true)]
        public bool HasLinks()
        {
            // Only the top-level children are checked. The result is true if any of them has
            // children of its own.
            if (InteractionMap == null || InteractionMap.Tree.NumberChildren <= 0)
                return false;

            foreach (Node n in InteractionMap.Tree.Children)
            {
                if (!n.IsLeafNode)
                {
                    return true;
                }
            }
            return false;
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The base commit runs first, then the parts are stored as references, then the
            // thumbnail and dynamic panel info are refreshed.
            if (_Disposed)
                throw new Exception("This page or master has already been disposed");

            if (Diagram == null)
                throw new Exception("Can't save a page or master with a null diagram");

            base.CommitObjectData();
            ObjectPersistenceContext c = AssociatedContext;
            c["page-style"] = new InternalObjectReference(MyStyle);
            c["diagram"] = new InternalObjectReference(Diagram);
            c["annotation"] = new InternalObjectReference(Annotation);
            c["interactionmap"] = new InternalObjectReference(_InteractionMap);
            UpdateDiagramPreview();
            UpdatePanelInfos();
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            //Load diagram
            ObjectPersistenceContext c = AssociatedContext;
            Version savedVersion = c.PackageContext.SavedVersion;
            Diagram = (Diagram)((ObjectReference)c.GetEntry("diagram")).ReferredObject;

            // V6 introduced PageStyles. With older documents, we lazily load the page styles
            // from the old ColorStyle and DocumentWideStyle stuff that used to be on the requirement spot.
            if (savedVersion >= new Version(6, 0, 0, 0))
            {
                MyStyle = (PageStyle)((ObjectReference)c["page-style"]).ReferredObject;
                _TempStyleName = (string)c["BaseStyle.Name"];
            }
            else
            {
                MyStyle = new PageStyle(this) { Overrides = false };
                LegacyPagePre6StylesLoader = new LegacyPagePre6StylesLoader(c);
            }

            //Load annotation
            Annotation = (Annotation)((ObjectReference)c["annotation"]).ReferredObject;
            // The loaded annotation is re-pointed at this object.
            Annotation.SetAnnotatedObject(this);

            // Backwards compatibility with documents saved before using the InteractionTreeMap
            if (savedVersion >= new Version(4, 2, 0, 0))
                _InteractionMap = (InteractionTreeMap)((ObjectReference)c["interactionmap"]).ReferredObject;
            else
                _InteractionMap = new InteractionTreeMap(this);

            //Set the interaction map's owner to this object.
            _InteractionMap.InteractionObject = this;
        }
        // Used for legacy style support
        [ComVisible(true)]
        public LegacyPagePre6StylesLoader LegacyPagePre6StylesLoader;
        /// <summary>
        /// The legacy loader runs only once, after every object in the package has loaded, and is
        /// then dropped.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            if (LegacyPagePre6StylesLoader != null)
            {
                LegacyPagePre6StylesLoader.DoOnLoadComplete();
                LegacyPagePre6StylesLoader = null;
            }

            // 5.10: if _tempStyleName is not found, default to no style. IE, everyone in 5.10 who deleted their custom styles will virtually have them back.
            // Only do this check for documents saved between 6.0 and 6.0.2 - this hack was fixed in 6.0.3.
            if (AssociatedContext.SavedVersion >= new Version(6, 0) &&
                AssociatedContext.SavedVersion < new Version(6, 0, 3) &&
                ParentDocument.PageStyleSheet.GetPageStyle(MyStyle.BaseStyleProp.Value) == null)
            {
                var match = ParentDocument.PageStyleSheet.GetPageStyleFromName(_TempStyleName);
                StyleChain[StyleDefinitions.BASE_STYLE] = match == null ? StyleSheet.DEFAULT_STYLE_GUID : match.Id;
            }
            // Runs after the base id may have been replaced, so the chain reflects the final base.
            StyleChain.SyncAll();

            base.OnLoadComplete(e);
        }

        [ComVisible(true)]
        public bool HasInteractions()
        {
            // Same test as HasLinks.
            if (InteractionMap == null || InteractionMap.Tree.NumberChildren <= 0)
                return false;

            foreach (Node n in InteractionMap.Tree.Children)
            {
                if (!n.IsLeafNode)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Master : PageFragment
    {
        public Master(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

        public Master(PersistableDocument parentDocument)
            : base(parentDocument)
        {
            // Create the initial InteractionMap with 0 interactions and an "OnPageLoad" event
            DocumentModel.Interaction.InteractionEvent e = new DocumentModel.Interaction.InteractionEvent(this.InteractionMap.Owner);
            e.EventType = Quaratia.DocumentModel.Interaction.InteractionEventType.OnPageLoad;
            InteractionMap.AddNode(null, InteractionMap.Tree, 0, e);
        }

        #region Style
        // Masters don't have a style, so the Style property returns an empty style
        [ComVisible(true)]
        public override PageStyle Style
        {
            // Returns a new empty style on each call, so changes made to the returned object are
            // never kept.
            [ComVisible(true)] get { return new PageStyle(); }
        }

        #endregion

        [ComVisible(true)]
        public List<DocumentModel.Interaction.InteractionRaisedEventInfo> RaisedEventInfos
        {
            [ComVisible(true)] get { return _RaisedEventInfos; }
            [ComVisible(true)] set { _RaisedEventInfos = value; }
        }
        private List<DocumentModel.Interaction.InteractionRaisedEventInfo> _RaisedEventInfos = new List<DocumentModel.Interaction.InteractionRaisedEventInfo>();

        [ComVisible(true)]
        public DocumentModel.Interaction.InteractionRaisedEventInfo GetRaisedEventInfo(Guid infoId)
        {
            // A linear search that returns the first match, or null when there is none.
            foreach (DocumentModel.Interaction.InteractionRaisedEventInfo info in _RaisedEventInfos)
            {
                Guid id = info.RaisedEventInfoId;
                if (id.Equals(infoId))
                {
                    return info;
                }
            }

            return null;
        }

        // Add a raised eventInfo
        [ComVisible(true)]
        public void AddRaisedEvent(string name)
        {
            // Names are not checked for duplicates. Lookups by name return the first match.
            _RaisedEventInfos.Add(new DocumentModel.Interaction.InteractionRaisedEventInfo(this, name));
        }

        // Remove a raised eventInfo
        [ComVisible(true)]
        public void RemoveRaisedEvent(Quaratia.DocumentModel.Interaction.InteractionRaisedEventInfo eventInfo)
        {
            _RaisedEventInfos.Remove(eventInfo);
        }
        [ComVisible(true)]
        public DocumentModel.Interaction.InteractionRaisedEventInfo GetRaisedEventByName(string name)
        {
            foreach (DocumentModel.Interaction.InteractionRaisedEventInfo info in _RaisedEventInfos)
            {
                // This compare is ordinal and case-sensitive.
                if (info.Name.Equals(name))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves an entry by delta places. A move that would land outside the list is ignored
        /// rather than clamped. With [A,B,C], moving C by -1 gives [A,C,B], and moving C by -3
        /// changes nothing. Removing before inserting keeps index+delta correct in both directions:
        /// moving A by +1 gives [B,A,C].
        /// </summary>
        [ComVisible(true)]
        public void MoveRaisedEventInfo(DocumentModel.Interaction.InteractionRaisedEventInfo eventInfo, int delta)
        {
            int index = _RaisedEventInfos.IndexOf(eventInfo);
            if (delta < 0 && index + delta >= 0)
            {
                _RaisedEventInfos.Remove(eventInfo);
                _RaisedEventInfos.Insert(index + delta, eventInfo);
            }
            else if (delta > 0 && index + delta < _RaisedEventInfos.Count)
            {
                _RaisedEventInfos.Remove(eventInfo);
                _RaisedEventInfos.Insert(index + delta, eventInfo);
            }
        }

        /// <summary>
        /// Gets the names
        /// </summary>
        [ComVisible(true)]
        public string[] RaisedEventNames
        {
            [ComVisible(true)] get
            {
                // A snapshot copy in list order. Later list changes do not affect it.
                string[] rEventNames = new string[_RaisedEventInfos.Count];
                for (int i = 0; i < rEventNames.Length; i++)
                {
                    rEventNames[i] = _RaisedEventInfos[i].Name;
                }
                return rEventNames;
            }
        }

        /// <summary>
        /// Type name of this object in the document model.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)] get { return "Quaratia:Master"; }
        }

        /// <summary>
        /// Files the object in the persistence context's list of saved objects, and tells
        /// the context to save it.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The list is saved into the context first and filled afterwards. Entries keep the
            // list order, so loading restores the same order.
            base.CommitObjectData();

            // Save the triggerable eventInfos
            OrderedList orderedList = new OrderedList();
            AssociatedContext.SaveEntry("raised-event-list", orderedList);

            foreach (DocumentModel.Interaction.InteractionRaisedEventInfo event_ in _RaisedEventInfos)
            {
                orderedList.SaveEntry(new InternalObjectReference(event_));
            }
        }



        /// <summary>
        /// Retreives this object's data from it's PersistenceContext item.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            // Load the triggerable eventInfos
            if (AssociatedContext.GetEntry("raised-event-list") != null)
            {
                OrderedList orderedList = (OrderedList)AssociatedContext.GetEntry("raised-event-list");
                _RaisedEventInfos.Clear();
                foreach (ObjectReference event_ in orderedList)
                {
                    _RaisedEventInfos.Add((DocumentModel.Interaction.InteractionRaisedEventInfo)event_.ReferredObject);
                }
            }
        }

        /// <summary>
        /// The base runs first so styles are settled. A master whose tree has no children, as in
        /// older files, gets the same OnPageLoad event a new master gets.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // No interactions recorded for this Master - this is most likely because it is a legacy master
            // Need to add the default "OnPageLoad" event to the tree
            if (this.InteractionMap.Tree.NumberChildren == 0)
            {
                DocumentModel.Interaction.InteractionEvent e2 = new DocumentModel.Interaction.InteractionEvent(this.InteractionMap.Owner);
                e2.EventType = Quaratia.DocumentModel.Interaction.InteractionEventType.OnPageLoad;
                InteractionMap.AddNode(null, InteractionMap.Tree, 0, e2);
            }
        }
    }
}
