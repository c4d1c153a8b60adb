using System;
using Quaratia.DocumentModel;
using Quaratia.Platform.Drawing;

namespace Quaratia.Drawing
{
    /// <summary>
    /// Converts measurements between the document units. Pixels are device-independent, 96 to the
    /// inch, as the model's sizes and fonts are.
    /// </summary>
    static class UnitFunctions
    {
        private const float PIXELS_PER_INCH = 96f;
        private const float CENTIMETERS_PER_INCH = 2.54f;

        /// <summary>
        /// Converts a measurement in src units into dest units. For example, 2 inches are 192
        /// pixels and 5.08 centimeters.
        /// </summary>
        public static float Convert(DiagramUnits dest, DiagramUnits src, float measurement)
        {
            if (dest == src) return measurement;

            return measurement / UnitsPerInch(src) * UnitsPerInch(dest);
        }

        public static AxSizeF Convert(DiagramUnits dest, DiagramUnits src, AxSizeF s)
        {
            return new AxSizeF(
                                    UnitFunctions.Convert(dest, src, s.Width),
                                    UnitFunctions.Convert(dest, src, s.Height));
        }

        public static AxRectangleF Convert(DiagramUnits dest, DiagramUnits src, AxRectangleF r)
        {
            // The rectangle is converted as a location and a size, each axis by the same factor.
            return new AxRectangleF(
                                    UnitFunctions.Convert(dest, src, r.X),
                                    UnitFunctions.Convert(dest, src, r.Y),
                                    UnitFunctions.Convert(dest, src, r.Width),
                                    UnitFunctions.Convert(dest, src, r.Height));
        }

        /// <summary>
        /// The CSS unit name of the units: "px", "in" or "cm".
        /// </summary>
        public static string HtmlUnits(this DiagramUnits du)
        {
            if (du.Equals(DiagramUnits.Pixels))
                return "px";
            if (du.Equals(DiagramUnits.Inches))
                return "in";
            if (du.Equals(DiagramUnits.Centimeters))
                return "cm";
            // Unknown units fall back to pixels.
            return "px";
        }

        /// <summary>
        /// Makes one graphics unit one document unit. The graphics work in pixels, so inches and
        /// centimeters are set as a page scale; the existing PageScale is multiplied rather than
        /// replaced, so a magnification already applied is kept.
        /// </summary>
        public static void SetMeasurementPageUnits(IGraphics gfx, DiagramUnits units)
        {
            gfx.PageUnit = AxGraphicsUnit.Pixel;
            gfx.PageScale = gfx.PageScale * PIXELS_PER_INCH / UnitsPerInch(units);
        }

        private static float UnitsPerInch(DiagramUnits units)
        {
            switch (units)
            {
                case DiagramUnits.Inches:
                    return 1f;
                case DiagramUnits.Pixels:
                    return PIXELS_PER_INCH;
                case DiagramUnits.Centimeters:
                    return CENTIMETERS_PER_INCH;
            }

            throw new System.Exception("Invalid Units Specified.");
        }
    }
}
