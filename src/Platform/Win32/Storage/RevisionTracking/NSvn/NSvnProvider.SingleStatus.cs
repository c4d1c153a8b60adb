using System.IO;
using NSvn.Core;
using Quaratia.Platform.Storage.RevisionTracking;

namespace Quaratia.Platform.Win32.Storage.RevisionTracking.NSvn
{
    partial class NSvnProvider
    {
        /// <summary>
        /// The status of localPath alone, not of its children; null when the client reports
        /// nothing for it.
        /// </summary>
        public RepositoryItemInfo GetSingleStatus(AxUri localPath, bool connectToRepository)
        {
            RepositoryItemInfo result = null;
            string target = Path.GetFullPath(localPath.LocalPath);
            int revision;
            _Client.Status(out revision, localPath.LocalPath, Revision.Unspecified, delegate(string path, Status stat)
            {
                if (result == null && Path.GetFullPath(path) == target)
                    result = GetRepositoryItemInfo(path, stat, connectToRepository);
            }, false, true, connectToRepository, true);
            return result;
        }
    }
}
