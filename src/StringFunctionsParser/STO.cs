/*
 * STO values carry a name, a type and the script text they print as. ToString supplies the text
 * that operators and calls join together. Consumers set DesiredType before formatting to ask for
 * numeric conversion. Location serves only the refractorer.
 */
using System;
using System.Globalization;

namespace Quaratia.StringFunctionsParser {
	internal static class TypeExtensions {
		public static bool IsNumeric(this Type type) {
			// Only Int and Float count as numeric, so Unknown, String and Error do not.
			return type == Type.Int || type == Type.Float;
		}
	}

    internal abstract class STO {

        public STO(string name, Type type, string value) {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; private set; }

        public Type Type { get; set; }

		public Type DesiredType { get; set; }

        public string Value { get; private set; }

        /* Represents where the variable is because that might change.
         * Only relevant in the editor with the refractorer.*/
        public int Location { get; set; }

        public override string ToString() {
			// A value wanted as a number but not known to be one is wrapped: with DesiredType
			// Float and Type Unknown, "x" prints as "GetNum(x)".
			if(DesiredType.IsNumeric() && !Type.IsNumeric()) {
				return "GetNum(" + Value + ")";
			} else {
				return Value;
			}
        }
    }

    internal class LiteralSTO : STO {

        /// <summary>
        /// The invariant culture keeps 1.5 as "1.5" under cultures that use a comma for decimals.
        /// </summary>
        public LiteralSTO(Type type, double value) : base("Literal", type, value.ToString(CultureInfo.InvariantCulture)) {
        }
    }

    internal class VarSTO : STO {

        public VarSTO(string name, Type type, string value) : base(name, type, value) {
        }
    }

    internal class ExprSTO : STO {

        public ExprSTO(string name, Type type, string value) : base(name, type, value) {
        }
    }

    internal class ParenSTO : STO {

		/// <summary>
		/// The inner text is fixed now, using the inner DesiredType as it stands at this moment. A
		/// later numeric DesiredType on the paren gives "(GetNum(...))".
		/// </summary>
		public ParenSTO(STO expr) : this("paren", expr.Type, expr.ToString()) {

        }

		ParenSTO(string name, Type type, string value) : base(name, type, value) {

		}


		public override string ToString() {
			return "(" + base.ToString() + ")";
		}
    }

    internal class FuncSTO : STO {
        /// <summary>
        /// This is the type that the object needs to be before the function is used.
        /// </summary>
        /// <value>The type of the needed.</value>
        public Type RequiredType { get; private set; }

        /// <summary>
        /// The Unknown default is not numeric, so functions without a requirement never cause
        /// GetNum wrapping.
        /// </summary>
        public FuncSTO(string name, Type type, string value, Type neededType = Type.Unknown) : base(name, type, value) {
            RequiredType = neededType;
        }
    }

    internal class ErrorSTO : STO {

        /// <summary>
        /// The exception is written to the console. Callers get one generic ErrorSTO with
        /// Type.Error.
        /// </summary>
        public static STO GetOverallErrorSTO(Exception e) {
			Console.WriteLine("An error occurred while parsing: {0}", e);
            return new ErrorSTO("overall", Type.Error, "There was an error while parsing");
        }

        public ErrorSTO(string name, Type type, string value) : base(name, type, value) {
        }
    }
}
