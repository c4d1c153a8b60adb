// Stand-in for the NSvn Subversion client library, with only the members the project calls;
// Client hands the work on to the svn command-line client.
using System;

namespace NSvn.Common
{
    public enum NodeKind
    {
        File,
        Dir
    }

    public enum Recurse
    {
        None,
        Full
    }
}

namespace NSvn.Core
{
    public enum StatusKind
    {
        None,
        Unversioned,
        Normal,
        Added,
        Missing,
        Deleted,
        Replaced,
        Modified,
        Merged,
        Conflicted,
        Ignored,
        Obstructed,
        External,
        Incomplete
    }

    /// <summary>A revision as the svn client takes it: a number, a keyword or a {date}.</summary>
    public class Revision
    {
        public static readonly Revision Head = new Revision("HEAD");
        /// <summary>No revision given: the client's default for the command.</summary>
        public static readonly Revision Unspecified = new Revision(null);

        readonly string _Text;

        Revision(string text)
        {
            _Text = text;
        }

        public static Revision FromNumber(int number)
        {
            return new Revision(number.ToString());
        }

        public static Revision Parse(string revision)
        {
            return new Revision(revision.Trim());
        }

        public override string ToString()
        {
            return _Text;
        }
    }

    public class LogMessage
    {
        public int Revision { get; internal set; }
        public string Author { get; internal set; }
        public DateTime Date { get; internal set; }
        public string Message { get; internal set; }
    }

    public class DirectoryEntry
    {
        public string Path { get; internal set; }
        public NSvn.Common.NodeKind NodeKind { get; internal set; }
    }

    public class LockInfo
    {
        public string Token { get; internal set; }
        public string Owner { get; internal set; }
        public string Comment { get; internal set; }
        public DateTime CreationDate { get; internal set; }
    }

    public class SvnClientException : Exception
    {
        public SvnClientException(string message, int errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        /// <summary>The number of the client's Ennnnnn error code, 0 when it gave none.</summary>
        public int ErrorCode { get; private set; }
    }

    public class LogMessageEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class ProgressEventArgs : EventArgs
    {
        public long Progress { get; private set; }
        public long Total { get; private set; }
    }

    public delegate void LogMessageDelegate(object sender, LogMessageEventArgs args);
    public delegate void ProgressDelegate(object sender, ProgressEventArgs args);
    public delegate void LogMessageReceiver(LogMessage logMessage);
    public delegate void StatusCallback(string path, Status status);
}
