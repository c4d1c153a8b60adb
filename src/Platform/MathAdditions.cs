using System;

namespace Quaratia.Platform
{
    /// <summary>
    /// Unit conversions between points (1/72 inch) and device-independent pixels (1/96 inch).
    /// </summary>
    internal static class MathAdditions
    {
        public static float PointsToPixels(this float points)
        {
            return points * 96f / 72f;
        }

        public static float PixelsToPoints(this float pixels)
        {
            return pixels * 72f / 96f;
        }

        public static double PixelsToPoints(this double pixels)
        {
            return pixels * 72.0 / 96.0;
        }

        /// <summary>
        /// The largest multiple of multiple not above value, e.g. 17 with 2 gives 16.
        /// </summary>
        public static float FloorToNearestMultiple(float value, float multiple)
        {
            return (float)Math.Floor(value / multiple) * multiple;
        }

        public static double ToRadian(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
