/*
 * Maps each of the seven ScalarType values to a fixed name and back. For those seven values,
 * GetScalarType(GetString(t)) returns t, and each method throws on anything it does not list.
 */
using System;

namespace Quaratia.DocumentModel.Saving {
    internal class ScalarTypeFunctions {
		/// <summary>
		/// The private constructor means instances cannot be created, so callers use only the
		/// static methods.
		/// </summary>
		private ScalarTypeFunctions() { }

        public static string GetString(ScalarType s) {
            switch (s) {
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
                case ScalarType.Boolean:
                    return "Boolean";
				case ScalarType.Long:
					return "Long";
                default:
                    // Any value outside the seven cases lands here and throws, for example an
                    // integer cast to ScalarType.
                    throw new Exception("Invalid enum value.");
            }
        }

        public static ScalarType GetScalarType(string s) {
            // Matching is exact and case-sensitive, so "string" or a null name falls to the
            // default case and throws.
            switch (s) {
                case "String":
                    return ScalarType.String;
                case "Integer":
                    return ScalarType.Integer;
				case "Long":
					return ScalarType.Long;
                case "Single":
                    return ScalarType.Single;
                case "Double":
                    return ScalarType.Double;
                case "Guid":
                    return ScalarType.Guid;
                case "Boolean":
                    return ScalarType.Boolean;
                default:
                    throw new Exception("Invalid enum value.");
            }
        }
    }
}
