/*
 * Describes a pen as a value type holding a brush, color, width, dash style, dash cap and line
 * join. The constructors take Color from the brush only when it is a solid brush. DashPattern
 * turns the DashStyle into a fresh array, keeping a private copy for the Custom style.
 * GetSaturatedPen builds a pen with the same settings around a saturated brush.
 */
using System;
using System.Drawing;

namespace Quaratia.Platform.Drawing
{
    public struct AxPen : IDisposable
    {
        public AxBrush Brush
        {
            get; set;
        }
        public AxColor Color
        {
            get; set;
        }
        public float Width
        {
            get; set;
        }
        /// <summary>
        /// Each of these getters builds a new array on every call, so a caller that edits a
        /// returned pattern cannot change the pattern any other pen receives.
        /// </summary>
        static float[] DashStyleSolid
        {
            get { return new[] { 1.0f }; }
        }
        static float[] DashStyleDash
        {
            get { return new[] { 3.0f, 1.0f }; }
        }
        static float[] DashStyleDashDot
        {
            get { return new[] { 3.0f, 1.0f, 1.0f, 1.0f }; }
        }
        static float[] DashStyleDashDotDot
        {
            get { return new[] { 3.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f }; }
        }
        static float[] DashStyleDot
        {
            get { return new[] { 1.0f, 1.0f }; }
        }
        public AxPen(AxColor color, float width)
            : this(color)
        {
            // AxPen(color) runs first, building the solid brush and setting Width to 1; this body
            // then replaces the width.
            Width = width;
        }
        public void Dispose()
        {
        }
        public AxPen(AxColor color)
            : this()
        {
            // Calling this() first zero-initializes the struct, which the language requires before
            // auto-properties can be assigned in a struct constructor.
            Color = color;
            Brush = new AxSolidBrush(Color);
            Width = 1;
        }
        public AxPen(AxBrush b)
            : this()
        {
            Brush = b;
            Width = 1;
            // Color is filled in only for a solid brush; with any other brush it stays at
            // default(AxColor).
            AxSolidBrush brush = b as AxSolidBrush;
            if(brush != null)
            {
                Color = brush.Color;
            }
        }
        public AxPen(AxBrush b, float width)
            : this()
        {
            Width = width;
            Brush = b;
            if (b is AxSolidBrush)
            {
                AxSolidBrush brush = b as AxSolidBrush;
                Color = brush.Color;
            }
        }
        public AxDashStyle DashStyle
        {
            get;
            set;
        }
        public AxDashCap DashCap
        {
            get;
            set;
        }

        private float[] _DashStyleCustom;
        
        public float[] DashPattern
        {
            get
            {
                switch (DashStyle)
                {
                    case AxDashStyle.Solid:
                        return DashStyleSolid;
                    case AxDashStyle.Dash:
                        return DashStyleDash;
                    case AxDashStyle.Dot:
                        return DashStyleDot;
                    case AxDashStyle.DashDot:
                        return DashStyleDashDot;
                    case AxDashStyle.DashDotDot:
                        return DashStyleDashDotDot;
                    case AxDashStyle.Custom:
                        // Custom returns a copy of the stored pattern, and the setter stores a
                        // copy of what it is given, so neither side can later change the other's
                        // array.
                        return (float[]) _DashStyleCustom.Clone();
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                _DashStyleCustom = (float[])value.Clone();
            }
        }

        public LineJoin LineJoin
        {
            get; set;
        }

        public AxPen GetSaturatedPen(float saturation)
        {
            // Saturation 1 returns this pen unchanged, as a copy because a struct is returned by
            // value.
            if (saturation == 1)
            {
                return this;
            }
            var p = new AxPen(this.Brush.GetSaturatedBrush(saturation), Width);
            p.DashCap = DashCap;
            // DashPattern is read before DashStyle is copied, so the new pen's custom slot holds
            // the pattern of this pen's current style, e.g. {3, 1} for Dash.
            p.DashPattern = DashPattern;
            p.DashStyle = DashStyle;
            p.LineJoin = LineJoin;
            return p;
        }
    }
}
