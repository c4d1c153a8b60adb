/*
 * Sets up and cleans a per-application temporary folder under a subclass-supplied temp path, with
 * one randomly named subfolder for each running instance, which is locked once created. Initialize
 * must run first, since PerformMaintenance and Cleanup both work from the paths it sets.
 * PerformMaintenance deletes entries older than 15 days from the shared folder, except a folder
 * named "cache". Cleanup unlocks and deletes this instance's folder, and removes the shared folder
 * once nothing is left in it.
 */
using System;
using System.IO;

namespace Quaratia.Platform
{
    internal abstract class ApplicationFiles : IApplicationFiles
    {
        public string StartupPath { get; protected set; }
        public string RunningInstanceTemporaryPath { get; private set; }
        public string AppTemporaryPath { get; protected set; }
        /// <summary>
        /// SettingsPath is always the same as DefaultSettingsPath, so both need StartupPath set by
        /// a subclass first; Path.Combine throws on a null StartupPath.
        /// </summary>
        public string SettingsPath { get { return DefaultSettingsPath; } }
        public string DefaultSettingsPath { get { return Path.Combine(StartupPath, "DefaultSettings"); } }
        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual string AppIPCPath { get { throw new NotImplementedException(); } }
        public virtual string TrialInfoFilePath { get { return StartupPath; } }

        public abstract void UnlockInstanceTempFolder();
        public abstract void LockInstanceTempFolder();
        protected abstract string GetTempPath();

        public virtual void Initialize()
        {
            var tempPath = GetTempPath();

            var axPath = new DirectoryInfo(Path.Combine(tempPath, "Quaratia-6"));
            if (!axPath.Exists)
                axPath.Create();

            AppTemporaryPath = axPath.FullName;
            // The instance folder is created from the path before the trailing separator is
            // appended.
            RunningInstanceTemporaryPath = AxPlatform.CreateRandomFolder(axPath.FullName);
            // Ensures a trailing separator, e.g. "/tmp/Quaratia-6" becomes "/tmp/Quaratia-6/".
            if (!AppTemporaryPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                AppTemporaryPath += Path.DirectorySeparatorChar;

            // Locking comes last, once the instance folder exists.
            LockInstanceTempFolder();
        }

        public void PerformMaintenance()
        {
            // Each entry has its own try so one undeletable folder doesn't stop the rest; an error
            // listing the folder itself is not caught.
            var folders = Directory.GetDirectories(AppTemporaryPath);
            for(var i = 0; i < folders.Length; i++)
            {
                var folder = folders[i];

                try
                {
                    // A folder whose path ends in separator plus "cache" is kept whatever its age.
                    if (folder.EndsWith(Path.DirectorySeparatorChar + "cache"))
                        continue;

                    var difference = DateTime.Now.Subtract(Directory.GetLastWriteTime(folder));

                    // Age is now minus last write time, so a folder 15.5 days old is deleted
                    // recursively while one exactly 15 days old is kept.
                    if (difference.TotalDays > 15)
                        Directory.Delete(folder, true);
                }
                catch { }
            }

            var files = Directory.GetFiles(AppTemporaryPath);
            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];

                try
                {
                    var difference = DateTime.Now.Subtract(Directory.GetLastWriteTime(file));

                    if (difference.TotalDays > 15)
                    {
                        // Attributes are reset to Normal before deleting so a read-only file can
                        // still be removed.
                        if (((File.GetAttributes(file) | FileAttributes.ReadOnly)) > 0)
                            File.SetAttributes(file, FileAttributes.Normal);

                        File.Delete(file);
                    }
                }
                catch { }
            }
        }

        public void Cleanup()
        {
            try
            {
                // The lock is released first, as a folder locked against sharing can't be
                // deleted; if deletion throws, the root removal is skipped.
                UnlockInstanceTempFolder();
                Directory.Delete(RunningInstanceTemporaryPath, true);

                // The shared folder is removed only when empty, so another instance's folder keeps
                // it in place.
                if (Directory.GetFileSystemEntries(AppTemporaryPath).Length == 0)
                    Directory.Delete(AppTemporaryPath);
            }
            catch { }
        }
    }
}
