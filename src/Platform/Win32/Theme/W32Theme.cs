/*
 * Gives a fixed Win32 look to the platform theme: constant colors, padding and alignment, one
 * control painter per theme, and alternating row fills for grid lists. The constructor fills the
 * row color list that DrawGridListPanelRows then cycles through in order.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Win32.WPF.Drawing;

namespace Quaratia.Platform.Win32.Theme
{
	[ComVisible(true)]
	class W32Theme : PlatformTheme
	{
		readonly WPFControlPaint _ControlPaint = new WPFControlPaint();
		/// <summary>
		/// Row fill colors, used in list order and wrapped back to the start, so two entries give
		/// an alternating pattern.
		/// </summary>
		readonly List<AxColor> _GridListPanelRowColors = new List<AxColor>();
		public W32Theme()
		{
			_GridListPanelRowColors.Add(AxColor.White);
			_GridListPanelRowColors.Add(AxColor.FromArgb(unchecked((int)0xffedf3fe)));
		}

		[ComVisible(true)]
		public override IControlPaint ControlPaint { [ComVisible(true)] get { return _ControlPaint; } }

		[ComVisible(true)]
		public override void DrawButtonBackground(IGraphics gfx, AxRectangleF rect, ButtonRenderState renderState)
		{
			// Fills the whole rectangle with one solid green brush, whatever renderState holds.
			gfx.FillRectangle(AxBrushes.Green, rect);
		}

		[ComVisible(true)]
		public override float TEXT_SCALE { [ComVisible(true)] get { return 1.0f; } }

		[ComVisible(true)]
		public override AxColor WindowBackColor { [ComVisible(true)] get { return AxColor.FromArgb(241, 241, 241); } }
		
		[ComVisible(true)]
		public override float TextBoxSmallBottomPadding { [ComVisible(true)] get { return 2; } }

		[ComVisible(true)]
		public override LayoutAlignment TabControlsAlignment { [ComVisible(true)] get { return LayoutAlignment.Center; } }


		[ComVisible(true)]
		public override AxColor GridListBorderColor { [ComVisible(true)] get { return AxColor.FromArgb(unchecked((int)0xffd5d5d5)); } }

		[ComVisible(true)]
		public override void DrawGridListPanelRows(IGraphics gfx, AxRectangleF targetRect, float rowHeight)
		{
			int cur = 0;
			// Each pass draws one row starting at val, so rowHeight must be positive for the loop
			// to end; with Y=0, Bottom=50 and rowHeight=20, rows start at 0, 20 and 40.
			for (float val = targetRect.Y; val < targetRect.Bottom; val += rowHeight)
			{
				AxColor rowColor = _GridListPanelRowColors[cur];
				AxSolidBrush brush = new AxSolidBrush(rowColor);
				gfx.FillRectangle(brush, targetRect.X, val, targetRect.Right, rowHeight);
				cur++;
				// Wraps the index so colors repeat: with two colors the rows go White, second
				// color, White.
				cur %= _GridListPanelRowColors.Count;
			}
		}
	}
}
