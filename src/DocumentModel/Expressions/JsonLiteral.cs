using System;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.Platform;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Expressions
{
	/// <summary>
	/// JSON "array"
	/// </summary>
	internal class JsonLiteral : LiteralExpr
	{
		private string _Value;      

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="id"></param>
		public JsonLiteral(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner"></param>
		public JsonLiteral(PackageObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// String value that will be displayed in the UI and exported in text generators (word, excel, XML, etc...)
		/// </summary>
		[ComVisible(true)]
		public override string LiteralTextValue
		{
			get { return _Value; }
		}

		[ComVisible(true)]
		public override object LiteralValue
		{
			get { return _Value; }
			// Any assigned object is kept only as its ToString() text.
			set { _Value = value.ToString(); }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:Expr:JsonLiteral"; }
		}

		/// <summary>
		/// JavaScript that parses the JSON text into an object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(true)]
		public override string GetJavaScript()
		{
			// The JSON text is passed as data to JSON.parse, not written into the page as script
			// source.
			return "JSON.parse(" + ToJavaScriptStringLiteral(_Value) + ")";
		}

		private static string ToJavaScriptStringLiteral(string value)
		{
			// Produces a single-quoted literal. Null input yields ''.
			var builder = new StringBuilder("'");
			foreach (char c in value ?? "")
			{
				if (c == '\\' || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' ||
					c < ' ' || c == '\u2028' || c == '\u2029')
					builder.AppendFormat("\\u{0:x4}", (int)c);
				else
					builder.Append(c);
			}
			return builder.Append('\'').ToString();
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			// The "value" key must match the one LoadObjectData reads.
			AssociatedContext.SaveEntry("value",new Scalar(_Value));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_Value = ((Scalar)AssociatedContext.GetEntry("value")).Value.ToString();
		}
	}
}
