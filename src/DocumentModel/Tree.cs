/*
 * A sealed Node type that adds only its owner and id constructors and the persisted type name
 * "Quaratia:Tree".
 */
using System;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Objects;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
  public sealed class Tree : Node
  {
    public Tree(PackageObject owner)
    : base(owner)
    {
    }

    public Tree(PackageObject owner, Guid id)
    : base(owner, id)
    {
    }

    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get
      {
        return "Quaratia:Tree";
      }
    }
  }
}
