using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.Win32.WPF.Drawing
{
    /// <summary>
    /// The Win32 theme's painting of controls: a framed face coloured by state, with the check,
    /// dot or drop-down arrow its kind shows, and its text centred.
    /// </summary>
    class WPFControlPaint : IControlPaint
    {
        const float ARROW_AREA_WIDTH = 14;

        static readonly AxColor FrameColor = AxColor.FromArgb(112, 112, 112);
        static readonly AxColor DisabledFrameColor = AxColor.FromArgb(173, 178, 181);
        static readonly AxColor FaceColor = AxColor.FromArgb(236, 236, 236);
        static readonly AxColor MouseOverFaceColor = AxColor.FromArgb(229, 241, 251);
        static readonly AxColor PressedFaceColor = AxColor.FromArgb(204, 228, 247);
        static readonly AxColor DisabledFaceColor = AxColor.FromArgb(244, 244, 244);
        static readonly AxColor HeaderFaceColor = AxColor.FromArgb(241, 241, 241);
        static readonly AxColor FocusColor = AxColor.FromArgb(0, 120, 215);

        public AxSizeF GetControlRenderSizeForSize(ControlType control, ControlContext context, ControlSize conSize, AxSizeF size)
        {
            // Check boxes and radio buttons keep a fixed square per size class; the rest fill
            // the size they are given.
            if (control == ControlType.Checkbox || control == ControlType.RadioButton)
            {
                float side = conSize == ControlSize.Regular ? 13 : conSize == ControlSize.Small ? 11 : 9;
                return new AxSizeF(side, side);
            }
            return size;
        }

        public void DrawControl(IGraphics gfx, ControlPaintData data)
        {
            AxRectangleF rect = data.TargetRectangle;
            if (!data.OverridesDefaultSize)
            {
                AxSizeF size = GetControlRenderSizeForSize(data.ControlType, data.Context, data.ControlSize, rect.Size);
                rect = new AxRectangleF(rect.X, rect.Y, size.Width, size.Height);
            }
            bool disabled = (data.State & ControlState.Disabled) != 0;
            AxPen framePen = new AxPen(disabled ? DisabledFrameColor : FrameColor);
            AxRectangleF frame = new AxRectangleF(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);

            switch (data.ControlType)
            {
                case ControlType.Checkbox:
                    gfx.FillRectangle(new AxSolidBrush(disabled ? DisabledFaceColor : AxColor.White), rect);
                    gfx.DrawRectangle(framePen, frame);
                    if ((data.State & ControlState.Selected) != 0)
                    {
                        AxPen checkPen = new AxPen(disabled ? DisabledFrameColor : AxColor.Black, 2);
                        gfx.DrawLines(checkPen, new[] {
                            new AxPointF(rect.X + rect.Width * 0.2f, rect.Y + rect.Height * 0.5f),
                            new AxPointF(rect.X + rect.Width * 0.42f, rect.Y + rect.Height * 0.72f),
                            new AxPointF(rect.X + rect.Width * 0.8f, rect.Y + rect.Height * 0.28f) });
                    }
                    break;
                case ControlType.RadioButton:
                    AxGraphicsPath circle = new AxGraphicsPath();
                    circle.AddEllipse(frame.X, frame.Y, frame.Width, frame.Height);
                    gfx.FillPath(new AxSolidBrush(disabled ? DisabledFaceColor : AxColor.White), circle);
                    gfx.DrawPath(framePen, circle);
                    if ((data.State & ControlState.Selected) != 0)
                    {
                        AxGraphicsPath dot = new AxGraphicsPath();
                        dot.AddEllipse(rect.X + rect.Width * 0.3f, rect.Y + rect.Height * 0.3f, rect.Width * 0.4f, rect.Height * 0.4f);
                        gfx.FillPath(new AxSolidBrush(disabled ? DisabledFrameColor : AxColor.Black), dot);
                    }
                    break;
                case ControlType.TextBox:
                    gfx.FillRectangle(new AxSolidBrush(disabled ? DisabledFaceColor : AxColor.White), rect);
                    gfx.DrawRectangle(framePen, frame);
                    break;
                case ControlType.GridHeader:
                    gfx.FillRectangle(new AxSolidBrush(GetFaceColor(data.State, HeaderFaceColor)), rect);
                    gfx.DrawLine(framePen, rect.X, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                    gfx.DrawLine(framePen, rect.Right - 1, rect.Y, rect.Right - 1, rect.Bottom);
                    break;
                case ControlType.DropDownList:
                case ControlType.ComboBox:
                case ControlType.DropDownButton:
                case ControlType.SplitButton:
                    AxColor face = data.ControlType == ControlType.ComboBox ? (disabled ? DisabledFaceColor : AxColor.White) : GetFaceColor(data.State, FaceColor);
                    gfx.FillRectangle(new AxSolidBrush(face), rect);
                    AxRectangleF arrowRect = new AxRectangleF(rect.Right - ARROW_AREA_WIDTH, rect.Y, ARROW_AREA_WIDTH, rect.Height);
                    SplitButtonControlPaintData splitData = data as SplitButtonControlPaintData;
                    if (splitData != null && (splitData.IsArrowCaptured || splitData.IsLeftPartCaptured))
                    {
                        AxRectangleF captured = splitData.IsArrowCaptured ? arrowRect : new AxRectangleF(rect.X, rect.Y, rect.Width - ARROW_AREA_WIDTH, rect.Height);
                        gfx.FillRectangle(new AxSolidBrush(PressedFaceColor), captured);
                    }
                    gfx.DrawRectangle(framePen, frame);
                    if (data.ControlType != ControlType.DropDownButton)
                        gfx.DrawLine(framePen, arrowRect.X, rect.Y, arrowRect.X, rect.Bottom);
                    DrawArrow(gfx, arrowRect, disabled);
                    rect = new AxRectangleF(rect.X, rect.Y, rect.Width - ARROW_AREA_WIDTH, rect.Height);
                    break;
                default:
                    gfx.FillRectangle(new AxSolidBrush(GetFaceColor(data.State, FaceColor)), rect);
                    // A simple button shows its frame only while the mouse is on it.
                    if (data.ControlType != ControlType.SimpleButton || data.State != ControlState.Normal)
                        gfx.DrawRectangle(framePen, frame);
                    if ((data.State & ControlState.Defaulted) != 0 || (data.State & ControlState.Focused) != 0)
                        gfx.DrawRectangle(new AxPen(FocusColor), new AxRectangleF(frame.X + 1, frame.Y + 1, frame.Width - 2, frame.Height - 2));
                    break;
            }

            if (!string.IsNullOrEmpty(data.Text))
            {
                AxFont font = data.ControlSize == ControlSize.Regular ? AxPlatform.Theme.GeneralFont
                    : data.ControlSize == ControlSize.Small ? AxPlatform.Theme.GeneralSmallFont : AxPlatform.Theme.GeneralMiniFont;
                AxStringFormat format = new AxStringFormat { Alignment = AxStringAlignment.Center, LineAlignment = AxStringAlignment.Center };
                if (disabled)
                    DrawStringDisabled(gfx, data.Text, font, FaceColor, rect, format);
                else
                    gfx.DrawString(data.Text, font, new AxSolidBrush(AxColor.Black), rect, format);
            }
        }

        /// <summary>
        /// Draws the text engraved: once in a light colour one pixel down and right, then in a
        /// dark one, both derived from the colour it stands on.
        /// </summary>
        public void DrawStringDisabled(IGraphics graphics, string text, AxFont font, AxColor color, AxRectangleF rectangle, AxStringFormat stringformat)
        {
            AxColor light = AxColor.FromArgb(Lighten(color.R), Lighten(color.G), Lighten(color.B));
            AxColor dark = AxColor.FromArgb(color.R * 2 / 3, color.G * 2 / 3, color.B * 2 / 3);
            AxRectangleF shadow = new AxRectangleF(rectangle.X + 1, rectangle.Y + 1, rectangle.Width, rectangle.Height);
            graphics.DrawString(text, font, new AxSolidBrush(light), shadow, stringformat);
            graphics.DrawString(text, font, new AxSolidBrush(dark), rectangle, stringformat);
        }

        static int Lighten(int component)
        {
            return component + (255 - component) / 2;
        }

        static AxColor GetFaceColor(ControlState state, AxColor normal)
        {
            if ((state & ControlState.Disabled) != 0)
                return DisabledFaceColor;
            if ((state & (ControlState.Captured | ControlState.Selected)) != 0)
                return PressedFaceColor;
            if ((state & ControlState.MouseOver) != 0)
                return MouseOverFaceColor;
            return normal;
        }

        static void DrawArrow(IGraphics gfx, AxRectangleF arrowRect, bool disabled)
        {
            float cx = arrowRect.X + arrowRect.Width / 2;
            float cy = arrowRect.Y + arrowRect.Height / 2;
            AxGraphicsPath arrow = new AxGraphicsPath(new[] {
                new AxPointF(cx - 3.5f, cy - 2), new AxPointF(cx + 3.5f, cy - 2), new AxPointF(cx, cy + 2) });
            gfx.FillPath(new AxSolidBrush(disabled ? DisabledFrameColor : AxColor.Black), arrow);
        }
    }
}
