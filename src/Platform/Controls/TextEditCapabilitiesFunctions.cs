/*
 * Tests single capability bits, or groups of them, in a TextEditCapabilities value. Every test
 * goes through one private mask test, so callers ask whether a widget allows an edit without
 * writing the bitwise logic themselves.
 */
namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// Each test is true when the capabilities hold that flag; the Any tests need one of a group.
	/// </summary>
	internal static class TextEditCapabilitiesFunctions
	{
		/// <summary>
		/// Masks capabilities with flags and compares the result to None. It is true when at least
		/// one bit of flags is set, and false for flags of None.
		/// </summary>
		private static bool Has(TextEditCapabilities capabilities, TextEditCapabilities flags)
		{
			// Example: Bold | Italic is 24. Masking with Underline, 32, gives 0, so false; masking
			// with Bold, 8, gives 8, so true.
			return (capabilities & flags) != TextEditCapabilities.None;
		}

		/// <summary>
		/// Each test below passes Has the single flag of the same name.
		/// </summary>
		public static bool StyleName(TextEditCapabilities c) { return Has(c, TextEditCapabilities.StyleName); }
		public static bool FontFamily(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FontFamily); }
		public static bool FontSize(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FontSize); }
		public static bool Bold(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Bold); }
		public static bool Italic(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Italic); }
		public static bool Underline(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Underline); }
		public static bool FontFill(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FontFill); }
		public static bool Fill(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Fill); }
		public static bool FillWithGradient(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FillWithGradient); }
		public static bool FillWithAlpha(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FillWithAlpha); }
		public static bool FillWithNoFill(TextEditCapabilities c) { return Has(c, TextEditCapabilities.FillWithNoFill); }
		public static bool BorderFill(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BorderFill); }
		public static bool BorderFillWithGradient(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BorderFillWithGradient); }
		public static bool BorderFillWithAlpha(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BorderFillWithAlpha); }
		public static bool BorderFillWithNoFill(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BorderFillWithNoFill); }
		public static bool BorderWidth(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BorderWidth); }
		public static bool LinePattern(TextEditCapabilities c) { return Has(c, TextEditCapabilities.LinePattern); }
		public static bool LineEnds(TextEditCapabilities c) { return Has(c, TextEditCapabilities.LineEnds); }
		public static bool HorizontalAlignRight(TextEditCapabilities c) { return Has(c, TextEditCapabilities.HorizontalAlignRight); }
		public static bool VerticalAlignBottom(TextEditCapabilities c) { return Has(c, TextEditCapabilities.VerticalAlignBottom); }
		public static bool PaddingLeft(TextEditCapabilities c) { return Has(c, TextEditCapabilities.PaddingLeft); }
		public static bool PaddingTop(TextEditCapabilities c) { return Has(c, TextEditCapabilities.PaddingTop); }
		public static bool PaddingRight(TextEditCapabilities c) { return Has(c, TextEditCapabilities.PaddingRight); }
		public static bool PaddingBottom(TextEditCapabilities c) { return Has(c, TextEditCapabilities.PaddingBottom); }
		public static bool LineSpacing(TextEditCapabilities c) { return Has(c, TextEditCapabilities.LineSpacing); }
		public static bool BulletedList(TextEditCapabilities c) { return Has(c, TextEditCapabilities.BulletedList); }
		public static bool NumberedList(TextEditCapabilities c) { return Has(c, TextEditCapabilities.NumberedList); }
		/// <summary>
		/// Image is bit 31, and the four state flags sit above it in bits 32 to 35, which is why
		/// the enum is based on long; an int could not hold them.
		/// </summary>
		public static bool Image(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Image); }
		/// <summary>
		/// MouseOver is 1L &lt;&lt; 32, which the mask keeps only because both operands are long.
		/// </summary>
		public static bool MouseOver(TextEditCapabilities c) { return Has(c, TextEditCapabilities.MouseOver); }
		public static bool MouseDown(TextEditCapabilities c) { return Has(c, TextEditCapabilities.MouseDown); }
		public static bool Selected(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Selected); }
		public static bool Disabled(TextEditCapabilities c) { return Has(c, TextEditCapabilities.Disabled); }

		/// <summary>
		/// Has needs only one bit of the combined mask, so any of the three horizontal alignments
		/// is enough; HorizontalAlignRight alone passes.
		/// </summary>
		public static bool AnyHorizontalAlign(TextEditCapabilities c)
		{
			return Has(c, TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight);
		}

		/// <summary>
		/// The same any-of test over the four state bits. A value holding only Disabled gives true;
		/// one holding Bold alone gives false.
		/// </summary>
		public static bool AnyState(TextEditCapabilities c)
		{
			return Has(c, TextEditCapabilities.MouseOver | TextEditCapabilities.MouseDown | TextEditCapabilities.Selected | TextEditCapabilities.Disabled);
		}
	}
}
