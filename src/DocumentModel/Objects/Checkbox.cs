/*
 * Renders a checkbox widget either onto a graphics surface or as HTML, depending on the render
 * context type, and then always lets the base class render as well. The HTML output wraps the
 * child diagram objects in a LABEL pointing at the INPUT, followed by an INPUT that reflects
 * Selected and Disabled. The graphics output fills the widget rectangle, draws a rounded button in
 * the selection-box area and adds a tick when selected. It also reports the supported event types
 * and builds a default style from a throwaway prototype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using System.Drawing;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.DiagramEditor;

namespace Quaratia.DocumentModel.Objects {
    internal class Checkbox : SelectionButton {
        /// <summary>
        /// Click, focus and lost-focus are the only event types offered. The same shared array is
        /// returned on every call.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = {
                                                                                   InteractionEventType.OnClick
                                                                                   , InteractionEventType.OnFocus
                                                                                   , InteractionEventType.OnLostFocus
                                                                               };

        #region Constructors
        public Checkbox(PackageObject owner)
            : base(owner) {}

        public Checkbox(PackageObject owner, Guid id)
            : base(owner, id) {}
        #endregion

        #region Methods
        #region Rendering

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx) {
            // Render types other than Graphics and Html skip the checkbox's own drawing but still
            // reach base.Render.
            if (ctx.Type == DiagramRenderType.Graphics)
                Render((IGraphics)ctx.Context);
            else if (ctx.Type == DiagramRenderType.Html)
                Render((HtmlRenderingContext)ctx.Context);

            base.Render(ctx);
        }
        
        private void Render(HtmlRenderingContext hrc) {
            // The id is captured before the children render, so the LABEL's for attribute uses the
            // id that was current on entry.
            var referenceId = hrc.CurrentScriptObjectId;
            var sb = hrc.Html;

            // The container DIV's id is the script id with "container" appended. A title attribute
            // is written only when ToolTip is non-empty, and its text is passed through
            // GetHtmlFromText.
            sb.AppendFormat(
                @"
<DIV id={0}container style=""{1}"" {2}>",
                hrc.CurrentScriptObjectId,
                GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, false),
                ToolTip.Length > 0 ? "title=\"" + HtmlFunctions.GetHtmlFromText(ToolTip) + "\"" : "");

            var offset = hrc.ReferenceOffset;

            // Children render against a zero-origin unit reference instead of the widget's offset.
            // The saved offset is put back once the loop ends.
            hrc.ReferenceOffset = new AxRectangleF(0, 0, 1, 1);
            hrc.Html.AppendFormat(string.Format("\r\n<LABEL for={0}>", referenceId));
            foreach (DiagramObject dobj in DiagramObjects) {
                hrc.CurrentObject = dobj;
                dobj.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
            }
            hrc.Html.Append("\r\n</LABEL>");
            // CurrentObject and ReferenceOffset are restored before the INPUT is written, so its
            // id and styles come from this checkbox again.
            hrc.CurrentObject = this;
            hrc.ReferenceOffset = offset;


            sb = hrc.Html;
            sb.AppendFormat(string.Format(
                                @"
<INPUT id={0} style=""{1}"" type=checkbox value=checkbox {2} {3}>"
                                , hrc.CurrentScriptObjectId
                                , GetSelectButtonBaseStyles(hrc.ReferenceOffset, hrc.PositionType)
                                ,(Selected ? "checked" : "")
                                ,Disabled?"disabled":""));
            hrc.Html.Append("\r\n</DIV>");
        }

        private void Render(IGraphics gfx) {
            Render(gfx, Rectangle);
        }

        private void Render(IGraphics gfx, AxRectangleF rect) {
            var innerSbRect = GetSelectionBoxRectangle(gfx);
            // The box moves 1 unit right and shrinks by 2 in both directions. For example, a 14x14
            // box at (10,5) becomes 12x12 at (11,5).
            innerSbRect = new AxRectangleF(innerSbRect.X + 1, innerSbRect.Y, innerSbRect.Width - 2, innerSbRect.Height - 2);

            #region Draw the base rectangle
            gfx.FillRectangle(Fill.GetBrush(rect), rect);
            // Saving the state here lets Restore at the end undo both the translation and the
            // anti-alias setting.
            var previousState = gfx.Save();

            //Draw the actual checkbox
            gfx.TranslateTransform(innerSbRect.X, innerSbRect.Y);

            // The path is built at the origin because the transform already moved drawing to the
            // box corner.
            var path = DrawingFunctions.GetRoundedRectPath(new AxRectangleF(0, 0, innerSbRect.Width, innerSbRect.Height), 2);
            gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;

            DrawingFunctions.DrawButton(gfx, path, innerSbRect, Disabled);

            path.Dispose();
            #endregion

            if (Selected) {
                var pen = Disabled ? new AxPen(AxPlatform.PlatformColors.GrayText, 2) : new AxPen(AxColor.FromArgb(100, 100, 100), 2);

                // The tick is two joined segments. For a 12x12 box the points run (2,5) to (5,9),
                // then on to (10,3).
                gfx.DrawLine(pen, 2, innerSbRect.Height / 2 - 1, innerSbRect.Width / 2 - 1, innerSbRect.Height - 3);
                gfx.DrawLine(pen, innerSbRect.Width / 2 - 1, innerSbRect.Height - 3, innerSbRect.Width - 2, 3);
            }


            gfx.Restore(previousState);
        }
        #endregion

        [System.Runtime.InteropServices.ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return SUPPORTED_EVENT_TYPES; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:DiagramObject:Checkbox"; }
        }

        [System.Runtime.InteropServices.ComVisible(true)] 
        public static WidgetStyle GetInitialDefaultStyle(PackageObject owner) {
            // The prototype is only used to read the default Name and text edit capabilities.
            var prototype = new Checkbox(owner);
            var style = new WidgetStyle(owner, false, "") { Name = prototype.Name };
            style.UpdateAvailability(prototype.TextEditCapabilities);

            return style;
        }
        #endregion
    }
}
