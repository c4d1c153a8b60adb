/*
 * Holds ruler guides for a paste operation as a persistable object. Each guide is saved as four
 * scalars in a row: orientation as an int, the position, then the locked and global flags as bool
 * text. LoadObjectData reads them back in groups of four in the same order.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Controls;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
  internal class GuidePasteData : PersistableObject
  {
    public GuidePasteData( PackageObject owner )
      : base(owner)
    {
    }

    public GuidePasteData( PackageObject owner, Guid id )
      : base(owner, id)
    {
    }

    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get
      {
        return "Quaratia:GuidePasteData";
      }
    }

    private readonly List<RulerGuideInfo> _GuideInfos = new List<RulerGuideInfo>();
    [ComVisible(true)]
    public List<RulerGuideInfo> GuideInfosToCopy
    {
      [ComVisible(true)]
      get
      {
        return _GuideInfos;
      }
    }

    [ComVisible(true)]
    public override void CommitObjectData()
    {
      OrderedList guideInfoEntries = new OrderedList();
      AssociatedContext.SaveEntry( "guideInfos", guideInfoEntries );
      foreach ( var info in _GuideInfos )
      {
        guideInfoEntries.SaveEntry( new Scalar( (int)info.Orientation ) );
        guideInfoEntries.SaveEntry( new Scalar( info.Value ) );
        guideInfoEntries.SaveEntry( new Scalar( info.Locked.ToString() ) );
        guideInfoEntries.SaveEntry( new Scalar( info.IsGlobal.ToString() ) );
      }
    }

    [ComVisible(true)]
    public override void LoadObjectData()
    {
      OrderedList guideInfoEntries = (OrderedList)AssociatedContext.GetEntry( "guideInfos" );
      // The step of four must match the write order in CommitObjectData. A count that is not a
      // multiple of four would index past the end of the list.
      for ( int i = 0; i < guideInfoEntries.Count; i += 4 )
      {
        Orientation orientation = (Orientation)(int)((Scalar)guideInfoEntries[i]).Value;
        int value = (int)((Scalar)guideInfoEntries[i + 1]).Value;
        bool locked = Boolean.Parse( ( (Scalar)guideInfoEntries[i + 2] ).Value.ToString() );
        bool isGlobal = Boolean.Parse( ( (Scalar)guideInfoEntries[i + 3] ).Value.ToString() );
        // Guide ids are not saved, so every loaded guide gets Guid.Empty as its id.
        _GuideInfos.Add( new RulerGuideInfo( Guid.Empty, orientation, value, locked, isGlobal )
        );
      }
    }

    /// <summary>
    /// Appends to the guides already held rather than replacing them.
    /// </summary>
    [ComVisible(true)]
    public void AddRangeGuideInfos( List<RulerGuideInfo> guideInfos )
    {
      _GuideInfos.AddRange( guideInfos );
    }

  }
}
