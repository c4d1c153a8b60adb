/*
 * Base theme that gives windowless controls their default colours, fonts, sizes and paddings, and
 * draws buttons, group boxes, text boxes, lists and separators. Subclasses must supply
 * ControlPaint, DrawButtonBackground and TEXT_SCALE, and may override any virtual metric. Most
 * button and list methods fill a ControlPaintData describing the control and pass it to
 * ControlPaint.DrawControl, and then draw images or text themselves. Per-size metrics are chosen
 * by switching on ControlSize, with Regular as the fallback for any other value. Current and
 * several methods read AxPlatform.Theme, the active platform theme, rather than this instance.
 */
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using Quaratia.International;

namespace Quaratia.Platform.Theme
{
    internal abstract class PlatformTheme
    {
        public const float AX_TEXT_BOX_PADDING = 5;

        /// <summary>
        /// Font size limits are given in pixels and converted to points, so their point values
        /// depend on MathAdditions.PixelsToPoints.
        /// </summary>
        public static readonly float MIN_FONT_SIZE = MathAdditions.PixelsToPoints(1);
        public static readonly float MAX_FONT_SIZE = MathAdditions.PixelsToPoints(1638);
        /// <summary>
        /// Opacity passed to DrawImage when a button image is drawn in the disabled state.
        /// </summary>
        public static readonly float TRANSPARENT_IMAGE_VALUE = 0.2f;

        /// <summary>
        /// How far GetInvalidateRectForHalo grows a rectangle on each side, so a halo drawn around
        /// a control is repainted too.
        /// </summary>
        public const float EXTRA_INVALIDATION_SIZE_FOR_HALO = 4;

        /// <summary>
        /// Cached fonts built once in the constructor from the virtual font name and size
        /// properties; the GeneralFont properties return these same instances on every call.
        /// </summary>
        private readonly AxFont _GeneralFont;
        private readonly AxFont _GeneralSmallFont;
        private readonly AxFont _GeneralMiniFont;
        /// <summary>
        /// Returns the platform's active theme, which may be a different instance from the one
        /// whose members are being called.
        /// </summary>
        public static PlatformTheme Current
        { get { return AxPlatform.Theme; } }
        public virtual AxColor WindowBackColor
        { get { return AxColor.FromArgb(237, 237, 237); } }
        public virtual AxColor ListSelectedItemColor
        { get { return AxColor.FromArgb(83, 112, 215); } }
        public virtual AxColor ListItemTextColor
        { get { return AxColor.Black; } }
        public virtual AxColor ListSelectedItemTextColor
        { get { return AxColor.White; } }
        /// <summary>
        /// By default the hover colour is the selection colour, so overriding ListSelectedItemColor
        /// changes both unless this property is overridden too.
        /// </summary>
        public virtual AxColor ListMouseOverItemColor
        { get { return ListSelectedItemColor; } }

        public abstract IControlPaint ControlPaint { get; }

        public abstract void DrawButtonBackground(IGraphics gfx, AxRectangleF rect, ButtonRenderState renderState);

        public abstract float TEXT_SCALE { get; }

        /// <summary>
        /// The virtual GeneralFontName and size properties are called during base construction, so
        /// subclass overrides run before the subclass constructor body and must not rely on state
        /// it sets.
        /// </summary>
        protected PlatformTheme()
        {
            _GeneralFont = new AxFont(GeneralFontName, GeneralFontSize, AxFontStyle.Regular);
            _GeneralSmallFont = new AxFont(GeneralFontName, GeneralSmallFontSize, AxFontStyle.Regular);
            _GeneralMiniFont = new AxFont(GeneralFontName, GeneralMiniFontSize, AxFontStyle.Regular);
        }


        public virtual string GeneralFontName { get { return Local.GetString("Arial"); } }
        public virtual float GeneralFontSize { get { return 10f; } }
        public virtual float GeneralSmallFontSize { get { return 8f; } }
        public virtual float GeneralMiniFontSize { get { return 6f; } }
        public virtual AxFont GeneralFont { get { return _GeneralFont; } }
        public virtual AxFont GeneralSmallFont { get { return _GeneralSmallFont; } }
        public virtual AxFont GeneralMiniFont { get { return _GeneralMiniFont; } }
        /// <summary>
        /// Builds a new bold font on every access, using the small size and the name from the
        /// active platform theme rather than from this instance.
        /// </summary>
        public AxFont HeaderFont { get { return new AxFont(AxPlatform.Theme.GeneralFontName, AxPlatform.Theme.GeneralSmallFontSize, AxFontStyle.Bold); } }
        public virtual AxColor DisabledTextColor { get { return AxColor.DarkGray; } }
        public virtual AxBrush DisabledTextBrush { get { return AxBrushes.DarkGray; } }
        /// <summary>
        /// Measures with the platform graphics object from the drawing services instead of a
        /// caller's graphics, so it can be used outside a paint call.
        /// </summary>
        public virtual AxSizeF MeasureString(string text, AxFont font)
        {
            IGraphics gfx = AxPlatform.DrawingServices.GetPlatformGraphics();
            return gfx.MeasureString(text, font);
        }

        /// <summary>
        /// Width is truncated to an int before measuring, so a width of 120.9 wraps text at 120.
        /// </summary>
        public virtual AxSizeF MeasurePlainText(string text, AxFont font, float width)
        {
            IGraphics gfx = AxPlatform.DrawingServices.GetPlatformGraphics();
            return gfx.MeasureString(text, font, (int)width);
        }

        public virtual float ButtonSeparatorWidth
        { get { return 1; } }

        /// <summary>
        /// A null colour falls back to light gray. A vertical separator runs down the horizontal
        /// centre from the top to 2 units above the bottom; a horizontal one spans the full width
        /// at the vertical centre.
        /// </summary>
        public virtual void DrawToolbarButtonSeparator(IGraphics gfx, AxSizeF size, AxColor? color, bool vertical)
        {
            AxPen pen = new AxPen(color ?? AxColor.LightGray, ButtonSeparatorWidth);
            if (vertical)
                gfx.DrawLine(pen, size.Width / 2f, 0, size.Width / 2f, size.Height - 2);
            else
                gfx.DrawLine(pen, 0, size.Height / 2f, size.Width, size.Height / 2f);
        }

        /// <summary>
        /// With a name, the border is drawn as an open path that leaves a gap for the label;
        /// without one, a closed rounded rectangle with radius 7 is drawn instead.
        /// </summary>
        public virtual void DrawGroupBox(IGraphics gfx, AxRectangleF rect, string name, AxFont font, float strX, bool enabled)
        {
            if (!string.IsNullOrEmpty(name))
            {
                AxSizeF strSize = gfx.MeasureString(name, font);
                // Centres the label vertically on the top border line, clamped at 0. For rect.Y 10
                // and text height 14, y is 3; for rect.Y 4, 4 - 7 = -3 becomes 0.
                float y = System.Math.Max(rect.Y - (strSize.Height / 2), 0);
                AxRectangleF txtRect = new AxRectangleF(new AxPointF(strX, y), strSize);
                AxStringFormat strFormat = new AxStringFormat()
                                         {
                                             Alignment = AxStringAlignment.Center,
                                             Trimming = AxStringTrimming.Word
                                         };

                using (AxGraphicsPath path = new AxGraphicsPath())
                {
                    // The path starts 3 units right of the label, runs clockwise round the box
                    // using 7-unit arc bounds at each corner, and ends 3 units left of the label,
                    // so the border never crosses the text.
                    path.AddLine(txtRect.Right + 3, rect.Y, rect.X + rect.Width - 7, rect.Y); //main line 1 (right of label)
                    path.AddArc(rect.X + rect.Width - 7, rect.Y, 7, 7, 270, 90); //upper right corner
                    path.AddLine(rect.Width + rect.X, rect.Y + 7, rect.X + rect.Width, (rect.Y + rect.Height) - 7); //right line
                    path.AddArc(rect.X + rect.Width - 7, rect.Y + rect.Height - 7, 7, 7, 0, 90); //lower right corner
                    path.AddLine(rect.X + rect.Width - 7, rect.Y + rect.Height, rect.X + 7, rect.Y + rect.Height); //bottom line
                    path.AddArc(rect.X, (rect.Y + rect.Height) - 7, 7, 7, 90, 90); //lower left corner
                    path.AddLine(rect.X, rect.Y + rect.Height - 7, rect.X, rect.Y + 7); //left line
                    path.AddArc(rect.X, rect.Y, 7, 7, 180, 90); //top left corner
                    path.AddLine(7 + rect.X, rect.Y, txtRect.X - 3, rect.Y); //main line 2 (left of label)

                    // Disabled boxes use dark gray; enabled ones use a mid gray of 100,100,100.
                    gfx.DrawPath(!enabled ? AxPens.DarkGray : new AxPen(AxColor.FromArgb(100, 100, 100)), path);
                }

                gfx.DrawString(name, font, !enabled ? AxBrushes.Gray : AxBrushes.Black, txtRect, strFormat);
            }
            else
            {
                using (AxGraphicsPath path = DrawingFunctions.GetRoundedRectPath(rect, 7))
                {
                    gfx.DrawPath(!enabled ? AxPens.DarkGray : new AxPen(AxColor.FromArgb(100, 100, 100)), path);
                }
            }
        }

        public virtual void DrawTextBox(IGraphics gfx, string text, AxFont font, Fill foreFill, Fill backFill, AxStringAlignment horizontalAlignment, AxStringAlignment verticalAlignment, bool drawBorder, bool allowEdit, bool enabled, bool selected, AxRectangleF rect)
        {
            // A selected text box gets a dotted black outline, a fill in the list selection
            // colour, and its text colour forced to white regardless of foreFill.
            if (selected)
            {
                using (AxPen pen = new AxPen(AxColor.Black) { DashStyle = AxDashStyle.Dot })
                {
                    gfx.DrawRectangle(pen, rect);
                    gfx.FillRectangle(new AxSolidBrush(this.ListSelectedItemColor), 1, 1, rect.Width - 1, rect.Height - 1);
                    foreFill = new SolidFill(AxColor.White);
                }
            }

            // The clip is set inside the using block on the state returned by gfx.Save, so it is
            // scoped to this drawing step.
            using (IGraphicsState state = gfx.Save())
            {
                AxStringFormat strFormat = new AxStringFormat() { Trimming = AxStringTrimming.None, Alignment = horizontalAlignment, LineAlignment = verticalAlignment };
                AxRectangleF curRect = rect;
                // Narrows the layout width by AX_TEXT_BOX_PADDING (5), so text stops 5 units short
                // of the right edge.
                rect.Width -= AX_TEXT_BOX_PADDING;
                gfx.SetClip(curRect, CombineMode.Intersect);
                if (enabled)
                    gfx.DrawString(text, font, foreFill.GetBrush(rect), rect, strFormat);
                else
                {
                    // For disabled text, the background colour handed to DrawStringDisabled is the
                    // platform control colour when editing is allowed, otherwise the colour of
                    // backFill's solid brush, which must be an AxSolidBrush for the cast to
                    // succeed.
                    AxColor controlColor = allowEdit ? AxPlatform.PlatformColors.Control : ((AxSolidBrush)backFill.GetSolidBrush(rect)).Color;
                    AxPlatform.Theme.ControlPaint.DrawStringDisabled(gfx, text, font, controlColor, rect, strFormat);
                }
            }            
        }

        public virtual float ToolTipDefaultShowTime
        { get { return 1000; } }

        public virtual float ToolTipDefaultDuration
        { get { return 3000; } }

        public virtual AxPointF ToolTipOffset
        { get { return new AxPointF(0, 20); } }

        /// <summary>
        /// Theme-wide shift added to every simple button image, on top of the caller's imageOffset.
        /// </summary>
        public virtual AxSizeF SimpleButtonIconOffset
        {
            get { return AxSizeF.Empty; }
        }

        /// <summary>
        /// Paints the split button frame through ControlPaint and then draws the image centred in
        /// the part left of the arrow.
        /// </summary>
        public virtual void DrawSplitButton(IGraphics gfx, ButtonRenderState renderState, IImage image, AxSizeF imageOffset, AxRectangleF rect, ControlSize size, ControlContext ctx, float arrowWidth, bool isArrowCaptured)
        {
            SplitButtonControlPaintData cpData = new SplitButtonControlPaintData()
            {
                Context = ctx,
                ControlSize = size,
                ControlType = ControlType.SplitButton,
                State = renderState.ToControlState(),
                OverridesDefaultSize = true,
                TargetRectangle = rect,
                Text = "",
                IsArrowCaptured = isArrowCaptured,
                IsLeftPartCaptured = renderState.IsCapture() && renderState.IsMouseOver() && !isArrowCaptured,
            };
            AxPlatform.Theme.ControlPaint.DrawControl(gfx, cpData);

            DrawSimpleButtonImage(arrowWidth, renderState, rect, gfx, image, imageOffset);
        }

        public virtual void DrawImageButton(IGraphics gfx, ButtonRenderState state, bool renderFrame, IImage image, AxSizeF imageOffset, AxRectangleF rect, ControlSize size, ControlContext ctx, float arrowWidth)
        {
            // Without a frame only the image is drawn. A positive arrowWidth paints the frame as
            // ButtonWithText instead of SimpleButton.
            if (renderFrame)
            {
                ControlType type = arrowWidth > 0 ? ControlType.ButtonWithText : ControlType.SimpleButton;

                ControlPaintData cpData = new ControlPaintData
                                            {
                                                Context = ctx,
                                                ControlSize = size,
                                                ControlType = type,
                                                State = state.ToControlState(),
                                                OverridesDefaultSize = true,
                                                TargetRectangle = rect,
                                                Text = ""
                                            };
                AxPlatform.Theme.ControlPaint.DrawControl(gfx, cpData);
            }
            DrawSimpleButtonImage(arrowWidth, state, rect, gfx, image, imageOffset);
        }

        /// <summary>
        /// Draws nothing for a null image. The image is centred in the button rectangle minus
        /// arrowWidth on the right, then shifted by SimpleButtonIconOffset plus imageOffset, and
        /// drawn at TRANSPARENT_IMAGE_VALUE opacity when disabled.
        /// </summary>
        private void DrawSimpleButtonImage(float arrowWidth, ButtonRenderState renderState, AxRectangleF rect, IGraphics gfx,
                                        IImage image, AxSizeF imageOffset)
        {
            if (image != null)
            {
                AxRectangleF imageRect = new AxRectangleF(0, 0, image.Width, image.Height);
                AxRectangleF control = arrowWidth > 0 ? new AxRectangleF(rect.X, rect.Y, rect.Width - arrowWidth, rect.Height) : rect;
                AxRectangleF displayRect = DrawingFunctions.Center(imageRect, control);
                AxSizeF totalOffset = this.SimpleButtonIconOffset + imageOffset;
                // ReSharper disable UseObjectOrCollectionInitializer
                displayRect.X += totalOffset.Width;
                displayRect.Y += totalOffset.Height;
                // ReSharper restore UseObjectOrCollectionInitializer
                if (renderState.IsDisabled())
                    gfx.DrawImage(image, displayRect, TRANSPARENT_IMAGE_VALUE);
                else
                    gfx.DrawImage(image, displayRect);
            }
        }

        public virtual float RegularHeight
        { get { return 22; } }

        public virtual float SmallHeight
        { get { return  19; } }

        public virtual float MiniHeight
        { get { return 16; } }

        /// <summary>
        /// Mini gives 16, Small 19, and Regular or any other value 22, each through a virtual
        /// property a subclass can override.
        /// </summary>
        public virtual float GetControlHeight(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return MiniHeight;
                case ControlSize.Small:
                    return SmallHeight;
                    default:
                    return RegularHeight;
            }
        }

        public virtual float SelectListRegularBottomPadding
        { get { return 1; } }

        public virtual float SelectListSmallBottomPadding
        { get { return 2; } }

        public virtual float SelectListMiniBottomPadding
        { get { return 1; } }
        /// <summary>
        /// Bottom padding below select list content: 1 for Mini, 2 for Small, 1 otherwise.
        /// </summary>
        public virtual float GetSelectListBottomPadding(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return SelectListMiniBottomPadding;
                case ControlSize.Small:
                    return SelectListSmallBottomPadding;
                default:
                    return SelectListRegularBottomPadding;
            }
        }
        public virtual float TextBoxRegularBottomPadding
        { get { return  0; } }

        public virtual float TextBoxSmallBottomPadding
        { get { return 0; } }

        public virtual float TextBoxMiniBottomPadding
        { get { return 0; } }

        /// <summary>
        /// All three text box bottom paddings are 0 in the base theme; the switch exists so
        /// subclasses can vary them by size.
        /// </summary>
        public virtual float GetTextBoxBottomPadding(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return TextBoxMiniBottomPadding;
                case ControlSize.Small:
                    return TextBoxSmallBottomPadding;
                default:
                    return TextBoxRegularBottomPadding;
            }
        }
        /// <summary>
        /// One control height tall and 2 units wider than tall, e.g. 24 by 22 for Regular and 18 by
        /// 16 for Mini.
        /// </summary>
        public virtual AxSizeF GetSquareButtonSize(ControlSize size)
        {
            float height = GetControlHeight(size);
            return new AxSizeF(height + 2, height);
        }

        /// <summary>
        /// Adds a 2-unit gap and the arrow width to the square button width. For Regular, 24 + 2 +
        /// 13 gives 39 by 22; for Small, 21 + 2 + 13 gives 36 by 19.
        /// </summary>
        public virtual AxSizeF GetSplitButtonSize(ControlSize size)
        {
            AxSizeF squareButtonSize = GetSquareButtonSize(size);
            return new AxSizeF(squareButtonSize.Width + 2 + GetSplitButtonArrowWidth(size), GetControlHeight(size));
        }

        public virtual float GetSplitButtonArrowWidth(ControlSize size)
        { return 13; }

        /// <summary>
        /// Drop-down arrow width grows with control size: 12 for Mini, 15 for Small, 17 otherwise.
        /// </summary>
        public virtual float GetSelectListArrowWidth(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return 12;
                case ControlSize.Small:
                    return 15;
                default:
                    return 17;
            }
        }

        public virtual AxSizeF ImageTabPadding
        { get { return new AxSizeF(8, 0); } }

        public virtual LayoutAlignment TabControlsAlignment
        { get { return LayoutAlignment.Center; } }

        public virtual AxSizeF SimpleButtonTextPadding
        { get { return new AxSizeF(24, 0f); } }

        /// <summary>
        /// Used by DrawTextButton to raise frameless text by 1 unit for Mini controls only.
        /// </summary>
        public virtual float GetTextButtonNoFrameBottomPadding(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return 1;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Segmented control highlight moves up 1 unit for Mini and 2 for other sizes.
        /// </summary>
        public virtual float GetHighlightUpShiftForSegmentedControl(ControlSize size)
        {
            switch (size)
            {
                case ControlSize.Mini:
                    return 1;
                default:
                    return 2;
            }
        }
        public virtual float ProgressIndicatorHeight
        { get { return 20; } }

        public virtual float ImageBackgroundExtraPadding
        { get { return 4; } }

        public virtual float TextBoxInitialDesiredHeight
        { get { return 19; } }

        public virtual float TextBoxTopPadding
        { get { return 2; } }

        public virtual float TextBoxSidePadding
        { get { return 3; } }

        public virtual float AnnotationTextFieldTopOffset
        { get { return 1; } }
        public virtual float AnnotationTableHeight
        { get { return 280; } }

        public static int DefaultCloseBufferMS { get { return 200; } }
        public static int DefaultShownBufferMS { get { return 300; } }

        //not a true timer, a maximum time for waiting to rename
        public static int MaxRenameTime
        { get { return 300; } }

        /// <summary>
        /// Capped by MaxRenameTime: a double-click time of 500 gives 300, while 250 stays 250.
        /// </summary>
        public static int GetRenameTime()
        {
            //base the amount of time to wait based on the user's settings
            return System.Math.Min(AxPlatform.PlatformInformation.DoubleClickTime, MaxRenameTime);
        }

        public static int ScrollTimerInterval
        { get { return 25; } }



        /// <summary>
        /// Group box margins without a label differ from those with one only in the second value,
        /// 10 against 15, leaving room for the label.
        /// </summary>
        public virtual Borders GroupBoxNoTextMargins
        { get { return new Borders(8, 10, 8, 8); } }

        public virtual Borders GroupBoxTextMargins
        { get { return new Borders(8, 15, 8, 8); } }

        public virtual Borders GroupBoxPadding
        { get { return new Borders(2, 7, 2, 2); } }

        public virtual float HeaderControlExtraPadding
        { get { return 5; } }

        public virtual float HeaderControlDefaultIndent
        { get { return 15; } }

        public virtual AxFont ButtonFont
        { get { return GeneralFont; } }

        public virtual AxBrush ButtonBrush
        { get { return AxBrushes.Black; } }

        public virtual AxBrush ButtonDisableBrush
        { get { return AxBrushes.Gray; } }

        /// <summary>
        /// With a frame, ControlPaint draws a Button in Form context with the text, and font, size
        /// and arrowWidth play no part. Without a frame, the text is centred in black with word
        /// trimming.
        /// </summary>
        public virtual void DrawTextButton(IGraphics gfx, ButtonRenderState state, bool renderButtonFrame, string text, AxFont font, AxRectangleF rect, ControlSize size, float arrowWidth)
        {
            if (renderButtonFrame)
            {
                ControlPaintData cpData = new ControlPaintData()
                    {
                        Context = ControlContext.Form,
                        ControlType = ControlType.Button,
                        State = state.ToControlState(),
                        TargetRectangle = rect,
                        Text = text
                    };
                AxPlatform.Theme.ControlPaint.DrawControl(gfx, cpData);
            }
            else
            {
                AxStringFormat strFormat = new AxStringFormat
                                          {
                                              Alignment = AxStringAlignment.Center,
                                              LineAlignment = AxStringAlignment.Center,
                                              Trimming = AxStringTrimming.Word
                                          };
                // Moves the text up by the frameless bottom padding, 1 unit for Mini and 0
                // otherwise.
                rect.Y -= GetTextButtonNoFrameBottomPadding(size);
                gfx.DrawString(text, font, AxBrushes.Black, rect, strFormat);
            }
        }
        public virtual AxPointF ButtonAsteriskOffset
        { get { return new AxPointF(6, 0); } }

        /// <summary>
        /// Places the asterisk's layout rectangle so it starts offset.X (6) left of displayRect's
        /// right edge and offset.Y lower, keeping displayRect's size, and draws it in the active
        /// theme's small font.
        /// </summary>
        public virtual void DrawButtonAsterisk(IGraphics gfx, AxRectangleF displayRect)
        {
            AxPointF offset = this.ButtonAsteriskOffset;
            AxRectangleF displayRectAsterisk = new AxRectangleF(displayRect.X + displayRect.Width - offset.X, displayRect.Y + offset.Y, displayRect.Width, displayRect.Height);
            gfx.DrawString("*", PlatformTheme.Current.GeneralSmallFont, AxBrushes.Black, displayRectAsterisk);
        }

        /// <summary>
        /// Text is drawn bottom-aligned in a regular-style copy of buttonFont at the same point
        /// size, blue unless the Disabled flag is set, then gray.
        /// </summary>
        public virtual void DrawLinkButton(IGraphics gfx, ButtonRenderState state, string text, AxFont font, AxRectangleF rect, AxFont buttonFont)
        {
            AxFont squeezedFont = new AxFont(buttonFont.Name, buttonFont.SizeInPoints, AxFontStyle.Regular);
            AxStringFormat strFormat = new AxStringFormat { LineAlignment = AxStringAlignment.Far };
            gfx.DrawString(text, squeezedFont, (state & ButtonRenderState.Disabled) != ButtonRenderState.Disabled ? AxBrushes.Blue : AxBrushes.Gray, rect, strFormat);
        }

        /// <summary>
        /// Disabled wins over every other flag, then Capture; only when neither flag is set does
        /// the switch on the exact state value pick the colour.
        /// </summary>
        private void DrawToolbarButtonBackground(IGraphics gfx, ButtonRenderState renderState, AxRectangleF rect)
        {
            AxBrush brush;
            if ((renderState & ButtonRenderState.Disabled) == ButtonRenderState.Disabled)
                brush = AxBrushes.Transparent;
            else if ((renderState & ButtonRenderState.Capture) == ButtonRenderState.Capture)
                brush = AxBrushes.Goldenrod;
            else
            {
                switch (renderState)
                {
                    case ButtonRenderState.MouseOver:
                        brush = AxBrushes.Transparent;
                        break;
                    case ButtonRenderState.Normal:
                        brush = AxBrushes.Red;
                        break;
                    case ButtonRenderState.Capture:
                        brush = AxBrushes.DarkGreen;
                        break;
                    case ButtonRenderState.Selected:
                        brush = AxBrushes.DarkSalmon;
                        break;
                    case ButtonRenderState.MouseOver | ButtonRenderState.Selected:
                        brush = AxBrushes.Bisque;
                        break;
                    default:
                        brush = AxBrushes.Red;
                        break;
                }
            }
            gfx.FillRectangle(brush, rect);
        }

        /// <summary>
        /// Grows the rectangle by 4 on left and right, moves the top up by only 3, and adds 8 to
        /// the height. For (10, 10, 20, 20) the result is (6, 7, 28, 28), covering 3 units above
        /// and 5 below.
        /// </summary>
        public virtual AxRectangleF GetInvalidateRectForHalo(AxRectangleF rect)
        {
            return new AxRectangleF(rect.X - EXTRA_INVALIDATION_SIZE_FOR_HALO, (rect.Y - EXTRA_INVALIDATION_SIZE_FOR_HALO) + 1, rect.Width + (2 * EXTRA_INVALIDATION_SIZE_FOR_HALO), rect.Height + (2 * EXTRA_INVALIDATION_SIZE_FOR_HALO));
        }

        public virtual float GridListDefaultRowHeight
        {
            get { return 16; }
        }

        public virtual AxColor GridListBorderColor
        {
            get { return AxColor.FromArgb(180, 180, 180); }
        }

        /// <summary>
        /// Draws nothing in the base theme; themes that draw grid rows or column borders override
        /// these two methods.
        /// </summary>
        public virtual void DrawGridListPanelRows(IGraphics gfx, AxRectangleF targetRect, float rowHeight)
        {
        }

        public virtual void DrawGridListPanelColumnsBorders(IGraphics gfx, AxRectangleF targetRect, System.Collections.Generic.IEnumerable<float> columnWidths)
        {
        }

        public virtual float SelectListTextSidePadding { get { return 3; } }
        public virtual float SelectListNoEditLeftTextSidePadding { get { return 5; } }


        /// <summary>
        /// Non-virtual, and paints through this instance's ControlPaint rather than the active
        /// theme's. It keeps the default DropDownList size, and isMouseOverArrow and arrowRect play
        /// no part in the result.
        /// </summary>
        public void DrawSelectList(IGraphics gfx, AxRectangleF rect, ButtonRenderState state, ControlSize size, ControlContext context, bool isMouseOverArrow, AxRectangleF arrowRect)
        {
            ControlPaintData cpData = new ControlPaintData()
                {
                    Context = context,
                    ControlType = ControlType.DropDownList,
                    OverridesDefaultSize = false,
                    State = state.ToControlState(),
                    ControlSize = size,
                    TargetRectangle = rect,
                    Text = ""
                };
            ControlPaint.DrawControl(gfx, cpData);
        }

        /// <summary>
        /// Same as DrawSelectList but for a ComboBox, with OverridesDefaultSize set so the control
        /// fills the given rectangle.
        /// </summary>
        public void DrawComboBox(IGraphics gfx, AxRectangleF rect, ButtonRenderState state, ControlSize size, ControlContext context, bool isMouseOverArrow, AxRectangleF arrowRect)
        {
            ControlPaintData cpData = new ControlPaintData()
                    {
                        Context = context,
                        ControlType = ControlType.ComboBox,
                        OverridesDefaultSize = true,
                        State = state.ToControlState(),
                        ControlSize = size,
                        TargetRectangle = rect,
                        Text = ""
                    };
            ControlPaint.DrawControl(gfx, cpData);
        }

        /// <summary>
        /// Fills the rectangle black, then draws a white triangle over its lower-right half, from
        /// the bottom-left corner to the top-right and down to the bottom-right, closed back to its
        /// start.
        /// </summary>
        public static void DrawRolloverHotZone(IGraphics gfx, AxRectangleF rect)
        {
            gfx.DrawRectangle(AxPens.Black,rect);
            gfx.FillRectangle(AxBrushes.Black,rect);
            
            AxGraphicsPath gfxDownArrow = new AxGraphicsPath();

            gfxDownArrow.AddLine(rect.X, rect.Y + rect.Height, rect.X + rect.Width, rect.Y);
            gfxDownArrow.AddLine(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
            gfxDownArrow.CloseFigure();
            gfx.FillPath(new AxSolidBrush(AxColor.White), gfxDownArrow);

            // The path is disposed by hand instead of with a using block, so an exception in
            // FillPath would skip this call.
            gfxDownArrow.Dispose();
            
        }
    }
}
