/*
 * Manages a temporary folder named Quaratia under the system temp path and, inside it, a folder
 * for the current run named by a new GUID. Initialize sets both static directories and must run
 * before the members that use them, since until then they are null. PerformMaintinence prunes
 * week-old leftovers from earlier runs. Cleanup removes this run's folder, and the shared one once
 * it is empty. ResetRunningInstanceTemporaryPath empties this run's folder in place. The settings
 * paths come from the application's startup folder instead and do not depend on Initialize.
 */
namespace Quaratia.Legacy.Version3_1
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal class ApplicationFiles
    {
        /// <summary>
        /// Shared parent of every run's folder; null until Initialize runs.
        /// </summary>
        private static DirectoryInfo _AppTemporaryDirectory = null;
        /// <summary>
        /// GUID-named child of the shared folder, so runs started side by side get separate
        /// folders.
        /// </summary>
        private static DirectoryInfo _RunningInstanceTemporaryDirectory = null;

        private ApplicationFiles()
        {
        }

        [ComVisible(true)]
        public static void Initialize()
        {
            // GetTempPath ends with a backslash, so this yields "<temp>\Quaratia\".
            DirectoryInfo info = new DirectoryInfo(Path.GetTempPath() + @"Quaratia\");
            if (!info.Exists)
            {
                info.Create();
            }
            _AppTemporaryDirectory = info;
            // A new GUID is drawn on each call, so calling Initialize twice leaves the first
            // folder behind for maintenance to prune later.
            _RunningInstanceTemporaryDirectory = info.CreateSubdirectory(Guid.NewGuid().ToString());
        }

        [ComVisible(true)]
        public static void PerformMaintinence()
        {
            // This call is outside the try, so it throws if Initialize has not run yet.
            FileSystemInfo[] fileSystemInfos = _AppTemporaryDirectory.GetFileSystemInfos();
            foreach (FileSystemInfo info in fileSystemInfos)
            {
                // Each entry is handled on its own, so a locked or vanished entry is skipped
                // without stopping the rest.
                try
                {
                    TimeSpan span = DateTime.Now.Subtract(info.LastWriteTime);
                    // Days counts whole days only: an entry last written 7 days 23 hours ago is
                    // kept, and one written 8 days ago is deleted.
                    if (span.Days > 7)
                    {
                        DirectoryInfo info2 = info as DirectoryInfo;
                        if (info2 != null)
                        {
                            // Recursive, because a directory such as another run's folder may
                            // still hold files.
                            info2.Delete(true);
                        }
                        else
                        {
                            info.Delete();
                        }
                    }
                }
                catch
                {
                }
            }
        }

        [ComVisible(true)]
        public static void Cleanup()
        {
            try
            {
                // This run's folder goes first, and the shared folder is removed only if nothing
                // else remains in it. Any failure is swallowed, and a failure here also skips that
                // second step.
                _RunningInstanceTemporaryDirectory.Delete(true);
                if (_AppTemporaryDirectory.GetFileSystemInfos().Length == 0)
                {
                    _AppTemporaryDirectory.Delete();
                }
            }
            catch
            {
            }
        }

        [ComVisible(true)]
        public static void ResetRunningInstanceTemporaryPath()
        {
            // Deletes and recreates the folder at the same path, so it ends up empty while its
            // name stays valid for callers.
            if (Directory.Exists(RunningInstanceTemporaryPath))
            {
                Directory.Delete(RunningInstanceTemporaryPath, true);
            }
            Directory.CreateDirectory(RunningInstanceTemporaryPath);
        }

        /// <summary>
        /// Copies recursively and overwrites files with the same name; dest must already exist,
        /// because only subfolders are created here.
        /// </summary>
        private static void CopyDirectory(string src, string dest)
        {
            DirectoryInfo info = new DirectoryInfo(src);
            foreach (FileSystemInfo info2 in info.GetFileSystemInfos())
            {
                string path = Path.Combine(dest, info2.Name);
                if (info2 is FileInfo)
                {
                    File.Copy(info2.FullName, path, true);
                }
                else
                {
                    Directory.CreateDirectory(path);
                    CopyDirectory(info2.FullName, path);
                }
            }
        }

        [ComVisible(true)]
        public static string SettingsPath
        {
            [ComVisible(true)]
            get
            {
                // Returns the same folder as DefaultSettingsPath.
                return DefaultSettingsPath;
            }
        }

        [ComVisible(true)]
        public static string DefaultSettingsPath
        {
            [ComVisible(true)]
            get
            {
                // A DefaultSettings folder beside the executable.
                return Path.Combine(Application.StartupPath, "DefaultSettings");
            }
        }

        [ComVisible(true)]
        public static string RunningInstanceTemporaryPath
        {
            [ComVisible(true)]
            get
            {
                return _RunningInstanceTemporaryDirectory.FullName;
            }
        }

        [ComVisible(true)]
        public static string AppTemporaryPath
        {
            [ComVisible(true)]
            get
            {
                return _AppTemporaryDirectory.FullName;
            }
        }
    }
}
