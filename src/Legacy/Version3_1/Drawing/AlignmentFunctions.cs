/*
 * Converts alignment values between the Windows Forms HorizontalAlignment and ContentAlignment
 * enums, the System.Drawing StringAlignment enum, and the names "Near", "Center" and "Far". Each
 * method is a stateless static switch, so calls can come in any order. The HorizontalAlignment
 * overload and GetHorizontalAlignment reverse each other, as do the string overload and GetString,
 * so a value survives a round trip. The two ContentAlignment methods split one nine-way value into
 * a vertical and a horizontal StringAlignment. Any value outside the listed cases throws rather
 * than falling back to a default.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quaratia.Legacy.Version3_1.Drawing
{
    class AlignmentFunctions
    {
        /// <summary>
        /// The private constructor stops the class from being instantiated, since every member is
        /// static.
        /// </summary>
        private AlignmentFunctions() { }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static StringAlignment GetStringAlignment(HorizontalAlignment h)
        {
            // Left maps to Near and Right to Far, while Center stays Center.
            switch (h)
            {
                case HorizontalAlignment.Center:
                    return StringAlignment.Center;

                case HorizontalAlignment.Right:
                    return StringAlignment.Far;

                case HorizontalAlignment.Left:
                    return StringAlignment.Near;

                default:
                    // Reached only when an integer cast to HorizontalAlignment names none of its
                    // three members.
                    throw new InvalidOperationException("never will get here");
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static StringAlignment GetStringAlignment(string s)
        {
            // Matching is exact and case-sensitive, so "center" or " Center" throws, and a null
            // string also falls to default.
            switch (s)
            {
                case "Center":
                    return StringAlignment.Center;

                case "Far":
                    return StringAlignment.Far;

                case "Near":
                    return StringAlignment.Near;

                default:
                    throw new Exception("Should never get here.");
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static string GetString(StringAlignment s)
        {
            // Returns exactly the names the string overload accepts, so
            // GetStringAlignment(GetString(x)) gives back x.
            switch (s)
            {
                case StringAlignment.Near:
                    return "Near";

                case StringAlignment.Center:
                    return "Center";

                case StringAlignment.Far:
                    return "Far";
                default:
                    throw new Exception("Should never get here.");
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static HorizontalAlignment GetHorizontalAlignment(StringAlignment a)
        {
            // Reverses the first overload, so Near gives Left and Far gives Right.
            switch (a)
            {
                case StringAlignment.Near:
                    return HorizontalAlignment.Left;

                case StringAlignment.Center:
                    return HorizontalAlignment.Center;

                case StringAlignment.Far:
                    return HorizontalAlignment.Right;
            }

            throw new InvalidOperationException("We will never get here");
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static StringAlignment GetVerticalStringAlignment(ContentAlignment a)
        {
            // Takes the row of the content alignment, so MiddleRight returns Center.
            switch (a)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return StringAlignment.Near;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
            }
            throw new InvalidOperationException("We will never get here");
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static StringAlignment GetHorizontalStringAlignment(ContentAlignment a)
        {
            // Takes the column, so MiddleRight returns Far, which pairs with Center from
            // GetVerticalStringAlignment.
            switch (a)
            {
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;

                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    return StringAlignment.Center;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    return StringAlignment.Near;
            }
            // Zero, or ContentAlignment values combined with bitwise or, match no single case and
            // end here.
            throw new InvalidOperationException("We will never get here");
        }
    }
}
