/*
 * Operator objects build the script text for an operation and pick its result type. Binary
 * operators join both operands' ToString output around their symbol. Unary operators prefix their
 * symbol. Every result is a new ExprSTO, and the operands are left untouched except for the
 * DesiredType that addition sets.
 */
using System;

namespace Quaratia.StringFunctionsParser {
    internal abstract class Operator {
    }

    internal abstract class BinaryOperator : Operator {
        public abstract STO DoOp(STO left, STO right);

		protected virtual Type GetType(STO left, STO right) {
			// Float wins if either side is Float. Anything else gives Int, so String plus Int is
			// typed Int.
			return left.Type == Type.Float || right.Type == Type.Float ? Type.Float : Type.Int;
		}
    }

    internal class AdditionOperator : BinaryOperator {

        public override STO DoOp(STO left, STO right) {
            // String is not numeric, so neither operand gets wrapped in GetNum, whatever its Type.
            // The other operators keep any DesiredType set earlier.
            left.DesiredType = right.DesiredType = Type.String;
			return new ExprSTO("addition", GetType(left, right), left + " + " + right);
        }

        public override string ToString() {
            return "+";
        }
    }

    internal class SubtractionOperator : BinaryOperator {

        public override STO DoOp(STO left, STO right) {
			return new ExprSTO("subtraction", GetType(left, right), left + " - " + right);
        }

        public override string ToString() {
            return "-";
        }
    }

    internal class MultiplicationOperator : BinaryOperator {

        public override STO DoOp(STO left, STO right) {
			return new ExprSTO("multiplication", GetType(left, right), left + " * " + right);
        }

        public override string ToString() {
            return "*";
        }
    }

    internal class DivisionOperator : BinaryOperator {

		public override STO DoOp(STO left, STO right) {
			return new ExprSTO("division", GetType(left, right), left + " / " + right);
		}

        public override string ToString() {
            return "/";
        }
    }

    internal class ModulusOperator : BinaryOperator {

		public override STO DoOp(STO left, STO right) {
			return new ExprSTO("modulus", GetType(left, right), left + " % " + right);
		}

		public override string ToString() {
			return "%";
		}
    }

    internal abstract class UnaryOperator : Operator {
        public abstract STO DoOp(STO sto);

		protected virtual Type GetType(STO sto) {
			// Unary results are always typed Int, even for a Float operand.
			return Type.Int;
		}
    }

    internal class PositiveOperator : UnaryOperator {
		public override STO DoOp(STO sto) {
			// The text starts with a space, so the operand 3 prints as " + 3".
			return new ExprSTO("modulus", GetType(sto), " + " + sto);
		}

        public override string ToString() {
            return "+";
        }
    }

    internal class NegativeOperator : UnaryOperator {
		public override STO DoOp(STO sto) {
			return new ExprSTO("modulus", GetType(sto), " - " + sto);
        }

        public override string ToString() {
            return "-";
        }
    }
}
