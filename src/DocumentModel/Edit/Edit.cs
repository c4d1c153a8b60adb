/*
 * Provides the base for document edits that can be applied or undone: subclasses override Commit
 * and RollBack to apply or restore their change and then call the base method, which raises
 * Committed or RolledBack so listeners run after the state has changed. Expire only raises
 * Expired, and the two Do methods raise the matching Before event and return true. Warnings reach
 * listeners through WarningMessage as a string payload.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel;

namespace Quaratia.DocumentModel.Edit
{
	internal abstract class DocumentEdit
	{
		#region Protected Members

    /// <summary>
    /// Each On method checks for null because an event with no subscribers is null, and invoking it
    /// would throw.
    /// </summary>
    protected virtual void OnCommitted(EventArgs e)
		{
      if (Committed != null)
			  Committed(this, e);
		}

    protected virtual void OnBeforeCommitted(EventArgs e)
    {
      if (BeforeCommitted != null)
        BeforeCommitted(this, e);
    }

    protected virtual void OnRolledBack(EventArgs e)
		{
      if (RolledBack != null)
			 RolledBack(this, e);
		}

    protected virtual void OnBeforeRollBack(EventArgs e)
    {
      if (BeforeRollBack != null)
        BeforeRollBack(this, e);
    }

    protected virtual void OnExpired(EventArgs e)
		{
      if (Expired != null)
        Expired(this, e);
		}

    /// <summary>
    /// Carries the text passed to OnWarningMessage; the setter is private, so the message is fixed
    /// once constructed.
    /// </summary>
    [ComVisible(true)]
    public class DocumentEditWarningMessageEventArgs : EventArgs
    {
      public DocumentEditWarningMessageEventArgs(string message)
      {
        Message = message;
      }

      [ComVisible(true)]
      public string Message
      {
        [ComVisible(true)]
        get;
        private set;
      }
    }

    [ComVisible(true)]
    public delegate void DocumentEditWarningMessageEventHandler(object sender, DocumentEditWarningMessageEventArgs e);

    public event DocumentEditWarningMessageEventHandler WarningMessage;

    /// <summary>
    /// The event args are built even when nobody is subscribed, then WarningMessage is raised with
    /// this edit as sender.
    /// </summary>
    protected virtual void OnWarningMessage(string warningMessage)
    {
      DocumentEditWarningMessageEventArgs e = new DocumentEditWarningMessageEventArgs(warningMessage);

      if (WarningMessage != null)
        WarningMessage(this, e);
    }

    #endregion

    #region Events

    public event EventHandler Committed;

    public event EventHandler RolledBack;

    public event EventHandler Expired;

    public event EventHandler BeforeRollBack;

    public event EventHandler BeforeCommitted;

		#endregion

    #region Public Members

    [ComVisible(true)]
    public virtual void Commit()
		{
      OnCommitted(EventArgs.Empty);
    }

    [ComVisible(true)]
    public virtual void RollBack()
		{
      OnRolledBack(EventArgs.Empty);
    }

    [ComVisible(true)]
    public virtual void Expire()
		{
      OnExpired(EventArgs.Empty);
    }

    /// <summary>
    /// This base version raises BeforeCommitted and returns true unconditionally; overrides may
    /// return a different result.
    /// </summary>
    [ComVisible(true)]
    public virtual bool DoBeforeCommitted()
    {
      OnBeforeCommitted(EventArgs.Empty);
      return true;
    }

    [ComVisible(true)]
    public virtual bool DoBeforeRollBack()
    {
      OnBeforeRollBack(EventArgs.Empty);
      return true;
    }

    #endregion
  }
}
