using System.Collections.Generic;

namespace Quaratia.Platform
{
    internal static class TextRunFunctions
    {
        /// <summary>
        /// Joins each run into the one before it when that run does not end a paragraph and has
        /// the same style, so "a" and "b" in one font become "ab". The joined runs are changed in
        /// place, not copied.
        /// </summary>
        public static List<TextRun> CombineSimilarRuns(IEnumerable<TextRun> runs)
        {
            var combined = new List<TextRun>();
            foreach (var run in runs)
            {
                TextRun last = combined.Count > 0 ? combined[combined.Count - 1] : null;
                if (last != null && !last.EndsParagraph && last.MatchesStyleOf(run))
                {
                    last.Text += run.Text;
                    last.EndsParagraph = run.EndsParagraph;
                }
                else
                    combined.Add(run);
            }
            return combined;
        }
    }
}
