/*
 * Holds the formatting state of a text edit: style name, font family and size, bold, italic and
 * underline flags, both alignments, list flags, font, fill and border colors, and border width.
 * Each property has its own change event. Every setter compares the incoming value with the stored
 * one and only assigns and raises its event when they differ, so subscribers hear once per
 * effective edit and never for a rewrite of the same value. Reset pushes a baseline through those
 * same setters, so its events follow the same rule. GetFont reads the family, size and three style
 * flags to build a new Font, so those must hold usable values first.
 */
using System;
using System.Collections.Generic;

namespace Quaratia.Legacy.Version3_1 {
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class TextEditController {
        /// <summary>
        /// Each event keeps its handlers in a private delegate field behind explicit add and remove
        /// accessors. MethodImplOptions.Synchronized locks the instance for each accessor, so two
        /// threads subscribing at once cannot both read the old list and lose one handler in the
        /// read-combine-write.
        /// </summary>
        private EventHandler _SilentReset;
        public event EventHandler SilentReset {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _SilentReset = (EventHandler)Delegate.Combine(_SilentReset, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _SilentReset = (EventHandler)Delegate.Remove(_SilentReset, value); }
        }
        /// <summary>
        /// Raised only from the StyleName setter, which Reset also goes through.
        /// </summary>
        private EventHandler _StyleNameChanged;
        public event EventHandler StyleNameChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _StyleNameChanged = (EventHandler)Delegate.Combine(_StyleNameChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _StyleNameChanged = (EventHandler)Delegate.Remove(_StyleNameChanged, value); }
        }
        private EventHandler _FontFamilyNameChanged;
        public event EventHandler FontFamilyNameChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _FontFamilyNameChanged = (EventHandler)Delegate.Combine(_FontFamilyNameChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _FontFamilyNameChanged = (EventHandler)Delegate.Remove(_FontFamilyNameChanged, value); }
        }
        /// <summary>
        /// FontSize starts at 0 and Reset writes 0, so the first Reset on a new instance does not
        /// raise this.
        /// </summary>
        private EventHandler _FontSizeChanged;
        public event EventHandler FontSizeChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _FontSizeChanged = (EventHandler)Delegate.Combine(_FontSizeChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _FontSizeChanged = (EventHandler)Delegate.Remove(_FontSizeChanged, value); }
        }
        private EventHandler _BoldChanged;
        public event EventHandler BoldChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _BoldChanged = (EventHandler)Delegate.Combine(_BoldChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _BoldChanged = (EventHandler)Delegate.Remove(_BoldChanged, value); }
        }
        private EventHandler _ItalicChanged;
        public event EventHandler ItalicChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _ItalicChanged = (EventHandler)Delegate.Combine(_ItalicChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _ItalicChanged = (EventHandler)Delegate.Remove(_ItalicChanged, value); }
        }
        private EventHandler _UnderlineChanged;
        public event EventHandler UnderlineChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _UnderlineChanged = (EventHandler)Delegate.Combine(_UnderlineChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _UnderlineChanged = (EventHandler)Delegate.Remove(_UnderlineChanged, value); }
        }
        /// <summary>
        /// Reset writes -1 and the field starts at Near (0), so the first Reset on a new instance
        /// raises this.
        /// </summary>
        private EventHandler _HorizontalAlignmentChanged;
        public event EventHandler HorizontalAlignmentChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _HorizontalAlignmentChanged = (EventHandler)Delegate.Combine(_HorizontalAlignmentChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _HorizontalAlignmentChanged = (EventHandler)Delegate.Remove(_HorizontalAlignmentChanged, value); }
        }
        private EventHandler _VerticalAlignmentChanged;
        public event EventHandler VerticalAlignmentChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _VerticalAlignmentChanged = (EventHandler)Delegate.Combine(_VerticalAlignmentChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _VerticalAlignmentChanged = (EventHandler)Delegate.Remove(_VerticalAlignmentChanged, value); }
        }
        private EventHandler _BulletedListChanged;
        public event EventHandler BulletedListChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _BulletedListChanged = (EventHandler)Delegate.Combine(_BulletedListChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _BulletedListChanged = (EventHandler)Delegate.Remove(_BulletedListChanged, value); }
        }
        private EventHandler _NumberedListChanged;
        public event EventHandler NumberedListChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _NumberedListChanged = (EventHandler)Delegate.Combine(_NumberedListChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _NumberedListChanged = (EventHandler)Delegate.Remove(_NumberedListChanged, value); }
        }
        private EventHandler _FontColorChanged;
        public event EventHandler FontColorChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _FontColorChanged = (EventHandler)Delegate.Combine(_FontColorChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _FontColorChanged = (EventHandler)Delegate.Remove(_FontColorChanged, value); }
        }
        private EventHandler _FillColorChanged;
        public event EventHandler FillColorChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _FillColorChanged = (EventHandler)Delegate.Combine(_FillColorChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _FillColorChanged = (EventHandler)Delegate.Remove(_FillColorChanged, value); }
        }
        private EventHandler _BorderColorChanged;
        public event EventHandler BorderColorChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _BorderColorChanged = (EventHandler)Delegate.Combine(_BorderColorChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _BorderColorChanged = (EventHandler)Delegate.Remove(_BorderColorChanged, value); }
        }
        /// <summary>
        /// Raised by the BorderWidth setter, including the first Reset, since -1 differs from the
        /// starting 0.
        /// </summary>
        private EventHandler _BorderWidthChanged;
        public event EventHandler BorderWidthChanged {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _BorderWidthChanged = (EventHandler)Delegate.Combine(_BorderWidthChanged, value); }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _BorderWidthChanged = (EventHandler)Delegate.Remove(_BorderWidthChanged, value); }
        }

        /// <summary>
        /// Each raise helper skips the call when the field is null, meaning no subscribers, and
        /// passes this instance as sender. Handlers run synchronously, so they finish before the
        /// setter that triggered them returns.
        /// </summary>
        private void OnStyleNameChanged(EventArgs e) { if (_StyleNameChanged != null) _StyleNameChanged(this, e); }
        private void OnSilentReset(EventArgs e) { if (_SilentReset != null) _SilentReset(this, e); }
        private void OnFontFamilyNameChanged(EventArgs e) { if (_FontFamilyNameChanged != null) _FontFamilyNameChanged(this, e); }
        private void OnFontSizeChanged(EventArgs e) { if (_FontSizeChanged != null) _FontSizeChanged(this, e); }
        private void OnBoldChanged(EventArgs e) { if (_BoldChanged != null) _BoldChanged(this, e); }
        private void OnItalicChanged(EventArgs e) { if (_ItalicChanged != null) _ItalicChanged(this, e); }
        private void OnUnderlineChanged(EventArgs e) { if (_UnderlineChanged != null) _UnderlineChanged(this, e); }
        private void OnHorizontalAlignmentChanged(EventArgs e) { if (_HorizontalAlignmentChanged != null) _HorizontalAlignmentChanged(this, e); }
        private void OnVerticalAlignmentChanged(EventArgs e) { if (_VerticalAlignmentChanged != null) _VerticalAlignmentChanged(this, e); }
        private void OnBulletedListChanged(EventArgs e) { if (_BulletedListChanged != null) _BulletedListChanged(this, e); }
        private void OnNumberedListChanged(EventArgs e) { if (_NumberedListChanged != null) _NumberedListChanged(this, e); }
        private void OnFontColorChanged(EventArgs e) { if (_FontColorChanged != null) _FontColorChanged(this, e); }
        private void OnFillColorChanged(EventArgs e) { if (_FillColorChanged != null) _FillColorChanged(this, e); }
        private void OnBorderColorChanged(EventArgs e) { if (_BorderColorChanged != null) _BorderColorChanged(this, e); }
        private void OnBorderWidthChanged(EventArgs e) { if (_BorderWidthChanged != null) _BorderWidthChanged(this, e); }

        /// <summary>
        /// Fields keep their type defaults: null names, zero size and border width, false flags,
        /// Near alignments and Color.Empty colors. Nothing is raised and Reset is not called, so
        /// these values differ from Reset's baseline.
        /// </summary>
        public TextEditController() {
        }

        /// <summary>
        /// Assigns the baseline through the public setters in this order, so handlers run in the
        /// same order and only for values that change. On a new instance that means StyleName,
        /// FontFamilyName, both alignments, FontColor, FillColor, BorderColor and BorderWidth.
        /// FontSize and the five flags already hold 0 or false and stay silent. A second Reset with
        /// nothing changed in between raises nothing.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void Reset() {
            // An empty string rather than null, so after Reset the name getters return "" and the
            // setters compare with string.Equals instead of taking the null branch.
            StyleName = "";

            FontFamilyName = "";
            FontSize = 0;
            Bold = false;
            Italic = false;
            Underline = false;

            // -1 lies outside the named StringAlignment members (Near 0, Center 1, Far 2). It
            // never equals a real alignment, so any later assignment of Near, Center or Far raises
            // the event.
            HorizontalAlignment = (System.Drawing.StringAlignment)(-1);
            VerticalAlignment = (System.Drawing.StringAlignment)(-1);

            BulletedList = false;
            NumberedList = false;

            // The setters compare colors with Color.Equals, which also checks known-color state,
            // so Black here is the named Color.Black.
            FontColor = System.Drawing.Color.Black;
            FillColor = System.Drawing.Color.Transparent;
            BorderColor = System.Drawing.Color.Transparent;
            // -1 differs from the starting 0, so this assignment raises BorderWidthChanged on a
            // new instance.
            BorderWidth = -1;
        }

        private string _StyleName;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string StyleName {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _StyleName; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // A null stored name always counts as a change, even when value is also null, so
                // assigning null twice raises twice. Otherwise string.Equals compares ordinally,
                // so going from "Title" to "title" raises the event.
                if (_StyleName == null || !_StyleName.Equals(value)) {
                    _StyleName = value;
                    OnStyleNameChanged(EventArgs.Empty);
                }
            }
        }

        private string _FontFamilyName;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string FontFamilyName {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FontFamilyName; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Same test as StyleName. The first assignment on a new instance always raises,
                // because the field starts null.
                if (_FontFamilyName == null || !_FontFamilyName.Equals(value)) {
                    _FontFamilyName = value;
                    OnFontFamilyNameChanged(EventArgs.Empty);
                }
            }
        }

        private float _FontSize;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public float FontSize {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FontSize; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Exact float comparison: writing 10.5 over a stored 10.5 stays silent, while any
                // difference, however small, raises.
                if (_FontSize != value) {
                    _FontSize = value;
                    OnFontSizeChanged(EventArgs.Empty);
                }
            }
        }

        private bool _Bold;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool Bold {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Bold; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Writing the stored value is a no-op, so the event fires once per actual flip.
                if (_Bold != value) {
                    _Bold = value;
                    OnBoldChanged(EventArgs.Empty);
                }
            }
        }

        private bool _Italic;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool Italic {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Italic; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Feeds the Italic bit that GetFont ORs into the font style.
                if (_Italic != value) {
                    _Italic = value;
                    OnItalicChanged(EventArgs.Empty);
                }
            }
        }

        private bool _Underline;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool Underline {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Underline; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Feeds the Underline bit that GetFont ORs into the font style.
                if (_Underline != value) {
                    _Underline = value;
                    OnUnderlineChanged(EventArgs.Empty);
                }
            }
        }

        private System.Drawing.StringAlignment _HorizontalAlignment;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.StringAlignment HorizontalAlignment {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _HorizontalAlignment; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Enum Equals compares the underlying integers, so a value cast from any number,
                // such as Reset's -1, is stored and compared like a named member.
                if (!_HorizontalAlignment.Equals(value)) {
                    _HorizontalAlignment = value;
                    OnHorizontalAlignmentChanged(EventArgs.Empty);
                }
            }
        }

        private System.Drawing.StringAlignment _VerticalAlignment;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.StringAlignment VerticalAlignment {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _VerticalAlignment; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Same integer comparison as HorizontalAlignment, and the two are stored and
                // raised separately.
                if (!_VerticalAlignment.Equals(value)) {
                    _VerticalAlignment = value;
                    OnVerticalAlignmentChanged(EventArgs.Empty);
                }
            }
        }

        private bool _BulletedList;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool BulletedList {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _BulletedList; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // For bool, Equals behaves like !=. BulletedList and NumberedList are separate
                // fields that nothing here couples, so both can be true at once.
                if (!_BulletedList.Equals(value)) {
                    _BulletedList = value;
                    OnBulletedListChanged(EventArgs.Empty);
                }
            }
        }

        private bool _NumberedList;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool NumberedList {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _NumberedList; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Independent of BulletedList, and raises only its own event.
                if (!_NumberedList.Equals(value)) {
                    _NumberedList = value;
                    OnNumberedListChanged(EventArgs.Empty);
                }
            }
        }

        private System.Drawing.Color _FontColor;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.Color FontColor {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FontColor; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Color.Equals compares the ARGB value together with known-color and name state.
                // Color.FromArgb(255, 0, 0, 0) therefore does not equal Color.Black, and assigning
                // it after Reset still raises FontColorChanged.
                if (!_FontColor.Equals(value)) {
                    _FontColor = value;
                    OnFontColorChanged(EventArgs.Empty);
                }
            }
        }

        private System.Drawing.Color _FillColor;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.Color FillColor {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FillColor; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Same Color.Equals rule. Reset's Transparent does not equal the starting
                // Color.Empty even though both have alpha 0, so the first Reset raises this.
                if (!_FillColor.Equals(value)) {
                    _FillColor = value;
                    OnFillColorChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Builds a new Font from the current fields on every call and keeps no reference to it, so
        /// the caller owns the returned object and should dispose it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.Font GetFont() {
            // Starts at Regular (0) and ORs in each set flag. For example, Bold and Underline true
            // with Italic false gives Bold | Underline.
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            if (_Bold) style |= System.Drawing.FontStyle.Bold;
            if (_Italic) style |= System.Drawing.FontStyle.Italic;
            if (_Underline) style |= System.Drawing.FontStyle.Underline;
            // The Font constructor throws ArgumentException for a size of 0 or less. After Reset,
            // which leaves FontSize at 0, FontSize must be set to a positive value before this is
            // called.
            return new System.Drawing.Font(_FontFamilyName, _FontSize, style);
        }

        private System.Drawing.Color _BorderColor;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public System.Drawing.Color BorderColor {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _BorderColor; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Same Color.Equals test as FontColor. Reset's Transparent differs from the
                // starting Color.Empty, so the first Reset raises this.
                if (!_BorderColor.Equals(value)) {
                    _BorderColor = value;
                    OnBorderColorChanged(EventArgs.Empty);
                }
            }
        }

        private float _BorderWidth;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public float BorderWidth {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _BorderWidth; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set {
                // Exact float test: going from Reset's -1 to 1 raises once, and writing 1 again
                // stays silent.
                if (_BorderWidth != value) {
                    _BorderWidth = value;
                    OnBorderWidthChanged(EventArgs.Empty);
                }
            }
        }
    }
}
