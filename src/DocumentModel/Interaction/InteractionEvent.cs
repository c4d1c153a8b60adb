/*
 * Persists one interaction event of a diagram object: its event type, the InteractionTreeMap of
 * action branches and, for raised events, the id of the raised-event info and the master that
 * defines it. EventTypeString turns the event type into a localized label. For Raised events it
 * looks the name up through the master's GetRaisedEventInfo instead. CommitObjectData and
 * LoadObjectData write and read three entries. When loading data saved at version 5.5 or later,
 * only the master's package id is restored, not the Master object.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;

using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    ///<summary>
    /// Represents an interaction event for a certain DiagramObject.
    /// 
    /// Contains a reference to the action branches (InteractionTreeMap).
    /// </summary>
	public class InteractionEvent : PersistableObject
    {
        private InteractionEventType _EventType;
        private InteractionTreeMap _InteractionMap;
        /// <summary>
        /// Stays Guid.Empty until a raised event is assigned or loaded; it is read only by
        /// GetRaisedName, which runs only for Raised events.
        /// </summary>
        private System.Guid _RaisedEventInfoId = System.Guid.Empty;
        /// <summary>
        /// Live master object; it can be null while _packageId still holds the master's id, as
        /// after loading data saved at version 5.5 or later.
        /// </summary>
        private Master _MasterContainingRaisedEvent;
        /// <summary>
        /// Package id of that master, exposed as MasterContainingRaisedEventId; the
        /// MasterContainingRaisedEvent setter keeps it in step whenever a non-null master is
        /// assigned.
        /// </summary>
        private Guid _packageId;

        ///<summary></summary>
        [ComVisible(true)]
        public Guid RaisedEventInfoId
        {
            get { return _RaisedEventInfoId; }
            set { _RaisedEventInfoId = value; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public Guid MasterContainingRaisedEventId
        {
            get { return _packageId; }
            set { _packageId = value; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public Master MasterContainingRaisedEvent
        {
            get { return _MasterContainingRaisedEvent; }
            set 
            { 
                _MasterContainingRaisedEvent = value;
                // Assigning null clears the object but leaves the stored id untouched, so
                // CommitObjectData can still save the id on its own.
                if (value != null)
                    MasterContainingRaisedEventId = value.PackageId;
            }
        }

        ///<summary></summary>
        public InteractionEvent(PackageObject owner) : base(owner)
        {
        }

        ///<summary></summary>
        public InteractionEvent(PackageObject owner, Guid id)
            : base(owner, id)
        {
		}

        ///<summary></summary>
        [ComVisible(true)]
        public InteractionTreeMap InteractionMap
        {
            get { return _InteractionMap; }
            set { _InteractionMap = value; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public InteractionEventType EventType
        {
            get { return _EventType; }
            set { _EventType = value; }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public string EventTypeString
        {
            get
            {
                InteractionEventType e = this.EventType;
                // Most cases map to a localized resource key named after the event; OnMouseOver
                // uses the "OnMouseEnter" key, Raised takes its name from the master, and any
                // other value gives an empty string.
                switch (e)
                {
                    case InteractionEventType.OnClick:
                        return Quaratia.International.Local.GetString("OnClick");
                    case InteractionEventType.OnMouseOver:
                        return Quaratia.International.Local.GetString("OnMouseEnter");
                    case InteractionEventType.OnMouseOut:
                        return Quaratia.International.Local.GetString("OnMouseOut");
                    case InteractionEventType.OnSelect:
                        return Quaratia.International.Local.GetString("OnSelect");
                    case InteractionEventType.OnPageLoad:
                        return Quaratia.International.Local.GetString("OnPageLoad");
                    case InteractionEventType.OnChange:
                        return Quaratia.International.Local.GetString("OnChange");
                    case InteractionEventType.OnKeyUp:
                        return Quaratia.International.Local.GetString("OnKeyUp");
                    case InteractionEventType.Raised:
                        return GetRaisedName();
                    case InteractionEventType.OnFocus:
                        return Quaratia.International.Local.GetString("OnFocus");
                    case InteractionEventType.OnLostFocus:
                        return Quaratia.International.Local.GetString("OnLostFocus");
                    case InteractionEventType.OnDragStart:
                        return Quaratia.International.Local.GetString("OnDragStart");
                    case InteractionEventType.OnDrag:
                        return Quaratia.International.Local.GetString("OnDrag");
                    case InteractionEventType.OnDragDrop:
                        return Quaratia.International.Local.GetString("OnDragDrop");
                    case InteractionEventType.OnMove:
                        return Quaratia.International.Local.GetString("OnMove");
                    case InteractionEventType.OnShow:
                        return Quaratia.International.Local.GetString("OnShow");
                    case InteractionEventType.OnHide:
                        return Quaratia.International.Local.GetString("OnHide");
                    case InteractionEventType.OnPanelStateChange:
                        return Quaratia.International.Local.GetString("OnPanelStateChange");
                    default:
                        return "";
                }
            }
        }

        private string GetRaisedName()
        {
            // Returns an empty string when no master object is set, which includes the state after
            // a 5.5 or later load where only the master's id is known.
            if (_MasterContainingRaisedEvent != null)
            {
                // The master resolves the info by the stored id; a null result also falls through
                // to the empty string.
                InteractionRaisedEventInfo eventInfo = this._MasterContainingRaisedEvent.GetRaisedEventInfo(_RaisedEventInfoId);

                if (eventInfo != null)
                {
                    return eventInfo.Name;
                }   
            }
            
            return "";            
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // All three entries are written for every event type, including Guid.Empty and a null
            // master for non-raised events. An event loaded with only the master's id saves that
            // id.
            AssociatedContext.SaveEntry("event-type", new Scalar((int)_EventType));
            // Uses a reference built from the id alone when the master object is missing but its
            // id is known; otherwise it wraps the master object, which may be null.
            AssociatedContext.SaveEntry("master-containing-raised-event", _MasterContainingRaisedEvent == null && _packageId != Guid.Empty
                ? new PackageReference(_packageId, "Quaratia:Master") : new PackageReference(_MasterContainingRaisedEvent));
            AssociatedContext.SaveEntry("raised-event-id", new Scalar(_RaisedEventInfoId));
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // The event type is stored as an int and must be present; the other entries are read
            // only when raised-event-id exists.
            _EventType = (InteractionEventType)(int)(((Scalar)AssociatedContext.GetEntry("event-type")).Value);
            
            // CommitObjectData always writes raised-event-id, so when it is absent both id fields
            // keep their defaults.
            if (AssociatedContext.GetEntry("raised-event-id") != null)
            {
                // The Guid is rebuilt from the scalar's string form.
                this._RaisedEventInfoId = new Guid(((Scalar)AssociatedContext.GetEntry("raised-event-id")).Value.ToString());

                // Data saved at version 5.5 or later holds a package reference, from which only
                // the id is taken; older data holds an object reference that resolves directly to
                // the Master.
                if(AssociatedContext.PackageContext.SavedVersion >= new Version(5,5))
                {
                    PackageReference reference = (PackageReference)AssociatedContext.GetEntry("master-containing-raised-event");
                    this.MasterContainingRaisedEventId = reference.ReferredPackageId;
                }
                else
                {
                    ObjectReference reference = (ObjectReference)AssociatedContext.GetEntry("master-containing-raised-event");
                    // Assigns the field, not the property, so _packageId is not filled from this
                    // master here.
                    this._MasterContainingRaisedEvent = (Master)reference.ReferredObject;
                }
            }
        }

        ///<summary></summary>
        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionEvent"; }
        }
    }
}
