namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// The sketch effects of a page that a sketchy graphics applies while drawing.
    /// </summary>
    public interface ISketchStyle
    {
        /// <summary>
        /// Changes the text's runs as the sketch font and colour settings ask.
        /// </summary>
        void ApplySketchStyle(AxAttributedString attrString);
    }
}
