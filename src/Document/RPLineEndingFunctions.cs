/*
 * Translates a platform connector arrow style into the document's line-ending enum, so that a
 * connector end can be described without the platform drawing types.
 */
using Quaratia.DocumentModel;

namespace Quaratia.Document
{
    internal static class RPLineEndingFunctions
    {
        /// <summary>
        /// Maps connector arrow styles to line endings. StickArrow becomes ReverseCrow, and any
        /// style not listed gives None.
        /// </summary>
        public static RPLineEnding GetLineEnding(Quaratia.Platform.Drawing.ConnectorArrowStyle arrow)
        {
            switch (arrow)
            {
                case Quaratia.Platform.Drawing.ConnectorArrowStyle.StickArrow:
                    return RPLineEnding.ReverseCrow;
                case Quaratia.Platform.Drawing.ConnectorArrowStyle.FilledTriangle:
                    return RPLineEnding.FilledTriangle;
                case Quaratia.Platform.Drawing.ConnectorArrowStyle.SkinnyTriangle:
                    return RPLineEnding.SkinnyTriangle;
                case Quaratia.Platform.Drawing.ConnectorArrowStyle.Diamond:
                    return RPLineEnding.Diamond;
                default:
                    // New or unknown arrow styles fall through to here, so adding one to the
                    // platform enum quietly gives None until a case is added.
                    return RPLineEnding.None;
            }
        }
    }
}
