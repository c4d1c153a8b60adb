using System.IO;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// A platform image; NativeObject gives the platform's own image object.
    /// </summary>
    public interface IImage : IPlatformObject, System.IDisposable
    {
        int Width { get; }
        int Height { get; }
        AxSize Size { get; }
        AxImageFormat RawFormat { get; }
        void Save(string filename, AxImageFormat imgFormat);
        void Save(Stream memstream, AxImageFormat imgFormat);
        /// <summary>
        /// The image with whatever was drawn on it since it was made; may be the same instance.
        /// </summary>
        IImage Refresh();
    }
}
