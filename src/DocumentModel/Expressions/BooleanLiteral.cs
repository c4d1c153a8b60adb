/*
 * Expression node for a boolean literal. It holds one bool, exposes it as an object and as text,
 * and writes it out as a JavaScript keyword. It is persisted under the "value" entry as the text
 * from bool.ToString and read back with bool.Parse.
 */
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions
{
	internal class BooleanLiteral : LiteralExpr
	{
		#region Ctors

		/// <summary>
		/// Leaves _Value false; only LoadObjectData or the LiteralValue setter change it
		/// afterwards.
		/// </summary>
		public BooleanLiteral(PackageObject owner, System.Guid id) :
			base(owner, id)
		{
		}

		public BooleanLiteral(PackageObject owner, bool val) :
			base(owner)
		{
			this._Value = val;
		}

		public BooleanLiteral(PackageObject owner) :
			base(owner)
		{
		}

		#endregion

		#region Properties

		[ComVisible(true)]
		public override string LiteralTextValue
		{
			[ComVisible(true)]
			get
			{
				return _Value.ToString();
			}
		}

		[ComVisible(true)]
		public override object LiteralValue
		{
			[ComVisible(true)]
			get
			{
				return _Value;
			}
			[ComVisible(true)]
			set
			{
				// Unboxing cast: a non-bool value throws InvalidCastException and null throws
				// NullReferenceException.
				_Value = (bool)value;
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				return "Quaratia:Expr:BooleanLiteral";
			}
		}

		#endregion

		#region Public Methods
		
		[ComVisible(true)]
		public override string GetJavaScript()
		{
			// Emits lowercase keywords because bool.ToString gives "True"/"False", which
			// JavaScript does not recognise.
			if (!(bool)LiteralValue)
				return "false";
			else
				return "true";
		}

		#endregion

		#region Org-Persistable

		[ComVisible(true)]
		public override void CommitObjectData()
		{
            AssociatedContext.SaveEntry("value", new Scalar(_Value.ToString()));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// bool.Parse ignores case, so both "True" as saved and "true" load; any other text
			// throws FormatException.
			_Value = bool.Parse(((Scalar)AssociatedContext.GetEntry("value")).Value.ToString());
		}
		#endregion

		private bool _Value;
	}
}
