using System.Text;

namespace Quaratia.Constants
{
	internal static class StylePropFunctions
	{
		/// <summary>
		/// The property name for a style definition: FORE_GROUND_FILL gives "ForeGroundFill".
		/// </summary>
		public static string Name(StyleDefinitions prop)
		{
			StringBuilder name = new StringBuilder();
			foreach (string word in prop.ToString().Split('_'))
			{
				name.Append(word.Substring(0, 1));
				name.Append(word.Substring(1).ToLowerInvariant());
			}
			return name.ToString();
		}
	}
}
