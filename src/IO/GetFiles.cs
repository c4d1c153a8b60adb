using System.Collections.Generic;
using System.IO;

namespace Quaratia.IO
{
    /// <summary>
    /// Finds files by extension.
    /// </summary>
    public static class GetFiles
    {
        public static IEnumerable<FileInfo> GetFilesWithExtension(this DirectoryInfo dir, string extension, bool recursive = false)
        {
            return dir.GetFiles("*" + extension, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// The full paths of the files directly in the folder that end with the extension.
        /// </summary>
        public static IEnumerable<string> WithExtensionFromDir(string path, string extension)
        {
            return Directory.GetFiles(path, "*" + extension);
        }
    }
}
