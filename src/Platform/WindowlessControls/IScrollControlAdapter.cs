using System.Windows;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Drawing;
using Quaratia.Constants;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Native scroll container for a windowless control host.
    /// </summary>
    internal interface IScrollControlAdapter : INativeControlAdapter
    {
        WindowlessControlHost WindowlessControlHost { get; }
        AxSizeF ContainerSize { get; }
        AxSizeF ScrollViewSize { get; }

        //Scroll full size is the size of the content that will be rendered and should govern whether controls are visible or not
        AxSizeF ScrollFullSize { get; set; }
        /// <summary>
        /// Offset of the visible area within the ScrollFullSize content.
        /// </summary>
        AxPointF ScrollLocation { get; set; }
        //This is set to true to override auto-hiding scrollbars
        bool ReserveSpaceForResizeArea { get; set; }
    }
}
