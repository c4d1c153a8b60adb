/*
 * Wrapper around a native text area. It exposes its inner rich text box adapter alongside its own
 * text, font, color, selection and undo members. Font can only be set, and the selection is read
 * as a start and a length or replaced through Select.
 */
using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface ITextAreaAdapter : INativeControlAdapter, IDisposable
    {
        event EventHandler TextChanged;

        event MouseEventHandler MouseUp;

        IRichTextBoxAdapter TextBoxAdapter { get; }
        AxFont Font { set; }
        AxColor ForeColor { get; set; }
        string Text { get; set; }
        void SelectAll();
        void InsertText(string text);
        bool Enabled { get; set; }
        bool ReadOnly { get; set; }
        int SelectionStart { get; }
        int SelectionLength { get; }
        string SelectedText { get; set; }
        void Select(int start, int length);
        void ResetUndos();
    }
}
