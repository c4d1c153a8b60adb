/*
 * A brush of one color, fixed at construction.
 */
namespace Quaratia.Platform.Drawing
{
	internal class AxSolidBrush : AxBrush
	{
		public AxColor Color { get; private set; }

		public AxSolidBrush(AxColor c)
		{
			Color = c;
		}
	}

}
