/*
 * Records a widget style change on a diagram object as an undoable edit, and ImageEdit can also
 * resize an image box to fit its new picture. StyleEdit notifies the object before committing,
 * after rolling back and on expiry. ImageEdit changes the size before the base style work runs,
 * and restores the size captured at construction before the base rollback.
 */
using System.Text;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Objects;
using System.Runtime.InteropServices;
using Quaratia.International;

namespace Quaratia.DocumentModel.Edit
{
    [ComVisible(true)]
    class StyleEdit : DocumentEdit
    {
        public StyleEdit(DiagramObject obj, WidgetStyle style)
        {
            this.EditObject = obj;
            this.NewStyle = style;
            this.OldStyle = this.EditObject.Style;
            // Indeterminate properties are removed from the captured style before it is kept for
            // RollBack.
            this.OldStyle.RemoveIndeterminiteProps();
        }

        [ComVisible(true)]
        public DiagramObject EditObject { get; private set; }

        protected WidgetStyle NewStyle { get; set; }

        private WidgetStyle OldStyle { get; set; }

        [ComVisible(true)]
        public override void Commit()
        {
            // The object is notified while it still carries its old style; on RollBack it is
            // notified only after the old style is back.
            this.EditObject.EditBeforeCommitted(this);
            this.EditObject.Style = this.NewStyle;
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            this.EditObject.Style = this.OldStyle;
            this.EditObject.EditRolledBack(this);
            base.RollBack();
        }

        [ComVisible(true)]
        public override void Expire()
        {
            this.EditObject.EditExpired(this);
            base.Expire();
        }
    }

    [ComVisible(true)]
    class ImageEdit : StyleEdit
    {
        private readonly bool _Resize;
        private readonly AxSizeF _OldSize;

        public ImageEdit(ImageBox obj, WidgetStyle style, bool resize)
            : base(obj, style)
        {
            _Resize = resize;
            _OldSize = obj.Size;
        }


        [ComVisible(true)]
        public override void Commit()
        {
            // resize before firing events
            if (_Resize)
            {
                ResizeImageBox();
            }

            base.Commit();

        }

        private void ResizeImageBox()
        {
            var imageBox = (ImageBox)EditObject;
            // Any exception while reading the new image's size lands in the catch. A box with zero
            // width or zero height is then given 0.5 by 0.5, and a warning is raised in every
            // failure case.
            try
            {
                imageBox.SetSize(NewStyle.ImageProp.Value.DisplayImage.Size);
            }
            catch
            {
                var rect = imageBox.Rectangle;
                if (rect.Width == 0f || rect.Height == 0f)
                {
                    imageBox.SetSize(new AxSizeF(0.5f, 0.5f));
                }
                OnWarningMessage(Local.GetString("This image could not be autosized."));
            }
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            if (_Resize)
            {
                ((ImageBox)EditObject).SetSize(_OldSize);
            }

            base.RollBack();
        }

    }
}
