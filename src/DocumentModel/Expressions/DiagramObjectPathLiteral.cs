/*
 * Wraps a DiagramObjectPath as a literal expression. It shows the path's display name as its text,
 * saves the path as an internal object reference, and emits the script object id for the path as a
 * quoted string in generated JavaScript.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.International;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Expressions
{
  internal class DiagramObjectPathLiteral : LiteralExpr
  {
    public DiagramObjectPathLiteral( PackageObject owner, Guid id )
      : base( owner, id )
    {
    }

    public DiagramObjectPathLiteral( PackageObject owner, DiagramObjectPath path )
      : base( owner )
    {
      LiteralValue = path;
    }

    public DiagramObjectPathLiteral( PackageObject owner )
      : base( owner )
    {
    }


    [ComVisible(true)]
    public override string LiteralTextValue
    {
      [ComVisible(true)]
      get
      {
        // With no path set, the text is the localized "Unidentified" string.
        if ( _Value != null )
        {
          return _Value.GetDiagramObjectPathDisplayName();
        }
        else
        {
          return Local.GetString( "Unidentified" );
        }
      }
    }
  
    
    [ComVisible(true)]
    public override object LiteralValue
    {
      [ComVisible(true)]
      get
      {
        return _Value;
      }
      [ComVisible(true)]
      set
      {
        // A value that is not a DiagramObjectPath throws InvalidCastException here; null is
        // accepted.
        _Value = (DiagramObjectPath)value;
      }
    }
    
    [ComVisible(true)]
    public override string TypeName
    {
      [ComVisible(true)]
      get
      {
        return "Quaratia:Expr:DiagramObjectPathLiteral";
      }
    }
    
    /// <summary>
    /// Puts the expression's reference chain in front of the path's own ids, so the lookup starts
    /// from the outer context. For example, RefChain [R1] with RdoPath [R2] gives [R1,R2] plus the
    /// target id. It returns the id in single quotes, or null when the context gives an empty id.
    /// </summary>
    [ComVisible(true)]
    public override string GetJavaScript()
    {
      DiagramObjectPath path = (DiagramObjectPath)LiteralValue;
      List<Guid> fullrdoPath = new List<Guid>( Expr.RefChain );
      fullrdoPath.AddRange( path.RdoPath );
      string scriptId = Expr.Context.GetScriptObjectId( fullrdoPath, path.DiagramObjectId );
      if ( scriptId.Length > 0 )
      {
        return "'" + scriptId + "'";
      }
      return null;
    }
    
    [ComVisible(true)]
    public override void CommitObjectData()
    {
      // Saves a reference to the path object rather than its contents. LoadObjectData gets the
      // object back through ReferredObject.
      AssociatedContext.SaveEntry( "value", new InternalObjectReference( _Value ) );
    }
    
    [ComVisible(true)]
    public override void LoadObjectData()
    {
      _Value = (DiagramObjectPath)((InternalObjectReference)AssociatedContext.GetEntry( "value" )).ReferredObject;
    }
    
    private DiagramObjectPath _Value;
  }
}
