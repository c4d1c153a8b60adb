using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.TextFormatting;

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
	///<summary>Hands the runs of one paragraph of an AxAttributedString to the WPF text
	///formatter; the paragraph ends after the last run's text.</summary>
	internal class AxAttributedStringTextSource : TextSource
	{
		readonly List<TextRun> _Runs;

		public AxAttributedStringTextSource(IEnumerable<TextRun> runs)
		{
			_Runs = runs.ToList();
		}

		public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
		{
			int start = 0;
			foreach (TextRun run in _Runs)
			{
				int length = run.Text.Length;
				if (textSourceCharacterIndex < start + length)
				{
					int offset = textSourceCharacterIndex - start;
					return new TextCharacters(run.Text, offset, length - offset, new GenericTextRunProperties(run));
				}
				start += length;
			}
			return new TextEndOfParagraph(1);
		}

		public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText(int textSourceCharacterIndexLimit)
		{
			int start = 0;
			foreach (TextRun run in _Runs)
			{
				int length = run.Text.Length;
				if (textSourceCharacterIndexLimit <= start + length)
				{
					int count = textSourceCharacterIndexLimit - start;
					CharacterBufferRange range = new CharacterBufferRange(run.Text, 0, count);
					return new TextSpan<CultureSpecificCharacterBufferRange>(count,
						new CultureSpecificCharacterBufferRange(System.Globalization.CultureInfo.CurrentUICulture, range));
				}
				start += length;
			}
			return new TextSpan<CultureSpecificCharacterBufferRange>(0,
				new CultureSpecificCharacterBufferRange(System.Globalization.CultureInfo.CurrentUICulture, CharacterBufferRange.Empty));
		}

		public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex(int textSourceCharacterIndex)
		{
			return textSourceCharacterIndex;
		}
	}
}
