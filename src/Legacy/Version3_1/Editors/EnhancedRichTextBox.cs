using System.Windows.Forms;

namespace Quaratia.Legacy.Version3_1.Editors
{
	/// <summary>
	/// The rich text box the model uses to turn plain text and a style into RTF.
	/// </summary>
	internal class EnhancedRichTextBox : RichTextBox
	{
	}
}
