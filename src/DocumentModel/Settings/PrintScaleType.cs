namespace Quaratia.DocumentModel.Settings
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// How a page is scaled for printing. Saved as an Int32.
    /// </summary>
    public enum PrintScaleType
    {
        [ComVisible(true)]
        FullSize = 0
    }
}
