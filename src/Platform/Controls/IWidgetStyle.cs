/*
 * Declares a widget style as one typed IStyleProp for each formatting property. GetIProp gives the
 * non-generic property for a StyleDefinitions key, and PropertyChanged reports changes.
 */
using System;
using Quaratia.Constants;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// The text and shape formatting of a widget, one typed property per style definition.
	/// </summary>
	public interface IWidgetStyle : IStyle
	{
		event EventHandler<AxStylePropEventArgs> PropertyChanged;

		/// <summary>
		/// The non-generic result is read and written through ValueAsObject, without knowing the
		/// property's type.
		/// </summary>
		IStyleProp GetIProp(StyleDefinitions prop);

		IStyleProp<Guid> BaseStyleProp { get; }
		IStyleProp<string> FontNameProp { get; }
		IStyleProp<float> FontSizeProp { get; }
		IStyleProp<bool> BoldProp { get; }
		IStyleProp<bool> ItalicProp { get; }
		IStyleProp<bool> UnderlineProp { get; }
		IStyleProp<Fill> ForeGroundFillProp { get; }
		IStyleProp<Fill> FillProp { get; }
		IStyleProp<Fill> BorderFillProp { get; }
		IStyleProp<AxStringAlignment> HorizontalAlignmentProp { get; }
		IStyleProp<AxStringAlignment> VerticalAlignmentProp { get; }
		/// <summary>
		/// Four padding values, one per side, each a float.
		/// </summary>
		IStyleProp<float> PaddingLeftProp { get; }
		IStyleProp<float> PaddingTopProp { get; }
		IStyleProp<float> PaddingRightProp { get; }
		IStyleProp<float> PaddingBottomProp { get; }
		IStyleProp<float> BorderWidthProp { get; }
		IStyleProp<ConnectorLineStyle> LinePatternProp { get; }
		IStyleProp<ArrowPair> LineEndsProp { get; }
		IStyleProp<float> LineSpacingProp { get; }
		IStyleProp<bool> BulletedListProp { get; }
		IStyleProp<bool> NumberedListProp { get; }
	}
}
