/*
 * Wraps a document-model interaction event for the public document API and reads each property
 * from the wrapped InteractionEvent when it is asked for. The event keeps a reference to the
 * interaction that owns it, because the readable description comes from that interaction's tree
 * map and not from the event alone.
 */
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Interaction;
using Quaratia.Document.Widgets;
using Quaratia.Document.Utils;

namespace Quaratia.Document
{
    public class RPEvent : RPObject
    {
        private RPInteraction _ParentInteraction;

        internal RPEvent(InteractionEvent e, RPInteraction i) : base (e)
        {
            _ParentInteraction = i;
        }

        /// <summary>
        /// Maps the model's event type onto a smaller public set. OnChange and OnSelect both become
        /// OnChange, and any model type without a case here falls out of the switch and returns
        /// Other.
        /// </summary>
        public RPEventType EventType
        {get {
                InteractionEvent ie = this.GetObjectTypedAs<InteractionEvent>();
                InteractionEventType type = ie.EventType;
                switch (type)
                {
                    case InteractionEventType.OnClick:
                        return RPEventType.OnClick;
                    case InteractionEventType.OnMouseOver:
                        return RPEventType.OnMouseOver;
                    case InteractionEventType.OnMouseOut:
                        return RPEventType.OnMouseOut;
                    case InteractionEventType.OnChange:
                    case InteractionEventType.OnSelect:
                        return RPEventType.OnChange;
                    case InteractionEventType.OnPageLoad:
                        return RPEventType.OnPageLoad;
                    case InteractionEventType.OnKeyUp:
                        return RPEventType.OnKeyUp;
                    case InteractionEventType.Raised:
                        return RPEventType.Raised;
                }
                return RPEventType.Other;
        }}

        public string EventName
        { get {
                InteractionEvent ie = this.GetObjectTypedAs<InteractionEvent>();
                return ie.EventTypeString;
        }}

        public string EventDescription
        {get {
                InteractionEvent ie = this.GetObjectTypedAs<InteractionEvent>();
                // The description is built by the tree map of the interaction passed in at
                // construction, and the event is handed to it as the subject.
                InteractionTreeMap itmap = _ParentInteraction.GetObjectTypedAs<InteractionTreeMap>();
                return itmap.GetFullEventDescription(ie);
        }}
    }
}
