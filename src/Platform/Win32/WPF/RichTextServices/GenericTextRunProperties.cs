using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
	///<summary>The WPF text formatting properties of one TextRun: its font, size in points,
	///weight, style, underline and colour.</summary>
	internal class GenericTextRunProperties : TextRunProperties
	{
		readonly Typeface _Typeface;
		readonly double _EmSize;
		readonly Brush _ForegroundBrush;
		readonly TextDecorationCollection _TextDecorations;

		public GenericTextRunProperties(TextRun run)
		{
			_Typeface = new Typeface(new FontFamily(run.FontName),
				run.Italic ? FontStyles.Italic : FontStyles.Normal,
				run.Bold ? FontWeights.Bold : FontWeights.Normal,
				FontStretches.Normal);
			_EmSize = MathAdditions.PointsToPixels(run.FontSize);
			_ForegroundBrush = new SolidColorBrush(run.ForeGroundColor.ToWPFColor());
			_TextDecorations = run.Underline ? System.Windows.TextDecorations.Underline : new TextDecorationCollection();
		}

		public override Typeface Typeface { get { return _Typeface; } }

		public override double FontRenderingEmSize { get { return _EmSize; } }

		public override double FontHintingEmSize { get { return _EmSize; } }

		public override TextDecorationCollection TextDecorations { get { return _TextDecorations; } }

		public override Brush ForegroundBrush { get { return _ForegroundBrush; } }

		public override Brush BackgroundBrush { get { return null; } }

		public override CultureInfo CultureInfo { get { return CultureInfo.CurrentUICulture; } }

		public override TextEffectCollection TextEffects { get { return null; } }
	}
}
