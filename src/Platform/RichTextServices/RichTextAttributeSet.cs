using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.RichTextServices
{
    /// <summary>
    /// The character formatting of a piece of rich text.
    /// </summary>
    internal class RichTextAttributeSet
    {
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool BulletedList { get; set; }
        public AxColor Color { get; set; }
    }
}
