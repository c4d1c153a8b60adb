namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Represents the set of brushes
    /// </summary>
    static class AxBrushes
    {
        /// <summary>
        /// Transparent
        /// </summary>
        public static AxSolidBrush Transparent { get { return new AxSolidBrush(AxColor.Transparent); } }
        /// <summary>
        /// AliceBlue
        /// </summary>
        public static AxSolidBrush AliceBlue { get { return new AxSolidBrush(AxColor.AliceBlue); } }
        /// <summary>
        /// AntiqueWhite
        /// </summary>
        public static AxSolidBrush AntiqueWhite { get { return new AxSolidBrush(AxColor.AntiqueWhite); } }
        /// <summary>
        /// Aqua
        /// </summary>
        public static AxSolidBrush Aqua { get { return new AxSolidBrush(AxColor.Aqua); } }
        /// <summary>
        /// Aquamarine
        /// </summary>
        public static AxSolidBrush Aquamarine { get { return new AxSolidBrush(AxColor.Aquamarine); } }
        /// <summary>
        /// Azure
        /// </summary>
        public static AxSolidBrush Azure { get { return new AxSolidBrush(AxColor.Azure); } }
        /// <summary>
        /// Beige
        /// </summary>
        public static AxSolidBrush Beige { get { return new AxSolidBrush(AxColor.Beige); } }
        /// <summary>
        /// Bisque
        /// </summary>
        public static AxSolidBrush Bisque { get { return new AxSolidBrush(AxColor.Bisque); } }
        /// <summary>
        /// Black
        /// </summary>
        public static AxSolidBrush Black { get { return new AxSolidBrush(AxColor.Black); } }
        /// <summary>
        /// BlanchedAlmond
        /// </summary>
        public static AxSolidBrush BlanchedAlmond { get { return new AxSolidBrush(AxColor.BlanchedAlmond); } }
        /// <summary>
        /// Blue
        /// </summary>
        public static AxSolidBrush Blue { get { return new AxSolidBrush(AxColor.Blue); } }
        /// <summary>
        /// BlueViolet
        /// </summary>
        public static AxSolidBrush BlueViolet { get { return new AxSolidBrush(AxColor.BlueViolet); } }
        /// <summary>
        /// Brown
        /// </summary>
        public static AxSolidBrush Brown { get { return new AxSolidBrush(AxColor.Brown); } }
        /// <summary>
        /// BurlyWood
        /// </summary>
        public static AxSolidBrush BurlyWood { get { return new AxSolidBrush(AxColor.BurlyWood); } }
        /// <summary>
        /// CadetBlue
        /// </summary>
        public static AxSolidBrush CadetBlue { get { return new AxSolidBrush(AxColor.CadetBlue); } }
        /// <summary>
        /// Chartreuse
        /// </summary>
        public static AxSolidBrush Chartreuse { get { return new AxSolidBrush(AxColor.Chartreuse); } }
        /// <summary>
        /// Chocolate
        /// </summary>
        public static AxSolidBrush Chocolate { get { return new AxSolidBrush(AxColor.Chocolate); } }
        /// <summary>
        /// Coral
        /// </summary>
        public static AxSolidBrush Coral { get { return new AxSolidBrush(AxColor.Coral); } }
        /// <summary>
        /// CornflowerBlue
        /// </summary>
        public static AxSolidBrush CornflowerBlue { get { return new AxSolidBrush(AxColor.CornflowerBlue); } }
        /// <summary>
        /// Cornsilk
        /// </summary>
        public static AxSolidBrush Cornsilk { get { return new AxSolidBrush(AxColor.Cornsilk); } }
        /// <summary>
        /// Crimson
        /// </summary>
        public static AxSolidBrush Crimson { get { return new AxSolidBrush(AxColor.Crimson); } }
        /// <summary>
        /// Cyan
        /// </summary>
        public static AxSolidBrush Cyan { get { return new AxSolidBrush(AxColor.Cyan); } }
        /// <summary>
        /// DarkBlue
        /// </summary>
        public static AxSolidBrush DarkBlue { get { return new AxSolidBrush(AxColor.DarkBlue); } }
        /// <summary>
        /// DarkCyan
        /// </summary>
        public static AxSolidBrush DarkCyan { get { return new AxSolidBrush(AxColor.DarkCyan); } }
        /// <summary>
        /// DarkGoldenrod
        /// </summary>
        public static AxSolidBrush DarkGoldenrod { get { return new AxSolidBrush(AxColor.DarkGoldenrod); } }
        /// <summary>
        /// DarkGray
        /// </summary>
        public static AxSolidBrush DarkGray { get { return new AxSolidBrush(AxColor.DarkGray); } }
        /// <summary>
        /// DarkGreen
        /// </summary>
        public static AxSolidBrush DarkGreen { get { return new AxSolidBrush(AxColor.DarkGreen); } }
        /// <summary>
        /// DarkKhaki
        /// </summary>
        public static AxSolidBrush DarkKhaki { get { return new AxSolidBrush(AxColor.DarkKhaki); } }
        /// <summary>
        /// DarkMagenta
        /// </summary>
        public static AxSolidBrush DarkMagenta { get { return new AxSolidBrush(AxColor.DarkMagenta); } }
        /// <summary>
        /// DarkOliveGreen
        /// </summary>
        public static AxSolidBrush DarkOliveGreen { get { return new AxSolidBrush(AxColor.DarkOliveGreen); } }
        /// <summary>
        /// DarkOrange
        /// </summary>
        public static AxSolidBrush DarkOrange { get { return new AxSolidBrush(AxColor.DarkOrange); } }
        /// <summary>
        /// DarkOrchid
        /// </summary>
        public static AxSolidBrush DarkOrchid { get { return new AxSolidBrush(AxColor.DarkOrchid); } }
        /// <summary>
        /// DarkRed
        /// </summary>
        public static AxSolidBrush DarkRed { get { return new AxSolidBrush(AxColor.DarkRed); } }
        /// <summary>
        /// DarkSalmon
        /// </summary>
        public static AxSolidBrush DarkSalmon { get { return new AxSolidBrush(AxColor.DarkSalmon); } }
        /// <summary>
        /// DarkSeaGreen
        /// </summary>
        public static AxSolidBrush DarkSeaGreen { get { return new AxSolidBrush(AxColor.DarkSeaGreen); } }
        /// <summary>
        /// DarkSlateBlue
        /// </summary>
        public static AxSolidBrush DarkSlateBlue { get { return new AxSolidBrush(AxColor.DarkSlateBlue); } }
        /// <summary>
        /// DarkSlateGray
        /// </summary>
        public static AxSolidBrush DarkSlateGray { get { return new AxSolidBrush(AxColor.DarkSlateGray); } }
        /// <summary>
        /// DarkTurquoise
        /// </summary>
        public static AxSolidBrush DarkTurquoise { get { return new AxSolidBrush(AxColor.DarkTurquoise); } }
        /// <summary>
        /// DarkViolet
        /// </summary>
        public static AxSolidBrush DarkViolet { get { return new AxSolidBrush(AxColor.DarkViolet); } }
        /// <summary>
        /// DeepPink
        /// </summary>
        public static AxSolidBrush DeepPink { get { return new AxSolidBrush(AxColor.DeepPink); } }
        /// <summary>
        /// DeepSkyBlue
        /// </summary>
        public static AxSolidBrush DeepSkyBlue { get { return new AxSolidBrush(AxColor.DeepSkyBlue); } }
        /// <summary>
        /// DimGray
        /// </summary>
        public static AxSolidBrush DimGray { get { return new AxSolidBrush(AxColor.DimGray); } }
        /// <summary>
        /// DodgerBlue
        /// </summary>
        public static AxSolidBrush DodgerBlue { get { return new AxSolidBrush(AxColor.DodgerBlue); } }
        /// <summary>
        /// Firebrick
        /// </summary>
        public static AxSolidBrush Firebrick { get { return new AxSolidBrush(AxColor.Firebrick); } }
        /// <summary>
        /// FloralWhite
        /// </summary>
        public static AxSolidBrush FloralWhite { get { return new AxSolidBrush(AxColor.FloralWhite); } }
        /// <summary>
        /// ForestGreen
        /// </summary>
        public static AxSolidBrush ForestGreen { get { return new AxSolidBrush(AxColor.ForestGreen); } }
        /// <summary>
        /// Fuchsia
        /// </summary>
        public static AxSolidBrush Fuchsia { get { return new AxSolidBrush(AxColor.Fuchsia); } }
        /// <summary>
        /// Gainsboro
        /// </summary>
        public static AxSolidBrush Gainsboro { get { return new AxSolidBrush(AxColor.Gainsboro); } }
        /// <summary>
        /// GhostWhite
        /// </summary>
        public static AxSolidBrush GhostWhite { get { return new AxSolidBrush(AxColor.GhostWhite); } }
        /// <summary>
        /// Gold
        /// </summary>
        public static AxSolidBrush Gold { get { return new AxSolidBrush(AxColor.Gold); } }
        /// <summary>
        /// Goldenrod
        /// </summary>
        public static AxSolidBrush Goldenrod { get { return new AxSolidBrush(AxColor.Goldenrod); } }
        /// <summary>
        /// Gray
        /// </summary>
        public static AxSolidBrush Gray { get { return new AxSolidBrush(AxColor.Gray); } }
        /// <summary>
        /// Green
        /// </summary>
        public static AxSolidBrush Green { get { return new AxSolidBrush(AxColor.Green); } }
        /// <summary>
        /// GreenYellow
        /// </summary>
        public static AxSolidBrush GreenYellow { get { return new AxSolidBrush(AxColor.GreenYellow); } }
        /// <summary>
        /// Honeydew
        /// </summary>
        public static AxSolidBrush Honeydew { get { return new AxSolidBrush(AxColor.Honeydew); } }
        /// <summary>
        /// HotPink
        /// </summary>
        public static AxSolidBrush HotPink { get { return new AxSolidBrush(AxColor.HotPink); } }
        /// <summary>
        /// IndianRed
        /// </summary>
        public static AxSolidBrush IndianRed { get { return new AxSolidBrush(AxColor.IndianRed); } }
        /// <summary>
        /// Indigo
        /// </summary>
        public static AxSolidBrush Indigo { get { return new AxSolidBrush(AxColor.Indigo); } }
        /// <summary>
        /// Ivory
        /// </summary>
        public static AxSolidBrush Ivory { get { return new AxSolidBrush(AxColor.Ivory); } }
        /// <summary>
        /// Khaki
        /// </summary>
        public static AxSolidBrush Khaki { get { return new AxSolidBrush(AxColor.Khaki); } }
        /// <summary>
        /// Lavender
        /// </summary>
        public static AxSolidBrush Lavender { get { return new AxSolidBrush(AxColor.Lavender); } }
        /// <summary>
        /// LavenderBlush
        /// </summary>
        public static AxSolidBrush LavenderBlush { get { return new AxSolidBrush(AxColor.LavenderBlush); } }
        /// <summary>
        /// LawnGreen
        /// </summary>
        public static AxSolidBrush LawnGreen { get { return new AxSolidBrush(AxColor.LawnGreen); } }
        /// <summary>
        /// LemonChiffon
        /// </summary>
        public static AxSolidBrush LemonChiffon { get { return new AxSolidBrush(AxColor.LemonChiffon); } }
        /// <summary>
        /// LightBlue
        /// </summary>
        public static AxSolidBrush LightBlue { get { return new AxSolidBrush(AxColor.LightBlue); } }
        /// <summary>
        /// LightCoral
        /// </summary>
        public static AxSolidBrush LightCoral { get { return new AxSolidBrush(AxColor.LightCoral); } }
        /// <summary>
        /// LightCyan
        /// </summary>
        public static AxSolidBrush LightCyan { get { return new AxSolidBrush(AxColor.LightCyan); } }
        /// <summary>
        /// LightGoldenrodYellow
        /// </summary>
        public static AxSolidBrush LightGoldenrodYellow { get { return new AxSolidBrush(AxColor.LightGoldenrodYellow); } }
        /// <summary>
        /// LightGreen
        /// </summary>
        public static AxSolidBrush LightGreen { get { return new AxSolidBrush(AxColor.LightGreen); } }
        /// <summary>
        /// LightGray
        /// </summary>
        public static AxSolidBrush LightGray { get { return new AxSolidBrush(AxColor.LightGray); } }
        /// <summary>
        /// LightPink
        /// </summary>
        public static AxSolidBrush LightPink { get { return new AxSolidBrush(AxColor.LightPink); } }
        /// <summary>
        /// LightSalmon
        /// </summary>
        public static AxSolidBrush LightSalmon { get { return new AxSolidBrush(AxColor.LightSalmon); } }
        /// <summary>
        /// LightSeaGreen
        /// </summary>
        public static AxSolidBrush LightSeaGreen { get { return new AxSolidBrush(AxColor.LightSeaGreen); } }
        /// <summary>
        /// LightSkyBlue
        /// </summary>
        public static AxSolidBrush LightSkyBlue { get { return new AxSolidBrush(AxColor.LightSkyBlue); } }
        /// <summary>
        /// LightSlateGray
        /// </summary>
        public static AxSolidBrush LightSlateGray { get { return new AxSolidBrush(AxColor.LightSlateGray); } }
        /// <summary>
        /// LightSteelBlue
        /// </summary>
        public static AxSolidBrush LightSteelBlue { get { return new AxSolidBrush(AxColor.LightSteelBlue); } }
        /// <summary>
        /// LightYellow
        /// </summary>
        public static AxSolidBrush LightYellow { get { return new AxSolidBrush(AxColor.LightYellow); } }
        /// <summary>
        /// Lime
        /// </summary>
        public static AxSolidBrush Lime { get { return new AxSolidBrush(AxColor.Lime); } }
        /// <summary>
        /// LimeGreen
        /// </summary>
        public static AxSolidBrush LimeGreen { get { return new AxSolidBrush(AxColor.LimeGreen); } }
        /// <summary>
        /// Linen
        /// </summary>
        public static AxSolidBrush Linen { get { return new AxSolidBrush(AxColor.Linen); } }
        /// <summary>
        /// Magenta
        /// </summary>
        public static AxSolidBrush Magenta { get { return new AxSolidBrush(AxColor.Magenta); } }
        /// <summary>
        /// Maroon
        /// </summary>
        public static AxSolidBrush Maroon { get { return new AxSolidBrush(AxColor.Maroon); } }
        /// <summary>
        /// MediumAquamarine
        /// </summary>
        public static AxSolidBrush MediumAquamarine { get { return new AxSolidBrush(AxColor.MediumAquamarine); } }
        /// <summary>
        /// MediumBlue
        /// </summary>
        public static AxSolidBrush MediumBlue { get { return new AxSolidBrush(AxColor.MediumBlue); } }
        /// <summary>
        /// MediumOrchid
        /// </summary>
        public static AxSolidBrush MediumOrchid { get { return new AxSolidBrush(AxColor.MediumOrchid); } }
        /// <summary>
        /// MediumPurple
        /// </summary>
        public static AxSolidBrush MediumPurple { get { return new AxSolidBrush(AxColor.MediumPurple); } }
        /// <summary>
        /// MediumSeaGreen
        /// </summary>
        public static AxSolidBrush MediumSeaGreen { get { return new AxSolidBrush(AxColor.MediumSeaGreen); } }
        /// <summary>
        /// MediumSlateBlue
        /// </summary>
        public static AxSolidBrush MediumSlateBlue { get { return new AxSolidBrush(AxColor.MediumSlateBlue); } }
        /// <summary>
        /// MediumSpringGreen
        /// </summary>
        public static AxSolidBrush MediumSpringGreen { get { return new AxSolidBrush(AxColor.MediumSpringGreen); } }
        /// <summary>
        /// MediumTurquoise
        /// </summary>
        public static AxSolidBrush MediumTurquoise { get { return new AxSolidBrush(AxColor.MediumTurquoise); } }
        /// <summary>
        /// MediumVioletRed
        /// </summary>
        public static AxSolidBrush MediumVioletRed { get { return new AxSolidBrush(AxColor.MediumVioletRed); } }
        /// <summary>
        /// MidnightBlue
        /// </summary>
        public static AxSolidBrush MidnightBlue { get { return new AxSolidBrush(AxColor.MidnightBlue); } }
        /// <summary>
        /// MintCream
        /// </summary>
        public static AxSolidBrush MintCream { get { return new AxSolidBrush(AxColor.MintCream); } }
        /// <summary>
        /// MistyRose
        /// </summary>
        public static AxSolidBrush MistyRose { get { return new AxSolidBrush(AxColor.MistyRose); } }
        /// <summary>
        /// Moccasin
        /// </summary>
        public static AxSolidBrush Moccasin { get { return new AxSolidBrush(AxColor.Moccasin); } }
        /// <summary>
        /// NavajoWhite
        /// </summary>
        public static AxSolidBrush NavajoWhite { get { return new AxSolidBrush(AxColor.NavajoWhite); } }
        /// <summary>
        /// Navy
        /// </summary>
        public static AxSolidBrush Navy { get { return new AxSolidBrush(AxColor.Navy); } }
        /// <summary>
        /// OldLace
        /// </summary>
        public static AxSolidBrush OldLace { get { return new AxSolidBrush(AxColor.OldLace); } }
        /// <summary>
        /// Olive
        /// </summary>
        public static AxSolidBrush Olive { get { return new AxSolidBrush(AxColor.Olive); } }
        /// <summary>
        /// OliveDrab
        /// </summary>
        public static AxSolidBrush OliveDrab { get { return new AxSolidBrush(AxColor.OliveDrab); } }
        /// <summary>
        /// Orange
        /// </summary>
        public static AxSolidBrush Orange { get { return new AxSolidBrush(AxColor.Orange); } }
        /// <summary>
        /// OrangeRed
        /// </summary>
        public static AxSolidBrush OrangeRed { get { return new AxSolidBrush(AxColor.OrangeRed); } }
        /// <summary>
        /// Orchid
        /// </summary>
        public static AxSolidBrush Orchid { get { return new AxSolidBrush(AxColor.Orchid); } }
        /// <summary>
        /// PaleGoldenrod
        /// </summary>
        public static AxSolidBrush PaleGoldenrod { get { return new AxSolidBrush(AxColor.PaleGoldenrod); } }
        /// <summary>
        /// PaleGreen
        /// </summary>
        public static AxSolidBrush PaleGreen { get { return new AxSolidBrush(AxColor.PaleGreen); } }
        /// <summary>
        /// PaleTurquoise
        /// </summary>
        public static AxSolidBrush PaleTurquoise { get { return new AxSolidBrush(AxColor.PaleTurquoise); } }
        /// <summary>
        /// PaleVioletRed
        /// </summary>
        public static AxSolidBrush PaleVioletRed { get { return new AxSolidBrush(AxColor.PaleVioletRed); } }
        /// <summary>
        /// PapayaWhip
        /// </summary>
        public static AxSolidBrush PapayaWhip { get { return new AxSolidBrush(AxColor.PapayaWhip); } }
        /// <summary>
        /// PeachPuff
        /// </summary>
        public static AxSolidBrush PeachPuff { get { return new AxSolidBrush(AxColor.PeachPuff); } }
        /// <summary>
        /// Peru
        /// </summary>
        public static AxSolidBrush Peru { get { return new AxSolidBrush(AxColor.Peru); } }
        /// <summary>
        /// Pink
        /// </summary>
        public static AxSolidBrush Pink { get { return new AxSolidBrush(AxColor.Pink); } }
        /// <summary>
        /// Plum
        /// </summary>
        public static AxSolidBrush Plum { get { return new AxSolidBrush(AxColor.Plum); } }
        /// <summary>
        /// PowderBlue
        /// </summary>
        public static AxSolidBrush PowderBlue { get { return new AxSolidBrush(AxColor.PowderBlue); } }
        /// <summary>
        /// Purple
        /// </summary>
        public static AxSolidBrush Purple { get { return new AxSolidBrush(AxColor.Purple); } }
        /// <summary>
        /// Red
        /// </summary>
        public static AxSolidBrush Red { get { return new AxSolidBrush(AxColor.Red); } }
        /// <summary>
        /// RosyBrown
        /// </summary>
        public static AxSolidBrush RosyBrown { get { return new AxSolidBrush(AxColor.RosyBrown); } }
        /// <summary>
        /// RoyalBlue
        /// </summary>
        public static AxSolidBrush RoyalBlue { get { return new AxSolidBrush(AxColor.RoyalBlue); } }
        /// <summary>
        /// SaddleBrown
        /// </summary>
        public static AxSolidBrush SaddleBrown { get { return new AxSolidBrush(AxColor.SaddleBrown); } }
        /// <summary>
        /// Salmon
        /// </summary>
        public static AxSolidBrush Salmon { get { return new AxSolidBrush(AxColor.Salmon); } }
        /// <summary>
        /// SandyBrown
        /// </summary>
        public static AxSolidBrush SandyBrown { get { return new AxSolidBrush(AxColor.SandyBrown); } }
        /// <summary>
        /// SeaGreen
        /// </summary>
        public static AxSolidBrush SeaGreen { get { return new AxSolidBrush(AxColor.SeaGreen); } }
        /// <summary>
        /// SeaShell
        /// </summary>
        public static AxSolidBrush SeaShell { get { return new AxSolidBrush(AxColor.SeaShell); } }
        /// <summary>
        /// Sienna
        /// </summary>
        public static AxSolidBrush Sienna { get { return new AxSolidBrush(AxColor.Sienna); } }
        /// <summary>
        /// Silver
        /// </summary>
        public static AxSolidBrush Silver { get { return new AxSolidBrush(AxColor.Silver); } }
        /// <summary>
        /// SkyBlue
        /// </summary>
        public static AxSolidBrush SkyBlue { get { return new AxSolidBrush(AxColor.SkyBlue); } }
        /// <summary>
        /// SlateBlue
        /// </summary>
        public static AxSolidBrush SlateBlue { get { return new AxSolidBrush(AxColor.SlateBlue); } }
        /// <summary>
        /// SlateGray
        /// </summary>
        public static AxSolidBrush SlateGray { get { return new AxSolidBrush(AxColor.SlateGray); } }
        /// <summary>
        /// Snow
        /// </summary>
        public static AxSolidBrush Snow { get { return new AxSolidBrush(AxColor.Snow); } }
        /// <summary>
        /// SpringGreen
        /// </summary>
        public static AxSolidBrush SpringGreen { get { return new AxSolidBrush(AxColor.SpringGreen); } }
        /// <summary>
        /// SteelBlue
        /// </summary>
        public static AxSolidBrush SteelBlue { get { return new AxSolidBrush(AxColor.SteelBlue); } }
        /// <summary>
        /// Tan
        /// </summary>
        public static AxSolidBrush Tan { get { return new AxSolidBrush(AxColor.Tan); } }
        /// <summary>
        /// Teal
        /// </summary>
        public static AxSolidBrush Teal { get { return new AxSolidBrush(AxColor.Teal); } }
        /// <summary>
        /// Thistle
        /// </summary>
        public static AxSolidBrush Thistle { get { return new AxSolidBrush(AxColor.Thistle); } }
        /// <summary>
        /// Tomato
        /// </summary>
        public static AxSolidBrush Tomato { get { return new AxSolidBrush(AxColor.Tomato); } }
        /// <summary>
        /// Turquoise
        /// </summary>
        public static AxSolidBrush Turquoise { get { return new AxSolidBrush(AxColor.Turquoise); } }
        /// <summary>
        /// Violet
        /// </summary>
        public static AxSolidBrush Violet { get { return new AxSolidBrush(AxColor.Violet); } }
        /// <summary>
        /// Wheat
        /// </summary>
        public static AxSolidBrush Wheat { get { return new AxSolidBrush(AxColor.Wheat); } }
        /// <summary>
        /// White
        /// </summary>
        public static AxSolidBrush White { get { return new AxSolidBrush(AxColor.White); } }
        /// <summary>
        /// WhiteSmoke
        /// </summary>
        public static AxSolidBrush WhiteSmoke { get { return new AxSolidBrush(AxColor.WhiteSmoke); } }
        /// <summary>
        /// Yellow
        /// </summary>
        public static AxSolidBrush Yellow { get { return new AxSolidBrush(AxColor.Yellow); } }
        /// <summary>
        /// YellowGreen
        /// </summary>
        public static AxSolidBrush YellowGreen { get { return new AxSolidBrush(AxColor.YellowGreen); } }
    }
}
