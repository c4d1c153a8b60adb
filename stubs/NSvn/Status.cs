// Stand-in for the NSvn status of a working-copy item, read from "svn status --xml".
using System;
using System.Xml.Linq;

namespace NSvn.Core
{
    public class Status
    {
        readonly Client _Client;
        readonly string _Path;
        Entry _Entry;
        bool _EntryRead;

        internal Status(Client client, string path, XElement entry)
        {
            _Client = client;
            _Path = path;
            XElement wc = entry.Element("wc-status");
            XElement repos = entry.Element("repos-status");
            TextStatus = ToStatusKind(wc == null ? null : (string)wc.Attribute("item"));
            RepositoryTextStatus = ToStatusKind(repos == null ? null : (string)repos.Attribute("item"));
            if (repos != null && repos.Element("lock") != null)
                ReposLock = Client.ToLockInfo(repos.Element("lock"));
        }

        public StatusKind TextStatus { get; private set; }

        /// <summary>None unless the status was taken against the repository.</summary>
        public StatusKind RepositoryTextStatus { get; private set; }

        /// <summary>The lock the repository holds on the item, null when none or not asked.</summary>
        public LockInfo ReposLock { get; private set; }

        /// <summary>
        /// The working-copy entry (from "svn info"), read when first asked; null for an item that
        /// is not versioned.
        /// </summary>
        public Entry Entry
        {
            get
            {
                if (!_EntryRead)
                {
                    _EntryRead = true;
                    if (TextStatus != StatusKind.None && TextStatus != StatusKind.Unversioned && TextStatus != StatusKind.Ignored)
                        _Entry = _Client.GetEntry(_Path);
                }
                return _Entry;
            }
        }

        static StatusKind ToStatusKind(string item)
        {
            switch (item)
            {
                case "unversioned": return StatusKind.Unversioned;
                case "normal": return StatusKind.Normal;
                case "added": return StatusKind.Added;
                case "missing": return StatusKind.Missing;
                case "deleted": return StatusKind.Deleted;
                case "replaced": return StatusKind.Replaced;
                case "modified": return StatusKind.Modified;
                case "merged": return StatusKind.Merged;
                case "conflicted": return StatusKind.Conflicted;
                case "ignored": return StatusKind.Ignored;
                case "obstructed": return StatusKind.Obstructed;
                case "external": return StatusKind.External;
                case "incomplete": return StatusKind.Incomplete;
                default: return StatusKind.None;
            }
        }
    }

    public class Entry
    {
        /// <summary>The repository root URL.</summary>
        public string Repository { get; internal set; }
        public string CommitAuthor { get; internal set; }
        public string LockToken { get; internal set; }
        public string LockOwner { get; internal set; }
        /// <summary>File names, beside the item, of the conflict's new and old revisions.</summary>
        public string ConflictNew { get; internal set; }
        public string ConflictOld { get; internal set; }
    }
}
