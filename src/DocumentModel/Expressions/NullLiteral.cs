/*
 * Represents a null literal in an expression. Its value is always null and any value assigned to
 * it is discarded. It reports empty literal text but emits the JavaScript keyword null. Its load
 * and commit hooks store nothing of their own.
 */
using System;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;
using Quaratia.International;
using Quaratia.DocumentModel.Generators;

namespace Quaratia.DocumentModel.Expressions
{
	/// <summary>
	/// This class is used to represent a null literal inside of an expression.
	/// </summary>
	internal class NullLiteral : LiteralExpr
	{
		#region Constructors

		public NullLiteral(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		public NullLiteral(PackageObject owner)
			: base(owner)
		{
		}
		#endregion

		#region Public properties
		[ComVisible(true)]
		public override string LiteralTextValue
		{
			[ComVisible(true)]
			get
			{
                // Empty text is the literal's display value; the script form "null" comes only
                // from GetJavaScript.
                return "";
			}
		}

		[ComVisible(true)]
		public override object LiteralValue
		{
			[ComVisible(true)]
			get
			{
				return null;
			}
			[ComVisible(true)]
			set
			{
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				return "Quaratia:Expr:NullLiteral";
			}
		}
		#endregion

		#region Public Methods

		[ComVisible(true)]
		public override string GetJavaScript()
		{
			// Used unchanged when the expression is turned into script.
			return "null";
		}
		[ComVisible(true)]
		public override void CommitObjectData()
		{
		}
		[ComVisible(true)]
		public override void LoadObjectData()
		{
		}

		#endregion

	}
}
