/*
 * Single-style text objects keep a plain string, a set of display flags and one style, and can
 * draw themselves, export to HTML/CSS and save and load their data. On-screen drawing measures the
 * text, builds an aligned rectangle, and draws it with wrap, mask and disabled rules applied. HTML
 * export writes a CSS rule per object and can also save a padded PNG "sketch" image with its own
 * positioned DIV. CommitObjectData and LoadObjectData write and read the same context keys, and
 * LoadObjectData falls back to older string entries for files saved before version 6.0.
 * Auto-sizing needs the static text editor set through SetTextEditor, which every instance shares.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.DocumentModel.Objects
{
  internal abstract class PlainTextObject : TextObject
  {
    private const TextEditCapabilities CAPABILITIES = TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic |
TextEditCapabilities.Underline | TextEditCapabilities.FontFill | TextEditCapabilities.Fill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter |
TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.StyleName;

    /// <summary>
    /// Shared by all instances and used only by GetAutoSize to create a measuring graphics object,
    /// so it must be set before any object with a parent is auto-sized.
    /// </summary>
    private static ITextBoxAdapter TEXT_EDITOR;

    string _Text;
    bool showBorder, wordWrap, disabled, maskText, isBeingEdited;

    [ComVisible(true)]
    public static void SetTextEditor(ITextBoxAdapter rtfEditor)
    {
      TEXT_EDITOR = rtfEditor;
    }

    protected PlainTextObject(PackageObject owner)
      : base(owner)
    {
      // Only newly created objects get the placeholder text and these defaults; the Guid
      // constructor leaves them unset for loading.
      Text = Local.GetString("enter text...");
      ShowBorder = true;
      WordWrap = true;
    }

    protected PlainTextObject(PackageObject owner, Guid id)
      : base(owner, id)
    {
      // empty
    }

    [ComVisible(true)]
    public bool ShowBorder 
    {
      [ComVisible(true)]
      get { return showBorder; }
      [ComVisible(true)]
      set { showBorder = value; }
    }

    [ComVisible(true)]
    public override AxAttributedString AttributedString
    {
      [ComVisible(true)]
      get
      {
        var s = new AxAttributedString(Text);
        s.Style = Style.ToRichTextStyle();
        return s;
      }
      [ComVisible(true)]
      set
      {
        // Only the first run's style is kept, so formatting that differs between runs collapses to
        // one style.
        Text = value.PlainText;
        Style = (WidgetStyle)value.FirstRunStyle;
      }
    }

    [ComVisible(true)]
    public override string Text
    {
      [ComVisible(true)]
      get { return _Text; }
      [ComVisible(true)]
      set 
      {
        // Assigning the current value raises no OnDataChanged event.
        if (_Text != value)
        {
          _Text = value;
          OnDataChanged(EventArgs.Empty);
        }
      }
    }

    [ComVisible(true)]
    public bool WordWrap
    {
      [ComVisible(true)]
      get { return wordWrap; }
      [ComVisible(true)]
      set { wordWrap = value; }
    }

    [ComVisible(true)]
    public bool Disabled
    {
      [ComVisible(true)]
      get { return disabled; }
      [ComVisible(true)]
      set { disabled = value; }
    }

    /// <summary>
    /// Indicates whether the text should have a 'password' display: ie all *****
    /// </summary>
    [ComVisible(true)]
    public bool MaskText
    {
      [ComVisible(true)]
      get { return maskText; }
      [ComVisible(true)]
      set { maskText = value; }
    }

    [ComVisible(true)]
    public override TextEditCapabilities TextEditCapabilities
    {
      [ComVisible(true)]
      get
      {
        return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic |
          TextEditCapabilities.Underline | TextEditCapabilities.FontFill | TextEditCapabilities.Fill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter |
          TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.StyleName;
      }
    }

    [ComVisible(true)]
    public bool IsBeingEdited
    {
      [ComVisible(true)]
      get { return isBeingEdited; }
      [ComVisible(true)]
      set { isBeingEdited = value; }
    }

    [ComVisible(true)]
    public string TextAsHtml
    {
      [ComVisible(true)]
      get { return HtmlFunctions.GetHtmlFromText(Text); }
    }

    /// <summary>
    /// Gets the font styles that should be appended to this object's rule.
    /// </summary>
    [ComVisible(true)]
    public string GetFontStyles(HtmlRenderingContext hrc)
    {
      float fsPts = Font.SizeInPoints;
      // The size string depends on whether the context wants point units and on the document's
      // base DPI.
      string fontSize = StylePropExtensions.GetHtmlFontSize(fsPts, hrc.UsePointFontUnit, ParentDocument.DocumentBaseDPI);

      string format = "font-family:'{0}'; font-size: {1}; color:{2}; font-style:{3}; font-weight:{4}; text-decoration:{5};";
      // Produces "; "-separated declarations, which RenderPlainTextCss splits onto separate lines.
      string style = string.Format(format,
        Font.Name,
        fontSize,
        GetHexRgbValue(ForeGroundFill),
        Font.Italic ? "italic" : "normal",
        Font.Bold ? "bold" : "normal",
        Font.Underline ? "underline" : "none"
        );
      return style;
    }

    [ComVisible(true)]
    public override void Render(DiagramRenderingContext ctx)
    {
      switch (ctx.Type)
      {
        case DiagramRenderType.Graphics:
          // Only Graphics rendering is handled here, and RenderPlainText decides whether text is
          // drawn at all.
          Render((IGraphics)ctx.Context, ctx.RenderPlainText);
          break;
      }
      base.Render(ctx);
    }

    void Render(IGraphics gfx, bool renderText)
    {
      Render(gfx, this.Rectangle, renderText);
    }

    void Render(IGraphics gfx, AxRectangleF rect, bool renderText)
    {
      // Skipped while the object is being edited, so the text is not drawn underneath the live
      // editor.
      if (!IsBeingEdited && renderText)
      {
        AxRectangleF targetRect = GetTextRectangle();

        AxRectangleF alignedRect = GetAlignedRectangle(gfx, targetRect, Text);

        var gfxState = gfx.Save();
        var stringFormat = AxStringFormat.GenericDefault;
        stringFormat.Trimming = AxStringTrimming.Word;
        // Setting or clearing NoWrap keeps the flag in step with WordWrap whatever state the
        // format arrived in.
        if (WordWrap)
          stringFormat.FormatFlags &= ~AxStringFormatFlags.NoWrap;
        else
          stringFormat.FormatFlags |= AxStringFormatFlags.NoWrap;

        stringFormat.Alignment = this.HorizontalAlignment;
        // Masked text draws one bullet per character, disabled text uses the platform gray text
        // colour, and the fill brush is built for the whole object rectangle rather than the
        // aligned one.
        gfx.DrawString(
          MaskText ? GetMaskedText(Text.Length) : Text,
          Font,
          Disabled ? new AxSolidBrush(AxPlatform.PlatformColors.GrayText) : ForeGroundFill.GetBrush(rect),
          alignedRect,
          stringFormat);
        gfx.Restore(gfxState);
      }
    }

    [ComVisible(true)]
    public void RenderPlainTextCss(HtmlRenderingContext hrc, bool noWhite)
    {
      var cssSb = hrc.Css;
      // The braces are quadrupled because the text is formatted twice: string.Format turns "{{{{"
      // into "{{", and AppendFormat turns that into "{". For id "t1" the result starts ".t1 {".
      string format = ".{0} {{{{\r\n    {1}\r\n    {2}\r\n    {3}\r\n}}}}\r\n\r\n";
      object[] args = new object[4] { 
        hrc.CurrentScriptObjectId,
        GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, noWhite).Replace("; ", ";\r\n    "),
        this.GetFontStyles(hrc).Replace("; ", ";\r\n    "),
        ((!ShowBorder)?"border-color:transparent;\r\n    outline-style:none;":"") };
      cssSb.AppendFormat(string.Format(format, args));
      if (hrc.HasSketchTextChanges)
      {
        var resetSketchSb = hrc.Css;
        var resetCssFormat = ".{0}_text_sketch {{{{{1}{2}\r\n}}}}\r\n\r\n";
        var resetCssArgs0 = hrc.CurrentScriptObjectId;
        // A color declaration is added only when page saturation is not exactly 1.0, and a
        // font-family only when the page overrides the font with a name other than the localized
        // "Applied Font".
        var resetCssArgs1 = (hrc.PageStyle.ColorSaturation == 1.0f) ? "" : "\r\n    color: " + GetHexRgbValue(ForeGroundFill.Color.GetSaturatedColor(hrc.PageStyle.ColorSaturation)) + ";";
        var resetCssArgs2 = (hrc.PageStyle.FontNameProp.Overridden && hrc.PageStyle.FontNameProp.Value != Local.GetString("Applied Font")) ?
                              "\r\n    font-family: '" + hrc.PageStyle.FontNameProp.Value + "';" : "";
        resetSketchSb.AppendFormat(string.Format(resetCssFormat, resetCssArgs0, resetCssArgs1, resetCssArgs2));
      }
    }

    [ComVisible(true)]
    // Creates an ".png" file & <div to display the text via a sketch.
    public void RenderSketchImageHtml(HtmlRenderingContext hrc)
    {
      // The image gets a 3-unit margin on each side: a 100x40 object at (10, 20) gives a 106x46
      // image drawn with offset (7, 17).
      AxSize padding = new AxSize((int)Rectangle.Size.Width + 2 * 3, (int)Rectangle.Height + 2 * 3);
      AxSizeF offset = new AxSizeF(Rectangle.X - (3), Rectangle.Y - 3);
      var sketchPath = hrc.CurrentScriptObjectId + "_image_sketch";
      bool owned;
      var sketchUrl = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, sketchPath,
        ".png", true, "image_sketch", out owned);
      // The image is rendered and saved only when GetImagePath reports that it is not owned;
      // otherwise only the DIV and CSS refer to it.
      if (!owned)
      {
        var finalPath = hrc.FullResourcePath + System.IO.Path.DirectorySeparatorChar + sketchPath + ".png";
        var img = this.RenderToImage(hrc.PageStyle, padding, offset);
        img.Save(finalPath, AxImageFormat.Png);
        img.Dispose();
      }
      // The DIV's id and class are both the sketch name, which the CSS from AppendImageCss
      // targets.
      hrc.Html.AppendFormat(string.Format("\r\n<DIV id={0} class=\"{0}\"></DIV>\r\n", sketchPath));
      RectangleObjectBase.AppendImageCss(hrc, sketchPath, sketchUrl, GetSketchImageBaseStyles(hrc.ReferenceOffset, hrc.PositionType));
    }

    private string GetSketchImageBaseStyles(AxRectangleF refOffsetRect, string positionType)
    {
      // A fixed culture keeps the numbers formatted the same way whatever the current culture is.
      var format = DiagramObject._BaseCulture;
      var template = "    position:" + positionType + "; left:{0}px; top:{1}px; width:{2}px; height:{3}px;";
      // These match the 3-unit margin used for the image: left and top move back by 3 and each
      // dimension grows by 6, added after rounding.
      var args = new object[4] { 
        RoundSingle(Rectangle.Left + refOffsetRect.Left - 3),
        RoundSingle(Rectangle.Top + refOffsetRect.Top - 3),
        RoundSingle(Rectangle.Width) + 6,
        RoundSingle(Rectangle.Height) + 6 };
      return  string.Format(format, template, args);
    }

    private static string GetMaskedText(int length)
    {
      // Returns one bullet per character, and an empty string for length 0.
      var rtn = "";
      for (int i = 0; i < length; ++i)
        rtn += "●"; 
       return rtn;
    }

    [ComVisible(true)]
    public override void CommitObjectData()
    {
      base.CommitObjectData();

      var context = AssociatedContext;

      // Converting CRLF to LF and then every LF to CRLF leaves only CRLF breaks: "a\nb\r\nc"
      // becomes "a\r\nb\r\nc".
      var textBlock = new Quaratia.DocumentModel.Saving.TextBlock(this.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"));

      textBlock.Properties["type"] = "plain-text-object";
      textBlock.Properties["diagram-object-label"] = Name;
      textBlock.Properties["text-object-id"] = UniqueIdentifier;

      var parentDiagram = ParentDiagram;
      if (parentDiagram != null)
      {
        textBlock.Properties["parent-diagram-id"] = parentDiagram.UniqueIdentifier;
        // Panel diagrams also record their own name and their panel's name.
        if (parentDiagram is PanelDiagram)
        {
          var pd = (PanelDiagram)ParentDiagram;
          textBlock.Properties["parent-panel-diagram-name"] = pd.Name;
          textBlock.Properties["parent-panel-name"] = pd.ParentPanel.Name;
        }
      }

      context["text-block"] = textBlock.AssociatedDictionary;

      // These four keys are read back by LoadObjectData when the saved version is 6.0 or later.
      context["WordWrap"] = WordWrap;
      context["Disabled"] = Disabled;
      context["MaskText"] = MaskText;
      context["ShowBorder"] = ShowBorder;
    }

    [ComVisible(true)]
    public override void LoadObjectData()
    {
      base.LoadObjectData();

      var context = AssociatedContext;

      // Older data without a "text-block" entry keeps the text under "text-value".
      Text = context["text-block"] == null ? (string)context["text-value"] : new Quaratia.DocumentModel.Saving.TextBlock((Quaratia.DocumentModel.Saving.KeyedDictionary)context["text-block"]).Text;

      if (context.PackageContext.SavedVersion >= new Version(6, 0))
      {
        // From version 6.0 on, the flags are stored as booleans under the same keys
        // CommitObjectData writes.
        WordWrap = (bool)context["WordWrap"];
        Disabled = (bool)context["Disabled"];
        MaskText = (bool)context["MaskText"];
        ShowBorder = (bool)context["ShowBorder"];
      }
      else
      {
        // Older files store strings, and any value other than exactly "False" counts as true.
        WordWrap = !((Quaratia.DocumentModel.Saving.Scalar)context.GetEntry("wordwrap")).Value.Equals("False");
        Disabled = !((Quaratia.DocumentModel.Saving.Scalar)context.GetEntry("disabled")).Value.Equals("False");
        // masktext may be missing in older data, in which case MaskText keeps its current value.
        var maskText = context.GetEntry("masktext");
        if (maskText != null)
          MaskText = !((Quaratia.DocumentModel.Saving.Scalar)maskText).Value.Equals("False");
        // Older formats have no border flag, so borders are always shown.
        ShowBorder = true;
      }
    }

    [ComVisible(true)]
    public override AxRectangleF GetTextRectangle()
    {
      return Rectangle;
    }

    [ComVisible(true)]
    public override AxRectangleF GetTextEditorRectangle(IGraphics gfx)
    {
      return GetTextRectangle();
    }

    protected virtual AxSizeF GetTextSize(IGraphics gfx, AxRectangleF targetRect, string text)
    {
      // Empty text is measured as "a", so the result still has the height of one line.
      if (text.Length <= 0)
        return gfx.MeasureString("a", Font, targetRect.Width);

      // Without wrapping, text is measured with no width limit.
      if (!WordWrap)
        return gfx.MeasureString(text, this.Font);
      
      return gfx.MeasureString(text, this.Font, targetRect.Width);
    }

    [ComVisible(true)]
    public AxRectangleF GetAlignedRectangle(IGraphics gfx, AxRectangleF targetRect, string text)
    {

      AxRectangleF rect = targetRect;

      AxSizeF size;

      if (text.Length <= 0)
        size = gfx.MeasureString("a", Font, rect.Width);
      else if (!WordWrap)
        size = gfx.MeasureString(text, Font);
      else
        size = gfx.MeasureString(text, Font, rect.Width);

      // The measured width is replaced by the full target width before the location is computed.
      size.Width = rect.Width;  // MEASURED width ignores centered/right aligned text

      AxPointF alignPoint = GetAlignedLocation(targetRect, size);

      // With wrapping, the height is the full target height; without it, the measured height is
      // capped by the target. For a 100x40 target and unwrapped text measuring 30x15, the result
      // is 100x15.
      AxSizeF sz = new AxSizeF(
            System.Math.Min(size.Width, targetRect.Width),
            (WordWrap) ? targetRect.Height : System.Math.Min(size.Height, targetRect.Height));

      return new AxRectangleF(alignPoint, sz);
    }

    protected override AxSizeF GetAutoSize(float width)
    {
      // Without a parent there is no transform to measure under, so the size is zero.
      if (this.Parent != null)
      {
        using (IGraphics gfx = TEXT_EDITOR.CreateGraphics())
        {
          // The parent's transform is applied so the measurement matches how the object is drawn.
          this.Parent.ApplyCurrentTransform(gfx);
          AxRectangleF rect = Rectangle;
          AxSizeF textSize = GetTextSize(gfx, GetTextRectangle(), Text);
          // Only the height is auto-sized; the width stays as it is now.
          textSize.Width = rect.Width;
          return textSize;
        }
      }

      return new AxSizeF(0f, 0f);
    }

    [ComVisible(true)]
    public override void ResetSize()
    {
      if (Parent == null)
        return;

      AxRectangleF tgtRect = GetTextRectangle();
      // An empty text rectangle leaves the size unchanged.
      if (tgtRect != AxRectangleF.Empty)
      {
        AxSizeF autoSize = GetAutoSize(tgtRect.Width);
        SetSize(autoSize);
      }
    }

  }
}
