/*
 * Base for rich-text renderers that measure an attributed string and cache the results. Subclasses
 * supply the drawing and the actual measurement through the abstract Implementation methods.
 * GetSize and GetFullSize check a cache first, call those methods only on a miss, and store the
 * result for later calls. Both caches are static, so every instance of every subclass shares them,
 * and entries are keyed by string content rather than by renderer.
 */
using System;
using Quaratia.Platform.Drawing;
using Quaratia.Linq.Collections;
using Quaratia.Constants;

namespace Quaratia.Platform.RichTextServices
{
    internal abstract class RichTextGraphics : IDisposable
    {
        /// <summary>
        /// These are the capacities passed to the two cache pools, one for full sizes and one for
        /// sizes at a given width.
        /// </summary>
        private const int MEASURE_FULLSIZE_CACHE_SIZE = 500;
        private const int MEASURE_HEIGHT_CACHE_SIZE = 500;
        private static readonly ObjectCachePool<AxAttributedString, AxSizeF?> _AttributedStringToFullSize;
        private static readonly ObjectCachePool<StringAndWidth, AxSizeF?> _AttributedStringToHeight;
        private AxAttributedString _AttributedString;

        static RichTextGraphics()
        {
            _AttributedStringToFullSize = new ObjectCachePool<AxAttributedString, AxSizeF?>(MEASURE_FULLSIZE_CACHE_SIZE);
            _AttributedStringToHeight = new ObjectCachePool<StringAndWidth, AxSizeF?>(MEASURE_HEIGHT_CACHE_SIZE);
        }

        public AxAttributedString AttributedString
        {
            get { return _AttributedString; }
            // Stores a clone rather than the caller's instance, so later edits to the caller's
            // string cannot change this renderer's cache key or drawn text.
            set { _AttributedString = value.Clone(); }
        }

        public abstract void DrawRichText(IGraphics gfx, AxRectangleF rect);
        /// <summary>
        /// Returns the requested width unchanged, paired with the height from the cached wrapped
        /// measurement. For example, width 200 with a measured 180x42 gives 200x42.
        /// </summary>
        public virtual AxSizeF GetRichTextHeight(float width)
        {
            var s = GetSize(width);
            return new AxSizeF(width, s.Height);
        }

        [System.Diagnostics.DebuggerDisplay("{AttributedString.PlainText} - {Width}")]
        private class StringAndWidth
        {
            private readonly AxAttributedString AttributedString;
            private readonly float Width;
            public StringAndWidth(AxAttributedString attributedString, float width)
            {
                AttributedString = attributedString.Clone();
                Width = width;
            }

            public bool Equals(StringAndWidth other)
            {
                if(other == null) return false;
                // Two keys match when the strings are equal under the true option of their Equals
                // overload and the widths are exactly equal. So 100f and 100.0001f are separate
                // entries.
                return other.AttributedString.Equals(AttributedString, true) && other.Width == Width;
            }
            public override bool Equals(object obj)
            {
                return Equals(obj as StringAndWidth);
            }
            public override int GetHashCode()
            {
                return AttributedString.GetHashCode() ^ Width.GetHashCode();
            }
        }

        public AxSizeF GetSize(float width)
        {
            // A new key object is built on each call, and lookup relies on the value equality and
            // hash defined in StringAndWidth.
            var key = new StringAndWidth(AttributedString, width);
            AxSizeF? cachedSize = _AttributedStringToHeight[key];
            // A null from the pool means a miss. Only then is the subclass asked to measure, and
            // the result is stored for later calls with an equal string and width.
            if(cachedSize == null)
            {
                cachedSize = GetSizeImplementation(width);
                _AttributedStringToHeight[key] = cachedSize;
            }
            return cachedSize.Value;
        }

        protected abstract AxSizeF GetSizeImplementation(float width);
        public AxSizeF GetFullSize()
        {
            // This cache is keyed on the attributed string itself, so equality and hashing come
            // from AxAttributedString and width plays no part.
            AxSizeF? cachedSize = _AttributedStringToFullSize[AttributedString];
            if (cachedSize == null)
            {
                cachedSize = GetFullSizeImplementation();
                _AttributedStringToFullSize[AttributedString] = cachedSize;
            }
            return cachedSize.Value;
        }
        protected abstract AxSizeF GetFullSizeImplementation();

        public abstract void Dispose();
    }
}
