/*
 * Stores one straight piece of a connector as two endpoints and derives its orientation, direction
 * and length from them. Orientation treats coordinate differences under 0.01 as equal. Direction
 * builds on Orientation, so both depend on the same tolerance. The endpoints persist as four
 * scalar entries, written by CommitObjectData and read back by LoadObjectData under the same keys.
 */
namespace Quaratia.DocumentModel.Objects
{
  using System;
  using System.Runtime.InteropServices;

  using Quaratia.DocumentModel.DiagramEditor;
  using Quaratia.DocumentModel.Interaction;
  using Quaratia.DocumentModel.Saving;
  using Quaratia.Platform;
  using Quaratia.Platform.Drawing;

  internal class ConnectorSegment : PersistableObject
  {
    /// <summary>
    /// Absolute tolerance in world units, used by Orientation to decide that two coordinates are
    /// equal.
    /// </summary>
    private const float FLOAT_TOLERANCE = 0.01f;

    private AxPointF _ToPoint;
    private AxPointF _FromPoint;

    public ConnectorSegment( PackageObject owner ) : base( owner )
    {
    }

    public ConnectorSegment( PackageObject owner, Guid id ) : base( owner, id )
    {
    }

    [ComVisibleAttribute(true)]
    public AxPointF FromPoint
    {
      [ComVisibleAttribute(true)]
      get { return _FromPoint; }
      [ComVisibleAttribute(true)]
      set { _FromPoint = value; }
    }

    [ComVisibleAttribute(true)]
    public AxPointF ToPoint
    {
      [ComVisibleAttribute(true)]
      get { return _ToPoint; }
      [ComVisibleAttribute(true)]
      set { _ToPoint = value; }
    }

    [ComVisibleAttribute(true)]
    public ConnectorSegmentOrientation Orientation
    {
      [ComVisibleAttribute(true)]
      get
      {
        // Vertical is tested first, so a segment that is almost a point, such as (0,0) to
        // (0.005,0.005), counts as Vertical rather than Horizontal or Degenerate.
        if ( Math.Abs( _ToPoint.X - _FromPoint.X ) < FLOAT_TOLERANCE )
          return ConnectorSegmentOrientation.Vertical;
        if ( Math.Abs( _ToPoint.Y - _FromPoint.Y ) < FLOAT_TOLERANCE )
          return ConnectorSegmentOrientation.Horizontal;

        // Reached only when both differences are at least 0.01, as in (0,0) to (3,4).
        return ConnectorSegmentOrientation.Degenerate;
      }
    }

    [ComVisibleAttribute( true )]
    public ConnectorPointDirection Direction
    {
      [ComVisibleAttribute( true )]
      get
      {
        // A near-zero-length segment is Vertical, so it reports Up, because its Y values compare
        // as less than or equal.
        switch ( Orientation )
        {
          case ConnectorSegmentOrientation.Horizontal:
            return _FromPoint.X <= _ToPoint.X ? ConnectorPointDirection.Left : ConnectorPointDirection.Right;

          case ConnectorSegmentOrientation.Vertical:
            return _FromPoint.Y <= _ToPoint.Y ? ConnectorPointDirection.Up : ConnectorPointDirection.Down;

          default:
            // Degenerate segments have no direction.
            return ConnectorPointDirection.None;
        }
      }
    }

    [ComVisibleAttribute( true )]
    public float Length
    {
      // Takes the larger of the two axis spans. For an axis-aligned segment this is its true
      // length; for (0,0) to (3,4) it gives 4, not 5.
      [ComVisibleAttribute( true )]
      get { return Math.Max( Math.Abs( _ToPoint.X - _FromPoint.X ), Math.Abs( _ToPoint.Y - _FromPoint.Y ) ); }
    }

    [ComVisibleAttribute(true)]
    public override string TypeName
    {
      [ComVisibleAttribute(true)]
      get { return "Quaratia:ConnectorSegment"; }
    }

    [ComVisibleAttribute(true)]
    public override void CommitObjectData()
    {
      AssociatedContext.SaveEntry( "from-x", new Scalar( _FromPoint.X ) );
      AssociatedContext.SaveEntry( "from-y", new Scalar( _FromPoint.Y ) );
      AssociatedContext.SaveEntry( "to-x",   new Scalar( _ToPoint.X ) );
      AssociatedContext.SaveEntry( "to-y",   new Scalar( _ToPoint.Y ) );
    }

    [ComVisibleAttribute(true)]
    public override void LoadObjectData()
    {
      // All four keys are expected to be present, as CommitObjectData writes them; GetEntry
      // results are cast to Scalar with no null check.
      float fromX = (float)((Scalar)AssociatedContext.GetEntry("from-x")).Value;
      float fromY = (float) ( (Scalar) AssociatedContext.GetEntry( "from-y" ) ).Value;
      _FromPoint = new AxPointF( fromX, fromY );

      float toX = (float)((Scalar)AssociatedContext.GetEntry("to-x")).Value;
      float toY = (float) ( (Scalar) AssociatedContext.GetEntry( "to-y" ) ).Value;
      _ToPoint = new AxPointF( toX, toY );
    }
  }
}
