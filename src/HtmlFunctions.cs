using System;
using System.Net;

namespace Quaratia
{
    /// <summary>
    /// Turns plain text into HTML for the generated prototype pages.
    /// </summary>
    static class HtmlFunctions
    {
        /// <summary>
        /// Encodes the HTML special characters (&amp;, &lt;, &gt;, quotes) and turns each line
        /// break (CRLF, CR or LF) into a &lt;br&gt;. For example, "a &lt; b\r\nc" gives
        /// "a &amp;lt; b&lt;br&gt;c".
        /// </summary>
        public static string GetHtmlFromText(this string text)
        {
            return WebUtility.HtmlEncode(text).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br>");
        }

        /// <summary>
        /// As GetHtmlFromText, with every space written as &amp;nbsp; so runs of spaces are not
        /// collapsed.
        /// </summary>
        public static string GetHtmlFromTextPreserveSpaces(this string text)
        {
            return GetHtmlFromText(text).Replace(" ", "&nbsp;");
        }

        /// <summary>
        /// As GetHtmlFromText, for HTML that is put into a quoted JavaScript string: backslashes
        /// are doubled. Quotes are already encoded as entities, and no line break is left.
        /// </summary>
        public static string GetHtmlFromTextForJavaScript(this string text)
        {
            return GetHtmlFromText(text.Replace("\\", "\\\\"));
        }
    }
}
