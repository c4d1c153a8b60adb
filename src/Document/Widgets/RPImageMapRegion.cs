/*
 * Wraps an image map region model object and adds nothing beyond RPWidget.
 */
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document.Widgets
{
    public class RPImageMapRegion : RPWidget
    {
        internal RPImageMapRegion(ImageMapRegion imr) 
            : base(imr)
        {}
    }
}
