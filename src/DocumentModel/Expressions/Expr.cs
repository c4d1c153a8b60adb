/*
 * Holds persistable expression nodes that render themselves as JavaScript source text. Expr is the
 * abstract base, with a settable local-variable scope and two static fields shared by every
 * instance. EvaluateExprs escapes raw text, hands the escaped body to Evaluater.generate, and
 * wraps the result in single quotes. BinaryExpr joins two child expressions with a BinaryOp and
 * builds its script by recursing into both children. It persists the children as internal object
 * references and the operator as an integer scalar.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using Quaratia.StringFunctionsParser;

namespace Quaratia.DocumentModel.Expressions {
	public abstract class Expr : PersistableObject {
		/// <summary>
		/// Both static fields hold one value shared across every expression node, not one per
		/// instance.
		/// </summary>
		public static DiagramEditor.HtmlRenderingContext Context;
		public static List<System.Guid> RefChain;

		public abstract string GetJavaScript();

		private LocalVariableSet localVariableSet;
		public LocalVariableSet Scope {
			get { return this.localVariableSet; }
			set { this.localVariableSet = value; }
		}

		public Expr(PackageObject owner, Guid id) : base(owner, id) { }
		public Expr(PackageObject owner) : base(owner) { }

		/// <param name="str">The string that contains exprs that will be externalized.</param>
		/// <param name="scope">The applicable scopes of values for the expressions.</param>
		public static string EvaluateExprs(string str, IScope scope) {
			// Escape the string into the string literal format
			str = str.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r\n", "\\n").Replace("\r", "\\n").Replace("\n", "\\n");

			// The replacements above run backslash first so the backslashes they insert are not
			// doubled, and \r\n before a lone \r so a Windows line break becomes one \n rather
			// than two; for example it's becomes it\'s.
			var outString = Evaluater.generate(str, scope);
			return "'" + outString + "'";
		}
	}		
	
	class BinaryExpr : Expr {
		private BinaryOp op;
		private Expr left;
		private Expr right;

		public BinaryExpr(PackageObject owner, Guid id) : base(owner, id) { }
		public BinaryExpr(PackageObject owner) : base(owner) { }

		/// <summary>
		/// Sets both operands and then the operator; the other two constructors leave them unset
		/// for LoadObjectData or the property setters to fill.
		/// </summary>
		public BinaryExpr(PackageObject owner, BinaryOp op, Expr left, Expr right) : base(owner) {
			this.LeftExpr = left;
			this.RightExpr = right;
			this.Operation = op;
		}		

		public BinaryOp Operation {
			get {
				return op;
			}
			set {
				this.op = value;
			}
		}

		public Expr LeftExpr {
			get {
				return left;
			}
			set {
				this.left = value;
			}
		}

		public Expr RightExpr {
			get {
				return right;
			}
			set {
				this.right = value;
			}
		}

		public override string TypeName {
			get {
				return "Quaratia:Expr:BinaryExpr";
			}
		}

		/// <summary>
		/// Renders "(left) op (right)". For &lt;, &gt;, &lt;= and &gt;= the right side is wrapped
		/// in Number(...) so JavaScript compares numerically; == and != compare without conversion.
		/// Contains and DoesNotContain give "(left).toString().indexOf(right)" != -1 and == -1.
		/// </summary>
		public override string GetJavaScript() {
			
			System.Text.StringBuilder javaScriptString = new System.Text.StringBuilder();  //JavaScript for this actual expressoin

			//Add left side
			javaScriptString.Append('(');
			
			// A null script from either child stops the render and yields the literal false,
			// discarding whatever was already appended.
			var leftScript = this.LeftExpr.GetJavaScript();
			if(leftScript != null) {
				javaScriptString.Append(leftScript);
			} else {
				return "false";
			}
			javaScriptString.Append(')');

			//Add operator
			switch(this.Operation) {
				case BinaryOp.LogicalAnd: javaScriptString.Append(" && ");   break;
				case BinaryOp.LogicalOr: javaScriptString.Append(" || ");   break;
				case BinaryOp.Equals: javaScriptString.Append(" == "); break;
				case BinaryOp.NotEquals: javaScriptString.Append(" != "); break;
				case BinaryOp.GreaterThan: javaScriptString.Append(" > "); break;
				case BinaryOp.LessThan: javaScriptString.Append(" < "); break;
				case BinaryOp.GreaterThanEqualTo: javaScriptString.Append(" >= "); break;
				case BinaryOp.LessThanEqualTo: javaScriptString.Append(" <= "); break;
				case BinaryOp.Contains:
				// Contains and DoesNotContain emit the same text here; only the suffix appended
				// after the right side tells them apart. A BinaryOp value with no case appends no
				// operator text.
				case BinaryOp.DoesNotContain: javaScriptString.Append(".toString().indexOf"); break;
			}

			//Add whether we need to convert the rest of this expression to be a number
			bool needToConvertToNumericExp =
				this.Operation == BinaryOp.GreaterThan ||
				this.Operation == BinaryOp.GreaterThanEqualTo ||
				this.Operation == BinaryOp.LessThan ||
				this.Operation == BinaryOp.LessThanEqualTo;

			// With left child a and right child b, GreaterThan yields (a) > Number(b), while
			// LogicalAnd yields (a) && (b).
			if(needToConvertToNumericExp) {
				javaScriptString.Append("Number(");
			} else {
				javaScriptString.Append('(');
			}

			//Add right side
			var rightScript = this.RightExpr.GetJavaScript();
			if(rightScript != null) {
				javaScriptString.Append(rightScript);
			} else {
				return "false";
			}

			//Finish 
			if(needToConvertToNumericExp) {
				javaScriptString.Append(")");
			} else {
				javaScriptString.Append(')');
			}

			if(this.Operation == BinaryOp.Contains) {
				javaScriptString.Append(" != -1");
			} else if(this.Operation == BinaryOp.DoesNotContain) {
				javaScriptString.Append(" == -1");
			}

			return javaScriptString.ToString();
		}

		public override void CommitObjectData() {
			AssociatedContext.SaveEntry("left-expr", new InternalObjectReference(this.LeftExpr));
			AssociatedContext.SaveEntry("right-expr", new InternalObjectReference(this.RightExpr));
			AssociatedContext.SaveEntry("operation", new Scalar((int)this.Operation));			
		}

		public override void LoadObjectData() {

			// Key names must match those written by CommitObjectData, and the operator round-trips
			// as its integer value, so renumbering BinaryOp members would change the meaning of
			// saved documents.
			LeftExpr = (Expr)((ObjectReference)AssociatedContext.GetEntry("left-expr")).ReferredObject;
			RightExpr = (Expr)((ObjectReference)AssociatedContext.GetEntry("right-expr")).ReferredObject;
			Operation = (BinaryOp)(int)((Scalar)AssociatedContext.GetEntry("operation")).Value;

		}
	}
}
