using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Saveable = Quaratia.Legacy.Version3_1.DocumentModel.Saving.Saveable;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
	#region InteractionTarget

	/// <summary>
	/// Represents a hyperlink target.
	/// </summary>
    internal class InteractionTarget : PersistableObject
	{

		private string _Hyperlink = "";
		private bool _TargetIsPage = false;
		private Guid _TargetPagePackageId;
		private Page _TargetPage;

        /// <summary>
        /// Raised when any of the target properties are updated
        /// </summary>
        public event EventHandler TargetUpdated;
        private void OnTargetUpdated(EventArgs e)
        {
            // Raising the event with no subscribers would throw NullReferenceException, hence the
            // check.
            if (this.TargetUpdated != null)
            {
                this.TargetUpdated(this, e);
            }
        }

		/// <summary>
		/// Creates a new instance within the scope of a document.
		/// </summary>
		/// <param name="doc">The containing document for this object.</param>
        public InteractionTarget(PersistableDocument doc) : base(doc)
		{}

		/// <summary>
		/// Creates a new instance within the scope of a document, 
		/// utilizing a specific id.
		/// </summary>
		/// <param name="doc">The containing document for this object.</param>
		/// <param name="id">
		/// Used to uniquely identify the object in string format.
		/// </param>
        public InteractionTarget(PersistableDocument doc, Guid id) : base(doc, id){}


        /// <summary>
        /// Sets the target page explicitly, this is only used from the HTML generator so that the
        /// target page's source path can be directly from the source tree context.
        /// </summary>
        [ComVisible(true)]
        public Page TargetPage
        {
            // This setter is write-only and does not raise TargetUpdated. It is the only place
            // _TargetPage is assigned, and CommitObjectData saves whatever reference it holds.
            set { this._TargetPage = value; }
        }

		/// <summary>
		/// Saves the unique data of this object.
		/// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
		{
            AssociatedContext.SaveEntry("target", _Hyperlink);
		    // Now save the "is Page" elements
            AssociatedContext.SaveEntry("target-is-page", new Scalar(_TargetIsPage.ToString(), AssociatedContext.DocumentContext));

            // The page is written as an object reference, but LoadObjectData reads this key back
            // as a Scalar and unboxes its value to a Guid into _TargetPagePackageId, not into
            // _TargetPage.
            AssociatedContext.SaveEntry("target-page-id", new ObjectReference(_TargetPage, AssociatedContext.DocumentContext));
		}

		/// <summary>
		/// Loads the unique data of this object.
		/// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
		{
		    // Value.ToString() throws NullReferenceException if the stored value is null.
		    _Hyperlink = ((Scalar) AssociatedContext.GetEntry("target")).Value.ToString();
		    // Only the exact text "False" gives false, and any other value, including "false",
		    // gives true.
		    _TargetIsPage = !((Scalar)AssociatedContext.GetEntry("target-is-page")).Value.Equals("False");
		    // This is an unboxing cast, so the stored value must be a boxed Guid or
		    // InvalidCastException is thrown.
		    _TargetPagePackageId = (Guid) ((Scalar) AssociatedContext.GetEntry("target-page-id")).Value;
		}

		/// <summary>
		/// The name of this object type, as specified in the type file.
		/// </summary>
		///<seealso cref="SharedPersistence.SharedPersistence"/>
        [ComVisible(true)]
        public override string TypeName
		{
            [ComVisible(true)]
            get{ return "Quaratia:InteractionTarget"; }
		}

        /// <summary>
        /// The location of this target in string format. Commonly a URL for a
        /// website. 
        /// </summary>
        [ComVisible(true)]
        public string Hyperlink
        {
            [ComVisible(true)]
            get { return _Hyperlink; }
            [ComVisible(true)]
            set
            {
                _Hyperlink = value;
                // This fires on every set, even when the value is unchanged. Of this class's
                // setters, only this one raises TargetUpdated.
                OnTargetUpdated(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Set to indicate if the target is page within the design document, or is an
        /// external hyperlink.
        /// </summary>
        [ComVisible(true)]
        public bool TargetIsPage
        {
            [ComVisible(true)]
            get { return _TargetIsPage; }
            [ComVisible(true)]
            set { _TargetIsPage = value; }
        }

        /// <summary>
        /// Returns the page Id for the current target
        /// </summary>
        /// <param name="link">
        /// The associated hyperlink.
        /// </param>
        /// <returns>The target's page package Id</returns>
        [ComVisible(true)]
        public Guid GetPageId(string link)
        {
            // The link argument is ignored, and the result is whatever was set through
            // TargetPagePackageId or read in LoadObjectData.
            return _TargetPagePackageId;
        }

        /// <summary>
        /// Gets the set package ID for the target, used when loading up a document.
        /// </summary>
        [ComVisible(true)]
        public Guid TargetPagePackageId
        {
            [ComVisible(true)]
            get { return this._TargetPagePackageId; }
            [ComVisible(true)]
            set { this._TargetPagePackageId = value; }
        }

        /// <summary>
        /// Gets the name of the target page, which is always empty.
        /// </summary>
        [ComVisible(true)]
        public string GetPageName()
        {
            return "";
        }

        /// <summary>
        /// The string to display the hyperlink
        /// </summary>
        [ComVisible(true)]
        public string HyperlinkDisplay
        {
            [ComVisible(true)]
            get
            {
                if (_TargetIsPage)
                {
                    // GetPageName always returns "", so page targets always display as an empty
                    // string.
                    return GetPageName();
                }
                else
                {
                    return Hyperlink;
                }
            }
        }
        
        /// <summary>
        /// Gets the hyperlink used in the prototype, which is always empty.
        /// </summary>
        [ComVisible(true)]
        public string GetHyperlinkForPrototype(Hashtable pageIdToUniquePageName)
        {
            // The table argument is never read, and the result is "" for every target.
            return "";
        }
	}

	#endregion

	/// <summary>
	/// Represents a user-initiated event that can occur on a diagram object.
	/// </summary>
    internal class InteractionEvent : PersistableObject
	{
		private InteractionEventType _EventType;

		internal InteractionEvent(PersistableDocument doc) : base(doc)
		{
			
		}

		internal InteractionEvent(PersistableDocument doc, Guid id) : base(doc, id)
		{}

        /// <summary>
        /// Sets or returns the current event type.
        /// </summary>
        [ComVisible(true)]
        public InteractionEventType EventType
        {
            [ComVisible(true)]
            get { return this._EventType; }
            [ComVisible(true)]
            set { this._EventType = value; }
        }

        /// <summary>
        /// Gets the serialized string representation of the current event type.
        /// </summary>
        [ComVisible(true)]
        public string EventTypeString
        {
            [ComVisible(true)]
            get {
                // Enum values with no case here fall through to the empty string below.
                switch (this.EventType)
                {
                    case InteractionEventType.OnClick:
                        return "OnClick";
                    case InteractionEventType.OnMouseOver:
                        return "OnMouseOver";
                    case InteractionEventType.OnMouseOut:
                        return "OnMouseOut";
                    case InteractionEventType.OnSelect:
                        return "OnSelect";
                }

                return "";
            }
        }

		/// <summary>
		/// Saves the unique data of this object.
		/// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
		{
			// The event type is stored as its underlying int, so renumbering InteractionEventType
			// members changes what existing files load as.
			AssociatedContext.SaveEntry("event-type", new Scalar((int) _EventType, AssociatedContext.DocumentContext));
		}

		/// <summary>
		/// Loads the unique data of this object.
		/// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
		{
			// The cast does not check the int against the defined members, so an unknown number
			// loads as is and EventTypeString gives "" for it.
			_EventType = (InteractionEventType) (int) ((Scalar) AssociatedContext.GetEntry("event-type")).Value;
		}

		/// <summary>
		/// The name of this object type, as specified in the type file.
		/// </summary>
		///<seealso cref="SharedPersistence.SharedPersistence"/>
        [ComVisible(true)]
        public override string TypeName
		{
            [ComVisible(true)]
            get{ return "Quaratia:InteractionEvent"; }
		}

	}
}
