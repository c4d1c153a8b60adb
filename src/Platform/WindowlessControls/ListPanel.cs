using Quaratia.Linq;
using Windows = System.Windows;
using System.Windows.Controls;

namespace Quaratia.Platform.WindowlessControls {
	/// <summary>
	/// Non-generic ListPanel whose items are fixed to WindowlessControl.
	/// </summary>
	internal class ListPanel: ListPanel<WindowlessControl> {
	}
}
