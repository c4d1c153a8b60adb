/*
 * Maps the five ScalarType values to their exact names as text and back, so GetString and
 * GetScalarType undo each other. Both throw when given anything outside those five.
 */
using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
    class ScalarTypeFunctions
    {
        /// <summary>
        /// The private constructor blocks instances; the class is only used through its static
        /// methods.
        /// </summary>
        private ScalarTypeFunctions()
        { }

        public static string GetString(ScalarType s)
        {
            switch (s)
            {
                case ScalarType.String:
                    return "String";
                case ScalarType.Integer:
                    return "Integer";
                case ScalarType.Single:
                    return "Single";
                case ScalarType.Double:
                    return "Double";
                case ScalarType.Guid:
                    return "Guid";
            }

            // Reached for any enum value without a case, such as a number cast to ScalarType.
            throw new Exception("Invalid enum value.");
        }

        public static ScalarType GetScalarType(string s)
        {
            switch (s)
            {
                case "String":
                    return ScalarType.String;
                case "Integer":
                    return ScalarType.Integer;
                case "Single":
                    return ScalarType.Single;
                case "Double":
                    return ScalarType.Double;
                case "Guid":
                    return ScalarType.Guid;
            }

            // Matching is ordinal and case-sensitive, so "string" throws; a null argument matches
            // no case and also throws.
            throw new Exception("Invalid enum value.");
        }
    }
}
