/*
 * A text diagram object that is edited in place through one text box and panel shared by all
 * instances. GetEditor loads the object's text, font and colours into the shared text box, sizes
 * the panel to the aligned text area in device pixels, and hooks its events. When the panel is
 * hidden after having been shown, SaveAndCloseEditor wraps the text box state in a
 * PlainTextObjectEdit and passes it to the diagram editor. That edit's Commit and RollBack swap
 * the text and re-run auto-sizing. Rendering draws the text aligned inside its rectangle, and
 * persistence stores the plain text, the word-wrap flag and an RTF copy.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.Editors;
using System.Drawing.Design;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
    [Serializable]
    internal abstract class PlainTextObject : TextObject
    {
        /// <summary>
        /// These are static, so every instance shares one panel and one text box. Only one object
        /// can be edited at a time, and the latest GetEditor call takes them over.
        /// </summary>
        private static Quaratia.Legacy.Version3_1.Editors.ControlledPanel _CONTAINING_PANEL = new ControlledPanel();
        private static Quaratia.Legacy.Version3_1.Editors.ControlledTextBox _TEXT_EDITOR = new Quaratia.Legacy.Version3_1.Editors.ControlledTextBox();

        /// <summary>
        /// Set once the panel has been shown in the current editing session. It lets the first hide
        /// after showing save the text, while visibility changes before the first show are ignored.
        /// </summary>
        private bool _HasBeenVisible;

        /// <summary>
        /// Set by GetEditor and used by SaveAndCloseEditor, so GetEditor must run first.
        /// </summary>
        private IDiagramEditor _DiagramEditor;

        private string _Text = "enter text...";
        private bool _Wordwrap = true;

        public PlainTextObject(PersistableDocument doc) : base(doc) { }
        public PlainTextObject(PersistableDocument doc, Guid id) : base(doc, id) { }

        [ComVisibleAttribute(true)]
        public override DualRectangle GetTextRectangle(Graphics gfx)
        {
            return Rectangle;
        }

        [ComVisibleAttribute(true)]
        public override DualRectangle GetTextEditorRectangle(Graphics gfx)
        {
            return GetTextRectangle(gfx);
        }

        /// <summary>
        /// Measures wrapped text against the text rectangle's width. For empty or non-wrapping text
        /// it measures "a" instead, so the result is always at least one line high and auto-sizing
        /// never collapses to zero height.
        /// </summary>
        protected virtual DualSize GetTextSize(Graphics gfx)
        {
            DualRectangle rect = GetTextRectangle(gfx);
            DualSize textSize = DualSize.Empty;

            string currentText = this.Text;

            if (currentText.Length > 0 && this.Wordwrap)
            {
                textSize = (DualSize)gfx.MeasureString(currentText, this.Font, (int)rect.Width);
            }
            else
            {
                //testing with "a" because (for certain fonts) it doesn't matter what we pass to MeasureString, it will return the same height value
                textSize = (DualSize)gfx.MeasureString("a", this.Font, (int)rect.Width);
            }

            return textSize;
        }

        /// <summary>
        /// Measures the text, then forces the measured width to the target width so that only the
        /// vertical placement depends on the text. The result is clipped to the target size. For
        /// example, a 200x50 target with text that measures 120x80 becomes 200x80, and the returned
        /// size is 200x50.
        /// </summary>
        protected DualRectangle GetAlignedRectangle(Graphics gfx, DualRectangle targetRect, string text, Font f)
        {
            DualRectangle textLocation = targetRect;
            DualSize textSize = DualSize.Empty;
            if (text.Length > 0 && this.Wordwrap)
            {
                textSize = (DualSize)gfx.MeasureString(text, f, (int)textLocation.Width);
            }
            else
            {
                //testing with "a" because (for certain fonts) it doesn't matter what we pass to MeasureString, it will return the same height value
                textSize = (DualSize)gfx.MeasureString("a", f, (int)textLocation.Width);
            }
            // The measured width is discarded here, so alignment positions a band the full width
            // of the target.
            textSize.Width = textLocation.Width;
            DualPoint alignLocation = GetAlignedLocation(targetRect, textSize);

            DualSize alignedSize = new DualSize(
                Math.Min(textSize.Width, targetRect.Width),
                Math.Min(textSize.Height, targetRect.Height)
            );

            return new DualRectangle((PointF)alignLocation, (SizeF)alignedSize);
        }

        /// <summary>
        /// Measures the text box's current text and font, not the object's, so the panel follows
        /// what the user is typing. It does nothing when the object has no parent.
        /// </summary>
        private void UpdateEditorLocAndSize()
        {
            if (Parent != null)
            {
                ControlledTextBox txtBox = _TEXT_EDITOR;
                ControlledPanel containingPanel = _CONTAINING_PANEL;
                Graphics gfx = containingPanel.CreateGraphics();

                Parent.ApplyCurrentTransform(gfx);

                DualRectangle textRect = GetAlignedRectangle(gfx, GetTextEditorRectangle(gfx), txtBox.Text, txtBox.Font);

                // Converts the aligned rectangle between gfx's world and device spaces so that
                // SetBounds receives pixel coordinates.
                Rectangle screenRect = (Rectangle)DrawingFunctions.TransformRectangle(CoordinateSpace.Device, CoordinateSpace.World, textRect, gfx);

                containingPanel.SetBounds(screenRect.X, screenRect.Y, screenRect.Width, screenRect.Height);
                gfx.Dispose();
            }
        }

        /// <summary>
        /// Parent is used without a null check here, so the object must be in a diagram before
        /// editing starts.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override object GetEditor(IDiagramEditor diagEd, out EditMode mode)
        {
            ControlledTextBox txtBox = _TEXT_EDITOR;
            ControlledPanel containingPanel = _CONTAINING_PANEL;

            _DiagramEditor = diagEd;

            //Apply transform to give the actual graphics context that will be rendered
            Graphics gfx = txtBox.CreateGraphics();
            Parent.ApplyCurrentTransform(gfx);

            txtBox.Dock = DockStyle.Fill;
            txtBox.Visible = true;

            // The static panel persists across calls, so the text box and the GotFocus handler are
            // added only the first time.
            if (!containingPanel.Controls.Contains(txtBox))
            {
                containingPanel.GotFocus += new EventHandler(ContainingPanel_GotFocus);
                containingPanel.Controls.Add(txtBox);
            }

            // SelectAll makes the first keystroke replace the whole existing text.
            txtBox.Text = this.Text;
            txtBox.SelectAll();
            txtBox.BorderStyle = BorderStyle.None;
            txtBox.ScrollBars = ScrollBars.None;

            txtBox.Font = this.Font;
            txtBox.ForeColor = this.ForeColor;

            txtBox.FillColor = this.FillColor;

            txtBox.HorizontalAlignment = this.HorizontalAlignment;

            txtBox.WordWrap = this.Wordwrap;
            // Multiline follows the word-wrap setting, so a non-wrapping object is edited on a
            // single line.
            txtBox.Multiline = this.Wordwrap;

            txtBox.Capabilities = this.TextEditCapabilities;

            // This must come after the text and font are set, because sizing measures the text
            // box's own text and font.
            UpdateEditorLocAndSize();
            txtBox.HideSelection = false;

            txtBox.HorizontalAlignmentChanged += new EventHandler(Editor_HorizontalAlignmentChanged);
            txtBox.TextChanged += new EventHandler(Editor_TextChanged);
            containingPanel.VisibleChanged += new EventHandler(Editor_VisibleChanged);

            // InPlace tells the caller to host the returned panel over the diagram.
            mode = EditMode.InPlace;

            return containingPanel;
        }

        /// <summary>
        /// Builds the edit from the text box's current state, passes it to the diagram editor,
        /// unhooks the per-session handlers and hides the text box. _HasBeenVisible is reset so the
        /// next session starts fresh.
        /// </summary>
        [ComVisibleAttribute(true)]
        public virtual void SaveAndCloseEditor()
        {           
            ControlledPanel containingPanel = _CONTAINING_PANEL;
            ControlledTextBox txtBox = _TEXT_EDITOR;

            PlainTextObjectEdit edit = new PlainTextObjectEdit(this, txtBox);
            _DiagramEditor.ApplyEdit(edit);
            // Removal with a new delegate works because delegates compare equal when their target
            // and method match.
            containingPanel.VisibleChanged -= new EventHandler(Editor_VisibleChanged);
            txtBox.TextChanged -= new EventHandler(Editor_TextChanged);
            txtBox.Visible = false;
            _HasBeenVisible = false;
        }

        /// <summary>
        /// For example, if the panel is shown the flag is set, and if it is later hidden the text
        /// is saved. A hide that comes before any show does nothing. SaveAndCloseEditor
        /// unsubscribes this handler, so it saves at most once per session.
        /// </summary>
        private void Editor_VisibleChanged(object sender, EventArgs e)
        {
            Panel containingPanel = (Panel)sender;
            //the first time the toolbox moves or goes away. let it save and close the object
            if (containingPanel.Visible)
            {
                //was visible the first time through
                _HasBeenVisible = true;
            }

            //allows inital show of editor box
            if (!containingPanel.Visible && _HasBeenVisible)
            {
               SaveAndCloseEditor();
            }
        }

        /// <summary>
        /// Re-fits the panel on each keystroke so the editing area grows or shrinks with the text.
        /// </summary>
        private void Editor_TextChanged(object sender, EventArgs e)
        {
            UpdateEditorLocAndSize();
        }

        [ComVisibleAttribute(true)]
        public string Text
        {
            [ComVisibleAttribute(true)]
            get { return _Text; }
            [ComVisibleAttribute(true)]
            set { _Text = value; }
        }

        [ComVisibleAttribute(true)]
        public virtual bool Wordwrap
        {
            [ComVisibleAttribute(true)]
            get { return _Wordwrap; }
            [ComVisibleAttribute(true)]
            set { _Wordwrap = value; }
        }

        [ComVisibleAttribute(true)]
        public string TextAsHtml
        {
            // & is replaced first so the entities added afterwards are not escaped twice. The
            // double-space pass runs twice to catch odd runs. Example: three spaces become "&nbsp;
            // " and then "&nbsp;&nbsp; ".
            [ComVisibleAttribute(true)]
            get { return Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("  ", "&nbsp; ").Replace("  ", "&nbsp; "); }
        }

        /// <summary>
        /// Wraps the HTML-escaped text in a SPAN whose inline style comes from GetFontStyles, with
        /// a CRLF before it.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string GetTextSpan()
        {
            return string.Format("\r\n<SPAN style=\"{1}\">{0}</SPAN>", TextAsHtml, GetFontStyles());
        }

        /// <summary>
        /// For example, a 12 pt bold Arial font gives "font-family:'Arial'; font-size: 12pt; ...
        /// font-style:normal; font-weight:bold; text-decoration:none". The colour is whatever
        /// GetHexRgbValue returns.
        /// </summary>
        [ComVisibleAttribute(true)]
        public string GetFontStyles()
        {
            const string stylePattern = "font-family:'{0}'; font-size: {1}pt; color:{2}; font-style:{3}; font-weight:{4}; text-decoration:{5}";

            object[] styleTokens = {
                                       this.Font.FontFamily.Name,
                                       this.Font.SizeInPoints,
                                       GetHexRgbValue(this.ForeColor),
                                       this.Font.Italic ? "italic" : "normal",
                                       this.Font.Bold ? "bold" : "normal",
                                       this.Font.Underline ? "underline" : "none"
                                   };

            return string.Format(stylePattern, styleTokens);
        }

        /// <summary>
        /// Dispatches on the context type. Any other type draws nothing here, and base.Render runs
        /// in every case.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            switch (ctx.Type)
            {
                case DiagramRenderType.Graphics:
                    Render((Graphics)ctx.Context);
                    break;
                case DiagramRenderType.Html:
                    Render((HtmlRenderingContext)ctx.Context);
                    break;
            }

            base.Render(ctx);
        }

        private void Render(HtmlRenderingContext hrc)
        {
        }

        /// <summary>
        /// Only Graphics contexts draw a move preview, and base.RenderMove is not called.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void RenderMove(DiagramRenderingContext ctx)
        {
            switch (ctx.Type)
            {
                case DiagramRenderType.Graphics:
                    RenderMove((Graphics)ctx.Context);
                    break;
            }
        }

        private void Render(Graphics gfx)
        {
            Render(gfx, Rectangle);
        }
        private void RenderMove(Graphics gfx)
        {
            Render(gfx, MovedRectangle);
        }
        /// <summary>
        /// Shifts the text rectangle by the offset between rect and the current Rectangle, so a
        /// drag preview keeps the text in the same relative place. For example, with Rectangle at
        /// (10,10) and rect at (40,25), the text moves by (30,15).
        /// </summary>
        private void Render(Graphics gfx, RectangleF rect)
        {
            RectangleF textRect = (RectangleF)GetTextRectangle(gfx);
            RectangleF currentRect = (RectangleF)Rectangle;
            textRect.Offset(rect.X - currentRect.X, rect.Y - currentRect.Y);
            DualRectangle textLocation = new DualRectangle(textRect.Location, textRect.Size);
            textLocation = GetAlignedRectangle(gfx, textLocation, Text, Font);

            StringFormat strFmt = StringFormat.GenericTypographic;
            strFmt.Alignment = this.HorizontalAlignment;
            strFmt.Trimming = StringTrimming.Character;
            // LineLimit lays out only whole lines inside the rectangle, and Character trimming
            // cuts at a character, so text never spills outside the box.
            strFmt.FormatFlags |= StringFormatFlags.LineLimit;
            
            gfx.DrawString(Text, Font, new SolidBrush(ForeColor), (RectangleF)textLocation, strFmt);
        }

        /// <summary>
        /// The base class copies the common properties; alignment, text and word wrap are copied
        /// here.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override DiagramObject Copy(PersistableDocument newDoc)
        {
            PlainTextObject copy = (PlainTextObject)base.Copy(newDoc);
            copy.HorizontalAlignment = this.HorizontalAlignment;
            copy.Text = this.Text;
            copy.Wordwrap = this.Wordwrap;

            return copy;
        }

        /// <summary>
        /// Builds a temporary rich text box holding the whole text in the object's font, colour and
        /// alignment. It stores that box's RTF and text length next to the plain text.
        /// </summary>
        [ComVisibleAttribute(true)]
        public void SaveRichTextData()
        {
            Quaratia.Legacy.Version3_1.Editors.EnhancedRichTextBox box = new Quaratia.Legacy.Version3_1.Editors.EnhancedRichTextBox();
            box.Text = this.Text;
            box.SelectAll();
            box.SelectionAlignment = AlignmentFunctions.GetHorizontalAlignment(this.HorizontalAlignment);
            box.SelectionColor = this.ForeColor;
            box.SelectionFont = this.Font;

            AssociatedContext.SaveEntry("text-length", new Scalar(box.TextLength, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("rtf", new Scalar(box.Rtf, AssociatedContext.DocumentContext));
            box.Dispose();
        }

        /// <summary>
        /// The order is base data first, then the RTF entries, then the plain text, word wrap (as
        /// "True" or "False") and a "disabled" entry that is always "False".
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            SaveRichTextData();
            AssociatedContext.SaveEntry("text-value", new Scalar(_Text, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("wordwrap", new Scalar(this._Wordwrap.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("disabled", new Scalar("False", AssociatedContext.DocumentContext));
        }

        /// <summary>
        /// Only the plain text and word wrap are read back; the RTF entries are not. Any stored
        /// word-wrap value other than exactly "False" loads as true.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            _Text = (string)((Scalar)AssociatedContext.GetEntry("text-value")).Value;
            this._Wordwrap = !((Scalar)AssociatedContext.GetEntry("wordwrap")).Value.Equals("False");
        }

        /// <summary>
        /// These are the flags given to the text box in GetEditor. Fill, border and vertical
        /// alignment are not among them.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override TextEditCapabilities TextEditCapabilities {
            [ComVisibleAttribute(true)]
            get
            {
                return Quaratia.Legacy.Version3_1.TextEditCapabilities.FontFamily
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.FontSize
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.Bold
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.Italic
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.Underline
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.FontColor
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.HorizontalAlignLeft
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.HorizontalAlignCenter
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.HorizontalAlignRight
                        | Quaratia.Legacy.Version3_1.TextEditCapabilities.StyleName;
            }
        }

        /// <summary>
        /// The width is taken from the current Rectangle and the height comes from GetTextSize.
        /// Without a parent the size is 0x0.
        /// </summary>
        protected override DualSize GetAutoSize(float width)
        {
            if (Parent != null)
            {
                ControlledTextBox txtBox = _TEXT_EDITOR;
                Graphics gfx = txtBox.CreateGraphics();

                Parent.ApplyCurrentTransform(gfx);

                DualRectangle rect = Rectangle;
                DualSize sz = GetTextSize(gfx);
                sz.Width = rect.Width;
                gfx.Dispose();

                return sz;
            }
            else
            {
                return new DualSize(0, 0);
            }
            
        }

        /// <summary>
        /// Resizes only when there is a parent and a non-empty text rectangle.
        /// </summary>
        [ComVisibleAttribute(true)]
        public override void ResetSize()
        {
            if (Parent != null)
            {
                ControlledTextBox txtBox = _TEXT_EDITOR;
                Graphics gfx = txtBox.CreateGraphics();

                Parent.ApplyCurrentTransform(gfx);

                DualRectangle rect = GetTextRectangle(gfx);
                if (rect != DualRectangle.Empty)
                {
                    DualSize newSize = GetAutoSize(rect.Width);
                    SetSize(newSize);
                }
                gfx.Dispose();
            }
        }

        private void Editor_HorizontalAlignmentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forwards panel focus to the text box so keyboard input reaches the editor.
        /// </summary>
        private void ContainingPanel_GotFocus(object sender, EventArgs e)
        {
            _TEXT_EDITOR.Focus();
        }

        /// <summary>
        /// Adds text to the style edit. The base class snapshots the old style and the "before"
        /// rectangle, and the text box's eight font, colour and alignment properties become the new
        /// values. StyleName, vertical alignment and the border properties are therefore unchanged
        /// by Commit but are restored by RollBack.
        /// </summary>
        protected class PlainTextObjectEdit : DiagramObjectStyleEdit
        {
            private PlainTextObject _EditedObject;
            private string _OldText;
            private string _NewText;

            public PlainTextObjectEdit(PlainTextObject pto, ControlledTextBox b) : base(pto, GetTextBoxPropertiesHashtable(b))
            {
                _EditedObject = pto;
                // The old text is captured now, before any Commit changes the object.
                _OldText = pto.Text;
                _NewText = b.Text;
            }

            private static Hashtable GetTextBoxPropertiesHashtable(ControlledTextBox b)
            {
                Hashtable hash = new Hashtable();

                Font f = b.Font;

                hash["Bold"] = f.Bold;
                hash["Italic"] = f.Italic;
                hash["Underline"] = f.Underline;
                hash["FontName"] = f.FontFamily.Name;
                hash["FontSize"] = f.SizeInPoints;
                hash["ForeColor"] = b.ForeColor;
                hash["FillColor"] = b.FillColor;
                hash["HorizontalAlignment"] = b.HorizontalAlignment;
            
                return hash;
            }

            [ComVisibleAttribute(true)]
            public override void Commit()
            {
                // The text and the auto-size run first. base.Commit then applies the style values
                // and measures the "after" rectangle.
                _EditedObject.Text = _NewText;
                if (_EditedObject.AutoSize)
                {
                    _EditedObject.ResetSize();
                }
                base.Commit();
            }
            [ComVisibleAttribute(true)]
            public override void RollBack()
            {
                // The old text is restored and auto-sized before the base RollBack restores all
                // twelve style values.
                _EditedObject.Text = _OldText;
                if (_EditedObject.AutoSize)
                {
                    _EditedObject.ResetSize();
                }
                base.RollBack();
            }
        }
    }

}
