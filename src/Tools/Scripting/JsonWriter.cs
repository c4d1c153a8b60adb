/*
 * Writes JSON text to a stream or text writer, using a stack of nesting states. StartObject and
 * StartArray push a state and FinishObject and FinishArray pop it, while Punctuate reads the top
 * state to decide whether a comma is due. WriteKey sets ExpectingValue, so the next value or
 * nested container gets no comma, and writing a value clears it. Start and Finish calls must pair
 * up, and each key must be followed by exactly one value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using Quaratia.Linq;
using System.Runtime.InteropServices;

namespace Quaratia.Tools.Scripting {
    internal class JsonWriter {
        private FormattedWriter _Writer;

        private Stack<StateEntry> _StateStack;
        /// <summary>
        /// Peek throws InvalidOperationException on an empty stack; the root entry pushed by the
        /// constructors keeps one state present while Start and Finish calls stay balanced.
        /// </summary>
        private StateEntry CurrentState { get { return this._StateStack.Peek(); } }

        private StateEntry PushState() {
            var entry = new StateEntry();
            this._StateStack.Push(entry);
            return entry;
        }

        private StateEntry PopState() {
            return this._StateStack.Pop();
        }

        /// <summary>
        /// Per-container flags: IsFirst suppresses the comma before the first member, UseNewlines
        /// adds a line break after each comma, and ExpectingValue marks that a key was just
        /// written.
        /// </summary>
        private class StateEntry {
            [ComVisible(true)]
            public bool WritingObject { [ComVisible(true)]get; [ComVisible(true)]set; }

            [ComVisible(true)]
            public bool WritingArray { [ComVisible(true)]get; [ComVisible(true)]set; }

            [ComVisible(true)]
            public bool IsFirst { [ComVisible(true)]get; [ComVisible(true)]set; }

            [ComVisible(true)]
            public bool UseNewlines { [ComVisible(true)]get; [ComVisible(true)]set; }

            [ComVisible(true)]
            public bool ExpectingValue { [ComVisible(true)]get; [ComVisible(true)]set; }

            public StateEntry() {
                this.IsFirst = true;
            }
        }   

        public JsonWriter(Stream s) {
            // The root entry stands for the top level, so a top-level value has a state to
            // punctuate against and the outermost Finish call has a parent to update.
            this._StateStack = new Stack<StateEntry>(new[] { new StateEntry() });
            this._Writer = new FormattedWriter(new StreamWriter(s));
        }

        public JsonWriter(TextWriter writer) {
            this._StateStack = new Stack<StateEntry>(new[] { new StateEntry() });
            this._Writer = new FormattedWriter(writer);
        }

        [ComVisible(true)]
        public void StartObject(bool useNewlines = true) {
            Punctuate();
            if(useNewlines)
                this._Writer.WriteLine('{');
            else
                this._Writer.Write('{');
            this._Writer.IndentLevel++;
            // The new state is pushed only after Punctuate, so the comma before the opening brace
            // is decided by the enclosing container.
            var entry = this.PushState();
            entry.WritingObject = true;
            entry.IsFirst = true;
            entry.UseNewlines = useNewlines;
        }

        [ComVisible(true)]
        public void FinishObject() {
            this._Writer.Write('}');
            this._Writer.IndentLevel--;
            var top = this.CurrentState;
            this.PopState();
            // Clearing the parent's flag closes a keyed member: after WriteKey("a") and an object,
            // the next WriteKey sees ExpectingValue false and IsFirst false, so it writes a comma.
            this.CurrentState.ExpectingValue = false;
        }

        [ComVisible(true)]
        public void Object(AxAction a) {
            Object(true, a);
        }

        [ComVisible(true)]
        public void Object(bool useNewlines, AxAction a) {
            StartObject(useNewlines);
            a();
            FinishObject();
        }
        
        [ComVisible(true)]
        public void StartArray(bool useNewlines = true) {
            Punctuate();
            if (useNewlines)
                this._Writer.WriteLine('[');
            else
                this._Writer.Write('[');
            this._Writer.IndentLevel++;
            var entry = this.PushState();
            entry.WritingArray = true;
            entry.IsFirst = true;
            entry.UseNewlines = useNewlines;
        }

        [ComVisible(true)]
        public void FinishArray() {
            this._Writer.Write(']');
            this._Writer.IndentLevel--;
            var top = this.CurrentState;
            this.PopState();
            this.CurrentState.ExpectingValue = false;
        }

        [ComVisible(true)]
        public void Array(AxAction a) {
            Array(true, a);
        }

        [ComVisible(true)]
        public void Array(bool useNewlines, AxAction a) {
            StartArray(useNewlines);
            a();
            FinishArray();
        }

        /// <summary>
        /// Trace inside an object: the first WriteKey finds IsFirst true, clears it and writes
        /// nothing, and the second writes a comma plus a line break if UseNewlines is set. A
        /// container started right after a key returns early because ExpectingValue is set.
        /// </summary>
        private void Punctuate() {
            var top = this.CurrentState;
            
            // If we are ready to receive a value, we don't need any punctuation before it
            if (top.ExpectingValue) return;

            // Don't write commas before the first item (or the only item)
            if (!top.IsFirst) {
                this._Writer.Write(',');

                // if we are using newlines, write a line after the comma
                if (top.UseNewlines) this._Writer.WriteLine("");
            } else top.IsFirst = false;
        }

        [ComVisible(true)]
        public void WriteKeyAndValue(string key, string val) {
            WriteKey(key);
            WriteValue(val);
        }

        [ComVisible(true)]
        public void WriteKeyAndValue(string key, int val) {
            WriteKey(key);
            WriteValue(val);
        }

        [ComVisible(true)]
        public void WriteKeyAndValue(string key, double val) {
            WriteKey(key);
            WriteValue(val);
        }

        [ComVisible(true)]
        public void WriteKeyAndValue(string key, bool val) {
            WriteKey(key);
            WriteValue(val);
        }

        [ComVisible(true)]
        public string this[string key] {
            // Setter only, and it uses the string overload of WriteKeyAndValue, so writer["id"] =
            // "x" emits "id":"x" after any needed comma.
            [ComVisible(true)]set { WriteKeyAndValue(key, value); }
        }

        [ComVisible(true)]
        public void WriteKey(string key) {
            // This will punctuate the previous value if necessary
            Punctuate();

            // Write the key
            WriteString(key);
            this._Writer.Write(':');
            this.CurrentState.ExpectingValue = true;
        }

        private void WriteString(string key) {
            this._Writer.Write('"');
            this._Writer.Write(Escape(key));
            this._Writer.Write('"');
        }

        /// <summary>
        /// Values write no separator themselves; only WriteKey, StartObject and StartArray call
        /// Punctuate.
        /// </summary>
        [ComVisible(true)]
        public void WriteValue(string val) {
            WriteString(val);
            this.CurrentState.ExpectingValue = false;
        }

        [ComVisible(true)]
        public void WriteValue(int val) {
            this._Writer.Write(val.ToString());
            this.CurrentState.ExpectingValue = false;
        }

        [ComVisible(true)]
        public void WriteValue(double val) {
            // Invariant culture keeps the decimal point fixed, so 1.5 is written as 1.5 rather
            // than 1,5 under a comma-decimal locale.
            this._Writer.Write(val.ToString(CultureInfo.InvariantCulture));
            this.CurrentState.ExpectingValue = false;
        }

        [ComVisible(true)]
        public void WriteValue(bool val) {
            this._Writer.Write(val ? "true" : "false");
            this.CurrentState.ExpectingValue = false;
        }

        private static string Escape(string val) {
            var sb = new StringBuilder(val);
            // Backslashes are doubled first so that the backslashes added by later replacements
            // are not doubled again: a"b becomes a\"b, where doing this step last would give
            // a\\"b.
            sb.Replace("\\", "\\\\");
            sb.Replace("\"", "\\\"");
            sb.Replace("/", "\\/");
            sb.Replace("\b", "\\b");
            sb.Replace("\f", "\\f");
            sb.Replace("\n", "\\n");
            sb.Replace("\r", "\\r");
            sb.Replace("\t", "\\t");

            return sb.ToString();
        }
    }
}
