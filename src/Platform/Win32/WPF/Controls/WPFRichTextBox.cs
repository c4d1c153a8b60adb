/*
 * A WPF rich text box that gives the rest of the program character-offset selection, clipboard,
 * undo and formatting operations, with content passed in and out as AxAttributedString. Offsets
 * are measured as the length of a TextRange's text after ToSoftReturns, and GetTextPointer walks
 * forward until that measured length matches, so SelectionStart, SelectionLength and Select all
 * count the same way. Content is read by converting the FlowDocument through
 * WPFRichTextAttributeServices; it is inserted by rendering the attributed string in a temporary
 * box, saving that as XAML and loading it into the selection. Two bool stacks shadow WPF's undo
 * history, one flag per recorded change, so that a change flagged for merging is undone and redone
 * together with the change recorded before it. Formatting getters read from a pinned range, from
 * the box itself or from the selection, depending on _StaticRange and on where the caret is.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Quaratia.Constants;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Win32.WPF.RichTextServices;
using DataFormats = System.Windows.DataFormats;

namespace Quaratia.Platform.Win32.WPF.Controls
{
    internal partial class WPFRichTextBox : RichTextBox, Quaratia.Platform.Controls.IHandlesOwnUndo, Quaratia.Platform.Controls.ISupportsEdit
    {
        /// <summary>
        /// SMALL_FONT_THRESHOLD and LARGE_FONT_THRESHOLD are compared by GetFontStep against pixel
        /// sizes produced by MathAdditions.PointsToPixels, not point sizes.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public const float SMALL_FONT_THRESHOLD = 14;
        [System.Runtime.InteropServices.ComVisible(true)]
        public const float LARGE_FONT_THRESHOLD = 32;
        /// <summary>
        /// The three step levels are pixel increments: 1 below the small threshold, 2 between the
        /// thresholds, 4 above the large one.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public const float SMALL_FONT_STEP_LEVEL = 1;
        [System.Runtime.InteropServices.ComVisible(true)]
        public const float MIDDLE_FONT_STEP_LEVEL = 2;
        [System.Runtime.InteropServices.ComVisible(true)]
        public const float LARGE_FONT_STEP_LEVEL = 4;
        /// <summary>
        /// Bound in the constructor to this box's own Document; SetAttributedString writes through
        /// it.
        /// </summary>
        private readonly WPFRichTextAttributeServices _RichTextAttributeServices;
        /// <summary>
        /// One flag is pushed per change that WPF records as a new undo entry; true means that
        /// undoing this entry must also undo the entry recorded before it.
        /// </summary>
        private readonly System.Collections.Generic.Stack<bool> _ExtraUndoStack = new System.Collections.Generic.Stack<bool>();
        /// <summary>
        /// Receives flags as entries are undone and hands them back to the undo stack on redo, so
        /// the two stacks together always hold one flag per WPF undo entry.
        /// </summary>
        private readonly System.Collections.Generic.Stack<bool> _ExtraRedoStack = new System.Collections.Generic.Stack<bool>();

        /// <summary>
        /// Timestamp of the previous mouse down in milliseconds, used to decide whether the next
        /// press continues a click sequence.
        /// </summary>
        private int _LastMouseDownTime;
        /// <summary>
        /// Click count computed by this class, cycling 1, 2, 3, 1 for presses that each arrive
        /// within the system double-click time.
        /// </summary>
        private int _ClickCount;
        /// <summary>
        /// Looked up once in the static constructor and used to write the computed count back into
        /// MouseButtonEventArgs.
        /// </summary>
        private static readonly PropertyInfo _ClickCountProperty;

        public WPFRichTextBox()
        {
            _RichTextAttributeServices = new WPFRichTextAttributeServices(Document);
        }

        static WPFRichTextBox()
        {
            _ClickCountProperty = typeof (MouseButtonEventArgs).GetProperty("ClickCount");
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Example with a 500 ms double-click time: presses at 0, 200, 400 and 600 ms give
            // counts 1, 2, 3 and then 1 again, because 3 % 3 + 1 wraps to 1.
            if (e.Timestamp - _LastMouseDownTime <= System.Windows.Forms.SystemInformation.DoubleClickTime)
            {
                _ClickCount = _ClickCount % 3 + 1;
            }
            else
            {
                _ClickCount = 1;
            }
            // The computed count is written into the event args through reflection before base
            // runs, so WPF's word and paragraph selection sees this count rather than the one in
            // the event.
            if (_ClickCount != e.ClickCount)
            {
                _ClickCountProperty.SetValue(e, _ClickCount, null);
            }
            base.OnMouseDown(e);
            // Recorded after base has handled the press, so the next press is timed against this
            // one.
            _LastMouseDownTime = e.Timestamp;
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowUndo
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return CanUndo; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowRedo
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return CanRedo; }
        }

        /// <summary>
        /// Calling WPF Undo raises OnTextChanged with UndoAction.Undo, which is where merged
        /// entries are undone as well.
        /// </summary>
        void Quaratia.Platform.Controls.IHandlesOwnUndo.Undo()
        {
            Undo();
        }

        /// <summary>
        /// WPF Redo raises OnTextChanged with UndoAction.Redo, where CheckNextRedo redoes any
        /// flagged entry that follows.
        /// </summary>
        void Quaratia.Platform.Controls.IHandlesOwnUndo.Redo()
        {
            Redo();
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowCutCopy
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return true; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowPaste
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return true; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowDelete
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return true; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AllowSelectAll
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return true; }
        }

        public event EventHandler AllowCutCopyChanged;

        public event EventHandler AllowPasteChanged;

        public event EventHandler AllowDeleteChanged;

        public event EventHandler AllowSelectAllChanged;


        [System.Runtime.InteropServices.ComVisible(true)]
        public void Delete()
        {
            // Goes through the SelectedText setter, so the removal is recorded as an ordinary text
            // change.
            SelectedText = "";
        }

        /// <summary>
        /// Set while CheckNextUndo or CheckNextRedo drive an extra Undo or Redo, so the nested
        /// TextChanged neither touches the stacks nor reaches base.OnTextChanged.
        /// </summary>
        private bool _UndoGuard;
        /// <summary>
        /// Set by SetDependencyProp just before a change that must merge with the one before it;
        /// consumed by the next Create entry and cleared on any undo or redo.
        /// </summary>
        private bool _MergeNext;
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Returning before base also means no TextChanged event is raised for the nested steps
            // of a merged undo or redo.
            if (_UndoGuard)
                return;

            if (e.UndoAction == UndoAction.Create)
            {
                // The flag describes the entry just created: true pairs it with the entry beneath
                // it on the undo stack.
                _ExtraUndoStack.Push(_MergeNext);
                _MergeNext = false;
            }
            if (e.UndoAction == UndoAction.Undo)
            {
                CheckNextUndo();
            }
            if (e.UndoAction == UndoAction.Redo)
            {
                CheckNextRedo();
            }
            base.OnTextChanged(e);
        }

        private void CheckNextUndo()
        {
            _MergeNext = false;
            if (_ExtraUndoStack.IsEmpty()) return;

            // The popped flag belongs to the entry WPF has just undone; moving it to the redo
            // stack keeps the stacks in step with WPF's history.
            var mergeNext = _ExtraUndoStack.Pop();
            _ExtraRedoStack.Push(mergeNext);
            // A true flag means the entry below belongs to the same step, so it is undone too; the
            // recursion then pops that entry's own flag and continues while flags are true.
            if (mergeNext)
            {
                _UndoGuard = true;
                Undo();
                _UndoGuard = false;
                // These we need to merge as well so recurse...
                CheckNextUndo();
            }
        }

        private void CheckNextRedo()
        {
            _MergeNext = false;
            if (_ExtraRedoStack.IsEmpty()) return;

            // The popped flag belongs to the entry WPF has just redone and goes back onto the undo
            // stack.
            var mergeNext = _ExtraRedoStack.Pop();
            _ExtraUndoStack.Push(mergeNext);
            // Unlike undo, the flag checked here is the next one waiting to be redone: if that
            // entry is flagged as merged, it is redone now as part of this step.
            if (!_ExtraRedoStack.IsEmpty() && _ExtraRedoStack.Peek())
            {
                _UndoGuard = true;
                Redo();
                _UndoGuard = false;
                // These we need to merge as well so recurse...
                CheckNextRedo();
            }
        }

        /// <summary>
        /// Offsets are the character count of the range text after ToSoftReturns, the same measure
        /// SelectedText uses, so offsets and text lengths can be compared directly.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static int GetOffset(TextPointer start, TextPointer end)
        {
            var range = new TextRange(start, end);
            return range.Text.ToSoftReturns().Length;
        }

        /// <summary>
        /// Maps a character offset back to a TextPointer. GetPositionAtOffset counts symbols,
        /// including element starts and ends, so the first guess may not match; each pass measures
        /// the real offset and moves by the remaining difference. Example: target 5, the first
        /// pointer measures 3 because it crossed two element tags, so the next pass moves 2 more
        /// and is measured again.
        /// </summary>
        private TextPointer GetTextPointer(TextPointer start, int offset)
        {
            // Offset 0 returns the start pointer itself without any measuring.
            if (offset == 0) return start;
            var pointer = start.GetPositionAtOffset(offset, LogicalDirection.Forward);
            while (pointer != null)
            {
                int thisOffset = GetOffset(start, pointer);
                if (thisOffset == offset)
                {
                    return pointer;
                }
                pointer = pointer.GetPositionAtOffset(offset - thisOffset, LogicalDirection.Forward);
            }

            // Reached when moving forward runs past the document, so any offset beyond the text
            // maps to the end of the content.
            return Document.ContentEnd;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public int SelectionStart
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return GetOffset(Document.ContentStart, Selection.Start); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public int SelectionLength
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return GetOffset(Selection.Start, Selection.End); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Select(int start, int length = 0)
        {
            // A start at or beyond the end of the text resolves to ContentEnd and becomes a
            // collapsed caret there; the length is ignored.
            var startPointer = GetTextPointer(Document.ContentStart, start);
            if (startPointer == Document.ContentEnd)
            {
                Selection.Select(startPointer, startPointer);
                return;
            }
            // The end is measured from the start pointer rather than from the document start, so
            // only the selected part is walked.
            var endPointer = GetTextPointer(startPointer, length);
            Selection.Select(startPointer, endPointer);
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public string SelectedText
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return Selection.Text.ToSoftReturns(); }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { Selection.Text = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public AxAttributedString SelectedAttributedString
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get
            {
                // The selection is saved as XAML and loaded into a new FlowDocument, so the
                // conversion to AxAttributedString sees only the selected content.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                Selection.Save(stream, DataFormats.Xaml);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                FlowDocument document = new FlowDocument();
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                range.Load(stream, DataFormats.Xaml);
                return WPFRichTextAttributeServices.GetAttributedString(document);
            }
        }



        private static bool IsInIME()
        {
            // True only when a current input method exists and its ImeState is On; the methods
            // that use it leave selection and formatting alone while composition input is active.
            var inputMethod = System.Windows.Input.InputMethod.Current;

            return inputMethod != null && inputMethod.ImeState == InputMethodState.On;
        }

        /// <summary>
        /// Selection.Select below raises OnSelectionChanged again; this flag makes those nested
        /// calls return at once, so the adjustment happens once per outside change.
        /// </summary>
        private bool _BlockSelection;
        protected override void OnSelectionChanged(RoutedEventArgs e)
        {
            // When block is false, we change selection magically once...
            if (_BlockSelection)
                return;
            _BlockSelection = true;
            // A caret outside IME input has both ends re-created with backward logical direction,
            // so it is anchored to the content before it.
            if (Selection.IsEmpty && !IsInIME())
            {
                // Force it outside formatting

                var startPointer = Selection.Start;
                var endPointer = Selection.End;
                if (startPointer.LogicalDirection != LogicalDirection.Backward
                    || endPointer.LogicalDirection != LogicalDirection.Backward)
                {
                    startPointer = startPointer.GetPositionAtOffset(0, LogicalDirection.Backward);
                    endPointer = endPointer.GetPositionAtOffset(0, LogicalDirection.Backward);
                    Selection.Select(startPointer, endPointer);
                }
            }
            // The selection end as an offset, compared with the attributed string's text length to
            // detect a selection reaching past the last character.
            int end = GetOffset(Document.ContentStart, Selection.Start) + SelectedText.Length;
            var attrString = AttributedString;
            if (end > attrString.TextLength)
            {
                var lastRun = attrString.Runs.Last();
                // The end is pulled back by one symbol unless the text is non-empty and its last
                // run is an empty run that ends a paragraph; if moving back gives null, the
                // selection collapses to its start.
                if (attrString.TextLength == 0 || !lastRun.IsEmpty() || !lastRun.EndsParagraph)
                {
                    Selection.Select(Selection.Start, Selection.End.GetPositionAtOffset(-1) ?? Selection.Start);
                }
            }
            // Cleared before base, so only the adjustment above is shielded and base still raises
            // the event.
            _BlockSelection = false;
            base.OnSelectionChanged(e);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void ClearUndoStack()
        {
            // Turning IsUndoEnabled off discards WPF's undo history; it is turned back on so new
            // edits are recorded again.
            IsUndoEnabled = false;
            IsUndoEnabled = true;
            // The shadow stacks are cleared at the same time because their flags only make sense
            // against the history just discarded.
            _ExtraUndoStack.Clear();
            _ExtraRedoStack.Clear();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Marked handled before base runs, so routed handlers later in the route that ignore
            // handled events do not see the focus loss.
            e.Handled = true;
            base.OnLostKeyboardFocus(e);
        }
        

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Cut()
        {
            // An empty selection does nothing, so the clipboard is left as it was.
            if (Selection.IsEmpty)
                return;
            Copy();
            SelectedText = "";
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Copy()
        {
            if (Selection.IsEmpty)
                return;
            // Plain text is always placed on the clipboard; rich formats are added only when
            // IsRichText is set.
            var dataObject = new AxDataObject();
            dataObject.SetData(DataFormats.Text, SelectedText);
            if (IsRichText)
            {
                // The XAML stream is reloaded into a new FlowDocument to build an
                // AxAttributedString of just the selection, stored under the program's own format,
                // and an RTF copy is stored alongside for other programs.
                System.IO.MemoryStream stream = new System.IO.MemoryStream();
                Selection.Save(stream, DataFormats.Xaml);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                System.IO.MemoryStream rtfStream = new System.IO.MemoryStream();
                Selection.Save(rtfStream, DataFormats.Rtf);
                FlowDocument document = new FlowDocument();
                TextRange range = new TextRange(document.ContentStart, document.ContentEnd);
                range.Load(stream, DataFormats.Xaml);
                AxAttributedString attrString = WPFRichTextAttributeServices.GetAttributedString(document);
                dataObject.SetData("Quaratia_6_0_Rich_Text", SavingFunctions.GetStream(attrString));
                dataObject.SetData("Rtf", rtfStream);
            }
            AxPlatform.PlatformServices.Clipboard.SetDataObject(dataObject);
        }

        public event EventHandler<AxCancelEventArgs> BeforePaste;

        private void OnBeforePaste(AxCancelEventArgs e)
        {
            if (BeforePaste != null)
                BeforePaste(this, e);
        }
        private bool _DisableRichTextPaste;

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool DisableRichTextPaste
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _DisableRichTextPaste; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _DisableRichTextPaste = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Paste()
        {
            // Read-only boxes ignore paste before BeforePaste is raised.
            if (IsReadOnly) return;
            var args = new AxCancelEventArgs(false);
            OnBeforePaste(args);
            // Any BeforePaste handler can set Handled to cancel the paste entirely.
            if (args.Handled)
                return;
            var dataObject = AxPlatform.PlatformServices.Clipboard.GetDataObject();
            // Rich formats are tried first, the program's own attributed string before the older
            // string format; if rich text is off, disabled or neither format is present, paste
            // falls through to plain text.
            if (IsRichText && !DisableRichTextPaste)
            {
                System.IO.Stream attrStream = (System.IO.Stream) dataObject.GetData("Quaratia_6_0_Rich_Text");
                if (attrStream != null)
                {
                    // Attributed String...
                    AxAttributedString attrString = SavingFunctions.GetAttributedStringFromStream(attrStream);
                    InsertAttributedString(attrString);
                    return;
                }
                string legacyRtf = (string) dataObject.GetData("QuaratiaRichText");
                if (legacyRtf != null)
                {
                    // Legacy RTF...
                    InsertAttributedString(
                        AxPlatform.PlatformServices.RichTextServices.ConvertLegacyQuaratiaRtfToAttributedString(
                            legacyRtf, 96));
                    return;
                }
            }
            // UnicodeText is preferred; the Text format is used only when UnicodeText is absent.
            string textString = (string) (dataObject.GetDataPresent(DataFormats.UnicodeText)
                ? dataObject.GetData(DataFormats.UnicodeText)
                : dataObject.GetData(DataFormats.Text));
            if (textString != null)
            {
                // Example: "a\tb\v" becomes "a     b", with the tab replaced by five spaces and
                // the vertical tab removed.
                var replacedTabs = textString.Replace("\t", "     ");
                // Get rid of vertical tabs...
                replacedTabs = replacedTabs.Replace("\v", "");
                // Single-line boxes drop CR and LF instead of replacing them, so "one\r\ntwo"
                // pastes as "onetwo".
                if (!AcceptsReturn)
                {
                    // No returns...
                    replacedTabs = replacedTabs.Replace("\r", "").Replace("\n", "");
                }
                InsertText(replacedTabs);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void InsertRtf(string rtf)
        {
            var stream = new System.IO.MemoryStream();
            var swriter = new System.IO.StreamWriter(stream);
            swriter.Write(rtf);
            swriter.Flush();
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            // The string is loaded in XAML format, which is what InsertAttributedString passes in;
            // the writer is closed only after loading because closing it also closes the stream.
            Selection.Load(stream, DataFormats.Xaml);
            swriter.Close();
            // The caret moves to the end of the loaded content, so the inserted content is not
            // left selected.
            CaretPosition = Selection.End;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void InsertText(string text)
        {
            // The whole insert runs inside one change block so it is recorded as a single undo
            // entry.
            BeginChange();
            // The style is captured before the text is replaced, then re-applied to the newly
            // selected inserted text, so it takes on the formatting that was at the caret or
            // selection.
            var style = GetSelectionStyle();
            Selection.Text = text;
            Select(SelectionStart, text.Length);
            ApplyStyle(style);
            CaretPosition = Selection.End;
            EndChange();
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void InsertAttributedString(AxAttributedString attrString)
        {
            AxAttributedString theString = attrString;
            // The string is cloned before newlines are stripped, so the caller's instance is left
            // unchanged.
            if (!AcceptsReturn)
            {
                theString = theString.Clone();
                theString.StripNewlines();
            }
            // A temporary box renders the attributed string so WPF can serialize it to XAML, which
            // is then loaded into this box's selection.
            WPFRichTextBox testBox = new WPFRichTextBox { IsRichText = true, AttributedString = theString };
            var stream = new System.IO.MemoryStream();
            testBox.SelectAll();
            testBox.Selection.Save(stream, DataFormats.Xaml);
            stream.Seek(0, System.IO.SeekOrigin.Begin);
            var reader = new System.IO.StreamReader(stream);
            string rtfString = reader.ReadToEnd();
            reader.Close();
            InsertRtf(rtfString);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Text
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return AttributedString.PlainText; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set
            {
                // Only the plain text is replaced; the attributed string is read, changed and
                // written back through the AttributedString setter.
                var attrString = AttributedString;
                attrString.PlainText = value;
                AttributedString = attrString;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public AxAttributedString AttributedString
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return WPFRichTextAttributeServices.GetAttributedString(Document); }
            [System.Runtime.InteropServices.ComVisible(true)]
            set
            {
                // Nothing is done when the != comparison reports the value equal to the current
                // content.
                if (AttributedString != value)
                {
                    BeginChange();
                    // Need to deal with indeterminate alignment ourselves as WPF requires the entire selection to be a certain
                    // state in order to return an alignment...
                    if (value.IndeterminateAlignment)
                    {
                        // With the caret at the start of the document, alignment is read from the
                        // box-level value rather than a selection, and falls back to Near when it
                        // is null; that alignment is then given to every run.
                        CaretPosition = Document.ContentStart;
                        var alignment = HorizontalAlignment ?? AxStringAlignment.Near;
                        foreach (var run in value.Runs)
                        {
                            run.HorizontalAlignment = alignment;
                        }
                    }

                    // BUG FIX: Need to set the default RichTextBox style props based on the style of the first
                    // run. This allows the behavior of the first character to be correct...
                    SetTextBoxStyle(value.FirstRunStyle);

                    _RichTextAttributeServices.SetAttributedString(value);
                    // The caret is placed at the end so ApplyStyle below works on the empty
                    // selection there.
                    CaretPosition = Document.ContentEnd;

                    // A hack we need to make this work. Need to apply the style
                    // of the last run to the end of the doc!                    
                    ApplyStyle(value.Runs.Last().Style);
                    EndChange();
                }
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void ApplyStyle(Quaratia.Platform.Controls.IWidgetStyle style)
        {
            // HACK : IME Safety
            if (IsInIME() && Selection.IsEmpty) return;
            // Each property is copied only when it is not Indeterminate, so mixed values in the
            // style leave the current formatting unchanged.
            if (!style.FontNameProp.Indeterminate) FontName = style.FontNameProp.Value;
            if (!style.FontSizeProp.Indeterminate) FontSize = style.FontSizeProp.Value;
            if (!style.BoldProp.Indeterminate) Bold = style.BoldProp.Value;
            if (!style.ItalicProp.Indeterminate) Italic = style.ItalicProp.Value;
            if (!style.UnderlineProp.Indeterminate) Underline = style.UnderlineProp.Value;
            if (!style.ForeGroundFillProp.Indeterminate) ForeGroundFill = style.ForeGroundFillProp.Value;
            if (!style.HorizontalAlignmentProp.Indeterminate) HorizontalAlignment = style.HorizontalAlignmentProp.Value;
            if (!style.BulletedListProp.Indeterminate) BulletedList = style.BulletedListProp.Value;
            if (!style.LineSpacingProp.Indeterminate) LineSpacing = style.LineSpacingProp.Value;
        }

        private bool _AutoWordExpandOnApplyDependencyProp;

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool AutoWordExpandOnApplyDependencyProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _AutoWordExpandOnApplyDependencyProp; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _AutoWordExpandOnApplyDependencyProp = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void SetRichTextBoxDependencyProp(DependencyProperty prop, object value, Func<object, object> func)
        {
            // A null value is ignored; otherwise the converted value is set on the box itself only
            // when AreDependcyPropsEqual reports a difference.
            if (value == null) return;
            object objectValue = func(value);
            if (!AreDependcyPropsEqual(objectValue, GetValue(prop)))
            {
                SetValue(prop, objectValue);
            }
        }

        protected override void OnKeyUp(KeyEventArgs wpfEvent)
        {
            // HACK: we either reconstruct AxKeyEventArgs (Expensive) or just save off the scancode here (Hacky)..
            AxKeyEventArgs quaratiaEvent = PlatformConverterWPF2AX.ToAxKeyEventArgs(wpfEvent);
            OnIansKeyUp(quaratiaEvent);
            // Overwrite this to remove useless menu crap
            wpfEvent.Handled = (quaratiaEvent.KeyData != AxKeys.LeftAlt && quaratiaEvent.KeyData != AxKeys.RightAlt);
            base.OnKeyUp(wpfEvent);
        }

        
        public event EventHandler<AxKeyEventArgs> IansKeyUp;

        private void OnIansKeyUp(AxKeyEventArgs e)
        {
            if (IansKeyUp != null) IansKeyUp(this, e);
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public void SetDependencyProp(DependencyProperty prop, object value, Func<object, object> func)
        {
            if (value == null) return;
            // Without rich text the property is applied to the whole document, so the content
            // always has one uniform format.
            object objectValue = func(value);
            if (!IsRichText)
            {
                var range = new TextRange(Document.ContentStart, Document.ContentEnd);
                if (!AreDependcyPropsEqual(objectValue, range.GetPropertyValue(prop)))
                {
                    range.ApplyPropertyValue(prop, objectValue);
                }
            }
            else
            {
                var selection = Selection;
                if (!AreDependcyPropsEqual(objectValue, selection.GetPropertyValue(prop)))
                {
                    // A non-empty selection, or AutoWordExpandOnApplyDependencyProp being set,
                    // applies the property directly to the selection.
                    if (AutoWordExpandOnApplyDependencyProp || !selection.IsEmpty)
                        selection.ApplyPropertyValue(prop, objectValue);
                    else
                    {
                        // If we dont have a selection, lets expand the word we are formatting...
                        _MergeNext = true;
                        BeginChange();
                        var space = new TextRange(CaretPosition, CaretPosition) { Text = " " };
                        selection.ApplyPropertyValue(prop, objectValue);
                        space.Text = "";
                        EndChange();
                    }
                }
            }
            // In an empty document, or with the selection at offset 0, the box-level value is also
            // set, because GetDependencyProp reads the box-level value when the caret is there.
            if (AttributedString.IsEmpty() || SelectionStart == 0)
            {
                // A bit of a hack: we need to make sure to call the methods to set richtextbox
                // level dependency properties so that we can do things such as clear bullet lists
                SetRichTextBoxDependencyProp(prop, value, func);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static bool AreDependcyPropsEqual(object first, object other)
        {
            // Brushes compare by Color only; an UnsetValue on the other side, as returned for
            // mixed formatting, always counts as unequal.
            var firstBrush = first as SolidColorBrush;
            if (firstBrush != null)
            {
                return other == DependencyProperty.UnsetValue ? false : firstBrush.Color == ((SolidColorBrush) other).Color;
            }
            var firstDeco = first as TextDecorationCollection;
            if (firstDeco != null)
            {
                // Decoration collections compare only by emptiness, so any two non-empty
                // collections count as equal.
                return other == DependencyProperty.UnsetValue ? false : firstDeco.IsEmpty() == ((TextDecorationCollection) other).IsNullOrEmpty();
            }
            return first.Equals(other);
        }

        /// <summary>
        /// Switches SetDependencyProp between whole-document and selection formatting, and decides
        /// whether copy and paste use rich formats.
        /// </summary>
        private bool _IsRichText;

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsRichText
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _IsRichText; }
            [System.Runtime.InteropServices.ComVisible(true)]
            set { _IsRichText = value; }
        }

        /// <summary>
        /// When set, GetDependencyProp reads from this range instead of the selection; each method
        /// that sets it clears it again once it has read the values it needs.
        /// </summary>
        private TextRange _StaticRange;

        internal RichTextStyle GetSelectionStyle(bool fromSelection=false)
        {
            // An empty selection away from the document start is pinned, so the style comes from
            // the formatting at the caret rather than from the box-level values.
            if (fromSelection && Selection.IsEmpty && SelectionStart != 0)
            {
                _StaticRange = new TextRange(Selection.Start, Selection.End);
            }
            RichTextStyle style = new RichTextStyle
            {
                FontNameProp = {ValueAsObject = FontName},
                FontSizeProp = {ValueAsObject = FontSize},
                BoldProp = {ValueAsObject = Bold},
                ItalicProp = {ValueAsObject = Italic},
                UnderlineProp = {ValueAsObject = Underline},
                ForeGroundFillProp = {ValueAsObject = ForeGroundFill},
                HorizontalAlignmentProp = {ValueAsObject = HorizontalAlignment},
                BulletedListProp = {ValueAsObject = BulletedList},
                LineSpacingProp = {ValueAsObject = LineSpacing}
            };
            // Cleared straight after the snapshot, so later reads go back to the selection.
            _StaticRange = null;
            return style;
        }

        private object GetDependencyProp(DependencyProperty prop, Func<object, object> func)
        {
            object value;
            // Order of sources: a pinned range first, then the box-level value for a caret at
            // offset 0, otherwise the selection.
            if (_StaticRange != null)
                value = _StaticRange.GetPropertyValue(prop);
            else if (Selection.IsEmpty && SelectionStart == 0)
                value = GetValue(prop);
            else
                value = Selection.GetPropertyValue(prop);
            // TextRange.GetPropertyValue returns UnsetValue when a property varies across the
            // range; that case becomes null rather than being passed to the converter.
            return value != DependencyProperty.UnsetValue ? func(value) : null;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public Quaratia.Platform.Drawing.AxFont Font
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            set
            {
                // Each of the five property setters runs separately, each on its own.
                FontName = value.FontFamily.Name;
                FontSize = value.SizeInPoints;
                Bold = value.Bold;
                Italic = value.Italic;
                Underline = value.Underline;
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public System.Nullable<bool> BulletedList
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return WPFRichTextAttributeServices.GetIsBulletedOverRange(Selection); }
            [System.Runtime.InteropServices.ComVisible(true)]
            set
            {
                // Null and a value equal to the current state are ignored, so no change block is
                // opened for them.
                if (value == null || value == BulletedList)
                    return;
                BeginChange();
                var isEmpty = Selection.IsEmpty;
                int start = GetOffset(Document.ContentStart, Selection.Start);
                int length = GetOffset(Selection.Start, Selection.End);
                // start and length are passed by reference so the services can report the range
                // they changed; with an empty selection that range is then selected.
                WPFRichTextAttributeServices.SetBulledListOverTextRange(Selection, value.Value, ref start, ref length);
                if (isEmpty)
                {
                    Select(start, length);
                }
                EndChange();
            }
        }

        public event EventHandler UpdateRequested;

        private void RequestUpdate(EventArgs e)
        {
            if (UpdateRequested != null) UpdateRequested(this, e);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void IncreaseFontSize()
        {
            // A null size means the selection mixes sizes; the size of its first character is read
            // through a one-character pinned range, with 9.75 as a last fallback.
            var floatOrNull = FontSize;
            if (floatOrNull == null)
            {
                _StaticRange = new TextRange(Selection.Start, GetTextPointer(Selection.Start,1));
                floatOrNull = FontSize ?? 9.75f;
                _StaticRange = null;
            }
            // The result is capped at PlatformTheme.MAX_FONT_SIZE, and UpdateRequested is raised
            // so listeners can refresh.
            FontSize = Math.Min(NextFontSizeUp(floatOrNull.Value), PlatformTheme.MAX_FONT_SIZE);
            RequestUpdate(EventArgs.Empty);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void DecreaseFontSize()
        {
            var floatOrNull = FontSize;
            if (floatOrNull == null)
            {
                _StaticRange = new TextRange(Selection.Start, GetTextPointer(Selection.Start, 1));
                floatOrNull = FontSize ?? 9.75f;
                _StaticRange = null;
            }
            // The result is held at or above PlatformTheme.MIN_FONT_SIZE before UpdateRequested is
            // raised.
            FontSize = Math.Max(NextFontSizeDown(floatOrNull.Value), PlatformTheme.MIN_FONT_SIZE);
            RequestUpdate(EventArgs.Empty);
        }

        /// <summary>
        /// Works in pixels: the size goes up one step and is rounded down to a multiple of that
        /// step. Example: 13 px steps by 1 to 14 px; 21 px steps by 2 to 23 and rounds down to 22
        /// px; 32 px steps by 4 to 36 px.
        /// </summary>
        private static float NextFontSizeUp(float points)
        {
            var pixels = MathAdditions.PointsToPixels(points);
            var step = GetFontStep(pixels);
            return MathAdditions.PixelsToPoints(MathAdditions.FloorToNearestMultiple(pixels + step, step));
        }

        /// <summary>
        /// A size already on a multiple of the step drops one whole step, otherwise it drops to the
        /// multiple below. Example: 32 px uses step 2 and becomes 30 px, 21 px becomes 20 px, 14 px
        /// uses step 1 and becomes 13 px.
        /// </summary>
        private static float NextFontSizeDown(float points)
        {
            var pixels = MathAdditions.PointsToPixels(points);
            var step = GetFontStep(pixels, true);
            var floor = MathAdditions.FloorToNearestMultiple(pixels, step);
            var ret = (floor == pixels) ? floor - step : floor;
            return MathAdditions.PixelsToPoints(ret);
        }

        private static float GetFontStep(float value, bool down = false)
        {
            // Going down, a size exactly on a threshold uses the smaller step, and going up it
            // uses the larger one, so 14 px goes up to 16 px and back down to 14 px.
            if (down)
            {
                if (value > LARGE_FONT_THRESHOLD)
                {
                    return LARGE_FONT_STEP_LEVEL;
                }
                return value > SMALL_FONT_THRESHOLD ? MIDDLE_FONT_STEP_LEVEL : SMALL_FONT_STEP_LEVEL;
            }
            if (value < SMALL_FONT_THRESHOLD)
            {
                return SMALL_FONT_STEP_LEVEL;
            }
            return value < LARGE_FONT_THRESHOLD ? MIDDLE_FONT_STEP_LEVEL : LARGE_FONT_STEP_LEVEL;
        }

        void Quaratia.Platform.Controls.ISupportsEdit.SelectAll()
        {
            SelectAll();
        }
    }
}
