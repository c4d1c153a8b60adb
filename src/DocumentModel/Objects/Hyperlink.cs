/*
 * Declares a hyperlink diagram object that keeps all rich text panel behaviour and differs only in
 * the type name it persists under.
 */
using System;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;



using Quaratia;
using Quaratia.DocumentModel;



namespace Quaratia.DocumentModel.Objects
{
  internal class Hyperlink : RichTextPanel
  {
    public Hyperlink(PackageObject owner, Guid id)
      : base(owner, id)
    {
    }

    public Hyperlink(PackageObject owner)
      : base(owner)
    {
    }

    #region PersistableObject Members

    [ComVisibleAttribute(true)]
    public override string TypeName
    {
      // This string is the object's persisted type identity and is distinct from the RichTextPanel
      // name.
      [ComVisibleAttribute(true)]
      get { return "Quaratia:DiagramObject:Hyperlink"; }
    }

    #endregion
  }
}
