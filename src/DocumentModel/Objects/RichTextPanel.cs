/*
 * Implements an auto-sized rich text diagram object that can be drawn to graphics or exported to
 * HTML. Pending edits are tracked per editor: a snapshot of the attributed string is taken before
 * an edit commits, restored on rollback, and dropped on rollback or expiry. HTML export either
 * writes the text as styled markup or, when the context asks for it, renders the panel to a PNG
 * and emits a div that shows it. When an uncontained panel has click or mouse-over/out
 * interactions defined, a transparent hotspot image is added as well.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.Drawing;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

using IEType = Quaratia.DocumentModel.Interaction.InteractionEventType;

namespace Quaratia.DocumentModel.Objects
{
  internal class RichTextPanel : RichTextObject
  {
    /// <summary>
    /// Keyed by editor object, and holds one snapshot per editor. A second EditBeforeCommitted from
    /// the same editor overwrites the earlier snapshot.
    /// </summary>
    private readonly Dictionary<object, AxAttributedString> _EditToAttributedString =
      new Dictionary<object, AxAttributedString>();

    private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[]
      {
        IEType.OnClick,
        IEType.OnMouseOver,
        IEType.OnMouseOut,
      };

    [ComVisibleAttribute(true)]
    public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
    {
      [ComVisibleAttribute(true)]
      get { return SUPPORTED_EVENT_TYPES; }
    }

    public RichTextPanel(PackageObject owner, bool isContained = false)
      : base(owner, isContained)
    {
    }

    public RichTextPanel(PackageObject owner, Guid id)
      : base(owner, id)
    {
    }

    [ComVisibleAttribute(true)]
    public override bool AutoSize
    {
      // Always true, so the panel reports itself as auto-sized whatever the base class would say.
      [ComVisibleAttribute(true)]
      get { return true; }
    }

    [ComVisibleAttribute(true)]
    public override string TypeName
    {
      [ComVisibleAttribute(true)]
      get { return "Quaratia:DiagramObject:RichTextPanel"; }
    }

    [ComVisibleAttribute(true)]
    public override string FriendlyTypeName
    {
      [ComVisibleAttribute(true)]
      get { return Local.GetString("Text Panel"); }
    }

    [ComVisibleAttribute(true)]
    public override void EditBeforeCommitted(object editor)
    {
      // A clone is stored so that later changes to AttributedString do not alter the saved state.
      _EditToAttributedString[editor] = AttributedString.Clone();
      base.EditBeforeCommitted(editor);
    }

    [ComVisibleAttribute(true)]
    public override void EditRolledBack(object editor)
    {
      // This indexer throws KeyNotFoundException if no snapshot was taken for this editor, so
      // EditBeforeCommitted must come first.
      AttributedString = _EditToAttributedString[editor].Clone();
      _EditToAttributedString.Remove(editor);
      base.EditRolledBack(editor);
    }

    [ComVisibleAttribute(true)]
    public override void EditExpired(object editor)
    {
      _EditToAttributedString.Remove(editor);
      base.EditExpired(editor);
    }

    [ComVisibleAttribute(true)]
    public override Quaratia.Platform.Drawing.AxRectangleF GetTextRectangle()
    {
      // Only width and height shrink; X and Y stay put. A 100×40 rectangle with a 2×3 border
      // yields 96×34.
      Quaratia.Platform.Drawing.AxRectangleF rect = Rectangle;

      AxSizeF border = GetWorldBorderSize();
      rect.Width -= 2 * border.Width;
      rect.Height -= 2 * border.Height;

      return rect;
    }


    [ComVisibleAttribute(true)]
    public override void Render(DiagramRenderingContext ctx)
    {
      DiagramRenderType type = ctx.Type;
      switch (type)
      {
        case DiagramRenderType.Graphics:
          // The `as` cast yields null if the context object is not of the expected type; other
          // render types skip straight to the base call.
          Render(ctx.Context as IGraphics);
          break;
        case DiagramRenderType.Html:
          Render(ctx.Context as HtmlRenderingContext);
          break;
      }

      base.Render(ctx);
    }

    [ComVisibleAttribute(true)]
    public override bool HandlesOwnHtmlLink()
    {
      return true;
    }

    private void Render(HtmlRenderingContext hrc)
    {
      var units = ParentDocument.MeasurementUnits.HtmlUnits();
      bool addTextHotspot = false;
      if (!IsContained)
      {
        // A hotspot is needed only when at least one of the three supported event types has cases.
        if (
          InteractionMap.GetCases(IEType.OnMouseOut).Count > 0 ||
          InteractionMap.GetCases(IEType.OnMouseOver).Count > 0 ||
          InteractionMap.GetCases(IEType.OnClick).Count > 0)
        {
          addTextHotspot = true;
        }
      }

      if (!hrc.RichTextAsImage)
      {
        // With a hotspot, the text div takes a "_text" suffix, for example "u12_text", leaving the
        // plain id for the transparent image appended at the end.
        string id = !addTextHotspot ? hrc.CurrentScriptObjectId : hrc.CurrentScriptObjectId + "_text";

        hrc.Html.AppendFormat(@"
<DIV id={0} class=""{0}"" {1}>", id, ToolTip.Length > 0 ? @"title=""" + ToolTip.GetHtmlFromText() + @"""" : "" );
        RectangleObjectBase.AppendCss(
          hrc, "." + id,
          GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType) +
          " font-family:Arial; text-align:left;" +
          (!hrc.DoNotWrapText ? " word-wrap:break-word;" : " white-space:nowrap;"));

        // Text that is empty or only whitespace produces a non-breaking space, so the div still
        // has content.
        var formattedText = Text.Trim().Length > 0
                              ? GenerateRichTextHtml(hrc)
                              : "&nbsp;";

        // The inner div's id always uses the plain script object id plus "_rtf", whether or not a
        // hotspot suffix was applied.
        hrc.Html.AppendFormat(@"
<DIV {0}>{1}</DIV>", "id=" + hrc.CurrentScriptObjectId + "_rtf", formattedText);
        hrc.Html.AppendFormat("</DIV>");
      }
      else
      {


        string objId = !addTextHotspot ? hrc.CurrentScriptObjectId : hrc.CurrentScriptObjectId + "_text";

        bool errorOccurred;
        string imagePath = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, objId, ".png", true, "text", out errorOccurred);

        // If resolving the image path failed, no PNG is written, but the div and CSS below are
        // still emitted.
        if (!errorOccurred)
        {
          string writePath = hrc.FullResourcePath + System.IO.Path.DirectorySeparatorChar + objId + ".png";

          // The pool is freed in the finally block, so it is released even when rendering or
          // saving throws.
          IntPtr pool = AxPlatform.PlatformServices.CreateAutoreleasePool();
          try
          {
            AxRectangleF imageDelta;
            imageDelta = new AxRectangleF(0, 0, 0, 0);
            // With the zero delta, the image size and location equal the object's Rectangle.
            AxSizeF imageSize = new AxSizeF(Rectangle.Width + imageDelta.Width, Rectangle.Height + imageDelta.Height);
            AxSizeF imageLocation = new AxSizeF(Rectangle.X + imageDelta.X, Rectangle.Y + imageDelta.Y);

            using (IImage image = RenderToImage(hrc.PageStyle, imageSize, imageLocation))
              image.Save(writePath, AxImageFormat.Png);
          }
          catch (Exception)
          {
          }
          finally
          {
            AxPlatform.PlatformServices.FreeAutoreleasePool(pool);
          }
        }

        hrc.Html.AppendFormat(@"
<DIV id={0} class=""{0}"" {1}></DIV>
", objId, ToolTip.Length > 0 ? @"title=""" + ToolTip.GetHtmlFromText() + @"""" : "");

        RectangleObjectBase.AppendImageCss(hrc, objId, imagePath, "");

        // The escaping happens twice. string.Format reduces each {{{{ to {{, and AppendFormat then
        // reduces {{ to a literal brace. The Replace puts each style declaration on its own
        // indented line.
        hrc.Css.AppendFormat(string.Format(".{0} {{{{\r\n    {1}\r\n}}}}\r\n\r\n", objId, GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType).Replace("; ", ";\r\n    ")));
      }

      if (addTextHotspot)
      {
        // Written after the text element, using the plain object id.
        AppendTransparentGif(hrc, hrc.CurrentScriptObjectId, "");
      }

    }

    [ComVisibleAttribute(true)]
    public string GenerateRichTextHtml(HtmlRenderingContext hrc)
    {
      //getting page specific sketch factor properties, if page style with properties are defined
      AxAttributedString DisplayString = AttributedString.Clone();
      if (hrc.PageStyle != null)
        hrc.PageStyle.ApplySketchStyle(DisplayString);
      return DisplayString.ToHtml(hrc.UsePointFontUnit, hrc.DocumentDPI);    
     
    }

    /// <summary>
    /// Draws at the panel's current Rectangle through the overload that takes an explicit
    /// rectangle.
    /// </summary>
    private void Render(IGraphics gfx)
    {
      Render(gfx, Rectangle);
    }

    private void Render(IGraphics gfx, AxRectangleF rect)
    {
    }
  }
}
