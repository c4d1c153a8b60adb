/*
 * Holds a float rectangle as a platform location and size, and gives edge properties, conversions
 * from the platform rectangle types, and value equality based on those two parts.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document
{
    public struct RPRectangle
    {
        AxPointF _InnerLocation;
        AxSizeF _InnerSize;
        public RPRectangle(float x, float y, float width, float height)
        {
            _InnerLocation = new AxPointF(x, y);
            _InnerSize = new AxSizeF(width, height);
        }


        #region Properties
        public float X
        {
            get { return _InnerLocation.X; }
            set { _InnerLocation.X=value; }
        }

        public float Y
        {
            get { return _InnerLocation.Y; }
            set { _InnerLocation.Y=value; }
        }

        public float Width
        {
            get { return _InnerSize.Width; }
            set { _InnerSize.Width=value; }
        }

        public float Height
        {
            get { return _InnerSize.Height; }
            set { _InnerSize.Height=value; }
        }

        public float Left
        {
            get { return X; }
        }

        public float Right
        {
            // Derived on each read: X=10 and Width=5 give Right=15, and a negative width gives a
            // Right that is smaller than Left.
            get { return X + Width; }
        }

        public float Top
        {
            get { return Y; }
        }

        public float Bottom
        {
            get { return Y + Height; }
        }

        public static RPRectangle Empty
        {
            // A new all-zero rectangle is built on every read.
            get { return new RPRectangle(0, 0, 0, 0); }
        }

        #endregion

        #region Conversion Methods
        public override string ToString()
        {
            // Formatting and hashing both build a platform rectangle from the same location and
            // size, so they follow that type's format and hash.
            AxRectangleF rf = new AxRectangleF(_InnerLocation, _InnerSize);
            return rf.ToString();
        }

        static internal RPRectangle Convert(AxRectangleF rf)
        {
            return new RPRectangle(rf.X, rf.Y, rf.Width, rf.Height);
        }

        static internal RPRectangle Convert(AxRectangle r)
        {
            // Converts the integer coordinates of the platform rectangle to float.
            return new RPRectangle(r.X, r.Y, r.Width, r.Height);
        } 
        #endregion

        #region Equality Operators
        public override bool Equals(object o)
        {
            try
            {
                // Unboxing null or an object of another type throws, and the catch turns that into
                // false.
                RPRectangle r = (RPRectangle)o;
                return (this == r);
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            AxRectangleF rf = new AxRectangleF(_InnerLocation, _InnerSize);
            return rf.GetHashCode();
        }

        static public bool operator ==(RPRectangle r1, RPRectangle r2)
        {
            // Two rectangles are equal only when both the location and the size match under their
            // own equality operators.
            return (r1._InnerLocation == r2._InnerLocation 
                && r1._InnerSize == r2._InnerSize);
        }

        static public bool operator !=(RPRectangle r1, RPRectangle r2)
        {
            return (r1._InnerLocation != r2._InnerLocation
                || r1._InnerSize != r2._InnerSize);
        }
        #endregion
    }
}
