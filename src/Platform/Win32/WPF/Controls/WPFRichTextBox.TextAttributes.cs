/*
 * Maps the rich text box's formatting between the platform's nullable values and WPF dependency
 * properties. Each property pairs two converters: GetDependencyProp applies the first to the WPF
 * value it reads, and SetDependencyProp applies the second before it writes. SetTextBoxStyle
 * reuses the same setter converters but writes through SetRichTextBoxDependencyProp instead. A
 * change to a unit rule, such as points against pixels or the 0 line spacing, has to be made in
 * both places so the two paths agree.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF.RichTextServices;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    /// <summary>
    /// The text attributes of the selection, in the platform's units: each reads null when it is
    /// mixed over the selection, and is written through SetDependencyProp. Sizes and line spacing
    /// are in points (0 spacing: the font's own).
    /// </summary>
    internal partial class WPFRichTextBox
    {
        public string FontName
        {
            // The getter reduces the WPF FontFamily to its Source string, and the setter builds a
            // new FontFamily from the name.
            get { return (string)GetDependencyProp(TextElement.FontFamilyProperty, v => ((FontFamily)v).Source); }
            set { SetDependencyProp(TextElement.FontFamilyProperty, value, v => new FontFamily((string)v)); }
        }

        public new float? FontSize
        {
            // WPF keeps font sizes in device-independent pixels, so reads go through
            // PixelsToPoints and writes go through PointsToPixels.
            get { return (float?)GetDependencyProp(TextElement.FontSizeProperty, v => (float)((double)v).PixelsToPoints()); }
            set { SetDependencyProp(TextElement.FontSizeProperty, value, v => (double)((float)v).PointsToPixels()); }
        }

        public bool? Bold
        {
            // Only a weight equal to FontWeights.Bold reads true, so any other weight, SemiBold
            // included, reads false. Writing false always stores Normal.
            get { return (bool?)GetDependencyProp(TextElement.FontWeightProperty, v => (FontWeight)v == FontWeights.Bold); }
            set { SetDependencyProp(TextElement.FontWeightProperty, value, v => (bool)v ? FontWeights.Bold : FontWeights.Normal); }
        }

        public bool? Italic
        {
            get { return (bool?)GetDependencyProp(TextElement.FontStyleProperty, v => (FontStyle)v == FontStyles.Italic); }
            set { SetDependencyProp(TextElement.FontStyleProperty, value, v => (bool)v ? FontStyles.Italic : FontStyles.Normal); }
        }

        public bool? Underline
        {
            // Reading asks the decoration collection whether it underlines. Writing stores one of
            // the two shared collections held by WPFRichTextAttributeServices.
            get { return (bool?)GetDependencyProp(Inline.TextDecorationsProperty, v => ((TextDecorationCollection)v).IsUnderlined()); }
            set { SetDependencyProp(Inline.TextDecorationsProperty, value, v => (bool)v ? WPFRichTextAttributeServices.UNDERLINE : WPFRichTextAttributeServices.NO_UNDERLINE); }
        }

        public Fill ForeGroundFill
        {
            // The brush is read as a SolidColorBrush and its colour is wrapped in a SolidFill. A
            // write takes the colour of the SolidFill it is given.
            get { return (Fill)GetDependencyProp(TextElement.ForegroundProperty, v => new SolidFill(((SolidColorBrush)v).Color.ToAxColor())); }
            set { SetDependencyProp(TextElement.ForegroundProperty, value, v => new SolidColorBrush(((SolidFill)v).Color.ToWPFColor())); }
        }

        public new AxStringAlignment? HorizontalAlignment
        {
            get { return (AxStringAlignment?)GetDependencyProp(Block.TextAlignmentProperty, v => ((TextAlignment)v).ToAxStringAlignment()); }
            set { SetDependencyProp(Block.TextAlignmentProperty, value, v => ((AxStringAlignment)v).ToWPFTextAlignment()); }
        }

        public float? LineSpacing
        {
            // WPF's LineHeight is NaN when the line height is automatic, and that reads as 0.
            // Writing 0 stores NaN again, so 0 round-trips. Any other value is converted through
            // PixelsToPoints on read and PointsToPixels on write.
            get { return (float?)GetDependencyProp(Block.LineHeightProperty, v => double.IsNaN((double)v) ? 0f : (float)((double)v).PixelsToPoints()); }
            set { SetDependencyProp(Block.LineHeightProperty, value, v => (float)v == 0 ? double.NaN : (double)((float)v).PointsToPixels()); }
        }

        /// <summary>
        /// Sets the box's own text attributes from the style's determinate properties, so text
        /// typed where there is no run yet takes them.
        /// </summary>
        private void SetTextBoxStyle(IWidgetStyle style)
        {
            // Each attribute is written only when the style settles it. An indeterminate one
            // leaves the box's current value as it is.
            if (!style.FontNameProp.Indeterminate)
                SetRichTextBoxDependencyProp(TextElement.FontFamilyProperty, style.FontNameProp.Value, v => new FontFamily((string)v));
            if (!style.FontSizeProp.Indeterminate)
                SetRichTextBoxDependencyProp(TextElement.FontSizeProperty, style.FontSizeProp.Value, v => (double)((float)v).PointsToPixels());
            if (!style.BoldProp.Indeterminate)
                SetRichTextBoxDependencyProp(TextElement.FontWeightProperty, style.BoldProp.Value, v => (bool)v ? FontWeights.Bold : FontWeights.Normal);
            if (!style.ItalicProp.Indeterminate)
                SetRichTextBoxDependencyProp(TextElement.FontStyleProperty, style.ItalicProp.Value, v => (bool)v ? FontStyles.Italic : FontStyles.Normal);
            if (!style.UnderlineProp.Indeterminate)
                SetRichTextBoxDependencyProp(Inline.TextDecorationsProperty, style.UnderlineProp.Value, v => (bool)v ? WPFRichTextAttributeServices.UNDERLINE : WPFRichTextAttributeServices.NO_UNDERLINE);
            if (!style.ForeGroundFillProp.Indeterminate)
                SetRichTextBoxDependencyProp(TextElement.ForegroundProperty, style.ForeGroundFillProp.Value, v => new SolidColorBrush(((SolidFill)v).Color.ToWPFColor()));
            if (!style.HorizontalAlignmentProp.Indeterminate)
                SetRichTextBoxDependencyProp(Block.TextAlignmentProperty, style.HorizontalAlignmentProp.Value, v => ((AxStringAlignment)v).ToWPFTextAlignment());
            if (!style.LineSpacingProp.Indeterminate)
                SetRichTextBoxDependencyProp(Block.LineHeightProperty, style.LineSpacingProp.Value, v => (float)v == 0 ? double.NaN : (double)((float)v).PointsToPixels());
        }
    }
}
