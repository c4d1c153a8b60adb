namespace Quaratia.Constants
{
	/// <summary>
	/// Names of the style properties. Styles save a property's name as this enum's int value, so
	/// existing members must keep their numbers.
	/// </summary>
	public enum StyleDefinitions
	{
		BASE_STYLE = 0,
		FONT_NAME = 1,
		FONT_SIZE = 2,
		BOLD = 3,
		ITALIC = 4,
		UNDERLINE = 5,
		FORE_GROUND_FILL = 6,
		FILL = 7,
		BORDER_FILL = 8,
		BORDER_WIDTH = 9,
		HORIZONTAL_ALIGNMENT = 10,
		VERTICAL_ALIGNMENT = 11,
		VERTICAL_ALIGNMENT2 = 12,
		VERTICAL_ALIGNMENT3 = 13,
		PADDING_LEFT = 14,
		PADDING_TOP = 15,
		PADDING_RIGHT = 16,
		PADDING_BOTTOM = 17,
		LINE_PATTERN = 18,
		LINE_ENDS = 19,
		LINE_SPACING = 20,
		BULLETED_LIST = 21,
		NUMBERED_LIST = 22,
		IMAGE = 23,
		STATE_STYLES = 24,
		PAGE_ALIGNMENT = 25,
		IMAGE_HORIZONTAL_ALIGNMENT = 26,
		IMAGE_VERTICAL_ALIGNMENT = 27,
		IMAGE_REPEAT = 28,
		SKETCH_FACTOR = 29,
		COLOR_STYLE = 30
	}
}
