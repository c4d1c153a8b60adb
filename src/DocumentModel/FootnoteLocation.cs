namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Where a widget's footnote sits against its corner.
    /// </summary>
    public enum FootnoteLocation
    {
        [ComVisible(true)]
        OnCorner = 0,

        [ComVisible(true)]
        InsideCorner = 1
    }
}
