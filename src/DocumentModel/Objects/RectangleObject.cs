/*
 * Draws a rectangle diagram object with a fill and an optional border, and lists the interaction
 * events it accepts. Render picks a path by context type. Graphics contexts are painted directly
 * by the private overloads. HTML contexts go to the base HTML renderer. In every case the general
 * base Render(ctx) runs afterwards.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using System.Windows;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.DocumentModel.Objects {
    [ComVisible(true)]
    internal class RectangleObject : RectangleObjectBase {
        #region Creation and Typing

        public RectangleObject(PackageObject owner)
            : base(owner) {
        }

        public RectangleObject(PackageObject owner, Guid id)
            : base(owner, id) {
        }

        [ComVisible(true)]
        public override string TypeName {
            get {
                return "Quaratia:DiagramObject:Rectangle";
            }
        }

        #endregion // Creation and Typing

        #region Rendering

        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx) {
            // Render types other than Graphics and Html skip both cases, so only the trailing base
            // call runs for them.
            switch (ctx.Type) {
                case DiagramRenderType.Graphics:
                    Render((IGraphics) ctx.Context);
                    break;
                case DiagramRenderType.Html:
                    base.Render((HtmlRenderingContext) ctx.Context);
                    break;
            }
            base.Render(ctx);
        }

        private void Render(IGraphics gfx) {
            Render(gfx, Rectangle); 
        }

        /// <summary>
        /// The fill is painted before the border so the outline is drawn on top of it. BorderWidth
        /// picks the outline. A negative value draws none. Zero builds a pen of width 0. A positive
        /// value takes its width from GetWorldBorderSize().Width.
        /// </summary>
        private void Render(IGraphics gfx, AxRectangleF rect) {
            var b = this.Fill.GetBrush(rect);
            gfx.FillRectangle(b, rect);
            b.Dispose();
            var fb = this.BorderFill.GetBrush(rect);
            
            // A negative border width ends rendering here, after the fill has already been
            // painted.
            if (this.BorderWidth < 0) return;

            AxPen pen;
            if (this.BorderWidth > 0)
            {
                var worldBorderSize = this.GetWorldBorderSize();

                // Create a pen with the appropriate color which is scaled according to zoom so border is always a fixed thickness
                pen = new AxPen(fb, worldBorderSize.Width);
            } else {
                pen = new AxPen(fb, 0);
            }
            
            gfx.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);

            fb.Dispose();
            pen.Dispose();
        }
        #endregion

        /// <summary>
        /// This single static array is shared by every instance and is returned as it is by
        /// SupportedInteractionEventTypes.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new [] { InteractionEventType.OnClick, InteractionEventType.OnMouseOver, InteractionEventType.OnMouseOut };

        [ComVisible(true)] 
        public override System.Collections.Generic.IEnumerable<InteractionEventType> SupportedInteractionEventTypes {
            get { return SUPPORTED_EVENT_TYPES; }
        }
    }
}
