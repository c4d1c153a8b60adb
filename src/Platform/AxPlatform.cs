using System;
using System.IO;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform
{
    /// <summary>
    /// Static access to the platform services registered at startup. Each service member hands on
    /// to the registered IPlatformServices.
    /// </summary>
    internal static class AxPlatform
    {
        private static IPlatformServices _PlatformServices;

        /// <summary>
        /// Raised by OnThrownException, so the application can report the exception.
        /// </summary>
        public static event Action<Exception> ThrownException;

        public static void RegisterPlatformServiceProvider(IPlatformServices platformServices)
        {
            _PlatformServices = platformServices;
        }

        public static IPlatformServices PlatformServices
        {
            get { return _PlatformServices; }
        }

        public static IDrawingServices DrawingServices
        {
            get { return _PlatformServices.DrawingServices; }
        }

        public static PlatformTheme Theme
        {
            get { return _PlatformServices.Theme; }
        }

        public static IPlatformInformation PlatformInformation
        {
            get { return _PlatformServices.PlatformInformation; }
        }

        public static IPlatformFeatures Features
        {
            get { return _PlatformServices.PlatformFeatures; }
        }

        public static IPlatformColors PlatformColors
        {
            get { return _PlatformServices.PlatformColors; }
        }

        public static IPlatformBrushes PlatformBrushes
        {
            get { return _PlatformServices.PlatformBrushes; }
        }

        /// <summary>
        /// The registered services themselves, whose GetTimer makes the timers.
        /// </summary>
        public static IPlatformServices TimerProvider
        {
            get { return _PlatformServices; }
        }

        public static IApplicationFiles ApplicationFiles
        {
            get { return _PlatformServices.ApplicationFiles; }
        }

        /// <summary>
        /// Creates a new folder with a GUID name under parentPath, or under this instance's temp
        /// folder when parentPath is null, and returns its full path.
        /// </summary>
        public static string CreateRandomFolder(string parentPath = null)
        {
            if (parentPath == null)
                parentPath = ApplicationFiles.RunningInstanceTemporaryPath;

            var folder = Directory.CreateDirectory(Path.Combine(parentPath, Guid.NewGuid().ToString("N")));
            return folder.FullName;
        }

        /// <summary>
        /// Copies the folder's files and subfolders into destinationPath, creating it if missing
        /// and overwriting files already there. Entries for which exclude returns true are
        /// skipped; a null exclude copies everything.
        /// </summary>
        public static void CopyDirectory(string sourcePath, string destinationPath, Predicate<FileSystemInfo> exclude)
        {
            Directory.CreateDirectory(destinationPath);
            foreach (var entry in new DirectoryInfo(sourcePath).GetFileSystemInfos())
            {
                if (exclude != null && exclude(entry))
                    continue;

                var destPath = Path.Combine(destinationPath, entry.Name);
                if (entry is FileInfo)
                    File.Copy(entry.FullName, destPath, true);
                else
                    CopyDirectory(entry.FullName, destPath, exclude);
            }
        }

        public static void OnThrownException(Exception ex)
        {
            var handler = ThrownException;
            if (handler != null)
                handler(ex);
        }
    }
}
