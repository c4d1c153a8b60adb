/*
 * Converts rich text between a WPF FlowDocument and an AxAttributedString in both directions,
 * loads RTF into the document, and adds or removes bullets over a text range. Reading walks blocks
 * to paragraphs to inlines, builds one TextRun per Run or LineBreak, stamps paragraph-level
 * alignment and spacing on each run, and merges neighbours with CombineSimilarRuns. Writing clears
 * the document and builds one WPF Paragraph per attributed paragraph, splitting each run's text
 * into left-to-right and right-to-left pieces. Bullets are plain "• " text at the start of a
 * paragraph's first run, so WPF List blocks are flattened into prefixed paragraphs on read. WPF
 * sizes are pixels and attributed-string sizes are points, converted at each boundary.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.IO;
using System.Runtime.InteropServices;
using Quaratia.Diagnostics;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Text;
using Quaratia.Linq.Collections;
using Run = System.Windows.Documents.Run;
using Paragraph = System.Windows.Documents.Paragraph;
using Block = System.Windows.Documents.Block;
using List = System.Windows.Documents.List;

#endregion

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
    partial class WPFRichTextAttributeServices : IRichTextAttributeServices, IDisposable
    {
        #region Fields (1)

        /// <summary>
        /// The one document that every instance member reads from or rebuilds; the static helpers
        /// work on whatever document or range they are given.
        /// </summary>
        readonly FlowDocument _FlowDocument;

        #endregion Fields

        #region Constructors (2)

        public WPFRichTextAttributeServices()
        {
            // The default constructor starts from an empty document of its own.
            _FlowDocument = new FlowDocument();
        }
        public WPFRichTextAttributeServices(FlowDocument flowDocument)
        {
            // The given document is used directly, not copied, so every edit made through this
            // object shows up in the caller's document.
            _FlowDocument = flowDocument;
        }

        #endregion Constructors

        #region Methods (20)

        // Private Methods (8) 

        TextRange GetDocumentTextRange()
        {
            // Spans the whole content, so loading into it or setting its text replaces everything
            // in the document.
            return new TextRange(_FlowDocument.ContentStart, _FlowDocument.ContentEnd);
        }

        [ComVisible(true)]
        public void Dispose()
        {

        }

        /// <summary>
        /// Each get builds a new AxAttributedString from the current document, and each set
        /// rebuilds every block of the document.
        /// </summary>
        [ComVisible(true)]
        public AxAttributedString AttributedString
        {
            [ComVisible(true)]
            get { return GetAttributedString(_FlowDocument); }
            [ComVisible(true)]
            set { SetAttributedString(value); }
        }

        [ComVisible(true)]
        public void SetContentToRtf(string rtf)
        {
            // rtf must not be null, since Trim is called on it.
            TextRange documentTextRange = GetDocumentTextRange();

            if (rtf.Trim().Length == 0)
            {
                // Whitespace-only input clears the document rather than being handed to the RTF
                // loader.
                documentTextRange.Text = "";
                return;
            }

            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms);

            sw.Write(rtf);
            // Flush pushes the buffered characters into the stream; without it the stream could
            // still be empty or partial when Load reads it.
            sw.Flush();
           
            // Rewinds to the start, because Load reads from the current position, which is at the
            // end after writing.
            ms.Seek(0, 0);

            documentTextRange.Load(ms, DataFormats.Rtf);
            sw.Close();
            ms.Close();            
            // ConvertListsToBullets runs on the content just loaded from RTF.
            ConvertListsToBullets();
        }

        /// <summary>
        /// One shared empty collection, given to every run built without underline.
        /// </summary>
        [ComVisible(true)]
        public static readonly TextDecorationCollection NO_UNDERLINE = new TextDecorationCollection();
        [ComVisible(true)]
        public static readonly TextDecorationCollection UNDERLINE = System.Windows.TextDecorations.Underline;

        /// <summary>
        /// Returns true or false when the first runs of all paragraphs in the range agree, and null
        /// when they differ or the range yields no paragraphs. A paragraph with no first Run counts
        /// as not bulleted. For example, bulleted, bulleted, plain gives null at the third
        /// paragraph.
        /// </summary>
        [ComVisible(true)]
        public static bool? GetIsBulletedOverRange(TextRange range)
        {
            bool? bulleted = null;
            foreach (Run r in from p in ParagraphsOverTextRange(range) 
                              select GetFirstRun(p))
            {
                bool isbulleted = r != null && AxAttributedString.BULLET_PAR_REGEX.IsMatch( r.Text );
                    
                if (bulleted == null)
                    bulleted = (isbulleted);
                else if (bulleted.Value != isbulleted)
                    return null;
            }
            return bulleted;
        }

        [ComVisible(true)]
        public static Run GetFirstRun(Paragraph p)
        {
            // Looks only one level deep: the first inline, or the first inline of a Span that
            // comes first; anything else, including an empty paragraph, gives null.
            var iline = p.Inlines.FirstInline;

            var run = iline as Run;
            if (run != null)
                return run;

            var span = iline as Span;
            if (span == null) return null;

            return span.Inlines.FirstInline as Run;
        }

        private static Paragraph NextPar(Paragraph p)
        {
           
            // Moves to the next sibling block. At the end of a list item it moves into the first
            // block of the next list item, so ranges can be walked across list items. A sibling
            // List is entered at the first block of its first item.
            var nextb = p.NextBlock;
            // When the next block is a List, the walk moves into the first block of its first
            // item, or to null if that List has no items.
            if (nextb is List)
            {
                ListItem firstli = ((List)nextb).ListItems.FirstListItem;
                nextb = firstli != null ? firstli.Blocks.FirstBlock : null;
            }
            // A next block that is not a Paragraph, such as a table or section, gives null and
            // stops the walk.
            if (nextb != null)
                return nextb as Paragraph;

            // From the last block of a list item the walk goes on to the next item; after the last
            // item of a list it stops.
            if (p.Parent is ListItem)
            {
                ListItem li = (ListItem)p.Parent;
                ListItem nextli = li.NextListItem;
                if (nextli != null)
                    return nextli.Blocks.FirstBlock as Paragraph;
            }
            return null;
        }

        private static IEnumerable<Paragraph> ParagraphsOverTextRange(TextRange range)
        {
            // Start and end are the paragraphs that hold the range's two ends; either can be null
            // when that end is not inside a paragraph.
            var start = range.Start.Paragraph;
            var end = range.End.Paragraph;
            var curr = start; 
            // Walks forward by NextPar until the end paragraph; if the chain breaks first, the
            // loop stops early and the end is still yielded below. A null start yields only the
            // end, and a range inside one paragraph yields it once.
            while (curr != null && curr != end)
            {
                yield return curr;
                curr = NextPar(curr);
            }

            if (end != null)
                yield return end;
            
        }

        [ComVisible(true)]
        public void SetAttributedString(AxAttributedString attributedString)
        {
            // The first run sets document-wide alignment, so the attributed string needs at least
            // one run; First throws on an empty sequence.
            var styleRun = attributedString.Runs.First();

            // Clears all blocks before adding, so the document ends up holding only the new
            // paragraphs.
            _FlowDocument.Blocks.Clear();
            foreach (var par in attributedString.Paragraphs)
                _FlowDocument.Blocks.Add(GetWPFParagraph(par));

            _FlowDocument.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
            _FlowDocument.SetCurrentValue(Inline.BaselineAlignmentProperty, BaselineAlignment.Center);
           _FlowDocument.TextAlignment = styleRun.HorizontalAlignment.ToWPFTextAlignment();
            _FlowDocument.LineHeight = Double.NaN; // to make sure it doesn't inherit. (@Bug #23677) 
        }

        static Paragraph GetWPFParagraph(IEnumerable<TextRun> runs)
        {
            // Alignment and line spacing come from the paragraph's first run alone; the other runs
            // set only their own text formatting.
            var styleRun = runs.First();

            Paragraph paragraph = new Paragraph {
                TextAlignment = styleRun.HorizontalAlignment.ToWPFTextAlignment(),
                LineStackingStrategy = LineStackingStrategy.BlockLineHeight

            };

            // Line spacing is set only when positive; otherwise the paragraph keeps the default
            // WPF line height.
            if (styleRun.LineSpacing > 0)
                paragraph.LineHeight = MathAdditions.PointsToPixels(styleRun.LineSpacing);

            ReadingDirection? dir = null;
            foreach (var r in runs)
            {
                // The direction is filled in once, by the earliest run whose text yields one, and
                // later runs do not change it.
                if (!dir.HasValue) dir = r.Text.DetectStartingDirection();
                paragraph.Inlines.AddRange(GetInlinesFromTextRun(r));
            }

            // The paragraph flows right to left only when that detected direction is RightToLeft;
            // no direction falls back to left to right.
            paragraph.FlowDirection = dir == ReadingDirection.RightToLeft && dir.HasValue ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;

            // A zero margin removes the spacing WPF would otherwise put between paragraphs.
            paragraph.Margin = new Thickness(0);

            return paragraph;
        }

        static IEnumerable<Inline> GetInlinesFromTextRun(TextRun textRun)
        {
            List<Inline> rs = new List<Inline>();

            // Each piece pairs a stretch of text (First) with its reading direction (Second); all
            // pieces of one run share the same formatting.
            foreach (var pair in textRun.Text.SplitByReadingDirection())
            {
                // Sizes are stored in points and converted to pixels here; the fill must be a
                // SolidFill, since it is cast without a check.
                var r = new Run(pair.First) {
                    FontFamily = new FontFamily(textRun.FontName),
                    FontSize = MathAdditions.PointsToPixels(textRun.FontSize),
                    FontWeight = textRun.Bold ? FontWeights.Bold : FontWeights.Normal,
                    FontStyle = textRun.Italic ? FontStyles.Italic : FontStyles.Normal,
                    TextDecorations = textRun.Underline ? UNDERLINE : NO_UNDERLINE,
                    Foreground = new SolidColorBrush(((SolidFill)textRun.ForeGroundFill).Color.ToWPFColor()),
                    BaselineAlignment = BaselineAlignment.Center
                };

                // Right-to-left pieces are wrapped in a Span whose FlowDirection is RightToLeft,
                // and left-to-right pieces are added as plain Runs.
                if (pair.Second == ReadingDirection.LeftToRight)
                    rs.Add(r);
                else
                    rs.Add(new Span(r) { FlowDirection = FlowDirection.RightToLeft });
            }
            return rs;
        }

        [ComVisible(true)]
        public static AxAttributedString GetAttributedString(FlowDocument document)
        {
            List<TextRun> textRuns = new List<TextRun>();
            foreach (Block block in document.Blocks)
                if (block is Paragraph)
                {
                    var p = (Paragraph)block;
                    IEnumerable<TextRun> runs = GetTextRunsForParagraph(p);
                    textRuns.AddRange(runs);
                }
                else if (block is List)
                {
                    // Each block inside a list item is cast to Paragraph, so items are expected to
                    // hold only paragraphs.
                    var bulletedList = (List)block;
                    foreach (ListItem item in bulletedList.ListItems)
                        foreach (var b in item.Blocks)
                        {
                            var par = (Paragraph)b;
                            IEnumerable<TextRun> runs = GetTextRunsForParagraph(par);
                            // GetTextRunsForParagraph returns a List, so changing the first
                            // element here changes the same object added below. It always holds at
                            // least one run, so First does not throw.
                            var firstOne = runs.First();
                            firstOne.Text = "• " + firstOne.Text;
                            foreach (var r in runs)
                                r.BulletedList = true;
                            textRuns.AddRange(runs);
                        }
                }

            // An empty document still yields one empty run, styled from the document's own font,
            // weight, style, alignment, line height and colour, so the result is never empty.
            if (textRuns.Count == 0)
            {
                TextRun emptyAttributes = TextRun.GetDefaultTextRun("");

                emptyAttributes.FontName = document.FontFamily.Source;
                emptyAttributes.FontSize = (float) document.FontSize.PixelsToPoints();
                emptyAttributes.Bold = document.FontWeight == FontWeights.Bold;
                emptyAttributes.Italic = document.FontStyle == FontStyles.Italic;
                emptyAttributes.Underline = false;
                emptyAttributes.HorizontalAlignment = document.TextAlignment.ToAxStringAlignment();

                double docLH = document.LineHeight;
                // A NaN line height means none was set and becomes 0, the same value
                // GetWPFParagraph reads as "leave the default".
                emptyAttributes.LineSpacing = Double.IsNaN(docLH) ? 0 : (float)docLH.PixelsToPoints();

                emptyAttributes.ForeGroundFill = new SolidFill(((SolidColorBrush)document.Foreground).Color.ToAxColor());

                textRuns.Add(emptyAttributes);
            }

            // Neighbouring runs with matching attributes are merged before the string is built.
            return new AxAttributedString(TextRunFunctions.CombineSimilarRuns(textRuns));
        }

        static IEnumerable<TextRun> GetTextRunsForParagraph(Paragraph paragraph)
        {
            var alignment = paragraph.TextAlignment.ToAxStringAlignment();
            // An unset (NaN) line height becomes 0, and any other value is converted from pixels
            // to points.
            var lineSpacing = double.IsNaN(paragraph.LineHeight) ? 0 : paragraph.LineHeight.PixelsToPoints();


            WPFStyle overrides = new WPFStyle();

            List<TextRun> textRuns = new List<TextRun>();
            GetTextRuns(paragraph.Inlines, overrides, textRuns);
            // A paragraph with no Run or LineBreak still gives one empty run styled from the
            // paragraph, so a blank line keeps its font and its paragraph end.
            if (textRuns.Count == 0)
            {
                AxColor foreGroundColor = AxColor.Black;
                SolidColorBrush brush = paragraph.Foreground as SolidColorBrush;
                if (brush != null)
                    foreGroundColor = brush.Color.ToAxColor();

                textRuns = new List<TextRun> {new TextRun {
                        Text = "", 
                        FontName = paragraph.FontFamily.Source,
                        FontSize = (float)paragraph.FontSize.PixelsToPoints(),
                        Bold = paragraph.FontWeight == FontWeights.Bold,
                        Italic = paragraph.FontStyle == FontStyles.Italic,
                        Underline = paragraph.TextDecorations.IsUnderlined(),
                        ForeGroundFill = new SolidFill(foreGroundColor),
                        BulletedList = false,
                        EndsParagraph = true,
                    } };

            }
            // Whatever runs were produced, the last one ends the paragraph.
            textRuns[textRuns.Count - 1].EndsParagraph = true; //bug 15346, we still need to show carriage return
            textRuns.ForEach(x => { x.HorizontalAlignment = alignment; x.LineSpacing = (float)lineSpacing; }); //style all runs of a paragraph with paragraph styles

            // BULLET_REGEX is tested only against the first run's text, and a match marks every
            // run of the paragraph as bulleted.
            if (AxAttributedString.BULLET_REGEX.IsMatch(textRuns[0].Text))
                foreach (var textRun in textRuns)
                    textRun.BulletedList = true;
            return textRuns;
        }

        /// <summary>
        /// Carries settings across the recursive walk; one instance is shared and changed in place,
        /// with a Span's settings applied while its children are visited.
        /// </summary>
        class WPFStyle
        {
            [ComVisible(true)]
            public TextDecorationCollection Decorations { get; set; }
            [ComVisible(true)]
            public bool BulletedList { get; set; }
        }

        static void GetTextRuns(IEnumerable<Inline> inlines, WPFStyle overrides, List<TextRun> currentTextRuns)
        {
            foreach (Inline inline in inlines)
            {
                Run run = inline as Run;
                Span span = inline as Span;
                if (run != null)
                {
                    currentTextRuns.Add(GetTextRunFromInline(run, overrides));                   
                }
                else if (span != null)
                {
                    // this doesn't handle deep overrides.
                    TextDecorationCollection previousDecorations = overrides.Decorations;
                    // The outer decorations are saved and put back after the Span's children, so
                    // later sibling inlines see the outer value again.
                    overrides.Decorations = span.TextDecorations;
                    GetTextRuns(span.Inlines, overrides, currentTextRuns);
                    overrides.Decorations = previousDecorations;
                }
                else if (inline is LineBreak)
                {
                    TextRun previousTextRun = null;
                    if(currentTextRuns.Count > 0)
                        previousTextRun = currentTextRuns[currentTextRuns.Count - 1];
                    // A LineBreak ends the run before it; if there is no run yet, or that run
                    // already ends a paragraph, an empty run is added instead. For example, "a",
                    // LineBreak, LineBreak gives "a" ending a paragraph, then an empty run ending
                    // the next.
                    if (previousTextRun != null && !previousTextRun.EndsParagraph)
                        previousTextRun.EndsParagraph = true;
                    else
                    {
                        var t = GetTextRunFromInline(inline, overrides);
                        t.EndsParagraph = true;
                        currentTextRuns.Add(t);
                    }
                }
            }
        }

        static TextRun GetTextRunFromInline(Inline run, WPFStyle overrides)
        {
            // Black is used when the foreground is not a solid colour brush.
            AxColor foreGroundColor = AxColor.Black;
            SolidColorBrush brush = run.Foreground as SolidColorBrush;
            if (brush != null)
                foreGroundColor = brush.Color.ToAxColor();

            return new TextRun //using all axs types and text from the run
            {
                Text = run is Run ? ((Run)run).Text : "", //LineBreak doesn't have text
                FontName = run.FontFamily.Source,
                FontSize = (float) run.FontSize.PixelsToPoints(),
                Bold = run.FontWeight == FontWeights.Bold,
                Italic = run.FontStyle == FontStyles.Italic,
                Underline = run.TextDecorations.IsUnderlined(),
                ForeGroundFill = new SolidFill(foreGroundColor),
            };
        }

        /// <summary>
        /// offset is passed by ref so runs inside Spans continue the count. For example, runs "ab"
        /// and "cde" starting at 0 get StartIndex 0 and 2, and leave offset at 5.
        /// </summary>
        static IEnumerable<Quaratia.Platform.Text.Run> GetInlineRuns(IEnumerable<Inline> inlines, ref int offset, WPFStyle overrides)
        {
            List<Quaratia.Platform.Text.Run> runs = new List<Quaratia.Platform.Text.Run>();
            foreach (Inline inline in inlines)
            {
                Run run = inline as Run;
                Span span = inline as Span;
                if (run != null)
                {
                    runs.Add(new Quaratia.Platform.Text.Run
                    {
                        Attributes = GetInlineRichTextAttributes(run, overrides),
                        Text = run.Text,
                        StartIndex = offset
                    });
                    offset += run.Text.Length;
                }
                else if (span != null)
                { // this doesn't handle deep overrides.
                    TextDecorationCollection previousDecorations = overrides.Decorations;
                    overrides.Decorations = span.TextDecorations;
                    foreach (Quaratia.Platform.Text.Run r in GetInlineRuns(span.Inlines, ref offset, overrides))
                        runs.Add(r);
                    overrides.Decorations = previousDecorations;

                }
            }
            return runs;
        }

        [ComVisible(true)]
        public static void SetBulledListOverTextRange(TextRange range, bool val, ref int selectionStart, ref int selectionLength)
        {
            // The paragraph sequence is lazy, so first runs are looked up one at a time while
            // earlier paragraphs are being changed.
            var paragraphs = ParagraphsOverTextRange(range);
            var runs = from p in paragraphs select new { paragraph = p, firstRun = GetFirstRun(p) };
            bool isfirst = true;
            // Each added or removed bullet moves the selection by this many characters, which is
            // 2.
            int diff = "• ".Length;
            foreach (var x in runs)
            {
                var run = x.firstRun; //the first run of the paragraph. It should be prefixed with •(s)
                if (run != null)
                {
                    if (!AxAttributedString.BULLET_PAR_REGEX.IsMatch(run.Text)) //does it not start with •(s)
                    {
                        if (val)
                        {
                            // A bullet added to the first paragraph shifts where the selection
                            // starts, while bullets on later paragraphs lengthen it. For example,
                            // start 10 and length 20 over three unbulleted paragraphs become start
                            // 12 and length 24.
                            if (isfirst) selectionStart += diff;
                            else selectionLength += diff;

                            run.Text = "• " + run.Text;
                        }
                    }
                    else //it does
                    {
                        if (!val)
                        {
                            if (isfirst) selectionStart -= diff;
                            else selectionLength -= diff;
                            // The regex removes the whole bullet prefix from the run's text.
                            run.Text = AxAttributedString.BULLET_PAR_REGEX.Replace(run.Text, "");
                        }
                    }
                }
                else if (val)
                {
                    if (isfirst) selectionStart = selectionStart + diff;
                    else selectionLength += diff;
                    // With no leading Run, the bullet becomes a new Run added at the end of the
                    // paragraph's inlines.
                    Run r = new Run("• ");
                    x.paragraph.Inlines.Add(r);
                }
                // Only the first paragraph in the range counts as first, whether or not it was
                // changed.
                isfirst = false;
            }
        }


        private static RichTextAttributeSet GetInlineRichTextAttributes(Inline run, WPFStyle overrides)
        {
            IanDebug.Assert(false, "WPFRichTextAttributeServices.GetInlineRichTextAttributes() Tell Sam how you got here!");

            var attr = new RichTextAttributeSet();
            // Colour stays at the RichTextAttributeSet default unless the foreground is a solid
            // colour brush.
            attr.Bold = (run.FontWeight == FontWeights.Bold);
            attr.BulletedList = false;
            attr.FontName = run.FontFamily.Source;
            attr.FontSize = (float)run.FontSize;
            attr.Italic = (run.FontStyle == FontStyles.Italic);
            attr.Underline = (run.TextDecorations.IsUnderlined());
            SolidColorBrush fgBrush = run.Foreground as SolidColorBrush;
            if (fgBrush != null)
                attr.Color = fgBrush.Color.ToAxColor();
            return attr;
        }

        #endregion Methods
    }
}
