/*
 * Core native text box contract that IRichTextBoxAdapter extends. It covers text and selection
 * access, appearance, alignment and wrapping settings, content measurement, magnification and undo
 * clearing, plus events for text changes, pastes and update requests.
 */
using System;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface ITextBoxAdapter : INativeControlAdapter, IDisposable, IHasControlledEditor
    {
        event EventHandler TextChanged;
        event EventHandler<AxCancelEventArgs> BeforePaste;
        event EventHandler UpdateRequested;

        string Text { get; set; }
        AxFont Font { set; }
        AxBorderStyle AxBorderStyle { get; set; }
        bool Multiline { get; set; }
        bool AcceptsReturn { get; set; }
        int TextLength { get; }
        /// <summary>
        /// Calling Select with only a start passes a length of 0.
        /// </summary>
        void Select(int start, int length = 0);
        void SelectAll();
        int SelectionStart { get; }
        int SelectionLength { get; }
        string SelectedText { get; set; }
        AxSizeF GetContentSize();
        bool AutoFitHeight { get; set; }
        AxColor AxForeColor { get; set; }
        /// <summary>
        /// This is nullable, so null is an allowed value alongside the AxStringAlignment members.
        /// </summary>
        AxStringAlignment? HorizontalAlignment { get; set; }
        bool HideSelection { get; set; }
        bool WordWrap { get; set; }
        bool ReadOnly { get; set; }
        float Magnification { get; set; }
        void ClearUndoStack();
    }
}
