using System.Collections.Generic;
using System.Text;
using Quaratia.Linq.Collections;

namespace Quaratia.Platform
{
    public enum ReadingDirection
    {
        LeftToRight,
        RightToLeft
    }

    /// <summary>
    /// String helpers for text direction and line ends. A soft return is "\n", the single
    /// character that ends a paragraph in an attributed string; a hard return is "\r\n".
    /// </summary>
    internal static class ReadingDirectionFunctions
    {
        /// <summary>
        /// The direction of a letter, or null for anything else (digits, spaces, punctuation).
        /// Letters of the Hebrew, Arabic and other right-to-left blocks read right to left.
        /// </summary>
        private static ReadingDirection? GetDirection(char c)
        {
            if (!char.IsLetter(c))
                return null;
            bool rightToLeft = (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF')
                    || (c >= '\uFE70' && c <= '\uFEFF');
            return rightToLeft ? ReadingDirection.RightToLeft : ReadingDirection.LeftToRight;
        }

        /// <summary>
        /// The direction of the first letter, or null when the text has no letter.
        /// </summary>
        public static ReadingDirection? DetectStartingDirection(this string text)
        {
            foreach (char c in text)
            {
                var dir = GetDirection(c);
                if (dir.HasValue)
                    return dir;
            }
            return null;
        }

        /// <summary>
        /// Cuts the text where the direction of its letters changes. Other characters stay with
        /// the piece they are in, and leading ones with the first letter's piece. Text without
        /// letters, "" included, gives one left-to-right piece.
        /// </summary>
        public static IEnumerable<AxPair<string, ReadingDirection>> SplitByReadingDirection(this string text)
        {
            var pieces = new List<AxPair<string, ReadingDirection>>();
            ReadingDirection current = text.DetectStartingDirection() ?? ReadingDirection.LeftToRight;
            var piece = new StringBuilder();
            foreach (char c in text)
            {
                var dir = GetDirection(c);
                if (dir.HasValue && dir.Value != current)
                {
                    pieces.Add(new AxPair<string, ReadingDirection>(piece.ToString(), current));
                    piece.Length = 0;
                    current = dir.Value;
                }
                piece.Append(c);
            }
            pieces.Add(new AxPair<string, ReadingDirection>(piece.ToString(), current));
            return pieces;
        }

        /// <summary>
        /// "a\r\nb" gives "a\nb".
        /// </summary>
        public static string ToSoftReturns(this string text)
        {
            return text.Replace("\r\n", "\n");
        }

        /// <summary>
        /// "a\nb" and "a\r\nb" both give "a\r\nb".
        /// </summary>
        public static string ToHardReturns(this string text)
        {
            return text.ToSoftReturns().Replace("\n", "\r\n");
        }
    }
}
