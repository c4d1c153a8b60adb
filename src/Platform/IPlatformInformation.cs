/*
 * System metrics the platform reports: the double-click area and time, the scroll bar width, the
 * wheel step, installed fonts, and a system description text.
 */
using System.Collections.Generic;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform
{
    internal interface IPlatformInformation
    {
        AxSize DoubleClickSize { get; }
        int DoubleClickTime { get; }
        int VerticalScrollBarWidth { get; }
        int MouseWheelScrollDelta { get; }
        IEnumerable<string> InstalledFontFamilyNames { get; }

        string GetSystemInformation();
    }
}
