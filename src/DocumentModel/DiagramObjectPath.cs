/*
 * Locates a diagram object through a chain of reference-object ids, ending with the target
 * object's id, starting from the diagram of the owning page fragment. Each id in RdoPath names a
 * reference object, and that object's referred master's diagram is the next one searched. The
 * target id is looked up in the diagram reached last. The same two fields are compared by IsSameAs
 * and the nested comparer, written as comma-separated text by ToString and read back by
 * BuildFromString. They are saved as an ordered list of ids plus one object id. Display names and
 * the resolved object are worked out on each call from the current diagrams, so deleted objects
 * show up as missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Objects;
using Wintellect.PowerCollections;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
  public class DiagramObjectPath : PersistableObject
  {
    /// <summary>
    /// A shared comparer that hashes on the target id and the path ids, so paths that are equal
    /// under IsSameAs get the same hash code.
    /// </summary>
    [ComVisible(true)]
    public static EqualityComparer<DiagramObjectPath> EqualityComparer
    {
      [ComVisible(true)]
      get { return _SingeltonEqualityComparer; }
    }
    public DiagramObjectPath( PackageObject owner )
      : base( owner )
    {
    }
    /// <summary>
    /// The caller's list is stored as it is, so later changes the caller makes to rdoPath also
    /// change this path.
    /// </summary>
    public DiagramObjectPath( PackageObject owner, List<Guid> rdoPath, Guid objid )
      : base( owner )
    {
      _RdoPath = rdoPath;
      _DiagramObjectId = objid;
    }
    public DiagramObjectPath( PackageObject owner, Guid id )
      : base( owner, id )
    {
    }
    [ComVisible(true)]
    public List<Guid> RdoPath {
      [ComVisible(true)]
      get { return _RdoPath; }
      [ComVisible(true)]
      set { _RdoPath = value; }
    }
    /// <summary>
    /// This is true only when the target id is Guid.Empty, whatever RdoPath holds. BuildFromString
    /// puts the object in this state when given an empty string.
    /// </summary>
    [ComVisible(true)]
    public bool IsNull
    {
      [ComVisible(true)]
      get { return _DiagramObjectId == Guid.Empty; }
    }
    [ComVisible(true)]
    public Guid DiagramObjectId
    {
      [ComVisible(true)]
      get
      {
        return _DiagramObjectId;
      }
      [ComVisible(true)]
      set
      {
        _DiagramObjectId = value;
      }
    }

    /// <summary>
    /// Paths match when obj is a DiagramObjectPath with the same target id and the same path ids in
    /// the same order, so [A,B] and [B,A] differ. A null or any other type gives false.
    /// </summary>
    [ComVisible(true)]
    public bool IsSameAs( Object obj )
    {
      DiagramObjectPath other = obj as DiagramObjectPath;
      if ( other == null )
      {
        return false;
      }
      if ( _DiagramObjectId != other.DiagramObjectId )
      {
        return false;
      }
      if ( RdoPath.Count != other.RdoPath.Count )
      {
        return false;
      }
      for ( int i = 0; i < _RdoPath.Count; i++ )
      {
        Guid id = _RdoPath[i];
        if ( !id.Equals( other.RdoPath[i] ) )
        {
          return false;
        }
      }
      return true;
    }

    [ComVisible(true)]
    public override bool Equals( Object o )
    {
      return IsSameAs( o );
    }

    [ComVisible(true)]
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// The path ids come first and the target id last, joined by commas. For example, path [A,B]
    /// with target T gives "A,B,T", and an empty path gives just "T". The first flag stops a
    /// leading comma, and the check after the loop adds the comma before the target only when there
    /// was a path.
    /// </summary>
    [ComVisible(true)]
    public override string ToString()
    {
      bool first = true;
      string path = "";
      foreach ( Guid id in _RdoPath )
      {
        if ( !first )
        {
          path += ",";
        }
        path += id.ToString();
        first = false;
      }
      if ( !first )
      {
        path += ",";
      }
      path += _DiagramObjectId.ToString();
      return path;
    }

    /// <summary>
    /// This is the reverse of ToString: every token but the last is appended to RdoPath and the
    /// last becomes the target id, so "A,B,T" adds A and B and sets T. Ids are appended to the
    /// existing RdoPath, so call this on a fresh object to round-trip. An empty string sets the
    /// target to Guid.Empty and leaves RdoPath as it was.
    /// </summary>
    [ComVisible(true)]
    public void BuildFromString( string str )
    {
      if ( str.Length > 0 )
      {
        string[] guids = str.Split( new char[] { ',' } );
        for ( int i = 0; i < guids.Length - 1; i++ )
        {
          _RdoPath.Add( new Guid( guids[i] ) );
        }
        _DiagramObjectId = new Guid( guids[guids.Length - 1] );
      }
      else
      {
        _DiagramObjectId = Guid.Empty;
      }
    }

    #region GenerateName
    /// <summary>
    /// Builds text such as "Ref1/Ref2/Target" from display names, stepping from the owner's diagram
    /// into each referred master. It returns the localized "Unidentified" text if a reference
    /// object is missing, or if neither the target nor any ancestor can be selected.
    /// </summary>
    [ComVisible(true)]
    public string GetDiagramObjectPathDisplayName()
    {
      string path = "";
      bool Antecessor = true;
      Diagram diagram = ( (PageFragment)Owner ).Diagram;
      foreach ( Guid id in RdoPath )
      {
        // The lookup runs in the current diagram, which is replaced by the referred master's
        // diagram after each step.
        ReferenceDiagramObject rdo = (ReferenceDiagramObject)diagram.DiagramObjects.GetObjectByIdRecursive( id );
        //note: the diagramObject may be deleted in the page  
        if ( rdo == null )
        {
          return Quaratia.International.Local.GetString( "Unidentified" );
        }
        if ( Antecessor )
        {
          path = rdo.DisplayName;
        }
        else
        {
          path = path + "/" + rdo.DisplayName;
        }
        Antecessor = false;
        diagram = rdo.ReferredMaster.Diagram;
      }
      // The slash is added only after at least one reference name, so an empty path yields just
      // the target's name.
      if ( path.Length > 0 )
      {
        path += "/";
      }
      DiagramObject selectedObj = diagram.DiagramObjects.GetObjectByIdRecursive( _DiagramObjectId );
      // An unselectable target is named by its nearest selectable ancestor. The climb ends at a
      // parent that is not a DiagramObject, because the as-cast then gives null.
      DiagramObject parent = selectedObj;
      while ( parent != null && !parent.CanBeSelected )
      {
        parent = parent.Parent as DiagramObject;
      }
      if ( parent != null )
      {
        return path + parent.DisplayName;
      }
      return Quaratia.International.Local.GetString( "Unidentified" );
    }
    #endregion

    #region ActualObject
    /// <summary>
    /// Works depth-first: it adds each container's children and recurses into them, so found gets
    /// all descendants of toSearch but not the items of toSearch themselves.
    /// </summary>
    private void GetSubDiagramObjects( IEnumerable<DiagramObject> toSearch, List<DiagramObject> found )
    {
      foreach ( DiagramObject obj in toSearch )
      {
        IDiagramObjectContainer c = obj as IDiagramObjectContainer;
        if ( c != null )
        {
          found.AddRange( c.DiagramObjects );
          GetSubDiagramObjects( c.DiagramObjects, found );
        }
      }
    }
    /// <summary>
    /// Walks the path as the display name does, but returns null when a reference object is
    /// missing. It then searches every object reachable in the final diagram and returns the first
    /// one whose id matches the target, or null.
    /// </summary>
    [ComVisible(true)]
    public DiagramObject GetDiagramObjectFromPath()
    {
      Diagram diagram = ( (PageFragment)Owner ).Diagram;
      foreach ( Guid rdoid in RdoPath )
      {
        ReferenceDiagramObject rdo = (ReferenceDiagramObject)diagram.DiagramObjects.GetAllContainedDiagramObjects().GetObjectById( rdoid );
        if ( rdo == null )
        {
          return null;
        }
        diagram = rdo.ReferredMaster.Diagram;
      }
      DiagramObjectCollection collection = diagram.DiagramObjects.GetAllContainedDiagramObjects();
      List<DiagramObject> childObjs = new List<DiagramObject>();
      GetSubDiagramObjects( collection, childObjs );
      // Top-level objects are added before their descendants, so a match at the upper level wins.
      // The capacity is only a size hint.
      List<DiagramObject> allObjs = new List<DiagramObject>( childObjs.Count * 3 );
      allObjs.AddRange( collection );
      collection = null;
      allObjs.AddRange( childObjs );
      childObjs = null;

      DiagramObject result = Algorithms.FindFirstWhere<DiagramObject>( allObjs, delegate( DiagramObject dObj ) { return dObj.UniqueIdentifier == this._DiagramObjectId; } );

      return result;
    }

    /// <summary>
    /// Throws NullReferenceException when the path cannot be resolved, because
    /// GetDiagramObjectFromPath then returns null.
    /// </summary>
    [ComVisible(true)]
    public string DiagramObjectTypeName()
    {
      return GetDiagramObjectFromPath().TypeName;
    }

    #endregion

    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get
      {
        return "Quaratia:DiagramObjectPath";
      }
    }

    private Guid _DiagramObjectId;
    private List<Guid> _RdoPath = new List<Guid>();


    /// <summary>
    /// Writes the keys "rdo-path" and "object-id", which LoadObjectData reads back.
    /// </summary>
    [ComVisible(true)]
    public override void CommitObjectData()
    {
      OrderedList path = new OrderedList();
      foreach ( Guid id in _RdoPath )
      {
        path.SaveEntry( new ObjectId( id ) );
      }

      AssociatedContext.SaveEntry( "rdo-path", path );
      AssociatedContext.SaveEntry( "object-id", new ObjectId( _DiagramObjectId ) );
    }

    [ComVisible(true)]
    public override void LoadObjectData()
    {
      // Loaded ids are appended, so any ids already in RdoPath would stay in front of them.
      OrderedList path = (OrderedList)AssociatedContext.GetEntry( "rdo-path" );
      foreach ( Saveable saveable in path )
      {
        Guid id = ( (ObjectId)saveable ).Value;
        _RdoPath.Add( id );
      }

      _DiagramObjectId = ( (ObjectId)AssociatedContext.GetEntry( "object-id" ) ).Value;
    }
    
    private static EqualityComparer<DiagramObjectPath> _SingeltonEqualityComparer = new PathComparer();
    private class PathComparer : EqualityComparer<DiagramObjectPath>
    {
      [ComVisible(true)]
      public override bool Equals( DiagramObjectPath x, DiagramObjectPath y )
      {
        return x.IsSameAs( y );
      }
      [ComVisible(true)]
      public override int GetHashCode( DiagramObjectPath obj )
      {
        int result = obj._DiagramObjectId.GetHashCode();
        foreach( Guid g in obj._RdoPath )
        {
          result = result ^ g.GetHashCode();
        }
        return result;
      }
    }

    
  }
}
