using Quaratia.Collections;
using Quaratia.Constants;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Linq;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Quaratia.DocumentModel.Objects
{
    #region [ RectangularDiagramContainer ]

    abstract class RectangularDiagramContainer : RectangularDiagramObject, IDiagramObjectContainer
    {
        #region [ Constructors ]

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularDiagramContainer"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public RectangularDiagramContainer(PackageObject owner)
            : base(owner)
        {
            AttachCollectionEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangularDiagramContainer"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="id">The identifier.</param>
        public RectangularDiagramContainer(PackageObject owner, Guid id)
            : base(owner, id)
        {
            AttachCollectionEvents();
        }

        /// <summary>
        /// Applies the current transform.
        /// </summary>
        /// <param name="gfx">The GFX.</param>
        public void ApplyCurrentTransform(IGraphics gfx)
        {
            // Ancestor offsets are applied first, so Location is taken relative to the parent. For
            // example, parent (10,20) and this (5,5) give (15,25).
            var parent = Parent;
            if (parent != null) parent.ApplyCurrentTransform(gfx);

            var loc = Location;
            gfx.TranslateTransform(loc.X, loc.Y);
        }

        #endregion


        public virtual bool DelayRender
        {
            get { return false; }
        }

        #region [ Diagram Container ]

        readonly DiagramObjectCollection _DiagramObjects = new DiagramObjectCollection();
        /// <summary>
        /// Gets the diagram objects.
        /// </summary>
        /// <value>The diagram objects.</value>
        public DiagramObjectCollection DiagramObjects
        {
            get { return _DiagramObjects; }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources for the current instance.
        /// </summary>
        public override void Dispose()
        {
            DetachCollectionEvents();
            _DiagramObjects.Dispose();
            base.Dispose();
        }

        void AttachCollectionEvents()
        {
            _DiagramObjects.Inserted += DiagramObjects_Inserted;
            _DiagramObjects.Removed += DiagramObjects_Removed;
        }

        void DetachCollectionEvents()
        {
            _DiagramObjects.Inserted -= DiagramObjects_Inserted;
            _DiagramObjects.Removed -= DiagramObjects_Removed;
        }

        /// <summary>
        /// Keeps each child's Parent in step with the collection: set on insert and cleared on
        /// remove.
        /// </summary>
        void DiagramObjects_Inserted(object sender, CollectionChangedEventArgs e)
        {
            ((DiagramObject)e.Value).Parent = this;
        }

        void DiagramObjects_Removed(object sender, CollectionChangedEventArgs e)
        {
            ((DiagramObject)e.Value).Parent = null;
        }

        /// <summary>
        /// Determines whether [contains object] [the specified other].
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="searchNested">if set to <c>true</c> [search nested].</param>
        /// <returns>
        /// 	<c>true</c> if [contains object] [the specified other]; otherwise, <c>false</c>.
        /// </returns>
        public bool ContainsObject(DiagramObject other, bool searchNested)
        {
            // An object always counts as containing itself.
            if (this == other) return true;

            foreach (DiagramObject obj in DiagramObjects)
            {
                if (obj == other) return true;
                if (searchNested)
                {
                    // Only RectangularDiagramContainer children are searched further.
                    RectangularDiagramContainer container = obj as RectangularDiagramContainer;
                    if (container != null && container.ContainsObject(other, true)) return true;
                }
            }

            return false;
        }

        #endregion

        #region [ Persistence ]

        /// <summary>
        /// Saves all state which should be persisted.
        /// </summary>
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            OrderedList objectList = new OrderedList();
            AssociatedContext.SaveEntry("diagram-objects", objectList);

            // Entries are saved in collection order, so the child order is restored on load.
            foreach (DiagramObject obj in _DiagramObjects)
                objectList.SaveEntry(new InternalObjectReference(obj));
        }

        /// <summary>
        /// Loads all state which was persisted.
        /// </summary>
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            OrderedList objectList = (OrderedList)AssociatedContext.GetEntry("diagram-objects");

            // A missing entry leaves the container with no children.
            if (objectList == null) return;

            foreach (ObjectReference reference in objectList)
            {
                var obj = (DiagramObject)reference.ReferredObject;
                // Parent is set before Add. The Inserted handler then sets it again.
                obj.SetParent(this);
                _DiagramObjects.Add(obj);
            }
        }

        #endregion
    }

    #endregion

    #region [ TextRectangleBase ]

    abstract class TextRectangleBase : RectangularDiagramContainer
    {
        #region [ Rich Text Panel ]

        /// <summary>
        /// Gets the rich text panel.
        /// </summary>
        /// <value>The rich text panel.</value>
        public RichTextPanel RichTextPanel
        {
            // The panel must always be the first child, because the cast reads index 0. Any object
            // added before it would make this cast fail.
            get { return (RichTextPanel)DiagramObjects[0]; }
            private set { DiagramObjects.Add(value); }
        }

        void CreateRichTextPanel()
        {
            RichTextPanel panel = new RichTextPanel(Owner, true);
            panel.CanBeSelected = false;
            panel.AllowMove = false;

            // The panel is added before it is measured, because UpdateRichTextRectangle reads it
            // back through DiagramObjects[0].
            RichTextPanel = panel;

            UpdateRichTextRectangle();

            // The handler is attached only after the first sizing, so the sizing does not run
            // twice.
            panel.Resized += RichTextPanel_Resized;
        }

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRectangleBase"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        protected TextRectangleBase(PackageObject owner)
            : base(owner)
        {
            CreateRichTextPanel();

            // Style sync is skipped while the shape is contained, here and in
            // OnStylePropertyChanged.
            if (!IsContained)
                SyncRichTextToStyle();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextRectangleBase"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="id">The identifier.</param>
        protected TextRectangleBase(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        #endregion

        #region [ DiagramObject Overrides ]

        /// <summary>
        /// Gets the additional width padding.
        /// </summary>
        /// <value>The additional width padding.</value>
        protected virtual float AdditionalWidthPadding
        {
            // Extra width subtracted from the text width. Subclasses may override it.
            get { return 0; }
        }

        /// <summary>
        /// Gets the sizing rectangle.
        /// </summary>
        /// <value>The sizing rectangle.</value>
        public override AxRectangleF SizingRectangle
        {
            // Sizing uses the shape rectangle only, not the text extent.
            get { return Rectangle; }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources for the current instance.
        /// </summary>
        public override void Dispose()
        {
            // Detached before the base disposes the collection, because the getter reads from that
            // collection.
            RichTextPanel.Resized -= RichTextPanel_Resized;
            base.Dispose();
        }

        /// <summary>
        /// Handles the Resized event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnResized(EventArgs e)
        {
            UpdateRichTextRectangle();
            base.OnResized(e);
        }

        void RichTextPanel_Resized(object sender, EventArgs e)
        {
            UpdateRichTextRectangle();
        }

        bool _UpdatingRectangle;

        /// <summary>
        /// Updates the rich text rectangle.
        /// </summary>
        /// <param name="measureText">if set to <c>true</c> [resize regardless of content].</param>
        void UpdateRichTextRectangle(bool measureText = true)
        {
            // Guards against re-entry: SetSize, ResetSize and moving the panel can raise panel
            // Resized, which calls back in here.
            if (_UpdatingRectangle) return;
            _UpdatingRectangle = true;

            if (measureText)
            {
                // Width is the shape width less both side paddings and AdditionalWidthPadding,
                // never below 1. For example, 100 - (5 + 5 + 0) = 90, and a width of 8 gives 1.
                RichTextPanel.SetSize(new AxSizeF(Math.Max(Size.Width - (PaddingLeft + PaddingRight + AdditionalWidthPadding), 1), 0));
                RichTextPanel.ResetSize();
            }

            UpdateRichTextLocation();

            _UpdatingRectangle = false;
        }

        /// <summary>
        /// Updates the rich text location.
        /// </summary>
        protected virtual void UpdateRichTextLocation()
        {
            var panel = RichTextPanel;

            AxSizeF panelSize = panel.Size;
            AxSizeF ourSize = Size;

            AxPointF loc = AxPointF.Empty;

            loc.X = PaddingLeft;

            switch (VerticalAlignment)
            {
                case AxStringAlignment.Near:
                    loc.Y = PaddingTop;
                    break;
                case AxStringAlignment.Center:
                    // Centering uses the full height and ignores PaddingTop and PaddingBottom. For
                    // example, height 100 and panel 20 give Y = 40.
                    loc.Y = (ourSize.Height - panelSize.Height) / 2f;
                    break;
                default:
                    // Covers every value other than Near and Center, aligning to the bottom. For
                    // example, 100 - 20 - 5 = 75.
                    loc.Y = ourSize.Height - panelSize.Height - PaddingBottom;
                    break;
            }


            panel.Location = loc;
        }

        /// <summary>
        /// Wraps the base call so the iterator below avoids base access, which C# flags as
        /// unverifiable inside an iterator block.
        /// </summary>
        IEnumerable<AxRectangleF> GetBaseBoundingRectangles()
        {
            return base.GetBoundingRectangles();
        }

        /// <summary>
        /// Enumerates all of the bounding rectangles of this object.
        /// </summary>
        /// <returns>All of the bounding rectangles of this object.</returns>
        public override IEnumerable<AxRectangleF> GetBoundingRectangles()
        {
            foreach(var rect in GetBaseBoundingRectangles())
                yield return rect;

            var obj = RichTextPanel;

            // With empty text, the panel adds no rectangles, so only the shape's own bounds are
            // hit-tested.
            if (string.IsNullOrEmpty(obj.Text)) yield break;

            foreach (var rect in obj.GetBoundingRectanglesInDiagram())
                yield return rect;
        }

        /// <summary>
        /// Intersectses the rectangle.
        /// </summary>
        /// <param name="rect">The rect.</param>
        /// <returns>
        /// 	<c>true</c> if [intersects rectangle] [the specified rect]; otherwise, <c>false</c>.
        /// </returns>
        public override bool IntersectsRectangle(AxRectangleF rect)
        {
            // Includes the panel's text rectangles, so text extending past the shape still counts
            // as a hit.
            foreach (AxRectangleF boundingRect in GetBoundingRectangles())
                if (DrawingFunctions.Intersection(rect, boundingRect) != AxRectangleF.Empty) return true;

            return false;
        }

        /// <summary>
        /// Notifies this instance that the current transaction is about to be committed.
        /// </summary>
        /// <param name="editor">The editor.</param>
        public override void EditBeforeCommitted(object editor)
        {
            // The panel takes part in the shape's transaction, so its text edits commit, roll back
            // or expire together with the shape.
            RichTextPanel.EditBeforeCommitted(editor);
            base.EditBeforeCommitted(editor);
        }

        /// <summary>
        /// Notifies this instance that the current transaction is rolling back.
        /// </summary>
        /// <param name="editor">The editor.</param>
        public override void EditRolledBack(object editor)
        {
            RichTextPanel.EditRolledBack(editor);
            base.EditRolledBack(editor);
        }

        /// <summary>
        /// Notifies this instance that the current transaction has expired.
        /// </summary>
        /// <param name="editor">The editor.</param>
        public override void EditExpired(object editor)
        {
            RichTextPanel.EditExpired(editor);
            base.EditExpired(editor);
        }

        #endregion

        #region [ RichText ]

        static readonly StyleDefinitions[] CHANGES_RICH_TEXT = 
        {
            StyleDefinitions.VERTICAL_ALIGNMENT, StyleDefinitions.VERTICAL_ALIGNMENT2, StyleDefinitions.VERTICAL_ALIGNMENT3, StyleDefinitions.PADDING_BOTTOM,
            StyleDefinitions.PADDING_LEFT, StyleDefinitions.PADDING_RIGHT, StyleDefinitions.PADDING_TOP, default(StyleDefinitions),
        };

        static bool DoesChangeRichText(IEnumerable<StyleDefinitions> defs)
        {
            // An empty change list never counts. The default enum value is in the set, so a list
            // holding it also counts.
            return !defs.Intersect(CHANGES_RICH_TEXT).IsEmpty();
        }

        /// <summary>
        /// Called when a style property is changed.
        /// </summary>
        /// <param name="e">The <see cref="Quaratia.Platform.AxListEventArgs&lt;Quaratia.Constants.StyleDefinitions&gt;"/> instance containing the event data.</param>
        protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
        {
            if (!IsContained)
            {
                // Syncing goes first. If it changed the text, the rectangle was already updated
                // inside it. Otherwise only padding or alignment changes need a re-layout.
                bool changedText = SyncRichTextToStyle();

                if (!changedText && DoesChangeRichText(e.List)) UpdateRichTextRectangle();
            }

            base.OnStylePropertyChanged(e);
        }

        /// <summary>
        /// Syncs the rich text to style.
        /// </summary>
        /// <returns><c>true</c> if size changed, <c>false</c> otherwise</returns>
        public bool SyncRichTextToStyle()
        {
            if (RichTextPanel.SyncAttributedStringToStyle())
            {
                UpdateRichTextRectangle();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return RichTextPanel.Text; }
            set { RichTextPanel.Text = value; }
        }

        /// <summary>
        /// Gets or sets the attribute string.
        /// </summary>
        /// <value>The attribute string.</value>
        public AxAttributedString AttributedString
        {
            get { return RichTextPanel.AttributedString; }
            set { RichTextPanel.AttributedString = value; }
        }

        #endregion

        #region [ Persistence ]

        /// <summary>
        /// Saves all state which should be persisted.
        /// </summary>
        public override void CommitObjectData()
        {
            // The side padding is written before the base save so it lands in the same context.
            // OnLoadComplete compares it against the current padding.
            AssociatedContext["LastPadding"] = (PaddingLeft + PaddingRight);

            base.CommitObjectData();
        }


        /// <summary>
        /// Handles the LoadComplete event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        protected override void OnLoadComplete(EventArgs e)
        {
            // If the panel was not among the loaded children, a new one is created. Otherwise the
            // loaded child at index 0 is the panel and only needs its Resized handler.
            if (DiagramObjects.IsEmpty())
                CreateRichTextPanel();
            else
                RichTextPanel.Resized += RichTextPanel_Resized;

            base.OnLoadComplete(e);

            bool syncChanged = false;
            if (!IsContained) syncChanged = SyncRichTextToStyle();

            // at this point, measured text will stick if the style padding is not changed
            bool masTextStick = !syncChanged && (AssociatedContext["LastPadding"] != null ? ((float)AssociatedContext["LastPadding"] != (PaddingLeft + PaddingRight)) : true);
            UpdateRichTextRectangle(masTextStick);
        }

        #endregion
    }

    #endregion
}
