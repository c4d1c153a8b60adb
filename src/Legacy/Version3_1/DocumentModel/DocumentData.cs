using System;
using System.Globalization;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Checks an annotation value against the data type of its property.
	/// </summary>
	internal class DocumentData
	{
		private DocumentData()
		{
		}

		/// <summary>
		/// An empty value fits every type. A Number must parse as a number and a Date as a date;
		/// text, select-list, hyperlink and workflow values may be any text.
		/// </summary>
		public static bool DataIsOfType(string data, DocumentDataType type)
		{
			if (data == null || data.Length == 0)
				return true;
			switch (type)
			{
				case DocumentDataType.Number:
					double d;
					return double.TryParse(data, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
				case DocumentDataType.Date:
					DateTime dt;
					return DateTime.TryParse(data, out dt);
				default:
					return true;
			}
		}
	}
}
