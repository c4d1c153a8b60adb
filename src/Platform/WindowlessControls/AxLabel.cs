/*
 * Windowless control that shows one string with a font, a solid foreground color, and horizontal
 * and vertical alignment. Changing Text or Font re-measures the string and, when AutoSize is on,
 * resizes the control to fit it. On resize, an auto-sized label records a DesiredSize whose height
 * is the text wrapped at the current width. Turning AutoSize off clears DesiredSize. Painting
 * draws the text into the display rectangle in the foreground color, or in the theme's disabled
 * color when the label is disabled.
 */
using System;
using System.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal class AxLabel : WindowlessControl
    {
        private string _Text;

        public AxLabel(string text = null)
        {
            // Auto-sizing starts on. When text is null, the Text setter sees no change from the
            // unset field and does no measuring.
            InitAutoSize = true;
            ForeGroundFill = new SolidFill(AxColor.Black);
            Text = text;
        }

        public virtual string Text
        {
            get { return _Text; }
            set
            {
                // Only an actual change re-measures and repaints, so assigning the same string
                // costs nothing.
                if (_Text != value)
                {
                    _Text = value;
                    UpdateSizing();
                    Invalidate(false);
                }
            }
        }
        private void UpdateSizing()
        {
            using (var graphics = CreateGraphics())
            {
                UpdateSizing(graphics);
            }
        }
        private void UpdateSizing(IGraphics gfx)
        {
            // With AutoSize off the current size is kept. Otherwise the string is measured on one
            // line with no width limit.
            if (AutoSize == false) return;
            AxSizeF size = gfx.MeasureString(Text, Font);
            Size = size;
        }
        /// <summary>
        /// Resizes to the measured text even when AutoSize is off.
        /// </summary>
        public void SetSizeToText()
        {
            using (var graphics = CreateGraphics())
                Size = graphics.MeasureString(Text, Font);
        }

        private AxStringAlignment _HorizontalAlignment;
        public AxStringAlignment HorizontalAlignment
        {
            get { return _HorizontalAlignment; }
            set
            {
                if (HorizontalAlignment != value)
                {
                    _HorizontalAlignment = value;
                    Invalidate(false);
                }
            }
        }

        /// <summary>
        /// Text sits at the far edge vertically by default. Horizontal alignment starts at the
        /// enum's default value.
        /// </summary>
        private AxStringAlignment _VerticalAlignment = AxStringAlignment.Far;
        public AxStringAlignment VerticalAlignment
        {
            get { return _VerticalAlignment; }
            set
            {
                if (VerticalAlignment != value)
                {
                    _VerticalAlignment = value;
                    Invalidate(false);
                }
            }
        }

        private AxFont _Font = PlatformTheme.Current.GeneralFont;
        public AxFont Font
        {
            get { return _Font; }
            // Unlike Text, any assignment re-measures and repaints, even when the same font is set
            // again.
            set
            {
                _Font = value;
                UpdateSizing();
                Invalidate(false);
            }
        }

        private ControlSize _ControlSize;
        public ControlSize ControlSize
        {
            get { return _ControlSize; }
            set
            {
                _ControlSize = value;
                SetControlSizeAttributes();
            }
        }
        private void SetControlSizeAttributes()
        {
            // Small and Mini select the matching theme fonts, and any other value falls back to
            // the general font. Assigning Font here also triggers re-measuring.
            switch (_ControlSize)
            {
                case ControlSize.Small:
                    Font = AxPlatform.Theme.GeneralSmallFont;
                    break;
                case ControlSize.Mini:
                    Font = AxPlatform.Theme.GeneralMiniFont;
                    break;
                default:
                    Font = AxPlatform.Theme.GeneralFont;
                    break;
            }
        }

        public AxColor ForeColor
        {
            get
            {
                // Expects the foreground fill to be a SolidFill. Any other fill type makes this
                // cast throw.
                return ((SolidFill) ForeGroundFill).Color;
            }
            set
            {
                // Wraps the color in a new fill and compares it with the current one, then
                // replaces the fill and repaints.
                SolidFill fill = new SolidFill(value);
                if (ForeGroundFill != fill)
                {
                    ForeGroundFill = fill;
                    Invalidate(false);
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Runs before the base handler so DesiredSize already reflects the new width.
            if (AutoSize) SetDesiredSize();
            base.OnResize(e);
        }
        private void SetDesiredSize()
        {
            using (IGraphics graphics = CreateGraphics())
            {
                // Measurement is skipped at zero or negative width, which leaves DesiredSize
                // unchanged. For width 120 and text that wraps to three lines of 14, DesiredSize
                // becomes 120x42.
                if (Width > 0)
                    DesiredSize = new AxSizeF(Width, graphics.MeasureString(Text, Font, Width).Height);
            }
        }

        protected override void OnAutoSizeChanged(EventArgs e)
        {
            DoLayout();
            base.OnAutoSizeChanged(e);
        }

        private void DoLayout()
        {
            if (AutoSize)
            {
                UpdateSizing();
                Invalidate(false);
            }
            else
            {
                // With auto-sizing off, the requested size is cleared instead of staying at the
                // last measured value.
                DesiredSize = AxSizeF.Empty;
            }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            IGraphics gfx = e.Graphics;

            // Starts from the generic default format and overrides only the two alignments.
            AxStringFormat format = AxStringFormat.GenericDefault;
            format.Alignment = HorizontalAlignment;
            format.LineAlignment = VerticalAlignment;

            // A disabled label ignores ForeColor and uses the theme's disabled text color.
            AxColor textColor = Enabled == false ? PlatformTheme.Current.DisabledTextColor : ForeColor;
            AxSolidBrush brush = new AxSolidBrush(textColor);

            gfx.DrawString(Text, Font, brush, DisplayRectangle, format);
        }

        public override string ToString()
        {
            return base.ToString() + ": " + Text ?? "";
        }
    }
}
