/*
 * Holds a run of text with one set of formatting: font, size, emphasis, alignment, line spacing,
 * bullets and a solid foreground colour. Runs can be compared in full, optionally ignoring colour,
 * or by style alone, and they can be copied. They can be restyled from an IWidgetStyle, whose
 * determinate properties are written in a fixed order while a flag reports whether anything
 * changed. Length counts the hidden paragraph break as one character.
 */
using System;
using System.Text;
using System.Windows.Media;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using Quaratia.Linq;

namespace Quaratia.Platform
{
    public class TextRun
    {
        public AxColor ForeGroundColor { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// this is really a special character that doesn't appear to a user. It's a CR.
        /// </summary>
        public bool EndsParagraph { get; set; }

        public string FontName { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public AxStringAlignment HorizontalAlignment { get; set; }
        public float LineSpacing { get; set; }
        public bool BulletedList { get; set; }

        /// <summary>
        /// Exposes the colour as a fill; the setter only accepts a SolidFill, and any other Fill
        /// fails the cast.
        /// </summary>
        public Fill ForeGroundFill
        {
            get { return new SolidFill(ForeGroundColor); }
            set { ForeGroundColor = ((SolidFill)value).Color; }
        }

        /// <summary>
        /// Compares formatting only, leaving Text, EndsParagraph and BulletedList out, so runs with
        /// different text can still match.
        /// </summary>
        public bool MatchesStyleOf(TextRun toCheck)
        {
            return FontName.Equals(toCheck.FontName) && FontSize.Equals(toCheck.FontSize)
                    && Bold.Equals(toCheck.Bold) && Italic.Equals(toCheck.Italic)
                    && Underline.Equals(toCheck.Underline)
                    && HorizontalAlignment.Equals(toCheck.HorizontalAlignment)
                    && LineSpacing.Equals(toCheck.LineSpacing)
                    && ForeGroundFill.Equals(toCheck.ForeGroundFill);
        }

        /// <summary>
        /// The default run ends a paragraph, so its Length is one more than the length of the text
        /// it is given.
        /// </summary>
        public static TextRun GetDefaultTextRun(string text = "")
        {
            return new TextRun()
            {
                Text = text,
                EndsParagraph = true,
                FontName = International.Local.GetString("Arial"),
                FontSize = (float) 10,
                ForeGroundColor = AxColor.Black,
                HorizontalAlignment = AxStringAlignment.Near,
                LineSpacing = (float) 0
            };
        }

        public override string ToString()
        {
            return String.Format("TextRun {{\r\n    Text = {0},\r\n    EndsParagraph = {1},\r\n\r\n" + 
                "    FontName = {2},\r\n    FontSize = {3},\r\n    Bold = {4},\r\n    Italic = {5},\r\n    Underline = {6},\r\n" +
                "    ForeGroundFill = {7},\r\n    HorizontalAlignment = {8},\r\n    BulletedList = {9},\r\n    LineSpacing = {10} }}",
                Text, EndsParagraph, FontName, FontSize, Bold, Italic, Underline, ForeGroundFill,
                HorizontalAlignment, BulletedList, LineSpacing);
        }

        /// <summary>
        /// Gives a one-character run in default style, for example to measure the height of a line.
        /// </summary>
        public static TextRun GetSingleCharacterTextRun()
        {
            TextRun tr = GetDefaultTextRun();
            tr.Text = "A";
            return tr;
        }

        /// <summary>
        /// A null or a non-TextRun argument becomes null through the cast and yields false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as TextRun, false);
        }

        /// <summary>
        /// With ignoreColor set, runs that differ only in foreground fill still count as equal.
        /// </summary>
        public bool Equals(TextRun toCheck, bool ignoreColor = false)
        {
            if(toCheck == null)
            {
                return false;
            }
            return Text == toCheck.Text && EndsParagraph == toCheck.EndsParagraph
                    && FontName == toCheck.FontName && FontSize == toCheck.FontSize
                    && Bold == toCheck.Bold && Italic == toCheck.Italic
                    && Underline == toCheck.Underline
                    && HorizontalAlignment == toCheck.HorizontalAlignment
                    && BulletedList == toCheck.BulletedList
                    && (ignoreColor || ForeGroundFill == toCheck.ForeGroundFill)
                    && LineSpacing == toCheck.LineSpacing;
        }

        /// <summary>
        /// Hashes Text alone; runs that are equal under Equals share their Text and so get the same
        /// hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        /// <summary>
        /// Makes a shallow copy, so the clone's properties are set independently of the original.
        /// </summary>
        public TextRun Clone()
        {
            return (TextRun) MemberwiseClone();
        }

        public IWidgetStyle Style
        {
            get { return AxAttributedString.StyleRetriever.GetRichTextStyle(this); }
            set { value.ApplyAllProps(this); }
        }

        /// <summary>
        /// Properties are applied in a fixed order. Once one differs, every later determinate
        /// property is written without being compared. For example, if FontName matches but
        /// FontSize differs, Bold through LineSpacing are then all set.
        /// </summary>
        public bool ApplyStyle(IWidgetStyle style, bool seenChange = false)
        {
            seenChange = ApplyStyleProp(style.FontNameProp, () => FontName, x => FontName = x, seenChange);
            seenChange = ApplyStyleProp(style.FontSizeProp, () => FontSize, x => FontSize = x, seenChange);
            seenChange = ApplyStyleProp(style.BoldProp, () => Bold, x => Bold = x, seenChange);
            seenChange = ApplyStyleProp(style.ItalicProp, () => Italic, x => Italic = x, seenChange);
            seenChange = ApplyStyleProp(style.UnderlineProp, () => Underline, x => Underline = x, seenChange);
            seenChange = ApplyStyleProp(style.HorizontalAlignmentProp, () => HorizontalAlignment,
                x => HorizontalAlignment = x, seenChange);

            seenChange = ApplyStyleProp(style.BulletedListProp, () => BulletedList, x => BulletedList = x, seenChange);
            seenChange = ApplyStyleProp(style.ForeGroundFillProp, () => ForeGroundFill, x => ForeGroundFill = x, seenChange);
            seenChange = ApplyStyleProp(style.LineSpacingProp, () => LineSpacing, x => LineSpacing = x, seenChange);

            return seenChange;
        }

        /// <summary>
        /// Indeterminate properties are skipped and pass seenChange through unchanged. If a change
        /// was already seen, the value is set without a check. Otherwise it is set only when it
        /// differs from the current value, and the result reports whether it was set.
        /// </summary>
        private static bool ApplyStyleProp<T>(IStyleProp<T> styleProp, AxFunc<T> getter, Action<T> setter, bool seenChange)
        {
            if (styleProp.Indeterminate) 
                return seenChange;
            else if (seenChange)
            {
                setter(styleProp.Value);
                return true;
            }
            else if (!getter().Equals(styleProp.Value))
            {
                setter(styleProp.Value);
                return true;
            }
            else return false;
            
        }

        public bool IsEmpty()
        {
            return Text.Length == 0;
        }

        /// <summary>
        /// Adds one for the paragraph break, so "Hi" with EndsParagraph true has Length 3.
        /// </summary>
        public int Length
        {
            get { return Text.Length + (EndsParagraph ? 1 : 0); }
        }
    }
}
