using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.Platform.Storage
{
    /// <summary>
    /// A store kept as a folder, laid out as DocumentFile.GetPackageZipPath names a package's file
    /// and the team project's working copy holds it: "Quaratia:Page" streams in "Page", each as
    /// "&lt;id&gt;\&lt;id&gt;.rppkg".
    /// All reads and writes go to TempDirectory; Save mirrors it to Location, replacing what was
    /// there. A store's version is the name of its "*.version" header file, as in 2.1.0.15.version;
    /// a store without one counts as written by this build. A folder without a package holds no
    /// document.
    /// </summary>
    internal class AxFileStorage : IStorageProvider
    {
        public AxFileStorage()
        {
            TempDirectory = NewTempDirectory();
        }

        /// <summary>
        /// With locking, an open stream keeps other writers out, and a stream open for writing
        /// keeps readers out too.
        /// </summary>
        public bool LockingEnabled { get; set; }

        public AxUri Location { get; private set; }

        public string TempDirectory { get; private set; }

        public Version LoadStorage(AxUri location, out string errorMessage)
        {
            return LoadStorage(location, new AxUri(TempDirectory), out errorMessage);
        }

        public Version LoadStorage(AxUri location, AxUri tempLocation, out string errorMessage)
        {
            try
            {
                Version version = ReadVersion(location.LocalPath);
                if (!Directory.EnumerateFiles(location.LocalPath, "*.rppkg", SearchOption.AllDirectories).Any())
                {
                    errorMessage = location.LocalPath + " holds no document.";
                    return null;
                }
                if (!SamePath(location.LocalPath, tempLocation.LocalPath))
                    Mirror(location.LocalPath, tempLocation.LocalPath);
                Location = location;
                TempDirectory = tempLocation.LocalPath;
                errorMessage = null;
                return version;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                errorMessage = ex.Message;
                return null;
            }
        }

        public void Save()
        {
            SaveStorageTo(Location);
        }

        public void ChangeStorageLocation(AxUri location, out string errorMessage)
        {
            try
            {
                SaveStorageTo(location);
                Location = location;
                errorMessage = null;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                errorMessage = ex.Message;
            }
        }

        public void SaveStorageTo(AxUri location)
        {
            if (!SamePath(TempDirectory, location.LocalPath))
                Mirror(TempDirectory, location.LocalPath);
        }

        public Stream Create(Guid dataId, string category)
        {
            string path = Path.Combine(TempDirectory, DocumentFile.GetPackageZipPath(dataId, category));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return new FileStream(path, FileMode.Create, FileAccess.ReadWrite,
                                  LockingEnabled ? FileShare.None : FileShare.ReadWrite);
        }

        public Stream Get(Guid dataId)
        {
            string path = Find(dataId).FirstOrDefault();
            return path == null ? null : OpenRead(path);
        }

        public IEnumerable<KeyValuePair<Guid, Stream>> Get(string category)
        {
            string folder = Path.Combine(TempDirectory, category.Substring(category.IndexOf(':') + 1));
            if (!Directory.Exists(folder))
                return Enumerable.Empty<KeyValuePair<Guid, Stream>>();
            return Directory.GetFiles(folder, "*.rppkg", SearchOption.AllDirectories).Select(path =>
                new KeyValuePair<Guid, Stream>(new Guid(Path.GetFileNameWithoutExtension(path)), OpenRead(path)));
        }

        public IEnumerable<KeyValuePair<Guid, Stream>> Get(IEnumerable<string> categories)
        {
            return categories.SelectMany(category => Get(category));
        }

        public void Save(Guid dataId, string category, Stream dataStream)
        {
            Delete(dataId);
            using (Stream file = Create(dataId, category))
                dataStream.CopyTo(file);
        }

        public void Delete(Guid dataId)
        {
            foreach (string path in Find(dataId))
                File.Delete(path);
        }

        public IEnumerable<KeyValuePair<Guid, string>> GetStorageInfo()
        {
            return from folder in Directory.GetDirectories(TempDirectory)
                   from path in Directory.GetFiles(folder, "*.rppkg", SearchOption.AllDirectories)
                   select new KeyValuePair<Guid, string>(new Guid(Path.GetFileNameWithoutExtension(path)),
                                                         "Quaratia:" + Path.GetFileName(folder));
        }

        public void DeleteStorage()
        {
            Directory.Delete(TempDirectory, true);
            Location = null;
            TempDirectory = NewTempDirectory();
        }

        /// <summary>
        /// Loads the store again from Location, dropping whatever was not saved.
        /// </summary>
        public void Refresh()
        {
            string errorMessage;
            LoadStorage(Location, new AxUri(TempDirectory), out errorMessage);
        }

        /// <summary>
        /// Deletes the working folder, unless it is the store itself.
        /// </summary>
        public void CleanUp()
        {
            if ((Location == null || !SamePath(Location.LocalPath, TempDirectory)) && Directory.Exists(TempDirectory))
                Directory.Delete(TempDirectory, true);
        }

        private IEnumerable<string> Find(Guid dataId)
        {
            return Directory.GetFiles(TempDirectory, dataId.ToString("N") + ".rppkg", SearchOption.AllDirectories);
        }

        private Stream OpenRead(string path)
        {
            return new FileStream(path, FileMode.Open, FileAccess.Read, LockingEnabled ? FileShare.Read : FileShare.ReadWrite);
        }

        private static Version ReadVersion(string folder)
        {
            string header = Directory.GetFiles(folder, "*.version").FirstOrDefault();
            return header == null ? Assembly.GetExecutingAssembly().GetName().Version
                                  : new Version(Path.GetFileNameWithoutExtension(header));
        }

        private static string NewTempDirectory()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a).TrimEnd('\\', '/'), Path.GetFullPath(b).TrimEnd('\\', '/'),
                                 StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Makes target an exact copy of source, deleting whatever target held before.
        /// </summary>
        private static void Mirror(string source, string target)
        {
            if (Directory.Exists(target))
                Directory.Delete(target, true);
            AxPlatform.CopyDirectory(source, target, null);
        }
    }
}
