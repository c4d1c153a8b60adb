/*
 * Float-based size for document-level resolution, stored in a wrapped SizeF. It converts to and
 * from SizeF implicitly and from integer Size implicitly, but converts to Size only explicitly
 * because fractions are rounded. Arithmetic, hashing and equality all work on the wrapped SizeF,
 * so a DualSize compares and hashes like its SizeF value.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Drawing {
    // Class used for objects on a Document-level resolution
    internal struct DualSize {
        private SizeF _InnerSize;

        public DualSize(float width, float height) {
            _InnerSize = new SizeF(width, height);
        }

        public DualSize(Size s) : this(s.Width, s.Height) { }

        [ComVisible(true)]
        public float Height {
            [ComVisible(true)]
            get { return _InnerSize.Height; }
            [ComVisible(true)]
            set { _InnerSize.Height = value; }
        }

        [ComVisible(true)]
        public float Width {
            [ComVisible(true)]
            get { return _InnerSize.Width; }
            [ComVisible(true)]
            set { _InnerSize.Width = value; }
        }

        [ComVisible(true)]
        public bool IsEmpty {
            // True only when both width and height are zero, as SizeF.IsEmpty decides.
            [ComVisible(true)]
            get { return _InnerSize.IsEmpty; }
        }

        [ComVisible(true)]
        public static DualSize Empty {
            // Built through the implicit SizeF conversion, giving a 0 x 0 size.
            [ComVisible(true)]
            get { return (DualSize)SizeF.Empty; }
        }

        [ComVisible(true)]
        public override string ToString() {
            return _InnerSize.ToString();
        }

        [ComVisible(true)]
        public static implicit operator SizeF(DualSize p) {
            return p._InnerSize;
        }

        [ComVisible(true)]
        public static implicit operator DualSize(SizeF s) {
            return new DualSize(s.Width, s.Height);
        }

        // only allow explicit conversion back to integers .. since we'll be losing something
        [ComVisible(true)]
        public static explicit operator Size(DualSize s) {
			// Math.Ceiling rounds each side up, so 10.2 x 3.0 becomes 11 x 3 and positive sizes
			// never shrink; -1.5 becomes -1.
			return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
        }

        [ComVisible(true)]
        public static implicit operator DualSize(Size s) {
            return new DualSize(s);
        }

        // arithmetic operators

        [ComVisible(true)]
        public static DualSize operator +(DualSize p1, DualSize p2) {
            // Adds component by component: (3, 4) + (1.5, 2) gives (4.5, 6).
            return new DualSize(p1.Width + p2.Width, p1.Height + p2.Height);
        }

        [ComVisible(true)]
        public static DualSize operator -(DualSize p1, DualSize p2) {
            return new DualSize(p1.Width - p2.Width, p1.Height - p2.Height);
        }

        #region Object-related operations
        [ComVisible(true)]
        public override int GetHashCode() {
            return _InnerSize.GetHashCode();
        }

        [ComVisible(true)]
        public override bool Equals(object o) {
            try {
                // Unboxing throws for null or for any boxed type other than DualSize, even a
                // SizeF; the catch turns that into false.
                DualSize s = (DualSize)o;
                // Compares the float values exactly, with no tolerance.
                return _InnerSize == s._InnerSize;
            }
            catch {
                return false;
            }
        }

        [ComVisible(true)]
        public static bool operator ==(DualSize s1, DualSize s2) {
            return s1._InnerSize == s2._InnerSize;
        }

        [ComVisible(true)]
        public static bool operator !=(DualSize s1, DualSize s2) {
            return s1._InnerSize != s2._InnerSize;
        }
        #endregion
    }
}
