using System;
using System.Windows;
using System.Windows.Media.TextFormatting;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.WPF.RichTextServices
{
	///<summary>Something that takes away some of the drudgery of creating a class 
	///that inherits from TextParagraphProperties by already creating one for
	///us based on a TextRun.</summary>
	internal class GenericTextRunParagraphProperties : TextParagraphProperties
	{
		private readonly TextRunProperties _DefaultTextRunProperties;

		TextRun crp;
		///<summary>Gets the TextRun this paragraph represents.</summary>
		[ComVisible(true)]
		public TextRun Run { [ComVisible(true)] get {return crp;} private set {crp = value;} }
		/// <summary>
		/// Lines wrap unless SetTextWrapping is called. This is the only setting that can change
		/// after construction.
		/// </summary>
		TextWrapping _TextWrapping = TextWrapping.Wrap;

		///<summary>Initializes a new instance of the GenericTextRunParagraphProperties class. Based
		///on the given TextRun.</summary>
		public GenericTextRunParagraphProperties(TextRun run)
		{
			Run = run;
			// The default run properties are built once from the same run, so empty paragraphs
			// take that run's formatting.
			_DefaultTextRunProperties = new GenericTextRunProperties(run);
		}


		///<summary>Gets the direction of flow for lines of text (which are displayed in paragraphs)
		///in a TextBlock.</summary>
		[ComVisible(true)] public override FlowDirection FlowDirection
		{
			// Lines flow left to right no matter what the run contains.
			[ComVisible(true)] get {return FlowDirection.LeftToRight;}
		}

		///<summary>Gets the horizontal alignment of lines of text in a TextBlock.</summary>
		[ComVisible(true)] public override TextAlignment TextAlignment
		{
			// The alignment is read from the run on each access instead of being stored.
			[ComVisible(true)] get {return PlatformConverterAX2WPF.ToWPFTextAlignment(Run.HorizontalAlignment);}
		}

		///<summary>Gets the maximum height of the lines in a TextBlock.</summary>
		[ComVisible(true)] public override double LineHeight
		{
			[ComVisible(true)] get
			{
				// A spacing of 0 means no explicit spacing. NaN leaves the line height to the font
				// instead of forcing a height of zero.
				if (Run.LineSpacing == 0)
					return double.NaN;
				return MathAdditions.PointsToPixels(Run.LineSpacing);
			}
		}

		///<summary>Gets a Boolean value that determines if the first line in a paragraph 
		///of text is collapsed to zero height.</summary>
		[ComVisible(true)] public override bool FirstLineInParagraph 
		{
			// This is false for every line. Indent is always 0, so there is no first-line offset
			// to apply.
			[ComVisible(true)] get {return false;}
		}

		///<summary>Gets a TextRunProperties object that is applied to the empty paragraphs in
		///TextBlock.</summary>
		[ComVisible(true)] public override TextRunProperties DefaultTextRunProperties
		{
			[ComVisible(true)] get {return _DefaultTextRunProperties;}
		}

		///<summary>Gets a value that indicates whether text wrapping can be used in a TextBlock.</summary>
		[ComVisible(true)] public override TextWrapping TextWrapping
		{
			[ComVisible(true)] get {return _TextWrapping;}
		}

		///<summary>Sets the text wrapping.</summary>
		[ComVisible(true)] public void SetTextWrapping(TextWrapping wrapping)
		{
			_TextWrapping = wrapping;
		}

		///<summary>Gets TextMarkerProperties object. Null if the TextBlock does nto support markers.</summary>
		[ComVisible(true)] public override System.Windows.Media.TextFormatting.TextMarkerProperties TextMarkerProperties
		{
			// Null means no list markers or bullets are drawn for these paragraphs.
			[ComVisible(true)] get {return null;}
		}

		///<summary>Gets a value indicating the indentation on the first line of a paragraph, 
		///relative to block indentation. This value is added to the value of the Indent 
		///property for the first line of the paragraph only.</summary>
		[ComVisible(true)] public override double Indent
		{
			[ComVisible(true)] get {return 0;}
		}
	}
}
