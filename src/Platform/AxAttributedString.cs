using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform
{
    /// <summary>
    /// Rich text as a list of runs. A run whose EndsParagraph is set closes its paragraph; in the
    /// plain text that paragraph end is one "\n", except after the last run. Positions such as
    /// ReplaceText's count in that plain text.
    /// </summary>
    public class AxAttributedString
    {
        /// <summary>
        /// A bullet at the start of a run's text, the mark of a bulleted paragraph.
        /// </summary>
        public static readonly Regex BULLET_REGEX = new Regex("^• ");
        /// <summary>
        /// The bullets at the start of a paragraph's first run, so that Replace with "" strips them.
        /// </summary>
        public static readonly Regex BULLET_PAR_REGEX = new Regex("^(• )+");
        /// <summary>
        /// An [[expression]], as the expression evaluator finds it.
        /// </summary>
        private static readonly Regex EXPRESSION_REGEX = new Regex(@"\[\[(.*?)\]\]");

        /// <summary>
        /// Set by the document model at start-up; every TextRun.Style goes through it.
        /// </summary>
        public static IRichTextStyleRetriever StyleRetriever { get; set; }

        private readonly List<TextRun> _Runs;

        /// <summary>
        /// The runs are kept, not copied.
        /// </summary>
        public AxAttributedString(IEnumerable<TextRun> runs)
        {
            _Runs = new List<TextRun>(runs);
        }

        public AxAttributedString(TextRun run)
        {
            _Runs = new List<TextRun> { run };
        }

        /// <summary>
        /// One default run per line, each ending a paragraph: "a\nb" gives runs "a" and "b".
        /// </summary>
        public AxAttributedString(string text) : this(TextRun.GetDefaultTextRun())
        {
            PlainText = text;
        }

        public IEnumerable<TextRun> Runs
        {
            get { return _Runs; }
        }

        /// <summary>
        /// The runs grouped by paragraph. Runs after the last paragraph end form a final paragraph.
        /// </summary>
        public IEnumerable<List<TextRun>> Paragraphs
        {
            get
            {
                var paragraphs = new List<List<TextRun>>();
                var paragraph = new List<TextRun>();
                foreach (var run in _Runs)
                {
                    paragraph.Add(run);
                    if (run.EndsParagraph)
                    {
                        paragraphs.Add(paragraph);
                        paragraph = new List<TextRun>();
                    }
                }
                if (paragraph.Count > 0)
                    paragraphs.Add(paragraph);
                return paragraphs;
            }
        }

        /// <summary>
        /// The text with "\n" between paragraphs. Setting it keeps the first run's formatting: each
        /// line becomes a copy of that run, ending a paragraph.
        /// </summary>
        public string PlainText
        {
            get
            {
                var text = new StringBuilder();
                for (int i = 0; i < _Runs.Count; i++)
                {
                    text.Append(_Runs[i].Text);
                    if (_Runs[i].EndsParagraph && i < _Runs.Count - 1)
                        text.Append('\n');
                }
                return text.ToString();
            }
            set
            {
                TextRun styleRun = _Runs[0];
                _Runs.Clear();
                foreach (var line in value.Split('\n'))
                {
                    TextRun run = styleRun.Clone();
                    run.Text = line;
                    run.EndsParagraph = true;
                    _Runs.Add(run);
                }
            }
        }

        public int TextLength
        {
            get { return PlainText.Length; }
        }

        /// <summary>
        /// True when no run has text, however many paragraphs there are.
        /// </summary>
        public bool IsEmpty()
        {
            return _Runs.All(r => r.IsEmpty());
        }

        /// <summary>
        /// Copies every run, so the copy can be changed without touching this string.
        /// </summary>
        public AxAttributedString Clone()
        {
            return new AxAttributedString(_Runs.Select(r => r.Clone()));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AxAttributedString, false);
        }

        public bool Equals(AxAttributedString other, bool ignoreColor = false)
        {
            if (other == null || other._Runs.Count != _Runs.Count)
                return false;
            for (int i = 0; i < _Runs.Count; i++)
            {
                if (!_Runs[i].Equals(other._Runs[i], ignoreColor))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Equal strings, with or without colours, have the same plain text.
        /// </summary>
        public override int GetHashCode()
        {
            return PlainText.GetHashCode();
        }

        /// <summary>
        /// Removes every return from the run texts and every paragraph end but the last run's,
        /// leaving one paragraph.
        /// </summary>
        public void StripNewlines()
        {
            for (int i = 0; i < _Runs.Count; i++)
            {
                _Runs[i].Text = _Runs[i].Text.Replace("\r", "").Replace("\n", "");
                if (i < _Runs.Count - 1)
                    _Runs[i].EndsParagraph = false;
            }
        }

        public IWidgetStyle FirstRunStyle
        {
            get { return _Runs[0].Style; }
        }

        /// <summary>
        /// The first run's style, with each property that another run differs in made
        /// indeterminate. Setting it gives every run the style.
        /// </summary>
        public IWidgetStyle Style
        {
            get
            {
                IWidgetStyle style = FirstRunStyle;
                if (IsMixed(r => r.FontName)) style.FontNameProp.Indeterminate = true;
                if (IsMixed(r => r.FontSize)) style.FontSizeProp.Indeterminate = true;
                if (IsMixed(r => r.Bold)) style.BoldProp.Indeterminate = true;
                if (IsMixed(r => r.Italic)) style.ItalicProp.Indeterminate = true;
                if (IsMixed(r => r.Underline)) style.UnderlineProp.Indeterminate = true;
                if (IsMixed(r => r.ForeGroundColor)) style.ForeGroundFillProp.Indeterminate = true;
                if (IsMixed(r => r.HorizontalAlignment)) style.HorizontalAlignmentProp.Indeterminate = true;
                if (IsMixed(r => r.BulletedList)) style.BulletedListProp.Indeterminate = true;
                if (IsMixed(r => r.LineSpacing)) style.LineSpacingProp.Indeterminate = true;
                return style;
            }
            set
            {
                foreach (var run in _Runs)
                    run.Style = value;
            }
        }

        private bool IsMixed<T>(Func<TextRun, T> property)
        {
            T first = property(_Runs[0]);
            return _Runs.Any(r => !EqualityComparer<T>.Default.Equals(property(r), first));
        }

        /// <summary>
        /// Applies the determinate properties of the style to every run; true if any run changed.
        /// </summary>
        public bool ApplyStyle(IWidgetStyle style)
        {
            bool changed = false;
            foreach (var run in _Runs)
                changed |= run.ApplyStyle(style);
            return changed;
        }

        /// <summary>
        /// True when the runs do not all have the same horizontal alignment.
        /// </summary>
        public bool IndeterminateAlignment
        {
            get { return IsMixed(r => r.HorizontalAlignment); }
        }

        /// <summary>
        /// The number of lines in the plain text, one per paragraph.
        /// </summary>
        public int GetNumberLines()
        {
            return PlainText.Split('\n').Length;
        }

        /// <summary>
        /// Marks the runs of each paragraph as bulleted when its first run starts with a bullet,
        /// and as not bulleted otherwise.
        /// </summary>
        public void FixBulletedListAttributes()
        {
            foreach (var paragraph in Paragraphs)
            {
                bool bulleted = BULLET_REGEX.IsMatch(paragraph[0].Text);
                foreach (var run in paragraph)
                    run.BulletedList = bulleted;
            }
        }

        /// <summary>
        /// Replaces every occurrence of oldValue in the plain text, also where it spans runs.
        /// </summary>
        public void Replace(string oldValue, string newValue)
        {
            string text = PlainText;
            var starts = new List<int>();
            for (int i = text.IndexOf(oldValue, StringComparison.Ordinal); i >= 0;
                    i = text.IndexOf(oldValue, i + oldValue.Length, StringComparison.Ordinal))
                starts.Add(i);
            // From the end, so the earlier positions stay valid.
            for (int i = starts.Count - 1; i >= 0; i--)
                ReplaceText(starts[i], oldValue.Length, newValue);
        }

        /// <summary>
        /// Replaces length characters of the plain text from start. The new text goes into the run
        /// holding start, in its formatting; a removed paragraph end joins two paragraphs.
        /// </summary>
        public void ReplaceText(int start, int length, string text)
        {
            int end = start + length;
            int offset = 0;
            TextRun target = null;
            int targetIndex = 0;
            foreach (var run in _Runs)
            {
                int runEnd = offset + run.Text.Length;
                int next = runEnd + (run.EndsParagraph ? 1 : 0);
                if (target == null && start <= runEnd)
                {
                    target = run;
                    targetIndex = start - offset;
                }
                int from = Math.Max(start, offset);
                int to = Math.Min(end, runEnd);
                if (to > from)
                    run.Text = run.Text.Remove(from - offset, to - from);
                if (run.EndsParagraph && start <= runEnd && runEnd < end)
                    run.EndsParagraph = false;
                offset = next;
            }
            target.Text = target.Text.Insert(targetIndex, text);
        }

        /// <summary>
        /// Moves each [[expression]] that spans several runs into the run where it starts, so it
        /// can be read or rewritten one run at a time. Runs left without text are removed, unless
        /// they end a paragraph.
        /// </summary>
        public void CleanExpressions()
        {
            var emptied = new List<TextRun>();
            foreach (Match m in EXPRESSION_REGEX.Matches(PlainText))
            {
                int offset = 0;
                TextRun owner = null;
                int missing = 0;
                foreach (var run in _Runs)
                {
                    if (owner == null)
                    {
                        if (m.Index < offset + run.Text.Length)
                        {
                            owner = run;
                            missing = m.Index + m.Length - (offset + run.Text.Length);
                        }
                    }
                    else if (missing > 0)
                    {
                        int take = Math.Min(missing, run.Text.Length);
                        owner.Text += run.Text.Substring(0, take);
                        run.Text = run.Text.Substring(take);
                        missing -= take;
                        if (run.Text.Length == 0 && !run.EndsParagraph)
                            emptied.Add(run);
                    }
                    offset += run.Text.Length + (run.EndsParagraph ? 1 : 0);
                }
            }
            _Runs.RemoveAll(r => emptied.Any(e => ReferenceEquals(e, r)));
        }
    }
}
