/*
 * Static entry points that build STO objects for a parsed expression and refractor variable names
 * in its text. All calls share one SymbolTable and an optional Refractorer held in static fields,
 * so CreateNewSymbolTable and SetRefractorer must run before the lookups and rewrites that rely on
 * them. Identifiers resolve through ID, which also records their positions for Refractor. Every
 * combining method passes the first ErrorSTO it meets back unchanged. Otherwise it joins its
 * operands' ToString text into a new ExprSTO.
 */
using System.Collections.Generic;
using System;

namespace Quaratia.StringFunctionsParser {
	internal static class MyParser {
		private static SymbolTable _SymbolTable;

		private static Refractorer _Refractorer;

		static MyParser() {
			_SymbolTable = new SymbolTable();
		}

		/// <summary>
		/// A null globalScope is still pushed as a scope. SymbolTable.Access skips null scopes.
		/// </summary>
		public static void CreateNewSymbolTable(IScope globalScope = null) {
			_SymbolTable = new SymbolTable();
			_SymbolTable.AddScope(globalScope);
		}

		public static void SetRefractorer(Refractorer refractorer) {
			_Refractorer = refractorer;
		}

		public static void ClearRefactorerInstances() {
			_Refractorer.ClearInstances();
		}

		public static void SetVariableSet(Quaratia.Linq.Collections.AxSet<IVariable> set) {
			_SymbolTable.SetVariableSet(set);
		}

		public static void AddScope(IScope scope) {
			_SymbolTable.AddScope(scope);
		}

		public static void CloseScope() {
			_SymbolTable.CloseScope();
		}

		public static STO ID(string id, int loc) {
			var result = _SymbolTable.Access(id);
			if (_Refractorer != null) {
				// Location is loc minus the identifier length, so loc marks the position just
				// after the name: loc 7 with id "abc" gives Location 4. Refractorer removes
				// Name.Length characters starting there.
				result.Location = loc - id.Length;
				_Refractorer.AddInstanceToRefactor(result);
			}
			return result;
		}

		public static STO Paren(STO expr) {
			return new ParenSTO(expr);
		}

		public static STO GetFunc(string id) {
			return SymbolTable.AccessFunc(id);
		}

		public static STO GetProp(string id) {
			return SymbolTable.AccessProp(id);
		}

		public static string Refractor(string expr) {
			return _Refractorer.Refractor(expr);
		}

		public static STO PropCall(STO callee, STO propSTO) {
			if(callee is ErrorSTO) {
				return callee;
			} else if(propSTO is ErrorSTO) {
				return propSTO;
			}

			var prop = (FuncSTO)propSTO;
			// This must be set before the callee is formatted, because STO.ToString reads
			// DesiredType. A non-numeric callee meeting a numeric RequiredType prints as
			// GetNum(...).
			callee.DesiredType = prop.RequiredType;
			var newString = string.Format("{0}.{1}", callee, prop);
			return new ExprSTO("func", prop.Type, newString);
		}

		public static STO FuncCall(STO callee, STO funcSTO, IEnumerable<STO> list) {
			if(callee is ErrorSTO) {
				return callee;
			} else if(funcSTO is ErrorSTO) {
				return funcSTO;
			}

			var func = (FuncSTO)funcSTO;
			callee.DesiredType = func.RequiredType;
			var newString = callee + "." + func + "(";
			foreach(var sto in list) {
				newString += sto + ", ";
			}
			// This strips the trailing ", " after the last argument. With no arguments nothing is
			// stripped, giving "callee.func()".
			newString = newString.TrimEnd(' ', ',');
			newString += ")";
			return new ExprSTO("func", func.Type, newString);
		}

		public static STO BinaryOperation(STO left, STO right, BinaryOperator op) {
			// The left error is checked first, so it wins when both sides fail.
			if(left is ErrorSTO) {
				return left;
			} else if(right is ErrorSTO) {
				return right;
			}

			return op.DoOp(left, right);
		}

		public static STO UnaryOperation(STO sto, UnaryOperator op) {
			if(sto is ErrorSTO) {
				return sto;
			}

			return op.DoOp(sto);
		}
	}
}
