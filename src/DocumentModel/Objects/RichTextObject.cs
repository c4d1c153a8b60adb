/*
 * Base for diagram objects whose text is held as an attributed rich-text string, covering how that
 * text is measured, drawn, styled, saved and loaded. While IsBeingEdited is set, text and size
 * come from one static editor adapter supplied through SetRtfEditor instead of the stored string.
 * Assigning the attributed string syncs Style from it, resizes when AutoSize is on and raises a
 * data-changed event, while style changes flow the other way through SyncAttributedStringToStyle
 * for objects that aren't contained. Saving writes the string as a block with identifying
 * properties, and loading reads that block or, for older files, a legacy RTF entry.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Message = System.Windows.Forms.Message;
using MouseButtons = System.Windows.Forms.MouseButtons;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.DocumentModel.Objects
{
    internal abstract class RichTextObject : TextObject
    {
        /// <summary>
        /// Height used for an empty string, in the editor or stored, so an empty object keeps a
        /// one-line height.
        /// </summary>
        private const int SINGLE_LINE_RTF_HEIGHT = 16;

        #region Constructors and Destructors
        /// <summary>
        /// Contained objects start with an empty string; others get the localized ENTER_TEXT
        /// placeholder, which the static constructor has set before any instance is made.
        /// </summary>
        protected RichTextObject(PackageObject owner, bool isContained = false)
            : base(owner)
        {
            IsContained = isContained;
            if (!IsContained)
                Text = ENTER_TEXT;
        }

        /// <summary>
        /// This overload leaves IsContained false and sets no placeholder text.
        /// </summary>
        protected RichTextObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }
        #endregion Constructors and Destructors

        #region Properties
        /// <summary>
        /// Shared by all instances; Text and GetRichTextSize dereference it while IsBeingEdited, so
        /// it has to be set before any object enters edit mode.
        /// </summary>
        private static IRichTextBoxAdapter RTF_EDITOR;
        public static void SetRtfEditor(IRichTextBoxAdapter rtfEditor)
        {
            RTF_EDITOR = rtfEditor;
        }

        [ComVisible(true)] public static readonly string RTF_BLANK;

        private AxAttributedString _AttributedString = new AxAttributedString("");

        [ComVisible(true)]
        public override AxAttributedString AttributedString
        {
            get { return _AttributedString; }
            // When the incoming string's alignment is indeterminate, each of its runs is given the
            // current first run's horizontal alignment, which also changes the runs of the
            // caller's object. The clone is stored, then Style is synced from it before resizing
            // and raising the event.
            set
            {
                if (value.IndeterminateAlignment)
                {
                    var a = _AttributedString.FirstRunStyle.HorizontalAlignmentProp.Value;
                    foreach (var v in value.Runs)
                    {
                        v.HorizontalAlignment = a;
                    }
                }
                _AttributedString = value.Clone();
                SyncStyleToAttributedString();
                if (AutoSize) ResetSize();
                OnDataChanged(EventArgs.Empty);
            }
        }

        [ComVisible(true)]
        public override string Text
        {
            // While editing, the editor's live text is returned, so a read can differ from the
            // stored string.
            get { return IsBeingEdited ? RTF_EDITOR.Text : AttributedString.PlainText; }
            set
            {
                // Changes the stored string in place instead of going through the AttributedString
                // setter, so Style is not resynced here.
                AttributedString.PlainText = value;
                if (AutoSize) ResetSize();
                OnDataChanged(EventArgs.Empty);
            }
        }

        [ComVisible(true)]
        public static readonly string ENTER_TEXT;

        /// <summary>
        /// Alignment is offered only as left, center and right, along with the font, list, fill,
        /// style-name and line-spacing controls.
        /// </summary>
        [ComVisible(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            get
            {
                return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize |
                    TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline |
                    TextEditCapabilities.BulletedList | TextEditCapabilities.FontFill |
                    TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight |
                    TextEditCapabilities.StyleName | TextEditCapabilities.LineSpacing;
            }
        }

        /// <summary>
        /// Switches Text and size measurement over to RTF_EDITOR while set.
        /// </summary>
        private bool _IsBeingEdited;

        [ComVisible(true)]
        public bool IsBeingEdited
        {
            get { return _IsBeingEdited; }
            set { _IsBeingEdited = value; }
        }

        private bool _IsSingleLineEdit;

        [ComVisible(true)]
        public bool IsSingleLineEdit
        {
            get { return _IsSingleLineEdit; }
            set { _IsSingleLineEdit = value; }
        }

        private bool _IsTableCellEdit;

        [ComVisible(true)]
        public bool IsTableCellEdit
        {
            get { return _IsTableCellEdit; }
            set { _IsTableCellEdit = value; }
        }

        private bool _IsSingleLine;

        [ComVisible(true)]
        public bool IsSingleLine
        {
            get { return _IsSingleLine; }
            set { _IsSingleLine = value; }
        }
        #endregion Properties

        #region Public Methods

        [ComVisible(true)]
        public override AxRectangleF GetTextEditorRectangle(IGraphics gfx)
        {
            // The graphics argument isn't used; the editor area is the text rectangle.
            return GetTextRectangle();
        }

        private RichTextGraphics GetRtfGfx()
        {
            return AxPlatform.PlatformServices.GetRichTextGraphics(this.AttributedString);
        }

        [ComVisible(true)]
        public AxRectangleF GetRichTextRectangle()
        {
            // Only the width of Rectangle is used: the height is measured, and the position comes
            // from aligning that size inside the text rectangle.
            AxRectangleF rect = Rectangle;

            AxSizeF textSize = GetRichTextSize(rect.Width);
            AxPointF p = GetAlignedLocation(GetTextRectangle(), textSize);

            return new AxRectangleF(p, textSize);
        }

        [ComVisible(true)]
        public float GetMinNoWrapWidth()
        {
            // Size of the stored string measured without a wrap width; its width is the narrowest
            // the object can be before wrapping.
            AxSizeF size = GetRtfGfx().GetFullSize();
            return size.Width;
        }

        [ComVisible(true)]
        public int GetNumberOfLines()
        {
            return this.AttributedString.GetNumberLines();
        }
        #endregion Public Methods

        #region Non-Public Methods

        /// <summary>
        /// When not editing, the requested width comes back unchanged with the measured height; in
        /// edit mode the result is taken from the editor's content.
        /// </summary>
        private AxSizeF GetRichTextSize(float width)
        {
            if (IsBeingEdited)
            {
                // An empty editor gives one line of SINGLE_LINE_RTF_HEIGHT at the requested width.
                if (String.IsNullOrEmpty(RTF_EDITOR.Text))
                    return new AxSizeF(width, SINGLE_LINE_RTF_HEIGHT);

                if (!IsSingleLineEdit)
                {
                    // Multi-line editing measures the editor's current string wrapped at the given
                    // width.
                    return AxPlatform.PlatformServices.GetRichTextGraphics(RTF_EDITOR.AttributedString).GetRichTextHeight(width);

                }
                // Single-line editing uses the editor's own content size.
                return RTF_EDITOR.GetContentSize();
            }
            float h;
            var w = width;
            if (!AttributedString.IsEmpty())
            {
                var gfx = GetRtfGfx();
                // Example: IsSingleLine set and width 120, so the text is measured at 1120 to keep
                // it on one line, and the result is 120 wide with that height.
                AxSizeF renderedSize = gfx.GetRichTextHeight(IsSingleLine ? width + 1000f : width);
                h = renderedSize.Height;
            }
            else h = SINGLE_LINE_RTF_HEIGHT;

            // just return the specified width and calculated height
            return new AxSizeF(w, h);
        }

        private void SyncStyleToAttributedString()
        {
            Style = (RichTextStyle)AttributedString.Style;
        }

        [ComVisible(true)]
        public bool SyncAttributedStringToStyle()
        {
            var rtfStyle = Style.ToRichTextStyle();

            bool retVal;
            try
            {
                // The size is recomputed only when ApplyStyle returns true. The converted style is
                // disposed in the finally block even if applying throws.
                retVal = AttributedString.ApplyStyle(rtfStyle);
                if (retVal)
                    ResetSize();
            }
            finally
            {
                if (rtfStyle != null)
                    rtfStyle.Dispose();
            }
            return retVal;
        }

        protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
        {
            // Only objects that aren't contained reapply the style to their text, and they do so
            // before the base handler runs.
            if (!IsContained)
            {
                SyncAttributedStringToStyle();
            }
            base.OnStylePropertyChanged(e);
        }

        protected override AxSizeF GetAutoSize(float width)
        {
            // Without a parent the auto size is empty.
            if (Parent != null)
                return GetRichTextSize(width);
            return AxSizeF.Empty;
        }

        [ComVisible(true)]
        public override void ResetSize()
        {
            // Without a parent nothing happens; with one, the height is recomputed for the current
            // text rectangle's width.
            if (Parent != null)
                SetSize(GetAutoSize(GetTextRectangle().Width));
        }

        [ComVisible(true)]
        public override void SetSize(AxSizeF size)
        {
            // With a parent the requested height is dropped and replaced by the measured height
            // for the requested width, so callers can set only the width.
            if (Parent != null)
                size = GetAutoSize(size.Width);
            base.SetSize(size);
        }

        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // Only graphics contexts draw text here; base.Render runs for every render type.
            if (ctx.Type == DiagramRenderType.Graphics)
            {
                Render((IGraphics)ctx.Context, Rectangle);
            }
            base.Render(ctx);
        }

        private void Render(IGraphics gfx, AxRectangleF rect)
        {
            // Nothing is drawn while editing. Contained objects also skip the background fill.
            if (!IsBeingEdited)
            {
                if (!IsContained)
                {
                    gfx.FillRectangle(Fill.GetBrush(rect), rect);
                }

                if (!AttributedString.IsEmpty())
                {
                    var textRect = GetRichTextRectangle();
                    // Adds an AxSize of 1000 by 0 to the single-line rectangle, matching the extra
                    // 1000 used when measuring single-line text.
                    if (IsSingleLine)
                        textRect += new AxSize(1000, 0);

                    GetRtfGfx().DrawRichText(gfx, textRect);
                }
            }
        }

        protected override bool AllowTextAlign()
        {
            // We don't support setting text alignment on rich text objects.
            return false;
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // An empty string writes no "rtf-block" entry, so loading finds no block and keeps the
            // string set at construction.
            if (!AttributedString.IsEmpty())
            {
                var block = new RichTextBlock(AttributedString);
                block.Properties["type"] = "rich-text-object";
                block.Properties["diagram-object-label"] = SearchName;
                block.Properties["text-object-id"] = UniqueIdentifier;
                var parentDiagram = ParentDiagram;
                if (parentDiagram != null)
                {
                    block.Properties["parent-diagram-id"] = parentDiagram.UniqueIdentifier;
                    // Panel diagrams also record their own name and their parent panel's name.
                    if (parentDiagram is PanelDiagram)
                    {
                        var panelDiagram = (PanelDiagram)ParentDiagram;
                        block.Properties["parent-panel-diagram-name"] = panelDiagram.Name;
                        block.Properties["parent-panel-name"] = panelDiagram.ParentPanel.Name;
                    }
                }
                AssociatedContext.SaveEntry("rtf-block", block.AssociatedDictionary);
            }
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(4, 3, 0, 0))
            {
                var block = (KeyedDictionary)AssociatedContext["rtf-block"];
                if (block != null)
                {
                    // The field is assigned directly, bypassing the setter, so no style sync,
                    // resize or data-changed event happens here; OnLoadComplete applies the style
                    // afterwards to objects that aren't contained.
                    _AttributedString = new RichTextBlock(block).AttributedString;
                }
            }
            else
            {
                string rtf = (string)AssociatedContext["rtf"];
                _AttributedString = AxPlatform.PlatformServices.RichTextServices.ConvertLegacyQuaratiaRtfToAttributedString(rtf, ParentDocument.LegacyDocumentBaseDPI);
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            if (!IsContained)
            {
                SyncAttributedStringToStyle();
            }
        }
        #endregion Non-Public Methods

        /// <summary>
        /// RTF_BLANK is first built as a one-paragraph RTF document with a localized font name,
        /// then replaced by the result of ProcessRtfLoad.
        /// </summary>
        static RichTextObject()
        {
            RTF_BLANK =
            ("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1033" +
            "{\\fonttbl{\\f0\\fswiss\\fcharset0 " + Local.GetString("Arial") + ";}}\r\n" +
            "{\\*\\generator Msftedit 5.41.15.1503;}\\viewkind4\\uc1\\pard\\f0\\fs20 \\par\r\n" +
            "}");

            ENTER_TEXT = Local.GetString("enter text...");
            RTF_BLANK = AxPlatform.PlatformServices.RichTextServices.ProcessRtfLoad(RTF_BLANK, null);
        }
    }
}
