/*
 * Brushes offer saturation-adjusted copies: solid, linear-gradient and hatch brushes are rebuilt
 * with every color passed through GetSaturatedColor, keeping angle, rectangle, stop offsets and
 * hatch style; Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Drawing
{
	public abstract class AxBrush : IDisposable
	{
		public void Dispose()
		{
		}

		public AxBrush GetSaturatedBrush(float saturation)
		{
			// A saturation of exactly 1 returns this same instance, not a copy.
			if (saturation == 1)
				return this;

			var solidBrush = this as AxSolidBrush;
			if (solidBrush != null)
				return new AxSolidBrush(solidBrush.Color.GetSaturatedColor(saturation));

			var lgb = this as AxLinearGradientBrush;
			if (lgb != null)
			{
				var nLgb = new AxLinearGradientBrush
				{
					FillAngle = lgb.FillAngle,
					Rectangle = lgb.Rectangle
				};

				var stops = new List<GradientStop>();
				foreach (var stop in lgb.Stops)
					stops.Add(new GradientStop(stop.OffsetFraction, stop.StopColor.GetSaturatedColor(saturation)));

				nLgb.Stops = stops;
				return nLgb;
			}

			var hatchBrush = this as AxHatchBrush;
			if (hatchBrush != null)
				return new AxHatchBrush(hatchBrush.HatchStyle, hatchBrush.ForegroundColor.GetSaturatedColor(saturation), hatchBrush.BackgroundColor.GetSaturatedColor(saturation));

			// Any other brush type yields null.
			return null;
		}
	}
}
