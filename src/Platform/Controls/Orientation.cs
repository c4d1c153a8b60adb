namespace Quaratia.Platform.Controls
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Direction of a ruler guide. Saved as an int.
    /// </summary>
    public enum Orientation
    {
        [ComVisible(true)]
        Horizontal = 0,

        [ComVisible(true)]
        Vertical = 1
    }
}
