/*
 * Records a change to an ImageBox's preserve-corners rectangle so it can be applied or undone: the
 * constructor snapshots the current rectangle as the old value, Commit writes the new one, and
 * RollBack writes the old one back, each then calling the base method to raise its event.
 */
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Edit;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    internal class PreserveCornersEdit : DocumentEdit
    {
        #region Private Members

        readonly AxRectangleF _OldPreserveRect;
        readonly AxRectangleF _NewPreserveRect;

        [ComVisible(true)]
        public ImageBox EditedObject
        {
            [ComVisible(true)]
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Must be built before the rectangle on obj is changed; otherwise the snapshot already
        /// holds the new value and RollBack restores nothing.
        /// </summary>
        public PreserveCornersEdit(ImageBox obj, AxRectangleF newPreserveRect)
        {
            EditedObject = obj;
            _OldPreserveRect = obj.PreserveCornersRectangle;
            _NewPreserveRect = newPreserveRect;
        }

        #endregion

        #region Public and Protected Members

        #region Virtual Methods

        [ComVisible(true)]
        public override void Commit()
        {
            // The rectangle is set before base.Commit so Committed handlers see the new value.
            EditedObject.PreserveCornersRectangle = _NewPreserveRect;

            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            EditedObject.PreserveCornersRectangle = _OldPreserveRect;

            base.RollBack();
        }

        #endregion

        #endregion

    }
}
