namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The style property a StylePropertyChangedEventArgs reports as changed.
	/// </summary>
	internal enum StyleProperty
	{
		FontName,
		FontSize,
		Bold,
		Italic,
		Underline,
		ForeColor,
		FillColor,
		BorderColor,
		BorderWidth,
		HorizontalAlignment,
		VerticalAlignment
	}
}
