using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions {
	/// <summary>
	/// A list of expressions, such as the values a validator compares against.
	/// </summary>
	internal class ArrayExpr : Expr {
		private List<Expr> _Items = new List<Expr>();

		public ArrayExpr(PackageObject owner, Guid id) : base(owner, id) {}

		[ComVisibleAttribute(true)]
		public IEnumerable<Expr> Items{
			[ComVisibleAttribute(true)]
			get{
				return _Items;
			}
		}

		[ComVisibleAttribute(true)]
		public override string TypeName{
			[ComVisibleAttribute(true)]
			get { return "Quaratia:Expr:ArrayExpr";}
		}

		[ComVisibleAttribute(true)]
		public override void CommitObjectData() {
			OrderedList items = new OrderedList();
			AssociatedContext.SaveEntry("items", items);
			foreach (Expr expr in _Items) {
				items.SaveEntry(new InternalObjectReference(expr));
			}
		}

		[ComVisibleAttribute(true)]
		public override void LoadObjectData() {
			OrderedList list = (OrderedList)AssociatedContext.GetEntry("items");
			foreach (ObjectReference reference in list) {
				_Items.Add(((Expr)reference.ReferredObject));
			}
		}

		/// <summary>
		/// Renders a JavaScript array, e.g. [a, b]. As with a call, an item with no script makes
		/// the whole array null.
		/// </summary>
		[ComVisibleAttribute(true)]
		public override String GetJavaScript() {
			System.Text.StringBuilder sbuilder = new System.Text.StringBuilder();
			sbuilder.Append('[');
			bool isFirstItem = true;
			foreach (Expr item in _Items) {
				if (!isFirstItem) {
					sbuilder.Append(", ");
				}
				else {
					isFirstItem = false;
				}

				String exprStr = item.GetJavaScript();
				if (exprStr == null) return null;
				sbuilder.Append(exprStr);
			}
			sbuilder.Append(']');
			return sbuilder.ToString();
		}
	}
}
