/*
 * A symbol table keeps a list of scopes and resolves variable names against it. Found variables
 * may be added to a shared set. Function and property names come from fixed static catalogues that
 * give their result and required types.
 */
using Quaratia.Linq;
using System.Collections.Generic;
using System;
using Quaratia.Linq.Collections;

namespace Quaratia.StringFunctionsParser {
	internal class SymbolTable {
		readonly List<IScope> _ScopeStack;
		AxSet<IVariable> _VaribaleSet;

		public SymbolTable() {
			_ScopeStack = new List<IScope>();
		}

		public void AddScope(IScope scope) {
			_ScopeStack.Add(scope);
		}

		public void CloseScope() {
			// Calling this with no scopes open makes List.RemoveAt throw
			// ArgumentOutOfRangeException.
			_ScopeStack.RemoveAt(_ScopeStack.Count - 1);
		}

		public STO Access(string varName) {
			foreach(var scope in _ScopeStack.ReverseEnumerable()) {
				// Null scopes are allowed and skipped, for example a null global scope.
				var variable = scope == null ? null : scope.GetVarByName(varName);
				if(variable != null) {
					AddVariableToSet(variable);
					// The returned value is the variable's script text. Its type is Unknown, which
					// ToString treats as non-numeric.
					return new VarSTO(varName, Type.Unknown, variable.GetQuaratiaScript());
				}
			}
			// An unresolved name becomes an ErrorSTO whose value is the name itself. MyParser's
			// operations then pass it upward.
			return new ErrorSTO(varName, Type.Error, varName);
		}

		private void AddVariableToSet(IVariable variable) {
			if(_VaribaleSet != null) _VaribaleSet.Add(variable);
		}

		public void SetVariableSet(AxSet<IVariable> set) {
			_VaribaleSet = set;
		}

		/// <summary>
		/// Only the listed names resolve. Here the third argument is the printed text and the
		/// fourth is the type the callee must have.
		/// </summary>
		public static STO AccessFunc(string funcName) {
			switch(funcName) {
				case "substring":
					return new FuncSTO(funcName, Type.String, funcName, Type.String);
				case "toFixed":
					return new FuncSTO(funcName, Type.String, funcName, Type.Float);
				case "toLowerCase":
					return new FuncSTO(funcName, Type.String, funcName, Type.String);
				case "toUpperCase":
					return new FuncSTO(funcName, Type.String, funcName, Type.String);
				case "toString":
					return new FuncSTO(funcName, Type.String, funcName);
				default:
					return new ErrorSTO(funcName, Type.Error, "unknown function");
			}
		}

		public static STO AccessProp(string propName) {
			switch(propName) {
				case "length":
					return new FuncSTO(propName, Type.Int, propName, Type.String);
				default:
					return new ErrorSTO(propName, Type.Error, "unknown property");
			}
		}
	}
}
