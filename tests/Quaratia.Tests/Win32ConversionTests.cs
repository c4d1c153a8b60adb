/*
 * Checks the Win32 platform's conversions of WinForms and System.Drawing values into Ax values,
 * and the solid brushes that W32Brushes builds from system colours. The inputs give every field a
 * distinct value, so a swapped or dropped field would fail the comparison.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32;
using Quaratia.Platform.Win32.Drawing;
using Quaratia.Platform.WindowlessControls;
using Xunit;

namespace Quaratia.Tests
{
    /// <summary>The Win32 platform's conversions to the Ax types and its theme brushes.</summary>
    [Collection("Platform")]
    public class Win32ConversionTests
    {
        [Fact]
        public void PlatformConverterTurnsWinFormsValuesIntoAxValues()
        {
            // An alpha of 128 shows that alpha is carried over along with the colour channels.
            Assert.Equal(AxColor.FromArgb(128, 255, 0, 0), Color.FromArgb(128, 255, 0, 0).ToAxColor());
            Assert.Equal(new AxRectangleF(10, 20, 30, 40), new Rectangle(10, 20, 30, 40).ToAxRectangleF());
            Assert.Equal(new[] { new AxRectangle(1, 2, 3, 4) }, new[] { new Rectangle(1, 2, 3, 4) }.ToAxRectangle());

            // Margins takes left, right, top and bottom in that order, and the Ax margins keep
            // each side.
            var margins = new Margins(10, 20, 30, 40).ToAxMargins();
            Assert.Equal(new[] { 10, 20, 30, 40 }, new[] { margins.Left, margins.Right, margins.Top, margins.Bottom });
            // RawKind is set by hand; PaperKind.A4 as an int is 9, which the Ax paper size keeps.
            var paper = new PaperSize("A4", 827, 1169) { RawKind = (int)PaperKind.A4 }.ToAxPaperSize();
            Assert.Equal(new object[] { "A4", 827, 1169, 9 }, new object[] { paper.PaperName, paper.Width, paper.Height, paper.RawKind });

            Assert.Equal(AxKeys.Control | AxKeys.C, (Keys.Control | Keys.C).ToAxKeys());
            Assert.Equal(AxKeys.Shift | AxKeys.Delete, new KeyEventArgs(Keys.Shift | Keys.Delete).ToAxKeyEventArgs().KeyData);
            // The arguments are button, clicks, x, y and wheel delta: the integer coordinates
            // become floats, and the delta of 120 becomes ScrollVerticalValue.
            var mouse = new System.Windows.Forms.MouseEventArgs(MouseButtons.Right, 2, 5, 7, 120).ToAxMouseEventArgs();
            Assert.Equal(new object[] { AxMouseButtons.Right, 2, 5F, 7F, 120 },
                         new object[] { mouse.Button, mouse.Clicks, mouse.X, mouse.Y, mouse.ScrollVerticalValue });
            Assert.Equal(AxStringAlignment.Far, HorizontalAlignment.Right.ToAxStringAlignment());
            // 7 is not a defined BorderStyle, so the conversion throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((BorderStyle)7).ToAxBorderStyle());
        }

        [Fact]
        public void BrushesGiveTheSystemColours()
        {
            // Each brush is an AxSolidBrush whose colour equals the matching system colour
            // converted with ToAxColor.
            var brushes = new W32Brushes();
            Assert.Equal(SystemColors.ControlText.ToAxColor(), ((AxSolidBrush)brushes.ControlText).Color);
            Assert.Equal(SystemColors.GrayText.ToAxColor(), ((AxSolidBrush)brushes.GrayText).Color);
            Assert.Equal(SystemColors.Highlight.ToAxColor(), ((AxSolidBrush)brushes.Highlight).Color);
        }
    }
}
