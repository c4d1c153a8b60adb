/*
 * Draws a connector's arrowhead. It builds a small outline path for the chosen style around the
 * origin, rotates it for the direction, moves it to the end point, fills the closed styles and
 * then strokes the outline. GetArrowDirection converts a connector point direction into the
 * direction DrawArrow expects.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
	internal class ConnectorArrowDrawing
	{
		private ConnectorArrowDrawing()
		{
		}

		[ComVisible(true)]
		public static ArrowDirection GetArrowDirection(ConnectorPointDirection cDir)
		{
			// Any unlisted connector direction maps to None, and DrawArrow then draws nothing.
			switch (cDir)
			{
				case ConnectorPointDirection.Up:
					return ArrowDirection.Up;
				case ConnectorPointDirection.Down:
					return ArrowDirection.Down;
				case ConnectorPointDirection.Left:
					return ArrowDirection.Left;
				case ConnectorPointDirection.Right:
					return ArrowDirection.Right;
				default:
					return ArrowDirection.None;
			}
		}

		[ComVisible(true)]
		public static void DrawArrow(IGraphics gfx, AxBrush brush, AxPointF loc, ConnectorArrowStyle style, ArrowDirection dir, float lineWidth)
		{
			// This early return matters because GetRotateAngle throws for None.
			if (dir == ArrowDirection.None) return;

			AxGraphicsPath arrow = GetArrowPath(style);
			IGraphicsState state = gfx.Save();
			AxPen pen = new AxPen(brush);
			pen.Width = lineWidth;
			pen.LineJoin = LineJoin.Miter;

			// offset position slightly for width of line
			loc = OffsetPointForDirection(loc, lineWidth - 1f, dir);

			// calculate transform
			AxMatrix transform = new AxMatrix();
			AxMatrix translate = new AxMatrix();
			transform.Rotate(GetRotateAngle(dir));
			translate.Translate(loc.X, loc.Y);
			// Rotation is applied before translation so the shape turns about its own origin at
			// the tip; in the reverse order it would swing around the page origin.
			arrow.Transform(transform);
			arrow.Transform(translate);

			// StickArrow is open, so it is only stroked; the other three are filled and then
			// outlined.
			switch (style)
			{
				case ConnectorArrowStyle.SkinnyTriangle:
				case ConnectorArrowStyle.FilledTriangle:
				case ConnectorArrowStyle.Diamond:
					gfx.FillPath(brush, arrow);
					break;
			}

			// Stroking after the fill draws the mitered outline on top of the filled area.
			gfx.DrawPath(pen, arrow);

			// Restoring the saved state keeps this drawing from changing the caller's graphics
			// settings.
			gfx.Restore(state);
			arrow.Dispose();
		}

		/// <summary>
		/// The point moves along the arrow's direction, for example width 3 and Right moves X by
		/// +2.
		/// </summary>
		private static AxPointF OffsetPointForDirection(AxPointF p, float offset, ArrowDirection dir)
		{
			switch (dir)
			{
				case ArrowDirection.Up:
					return new AxPointF(p.X, p.Y - offset);
				case ArrowDirection.Down:
					return new AxPointF(p.X, p.Y + offset);
				case ArrowDirection.Left:
					return new AxPointF(p.X - offset, p.Y);
				case ArrowDirection.Right:
					return new AxPointF(p.X + offset, p.Y);
				default:
					return p;
			}

		}

		private static float GetRotateAngle(ArrowDirection dir)
		{
			switch (dir)
			{
					// shapes are drawn arrow UP by default, so when we rotate
					// we need to account for that
				case ArrowDirection.Up:
					return 180f;
				case ArrowDirection.Down:
					return 0f;
				case ArrowDirection.Left:
					return 90f;
				case ArrowDirection.Right:
					return 270f;
				default:
					throw new Exception("Invalid ArrowDirection");
			}
		}

		private static AxGraphicsPath GetArrowPath(ConnectorArrowStyle style)
		{
			AxGraphicsPath arrow = new AxGraphicsPath();

			// An unrecognised style falls through and returns an empty path, so nothing visible is
			// drawn.
			switch (style)
			{
				case ConnectorArrowStyle.StickArrow:
					arrow.AddLine(-5, 5, 0, 0);
					arrow.AddLine(0, 0, 5, 5);
					break;
				case ConnectorArrowStyle.SkinnyTriangle:
					// These are the same two strokes as StickArrow, but the path is closed so a
					// base runs from (-5,5) to (5,5).
					arrow.AddLine(-5, 5, 0, 0);
					arrow.AddLine(0, 0, 5, 5);
					arrow.CloseFigure();
					break;
				case ConnectorArrowStyle.FilledTriangle:
					// The shape is notched: tip (0,0), outer corners (-4,5) and (4,5), and an
					// inner point at (0,3) between them.
					arrow.AddLine(0, 0, -4, 5);
					arrow.AddLine(-4, 5, 0, 3);
					arrow.AddLine(0, 3, 4, 5);
					arrow.CloseFigure();
					break;
				case ConnectorArrowStyle.Diamond:
					// The diamond runs 6 units from its tip at (0,0) to (0,6) and is 6 units wide
					// at y=3.
					arrow.AddLine(0, 0, -3, 3);
					arrow.AddLine(-3, 3, 0, 6);
					arrow.AddLine(0, 6, 3, 3);
					arrow.CloseFigure();
					break;
			}

			return arrow;
		}
	}
}
