/*
 * Keeps an interaction tree in three levels: the root's children hold events, each event node's
 * children hold cases, and each case node's children hold actions, as the casts and parent walks
 * below assume. Lookup methods walk these levels through GetNodeFromObject and GetObjectFromNode
 * to find events by type or ids, and to find cases and actions; the description methods build
 * display text from the same walk. Each event, case and action that is attached through
 * AssignObjectToNode or loaded through LoadSaveable gets a back-reference to this map. Loading
 * runs in two phases: LoadObjectData reads the saved version and sets conversion flags, then
 * OnLoadComplete rewrites older on-load actions in the tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;

namespace Quaratia.DocumentModel {

    public class InteractionTreeMap : TreeMap {

        /// <summary>
        /// Held and returned as is; within this class only Copy reads it, and it gives the copy the
        /// same reference.
        /// </summary>
        private PersistableObject _InteractionObject;
        /// <summary>
        /// Both flags are set by LoadObjectData and read by OnLoadComplete. The first asks for
        /// moving an on-load variable action to the front of its case, and the second asks for
        /// replacing such actions with expression actions. Both can be true for the same load, in
        /// which case the move runs first.
        /// </summary>
        bool _ConvertBetaOnLoadAction = false;
        bool _ConvertOnLoadToExpr = false;

        public InteractionTreeMap(PackageObject owner) : base(owner) {}

        public InteractionTreeMap(PackageObject owner, Guid id) : base(owner, id) {}

        [System.Runtime.InteropServices.ComVisible(true)]
        public PersistableObject InteractionObject {
            get {
                return _InteractionObject;
            }
            set {
                _InteractionObject = value;
            }
        }

        /// <summary>
        /// After the base class links the object to the node, an event, case or action gets its
        /// InteractionMap set to this map; other objects are left untouched.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override void AssignObjectToNode(Node node, object obj) {
            base.AssignObjectToNode(node, obj);
            SetInteractionMapOnObject(obj);
        }
        
        /// <summary>
        /// The base copy supplies the new map and the map from old ids to new ids. Each source
        /// event that holds a MasterContainingRaisedEvent is found in the copy by translating its
        /// id through that map, and the copied event is given the same master reference. The lookup
        /// holds only copied events whose MasterContainingRaisedEventId is not empty.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override PersistableObject Copy(PackageObject newOwner, out Dictionary<Guid, Guid> oldIdsToNewIds) {
            InteractionTreeMap newTreeMap = (InteractionTreeMap)base.Copy(newOwner, out oldIdsToNewIds);
            newTreeMap.InteractionObject = InteractionObject;

            var events = GetEvents();
            var eventsWithRaisedMaster = events.Where(
                e => e.MasterContainingRaisedEvent != null).ToList();

            var newEvents = newTreeMap.GetEvents();
            var newEventsWithRaisedMasterIds = newEvents.Where(
                e => e.MasterContainingRaisedEventId != Guid.Empty);
            var newEventsIdLookup =
                newEventsWithRaisedMasterIds.Select(
                    e => new KeyValuePair<Guid, InteractionEvent>(e.UniqueIdentifier,
                        e)).ToDictionary();

            // The source event's id is first translated to its new id, and that id then picks the
            // copied event from newEventsIdLookup.
            foreach (var eventA in eventsWithRaisedMaster) {
                var newEvent =
                    newEventsIdLookup[
                        oldIdsToNewIds[
                            eventA.UniqueIdentifier]];
                newEvent.MasterContainingRaisedEvent =
                    eventA.MasterContainingRaisedEvent;
                }

            return newTreeMap;
        }
        
        /// <summary>
        /// Keeps the back-reference from a node's object to the map that holds it; called both when
        /// an object is assigned and when one is loaded.
        /// </summary>
        private void SetInteractionMapOnObject(object obj) {
            if (obj is InteractionEvent) ((InteractionEvent)obj).InteractionMap = this; 
            else if (obj is InteractionCase) ((InteractionCase)obj).InteractionMap = this;
            else if (obj is InteractionAction) ((InteractionAction)obj).InteractionMap = this;
        }

        /// <summary>
        /// Scans only the direct children of the case's node and compares TypeName by string
        /// equality; returns false for a case not in this map or a case with no children.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool CaseContainsActionType(InteractionCase icase, string actionType) {

            Node caseNode = GetNodeFromObject(icase);
            if (caseNode != null && !caseNode.IsLeafNode) {
                Node[] children = caseNode.Children;
                foreach (Node child in children) {
                    object obj = GetObjectFromNode(child);
                    if (obj is InteractionAction) {
                        InteractionAction action = (InteractionAction)obj;
                        if (action.TypeName.Equals(actionType)) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first child action whose TypeName matches, or null when the case is absent,
        /// childless or has no match.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public InteractionAction GetAction(InteractionCase icase, string actionType) {
            Node caseNode = GetNodeFromObject(icase);
            if (caseNode != null && !caseNode.IsLeafNode) {
                Node[] children = caseNode.Children;
                foreach (Node child in children) {
                    object obj = GetObjectFromNode(child);
                    InteractionAction action = obj as InteractionAction;
                    if (action != null && action.TypeName.Equals(actionType)) return action;
                }
            }

            return null;
        }

        /// <summary>
        /// actionIndex is a position among all children of the case node; if the child there is not
        /// an action, null is returned instead of searching further. An index equal to or past the
        /// child count also yields null.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public InteractionAction GetAction(InteractionCase icase, int actionIndex) {
            Node caseNode = GetNodeFromObject(icase);
            if (caseNode != null && (!caseNode.IsLeafNode) && actionIndex < caseNode.Children.Length) {
                Node actionNode = caseNode.Children[actionIndex];
                object obj = GetObjectFromNode(actionNode);
                InteractionAction action = obj as InteractionAction;
                return action;
            }

            return null;
        }

        /// <summary>
        /// An event with no cases does not count, so a map holding only events reports empty. The
        /// loop stops at the first event with at least one case.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsEmpty() {
            InteractionEvent[] events = GetEvents();
            for (int i = 0; i < events.Length; i++) {
                InteractionEvent ie = events[i];
                if (GetCases(ie).Count > 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Every child of the root is cast to InteractionEvent, so the root must hold only events;
        /// returns an empty array when the root has no children.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public InteractionEvent[] GetEvents() {
            ArrayList eventsList = new ArrayList();

            if (!Tree.IsLeafNode) {
                Node[] children = Tree.Children;
                foreach (Node node in children) {
                    InteractionEvent ie = (InteractionEvent)GetObjectFromNode(node);
                    eventsList.Add(ie);
                }
            }

            return (InteractionEvent[])eventsList.ToArray(typeof(InteractionEvent));
        }

        /// <summary>
        /// For event types other than Raised, the first event of that type is returned and both ids
        /// are ignored. A Raised event matches only when MasterContainingRaisedEventId and
        /// RaisedEventInfoId both equal the arguments, which default to Guid.Empty; for example, a
        /// Raised lookup that passes only the master id matches only an event whose raised event
        /// info id is empty.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public InteractionEvent GetEvent(InteractionEventType eventType,
            Guid masterPackageId = new Guid(),
            Guid raisedEventId = new Guid()) {

            if (Tree.IsLeafNode) return null;
            var children = Tree.Children;
            foreach (var node in children) {
                var ie = (InteractionEvent)GetObjectFromNode(node);
                if (ie.EventType != eventType) continue;
                if (ie.EventType == InteractionEventType.Raised) {
                    var masterGuid = ie.MasterContainingRaisedEventId;
                    if (masterGuid.Equals(masterPackageId)) {
                        var raisedGuid = ie.RaisedEventInfoId;
                        if (raisedGuid.Equals(raisedEventId)) return ie;
                    }
                } else return ie;
            }
            return null;
        }

        /// <summary>
        /// Same matching as the Raised branch of GetEvent, but returns the event's node instead of
        /// the event.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public Node GetRaisedEventNode(Guid masterPackageId,
            Guid raisedEventId) {

            if (Tree.IsLeafNode) return null;
            var children = Tree.Children;
            foreach (var node in children) {
                var ie = (InteractionEvent)GetObjectFromNode(node);
                if (ie.EventType != InteractionEventType.Raised) continue;
                var masterGuid = ie.MasterContainingRaisedEventId;
                if (masterGuid.Equals(masterPackageId)) {
                    var raisedGuid = ie.RaisedEventInfoId;
                    if (raisedGuid.Equals(raisedEventId)) return node;
                }
            }
            return null;
        }

        /// <summary>
        /// An action node climbs two levels and a case node one level to reach its event. The
        /// result is true when any case of that event has a non-null Condition. It is false for an
        /// event whose cases are all unconditional, for an event with no cases, or when the reached
        /// node holds no event.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsAssociatedEventSimulating(Node n) {
            object obj = GetObjectFromNode(n);

            if (obj is InteractionCase) n = n.ParentNode;
            if (obj is InteractionAction) n = n.ParentNode.ParentNode;

            InteractionEvent ie = (GetObjectFromNode(n) as InteractionEvent);
            if (ie != null) {
                IEnumerator icases = GetCases(ie).GetEnumerator();
                while (icases.MoveNext()) {
                    InteractionCase icase = (InteractionCase)icases.Current;
                    if (icase.Condition != null) return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Uses GetEventNode, so for a type shared by several events, such as Raised, only the
        /// first event's cases are returned. Children that are not cases are skipped.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public ArrayList GetCases(InteractionEventType eventType) {
            ArrayList caseList = new ArrayList();

            Node eventNode = GetEventNode(eventType);
            if (eventNode != null && !eventNode.IsLeafNode) {
                Node[] children = eventNode.Children;
                foreach (Node child in children) {
                    object obj = GetObjectFromNode(child);
                    InteractionCase icase = obj as InteractionCase;
                    if (icase != null) caseList.Add(icase);
                }
            }

            return caseList;
        }

        /// <summary>
        /// Finds cases through the event's own node, so it works for any one of several events
        /// sharing a type.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public ArrayList GetCases(InteractionEvent ie) {
            ArrayList caseList = new ArrayList();

            Node eventNode = GetNodeFromObject(ie);
            if (eventNode != null && !eventNode.IsLeafNode) {
                Node[] children = eventNode.Children;
                foreach (Node child in children) {
                    object obj = GetObjectFromNode(child);
                    InteractionCase icase = obj as InteractionCase;
                    if (icase != null) caseList.Add(icase);
                }
            }

            return caseList;
        }

        /// <summary>
        /// Searches linearly through every event's cases by UniqueIdentifier and returns null when
        /// no case matches.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public InteractionCase GetCaseFromId(Guid id) {
            InteractionEvent[] events = GetEvents();
            foreach (InteractionEvent ic in events) {
                ArrayList arrayListCases = this.GetCases(ic);
                foreach (InteractionCase icase in arrayListCases) {
                    Guid nodeId = icase.UniqueIdentifier;
                    if (nodeId.Equals(id)) return icase;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change the tree while iterating the
        /// result, as OnLoadComplete does.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public ArrayList GetActions(InteractionCase icase) {
            ArrayList actionList = new ArrayList();

            Node actionNode = GetNodeFromObject(icase);
            if (actionNode != null && !actionNode.IsLeafNode) {
                Node[] children = actionNode.Children;
                foreach (Node child in children) {
                    object obj = GetObjectFromNode(child);
                    InteractionAction action = obj as InteractionAction;
                    if (action != null) actionList.Add(action);
                }
            }

            return actionList;
        }


        /// <summary>
        /// Returns the first root child whose event has the given type, regardless of raised-event
        /// ids.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public Node GetEventNode(InteractionEventType eventType) {

            if (Tree.IsLeafNode) return null;

            Node[] children = Tree.Children;
            foreach (Node child in children) {
                InteractionEvent ieventchild = (InteractionEvent)GetObjectFromNode(child);
                if (ieventchild.EventType == eventType) return child;
            }

            return null;
        }
        
        /// <summary>
        /// Only a case can be renamed, by storing the name as its Description; events and actions
        /// ignore the name.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override void SetNodeName(Node node, string name) {
            object c = GetObjectFromNode(node);
            if (c is InteractionEvent || c is InteractionAction) return;
            else if (c is InteractionCase) {
                InteractionCase icase = (InteractionCase)c;
                icase.Description = name;
            }
        }

        /// <summary>
        /// Cases go through GetCaseFullDescription without verbose text, so a case's shown name
        /// includes If or Else wording whenever its event has conditions. Unknown objects give an
        /// empty string.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override string GetNodeName(Node node) {
            object c = GetObjectFromNode(node);

            if (c is InteractionEvent) {
                InteractionEvent ie = (InteractionEvent)c;
                return ie.EventTypeString;
            } else if (c is InteractionCase) {
                InteractionCase icase = (InteractionCase)c;
                return GetCaseFullDescription(icase, false);
            } else if (c is InteractionAction) {
                InteractionAction action = (InteractionAction)c;
                return action.Description;
            } else {
                return "";
            }
        }

        /// <summary>
        /// A case counts as first when its node sits at index 0 among its event's children.
        /// </summary>
        bool IsFirstCaseInEvent(InteractionCase icase) {
            Node caseNode = GetNodeFromObject(icase);
            if (caseNode.IndexInParent == 0) return true;
            return false;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetCaseFullDescription(InteractionCase icase, bool verbose) {
            return GetCaseFullDescription(icase, verbose, false);
        }
        
        /// <summary>
        /// When no case of the event has a condition, the bare Description is returned. Otherwise
        /// an unconditional case gets an If True or Else If True suffix on a new line, and a
        /// conditional case gets its condition text, with Else for a case that neither starts a new
        /// if group nor sits first. For example, a second case with Description "B", a condition
        /// described as "x &gt; 1" and IsNewIfGroup false gives "B\n (Else x &gt; 1)" with the
        /// localized text unchanged.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetCaseFullDescription(InteractionCase icase, bool verbose, bool withBreaks) {
            if (IsAssociatedEventSimulating(GetNodeFromObject(icase))) {
                string desc = icase.Description;
                if (icase.Condition == null) {
                    if (icase.IsNewIfGroup || IsFirstCaseInEvent(icase)) {
                        return desc + "\n" + Local.GetString(" (If True)");
                    } else {
                        return desc + "\n" + Local.GetString(" (Else If True)");
                    }
                } else {
                    // An empty description drops the line break and the parentheses, leaving only
                    // the condition text, prefixed by Else when the case continues a group.
                    if (desc.Length > 0) {
                        if (icase.IsNewIfGroup || IsFirstCaseInEvent(icase))
                            return desc +
                                "\n (" + icase.GetFullConditionDescription(verbose, withBreaks) + ")";
                        else
                            return desc + "\n" +
                                Local.GetString(" (Else ") + icase.GetFullConditionDescription(verbose, withBreaks) + ")";

                    } else {
                        if (icase.IsNewIfGroup || IsFirstCaseInEvent(icase)) {
                            return icase.GetFullConditionDescription(verbose, withBreaks);
                        } else {
                            return Local.GetString("Else ") + icase.GetFullConditionDescription(verbose, withBreaks);
                        }
                    }
                }
            } else return icase.Description;
        }

        /// <summary>
        /// Uses a newline as the line separator.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetFullEventDescription(InteractionEvent ie) {
            return GetFullEventDescription(ie, "\n");
        }

        /// <summary>
        /// Writes the event type and a colon, then each case indented two spaces and followed by a
        /// colon, then each of its actions indented four spaces; every line ends in crString.
        /// Expression actions show FullDescription and other actions show Description. An event
        /// with no cases gives an empty string.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetFullEventDescription(InteractionEvent ie, string crString) {
            string desc = "";
            ArrayList cases = GetCases(ie);
            if (cases.Count > 0) {
                desc = desc + ie.EventTypeString + Local.GetString(":") + crString;
                IEnumerator icases = cases.GetEnumerator();
                while (icases.MoveNext()) {
                    InteractionCase icase = (InteractionCase)icases.Current;
                    desc = desc + Local.GetString("  ") + GetCaseFullDescription(icase, true) + Local.GetString(":") + crString;
                    ArrayList actions = GetActions(icase);
                    IEnumerator iactions = actions.GetEnumerator();
                    while (iactions.MoveNext()) {
                        InteractionAction action = (InteractionAction)iactions.Current;
                        if (action is InteractionExprAction) {
                            desc = desc + Local.GetString("    ") + ((InteractionExprAction)action).FullDescription + crString;
                        } else {
                            desc = desc + "    " + action.Description + crString;
                        }
                    }
                }
            }
            // The trailing separator is cut off. With "\n" one character is removed; otherwise the
            // length of crString is removed, but only when the text is longer than crString. For
            // example, with "<br>" the text "Ev:<br>" becomes "Ev:".
            if (crString.Equals("\n")) {
                if (desc.Length > 0) return desc.Substring(0, desc.Length - 1);
                return desc;
            } else {
                if (desc.Length > crString.Length) return desc.Substring(0, desc.Length - crString.Length);
                return desc;
            }
        }

        /// <summary>
        /// Joins each event's description with crString and trims the last separator the same way
        /// as GetFullEventDescription. An event without cases still adds a separator, which gives
        /// an empty line.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetFullTreeMapDescription(string crString) {
            string desc = "";
            InteractionEvent[] events = GetEvents();
            foreach (InteractionEvent ie in events) {
                desc = desc + GetFullEventDescription(ie, crString) + crString;
            }
            if (crString.Equals("\n")) {
                if (desc.Length > 0) return desc.Substring(0, desc.Length - 1);
                return desc;
            } else {
                if (desc.Length > crString.Length) return desc.Substring(0, desc.Length - crString.Length);
                return desc;
            }
        }

        /// <summary>
        /// Newline-separated form of the full description.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetFullTreeMapDescription() {
            return GetFullTreeMapDescription("\n");
        }
        
        /// <summary>
        /// Unlike GetNodeName, cases show only their Description, without If or Else wording.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override string GetNodeNameSimple(Node node) {
            object c = GetObjectFromNode(node);

            if (c is InteractionEvent) {
                InteractionEvent ie = (InteractionEvent)c;
                return ie.EventTypeString;
            } else if (c is InteractionCase) {
                InteractionCase icase = (InteractionCase)c;
                return icase.Description;
            } else if (c is InteractionAction) {
                InteractionAction action = (InteractionAction)c;
                return action.Description;
            } else {
                return "";
            }
        }

        /// <summary>
        /// Saves the node's object as an InternalObjectReference to it instead of its contents, so
        /// the data must be a PersistableObject.
        /// </summary>
        protected override Saveable GetSaveable(object data) {
            return new InternalObjectReference((PersistableObject)data);
        }

        /// <summary>
        /// Resolves the stored reference and sets the object's InteractionMap to this map before
        /// returning it.
        /// </summary>
        protected override object LoadSaveable(Saveable savedData) {
            object idata = ((InternalObjectReference)savedData).ReferredObject;
            SetInteractionMapOnObject(idata);
            return idata;
        }

        /// <summary>
        /// Events are named by their type text and cases by their Description. A case with a null
        /// Description gets a unique name built from the localized "Case" that is not in
        /// existingNames. Other objects fall back to the base naming.
        /// </summary>
        protected override string GetNewName(Node node, object obj, Quaratia.Linq.Collections.AxSet<string> existingNames) {
            if (obj is InteractionEvent) return ((InteractionEvent)obj).EventTypeString;
            if (obj is InteractionCase) {
                InteractionCase ic = obj as InteractionCase;
                return ic.Description ?? TreeMap.GetUniqueName(Local.GetString("Case"), existingNames);
            }
            return base.GetNewName(node, obj, existingNames);
        }

        /// <summary>
        /// Always false here; subclasses may override it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual bool CanRename(Node node) {
            return false;
        }
        
        /// <summary>
        /// Every node's object must be a PersistableObject, and its UniqueIdentifier serves as the
        /// node's id.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override Guid GetObjectAsGuidFromNode(Node node) {
            return ((PersistableObject)GetObjectFromNode(node)).UniqueIdentifier;
        }

        /// <summary>
        /// Cases may be dropped only on an event, and actions only on a case. A drop on an action,
        /// on any other node, or on null is refused. A drop is also refused when
        /// IsDescendantOf(dropNode, dragging) holds or when the target is a dragged node itself.
        /// One invalid dragged node rejects the whole drop, while an empty drag list returns true
        /// for any target that is not an action.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override bool CanDrop(ArrayList dragNodes, Node dropNode) {
			if (dropNode == null) return false;
			Guid dropNodeGuid = GetObjectAsGuidFromNode(dropNode);

            object dropNodeObject = GetObjectFromNode(dropNode);
            if (dropNodeObject is InteractionAction) return false;
            var dropIsCase = dropNodeObject is InteractionCase;
            var dropIsEvent = dropNodeObject is InteractionEvent;

			foreach (Node dragging in dragNodes) {
                Guid draggingGuid = GetObjectAsGuidFromNode(dragging);
                object draggingObject = GetObjectFromNode(dragging); 
                
                if (dropIsEvent) {
                    if (!(draggingObject is InteractionCase))
                        return false;
                } else if (dropIsCase) {
                    if (!(draggingObject is InteractionAction))
                        return false;
                } else {
                    return false;
                }
                
				if (IsDescendantOf(dropNode, dragging)) return false;
				if (dropNodeGuid == draggingGuid) return false;
			}
			return true;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName {
            get {
                return "Quaratia:InteractionTreeMap";
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData() {
            base.LoadObjectData();

            var cariVersion = AssociatedContext.PackageContext.SavedVersion;

            if (cariVersion == new Version(4, 2, 0, 566)) {
                _ConvertBetaOnLoadAction = true;
            } 
            if (cariVersion < new Version(4, 5, 0, 0)) {
                _ConvertOnLoadToExpr = true;
            }
        }

        protected override void OnLoadComplete(EventArgs e) {
            base.OnLoadComplete(e);

            // In each case, the first InteractionOnLoadVariableAction is moved to index 0 of that
            // case; nothing moves if it is already there. The break stops after that first action,
            // so later on-load actions keep their places.
            if (_ConvertBetaOnLoadAction) {
                var events = GetEvents();
                foreach (var ev in events) {
                    // Each event's own cases are walked, so events sharing a type, such as Raised
                    // events, are each converted.
                    var cases = GetCases(ev);
                    foreach (InteractionCase icase in cases) {
                        var actions = GetActions(icase);
                        foreach (InteractionAction action in actions) {
                            if (action is InteractionOnLoadVariableAction) {
                                var node = GetNodeFromObject(action);
                                if(node.IndexInParent == 0) break;

                                GetNodeFromObject(action).MoveNode(GetNodeFromObject(icase), 0);
                                break;
                            }
                        }
                    }
                }
            }

            // In each case, the first InteractionOnLoadVariableAction is replaced at the same
            // index by an expression action. Its block calls SetGlobalVariableValue, passing the
            // global variable named by the localized "OnLoadVariable" and the old action's
            // StringValue as a string literal. The break limits this to one replacement per case.
            if (_ConvertOnLoadToExpr) {
                var events = GetEvents();
                foreach(var ev in events) {
                    var cases = GetCases(ev);
                    foreach(InteractionCase icase in cases) {
                        var actions = GetActions(icase);
                        foreach(InteractionAction action in actions) {
                            if(action is InteractionOnLoadVariableAction) {
                                var node = GetNodeFromObject(action);
                                var action2 = action as InteractionOnLoadVariableAction;
                                var newAction = new InteractionExprAction(Owner);
                                var globVar = 
                                    ParentDocument.GlobalVariableSet.GetGlobalVariableByName(
                                        Quaratia.International.Local.GetString("OnLoadVariable"));
                                // The global variable is created on first need and then found by
                                // name in every later conversion, so all converted actions write
                                // the same variable.
                                if(globVar == null)
                                    globVar =
                                    ParentDocument.GlobalVariableSet.
                                        AddGlobalVariable(Local.GetString("OnLoadVariable"));
                                var block = new Quaratia.DocumentModel.Expressions.Block(Owner);
                                block.AddSubExpression(new Quaratia.DocumentModel.Expressions.FCall(Owner,
                                    "SetGlobalVariableValue",
                                    new Quaratia.DocumentModel.Expressions.GlobalVariableLiteral(Owner,
                                        globVar), 
                                    new Quaratia.DocumentModel.Expressions.StringLiteral(Owner, 
                                        action2.StringValue, null)));
                                newAction.Action = block;
                                // The index is read before RemoveNode so that AddNode can place
                                // the new action at the old position.
                                int index = node.IndexInParent;
                                RemoveNode(node);
                                AddNode(null, GetNodeFromObject(icase), index, newAction);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
