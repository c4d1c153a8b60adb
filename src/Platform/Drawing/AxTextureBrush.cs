namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// Tiles its image over the area it fills.
    /// </summary>
    internal class AxTextureBrush : AxBrush
    {
        public AxTextureBrush(IImage texture)
        {
            Texture = texture;
        }

        public IImage Texture { get; private set; }
    }
}
