/*
 * Lays out and draws attributed rich text into a WPF DrawingContext, and measures its size. An
 * instance wraps either an attributed string or a WPFRichTextBox, whose document is converted to
 * an attributed string when measured. GetAndLayoutLines is the core that drawing and measuring
 * share: it walks each paragraph, formats it into TextLines with a WPF TextFormatter at the
 * rectangle's width, stacks them top-down and reports the extent. Drawing renders those lines and
 * measuring keeps only the extent. Either way every returned line is disposed by the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Win32.WPF;
using Quaratia.Platform.Win32.WPF.Controls;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
    /// <summary>
    /// Rich Text implementation for WPF-backed Graphics context.
    /// </summary>
    internal class WPFRichTextGraphics : RichTextGraphics
    {
        /// <summary>
        /// Nothing to release here; formatters and TextLines are created and disposed within each
        /// draw or measure call.
        /// </summary>
        [ComVisible(true)]
        public override void Dispose()
        {
        }

        /// <summary>
        /// Set only by the rich-text-box constructor; MeasureFlowDocument reads it when
        /// AttributedString is null.
        /// </summary>
        private readonly WPFRichTextBox _RichTextBox;

        [ComVisible(true)]
        public AxStringFormat Format = AxStringFormat.GenericDefault;
        /// <summary>
        /// Shared by all instances and keyed by font name and size, e.g. "Arial~~12". It holds the
        /// pixel height used for an empty paragraph without explicit line spacing, so each font and
        /// size is measured once.
        /// </summary>
        static readonly ObjectCachePool<string, double?> SINGLE_LINE_CACHE = new ObjectCachePool<string, double?>(300);

        /// <summary>
        /// Creates a new WPFRichTextGraphics for the given attributed string.
        /// </summary>
        /// <param name="attributeString">Attributed string containing the included text/formatting.</param>
        public WPFRichTextGraphics(AxAttributedString attributeString)
        {
            AttributedString = attributeString;
        }

        /// <summary>
        /// Creates a new WPFRichTextGraphics for the given WPFRichTextBox implementation.
        /// </summary>
        /// <param name="rtb">Configured WPFRichTextBox instance.</param>
        public WPFRichTextGraphics(WPFRichTextBox rtb)
        {
            // With this constructor GetRichTextHeight measures the box's document whenever
            // AttributedString is null.
            _RichTextBox = rtb;
        }

        /// <summary>
        /// Draws the given WPF backed Rich Text instance. Clipping and Trimming set to false and Word by default, respectively.
        /// </summary>
        /// <param name="gfx">Graphics instance to draw with.</param>
        /// <param name="rect">The rectangle to use for wrapping and alignment computations.</param>
        [ComVisible(true)]
        public override void DrawRichText(IGraphics gfx, AxRectangleF rect)
        {
            // Because the trimming is not None, lines wrap at rect.Width.
            DrawRichText(gfx, rect, false, AxStringTrimming.Word);
        }

        /// <summary>
        /// Draws the given WPF backed Rich Text instance.
        /// </summary>
        /// <param name="gfx">Graphics instance to draw with.</param>
        /// <param name="rect">The rectangle to use for wrapping and alignment computations.</param>
        /// <param name="clip">Determines whether or not lines will be drawn if they are trimmed.</param>
        /// <param name="trimming">Determines the trimming technique to use.</param>
        [ComVisible(true)]
        public void DrawRichText(IGraphics gfx, AxRectangleF rect, bool clip, AxStringTrimming trimming)
        {
            // A non-positive width or height draws nothing and avoids formatting at an unusable
            // width.
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            AxAttributedString drawingAttrString = AttributedString;
            SketchyGraphics sketchyGfx = gfx as SketchyGraphics;

            if (sketchyGfx != null)
            {
                // Cloned so the sketch styling changes only this drawing, not the shared
                // AttributedString.
                drawingAttrString = drawingAttrString.Clone();
                sketchyGfx.Style.ApplySketchStyle(drawingAttrString);
            }

            // The cast requires the graphics to wrap a WPF DrawingContext; any other native object
            // throws InvalidCastException.
            DrawingContext dc = (DrawingContext)gfx.NativeObject;
            using (TextFormatter formatter = TextFormatter.Create(TextFormattingMode.Display))
            {
                AxRectangleF actualRect;
                // Only AxStringTrimming.None turns wrapping off; every other trimming value wraps
                // at rect.Width.
                IEnumerable<Tuple<TextLine, Point>> linesAndLocs = GetAndLayoutLines(formatter, drawingAttrString, rect, trimming == AxStringTrimming.None, out actualRect);

                try
                {
                    bool isFirst = true;
                    foreach (Tuple<TextLine, Point> lineAndLoc in linesAndLocs)
                    {
                        TextLine line = lineAndLoc.Item1;
                        Point location = lineAndLoc.Item2;
                        // With clipping, the first line whose bottom passes the rounded-up rect
                        // bottom ends drawing. For example, with Bottom 40.2 the limit is 41, so a
                        // line at Y 30 with height 12 stops the loop. The very first line is still
                        // drawn, so clipped text is never left blank.
                        if (location.Y + line.Height > Math.Ceiling(rect.Bottom) && clip)
                        {
                            if(isFirst)
                                line.Draw(dc, location, InvertAxes.None);
                            break;
                        }
                        line.Draw(dc, location, InvertAxes.None);
                        isFirst = false;
                    }
                }
                finally
                {
                    // Runs even if Draw throws, disposing every laid-out line, including those
                    // skipped after the break.
                    foreach (var lineAndLoc in linesAndLocs)
                        lineAndLoc.Item1.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns each line with its top-left position. actualRect gets the widest line width and
        /// the final Y position as its height.
        /// </summary>
        private static IEnumerable<Tuple<TextLine, Point>> GetAndLayoutLines(TextFormatter formatter, AxAttributedString attrString, AxRectangleF rect, bool isNoneTrimming, out AxRectangleF actualRect)
        {
            double maxWidth = 0;
            List<Tuple<TextLine, Point>> retval = new List<Tuple<TextLine, Point>>();
            Point location =  rect.Location.ToWPFPoint();

            foreach (var pars in attrString.Paragraphs)
            {
                // The first run stands for the whole paragraph: its alignment, line spacing and
                // font decide empty-paragraph height and last-line alignment.
                TextRun firstRun = pars.First();

                // A paragraph that is only a paragraph end produces no TextLine, just a vertical
                // advance.
                if (firstRun.IsEmpty() && firstRun.EndsParagraph)
                {
                    double height;
                    // A spacing of zero means none was given, so the height is measured from a
                    // one-character sample in the same font and size.
                    if (firstRun.LineSpacing == 0f)
                    {
                        var cacheKey = string.Format("{0}~~{1}", firstRun.FontName, firstRun.FontSize);
                        var subtitutedHeight = SINGLE_LINE_CACHE[cacheKey];
                        if (subtitutedHeight == null)
                        {
                            // The sample "a" is measured through a fresh instance at width 1000.
                            // That path has text, so it never comes back to this branch.
                            var fallBackRun = firstRun.Clone();
                            fallBackRun.Text = "a";
                            var fallBackAttrString = new AxAttributedString(fallBackRun);
                            var fallBackRTG = new WPFRichTextGraphics(fallBackAttrString);
                            var xaxSize = fallBackRTG.GetRichTextHeight(1000);
                            height = xaxSize.Height;
                            SINGLE_LINE_CACHE[cacheKey] = height;
                        }
                        else
                        {
                            height = subtitutedHeight.Value;
                        }
                    } else {
                        // Explicit line spacing is stored in points and converted to pixels.
                        height = firstRun.LineSpacing.PointsToPixels();
                    }

                    // Rounded up to whole pixels, e.g. 15.3 advances by 16.
                    location.Y += Math.Ceiling(height);
                }
                else
                {
                    // Get the text len of the paragraph.
                    int startIndex = 0;
                    // Total character count across the runs, which is the index space FormatLine
                    // walks; runs "Hello " and "world" give 11.
                    int paragraphLength = pars.Aggregate(0, (count, run) => count + run.Text.Length);

                    AxAttributedStringTextSource textSource = new AxAttributedStringTextSource(pars);
                    GenericTextRunParagraphProperties paraProps = new GenericTextRunParagraphProperties(pars.First());
                    // NoWrap stops the formatter from breaking lines at rect.Width.
                    if (isNoneTrimming)
                        paraProps.SetTextWrapping(System.Windows.TextWrapping.NoWrap);
                    try
                    {
                        // Each FormatLine call resumes at startIndex and consumes line.Length
                        // characters until the paragraph is used up.
                        while (startIndex < paragraphLength)
                        {
                            // Create the next line.
                            TextLine line = formatter.FormatLine(
                                textSource,
                                startIndex,
                                rect.Width,
                                paraProps,
                                null);

                            // Re-Calculate the aligned x-pos:
                            Point alignedPoint = location;

                            if (startIndex + line.Length >= paragraphLength)
                            {
                                // This is the last line of the paragraph.
                                double widthRemainder = line.WidthIncludingTrailingWhitespace - line.Width;
                                if (widthRemainder > 0 && firstRun.HorizontalAlignment != AxStringAlignment.Near)
                                {
                                    if (firstRun.HorizontalAlignment == AxStringAlignment.Center)
                                    {
                                        alignedPoint.X = (alignedPoint.X - Math.Round(widthRemainder / 2));
                                    }
                                    else
                                        alignedPoint.X = (alignedPoint.X - (widthRemainder)); // Far-adjusted.
                                }
                            }


                            // Add onto the returned lines:
                            retval.Add(new Tuple<TextLine, Point>(line, alignedPoint));

                            // Re-calculate line stats
                            maxWidth = Math.Max(maxWidth, line.Width);
                            startIndex += line.Length;
                            // Lines stack with no extra gap; the next line starts at this line's
                            // bottom.
                            location.Y += line.Height;
                        }
                    }
                    catch (Exception e)
                    {
                        // Any formatting failure is rethrown with the paragraph's font names
                        // joined by commas, e.g. "Arial, Segoe UI", keeping the original as inner
                        // exception.
                        throw new Exception("There was a problem creating one of the following fonts: " +
                            pars.Aggregate("", (current, run) => current + (current.Length > 0 ? ", " : "") + run.FontName), e);
                    }
                }
            }

            // The height is the absolute final Y, which equals the content height in the measuring
            // calls because they start at Y 0.
            actualRect = new AxRectangleF(rect.X, rect.Y, (float)maxWidth, (float)location.Y);

            return retval;
        }

        /// <summary>
        /// Gets the (c?) height of full WPF controlled rich text content. 
        /// </summary>
        /// <param name="width">The maximum width to render the supplied content in if it is possible to do so.</param>
        /// <returns>A size structure containing the height of the rich text.</returns>
        [ComVisible(true)]
        public override AxSizeF GetRichTextHeight(float width)
        {
            // A non-positive width returns an empty size without any layout.
            if (width <= 0)
                return new AxSize(0, 0);

            // With no attributed string the rich text box document is measured instead; otherwise
            // the base class handles it.
            if (AttributedString == null)
                return this.MeasureFlowDocument(width);

            return base.GetRichTextHeight(width);
        }

        protected override AxSizeF GetSizeImplementation(float width)
        {
            return MeasureAttributedString(width, AttributedString);
        }

        private AxSizeF MeasureFlowDocument(float width)
        {
            // The box's FlowDocument is turned into an attributed string and measured the same
            // way. The width returned is the requested width, not the widest line.
            AxAttributedString attributedString = WPFRichTextAttributeServices.GetAttributedString(this._RichTextBox.Document);
            AxSizeF baseSize = MeasureAttributedString(width, attributedString);
            return new AxSizeF(width, baseSize.Height);
        }

        private static AxSizeF MeasureAttributedString(float width, AxAttributedString attributedString)
        {
            using (TextFormatter formatter = TextFormatter.Create(TextFormattingMode.Display))
            {
                AxRectangleF actualRect;
                IEnumerable<Tuple<TextLine, Point>> lines =
                    GetAndLayoutLines(formatter, attributedString, new AxRectangleF(0, 0, width, 65000f), false, out actualRect);

                foreach (var lineLoc in lines)
                    lineLoc.Item1.Dispose();

                return actualRect.Size;
            }
        }

        protected override AxSizeF GetFullSizeImplementation()
        {
            // A 65000-pixel width means lines effectively break only at paragraph ends, giving the
            // unwrapped size.
            return MeasureAttributedString(65000f, AttributedString);
        }
    }
}
