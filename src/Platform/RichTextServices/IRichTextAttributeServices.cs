using System;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.RichTextServices
{
    /// <summary>
    /// Holds rich text that can be read or replaced as an attributed string, or set from RTF;
    /// dispose of it when done.
    /// </summary>
    internal interface IRichTextAttributeServices : IDisposable
    {
        /// <summary>
        /// The attributed string that is the representation of this interface's
        /// rich text content.
        /// </summary>
        AxAttributedString AttributedString { get; set; }
        /// <summary>
        /// The content expressed in RTF.
        /// </summary>
        /// <param name="rtf">The RTF content.</param>
        void SetContentToRtf(string rtf);
    }
}
