namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Colour treatment of a page style. AppliedColor keeps the widgets' own colours.
    /// </summary>
    public enum ColorStyle
    {
        [ComVisible(true)]
        AppliedColor = 0,

        [ComVisible(true)]
        Grayscale = 1
    }
}
