/*
 * Renames a diagram object as an undoable edit. The old name is captured when the edit is
 * constructed, so it must be built before the name changes. Commit applies the new name and
 * RollBack restores the old one, and each then calls the base DocumentEdit step.
 */
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
  internal class DiagramObjectNameEdit : DocumentEdit
  {
    private DiagramObject _EditedObject;
    private string _OldName;
    private string _NewName;
    public DiagramObjectNameEdit(DiagramObject obj, string newName)
    {
      _EditedObject = obj;
      _OldName = obj.Name;
      _NewName = newName;
    }

    [ComVisible(true)]
    public DiagramObject EditedObject
    {
      [ComVisible(true)]
      get { return _EditedObject; }
    }
    [ComVisible(true)]
    public override void Commit()
    {
      _EditedObject.Name = _NewName;
      base.Commit();
    }
    [ComVisible(true)]
    public override void RollBack()
    {
      _EditedObject.Name = _OldName;
      base.RollBack();
    }
  }
}
