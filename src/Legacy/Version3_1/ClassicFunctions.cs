/*
 * Expands placeholders written as {{Key}} in a template. Each key found by the regex is resolved
 * by GetStencilValue, and that value replaces every copy of the placeholder in the output.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1
{
	internal class ClassicFunctions
	{
		internal ClassicFunctions()
		{
		}

		[ComVisible(true)]
		public static string ProcessStencil(string template, bool companySpecific, string location, string userID)
		{
			string output = template;

			foreach (Match stencilMatch in _STENCIL_REGEX.Matches(template))
			{
				string stencilKey = stencilMatch.Groups["stencil"].Value;
				// Matches are taken from the unchanged template, but replacements build up in
				// output. Replace swaps every occurrence, so if {{UserId}} appears twice, both
				// copies are replaced on the first match.
				output = output.Replace(@"{{" + stencilKey + "}}", GetStencilValue(stencilKey, companySpecific, location, userID));
			}

			return output;
		}

		private static string GetStencilValue(string stencilKey, bool companySpecific, string location, string userID)
		{
			switch (stencilKey)
			{
				case "Server":
					if (companySpecific)
					{
						return location;
					}
					else
					{
						return "www.stencils.example/guide/public";
					}

				case "UserId":
					return userID;

				default:
					// Any key other than Server or UserId aborts the whole expansion instead of
					// leaving the placeholder in place.
					throw new Exception("Unrecognized Stencil Key");
			}
		}

		/// <summary>
		/// Keys must be word characters only, so "{{ Server }}" with spaces is never matched and
		/// stays as written.
		/// </summary>
		static readonly Regex _STENCIL_REGEX = new Regex(@"{{(?<stencil>\w+)}}");
	}
}
