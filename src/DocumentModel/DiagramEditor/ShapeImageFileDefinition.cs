/*
 * Describes a generated shape image by the parameters that decide its pixels, so the rendering
 * context can find an image file already written for an identical shape and reuse it. Instances
 * are keys in the context's shape map, but matching goes through IsSameAs, field by field, not
 * through the dictionary's own key equality.
 */
namespace Quaratia.DocumentModel.DiagramEditor
{
    using System;
    using System.Runtime.InteropServices;

    using Quaratia.Platform.Drawing;

    internal class ShapeImageFileDefinition
    {
        #region Constructors and Destructors

        public ShapeImageFileDefinition(Guid masterId, string type, string shape, float cornerRadius, Fill fill, Fill borderFill, ConnectorLineStyle lineStyle, float borderWidth, AxSizeF size)
        {
            // MasterId is Guid.Empty when master reuse is off, so such definitions never match
            // ones tied to a master, which keeps a master's images apart from page images.
            this.MasterId = masterId;
            this.Type = type;
            this.Shape = shape;
            this.CornerRadius = cornerRadius;
            this.Fill = fill;
            this.BorderFill = borderFill;
            this.LineStyle = lineStyle;
            this.BorderWidth = borderWidth;
            this.Size = size;
        }

        #endregion
        
        #region Properties

        [ComVisible(true)]
        public Guid MasterId { get; set; }

        [ComVisible(true)]
        public string Type { get; set; }

        [ComVisible(true)]
        public string Shape { get; set; }

        [ComVisible(true)]
        public float CornerRadius { get; set; }

        [ComVisible(true)]
        public Fill Fill { get; set; }

        [ComVisible(true)]
        public Fill BorderFill { get; set; }

        [ComVisible(true)]
        public ConnectorLineStyle LineStyle { get; set; }

        [ComVisible(true)]
        public float BorderWidth { get; set; }

        [ComVisible(true)]
        public AxSizeF Size { get; set; }
        #endregion

        #region Public Methods

        [ComVisible(true)]
        public bool IsSameAs(ShapeImageFileDefinition otherImageFile)
        {
            // A null argument counts as no match. Checks stop at the first differing field; floats
            // compare exactly, so corner radii of 2 and 2.0001 lead to separate images.
            if (otherImageFile != null)
            {
                if (this.MasterId != otherImageFile.MasterId)
                {
                    return false;
                }
                if (this.Type != otherImageFile.Type)
                {
                    return false;
                }
                if (this.Shape != otherImageFile.Shape)
                {
                    return false;
                }
                if (this.CornerRadius != otherImageFile.CornerRadius)
                {
                    return false;
                }
                if (this.Fill != otherImageFile.Fill)
                {
                    return false;
                }
                if (this.BorderFill != otherImageFile.BorderFill)
                {
                    return false;
                }
                if (this.LineStyle != otherImageFile.LineStyle)
                {
                    return false;
                }
                if (this.BorderWidth != otherImageFile.BorderWidth)
                {
                    return false;
                }
                if (this.Size != otherImageFile.Size)
                {
                    return false;
                }
                return true;
            }
            return false;           
        }

        #endregion
    }
}
