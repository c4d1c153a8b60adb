/*
 * Describes how a grid row or column is sized as a kind (proportional, fit or fixed) paired with a
 * float amount. Values are built through the static members rather than the constructor.
 * Proportional carries a weight of 1, and Fit carries 0.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    [DebuggerDisplay("{Type} - {Size}")]
    internal struct GridSize
    {
        /// <summary>
        /// A weight of 1 is the default share for a proportional track.
        /// </summary>
        public static GridSize Proportional = new GridSize(GridSizeType.Proportional, 1f);
        public static GridSize Fit = new GridSize(GridSizeType.Fit, 0f);

        public static GridSize ProportionalValue(float size)
        {
            return new GridSize(GridSizeType.Proportional, size);
        }

        public static GridSize Fixed(float size)
        {
            return new GridSize(GridSizeType.Fixed, size);
        }

        public GridSizeType Type { get; private set; }
        /// <summary>
        /// Size can be changed after creation, while Type is only assigned in the constructor.
        /// </summary>
        public float Size { get; set; }
        public override string ToString()
        {
            return Type + " - " + Size;
        }

        /// <summary>
        /// Chaining to this() lets a struct constructor assign auto-properties.
        /// </summary>
        [Obsolete("Use the static creators instead. This ctor will become private soon.")]
        public GridSize(GridSizeType type, float size) : this() { Type = type; Size = size; }
    }
}
