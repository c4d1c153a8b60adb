/*
 * Holds what identifies an image used by an image box: master id, image hash, preserved-corners
 * rectangle and size. It also decides whether two such definitions stand for the same image. The
 * constructor sets all four values, and each stays settable afterwards.
 */
using Quaratia.Platform.Drawing;
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.DiagramEditor
{
    internal class ImageBoxImageFileDefinition
    {
        public ImageBoxImageFileDefinition(Guid masterId, string hash, AxRectangleF preserveCornersRect, AxSizeF size)
        {
            this.MasterId = masterId;
            this.ImageHash = hash;
            this.PreserveCornersRectangle = preserveCornersRect;
            this.Size = size;
        }

        [ComVisible(true)]
        public Guid MasterId
        {
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
        }

        [ComVisible(true)]
        public string ImageHash
        {
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
        }

        [ComVisible(true)]
        public AxRectangleF PreserveCornersRectangle
        {
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
        }

        [ComVisible(true)]
        public AxSizeF Size
        {
            [ComVisible(true)]
            get;
            [ComVisible(true)]
            set;
        }

        [ComVisible(true)]
        public bool IsSameAs(ImageBoxImageFileDefinition otherImageFile, bool useGeneratedImage)
        {
            // A null argument is never the same image.
            if (otherImageFile == null)
                return false;
            if (this.MasterId != otherImageFile.MasterId)
                return false;
            if (this.ImageHash != otherImageFile.ImageHash)
                return false;
            if (this.PreserveCornersRectangle != otherImageFile.PreserveCornersRectangle)
                return false;
            // By this point both rectangles are equal, so testing only this one's rectangle is
            // enough. A non-empty rectangle makes size significant. For example, with both
            // rectangles empty, equal ids and hashes, sizes 10x10 and 20x20 and useGeneratedImage
            // false, the result is true.
            if (this.PreserveCornersRectangle != AxRectangleF.Empty && this.Size != otherImageFile.Size)
                return false;
            // Size also counts whenever the caller asks for the generated image, even when the
            // rectangle is empty.
            if (useGeneratedImage && this.Size != otherImageFile.Size)
                return false;

            return true;
        }
    }
}
