/*
 * Image widget wrapper that reads the displayed image and its alternate text from the underlying
 * ImageBox.
 */
using System;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document.Widgets
{
    public class RPImage : RPWidget
    {
        internal RPImage(ImageBox i)
            : base(i)
        {
        }

        /// <summary>
        /// The image object is returned as the box holds it; no copy is made here.
        /// </summary>
        public IImage DisplayImage {
            get { var ib = GetObjectTypedAs<ImageBox>(); return ib.DisplayImage; }
        }

        public string DisplayImageExtension {
            get { throw new NotImplementedException("ImageBox.ImageFileExtension"); }
        }

        public IImage RolloverImage
        {
            get { var ib = GetObjectTypedAs<ImageBox>(); throw new NotImplementedException("ib.RolloverImage"); }
        }

        public string RolloverImageExtension
        {
            get { throw new NotImplementedException("ib.RolloverImageFileExtension"); }
        }

        public string AltText
        {
            // The alternate text comes from the box's tooltip; no separate alt field is read.
            get { var ib = GetObjectTypedAs<ImageBox>(); return ib.ToolTip; }
        }
    }
}
