/*
 * Static helpers for HTML output that format a color as a hex string and strip script and object
 * blocks, inline event-handler attributes and base tags from markup through a chain of regex
 * passes, each working on the previous pass's output.
 */
using System;
using System.Text.RegularExpressions;
using System.Drawing;

namespace Quaratia.Legacy.Version3_1
{
    class HtmlFunctions
    {
        private HtmlFunctions()
        {
        }

        public static string GetHexRgbValue(Color color)
        {
            // For example, R=255, G=0, B=128 gives "#FF0080"; alpha is dropped.
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        public static string CleanHtml(string html)
        {
            Regex regex = new Regex("<script[^>]*>.*?</script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string result = regex.Replace(html, "");

            regex = new Regex("<object[^>]*>.*?</object>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            result = regex.Replace(result, "");

            // Removes opening object tags that had no closing tag for the earlier pass.
            regex = new Regex("<object[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            result = regex.Replace(result, "");

            // event handlers
            regex = new Regex("([^a-z])on[a-z_0-9]+=[\"'][^\"]+[\"']", RegexOptions.IgnoreCase);
            // "$1" restores the character matched before "on", so only the attribute is removed.
            result = regex.Replace(result, "$1");
            
            // Catches unquoted values, which end at the next space.
            regex = new Regex("([^a-z])on[a-z_0-9]+=[^ ]+", RegexOptions.IgnoreCase);
            result = regex.Replace(result, "$1");

            // base url tags
            regex = new Regex("<base[^>]*>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            result = regex.Replace(result, "");            

            return result;
        }
    }
}
