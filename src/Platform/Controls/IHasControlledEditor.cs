/*
 * Lets callers reach the native editor that a control holds.
 */
namespace Quaratia.Platform.Controls
{
	internal interface IHasControlledEditor
	{
		IControlledEditor ControlledEditor { get; }
	}
}
