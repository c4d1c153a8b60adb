using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Quaratia.Platform.Win32.WPF.Drawing
{
    /// <summary>
    /// WPF has no hatch brush: the 8 by 8 pattern cell is painted by GDI+ and tiled.
    /// </summary>
    static class WPFHatchBrush
    {
        const int CELL_SIZE = 8;

        public static Brush GetBrush(HatchStyle hatchStyle, Color foreColor, Color backColor)
        {
            byte[] pixels = new byte[CELL_SIZE * CELL_SIZE * 4];
            using (var bitmap = new System.Drawing.Bitmap(CELL_SIZE, CELL_SIZE, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                using (var hatch = new HatchBrush(hatchStyle,
                    System.Drawing.Color.FromArgb(foreColor.A, foreColor.R, foreColor.G, foreColor.B),
                    System.Drawing.Color.FromArgb(backColor.A, backColor.R, backColor.G, backColor.B)))
                {
                    graphics.FillRectangle(hatch, 0, 0, CELL_SIZE, CELL_SIZE);
                }
                BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, CELL_SIZE, CELL_SIZE), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                for (int row = 0; row < CELL_SIZE; row++)
                    Marshal.Copy(data.Scan0 + row * data.Stride, pixels, row * CELL_SIZE * 4, CELL_SIZE * 4);
                bitmap.UnlockBits(data);
            }
            BitmapSource cell = BitmapSource.Create(CELL_SIZE, CELL_SIZE, 96, 96, PixelFormats.Bgra32, null, pixels, CELL_SIZE * 4);
            var brush = new ImageBrush(cell)
            {
                TileMode = TileMode.Tile,
                Stretch = Stretch.None,
                Viewport = new Rect(0, 0, CELL_SIZE, CELL_SIZE),
                ViewportUnits = BrushMappingMode.Absolute
            };
            brush.Freeze();
            return brush;
        }
    }
}
