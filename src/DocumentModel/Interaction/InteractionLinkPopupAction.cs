using System;
using System.Text;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Interaction
{
	/// <summary>
	/// Acts as a stub for actually opening popups in the case that someone wants to 
	/// know the simple popup case.  Will not be instantiated via the UI always,
	/// but is provided as a means to be more flexible long term about how to
	/// create popups.
	/// </summary>
	internal class InteractionLinkPopupAction : InteractionLinkAction
	{
		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		public InteractionLinkPopupAction( PackageObject owner )
			: base( owner )
		{
			// Only this constructor creates a popup. With the id constructor, Popup stays null
			// until LoadObjectData fills it from the saved reference.
			Popup = new InteractionPopup( owner );
		}

		/// <summary>
		/// Object constructor
		/// </summary>
		/// <param name="owner">The (potential) parent of this object.  It is not required that
		/// this object be added to the parent's collection.</param>
		/// <param name="id">The guid to use as an identifier of this object</param>
		public InteractionLinkPopupAction( PackageObject owner, Guid id )
			: base(owner, id)
		{
		}

		[ComVisible(true)]
		public InteractionPopup Popup
		{
			[ComVisible(true)]
			get { return _popup; }
			// The setter is private, so the popup is replaced only here, in Dispose, and on load.
			private set { _popup = value; }
		}

		/// <summary>
		/// Get the description of the action.
		/// </summary>
		[ComVisible(true)]
		public override string Description
		{
			[ComVisible(true)]
			get { return string.Format( International.Local.GetString( "Open {0} in Popup Window" ), TargetText ); }
		}

		/// <summary>
		/// Gets the text for the popup quantifier.
		/// </summary>
		[ComVisible(true)]
		public static string PopupText
		{
			[ComVisible(true)]
			get { return International.Local.GetString( "Popup" ); }
		}

		/// <summary>
		/// Gets the description for this action as it will appear in the editor.
		/// </summary>
		[ComVisible(true)]
		public override string EditorText
		{
			// Both placeholders get fixed anchor markup rather than TargetText, so this text is
			// the same for every target.
			[ComVisible(true)]
			get { return string.Format( International.Local.GetString( "Open {0} in {1} Window" ), "<a>Link</a>", "<a>Popup</a>" ); }
		}

		/// <summary>
		/// Gets the type name of this object.
		/// </summary>
		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:InteractionLinkPopupAction"; }
		}

		/// <summary>
		/// Dispose of this object.
		/// </summary>
		[ComVisible(true)]
		public override void Dispose()
		{
			// Setting Popup to null makes a second Dispose skip the popup. The popup is released
			// before the base class disposes.
			if( Popup != null )
			{
				Popup.Dispose();
				Popup = null;
			}
			base.Dispose();
		}

		/// <summary>
		/// Perform some action after data has been committed.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The popup is saved as a reference to another object, not inline.
			AssociatedContext.SaveEntry( "popup", new InternalObjectReference( Popup ) );
		}

		/// <summary>
		/// Load data after parsing in the package.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The "popup" entry must exist and be an ObjectReference; if it is missing, reading
			// ReferredObject fails.
			Popup = (InteractionPopup)( ( ObjectReference )AssociatedContext.GetEntry( "popup" ) ).ReferredObject;
		}

		/// <summary>
		/// The popup opened by this action.
		/// </summary>
		private InteractionPopup _popup;
	}
}
