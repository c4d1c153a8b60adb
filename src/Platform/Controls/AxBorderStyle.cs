/*
 * Border kinds for a control: none, single line or three-dimensional.
 */
namespace Quaratia.Platform.Controls
{
	internal enum AxBorderStyle
	{
		None,
		FixedSingle,
		Fixed3D
	}
}
