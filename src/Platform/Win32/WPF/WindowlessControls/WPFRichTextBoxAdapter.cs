using System;
using System.Windows;
using System.Windows.Controls;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Win32.WPF.Controls;
using Quaratia.Platform.Win32.WPF.RichTextServices;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
    ///<summary>A WPF text box adapter for plain and rich text. Encapsulates a WPFRichTextBox;
    ///IsRichText tells the two apart.</summary>
    internal class WPFRichTextBoxAdapter : WPFTextBoxBaseAdapter, IRichTextBoxAdapter, IControlledEditor
    {
        /// <summary>
        /// Wide enough that no line wraps, for a box without word wrap.
        /// </summary>
        const double NO_WRAP_PAGE_WIDTH = 100000;

        bool _Multiline = true;
        bool _AutoFitHeight;

        public WPFRichTextBoxAdapter(WPFRichTextBox textBox) : base(textBox)
        {
            textBox.TextChanged += TextBox_TextChanged;
            textBox.BeforePaste += (s, e) => { if (BeforePaste != null) BeforePaste(this, e); };
            textBox.UpdateRequested += (s, e) => { if (UpdateRequested != null) UpdateRequested(this, e); };
            textBox.MouseUp += (s, e) => { if (MouseUp != null) MouseUp(this, e.ToAxMouseEventArgs(e.GetPosition(textBox))); };
        }

        private WPFRichTextBox _TextBox { get { return (WPFRichTextBox)NativeControl; } }

        public event EventHandler TextChanged;
        public event EventHandler<AxCancelEventArgs> BeforePaste;
        public event EventHandler UpdateRequested;
        public event Quaratia.Platform.WindowlessControls.MouseEventHandler MouseUp;

        /// <summary>
        /// With AutoFitHeight the container takes the height of the text after each change.
        /// </summary>
        void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (AutoFitHeight && NativeControlContainer != null)
                NativeControlContainer.Height = GetContentSize().Height;
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        public bool IsRichText
        {
            get { return _TextBox.IsRichText; }
            set { _TextBox.IsRichText = value; }
        }

        public IControlledEditor ControlledEditor
        {
            get { return this; }
        }

        public string Text
        {
            get { return _TextBox.Text; }
            set { _TextBox.Text = value; }
        }

        public AxAttributedString AttributedString
        {
            get { return _TextBox.AttributedString; }
            set { _TextBox.AttributedString = value; }
        }

        public AxFont Font
        {
            set { _TextBox.Font = value; }
        }

        public AxBorderStyle AxBorderStyle
        {
            get
            {
                double width = _TextBox.BorderThickness.Left;
                return width == 0 ? AxBorderStyle.None : width == 1 ? AxBorderStyle.FixedSingle : AxBorderStyle.Fixed3D;
            }
            set
            {
                int width = value == AxBorderStyle.None ? 0 : value == AxBorderStyle.FixedSingle ? 1 : 2;
                _TextBox.BorderThickness = new Thickness(width);
            }
        }

        /// <summary>
        /// A single-line box takes no returns.
        /// </summary>
        public bool Multiline
        {
            get { return _Multiline; }
            set
            {
                _Multiline = value;
                _TextBox.AcceptsReturn = value;
            }
        }

        public bool AcceptsReturn
        {
            get { return _TextBox.AcceptsReturn; }
            set { _TextBox.AcceptsReturn = value; }
        }

        public bool WordWrap
        {
            get { return double.IsNaN(_TextBox.Document.PageWidth); }
            set { _TextBox.Document.PageWidth = value ? double.NaN : NO_WRAP_PAGE_WIDTH; }
        }

        public bool AutoFitHeight
        {
            get { return _AutoFitHeight; }
            set { _AutoFitHeight = value; }
        }

        public int TextLength
        {
            get { return Text.Length; }
        }

        public void Select(int start, int length = 0)
        {
            _TextBox.Select(start, length);
        }

        public int SelectionStart
        {
            get { return _TextBox.SelectionStart; }
        }

        public int SelectionLength
        {
            get { return _TextBox.SelectionLength; }
        }

        public string SelectedText
        {
            get { return _TextBox.SelectedText; }
            set { _TextBox.SelectedText = value; }
        }

        public void InsertText(string text)
        {
            _TextBox.InsertText(text);
        }

        /// <summary>
        /// The size of the text laid out at the box's width.
        /// </summary>
        public AxSizeF GetContentSize()
        {
            return new WPFRichTextGraphics(_TextBox).GetRichTextHeight((float)_TextBox.ActualWidth);
        }

        public AxStringAlignment? HorizontalAlignment
        {
            get { return _TextBox.HorizontalAlignment; }
            set { _TextBox.HorizontalAlignment = value; }
        }

        public bool DisableRichTextPaste
        {
            get { return _TextBox.DisableRichTextPaste; }
            set { _TextBox.DisableRichTextPaste = value; }
        }

        public TextEditCapabilities Capabilities { get; set; }

        public void ClearUndoStack()
        {
            _TextBox.ClearUndoStack();
        }
    }
}
