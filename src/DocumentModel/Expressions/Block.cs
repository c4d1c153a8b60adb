using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions {
	/// <summary>
	/// An ordered list of expressions that run one after another, such as the calls of a set
	/// action.
	/// </summary>
	internal class Block : Expr {
		private List<Expr> _SubExpressions = new List<Expr>();

		public Block(PackageObject owner, Guid id) : base(owner, id) {}

		public Block(PackageObject owner) : base(owner) { }

		[ComVisibleAttribute(true)]
		public IEnumerable<Expr> SubExpressions{
			[ComVisibleAttribute(true)]
			get{
				return _SubExpressions;
			}
		}

		[ComVisibleAttribute(true)]
		public int SubExpressionCount{
			[ComVisibleAttribute(true)]
			get{
				return _SubExpressions.Count;
			}
		}

		[ComVisibleAttribute(true)]
		public void AddSubExpression(Expr expr){
			_SubExpressions.Add(expr);
		}

		[ComVisibleAttribute(true)]
		public override string TypeName{
			[ComVisibleAttribute(true)]
			get { return "Quaratia:Expr:Block";}
		}

		[ComVisibleAttribute(true)]
		public override void CommitObjectData() {
			OrderedList subExpressions = new OrderedList();
			// Saved as references in an ordered list, so the order of the statements survives a
			// save and load.
			AssociatedContext.SaveEntry("sub-expressions", subExpressions);
			foreach (Expr expr in _SubExpressions) {
				subExpressions.SaveEntry(new InternalObjectReference(expr));
			}
		}

		[ComVisibleAttribute(true)]
		public override void LoadObjectData() {
			OrderedList list = (OrderedList)AssociatedContext.GetEntry("sub-expressions");
			foreach (ObjectReference reference in list) {
				_SubExpressions.Add(((Expr)reference.ReferredObject));
			}
		}

		/// <summary>
		/// One statement per sub-expression, each ended by a semicolon. A sub-expression with no
		/// script (a widget that is not generated) is left out; the others still run.
		/// </summary>
		[ComVisibleAttribute(true)]
		public override String GetJavaScript() {
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
			foreach (Expr expr in _SubExpressions) {
				String exprStr = expr.GetJavaScript();
				if (exprStr == null) continue;
				sbuilder.Append(exprStr);
				sbuilder.Append(";\r\n");
			}
			return sbuilder.ToString();
		}
	}
}
