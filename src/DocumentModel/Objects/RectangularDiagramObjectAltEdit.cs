/*
 * Records an undoable change to a rectangular diagram object's tooltip. The old tooltip is
 * captured at construction. Commit writes the new tooltip and RollBack restores the captured one,
 * each then deferring to the DocumentEdit base.
 */
namespace Quaratia.DocumentModel.Objects
{
    using Quaratia;
    using Quaratia.DocumentModel.Edit;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Core.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    internal class RectangularDiagramObjectAltEdit : DocumentEdit
    {
        private readonly string _OldToolTip;
        private readonly string _NewToolTip;

        private RectangularDiagramObject EditedObject { get; set; }

        public RectangularDiagramObjectAltEdit(RectangularDiagramObject obj, string newToolTip)
        {
            this.EditedObject = obj;
            // Captured here, before any Commit, so RollBack restores the value from before this
            // edit.
            this._OldToolTip = obj.ToolTip;
            this._NewToolTip = newToolTip;
        }

        [ComVisible(true)]
        public override void Commit()
        {
            this.EditedObject.ToolTip = this._NewToolTip;
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            this.EditedObject.ToolTip = this._OldToolTip;
            base.RollBack();
        }
    }
}
