/*
 * Sets an object's style for one style state as an undoable edit, calling the state's GetStyle and
 * SetStyle with false as the last argument each time.
 */
using Quaratia.Platform.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
    [ComVisible(true)]
    class StyleStateEdit : DocumentEdit
    {

        public StyleStateEdit(DiagramObject obj, WidgetStyle style, StyleState state)
        {
            this.EditObject = obj;
            this.NewStyle = style;
            this.State = state;
        }

        [ComVisible(true)]
        public DiagramObject EditObject { get; private set; }

        private StyleState State { get; set; }

        private WidgetStyle NewStyle { get; set; }

        private WidgetStyle OldStyle { get; set; }

        [ComVisible(true)]
        public override void Commit()
        {
            // The old style is captured at Commit rather than at construction, so RollBack depends
            // on Commit having run first and restores the style in place just before it.
            this.OldStyle = this.State.GetStyle(this.EditObject, false);
            this.State.SetStyle(this.EditObject, this.NewStyle, false);
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            this.State.SetStyle(this.EditObject, this.OldStyle, false);
            base.RollBack();
        }
    }
}
