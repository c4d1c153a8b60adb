/*
 * Label variant that shows a fixed-size, selectable cell. When selected, it fills a rounded
 * highlight behind the text and draws the text in white. Setting Text or resizing recomputes
 * whether the wrapped text overflows the current height. When it does and UseEllipsis is on, a
 * shortened render string ending in an ellipsis is built. Painting uses that render string rather
 * than Text, so the clipping state and the render text must be refreshed in that order whenever
 * the text or the size changes.
 */
using System;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    [System.Diagnostics.DebuggerDisplay("{GetType().Name} - {Text}, {Location}, {Size}")]
    internal class AxSelectLabel : AxLabel
    {
        private bool _Selected;

        public AxSelectLabel() : base(null)
        {
            this.IsTextClipped = false;
            this.UseEllipsis = false;
            // Auto-sizing is turned off, so the text is fitted into a size set from outside
            // instead of the control resizing itself.
            this.AutoSize = false;
            this.HorizontalAlignment = AxStringAlignment.Center;
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                if (_Selected != value)
                {
                    _Selected = value;
                    Invalidate(false);
                }
            }
        }
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                var text = Quaratia.Platform.Theme.PlatformTheme.Current.MeasureString(value, Font);
                // Records the unwrapped text size rounded up to whole units. For example, 52.3 by
                // 15.1 becomes 53 by 16.
                TextSize = new AxSizeF((int)Math.Ceiling(text.Width), (int)Math.Ceiling(text.Height));
                // Clipping must be known first, because PopulateRenderText shortens only text that
                // is clipped.
                SetIsTextClipped();
                PopulateRenderText();
            }
        }

        public AxSizeF TextSize { get; private set; }

        public bool UseEllipsis { get; set; }

        private void SetIsTextClipped()
        {
            // Wraps at the width truncated to an int and treats the text as clipped once its
            // wrapped height exceeds the control's height.
            var size = PlatformTheme.Current.MeasurePlainText(this.Text, Font, (int)Width);
            this.IsTextClipped = size.Height > Height;
        }
        public bool IsTextClipped { get; set; }

        private string _RenderText = "";
        private void PopulateRenderText()
        {
            // Shortening needs all three conditions: the text overflows, the ellipsis is enabled,
            // and there is at least one character.
            if (IsTextClipped && UseEllipsis && Text.Length > 0)
            {
                int lastIndex = 1;
                _RenderText = Text.Substring(0, lastIndex);
                AxSizeF size = PlatformTheme.Current.MeasurePlainText(_RenderText, Font, (int)Width);
                // Grows the prefix one character at a time until its wrapped height reaches the
                // control height, or stops when the prefix gets within one character of the full
                // length. For an eight-character text that first reaches the height at five
                // characters, the loop ends with lastIndex 5 and the result is the first two
                // characters plus an ellipsis.
                while (size.Height < Height)
                {
                    lastIndex++;
                    if (lastIndex + 1 >= Text.Length)
                        break;
                    _RenderText = Text.Substring(0, lastIndex);
                    size = PlatformTheme.Current.MeasurePlainText(_RenderText, Font, (int)Width);
                }
                // Drops three characters to make room for the dots but always keeps at least one,
                // so a very short fit still shows a single character.
                _RenderText = Text.Substring(0, Math.Max(1, lastIndex - 3)) + "...";
            }
            else
            {
                // Otherwise the full text is drawn as is, and any overflow is handled by the word
                // trimming set in OnPaint.
                _RenderText = Text;
            }
        }

        private void DrawText(IGraphics graphics)
        {
            PlatformTheme.Current.DrawTextBox(graphics, _RenderText, Font, ForeGroundFill, BackGroundFill, HorizontalAlignment, VerticalAlignment, false, false, Enabled, Selected, Rectangle);
        }

        protected override void OnResize(EventArgs e)
        {
            // A size change alters both the wrap width and the height limit, so clipping and
            // render text are recomputed before the base resize handling runs.
            SetIsTextClipped();
            PopulateRenderText();

            base.OnResize(e);
        }

        public override void OnPaint(PaintEventArgs e)
        {
            // The base painter is not called, so the label's own text drawing is replaced by the
            // code below.
            IGraphics gfx = e.Graphics;

            AxStringFormat stringFormat = new AxStringFormat();
            stringFormat.Trimming = AxStringTrimming.Word;
            stringFormat.Alignment = HorizontalAlignment;
            stringFormat.LineAlignment = VerticalAlignment;
            
            AxColor txtColor = Enabled == false ? Quaratia.Platform.Theme.PlatformTheme.Current.DisabledTextColor : ForeColor;
            
            if (Selected)
            {
                // The graphics state is saved and restored so the anti-aliasing used for the
                // highlight does not carry over to the text or to later drawing.
                var state = gfx.Save();
                gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
                // The highlight extends past the control's bounds on every side: it starts at
                // -1,-2, is 3 wider and 4 taller, and has a corner radius of 7.
                AxGraphicsPath path = DrawingFunctions.GetRoundedRectPath(new AxRectangleF(-1, -2, Width + 3, Height + 4), 7);
                gfx.FillPath(new AxSolidBrush(AxPlatform.Theme.ListSelectedItemColor), path);
                gfx.Restore(state);

                // White text is used only when the label is both selected and enabled. A disabled
                // selected label keeps the disabled color.
                if (Enabled == true)
                    txtColor = AxColor.White;
            }
            AxSolidBrush textBrush = new AxSolidBrush(txtColor);
            gfx.DrawString(_RenderText, Font, textBrush, DisplayRectangle, stringFormat);
        }
    }
}
