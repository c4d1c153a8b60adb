/*
 * A public point value that wraps the platform float point and passes coordinates, ToString,
 * hashing and equality through to it. The Convert overloads build one from platform float or
 * integer points, and the operators work component by component.
 */
using System;

using P = Quaratia.Platform.Drawing;

namespace Quaratia.Document
    {
    public struct RPPoint
        {
        private P.AxPointF _InnerPoint;

        public RPPoint(float x, float y)
            {
            _InnerPoint = new P.AxPointF(x, y);
            }


        public bool IsEmpty { get { return _InnerPoint.IsEmpty; } }
        public float X
            {
            get { return _InnerPoint.X; }
            // RPPoint is a struct, so setting X or Y on a copy, such as one returned by a
            // property, leaves the original unchanged.
            set { _InnerPoint.X = value; }
            }
        public float Y
            {
            get { return _InnerPoint.Y; }
            set { _InnerPoint.Y = value; }
            }
        public static RPPoint Empty
            {
            get { return Convert(P.AxPointF.Empty); }
            }


        public override string ToString()
            {
            return _InnerPoint.ToString();
            }

        internal static RPPoint Convert(P.AxPointF pf)
            {
            return new RPPoint(pf.X, pf.Y);
            }

        internal static RPPoint Convert(P.AxPoint p)
            {
            // Integer coordinates are widened to float, so (3, 4) becomes (3f, 4f).
            return new RPPoint(p.X, p.Y);
            }

        public static RPPoint operator +(RPPoint p1, RPPoint p2)
            {
            // Adds component by component: (1, 2) + (3, 5) gives (4, 7), and subtraction gives
            // (-2, -3).
            return new RPPoint(p1.X + p2.X, p1.Y + p2.Y);
            }

        public static RPPoint operator -(RPPoint p1, RPPoint p2)
            {
            return new RPPoint(p1.X - p2.X, p1.Y - p2.Y);
            }

        public override bool Equals(object o)
            {
            RPPoint p;
            // Unboxing null or an object of another type throws, and the catch turns either case
            // into false instead of letting the exception escape.
            try
                {
                p = (RPPoint)o;
                return _InnerPoint == p._InnerPoint;
                }
            catch 
                {
                return false;
                }
            }

        public override int GetHashCode()
            {
            return _InnerPoint.GetHashCode();
            }

        public static bool operator ==(RPPoint p1, RPPoint p2)
            {
            return p1._InnerPoint == p2._InnerPoint;
            }

        public static bool operator !=(RPPoint p1, RPPoint p2)
            {
            return p1._InnerPoint != p2._InnerPoint;
            }
        }
    }
