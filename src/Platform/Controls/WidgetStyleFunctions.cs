namespace Quaratia.Platform.Controls
{
	internal static class WidgetStyleFunctions
	{
		/// <summary>
		/// Writes every determinate text property of the style into the run, whether or not it
		/// already holds that value.
		/// </summary>
		public static void ApplyAllProps(this IWidgetStyle style, TextRun run)
		{
			run.ApplyStyle(style, true);
		}
	}
}
