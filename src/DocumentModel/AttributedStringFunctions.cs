/*
 * Converts an attributed string to HTML. Each paragraph becomes a p element styled from its first
 * run's alignment and line spacing, and each run becomes a span styled from its own text style.
 * When a base style is given, each run's style is first chained to it before it is written as CSS.
 */
using Quaratia.Platform;
using System.Text;
using Quaratia.Platform.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
	internal static class AttributedStringFunctions
	{
		private static string GetStyle(TextRun run, bool usePointForUnit, float dpi, RichTextStyle baseStyle)
		{
			var style = run.Style as RichTextStyle;

			// combine links
			if (baseStyle != null)
			{
				// Links the run's style to the base style and calls SyncAll and SyncAvailability
				// on the chain before the style is written; the chain object itself is not kept.
				var chain = new StyleChain<RichTextStyle>(style, baseStyle);
				chain.SyncAll();
				chain.SyncAvailability();
			}

			return style.ToHtml(usePointForUnit, dpi);
		}

		private static string GetParagraphStyle(TextRun run, bool usePointForUnit, float dpi, RichTextStyle baseStyle)
		{
			var style = run.Style as RichTextStyle;

			// combine links
			if (baseStyle != null)
			{
				var chain = new StyleChain<RichTextStyle>(style, baseStyle);
				chain.SyncAll();
				chain.SyncAvailability();
			}

			string textAlign = $"text-align:{GetHtmlAlignment(run.HorizontalAlignment)};";
			// A line spacing of 0 writes no line-height declaration. Any other value is converted
			// with the same unit and DPI settings used for font sizes.
			string lineHeight = style.LineSpacingProp.Value == 0 ? "" :
				"line-height:" + style.LineSpacingProp.Value.GetHtmlFontSize(usePointForUnit, dpi) + ";";

			return textAlign + lineHeight;
		}

		private static string GetHtmlAlignment(AxStringAlignment horizontalAlignment)
		{
			switch (horizontalAlignment)
			{
				case AxStringAlignment.Near:
					return "left";
				case AxStringAlignment.Center:
					return "center";
				case AxStringAlignment.Far:
					return "right";
				// None is written the same as Near, as left; any value not listed throws.
				case AxStringAlignment.None:
					return "left";
				default:
					throw new ArgumentOutOfRangeException(nameof(horizontalAlignment));
			}
		}

	    [ComVisible(true)]
		public static string ToHtml(this AxAttributedString str, bool usePointForUtnit = false, float dpi = 96, RichTextStyle baseStyle = null,
			bool forJavaScript = false)
		{
			var builder = new StringBuilder();

			foreach (var p in str.Paragraphs)
			{

				var pSum = new StringBuilder();

				foreach (TextRun r in p)
				{
					// The paragraph tag is opened only before the first run, so the paragraph's
					// alignment and line height come from that run alone.
					if (pSum.Length == 0) pSum.AppendFormat("<p style=\"{0}\">", GetParagraphStyle(r, usePointForUtnit, dpi, baseStyle));

					// An empty run is given a single space, written back to the run itself, so its
					// span still has text.
					if (r.Text.Length == 0)
						r.Text = " ";

					// forJavaScript chooses which HtmlFunctions escaping is applied to the run
					// text.
					pSum.AppendFormat("<span style=\"{0}\">{1}</span>", GetStyle(r, usePointForUtnit, dpi, baseStyle),
						forJavaScript ? HtmlFunctions.GetHtmlFromTextForJavaScript(r.Text) : HtmlFunctions.GetHtmlFromText(r.Text));
				}

				builder.Append(pSum);

				builder.AppendFormat("</p>");
			}

			return builder.ToString();
		}
	}
}
