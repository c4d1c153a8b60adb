using System.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// An object holding diagram objects whose coordinates are relative to it. DelayRender draws
	/// the container after its children instead of before; ApplyCurrentTransform sets up gfx for
	/// drawing inside it.
	/// </summary>
	internal interface IDiagramObjectContainer
	{
		DiagramObjectCollection DiagramObjects { get; }
		bool DelayRender { get; }
		void ApplyCurrentTransform(Graphics gfx);
	}
}
