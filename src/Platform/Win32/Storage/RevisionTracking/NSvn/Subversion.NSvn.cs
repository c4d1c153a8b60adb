/*
 * Adapts NSvn callbacks: one class supplies the commit log message to the client, and the other
 * gathers blame results one line at a time.
 */
using System;
using Quaratia.IO;
using Quaratia.Linq;
using Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn;
using NSvn;
using NSvn.Common;
using NSvn.Core;
using LogMessageEventArgs = NSvn.Core.LogMessageEventArgs;
using SVNNodeKind = NSvn.Common.NodeKind;
using SVNStatus = NSvn.Core.Status;

namespace Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn {
	class LogMessageHandler {
		/// <summary>ログメッセージ</summary>
		public string Message;
		public void handleLogMessage(object sender, LogMessageEventArgs args) {
			// Normalises line endings by first reducing CRLF to LF and then expanding every LF to
			// CRLF, so "a\r\nb\nc" becomes "a\r\nb\r\nc" without doubling carriage returns.
			args.Message = Message.Replace("\r\n", "\n").Replace("\n", "\r\n");
		}
	}

	class BlameHandler {
		public void Receiver(long lineNumber, int revision, string author, DateTime date, string line) {
			// Called once per blamed line; entries are appended in the order of the calls.
			Blames.Add(new Blame(
				lineNumber,
				revision,
				author,
				date,
				line
			));
		}
		public System.Collections.ArrayList Blames = new System.Collections.ArrayList();
	}
}
