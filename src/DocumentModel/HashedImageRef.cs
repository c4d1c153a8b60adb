using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// An image kept as its encoded bytes, with its file extension and a hash of the bytes. Two
    /// references are equal when their hashes are; the empty image has no stream.
    /// </summary>
    public class HashedImageRef : ICloneable
    {
        public static readonly HashedImageRef EmptyImage = new HashedImageRef(null, "", "");

        /// <summary>
        /// The hash is computed from the stream.
        /// </summary>
        public HashedImageRef(Stream stream, string extension)
            : this(stream, extension, ComputeHash(stream))
        {
        }

        public HashedImageRef(Stream stream, string extension, string hash)
        {
            ImageBinaryStream = stream;
            ImageFileExtension = extension ?? "";
            ImageHash = hash ?? "";
        }

        [ComVisible(true)]
        public Stream ImageBinaryStream { [ComVisible(true)] get; private set; }

        [ComVisible(true)]
        public string ImageFileExtension { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public string ImageHash { [ComVisible(true)] get; private set; }

        private IImage _DisplayImage;

        /// <summary>
        /// The image decoded from the stream on first use; null for the empty image.
        /// </summary>
        [ComVisible(true)]
        public IImage DisplayImage
        {
            [ComVisible(true)]
            get
            {
                if (_DisplayImage == null && ImageBinaryStream != null)
                {
                    ImageBinaryStream.Seek(0, SeekOrigin.Begin);
                    _DisplayImage = AxPlatform.DrawingServices.ImageFromStream(ImageBinaryStream);
                }
                return _DisplayImage;
            }
        }

        [ComVisible(true)]
        public bool IsEmpty()
        {
            return ImageBinaryStream == null;
        }

        /// <summary>
        /// The MD5 of the whole stream as lower-case hex; empty for no stream. The stream is left
        /// at its start.
        /// </summary>
        private static string ComputeHash(Stream stream)
        {
            if (stream == null) return "";
            stream.Seek(0, SeekOrigin.Begin);
            byte[] hash;
            using (var md5 = MD5.Create())
                hash = md5.ComputeHash(stream);
            stream.Seek(0, SeekOrigin.Begin);
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// A new reference to the same stream.
        /// </summary>
        public object Clone()
        {
            return new HashedImageRef(ImageBinaryStream, ImageFileExtension, ImageHash);
        }

        public override bool Equals(object obj)
        {
            var other = obj as HashedImageRef;
            return !ReferenceEquals(other, null) && ImageHash == other.ImageHash;
        }

        public override int GetHashCode()
        {
            return ImageHash.GetHashCode();
        }

        public static bool operator ==(HashedImageRef a, HashedImageRef b)
        {
            if (ReferenceEquals(a, null)) return ReferenceEquals(b, null);
            return a.Equals(b);
        }

        public static bool operator !=(HashedImageRef a, HashedImageRef b)
        {
            return !(a == b);
        }
    }
}
