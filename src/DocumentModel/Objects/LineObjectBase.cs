using System;
using System.IO;

using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Quaratia.Drawing;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// The <see cref="LineObjectBase"/> is a class that provides a
    /// base implementation for objects that are line-like objects.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Serializable]
    internal class LineObjectBase : RectangularDiagramObject
    {
        public LineObjectBase(PackageObject owner)
            : base(owner)
        {
        }

        public LineObjectBase(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:DiagramObject:LineObjectBase"; }
        }

        /// <summary>
        /// Left and top are rounded to whole units, while width and height grow by _HTML_OFFSET.
        /// For example, a width of 100.4 becomes 103.4 before rounding. Values are in document
        /// units, and the string ends with a semicolon.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetBaseStylesNoBorderOffset(AxRectangleF refOffsetRect, string positionType, AxRectangleF rect)
        {
            string measurementUnit = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            return
                string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + measurementUnit + "; top:{1}" +
                              measurementUnit + "; width:{2}" + measurementUnit + "; height:{3}" + measurementUnit + ";",
                              RectangularDiagramObject.RoundInt((rect.Left + refOffsetRect.Left)),
                              RectangularDiagramObject.RoundInt((rect.Top + refOffsetRect.Top)),
                              RectangularDiagramObject.RoundSingle((rect.Width + _HTML_OFFSET)),
                              RectangularDiagramObject.RoundSingle((rect.Height + _HTML_OFFSET))
                    );
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string GetBaseStylesNoBorder(AxRectangleF refOffsetRect, string positionType)
        {
            return GetBaseStylesNoBorder(refOffsetRect, positionType, false);
        }

        /// <summary>
        /// This padding is added only by GetBaseStylesNoBorderOffset.
        /// </summary>
        private static float _HTML_OFFSET = 3.0f;

        /// <summary>
        /// This version uses the line rectangle, which may be the sketch version, with no padding
        /// and no trailing semicolon.
        /// </summary>
        private string GetBaseStylesNoBorder(AxRectangleF refOffsetRect, string positionType, bool withSketch)
        {
            string measurementUnit = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);

            AxRectangleF rect = GetLineRectangle(withSketch);

            return
                string.Format(_BaseCulture, "position:" + positionType + "; left:{0}" + measurementUnit + "; top:{1}" +
                              measurementUnit + "; width:{2}" + measurementUnit + "; height:{3}" + measurementUnit,
                              RectangularDiagramObject.RoundSingle((rect.Left + refOffsetRect.Left)),
                              RectangularDiagramObject.RoundSingle((rect.Top + refOffsetRect.Top)),
                              RectangularDiagramObject.RoundSingle(rect.Width),
                              RectangularDiagramObject.RoundSingle(rect.Height)
                    );
        }

        /// <summary>
        /// Always uses px, whatever the document units are, because it places a PNG rendered at
        /// rect's pixel size.
        /// </summary>
        private string GetImageBaseStyles(AxRectangleF rect, AxRectangleF refOffsetRect, string positionType)
        {
            return
                string.Format(_BaseCulture,
                              "position:" + positionType + "; left:{0}px; top:{1}px; width:{2}px; height:{3}px;",
                              RectangularDiagramObject.RoundSingle((rect.Left + refOffsetRect.Left)),
                              RectangularDiagramObject.RoundSingle((rect.Top + refOffsetRect.Top)),
                              RectangularDiagramObject.RoundSingle(rect.Width),
                              RectangularDiagramObject.RoundSingle(rect.Height)
                    );
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Render(HtmlRenderingContext hrc)
        {
            Render(hrc, hrc.CurrentScriptObjectId);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Render(HtmlRenderingContext hrc, string currentScriptObjectId)
        {
            // An arrow image is produced only for an end whose style is not None. Ids are the
            // script object id with _start, _end or _line appended.
            if (LineEnds.First != ConnectorArrowStyle.None)
            {
                var startId = currentScriptObjectId + "_start";

                bool foundInMaster;
                string actualStartImageLocation = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, startId, ".png",
                                                                                   true, "start", out foundInMaster);

                AxRectangleF startRect = GetStartRectangle();

                RenderImageHtml(hrc, startId, actualStartImageLocation, startRect, foundInMaster);
            }

            if (LineEnds.Second != ConnectorArrowStyle.None)
            {
                var endId = currentScriptObjectId + "_end";

                bool foundInMaster;
                string actualEndImageLocation = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, endId, ".png", true,
                                                                                 "end", out foundInMaster);

                AxRectangleF endRect = GetEndRectangle();

                RenderImageHtml(hrc, endId, actualEndImageLocation, endRect, foundInMaster);
            }

            var imageId = currentScriptObjectId + "_line";

            bool imageFoundInMaster;
            string actualImageLocation = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, imageId, ".png", true, "line",
                                                                          out imageFoundInMaster);

            // The same sketch flag goes to the CSS of the transparent image below, so the image
            // and the overlay cover the same rectangle.
            AxRectangleF lineRect = GetLineRectangle(hrc.HasSketchShapeChanges);

            RenderImageHtml(hrc, imageId, actualImageLocation, lineRect, imageFoundInMaster);

            // Finally, draw the invisible transparent image, and make the size
            // reflect the actual line rectangle.
            hrc.Html.AppendFormat(
                String.Format(
                    "\r\n<IMG id={0} src=\"resources/images/transparent.gif\" class=\"{0}\">\r\n",
                    currentScriptObjectId));

            RectangleObjectBase.AppendCss(hrc, "." + currentScriptObjectId,
                                          GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType,
                                                                hrc.HasSketchShapeChanges));
        }

        private void RenderImageHtml(HtmlRenderingContext hrc, string elementId, string imagePath, AxRectangleF rect,
                                     bool foundInMaster)
        {
            // An image found in the master is reused and not written again.
            if (!foundInMaster)
            {
                // image will be stored in the same place as the line images
                SaveImageToFile(hrc.FullResourcePath, elementId, rect, hrc.PageStyle);
            }
            hrc.Html.AppendFormat(String.Format("\r\n<DIV id={0} class=\"{0}\"></DIV>\r\n", elementId));
            RectangleObjectBase.AppendImageCss(hrc, elementId, imagePath, "");
            RectangleObjectBase.AppendCss(hrc, "." + elementId, GetImageBaseStyles(rect, hrc.ReferenceOffset, hrc.PositionType));
        }

        /// <summary>
        /// Saves rendering of the object image without label into the image file
        /// </summary>
        private string SaveImageToFile(string path, string name, AxRectangleF rect, PageStyle style)
        {
            // The file is named after the element id and saved under FullResourcePath. The HTML
            // refers to it through the path from GetImagePath.
            var filename = path + Path.DirectorySeparatorChar + name + ".png";
            try
            {
                // Pixel size is truncated, so a width of 10.9 gives 10. The rectangle's position
                // is passed as the drawing origin.
                var bounds = new AxSize((int) rect.Width, (int) rect.Height);
                var origin = new AxSizeF(rect.X, rect.Y);
                IImage image = RenderToImage(style, (AxSizeF) bounds, origin);
                image.Save(filename, AxImageFormat.Png);
                image.Dispose();
            }
            catch {}
            return filename;
        }

        /// <summary>
        /// Gets the bounding rectangle of the actual line, as it is rendered by this object. 
        /// This rectangle is relative to the position of the object itself.
        /// </summary>
        /// <param name="withSketch">Indicates whether the sketch version of the line should be rendered,
        /// and thus if its rectangle should be examined..</param>
        /// <returns>The actual loation of the line on the diagram.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual AxRectangleF GetLineRectangle(bool withSketch)
        {
            // This is the default behavior -- using the object bounds.
            return Rectangle;
        }

        /// <summary>
        /// Gets the bounding rectangle of the start arrow, if it exists. This rectangle 
        /// is relative to the position of the object itself.
        /// </summary>
        /// <returns>The actual rectangle of the start arrow on the diagram. If not arrow exists, then the rectangle is 1x1 at 0,0.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual AxRectangleF GetStartRectangle()
        {
            // the default rectangle, which doesn't really exist.
            return new AxRectangleF(0, 0, 1, 1);
        }

        /// <summary>
        /// Gets the bounding rectangle of the end arrow, if it exists. This rectangle 
        /// is relative to the position of the object itself.
        /// </summary>
        /// <returns>The actual rectangle of the end arrow on the diagram. If not arrow exists, then the rectangle is 1x1 at 0,0.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual AxRectangleF GetEndRectangle()
        {
            // the default rectangle, which doesn't really exist.
            return new AxRectangleF(0, 0, 1, 1);
        }
    }
}
