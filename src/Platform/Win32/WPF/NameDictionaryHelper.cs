using System.Globalization;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace Quaratia.Platform.Win32.WPF
{
	/// <summary>
	/// Picks one name out of the per-language names WPF gives fonts.
	/// </summary>
	static class NameDictionaryHelper
	{
		/// <summary>
		/// The name for the current UI language, else the English one, else the first there is;
		/// null when there is none.
		/// </summary>
		public static string GetDisplayName(LanguageSpecificStringDictionary nameDictionary)
		{
			string name;
			XmlLanguage uiLanguage = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
			if (nameDictionary.TryGetValue(uiLanguage, out name))
				return name;
			if (nameDictionary.TryGetValue(XmlLanguage.GetLanguage("en-us"), out name))
				return name;
			return nameDictionary.Values.FirstOrDefault();
		}
	}
}
