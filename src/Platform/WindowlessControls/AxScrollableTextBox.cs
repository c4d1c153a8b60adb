/*
 * Exposes a native text area as a windowless control. The constructor fetches an ITextAreaAdapter
 * from the platform services, wraps it in a NativeControlContainer added as a child, and
 * subscribes to its events. Text, selection, read-only and rich-text members read and write
 * straight through the adapter or its TextBoxAdapter. The adapter's TextChanged and MouseUp events
 * and the container's focus changes are re-raised as this control's own events. Dispose detaches
 * those handlers and drops both references.
 */
using System;
using System.Windows.Forms;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    class AxScrollableTextBox : AlignPadLayoutPanel
    {
        public event EventHandler TextChanged;

        void OnTextChanged(System.EventArgs e)
        {
            if (TextChanged != null)
            {
                TextChanged(this, e);
            }
        }
        /// <summary>
        /// The rich-text side of the text area, used for selection, attributed text and paste
        /// settings.
        /// </summary>
        private readonly IRichTextBoxAdapter _TextBoxAdapter;

        public AxScrollableTextBox()
        {
            // The adapter must exist before the container and before AttachEvents, which
            // subscribes through both fields.
            _TextAreaAdapter = AxPlatform.PlatformServices.GetNativeControl<ITextAreaAdapter>();
            _TextAreaContainer = new NativeControlContainer { Adapter = _TextAreaAdapter };

            _TextBoxAdapter = _TextAreaAdapter.TextBoxAdapter;
            
            // Font and white background are set up front; OnEnabledChanged later switches the
            // background between white and the theme's window color.
            _TextAreaAdapter.Font = AxPlatform.Theme.GeneralSmallFont;
            ((INativeControlAdapter)_TextAreaAdapter).BackColor = AxColor.White;
            AttachEvents();
            this.AddControl(_TextAreaContainer);
        }

        public override void Dispose()
        {
            // Handlers are removed so the adapter and container stop holding delegates to this
            // control; once the fields are nulled, members that use the adapter throw
            // NullReferenceException.
            base.Dispose();
            DettachEvents();
            _TextAreaAdapter = null;
            _TextAreaContainer = null;
            Quaratia.GarbageCollection.AxGC.SuppressFinalize(this);
        }

        void AttachEvents()
        {
            _TextAreaAdapter.TextChanged += new EventHandler(TextAreaAdapter_TextChanged);
            _TextAreaAdapter.MouseUp += new MouseEventHandler(TextAreaAdapter_MouseUp);
            _TextAreaContainer.GotFocus += new EventHandler(TextAreaContainer_GotFocus);
            _TextAreaContainer.LostFocus += new EventHandler(TextAreaContainer_LostFocus);
        }

        void DettachEvents()
        {
            // New delegate instances still remove the earlier subscriptions, because delegate
            // equality compares target and method.
            _TextAreaAdapter.TextChanged -= new EventHandler(TextAreaAdapter_TextChanged);
            _TextAreaAdapter.MouseUp -= new MouseEventHandler(TextAreaAdapter_MouseUp);
            _TextAreaContainer.GotFocus -= new EventHandler(TextAreaContainer_GotFocus);
            _TextAreaContainer.LostFocus -= new EventHandler(TextAreaContainer_LostFocus);
        }

        private NativeControlContainer _TextAreaContainer;
        private ITextAreaAdapter _TextAreaAdapter;

        public override WindowlessControl FocusControl
        {
            get
            {
                // Focus requests are routed to the native control inside the container.
                return _TextAreaContainer.FocusControl;
            }
        }

        /// <summary>
        /// Focus changes of the container are reported as this control's own focus events.
        /// </summary>
        void TextAreaContainer_GotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        void TextAreaContainer_LostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
        }

        public string Text
        {
            get
            {
                return _TextAreaAdapter.Text;
            }
            set
            {
                _TextAreaAdapter.Text = value;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // Disabling also greys the native control with the theme window background and
            // disabled text color; enabling restores black text on white.
            _TextAreaAdapter.Enabled = Enabled;
            if (Enabled == false)
            {
                ((INativeControlAdapter)_TextAreaAdapter).BackColor = AxPlatform.Theme.WindowBackColor;
                _TextAreaAdapter.ForeColor = AxPlatform.Theme.DisabledTextColor;
            }
            else
            {
                ((INativeControlAdapter)_TextAreaAdapter).BackColor = AxColor.White;
                _TextAreaAdapter.ForeColor = AxColor.Black;
            }
            base.OnEnabledChanged(e);
        }

        void TextAreaAdapter_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        void TextAreaAdapter_MouseUp(object sender, MouseEventArgs e)
        {
            // A mouse-up inside the native control is passed on as if it happened on this control.
            OnMouseUp(e);
        }

        public bool ReadOnly
        {
            get
            {
                return _TextAreaAdapter.ReadOnly;
            }
            set
            {
                _TextAreaAdapter.ReadOnly = value;
            }
        }

        public void InsertText(string text)
        {
            _TextAreaAdapter.InsertText(text);
        }

        public int SelectionStart
        {
            get { return _TextAreaAdapter.SelectionStart; }
        }

        public int SelectionLength
        {
            get { return _TextAreaAdapter.SelectionLength; }
        }

        /// <summary>
        /// Selection goes through the ITextBoxAdapter view of the rich-text adapter.
        /// </summary>
        public void Select(int start, int length)
        {
            ((ITextBoxAdapter)_TextBoxAdapter).Select(start, length);
        }

        public void Replace(int start, int length, string text)
        {
            // Selects the range and overwrites it, e.g. Replace(2, 3, "ab") selects three
            // characters from index 2 and puts "ab" in their place.
            this.Select(start, length);
            this.SelectedText = text;
        }

        public string SelectedText
        {
            get { return ((ITextBoxAdapter)_TextBoxAdapter).SelectedText; }
            set { ((ITextBoxAdapter)_TextBoxAdapter).SelectedText = value; }
        }

        public AxAttributedString AttributedString
        {
            get
            {
                return _TextBoxAdapter.AttributedString;
            }
            set
            {
                _TextBoxAdapter.AttributedString = value;
            }
        }

        public Quaratia.Platform.Controls.IControlledEditor ControlledEditor
        {
            // The cast throws InvalidCastException if the adapter does not implement
            // IHasControlledEditor.
            get { return ((Quaratia.Platform.Controls.IHasControlledEditor) this._TextBoxAdapter).ControlledEditor; }
        }

        public Quaratia.Platform.Controls.TextEditCapabilities Capabilities
        {
            get
            {
                return _TextBoxAdapter.Capabilities;
            }
            set
            {
                _TextBoxAdapter.Capabilities = value;
            }
        }

        public bool DisableRichTextPaste
        {
            get
            {
                return _TextBoxAdapter.DisableRichTextPaste;
            }
            set
            {
                _TextBoxAdapter.DisableRichTextPaste = value;
            }
        }

    }
}
