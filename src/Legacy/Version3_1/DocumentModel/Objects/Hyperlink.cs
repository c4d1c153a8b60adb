/*
 * Renders a diagram object as a hyperlink. For Html output it writes a DIV that wraps an anchor
 * whose click is cancelled, so the link goes nowhere. The Graphics path and the move preview go
 * through a drawing routine with an empty body. Both render types then call the base renderer. The
 * object always reports AutoSize, and on commit it saves its rich text before the base commit
 * runs.
 */
using System;

using System.Text;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;

using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
    internal class Hyperlink : PlainTextObject
    {
        public Hyperlink(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
        }

        public Hyperlink(PersistableDocument doc)
            : base(doc)
        {
            // Only objects created without an id turn word wrap off; the Guid constructor leaves
            // whatever the base sets.
            Wordwrap = false;
        }

        public override void Render(DiagramRenderingContext ctx)
        {
            if (ctx.Type == DiagramRenderType.Graphics)
                Render((Graphics)ctx.Context);
            else if (ctx.Type == DiagramRenderType.Html)
                Render((HtmlRenderingContext)ctx.Context);

            base.Render(ctx);
        }

        private void Render(HtmlRenderingContext hrc)
        {
            StringBuilder buffer = hrc.Html;

            string textFormatString =
                @"
<DIV style=""{1}"">
<A id={0} href=""#"" onclick=""return false"" style=""{3}"">{2}</A>
</DIV>
";
            // Placeholders are {0} the script object id, {1} the base styles for the containing
            // reference on the DIV, {2} TextAsHtml as the link text, and {3} the font styles on
            // the anchor.
            buffer.Append(string.Format(textFormatString, hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), TextAsHtml, GetFontStyles()));

        }

        public override void RenderMove(DiagramRenderingContext ctx)
        {
            if (ctx.Type != DiagramRenderType.Graphics)
                return;

            RenderMove((Graphics)ctx.Context);
        }

        private void Render(Graphics gfx)
        {
            Render(gfx, Rectangle);
        }

        private void RenderMove(Graphics gfx)
        {
            Render(gfx, MovedRectangle);
        }

        private void Render(Graphics gfx, RectangleF rect)
        {
        }

        public override string TypeName
        {
            get
            {
                return "Quaratia:DiagramObject:Hyperlink";
            }
        }

        public override bool AutoSize
        {
            get
            {
                return true;
            }
        }

        public override void CommitObjectData()
        {
            SaveRichTextData();
            base.CommitObjectData();
        }
    }
}
