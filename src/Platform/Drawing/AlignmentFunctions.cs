/*
 * Converts between AxStringAlignment, its names and the two axes of AxContentAlignment. A content
 * alignment names a row (top, middle or bottom) and a column (left, center or right).
 * GetVerticalStringAlignment reads the row and GetHorizontalStringAlignment reads the column, each
 * mapping the first position to Near, the middle to Center and the last to Far. The overloads
 * taking an AxStringAlignment return their argument unchanged. Input outside the handled values
 * throws instead of falling back to a default.
 */
using Quaratia.Platform.Drawing;

using System;
using System.Windows.Forms;
using System.Windows.Media;

namespace Quaratia.Platform.Drawing {
    internal static class AlignmentFunctions {
        public static AxStringAlignment GetStringAlignment(AxStringAlignment h) {
            return h;
        }
        /// <summary>
        /// The match is exact and case-sensitive, so "center" or a null string reaches the default
        /// branch and throws.
        /// </summary>
        public static AxStringAlignment GetStringAlignment(string s) {
            switch (s) {
                case "Center":
                    return AxStringAlignment.Center;
                case "Far":
                    return AxStringAlignment.Far;
                case "Near":
                    return AxStringAlignment.Near;
                default:
                    throw new Exception("Should never get here.");
            }
        }
        /// <summary>
        /// Inverse of the string overload; only the three named members are handled.
        /// </summary>
        public static string GetString(AxStringAlignment s) {
            switch (s) {
                case AxStringAlignment.Near:
                    return "Near";
                case AxStringAlignment.Center:
                    return "Center";
                case AxStringAlignment.Far:
                    return "Far";
            }
            throw new Exception("Should never get here.");
        }
        public static AxStringAlignment GetHorizontalAlignment(AxStringAlignment a) {
            return a;
        }
        /// <summary>
        /// Example: BottomCenter is in the bottom row, so it gives Far.
        /// </summary>
        public static AxStringAlignment GetVerticalStringAlignment(AxContentAlignment a) {
            switch (a) {
                case AxContentAlignment.TopLeft:
                case AxContentAlignment.TopCenter:
                case AxContentAlignment.TopRight:
                    return AxStringAlignment.Near;
                case AxContentAlignment.MiddleLeft:
                case AxContentAlignment.MiddleCenter:
                case AxContentAlignment.MiddleRight:
                    return AxStringAlignment.Center;
                case AxContentAlignment.BottomLeft:
                case AxContentAlignment.BottomCenter:
                case AxContentAlignment.BottomRight:
                    return AxStringAlignment.Far;
            }
            // Reached only for a value that is none of the nine named members, such as an integer
            // cast to the enum.
            throw new InvalidOperationException("We will never get here");
        }
        /// <summary>
        /// Example: BottomCenter is in the center column, so it gives Center; together with the
        /// vertical method, every named content alignment splits into a horizontal and a vertical
        /// pair.
        /// </summary>
        public static AxStringAlignment GetHorizontalStringAlignment(AxContentAlignment a) {
            switch (a) {
                case AxContentAlignment.TopLeft:
                case AxContentAlignment.MiddleLeft:
                case AxContentAlignment.BottomLeft:
                    return AxStringAlignment.Near;
                case AxContentAlignment.TopCenter:
                case AxContentAlignment.MiddleCenter:
                case AxContentAlignment.BottomCenter:
                    return AxStringAlignment.Center;
                case AxContentAlignment.TopRight:
                case AxContentAlignment.MiddleRight:
                case AxContentAlignment.BottomRight:
                    return AxStringAlignment.Far;
            }
            throw new InvalidOperationException("We will never get here");
        }
    }
}
