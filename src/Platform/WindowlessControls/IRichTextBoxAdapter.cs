using Quaratia.Platform.RichTextServices;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Rich text box adapter whose content can also be read and written as an attributed string,
    /// besides Text.
    /// </summary>
    internal interface IRichTextBoxAdapter : ITextBoxAdapter
    {
        /// <summary>
        /// Indicates that the mouse button used by the user has been released.
        /// </summary>
        event MouseEventHandler MouseUp;
        /// <summary>
        /// The attributed string that represents the rich text content of this text box.
        /// </summary>
        AxAttributedString AttributedString { get; set; }
        /// <summary>
        /// Inserts text into this text box,
        /// </summary>
        /// <param name="text">The text to insert.</param>
        void InsertText(string text);
        TextEditCapabilities Capabilities { get; set; }
        /// <summary>
        /// When true, pasting rich text into this box is turned off.
        /// </summary>
        bool DisableRichTextPaste { get; set; }
    }
}
