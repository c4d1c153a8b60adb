/*
 * Records the area a diagram object covers before and after an edit so that both regions can be
 * redrawn. The constructor measures the "before" rectangle with the parent's current transform
 * applied. Commit measures the "after" rectangle the same way and then raises the base Committed
 * event, so Committed handlers can read both rectangles. Subclasses apply their changes before
 * calling this Commit, so the "after" rectangle reflects the applied values.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
    [Serializable]
    internal class DiagramObjectEdit : DocumentEdit
    {
        private DiagramObject _EditedObject;

        private DualRectangle _ObjectRectangleBeforeEdit;

        private DualRectangle _ObjectRectangleAfterEdit;


        public DiagramObjectEdit(DiagramObject obj)
        {
            _EditedObject = obj;
            // A temporary Control exists only to supply a Graphics for measuring. Both are
            // disposed once the rectangle is taken, so nothing stays attached to a window.
            Control testControl = new Control();
            Graphics gGamma = testControl.CreateGraphics();
            obj.Parent.ApplyCurrentTransform(gGamma);
            // The true argument is passed through unchanged. The result is cast to DualRectangle,
            // so GetInvalidRectangle must return something convertible to it.
            _ObjectRectangleBeforeEdit = (DualRectangle)obj.GetInvalidRectangle(gGamma, true);
            gGamma.Dispose();
            testControl.Dispose();
        }

        [ComVisibleAttribute(true)]
        public DiagramObject EditedObject
        {
            [ComVisibleAttribute(true)]
            get { return _EditedObject; }
        }

        [ComVisibleAttribute(true)]
        public override void Commit()
        {
            // This runs before base.Commit so that listeners to Committed see the updated "after"
            // rectangle rather than a stale or empty one.
            ResetPostRectangle();
            base.Commit();
        }
        protected void ResetPostRectangle()
        {
            Control testControl = new Control();
            Graphics gGamma = testControl.CreateGraphics();
            _EditedObject.Parent.ApplyCurrentTransform(gGamma);
            _ObjectRectangleAfterEdit = (DualRectangle)_EditedObject.GetInvalidRectangle(gGamma, true);
            gGamma.Dispose();
            testControl.Dispose();
        }

        [ComVisibleAttribute(true)]
        public DualRectangle ObjectRectangleBeforeEdit
        {
            [ComVisibleAttribute(true)]
            get { return _ObjectRectangleBeforeEdit; }
        }

        [ComVisibleAttribute(true)]
        public DualRectangle ObjectRectangleAfterEdit
        {
            [ComVisibleAttribute(true)]
            get { return _ObjectRectangleAfterEdit; }
        }
    }
}
