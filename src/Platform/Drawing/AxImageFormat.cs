namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Bmp, Gif, Jpeg and Png have the numbers RPImageFormat gives them.
    /// </summary>
    public enum AxImageFormat
    {
        Bmp,
        Emf,
        Exif,
        Gif,
        Icon,
        Jpeg,
        MemoryBmp,
        Png,
        Tiff,
        Undefined,
        Unsupported,
        Wmf,
    }
}
