using Quaratia.Platform.Controls;

namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// The sketch effects of a page that a sketchy graphics applies while drawing.
    /// </summary>
    public interface ISketchStyle
    {
        /// <summary>
        /// How far drawn outlines stray from their true course; 0 draws them straight.
        /// </summary>
        IStyleProp<float> SketchFactorProp { get; }

        /// <summary>
        /// 1 keeps colours, 0 turns them grey.
        /// </summary>
        float ColorSaturation { get; }

        /// <summary>
        /// The font text is drawn in; SketchyGraphics.APPLIED_FONT_STRING keeps each text's own.
        /// </summary>
        IStyleProp<string> FontNameProp { get; }

        /// <summary>
        /// Added to the width of every outline drawn.
        /// </summary>
        IStyleProp<float> BorderWidthProp { get; }

        bool HasSketchShapeChanges { get; }
        bool HasSketchImageChanges { get; }
        bool HasSketchTextChanges { get; }

        /// <summary>
        /// Changes the text's runs as the sketch font and colour settings ask.
        /// </summary>
        void ApplySketchStyle(AxAttributedString attrString);
    }
}
