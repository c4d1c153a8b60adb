using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// One stored value: a string, integer, single, double or Guid. Two scalars are equal as keys
	/// when their values are equal.
	/// </summary>
	internal class Scalar : Keyable
	{
		private ScalarType _Type;
		private object _Value;

		private Scalar(ScalarType type, object val, DocumentPersistenceContext ctx) : base(ctx)
		{
			_Type = type;
			_Value = val;
		}

		public Scalar(string val, DocumentPersistenceContext ctx) : this(ScalarType.String, val, ctx) { }

		public Scalar(int val, DocumentPersistenceContext ctx) : this(ScalarType.Integer, val, ctx) { }

		public Scalar(float val, DocumentPersistenceContext ctx) : this(ScalarType.Single, val, ctx) { }

		public Scalar(double val, DocumentPersistenceContext ctx) : this(ScalarType.Double, val, ctx) { }

		public Scalar(Guid val, DocumentPersistenceContext ctx) : this(ScalarType.Guid, val, ctx) { }

		/// <summary>
		/// Takes its type from the value, which must be one of the five scalar types.
		/// </summary>
		public Scalar(object val, DocumentPersistenceContext ctx) : this(GetScalarType(val), val, ctx) { }

		private static ScalarType GetScalarType(object val)
		{
			if (val is string)
				return ScalarType.String;
			if (val is int)
				return ScalarType.Integer;
			if (val is float)
				return ScalarType.Single;
			if (val is double)
				return ScalarType.Double;
			if (val is Guid)
				return ScalarType.Guid;
			throw new Exception("Unrecognized scalar type");
		}

		/// <summary>
		/// Reads a value from its stored text, as the 2.0 XML format keeps it.
		/// </summary>
		public Scalar(ScalarType type, string serialData, DocumentPersistenceContext ctx)
			: this(type, Parse(type, serialData), ctx)
		{
		}

		private static object Parse(ScalarType type, string s)
		{
			switch (type)
			{
				case ScalarType.String:
					return s;
				case ScalarType.Integer:
					return int.Parse(s, CultureInfo.InvariantCulture);
				case ScalarType.Single:
					return float.Parse(s, CultureInfo.InvariantCulture);
				case ScalarType.Double:
					return double.Parse(s, CultureInfo.InvariantCulture);
				case ScalarType.Guid:
					return new Guid(s);
			}
			throw new Exception("Invalid enum value.");
		}

		[ComVisible(true)]
		public ScalarType Type
		{
			[ComVisible(true)]
			get { return _Type; }
		}

		[ComVisible(true)]
		public object Value
		{
			[ComVisible(true)]
			get { return _Value; }
		}

		protected override object KeyValue
		{
			get { return _Value; }
		}
	}
}
