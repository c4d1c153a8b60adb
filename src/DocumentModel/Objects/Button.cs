/*
 * Button is a clickable button object that reuses the plain-text behaviour and adds a rounded
 * button body beneath the label. For on-screen drawing, Render(DiagramRenderingContext) draws the
 * body through the private graphics overloads and then calls the base Render, which draws the
 * label text. For HTML export, it writes an optional sketch image, then a submit INPUT element,
 * and then the shared CSS rule from RenderPlainTextCss. It also narrows the text area by 2 units
 * and removes the Fill capability that the base class offers.
 */
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Interaction;

namespace Quaratia.DocumentModel.Objects
{
  internal class Button : PlainTextObject
  {
    private const TextEditCapabilities TEXT_EDIT_CAPABILITIES = TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic |
      TextEditCapabilities.Underline | TextEditCapabilities.FontFill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter |
      TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.StyleName;

    /// <summary>
    /// Holds a single element, the default value of InteractionEventType; it is returned as the
    /// only supported interaction event type.
    /// </summary>
    private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[1];

    [ComVisible(true)]
    public override System.Collections.Generic.IEnumerable<InteractionEventType> SupportedInteractionEventTypes
    {
      [ComVisible(true)]
      get
      {
        return SUPPORTED_EVENT_TYPES;
      }
    }

    public Button(PackageObject owner)
      : base(owner)
    {
      // The base constructor has just set WordWrap to true, so a new button's label stays on one
      // line.
      WordWrap = false;
    }

    /// <summary>
    /// Leaves every flag at its default; LoadObjectData is expected to fill them in.
    /// </summary>
    public Button(PackageObject owner, System.Guid id)
      : base(owner, id)
    {
      // empty
    }

    [ComVisible(true)]
    public override TextEditCapabilities TextEditCapabilities
    {
      [ComVisible(true)]
      get
      {
        // Same set as the base class minus Fill, so the editor offers no background-fill control
        // for buttons.
        return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic |
              TextEditCapabilities.Underline | TextEditCapabilities.FontFill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter |
              TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.StyleName;
      }
    }

    [ComVisible(true)]
    public override bool CanEdit
    {
      [ComVisible(true)]
      get
      {
        return true;
      }
    }

    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get
      {
        return "Quaratia:DiagramObject:Button";
      }
    }

    [ComVisible(true)]
    public override void Render(DiagramRenderingContext ctx)
    {
      // The body is drawn before base.Render, so the base class can draw the label on top of it in
      // the Graphics case.
      switch (ctx.Type)
      {
        case DiagramRenderType.Graphics:
          this.Render((IGraphics)ctx.Context);
          break;
        case DiagramRenderType.Html:
          this.Render((HtmlRenderingContext)ctx.Context);
          break;
      }
      base.Render(ctx);
    }

    private void Render(HtmlRenderingContext hrc)
      {

      // The sketch image is written before the INPUT element, so its DIV comes first in the HTML.
      if (hrc.HasSketchShapeChanges)
      {
        RenderSketchImageHtml(hrc);
      }

      var sbHtml = hrc.Html;
      string format = "\n<INPUT id={0} type=submit class=\"{1}\" value=\"{2}\" {3} {4}>\n";
      // The class list always starts with the object id, and each sketch flag may add a class;
      // with id "b1" and both flags set it is "b1 form_sketch b1_text_sketch", which matches the
      // selectors RenderPlainTextCss emits.
      object[] args = new object[] { 
        hrc.CurrentScriptObjectId, 
        hrc.CurrentScriptObjectId + ((hrc.HasSketchShapeChanges) ? " form_sketch" : "" ) + ((hrc.HasSketchTextChanges) ? " " + hrc.CurrentScriptObjectId + "_text_sketch" : ""),
        this.TextAsHtml, 
        this.Disabled ? "disabled" : "", 
        this.ToolTip.Length > 0 ? "title=\"" + HtmlFunctions.GetHtmlFromText(this.ToolTip) + "\"" : "" };

      sbHtml.AppendFormat(format, args);

      // Passes false for noWhite, and the generated rule is keyed by the same object id used in
      // the INPUT element above.
      RenderPlainTextCss(hrc, false);  
    }

    private void Render(IGraphics gfx)
    {
      Render(gfx, this.Rectangle);
    }

    [ComVisible(true)]
    public override AxRectangleF GetTextRectangle()
    {
      // Combines the base text rectangle with a point of (2, 0) and a size of (2, 0) through the
      // rectangle type's + and - operators, which changes its horizontal position and width for
      // the label.
      return base.GetTextRectangle() + new AxPointF(2.0f, 0.0f) - new AxSizeF(2.0f, 0.0f);
    }

    private void Render(IGraphics gfx, AxRectangleF rect)
    {
      // Saving first lets Restore undo both the translation and the anti-alias setting, so later
      // drawing with this graphics object is unaffected.
      var gfxState = gfx.Save();
      gfx.TranslateTransform(rect.X, rect.Y);
      gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
      // The path is built at the origin with the object's size, because the transform above
      // already moved drawing to rect.X and rect.Y; 4 is passed as the rounding argument.
      DrawingFunctions.DrawButton(gfx, DrawingFunctions.GetRoundedRectPath(new AxRectangleF(0, 0, rect.Width, rect.Height), 4), rect, Disabled);
      gfx.Restore(gfxState);
    }
  }
}
