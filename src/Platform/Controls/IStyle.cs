namespace Quaratia.Platform.Controls
{
	public interface IStyle
	{
		/// <summary>
		/// Copies every property of the given style into this one; availability is copied only
		/// when asked for.
		/// </summary>
		void CopyStylePropertiesFrom(IStyle style, bool copyAvailability = false);
	}
}
