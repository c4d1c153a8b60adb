using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

namespace Quaratia.Tools.Scripting
{
	/// <summary>
	/// Class for writing code similar to a StreamWriter but supports indenting text to the specified IndentLevel
	/// on each newline character.
	/// </summary>
	internal class FormattedWriter
	{
		private readonly TextWriter _Writer;
		private int _IndentLevel;
		private bool _AtBeginningOfLine = true;
		private string _IndentString = "";

		public FormattedWriter(TextWriter writer)
		{
			this._Writer = writer;
			// Forces "\n" so WriteLine output matches the newline this class scans for.
			_Writer.NewLine = "\n";
		}

		/// <summary>
		/// Number of indentations to add to the beginning of each newline
		/// </summary>
	    [ComVisible(true)]
		public int IndentLevel
		{
			get { return _IndentLevel; }
			set
			{
				_IndentLevel = value;
				// One tab per level, so level 2 gives "\t\t". A negative level throws
				// ArgumentOutOfRangeException.
				_IndentString = new string('\t', value);
			}
		}
		/// <summary>
		/// Writes a character to the text being written
		/// with the formatting applied
		/// </summary>
	    [ComVisible(true)]
		public void Write(char val)
		{
			// A character that starts a line gets the indent first; a newline alone gets none.
			if (_AtBeginningOfLine && val != '\n')
				_Writer.Write(_IndentString);
			if (val == '\n')
				_AtBeginningOfLine = true;
			else
				_AtBeginningOfLine = false;
			_Writer.Write(val);
		}

		/// <summary>
		/// Writes a character followed by a \n
		/// with the formatting applied
		/// </summary>
	    [ComVisible(true)]
		public void WriteLine(char val)
		{
			if (_AtBeginningOfLine && val != '\n')
				_Writer.Write(_IndentString);
			_AtBeginningOfLine = true;
			_Writer.WriteLine(val);
		}

		/// <summary>
		/// Writes a string of text to the text being written
		/// with the formatting applied
		/// </summary>
	    [ComVisible(true)]
		public void Write(string text)
		{
			// The indent is written only when text actually arrives at a line start.
			if (_AtBeginningOfLine)
				_Writer.Write(_IndentString);
			StringBuilder bld = new StringBuilder(text);
			int lastCharIndex = bld.Length - 1;
			while (lastCharIndex >= 0 && bld[lastCharIndex] == '\n') lastCharIndex--;
			_AtBeginningOfLine = bld.Length != lastCharIndex + 1;
			bld.Replace("\n", "\n" + _IndentString, 0, lastCharIndex + 1);
			_Writer.Write(bld.ToString());
		}

		/// <summary>
		/// Writes a formatted string of text to the text being written
		/// with the formatting applied
		/// </summary>
	    [ComVisible(true)]
		public void Write(string format, params object[] vals)
		{
			if (_AtBeginningOfLine)
				_Writer.Write(_IndentString);
			// Capacity is a size hint only. Formatting happens before the newline scan, so
			// newlines inside arguments are indented too.
			StringBuilder bld = new StringBuilder(format.Length*2);
			bld.AppendFormat(format, vals);
			int lastCharIndex = bld.Length - 1;
			while (lastCharIndex >= 0 && bld[lastCharIndex] == '\n') lastCharIndex--;
			_AtBeginningOfLine = bld.Length != lastCharIndex + 1;
			bld.Replace("\n", "\n" + _IndentString, 0, lastCharIndex + 1);
			_Writer.Write(bld.ToString());
		}

		/// <summary>
		/// Writes an optional formatted string followed by a \n to the text being written
		/// with the formatting applied
		/// </summary>
	    [ComVisible(true)]
		public void WriteLine(string format = "", params object[] vals)
		{
			// An empty format skips Write, so a bare WriteLine emits only '\n' with no indent.
			if (format.Length > 0)
				Write(format, vals);
			_Writer.Write('\n');
			_AtBeginningOfLine = true;
		}

	    [ComVisible(true)]
		public void Close()
		{
			_Writer.Close();
		}
	}
}
