/*
 * Adds a master mode to package metadata. The mode lives in one field and raises ModeChanged only
 * when it actually changes. On commit it is written as an integer under "master-mode" and read
 * back on load; when that entry is absent, a boolean background flag is read instead. ModeName
 * maps the mode to a fixed label, IsSameAs adds the mode to the base comparison, and
 * HasCircularChain asks the parent document whether any strong package dependency loops back to
 * the owning package.
 */
namespace Quaratia.DocumentModel
{
  using System;
  using System.Collections;
  using System.Runtime.InteropServices;
  using Quaratia.DocumentModel.DiagramEditor;

  using Quaratia.DocumentModel.Interaction;
  using Quaratia.DocumentModel.Saving;
  using Quaratia.Platform;
  using Quaratia.Platform.Drawing;


  internal class MasterPackageInfo : PackageInfo
  {
    #region Private Members

    /// <summary>
    /// Backing field for Mode; LoadObjectData writes it directly, so loading never raises
    /// ModeChanged.
    /// </summary>
    private MasterMode _MasterMode;

    #endregion

    #region Constructors

    public MasterPackageInfo( PersistableDocument doc ) : base( doc )
    {
    }

    public MasterPackageInfo( PackageObject owner, Guid id ) : base( owner, id )
    {
    }

    #endregion

    #region Event Handlers

    public event EventHandler ModeChanged;

    protected virtual void OnModeChanged( EventArgs e )
    {
      // With no subscribers the event is null, so the check avoids a NullReferenceException when
      // nothing listens.
      if ( ModeChanged != null ) ModeChanged( this, e );
    }

    #endregion

    #region Proeprties

    [ComVisibleAttribute(true)]
    public override string TypeName
    {
      [ComVisibleAttribute(true)]
      get { return "Quaratia:MasterPackageInfo"; }
    }

    [ComVisibleAttribute(true)]
    public MasterMode Mode
    {
      [ComVisibleAttribute(true)]
      get { return _MasterMode; }
      [ComVisibleAttribute(true)]
      set
      {
        // Assigning the current value again is a no-op, so listeners hear only real transitions.
        if ( _MasterMode != value )
        {
          _MasterMode = value;
          OnModeChanged( EventArgs.Empty );
        }
      }
    }

    [ComVisibleAttribute(true)]
    public string ModeName
    {
      [ComVisibleAttribute(true)]
      get
      {
        if ( Mode == MasterMode.Background ) return "BackgroundMaster";
        if ( Mode == MasterMode.CustomWidget ) return "CustomWidgetMaster";
        // Any mode other than Background or CustomWidget, including Normal, falls through to this
        // label.
        return "NormalMaster";
      }
    }

    #endregion

    #region Public Methods

    [ComVisibleAttribute(true)]
    public bool HasCircularChain()
    {
      // Without a parent document there is nothing to search, so the result is false.
      if ( this.ParentDocument != null )
      {
        foreach ( ObjectDependency dep in this.Dependencies )
        {
          // Only strong package dependencies are checked; other dependency types can never make
          // this return true.
          if ( dep.DependencyType == ObjectDependencyType.StrongPackage )
          {
            ArrayList cycleGuids;
            // The list of GUIDs on the cycle is received but not used; only the yes/no answer
            // matters here.
            bool hasCycle = this.ParentDocument.IsCircularRelationship( this.Owner.PackageId, dep.DependencyId, true, out cycleGuids );
            if ( hasCycle )
            {
              return true;
            }
          }
        }
      }
      return false;
    }

    #endregion

    #region Overridden Methods

    [ComVisibleAttribute(true)]
    public override void CommitObjectData()
    {
      base.CommitObjectData();

      // The enum is stored as its integer value, which is the form LoadObjectData casts back from.
      AssociatedContext.SaveEntry( "master-mode", new Quaratia.DocumentModel.Saving.Scalar( (int) _MasterMode ) );
    }

    [ComVisibleAttribute(true)]
    public override void LoadObjectData()
    {
      base.LoadObjectData();

      // When neither entry exists, _MasterMode keeps whatever value it already had.
      if ( AssociatedContext.GetEntry( "master-mode" ) != null )
      {
        _MasterMode = (MasterMode) ( (Quaratia.DocumentModel.Saving.Scalar) AssociatedContext.GetEntry( "master-mode" ) ).Value;
      }
      else if ( AssociatedContext.GetEntry( "is-background-by-default" ) != null )
      {
        // This is an exact, case-sensitive match of the value's text against "True"; any other
        // text, such as "true" or "1", gives Normal.
        bool isBackground = ( bool.TrueString == ( (Quaratia.DocumentModel.Saving.Scalar) AssociatedContext.GetEntry( "is-background-by-default" ) ).Value.ToString() );
        if ( isBackground )
        {
          _MasterMode = MasterMode.Background;
        }
        else
        {
          _MasterMode = MasterMode.Normal;
        }
      }
    }

    [ComVisibleAttribute(true)]
    public override bool IsSameAs( PackageInfo other )
    {
      // This also rejects null, because a null reference is never of the tested type.
      if ( !( other is MasterPackageInfo ) ) return false;

      // Comparing modes first returns early on a mismatch, before the base comparison runs.
      bool sameModes = this.Mode == ( (MasterPackageInfo) other ).Mode;
      if ( !sameModes ) return false;

      return base.IsSameAs( other );
    }

    #endregion
  }

}
