/*
 * Holds a color as four byte channels (alpha, red, green, blue) behind int properties, and
 * converts it to and from a platform color, a packed 32-bit integer and an HTML hex string. Every
 * setter and factory narrows its input to a byte, so each channel always stays within 0 to 255.
 * The packed-integer methods read and write bytes through BitConverter, so FromArgb(int) and
 * ToArgb reverse each other on the same machine. Equality and hashing compare all four channels.
 */
using System;
using System.Diagnostics;
using System.Text;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
{
    static class RPColorFunctions
    {
        /// <summary>
        /// Copies each channel of the platform color into a new RPColor, one by one.
        /// </summary>
        public static RPColor ToRPColor(this AxColor color)
        {
            RPColor rp_color = new RPColor();
            rp_color.A = color.A;
            rp_color.B = color.B;
            rp_color.G = color.G;
            rp_color.R = color.R;

            return rp_color;
        }
    }


    [DebuggerDisplay("RPColor: ARBG = ({A}, {R}, {G}, {B})")]
    public struct RPColor
    {
        /// <summary>
        /// Backing bytes for the int properties; storing bytes is what keeps every channel within 0
        /// to 255.
        /// </summary>
        byte _A;
        byte _R;
        byte _G;
        byte _B;

        #region ARGB Properties
        public int A
        {
            get
            {
                return _A;
            }
            set
            {
                // The cast keeps only the low 8 bits, so in an unchecked context 256 is stored as
                // 0, 300 as 44 and -1 as 255; the same holds for R, G and B.
                _A = (byte)value;
            }
        }

        public int R
        {
            get
            {
                return _R;
            }
            set
            {
                _R = (byte)value;
            }
        }

        public int G
        {
            get
            {
                return _G;
            }
            set
            {
                _G = (byte)value;
            }
        }

        public int B
        {
            get
            {
                return _B;
            }
            set
            {
                _B = (byte)value;
            }
        }
        #endregion


        #region Factory Methods
        public static RPColor FromArgb(int a, int r, int g, int b)
        {
            RPColor rp_color = new RPColor();
            rp_color.A = (byte)a;
            rp_color.R = (byte)r;
            rp_color.G = (byte)g;
            rp_color.B = (byte)b;

            return rp_color;
        }

        public static RPColor FromArgb(int a, RPColor color)
        {
            // Keeps the red, green and blue of the given color and replaces only its alpha.
            return FromArgb(a, color.R, color.G, color.B);
        }

        public static RPColor FromArgb(int r, int g, int b)
        {
            // An alpha of 255 makes the result fully opaque.
            return FromArgb(255, r, g, b);
        }

        public static RPColor FromArgb(uint value)
        {
            // In an unchecked context the cast keeps the bit pattern, so 0xFF000000 becomes a
            // negative int and still decodes to alpha 255.
            return FromArgb((int)value);
        }

        public static RPColor FromArgb(int value)
        {
            // On a little-endian machine byte 0 is the lowest byte, so 0x80FF0000 gives A=0x80,
            // R=0xFF, G=0 and B=0.
            byte[] intBytes = BitConverter.GetBytes(value);

            RPColor rp_color = new RPColor();
            rp_color.A = intBytes[3];
            rp_color.R = intBytes[2];
            rp_color.G = intBytes[1];
            rp_color.B = intBytes[0];

            return rp_color;
        }
        #endregion

        #region ToString Methods
        public override string ToString()
        {
            return string.Format("Color(argb) = ({0}, {1}, {2}, {3})", A, R, G, B);
        }

        public string ToHtmlColor()
        {
            // A fully opaque color gives the short #RRGGBB form; any other alpha is written first,
            // so A=128, R=255, G=0, B=0 gives "#80FF0000".
            if (this.A != 255)
            {
                return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A,R, G, B);
            }
            else
            {
                return string.Format("#{0:X2}{1:X2}{2:X2}", R,G, B);
            }
        }
        #endregion

        #region ToArgb Method
        /// <summary>
        /// Provides an integer that can be used to generate this color
        /// </summary>
        /// <returns>the Int32 value of the for argb of this color.</returns>
        public int ToArgb()
        {
            // Fills the bytes in the same order that FromArgb(int) reads them, so the result
            // decodes back to the same channels.
            byte[] bytes = new byte[4];
            bytes[0] = (byte)this.B;
            bytes[1] = (byte)this.G;
            bytes[2] = (byte)this.R;
            bytes[3] = (byte)this.A;

            int intValue = BitConverter.ToInt32(bytes, 0);

            return intValue;
        }
        #endregion

        #region Equality Overrides
        public static bool operator ==(RPColor c1, RPColor c2)
        {
            return (c1.A == c2.A && c1.R == c2.R && c1.G == c2.G && c1.B == c2.B);
        }

        public static bool operator !=(RPColor c1, RPColor c2)
        {
            return !(c1 == c2);
        }

        public bool Equals(RPColor other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Any object that is not an RPColor, a boxed RPColor included, compares unequal.
            return obj is RPColor && Equals((RPColor)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Folds the channels in A, R, G, B order with the multiplier 397, so colors that
                // hold the same values in different channels usually get different hashes.
                int hashCode = A;
                hashCode = (hashCode * 397) ^ R;
                hashCode = (hashCode * 397) ^ G;
                hashCode = (hashCode * 397) ^ B;
                return hashCode;
            }
        }
        #endregion
    }
}
