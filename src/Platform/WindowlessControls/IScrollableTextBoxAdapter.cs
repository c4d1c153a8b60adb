/*
 * Wraps a rich text box adapter in a scrolling native control, with separate switches for
 * horizontal and vertical scrollbars.
 */
using System.Windows.Forms;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface IScrollableTextBoxAdapter : INativeControlAdapter, IHasControlledEditor
    {
        IRichTextBoxAdapter TextBoxAdapter { get; }
        bool ShowsHorizontalScrollbars { get; set; }
        bool ShowsVerticalScrollbars { get; set; }
    }
}
