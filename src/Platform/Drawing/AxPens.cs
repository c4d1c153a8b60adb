namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Each property here builds a new AxPen from the matching AxColor member on every read, so no
    /// pen is ever cached or shared between callers. Two reads of the same property, such as
    /// AxPens.Red read twice, give two distinct instances: comparing them by reference is always
    /// false, and any change a caller makes to its pen's settings stays on that one instance and
    /// never reaches the next reader. Because every read allocates, code that draws many elements
    /// in a loop gets one new object per read; reading the property once and keeping the result
    /// avoids that. The caller that reads a property holds the only reference this class creates to
    /// the returned pen, so whatever lifetime handling AxPen needs is left to that caller.
    /// Transparent comes first and the rest follow in alphabetical order; that order has no effect
    /// on behaviour. Each property name must match an AxColor member of the same name, so adding a
    /// pen here needs that colour to exist on AxColor first, or the build fails.
    /// </summary>
    internal static class AxPens
    {
        /// <summary>
        /// Transparent.
        /// </summary>
        public static AxPen Transparent {get { return new AxPen(AxColor.Transparent); }}

        /// <summary>
        /// Alice Blue.
        /// </summary>
        public static AxPen AliceBlue {get { return new AxPen(AxColor.AliceBlue); }}

        /// <summary>
        /// Antique White.
        /// </summary>
        public static AxPen AntiqueWhite {get { return new AxPen(AxColor.AntiqueWhite); }}

        /// <summary>
        /// Aqua.
        /// </summary>
        public static AxPen Aqua {get { return new AxPen(AxColor.Aqua); }}

        /// <summary>
        /// Aquamarine.
        /// </summary>
        public static AxPen Aquamarine {get { return new AxPen(AxColor.Aquamarine); }}

        /// <summary>
        /// Azure.
        /// </summary>
        public static AxPen Azure {get { return new AxPen(AxColor.Azure); }}

        /// <summary>
        /// Beige.
        /// </summary>
        public static AxPen Beige {get { return new AxPen(AxColor.Beige); }}

        /// <summary>
        /// Bisque.
        /// </summary>
        public static AxPen Bisque {get { return new AxPen(AxColor.Bisque); }}

        /// <summary>
        /// Black.
        /// </summary>
        public static AxPen Black {get { return new AxPen(AxColor.Black); }}

        /// <summary>
        /// BlanchedAlmond.
        /// </summary>
        public static AxPen BlanchedAlmond {get { return new AxPen(AxColor.BlanchedAlmond); }}

        /// <summary>
        /// Blue.
        /// </summary>
        public static AxPen Blue {get { return new AxPen(AxColor.Blue); }}

        /// <summary>
        /// BlueViolet.
        /// </summary>
        public static AxPen BlueViolet {get { return new AxPen(AxColor.BlueViolet); }}

        /// <summary>
        /// Brown.
        /// </summary>
        public static AxPen Brown {get { return new AxPen(AxColor.Brown); }}

        /// <summary>
        /// BurlyWood.
        /// </summary>
        public static AxPen BurlyWood {get { return new AxPen(AxColor.BurlyWood); }}

        /// <summary>
        /// CadetBlue.
        /// </summary>
        public static AxPen CadetBlue {get { return new AxPen(AxColor.CadetBlue); }}

        /// <summary>
        /// Chartreuse.
        /// </summary>
        public static AxPen Chartreuse {get { return new AxPen(AxColor.Chartreuse); }}

        /// <summary>
        /// Chocolate.
        /// </summary>
        public static AxPen Chocolate {get { return new AxPen(AxColor.Chocolate); }}

        /// <summary>
        /// Coral.
        /// </summary>
        public static AxPen Coral {get { return new AxPen(AxColor.Coral); }}

        /// <summary>
        /// CornflowerBlue.
        /// </summary>
        public static AxPen CornflowerBlue {get { return new AxPen(AxColor.CornflowerBlue); }}

        /// <summary>
        /// Cornsilk.
        /// </summary>
        public static AxPen Cornsilk {get { return new AxPen(AxColor.Cornsilk); }}

        /// <summary>
        /// Crimson.
        /// </summary>
        public static AxPen Crimson {get { return new AxPen(AxColor.Crimson); }}

        /// <summary>
        /// Cyan.
        /// </summary>
        public static AxPen Cyan {get { return new AxPen(AxColor.Cyan); }}

        /// <summary>
        /// DarkBlue.
        /// </summary>
        public static AxPen DarkBlue {get { return new AxPen(AxColor.DarkBlue); }}

        /// <summary>
        /// DarkCyan.
        /// </summary>
        public static AxPen DarkCyan {get { return new AxPen(AxColor.DarkCyan); }}

        /// <summary>
        /// DarkGoldenrod.
        /// </summary>
        public static AxPen DarkGoldenrod {get { return new AxPen(AxColor.DarkGoldenrod); }}

        /// <summary>
        /// DarkGray.
        /// </summary>
        public static AxPen DarkGray {get { return new AxPen(AxColor.DarkGray); }}

        /// <summary>
        /// DarkGreen.
        /// </summary>
        public static AxPen DarkGreen {get { return new AxPen(AxColor.DarkGreen); }}

        /// <summary>
        /// DarkKhaki.
        /// </summary>
        public static AxPen DarkKhaki {get { return new AxPen(AxColor.DarkKhaki); }}

        /// <summary>
        /// DarkMagenta.
        /// </summary>
        public static AxPen DarkMagenta {get { return new AxPen(AxColor.DarkMagenta); }}

        /// <summary>
        /// DarkOliveGreen.
        /// </summary>
        public static AxPen DarkOliveGreen {get { return new AxPen(AxColor.DarkOliveGreen); }}

        /// <summary>
        /// DarkOrange.
        /// </summary>
        public static AxPen DarkOrange {get { return new AxPen(AxColor.DarkOrange); }}

        /// <summary>
        /// DarkOrchid.
        /// </summary>
        public static AxPen DarkOrchid {get { return new AxPen(AxColor.DarkOrchid); }}

        /// <summary>
        /// DarkRed.
        /// </summary>
        public static AxPen DarkRed {get { return new AxPen(AxColor.DarkRed); }}

        /// <summary>
        /// DarkSalmon.
        /// </summary>
        public static AxPen DarkSalmon {get { return new AxPen(AxColor.DarkSalmon); }}

        /// <summary>
        /// DarkSeaGreen.
        /// </summary>
        public static AxPen DarkSeaGreen {get { return new AxPen(AxColor.DarkSeaGreen); }}

        /// <summary>
        /// DarkSlateBlue.
        /// </summary>
        public static AxPen DarkSlateBlue {get { return new AxPen(AxColor.DarkSlateBlue); }}

        /// <summary>
        /// DarkSlateGray.
        /// </summary>
        public static AxPen DarkSlateGray {get { return new AxPen(AxColor.DarkSlateGray); }}

        /// <summary>
        /// DarkTurquoise.
        /// </summary>
        public static AxPen DarkTurquoise {get { return new AxPen(AxColor.DarkTurquoise); }}

        /// <summary>
        /// DarkViolet.
        /// </summary>
        public static AxPen DarkViolet {get { return new AxPen(AxColor.DarkViolet); }}

        /// <summary>
        /// DeepPink.
        /// </summary>
        public static AxPen DeepPink {get { return new AxPen(AxColor.DeepPink); }}

        /// <summary>
        /// DeepSkyBlue.
        /// </summary>
        public static AxPen DeepSkyBlue {get { return new AxPen(AxColor.DeepSkyBlue); }}

        /// <summary>
        /// DimGray.
        /// </summary>
        public static AxPen DimGray {get { return new AxPen(AxColor.DimGray); }}

        /// <summary>
        /// DodgerBlue.
        /// </summary>
        public static AxPen DodgerBlue {get { return new AxPen(AxColor.DodgerBlue); }}

        /// <summary>
        /// Firebrick.
        /// </summary>
        public static AxPen Firebrick {get { return new AxPen(AxColor.Firebrick); }}

        /// <summary>
        /// FloralWhite.
        /// </summary>
        public static AxPen FloralWhite {get { return new AxPen(AxColor.FloralWhite); }}

        /// <summary>
        /// ForestGreen.
        /// </summary>
        public static AxPen ForestGreen {get { return new AxPen(AxColor.ForestGreen); }}

        /// <summary>
        /// Fuchsia.
        /// </summary>
        public static AxPen Fuchsia {get { return new AxPen(AxColor.Fuchsia); }}

        /// <summary>
        /// Gainsboro.
        /// </summary>
        public static AxPen Gainsboro {get { return new AxPen(AxColor.Gainsboro); }}

        /// <summary>
        /// GhostWhite.
        /// </summary>
        public static AxPen GhostWhite {get { return new AxPen(AxColor.GhostWhite); }}

        /// <summary>
        /// Gold.
        /// </summary>
        public static AxPen Gold {get { return new AxPen(AxColor.Gold); }}

        /// <summary>
        /// Goldenrod.
        /// </summary>
        public static AxPen Goldenrod {get { return new AxPen(AxColor.Goldenrod); }}

        /// <summary>
        /// Gray.
        /// </summary>
        public static AxPen Gray {get { return new AxPen(AxColor.Gray); }}

        /// <summary>
        /// Green.
        /// </summary>
        public static AxPen Green {get { return new AxPen(AxColor.Green); }}

        /// <summary>
        /// GreenYellow.
        /// </summary>
        public static AxPen GreenYellow {get { return new AxPen(AxColor.GreenYellow); }}

        /// <summary>
        /// Honeydew.
        /// </summary>
        public static AxPen Honeydew {get { return new AxPen(AxColor.Honeydew); }}

        /// <summary>
        /// HotPink.
        /// </summary>
        public static AxPen HotPink {get { return new AxPen(AxColor.HotPink); }}

        /// <summary>
        /// IndianRed.
        /// </summary>
        public static AxPen IndianRed {get { return new AxPen(AxColor.IndianRed); }}

        /// <summary>
        /// Indigo.
        /// </summary>
        public static AxPen Indigo {get { return new AxPen(AxColor.Indigo); }}

        /// <summary>
        /// Ivory.
        /// </summary>
        public static AxPen Ivory {get { return new AxPen(AxColor.Ivory); }}

        /// <summary>
        /// Khaki.
        /// </summary>
        public static AxPen Khaki {get { return new AxPen(AxColor.Khaki); }}

        /// <summary>
        /// Lavender.
        /// </summary>
        public static AxPen Lavender {get { return new AxPen(AxColor.Lavender); }}

        /// <summary>
        /// LavenderBlush.
        /// </summary>
        public static AxPen LavenderBlush {get { return new AxPen(AxColor.LavenderBlush); }}

        /// <summary>
        /// LawnGreen.
        /// </summary>
        public static AxPen LawnGreen {get { return new AxPen(AxColor.LawnGreen); }}

        /// <summary>
        /// LemonChiffon.
        /// </summary>
        public static AxPen LemonChiffon {get { return new AxPen(AxColor.LemonChiffon); }}

        /// <summary>
        /// LightBlue.
        /// </summary>
        public static AxPen LightBlue {get { return new AxPen(AxColor.LightBlue); }}

        /// <summary>
        /// LightCoral.
        /// </summary>
        public static AxPen LightCoral {get { return new AxPen(AxColor.LightCoral); }}

        /// <summary>
        /// LightCyan.
        /// </summary>
        public static AxPen LightCyan {get { return new AxPen(AxColor.LightCyan); }}

        /// <summary>
        /// LightGoldenrodYellow.
        /// </summary>
        public static AxPen LightGoldenrodYellow {get { return new AxPen(AxColor.LightGoldenrodYellow); }}

        /// <summary>
        /// LightGreen.
        /// </summary>
        public static AxPen LightGreen {get { return new AxPen(AxColor.LightGreen); }}

        /// <summary>
        /// LightGray.
        /// </summary>
        public static AxPen LightGray {get { return new AxPen(AxColor.LightGray); }}

        /// <summary>
        /// LightPink.
        /// </summary>
        public static AxPen LightPink {get { return new AxPen(AxColor.LightPink); }}

        /// <summary>
        /// LightSalmon.
        /// </summary>
        public static AxPen LightSalmon {get { return new AxPen(AxColor.LightSalmon); }}

        /// <summary>
        /// LightSeaGreen.
        /// </summary>
        public static AxPen LightSeaGreen {get { return new AxPen(AxColor.LightSeaGreen); }}

        /// <summary>
        /// LightSkyBlue.
        /// </summary>
        public static AxPen LightSkyBlue {get { return new AxPen(AxColor.LightSkyBlue); }}

        /// <summary>
        /// LightSlateGray.
        /// </summary>
        public static AxPen LightSlateGray {get { return new AxPen(AxColor.LightSlateGray); }}

        /// <summary>
        /// LightSteelBlue.
        /// </summary>
        public static AxPen LightSteelBlue {get { return new AxPen(AxColor.LightSteelBlue); }}

        /// <summary>
        /// LightYellow.
        /// </summary>
        public static AxPen LightYellow {get { return new AxPen(AxColor.LightYellow); }}

        /// <summary>
        /// Lime.
        /// </summary>
        public static AxPen Lime {get { return new AxPen(AxColor.Lime); }}

        /// <summary>
        /// LimeGreen.
        /// </summary>
        public static AxPen LimeGreen {get { return new AxPen(AxColor.LimeGreen); }}

        /// <summary>
        /// Linen.
        /// </summary>
        public static AxPen Linen {get { return new AxPen(AxColor.Linen); }}

        /// <summary>
        /// Magenta.
        /// </summary>
        public static AxPen Magenta {get { return new AxPen(AxColor.Magenta); }}

        /// <summary>
        /// Maroon.
        /// </summary>
        public static AxPen Maroon {get { return new AxPen(AxColor.Maroon); }}

        /// <summary>
        /// MediumAquamarine.
        /// </summary>
        public static AxPen MediumAquamarine {get { return new AxPen(AxColor.MediumAquamarine); }}

        /// <summary>
        /// MediumBlue.
        /// </summary>
        public static AxPen MediumBlue {get { return new AxPen(AxColor.MediumBlue); }}

        /// <summary>
        /// MediumOrchid.
        /// </summary>
        public static AxPen MediumOrchid {get { return new AxPen(AxColor.MediumOrchid); }}

        /// <summary>
        /// MediumPurple.
        /// </summary>
        public static AxPen MediumPurple {get { return new AxPen(AxColor.MediumPurple); }}

        /// <summary>
        /// MediumSeaGreen.
        /// </summary>
        public static AxPen MediumSeaGreen {get { return new AxPen(AxColor.MediumSeaGreen); }}

        /// <summary>
        /// MediumSlateBlue.
        /// </summary>
        public static AxPen MediumSlateBlue {get { return new AxPen(AxColor.MediumSlateBlue); }}

        /// <summary>
        /// MediumSpringGreen.
        /// </summary>
        public static AxPen MediumSpringGreen {get { return new AxPen(AxColor.MediumSpringGreen); }}

        /// <summary>
        /// MediumTurquoise.
        /// </summary>
        public static AxPen MediumTurquoise {get { return new AxPen(AxColor.MediumTurquoise); }}

        /// <summary>
        /// MediumVioletRed.
        /// </summary>
        public static AxPen MediumVioletRed {get { return new AxPen(AxColor.MediumVioletRed); }}

        /// <summary>
        /// MidnightBlue.
        /// </summary>
        public static AxPen MidnightBlue {get { return new AxPen(AxColor.MidnightBlue); }}

        /// <summary>
        /// MintCream.
        /// </summary>
        public static AxPen MintCream {get { return new AxPen(AxColor.MintCream); }}

        /// <summary>
        /// MistyRose.
        /// </summary>
        public static AxPen MistyRose {get { return new AxPen(AxColor.MistyRose); }}

        /// <summary>
        /// Moccasin.
        /// </summary>
        public static AxPen Moccasin {get { return new AxPen(AxColor.Moccasin); }}

        /// <summary>
        /// NavajoWhite.
        /// </summary>
        public static AxPen NavajoWhite {get { return new AxPen(AxColor.NavajoWhite); }}

        /// <summary>
        /// Navy.
        /// </summary>
        public static AxPen Navy {get { return new AxPen(AxColor.Navy); }}

        /// <summary>
        /// OldLace.
        /// </summary>
        public static AxPen OldLace {get { return new AxPen(AxColor.OldLace); }}

        /// <summary>
        /// Olive.
        /// </summary>
        public static AxPen Olive {get { return new AxPen(AxColor.Olive); }}

        /// <summary>
        /// OliveDrab.
        /// </summary>
        public static AxPen OliveDrab {get { return new AxPen(AxColor.OliveDrab); }}

        /// <summary>
        /// Orange.
        /// </summary>
        public static AxPen Orange {get { return new AxPen(AxColor.Orange); }}

        /// <summary>
        /// OrangeRed.
        /// </summary>
        public static AxPen OrangeRed {get { return new AxPen(AxColor.OrangeRed); }}

        /// <summary>
        /// Orchid.
        /// </summary>
        public static AxPen Orchid {get { return new AxPen(AxColor.Orchid); }}

        /// <summary>
        /// PaleGoldenrod.
        /// </summary>
        public static AxPen PaleGoldenrod {get { return new AxPen(AxColor.PaleGoldenrod); }}

        /// <summary>
        /// PaleGreen.
        /// </summary>
        public static AxPen PaleGreen {get { return new AxPen(AxColor.PaleGreen); }}

        /// <summary>
        /// PaleTurquoise.
        /// </summary>
        public static AxPen PaleTurquoise {get { return new AxPen(AxColor.PaleTurquoise); }}

        /// <summary>
        /// PaleVioletRed.
        /// </summary>
        public static AxPen PaleVioletRed {get { return new AxPen(AxColor.PaleVioletRed); }}

        /// <summary>
        /// PapayaWhip.
        /// </summary>
        public static AxPen PapayaWhip {get { return new AxPen(AxColor.PapayaWhip); }}

        /// <summary>
        /// PeachPuff.
        /// </summary>
        public static AxPen PeachPuff {get { return new AxPen(AxColor.PeachPuff); }}

        /// <summary>
        /// Peru.
        /// </summary>
        public static AxPen Peru {get { return new AxPen(AxColor.Peru); }}

        /// <summary>
        /// Pink.
        /// </summary>
        public static AxPen Pink {get { return new AxPen(AxColor.Pink); }}

        /// <summary>
        /// Plum.
        /// </summary>
        public static AxPen Plum {get { return new AxPen(AxColor.Plum); }}

        /// <summary>
        /// PowderBlue.
        /// </summary>
        public static AxPen PowderBlue {get { return new AxPen(AxColor.PowderBlue); }}

        /// <summary>
        /// Purple.
        /// </summary>
        public static AxPen Purple {get { return new AxPen(AxColor.Purple); }}

        /// <summary>
        /// Red.
        /// </summary>
        public static AxPen Red {get { return new AxPen(AxColor.Red); }}

        /// <summary>
        /// RosyBrown.
        /// </summary>
        public static AxPen RosyBrown {get { return new AxPen(AxColor.RosyBrown); }}

        /// <summary>
        /// RoyalBlue.
        /// </summary>
        public static AxPen RoyalBlue {get { return new AxPen(AxColor.RoyalBlue); }}

        /// <summary>
        /// SaddleBrown.
        /// </summary>
        public static AxPen SaddleBrown {get { return new AxPen(AxColor.SaddleBrown); }}

        /// <summary>
        /// Salmon.
        /// </summary>
        public static AxPen Salmon {get { return new AxPen(AxColor.Salmon); }}

        /// <summary>
        /// SandyBrown.
        /// </summary>
        public static AxPen SandyBrown {get { return new AxPen(AxColor.SandyBrown); }}

        /// <summary>
        /// SeaGreen.
        /// </summary>
        public static AxPen SeaGreen {get { return new AxPen(AxColor.SeaGreen); }}

        /// <summary>
        /// SeaShell.
        /// </summary>
        public static AxPen SeaShell {get { return new AxPen(AxColor.SeaShell); }}

        /// <summary>
        /// Sienna.
        /// </summary>
        public static AxPen Sienna {get { return new AxPen(AxColor.Sienna); }}

        /// <summary>
        /// Silver.
        /// </summary>
        public static AxPen Silver {get { return new AxPen(AxColor.Silver); }}

        /// <summary>
        /// SkyBlue.
        /// </summary>
        public static AxPen SkyBlue {get { return new AxPen(AxColor.SkyBlue); }}

        /// <summary>
        /// SlateBlue.
        /// </summary>
        public static AxPen SlateBlue {get { return new AxPen(AxColor.SlateBlue); }}

        /// <summary>
        /// SlateGray.
        /// </summary>
        public static AxPen SlateGray {get { return new AxPen(AxColor.SlateGray); }}

        /// <summary>
        /// Snow.
        /// </summary>
        public static AxPen Snow {get { return new AxPen(AxColor.Snow); }}

        /// <summary>
        /// SpringGreen.
        /// </summary>
        public static AxPen SpringGreen {get { return new AxPen(AxColor.SpringGreen); }}

        /// <summary>
        /// SteelBlue.
        /// </summary>
        public static AxPen SteelBlue {get { return new AxPen(AxColor.SteelBlue); }}

        /// <summary>
        /// Tan.
        /// </summary>
        public static AxPen Tan {get { return new AxPen(AxColor.Tan); }}

        /// <summary>
        /// Teal.
        /// </summary>
        public static AxPen Teal {get { return new AxPen(AxColor.Teal); }}

        /// <summary>
        /// Thistle.
        /// </summary>
        public static AxPen Thistle {get { return new AxPen(AxColor.Thistle); }}

        /// <summary>
        /// Tomato.
        /// </summary>
        public static AxPen Tomato {get { return new AxPen(AxColor.Tomato); }}

        /// <summary>
        /// Turquoise.
        /// </summary>
        public static AxPen Turquoise {get { return new AxPen(AxColor.Turquoise); }}

        /// <summary>
        /// Violet.
        /// </summary>
        public static AxPen Violet {get { return new AxPen(AxColor.Violet); }}

        /// <summary>
        /// Wheat.
        /// </summary>
        public static AxPen Wheat {get { return new AxPen(AxColor.Wheat); }}

        /// <summary>
        /// White.
        /// </summary>
        public static AxPen White {get { return new AxPen(AxColor.White); }}

        /// <summary>
        /// WhiteSmoke.
        /// </summary>
        public static AxPen WhiteSmoke {get { return new AxPen(AxColor.WhiteSmoke); }}

        /// <summary>
        /// Yellow.
        /// </summary>
        public static AxPen Yellow {get { return new AxPen(AxColor.Yellow); }}

        /// <summary>
        /// YellowGreen.
        /// </summary>
        public static AxPen YellowGreen {get { return new AxPen(AxColor.YellowGreen); }}
    }
}
