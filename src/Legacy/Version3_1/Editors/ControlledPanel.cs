using System.Windows.Forms;

namespace Quaratia.Legacy.Version3_1.Editors
{
	/// <summary>
	/// The panel an in-place editor is placed in over the diagram; the diagram editor shows and
	/// hides it.
	/// </summary>
	internal class ControlledPanel : Panel
	{
	}
}
