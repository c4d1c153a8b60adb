/*
 * Converts ResizeBoxMovementFreedom flag values to and from comma-separated text, with both
 * methods exposed to COM. GetString writes the names of the six set flags in a fixed order, and
 * GetResizeBoxMovementFreedom rebuilds a value by searching the text for each of those names.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel {
    internal class ResizeBoxMovementFreedomFunctions
    {
        /// <summary>
        /// The private constructor leaves only the static methods usable.
        /// </summary>
        private ResizeBoxMovementFreedomFunctions(){}

        [ComVisible(true)]
        public static string GetString(ResizeBoxMovementFreedom f) {
            string result = "None";

            if(((int)(f & ResizeBoxMovementFreedom.LeftRight)) > 0)
                result += ",LeftRight";
            if(((int)(f & ResizeBoxMovementFreedom.UpDown)) > 0)
                result += ",UpDown";
            if(((int)(f & ResizeBoxMovementFreedom.UpRight)) > 0)
                result += ",UpRight";
            if(((int)(f & ResizeBoxMovementFreedom.DownLeft)) > 0)
                result += ",DownLeft";
            if(((int)(f & ResizeBoxMovementFreedom.UpLeft)) > 0)
                result += ",UpLeft";
            if(((int)(f & ResizeBoxMovementFreedom.DownRight)) > 0)
                result += ",DownRight";

            result = result.Replace("None,", "");

            return result;
        }

        [ComVisible(true)]
        public static ResizeBoxMovementFreedom GetResizeBoxMovementFreedom(string s) {
            ResizeBoxMovementFreedom result = ResizeBoxMovementFreedom.None;

            // Matching is a case-sensitive substring search, so name order and separators don't
            // matter, and text naming no flag yields None.
            if(s.IndexOf("LeftRight") >= 0)
                result |= ResizeBoxMovementFreedom.LeftRight;
            if(s.IndexOf("UpDown") >= 0)
                result |= ResizeBoxMovementFreedom.UpDown;
            if(s.IndexOf("UpRight") >= 0)
                result |= ResizeBoxMovementFreedom.UpRight;
            if(s.IndexOf("DownLeft") >= 0)
                result |= ResizeBoxMovementFreedom.DownLeft;
            if(s.IndexOf("UpLeft") >= 0)
                result |= ResizeBoxMovementFreedom.UpLeft;
            if(s.IndexOf("DownRight") >= 0)
                result |= ResizeBoxMovementFreedom.DownRight;

            return result;
        }

    }
}
