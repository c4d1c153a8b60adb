/*
 * Converts diagram measurements between inches, pixels and centimetres, always by going through
 * inches, and pixel conversions depend on DrawingFunctions.ScreenDpiX. The point, size and
 * rectangle overloads apply the float conversion to each component. Other helpers map units to and
 * from HTML suffixes and set a Graphics object's page units.
 */
using System;
using System.Drawing;
using System.Text;
using Quaratia.Legacy.Version3_1.DocumentModel;

namespace Quaratia.Legacy.Version3_1.Drawing
{
    class UnitFunctions
    {
        private UnitFunctions()
        { }

        /// <summary>
        /// With ScreenDpiX at 96, 5.08 cm becomes 2 inches, and the result is 192 px.
        /// </summary>
        public static float Convert(DiagramUnits dest, DiagramUnits src, float measurement)
        {
            if (dest == src) return measurement;

            // If src matches no case, srcinches stays 0 and the result is 0; only an unmatched
            // dest reaches the throw.
            float srcinches = 0.0f;
            switch (src)
            {
                case DiagramUnits.Inches:
                    srcinches = measurement;
                    break;
                case DiagramUnits.Pixels:
                    // The horizontal DPI is used for X, Y, Width and Height alike.
                    srcinches = measurement / DrawingFunctions.ScreenDpiX;
                    break;
                case DiagramUnits.Centimeters:
                    srcinches = measurement / 2.54F;
                    break;
            }

            switch (dest)
            {
                case DiagramUnits.Inches:
                    return srcinches;
                case DiagramUnits.Pixels:
                    return srcinches * DrawingFunctions.ScreenDpiX;
                case DiagramUnits.Centimeters:
                    return srcinches * 2.54F;
            }

            throw new System.Exception("Invalid Destination Units Specified.");
        }

        public static DualPoint Convert(DiagramUnits dest, DiagramUnits src, DualPoint p)
        {
            return new DualPoint(
                                    UnitFunctions.Convert(dest, src, p.X),
                                    UnitFunctions.Convert(dest, src, p.Y));
        }

        public static DualSize Convert(DiagramUnits dest, DiagramUnits src, DualSize s)
        {
            return new DualSize(
                                    UnitFunctions.Convert(dest, src, s.Width),
                                    UnitFunctions.Convert(dest, src, s.Height));
        }

        public static DualRectangle Convert(DiagramUnits dest, DiagramUnits src, DualRectangle r)
        {
            // The casts pick the DualPoint and DualSize overloads, and the results are cast back
            // to PointF and SizeF for the constructor.
            return new DualRectangle((PointF)UnitFunctions.Convert(dest, src, (DualPoint)r.Location),
                                        (SizeF)UnitFunctions.Convert(dest, src, (DualSize)r.Size));
        }

        public static string HtmlUnits(DiagramUnits du)
        {
            if (du.Equals(DiagramUnits.Pixels))
                return "px";
            if (du.Equals(DiagramUnits.Inches))
                return "in";
            if (du.Equals(DiagramUnits.Centimeters))
                return "cm";
            // Any value not matched falls back to "px", the same default the reverse mapping uses.
            return "px";
        }

        public static DiagramUnits DiagramUnitsFromHtmlUnits(string s)
        {
            // Matching is case-sensitive, so "PX" falls back to Pixels; a null string throws at
            // the Equals call.
            if (s.Equals("px"))
                return DiagramUnits.Pixels;
            if (s.Equals("in"))
                return DiagramUnits.Inches;
            if (s.Equals("cm"))
                return DiagramUnits.Centimeters;
            return DiagramUnits.Pixels;
        }

        public static void SetMeasurementPageUnits(Graphics gfx, DiagramUnits units)
        {
            switch (units)
            {
                case DiagramUnits.Inches:
                    gfx.PageUnit = GraphicsUnit.Inch;
                    break;
                case DiagramUnits.Pixels:
                    gfx.PageUnit = GraphicsUnit.Pixel;
                    break;
                case DiagramUnits.Centimeters:
                    // GraphicsUnit has no centimetre member, so one page unit becomes ten
                    // millimetres. Because the existing PageScale is multiplied, calling this
                    // twice leaves each unit at 100 mm.
                    gfx.PageUnit = GraphicsUnit.Millimeter;
                    gfx.PageScale = gfx.PageScale * 10.0f;
                    break;
            }
        }
    }
}
