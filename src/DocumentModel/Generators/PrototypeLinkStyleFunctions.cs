/*
 * Converts the three PrototypeLinkStyle values to their exact names and back, and throws for any
 * other value or string. It is static-only, so both directions must be kept in step when a value
 * is added.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Generators
{
    internal class PrototypeLinkStyleFunctions
    {
        /// <summary>
        /// The private constructor means the class is used only through its static methods.
        /// </summary>
        private PrototypeLinkStyleFunctions()
        {
        }

        [ComVisible(true)]
        public static string GetString(PrototypeLinkStyle p)
        {
            switch (p)
            {
                case PrototypeLinkStyle.AlwaysDisplayTargets:
                    return "AlwaysDisplayTargets";
                case PrototypeLinkStyle.DisplayMultipleTargetsOnly:
                    return "DisplayMultipleTargetsOnly";
                case PrototypeLinkStyle.NeverDisplayTargets:
                    return "NeverDisplayTargets";
                default:
                    throw new Exception("Invalid enum value");
            }
        }

        [ComVisible(true)]
        public static PrototypeLinkStyle GetPrototypeLinkStyle(String s)
        {
            // Matching is exact and case-sensitive, so "alwaysdisplaytargets" or a null string
            // falls to the default branch and throws.
            switch (s)
            {
                case "AlwaysDisplayTargets":
                    return PrototypeLinkStyle.AlwaysDisplayTargets;
                case "DisplayMultipleTargetsOnly":
                    return PrototypeLinkStyle.DisplayMultipleTargetsOnly;
                case "NeverDisplayTargets":
                    return PrototypeLinkStyle.NeverDisplayTargets;
                default:
                    throw new Exception("Invalid enum value");
            }
        }
    }
}
