/*
 * Swaps the interaction tree map of a diagram object or page fragment as an undoable edit, using
 * old and new maps supplied by the caller. Commit assigns the new map and RollBack assigns the old
 * one, and each then runs the base DocumentEdit step.
 */
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Saving.Packaging;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Edit
{
  internal class ObjectInteractionTreeMapEdit : DocumentEdit
  {
    private readonly PersistableObject _EditedObject;
    private readonly InteractionTreeMap _NewTreeMap;
    private readonly InteractionTreeMap _OldTreeMap;

    public ObjectInteractionTreeMapEdit(PersistableObject obj, InteractionTreeMap oldTreeMap, InteractionTreeMap newTreeMap)
    {
      _EditedObject= obj;
      _OldTreeMap= oldTreeMap;
      _NewTreeMap= newTreeMap;
    }

    [ComVisible(true)]
    public PersistableObject EditedObject
    {
      [ComVisible(true)]
      get { return _EditedObject; }
    }

    [ComVisible(true)]
    public override void Commit()
    {
      // Only DiagramObject and PageFragment targets are handled. Any other PersistableObject keeps
      // its map unchanged, but the base Commit or RollBack still runs.
      if (_EditedObject is DiagramObject)
        ((DiagramObject)_EditedObject).InteractionMap = _NewTreeMap;
      else if (_EditedObject is PageFragment)
        (_EditedObject as PageFragment).InteractionMap = _NewTreeMap;

      base.Commit();
    }

    [ComVisible(true)]
    public override void RollBack()
    {
      if (_EditedObject is DiagramObject)
        ((DiagramObject)_EditedObject).InteractionMap = _OldTreeMap;
      else if (_EditedObject is PageFragment)
        (_EditedObject as PageFragment).InteractionMap = _OldTreeMap;
      
      base.RollBack();
    }
  }
}
