using System;

namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// One entry of a file's history: the revision, when and by whom it was committed, and its log
    /// message.
    /// </summary>
    public class UriRevisionInfo
    {
        public UriRevisionInfo(string revision, DateTime date, string message, string author)
        {
            Revision = revision;
            Date = date;
            Message = message;
            Author = author;
        }

        public string Revision { get; private set; }
        public DateTime Date { get; private set; }
        public string Message { get; private set; }
        public string Author { get; private set; }
    }
}
