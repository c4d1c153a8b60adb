using System.Runtime.InteropServices;
using System;
using System.IO;
using Quaratia.Platform;
using System.Collections.Generic;
using System.Collections;
namespace Quaratia.DocumentModel.Saving {
    public partial class DocumentFile {

        /// <summary>
        /// an enumerator that opens a read stream for each file info of the wrapped enumerable
        /// </summary>
        private class PackageStreamEnumerator : IEnumerator {

            /// <summary>
            /// a file stream enumerator
            /// </summary>
            IEnumerator _FileInfosEnumerator;

            public PackageStreamEnumerator(IEnumerable fileInfos) {
                // The enumerator is taken once, here. GetEnumerator on the enumerable creates a
                // new one over the same file infos each time.
                this._FileInfosEnumerator = fileInfos.GetEnumerator();
            }

            /// <summary>
            /// see contained enumerator
            /// </summary>
            [ComVisible(true)]
            public void Reset() {
                // This depends on the wrapped enumerator. Enumerators made by C# iterators throw
                // NotSupportedException from Reset.
                _FileInfosEnumerator.Reset();
            }

            /// <returns>an open stream for reading onto
            /// the current file in the contained file stream enumerator</returns>
            [ComVisible(true)]
            public object Current {
                [ComVisible(true)]
                get {
                    lock (this) {
                        FileInfo fileInfo = (FileInfo)_FileInfosEnumerator.Current;
                        // Every read of Current opens a new stream, even for the same item. The
                        // caller owns the stream and must close it. The cast throws if an item of
                        // the wrapped enumerable is not a FileInfo.
                        return fileInfo.OpenRead();
                    }
                }
            }

            /// <see cref="IEnumerator.MoveNext"/>
            [ComVisible(true)]
            public bool MoveNext() {
                return _FileInfosEnumerator.MoveNext();
            }

        }

        /// <summary>
        /// an enumerable thats enumerator enumerates the streams of the given file infos
        /// </summary>
        private class PackageStreamEnumerable : IEnumerable {

            /// <summary>
            /// paths to files to enumerate
            /// </summary>
            IEnumerable _FileInfos;

            /// <param name="fileInfos">see <see cref="_FileInfos"/></param>
            public PackageStreamEnumerable(IEnumerable fileInfos) {
                _FileInfos = fileInfos;
            }

            /// <returns>an enumerator enumerating 
            /// read streams for 
            /// <see cref="_FileInfos"/></returns>
            [ComVisible(true)]
            public IEnumerator GetEnumerator() {
                return new PackageStreamEnumerator(_FileInfos);
            }

        }
    }
}

namespace Quaratia.DocumentModel.Saving {
    using System.Collections;

    /// <summary>
    /// Internal representation of package file that holds a guid to identify the files content, as well as a package object
    /// that represent in memory the stored content.  The lifetime of a package entry in memory is very short so should not be confused with the
    /// lifetime of the package object
    /// </summary>
    class PackageEntry : IDisposable {

        System.Guid _PackageId;

        PackageObject _Package;

        /// <summary>
        /// the unique identifier of this packages associated file
        /// </summary>
        [ComVisible(true)]
        public System.Guid PackageId {
            [ComVisible(true)]
            get { return _PackageId; }
            private set { _PackageId = value; }
        }

        /// <summary>
        /// the object representing the in memory structure as read from file system of same id
        /// </summary>
        [ComVisible(true)]
        public PackageObject Package {
            [ComVisible(true)]
            get { return _Package; }
            private set { _Package = value; }
        }

        public PackageEntry(System.Guid id, PackageObject obj) {
            this.PackageId = id;
            Package = obj;
        }

        /// <see cref="System.IDisposable.Dispose"/>
        [ComVisible(true)]
        public void Dispose() {
            Dispose(true);
            // This stops the finalizer from running again once the entry has been
            // disposed.
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing) {
            // Disposing the entry disposes its package, so the package must not be used after the
            // entry is disposed. A null package is allowed. The Disposed check means a second
            // Dispose call does nothing.
            if (disposing && Package != null && !Package.Disposed) {
                Package.Dispose();
            }
        }

        ~PackageEntry() {
            // An entry that was never disposed leaves its package alone when it is collected,
            // since the package may still be referenced and used elsewhere.
            Dispose(false);
        }

    }

    /// <summary>
    /// An enumerable class enumerating package entries of all package id's in its associated file
    /// </summary>
    class PackageEnumerable: IEnumerable<PackageEntry> {

        class PackageEnumerator: IEnumerator<PackageEntry> {

            PackageEnumerable _PackageEnumerable;

            System.Collections.Generic.IEnumerator<System.Guid> _PackageIdEnumerator;

            public PackageEnumerator(PackageEnumerable pkgEnumerable) {
                _PackageEnumerable = pkgEnumerable;
                // The ids are read lazily, one at a time, as MoveNext is called.
                _PackageIdEnumerator = pkgEnumerable._PackageIds.GetEnumerator();
            }

            [ComVisible(true)]
            public void Reset() {
                _PackageIdEnumerator.Reset();
            }

            [ComVisible(true)]
            public PackageEntry Current {
                [ComVisible(true)]
                get {
                    // Every read of Current loads the package again and returns a new entry. The
                    // caller owns each entry and must dispose it, because this enumerator never
                    // does.
                    System.Guid packageId = _PackageIdEnumerator.Current;
                    PackageInfo info = _PackageEnumerable._File.Document.GetPackageInfo(packageId);
                    // The pool is freed in the finally block, so it is released even when loading
                    // the package throws. The entry is still returned after the pool has been
                    // freed.
                    IntPtr p = AxPlatform.PlatformServices.CreateAutoreleasePool();
                    try {
                        return new PackageEntry(packageId, _PackageEnumerable._File.LoadPackage(packageId, info.PackageTypeName));
                    }
                    finally {
                        AxPlatform.PlatformServices.FreeAutoreleasePool(p);
                    }
                }
            }

            object System.Collections.IEnumerator.Current {
                get { return Current; }
            }

            [ComVisible(true)]
            public void Dispose() { }

            [ComVisible(true)]
            public bool MoveNext() {
                return _PackageIdEnumerator.MoveNext();
            }

        }

        readonly DocumentFile _File;

        readonly IEnumerable<Guid> _PackageIds;

        /// <param name="file">the associated file of this enumerable</param>
        /// <param name="packageIds">enumerable id's of files from which to obtain packages (usually obtained by querying the associated document model)</param>
        public PackageEnumerable(DocumentFile file, IEnumerable<Guid> packageIds) {
            // Only the reference is kept. The ids are enumerated again each time GetEnumerator is
            // called, so later changes to the source show up.
            _PackageIds = packageIds;
            _File = file;
        }

        /// <returns>an enumerator that returns the packages
        /// of the files associated with those
        /// id's that have been passed along during the construction of this enumerable
        /// (see <see cref="PackageEnumerable.PackageEnumerable"/>).</returns>
        [ComVisible(true)]
        public IEnumerator<PackageEntry> GetEnumerator() { return new PackageEnumerator(this); }

        /// <summary>
        /// The non-generic enumerator is the same typed enumerator, so its Current also loads a
        /// package on every read.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    }

}

namespace Quaratia.DocumentModel {

    /// <summary> Enum-string conversions for <see cref="ResizeBoxPosition"/>. </summary>
    class ResizeBoxPositionFunctions {

        /// <summary>
        /// The private constructor prevents instances, so only the static conversions are used.
        /// </summary>
        private ResizeBoxPositionFunctions() { }

        /// <returns>the string representation of the given enumeration element.</returns>
        [ComVisible(true)]
        public static string GetString(ResizeBoxPosition r) {
            switch (r) {
                case ResizeBoxPosition.Free:
                    return "Free";
                case ResizeBoxPosition.TopLeft:
                    return "TopLeft";
                case ResizeBoxPosition.Top:
                    return "Top";
                case ResizeBoxPosition.TopRight:
                    return "TopRight";
                case ResizeBoxPosition.Left:
                    return "Left";
                case ResizeBoxPosition.Right:
                    return "Right";
                case ResizeBoxPosition.BottomLeft:
                    return "BottomLeft";
                case ResizeBoxPosition.Bottom:
                    return "Bottom";
                case ResizeBoxPosition.BottomRight:
                    return "BottomRight";
                default:
                    // Any value other than the nine named positions throws, including numeric
                    // values cast to the enum.
                    throw new Exception("Invlaid Enum value");
            }
        }

        /// <summary>
        /// <see cref="GetString"/> inverse
        /// </summary>
        /// <param name="s">return value of <see cref="GetString"/></param>
        /// <returns>
        /// the enumeration element whose <see cref="GetString"/> representation is
        /// <paramref name="s"/>
        /// </returns>
        [ComVisible(true)]
        public static ResizeBoxPosition GetResizeBoxPosition(string s) {
            switch (s) {
                case "Free":
                    return ResizeBoxPosition.Free;
                case "TopLeft":
                    return ResizeBoxPosition.TopLeft;
                case "Top":
                    return ResizeBoxPosition.Top;
                case "TopRight":
                    return ResizeBoxPosition.TopRight;
                case "Left":
                    return ResizeBoxPosition.Left;
                case "Right":
                    return ResizeBoxPosition.Right;
                case "BottomLeft":
                    return ResizeBoxPosition.BottomLeft;
                case "Bottom":
                    return ResizeBoxPosition.Bottom;
                case "BottomRight":
                    return ResizeBoxPosition.BottomRight;
                default:
                    // The match is exact and case-sensitive. A null string falls to this default
                    // and throws. Only strings produced by GetString round-trip.
                    throw new Exception("Invlaid Enum value");
            }
        }
    }

}
