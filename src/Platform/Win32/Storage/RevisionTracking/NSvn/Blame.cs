using System;

namespace Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn {
	/// <summary>
	/// One line of a blame: its number, and the revision, author and date that last changed it.
	/// </summary>
	class Blame {
		public Blame(long lineNumber, int revision, string author, DateTime date, string line) {
			LineNumber = lineNumber;
			Revision = revision;
			Author = author;
			Date = date;
			Line = line;
		}

		public long LineNumber { get; private set; }
		public int Revision { get; private set; }
		public string Author { get; private set; }
		public DateTime Date { get; private set; }
		public string Line { get; private set; }
	}
}
