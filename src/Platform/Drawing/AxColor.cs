/*
 * Stores a colour as one packed 32-bit ARGB integer, with alpha in the top byte and blue in the
 * lowest, and reads each channel back by shifting and truncating to a byte. Every FromArgb
 * overload ends in the private constructor, either with a packed value or after masking and
 * shifting four components, and GetSaturatedColor builds its result the same way. Equality and
 * hashing use the packed integer alone, and the named colours are fixed packed constants built
 * through Named.
 */
using System;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// default(AxColor) packs 0, so all four channels read 0 and it does not equal Black, whose
    /// alpha is 255.
    /// </summary>
    public struct AxColor
    {
        /// <summary>
        /// Bits 24 to 31 hold alpha, 16 to 23 red, 8 to 15 green and 0 to 7 blue; any alpha of 128
        /// or more makes the int negative.
        /// </summary>
        readonly int _Argb;

        /// <summary>
        /// Private, so every colour comes from FromArgb or Named.
        /// </summary>
        AxColor(int argb)
        {
            _Argb = argb;
        }

        /// <summary>
        /// Shifting a negative value fills the top with ones, but the byte cast keeps only the low
        /// eight bits; 0xFF000000 &gt;&gt; 24 is -1, which casts to 255.
        /// </summary>
        public byte A { get { return (byte)(_Argb >> 24); } }
        /// <summary>
        /// For 0xFF336699, &gt;&gt; 16 gives 0xFFFFFF33 as an int, and the cast leaves 0x33.
        /// </summary>
        public byte R { get { return (byte)(_Argb >> 16); } }
        public byte G { get { return (byte)(_Argb >> 8); } }
        /// <summary>
        /// Blue needs no shift; the cast alone keeps the low byte.
        /// </summary>
        public byte B { get { return (byte)_Argb; } }

        /// <summary>
        /// Each component keeps only its low byte, so 256 reads as 0.
        /// </summary>
        public static AxColor FromArgb(int alpha, int red, int green, int blue)
        {
            // Example: FromArgb(255, 256, -1, 10) masks to 255, 0, 255 and 10, since a negative
            // component keeps its two's-complement low byte. Shifting alpha into the top bit gives
            // a negative int, and shifts never throw on overflow.
            return new AxColor((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        }

        public static AxColor FromArgb(int red, int green, int blue)
        {
            // Alpha is fixed at 255, so the result is opaque.
            return FromArgb(255, red, green, blue);
        }

        /// <summary>
        /// The base colour with its alpha replaced.
        /// </summary>
        public static AxColor FromArgb(int alpha, AxColor baseColor)
        {
            // Only alpha changes; R, G and B are already bytes, so masking leaves them as they
            // are.
            return FromArgb(alpha, baseColor.R, baseColor.G, baseColor.B);
        }

        /// <summary>
        /// Packed as 0xAARRGGBB, the same form ToArgb gives back.
        /// </summary>
        public static AxColor FromArgb(int argb)
        {
            // No masking is done, since every int is a valid packing.
            return new AxColor(argb);
        }

        /// <summary>
        /// FromArgb(int) takes this value back and rebuilds an equal colour.
        /// </summary>
        public int ToArgb()
        {
            return _Argb;
        }

        /// <summary>
        /// Moves each channel between the colour's grey (Rec. 601 luma) and itself: 0 gives the
        /// grey, 1 the colour unchanged, and values above 1 push it further out. Alpha is kept.
        /// </summary>
        public AxColor GetSaturatedColor(float saturation)
        {
            // Weighted grey of the three channels; for pure red (255, 0, 0) it is 0.299 * 255 =
            // 76.245.
            float grey = 0.299f * R + 0.587f * G + 0.114f * B;
            // Example continued: at saturation 0.5, red becomes 76.245 + 178.755 * 0.5 = 165.62,
            // rounded to 166, and green and blue become 76.245 - 76.245 * 0.5 = 38.12, rounded to
            // 38.
            return FromArgb(A, Saturate(R, grey, saturation), Saturate(G, grey, saturation), Saturate(B, grey, saturation));
        }

        static int Saturate(byte channel, float grey, float saturation)
        {
            // Clamps to 0 to 255 before rounding, so a saturation above 1 or below 0 cannot leave
            // the byte range; at saturation 2, red gives 433.755, which clamps to 255. Math.Round
            // sends an exact .5 to the even integer.
            return (int)Math.Round(Math.Max(0, Math.Min(255, grey + (channel - grey) * saturation)));
        }

        public static bool operator ==(AxColor c1, AxColor c2)
        {
            // Compares the packed int, so two colours are equal only when all four channels match,
            // alpha included.
            return c1._Argb == c2._Argb;
        }

        public static bool operator !=(AxColor c1, AxColor c2)
        {
            return c1._Argb != c2._Argb;
        }

        public override bool Equals(object obj)
        {
            // A boxed AxColor compares by its packed value; null or any other type is unequal.
            return obj is AxColor && (AxColor)obj == this;
        }

        public override int GetHashCode()
        {
            // The packed value itself is the hash, so equal colours always hash alike.
            return _Argb;
        }

        static AxColor Named(uint argb)
        {
            // A hex literal above int.MaxValue is a uint in C#; unchecked keeps its 32 bits as a
            // negative int, where a checked cast would throw OverflowException.
            return new AxColor(unchecked((int)argb));
        }

        /// <summary>
        /// Alpha 0 with all colour channels at 255, so Transparent is not equal to White even
        /// though R, G and B match.
        /// </summary>
        public static readonly AxColor Transparent = Named(0x00FFFFFF);
        /// <summary>
        /// Static readonly fields are set once when the type is initialized; they are not
        /// constants, so they cannot serve as a switch case or a default parameter value.
        /// </summary>
        public static readonly AxColor AliceBlue = Named(0xFFF0F8FF);
        public static readonly AxColor AntiqueWhite = Named(0xFFFAEBD7);
        public static readonly AxColor Aqua = Named(0xFF00FFFF);
        public static readonly AxColor Aquamarine = Named(0xFF7FFFD4);
        public static readonly AxColor Azure = Named(0xFFF0FFFF);
        public static readonly AxColor Beige = Named(0xFFF5F5DC);
        public static readonly AxColor Bisque = Named(0xFFFFE4C4);
        public static readonly AxColor Black = Named(0xFF000000);
        public static readonly AxColor BlanchedAlmond = Named(0xFFFFEBCD);
        public static readonly AxColor Blue = Named(0xFF0000FF);
        public static readonly AxColor BlueViolet = Named(0xFF8A2BE2);
        public static readonly AxColor Brown = Named(0xFFA52A2A);
        public static readonly AxColor BurlyWood = Named(0xFFDEB887);
        public static readonly AxColor CadetBlue = Named(0xFF5F9EA0);
        public static readonly AxColor Chartreuse = Named(0xFF7FFF00);
        public static readonly AxColor Chocolate = Named(0xFFD2691E);
        public static readonly AxColor Coral = Named(0xFFFF7F50);
        public static readonly AxColor CornflowerBlue = Named(0xFF6495ED);
        public static readonly AxColor Cornsilk = Named(0xFFFFF8DC);
        public static readonly AxColor Crimson = Named(0xFFDC143C);
        /// <summary>
        /// Cyan has the same packed value as Aqua, so the two compare equal and hash alike.
        /// </summary>
        public static readonly AxColor Cyan = Named(0xFF00FFFF);
        public static readonly AxColor DarkBlue = Named(0xFF00008B);
        public static readonly AxColor DarkCyan = Named(0xFF008B8B);
        public static readonly AxColor DarkGoldenrod = Named(0xFFB8860B);
        public static readonly AxColor DarkGray = Named(0xFFA9A9A9);
        public static readonly AxColor DarkGreen = Named(0xFF006400);
        public static readonly AxColor DarkKhaki = Named(0xFFBDB76B);
        public static readonly AxColor DarkMagenta = Named(0xFF8B008B);
        public static readonly AxColor DarkOliveGreen = Named(0xFF556B2F);
        public static readonly AxColor DarkOrange = Named(0xFFFF8C00);
        public static readonly AxColor DarkOrchid = Named(0xFF9932CC);
        public static readonly AxColor DarkRed = Named(0xFF8B0000);
        public static readonly AxColor DarkSalmon = Named(0xFFE9967A);
        public static readonly AxColor DarkSeaGreen = Named(0xFF8FBC8F);
        public static readonly AxColor DarkSlateBlue = Named(0xFF483D8B);
        public static readonly AxColor DarkSlateGray = Named(0xFF2F4F4F);
        public static readonly AxColor DarkTurquoise = Named(0xFF00CED1);
        public static readonly AxColor DarkViolet = Named(0xFF9400D3);
        public static readonly AxColor DeepPink = Named(0xFFFF1493);
        public static readonly AxColor DeepSkyBlue = Named(0xFF00BFFF);
        public static readonly AxColor DimGray = Named(0xFF696969);
        public static readonly AxColor DodgerBlue = Named(0xFF1E90FF);
        public static readonly AxColor Firebrick = Named(0xFFB22222);
        public static readonly AxColor FloralWhite = Named(0xFFFFFAF0);
        public static readonly AxColor ForestGreen = Named(0xFF228B22);
        public static readonly AxColor Fuchsia = Named(0xFFFF00FF);
        public static readonly AxColor Gainsboro = Named(0xFFDCDCDC);
        public static readonly AxColor GhostWhite = Named(0xFFF8F8FF);
        public static readonly AxColor Gold = Named(0xFFFFD700);
        public static readonly AxColor Goldenrod = Named(0xFFDAA520);
        public static readonly AxColor Gray = Named(0xFF808080);
        public static readonly AxColor Green = Named(0xFF008000);
        public static readonly AxColor GreenYellow = Named(0xFFADFF2F);
        public static readonly AxColor Honeydew = Named(0xFFF0FFF0);
        public static readonly AxColor HotPink = Named(0xFFFF69B4);
        public static readonly AxColor IndianRed = Named(0xFFCD5C5C);
        public static readonly AxColor Indigo = Named(0xFF4B0082);
        public static readonly AxColor Ivory = Named(0xFFFFFFF0);
        public static readonly AxColor Khaki = Named(0xFFF0E68C);
        public static readonly AxColor Lavender = Named(0xFFE6E6FA);
        public static readonly AxColor LavenderBlush = Named(0xFFFFF0F5);
        public static readonly AxColor LawnGreen = Named(0xFF7CFC00);
        public static readonly AxColor LemonChiffon = Named(0xFFFFFACD);
        public static readonly AxColor LightBlue = Named(0xFFADD8E6);
        public static readonly AxColor LightCoral = Named(0xFFF08080);
        public static readonly AxColor LightCyan = Named(0xFFE0FFFF);
        public static readonly AxColor LightGoldenrodYellow = Named(0xFFFAFAD2);
        public static readonly AxColor LightGray = Named(0xFFD3D3D3);
        public static readonly AxColor LightGreen = Named(0xFF90EE90);
        public static readonly AxColor LightPink = Named(0xFFFFB6C1);
        public static readonly AxColor LightSalmon = Named(0xFFFFA07A);
        public static readonly AxColor LightSeaGreen = Named(0xFF20B2AA);
        public static readonly AxColor LightSkyBlue = Named(0xFF87CEFA);
        public static readonly AxColor LightSlateGray = Named(0xFF778899);
        public static readonly AxColor LightSteelBlue = Named(0xFFB0C4DE);
        public static readonly AxColor LightYellow = Named(0xFFFFFFE0);
        public static readonly AxColor Lime = Named(0xFF00FF00);
        public static readonly AxColor LimeGreen = Named(0xFF32CD32);
        public static readonly AxColor Linen = Named(0xFFFAF0E6);
        /// <summary>
        /// Magenta equals Fuchsia by value.
        /// </summary>
        public static readonly AxColor Magenta = Named(0xFFFF00FF);
        public static readonly AxColor Maroon = Named(0xFF800000);
        public static readonly AxColor MediumAquamarine = Named(0xFF66CDAA);
        public static readonly AxColor MediumBlue = Named(0xFF0000CD);
        public static readonly AxColor MediumOrchid = Named(0xFFBA55D3);
        public static readonly AxColor MediumPurple = Named(0xFF9370DB);
        public static readonly AxColor MediumSeaGreen = Named(0xFF3CB371);
        public static readonly AxColor MediumSlateBlue = Named(0xFF7B68EE);
        public static readonly AxColor MediumSpringGreen = Named(0xFF00FA9A);
        public static readonly AxColor MediumTurquoise = Named(0xFF48D1CC);
        public static readonly AxColor MediumVioletRed = Named(0xFFC71585);
        public static readonly AxColor MidnightBlue = Named(0xFF191970);
        public static readonly AxColor MintCream = Named(0xFFF5FFFA);
        public static readonly AxColor MistyRose = Named(0xFFFFE4E1);
        public static readonly AxColor Moccasin = Named(0xFFFFE4B5);
        public static readonly AxColor NavajoWhite = Named(0xFFFFDEAD);
        public static readonly AxColor Navy = Named(0xFF000080);
        public static readonly AxColor OldLace = Named(0xFFFDF5E6);
        public static readonly AxColor Olive = Named(0xFF808000);
        public static readonly AxColor OliveDrab = Named(0xFF6B8E23);
        public static readonly AxColor Orange = Named(0xFFFFA500);
        public static readonly AxColor OrangeRed = Named(0xFFFF4500);
        public static readonly AxColor Orchid = Named(0xFFDA70D6);
        public static readonly AxColor PaleGoldenrod = Named(0xFFEEE8AA);
        public static readonly AxColor PaleGreen = Named(0xFF98FB98);
        public static readonly AxColor PaleTurquoise = Named(0xFFAFEEEE);
        public static readonly AxColor PaleVioletRed = Named(0xFFDB7093);
        public static readonly AxColor PapayaWhip = Named(0xFFFFEFD5);
        public static readonly AxColor PeachPuff = Named(0xFFFFDAB9);
        public static readonly AxColor Peru = Named(0xFFCD853F);
        public static readonly AxColor Pink = Named(0xFFFFC0CB);
        public static readonly AxColor Plum = Named(0xFFDDA0DD);
        public static readonly AxColor PowderBlue = Named(0xFFB0E0E6);
        public static readonly AxColor Purple = Named(0xFF800080);
        public static readonly AxColor Red = Named(0xFFFF0000);
        public static readonly AxColor RosyBrown = Named(0xFFBC8F8F);
        public static readonly AxColor RoyalBlue = Named(0xFF4169E1);
        public static readonly AxColor SaddleBrown = Named(0xFF8B4513);
        public static readonly AxColor Salmon = Named(0xFFFA8072);
        public static readonly AxColor SandyBrown = Named(0xFFF4A460);
        public static readonly AxColor SeaGreen = Named(0xFF2E8B57);
        public static readonly AxColor SeaShell = Named(0xFFFFF5EE);
        public static readonly AxColor Sienna = Named(0xFFA0522D);
        public static readonly AxColor Silver = Named(0xFFC0C0C0);
        public static readonly AxColor SkyBlue = Named(0xFF87CEEB);
        public static readonly AxColor SlateBlue = Named(0xFF6A5ACD);
        public static readonly AxColor SlateGray = Named(0xFF708090);
        public static readonly AxColor Snow = Named(0xFFFFFAFA);
        public static readonly AxColor SpringGreen = Named(0xFF00FF7F);
        public static readonly AxColor SteelBlue = Named(0xFF4682B4);
        public static readonly AxColor Tan = Named(0xFFD2B48C);
        public static readonly AxColor Teal = Named(0xFF008080);
        public static readonly AxColor Thistle = Named(0xFFD8BFD8);
        public static readonly AxColor Tomato = Named(0xFFFF6347);
        public static readonly AxColor Turquoise = Named(0xFF40E0D0);
        public static readonly AxColor Violet = Named(0xFFEE82EE);
        public static readonly AxColor Wheat = Named(0xFFF5DEB3);
        /// <summary>
        /// Opaque with every channel at 255; FromArgb(255, 255, 255) builds an equal value.
        /// </summary>
        public static readonly AxColor White = Named(0xFFFFFFFF);
        public static readonly AxColor WhiteSmoke = Named(0xFFF5F5F5);
        public static readonly AxColor Yellow = Named(0xFFFFFF00);
        /// <summary>
        /// Like every named colour here except Transparent, YellowGreen has alpha 0xFF.
        /// </summary>
        public static readonly AxColor YellowGreen = Named(0xFF9ACD32);
    }
}
