using System;
using System.Linq;
using System.Security.Cryptography;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform.Storage
{
    /// <summary>
    /// Storage of images from a document in a program.
    /// </summary>
    internal interface IImageStorage
    {
        /// <summary>
        /// Loads an image by its ID.
        /// </summary>
        /// <param name="id">The ID of the image.</param>
        /// <returns>
        /// The image if successful; null otherwise.
        /// </returns>
        Quaratia.Platform.Drawing.IImage GetImage(Guid id);
    }
}
