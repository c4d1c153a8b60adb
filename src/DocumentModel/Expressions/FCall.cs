/*
 * Represents a function call expression as a function name plus an ordered list of argument
 * expressions. Arguments can be replaced as a whole, appended or read by index. CommitObjectData
 * and LoadObjectData persist the name as a scalar and the arguments as an ordered list of object
 * references. GetJavaScript renders the call as source text by asking each argument for its own
 * JavaScript.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions {
	internal class FCall : Expr{
		private string _FunctionName;
		private List<Expr> _Args = new List<Expr>();

		public FCall(PackageObject owner, Guid id) : base(owner, id) {}

		public FCall(PackageObject owner) : base(owner) { }

		public FCall(PackageObject owner, string functionName, params Expr []args):base(owner){
			_FunctionName = functionName;
			_Args.AddRange(args);
		}

		[ComVisibleAttribute(true)]
		public string FunctionName{
			[ComVisibleAttribute(true)]
			get{
				return _FunctionName;
			}
			[ComVisibleAttribute(true)]
			set{
				_FunctionName = value;
			}
		}

		[ComVisibleAttribute(true)]
		public IEnumerable<Expr> Args{
			[ComVisibleAttribute(true)]
			get{
				return _Args;
			}
			[ComVisibleAttribute(true)]
			set{
				// Copies the given sequence, so the caller's collection stays separate from this
				// call's arguments.
				_Args = new List<Expr>(value);
			}
		}

		[ComVisibleAttribute(true)]
		public int ArgCount{
			[ComVisibleAttribute(true)]
			get{
				return _Args.Count;
			}
		}

		[ComVisibleAttribute(true)]
		public Expr GetArg(int index){
			return _Args[index];
		}

		[ComVisibleAttribute(true)]
		public int AddArg(Expr arg){
			_Args.Add(arg);
			// Returns the new argument's position; for example, adding to a call with two
			// arguments returns 2.
			return _Args.Count-1;
		}

		[ComVisibleAttribute(true)]
		public override string TypeName{
			[ComVisibleAttribute(true)]
			get { return "Quaratia:Expr:FCall";}
		}

		[ComVisibleAttribute(true)]
		public override void CommitObjectData() {
			AssociatedContext.SaveEntry("function-name", new Scalar(_FunctionName));
			OrderedList args = new OrderedList();
			AssociatedContext.SaveEntry("args", args);
			foreach (Expr expr in _Args) {
				args.SaveEntry(new InternalObjectReference(expr));
			}
		}

        [ComVisibleAttribute(true)]
		public override void LoadObjectData() {
			_FunctionName = ((Scalar)AssociatedContext.GetEntry("function-name")).Value.ToString();

			OrderedList list = (OrderedList)AssociatedContext.GetEntry("args");
			foreach (ObjectReference reference in list) {
				// Appends to any arguments already in the list, keeping the saved order.
				_Args.Add(((Expr)reference.ReferredObject));
			}
		}

        [ComVisibleAttribute(true)]
		public override String GetJavaScript() {
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
			sbuilder.Append(FunctionName);
			sbuilder.Append('(');
			bool isFirstArg = true;
			foreach (Expr arg in Args) {
				if (!isFirstArg) {
					sbuilder.Append(", ");
				}
				else {
					isFirstArg = false;
				}

				// A null argument is skipped, and resetting the flag makes the next argument reuse
				// the separator already written, so f with arguments [a, null, b] gives "f(a, b)".
				if (arg == null) {
					isFirstArg = true;
					continue;
				}

				String exprStr = arg.GetJavaScript();
				// If any argument cannot be rendered, the whole call yields null.
				if (exprStr == null) return null;
				sbuilder.Append(exprStr);
			}
			sbuilder.Append(")");
			return sbuilder.ToString();
		}
	}
}
