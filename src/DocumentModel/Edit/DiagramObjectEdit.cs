/*
 * Captures a diagram object's bounding rectangles before and after an edit. The constructor takes
 * the first snapshot and Commit takes the second, each under the parent's current transform
 * applied to a temporary platform graphics that is then disposed. Extra after-edit rectangles can
 * be appended once that list exists.
 */
using Quaratia.Platform.Drawing;
using Quaratia.Platform;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
    internal class DiagramObjectEdit : DocumentEdit
    {
        private readonly DiagramObject _EditedObject;
        private readonly List<AxRectangleF> _ObjectRectanglesBeforeEdit;
        /// <summary>
        /// Null until Commit or ResetPostRectangle runs; each such call replaces it with a fresh
        /// list.
        /// </summary>
        private List<AxRectangleF> _ObjectRectanglesAfterEdit;

        public DiagramObjectEdit(DiagramObject obj)
        {
            _EditedObject = obj;
            IGraphics dummyGraphics = AxPlatform.DrawingServices.GetPlatformGraphics();
            // Applying the parent's transform first makes the rectangles read next reflect it.
            obj.Parent.ApplyCurrentTransform(dummyGraphics);
            _ObjectRectanglesBeforeEdit = new List<AxRectangleF>(obj.GetBoundingRectangles());
            dummyGraphics.Dispose();
        }

        [ComVisible(true)]
        public DiagramObject EditedObject
        {
            [ComVisible(true)]
            get
            {
                return _EditedObject;
            }
        }

        [ComVisible(true)]
        public IEnumerable<AxRectangleF> ObjectRectanglesBeforeEdit
        {
            [ComVisible(true)]
            get
            {
                return _ObjectRectanglesBeforeEdit;
            }
        }

        [ComVisible(true)]
        public IEnumerable<AxRectangleF> ObjectRectanglesAfterEdit
        {
            [ComVisible(true)]
            get
            {
                return _ObjectRectanglesAfterEdit;
            }
        }
        
        [ComVisible(true)]
        public override void Commit()
        {
            // The after-edit snapshot is taken before the base commit runs.
            ResetPostRectangle();
            base.Commit();
        }

        protected void ResetPostRectangle()
        {
            IGraphics dummyGraphics = AxPlatform.DrawingServices.GetPlatformGraphics();
            _EditedObject.Parent.ApplyCurrentTransform(dummyGraphics);
            _ObjectRectanglesAfterEdit = new List<AxRectangleF>(_EditedObject.GetBoundingRectangles());
            dummyGraphics.Dispose();
        }

        [ComVisible(true)]
        public void AddObjectRectanglesAfterEdit(AxRectangleF rect)
        {
            _ObjectRectanglesAfterEdit.Add(rect);
        }
    }
}
