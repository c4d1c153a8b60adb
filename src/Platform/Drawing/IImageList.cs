using System.Collections.Generic;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Icons looked up by index.
    /// </summary>
    public interface IImageList
    {
        IList<IImage> Images { get; }
    }
}
