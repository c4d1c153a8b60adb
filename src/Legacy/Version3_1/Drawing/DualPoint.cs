/*
 * A value-type point with float coordinates that wraps a single PointF and converts to and from
 * PointF and integer Point. Every member reads or writes that wrapped PointF, so equality, hashing
 * and text output match PointF's for the same coordinates. Conversions into this type are implicit
 * and lose nothing. Converting back to Point is explicit because it rounds each coordinate down.
 */
using System;
using System.Drawing;

namespace Quaratia.Legacy.Version3_1.Drawing
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal struct DualPoint
    {
        /// <summary>
        /// The only state. A default-constructed struct holds (0, 0), which equals Empty.
        /// </summary>
        private PointF _InnerPoint;

        public DualPoint(float x, float y)
        {
            _InnerPoint = new PointF(x, y);
        }

        /// <summary>
        /// Integer coordinates widen to float exactly for magnitudes up to 2^24, and lose precision
        /// beyond that.
        /// </summary>
        public DualPoint(Point p) : this(p.X, p.Y) { }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsEmpty
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // True only when X and Y are both exactly zero, as PointF.IsEmpty defines it.
                return _InnerPoint.IsEmpty;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public float X
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return _InnerPoint.X;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                _InnerPoint.X = value;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public float Y
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return _InnerPoint.Y;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                _InnerPoint.Y = value;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static DualPoint Empty
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Goes through the implicit PointF-to-DualPoint conversion below and yields (0,
                // 0).
                return PointF.Empty;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string ToString()
        {
            return _InnerPoint.ToString();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static implicit operator PointF(DualPoint p)
        {
            return p._InnerPoint;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static implicit operator DualPoint(PointF p)
        {
            return new DualPoint(p.X, p.Y);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static explicit operator Point(DualPoint p)
        {
            // Floor rounds toward negative infinity, so (2.7, -1.2) becomes (2, -2); a plain cast
            // would give (2, -1).
            return new Point((int)Math.Floor(p._InnerPoint.X), (int)Math.Floor(p._InnerPoint.Y));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static implicit operator DualPoint(Point p)
        {
            return new DualPoint(p);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static DualPoint operator +(DualPoint p1, DualPoint p2)
        {
            // Adds component by component, so (1.5, 2) + (0.5, -3) gives (2, -1).
            return new DualPoint(p1.X + p2.X, p1.Y + p2.Y);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static DualPoint operator -(DualPoint p1, DualPoint p2)
        {
            return new DualPoint(p1.X - p2.X, p1.Y - p2.Y);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool Equals(object o)
        {
            try
            {
                // Unboxing fails for null and for any other boxed type, including a boxed PointF,
                // and the catch turns each such failure into false.
                DualPoint p = (DualPoint)o;
                return this._InnerPoint == p._InnerPoint;
            }
            catch
            {
                return false;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override int GetHashCode()
        {
            // Reuses PointF's hash, so points that compare equal with == also hash alike.
            return _InnerPoint.GetHashCode();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static bool operator==(DualPoint p1, DualPoint p2)
        {
            // Compares both float coordinates exactly, with no tolerance.
            return p1._InnerPoint == p2._InnerPoint;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static bool operator!=(DualPoint p1, DualPoint p2)
        {
            return p1._InnerPoint != p2._InnerPoint;
        }
    }
}
