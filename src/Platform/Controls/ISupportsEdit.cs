/*
 * Lets callers select all content of an editable control.
 */
namespace Quaratia.Platform.Controls
{
	internal interface ISupportsEdit
	{
		void SelectAll();
	}
}
