using System.Drawing;
using Quaratia.Platform.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.Drawing
{
    ///<summary>A W32 system brush library.</summary>
    internal class W32Brushes: IPlatformBrushes
    {
        #region IPlatformBrushes Members

        ///<summary>The control text brush.</summary>
        [ComVisible(true)] public AxBrush ControlText
        {
            // The brush is converted on every read and never cached, so each read follows the
            // current Windows system colours.
            [ComVisible(true)] get { return PlatformConverter.ToAxBrush(SystemBrushes.ControlText); }
        }

        ///<summary>The gray text brush.</summary>
        [ComVisible(true)] public AxBrush GrayText
        {
            [ComVisible(true)] get { return PlatformConverter.ToAxBrush(SystemBrushes.GrayText); }
        }

        ///<summary>The highlight brush.</summary>
        [ComVisible(true)] public AxBrush Highlight
        {
            [ComVisible(true)] get { return PlatformConverter.ToAxBrush(SystemBrushes.Highlight); }
        }
        #endregion

        ///<summary>Initializes a new instance of the W32Brushes class.</summary>
        public W32Brushes()
        {
        }
    }
}
