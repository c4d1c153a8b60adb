using System;

namespace Quaratia.Platform
{
    /// <summary>
    /// Reads the rich text kept in documents saved before attributed strings.
    /// </summary>
    internal interface IRichTextServices
    {
        AxAttributedString ConvertLegacyQuaratiaRtfToAttributedString(string rtf, float dpi);

        /// <summary>
        /// Picks the RTF this platform loads from the saved RTF and its Mac form (null when none).
        /// </summary>
        string ProcessRtfLoad(string rtf, string macRtf);

        /// <summary>
        /// As above, for text saved by the given version.
        /// </summary>
        string ProcessRtfLoad(string rtf, string macRtf, Version savedVersion, out bool isOriginal);
    }
}
