/*
 * Maps a document tree onto interaction objects in three levels: top-level nodes hold
 * InteractionEvent objects, their children hold InteractionCase objects, and the children of those
 * hold InteractionAction objects. Each lookup walks one level of Children, using the base
 * GetNodeFromObject and GetObjectFromNode calls. Events are matched by EventType and actions by
 * TypeName. Each node's object is persisted as an ObjectReference and loaded back as the referred
 * object.
 */
using System;
using System.Runtime.Remoting;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using System.Web;
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal class InteractionTreeMap : TreeMap
	{
		public InteractionTreeMap(PersistableDocument doc) : base(doc)
		{
		}

		public InteractionTreeMap(PersistableDocument doc, Guid id) : base(doc, id)
		{
		}

		[ComVisible(true)]
		public bool CaseContainsActionType(InteractionCase icase, string actionType)
		{
			// When the case has no node, or its node has no children, the method returns false.
			Node root = this.GetNodeFromObject(icase);

			if(root != null && !root.IsLeafNode)
			{
				Node[] actions = root.Children;

				foreach(Node action in actions)
				{
					object o = this.GetObjectFromNode(action);
					// Children that map to other types are skipped. The TypeName comparison is
					// ordinal and case-sensitive, and the first match ends the search.
					if(o is InteractionAction)
					{
						InteractionAction ia = (InteractionAction)o;
						if(ia.TypeName.Equals(actionType))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		[ComVisible(true)]
		public InteractionAction GetAction(InteractionCase icase, string actionType)
		{
			// Walks the same way as CaseContainsActionType but returns the first matching action,
			// or null when there is none.
			Node root = this.GetNodeFromObject(icase);

			if(root != null && !root.IsLeafNode)
			{
				Node[] actions = root.Children;

				foreach(Node action in actions)
				{
					object o = this.GetObjectFromNode(action);
					InteractionAction ia = o as InteractionAction;
					if(ia != null && ia.TypeName.Equals(actionType))
					{
						return ia;
					}
				}
			}

			return null;
		}

		[ComVisible(true)]
		public InteractionEvent[] GetEvents()
		{
			ArrayList interactionEvents = new ArrayList();

			if(!this.Tree.IsLeafNode)
			{
				Node[] events = this.Tree.Children;

				foreach(Node eventNode in events)
				{
					// The cast requires every top-level node to map to an InteractionEvent; any
					// other object throws InvalidCastException.
					InteractionEvent ie = (InteractionEvent)this.GetObjectFromNode(eventNode);
					interactionEvents.Add(ie);
				}
			}

			return (InteractionEvent[])interactionEvents.ToArray(typeof(InteractionEvent));
		}

		[ComVisible(true)]
		public InteractionEvent GetEvent(InteractionEventType eventType)
		{
			// An empty tree, or an event type with no node, gives null. When several events share
			// one type, the first in child order wins.
			if(this.Tree.IsLeafNode)
			{
				return null;
			}

			Node[] events = this.Tree.Children;

			foreach(Node eventNode in events)
			{
				InteractionEvent ie = (InteractionEvent)this.GetObjectFromNode(eventNode);
				if(ie.EventType == eventType)
				{
					return ie;
				}
			}

			return null;
		}

		[ComVisible(true)]
		public ArrayList GetCases(InteractionEventType eventType)
		{
			ArrayList cases = new ArrayList();

			// An absent event type gives an empty list rather than null, and children that are not
			// cases are dropped.
			Node root = this.GetEventNode(eventType);

			if(root != null && !root.IsLeafNode)
			{
				Node[] caseNodes = root.Children;

				foreach(Node caseNode in caseNodes)
				{
					object o = this.GetObjectFromNode(caseNode);
					InteractionCase ic = o as InteractionCase;
					if(ic != null)
					{
						cases.Add(ic);
					}
				}
			}

			return cases;
		}

		[ComVisible(true)]
		public ArrayList GetActions(InteractionCase icase)
		{
			ArrayList actions = new ArrayList();

			Node root = this.GetNodeFromObject(icase);

			if(root != null && !root.IsLeafNode)
			{
				Node[] actionNodes = root.Children;

				foreach(Node actionNode in actionNodes)
				{
					object o = this.GetObjectFromNode(actionNode);
					InteractionAction ia = o as InteractionAction;
					if(ia != null)
					{
						actions.Add(ia);
					}
				}
			}

			return actions;
		}

		/// <summary>
		/// Returns the node rather than the event so that GetCases can walk its children. It uses
		/// the same first-match rule as GetEvent.
		/// </summary>
		[ComVisible(true)]
		public Node GetEventNode(InteractionEventType eventType)
		{
			if(this.Tree.IsLeafNode)
			{
				return null;
			}

			Node[] events = this.Tree.Children;

			foreach(Node eventNode in events)
			{
				InteractionEvent ie = (InteractionEvent)this.GetObjectFromNode(eventNode);
				if(ie.EventType == eventType)
				{
					return eventNode;
				}
			}

			return null;
		}

		protected override Saveable GetSaveable(object data, DocumentPersistenceContext docCtx)
		{
			// data must be a PersistableObject, or the cast throws.
			return new ObjectReference((PersistableObject)data, docCtx);
		}

		protected override object LoadSaveable(Saveable savedData)
		{
			// Expects the ObjectReference that GetSaveable produced.
			return ((ObjectReference)savedData).ReferredObject;
		}

		[ComVisible(true)]
		public override string GetNewName(Node node, object obj)
		{
			// Events are named after their event type, and every new case starts as "Default
			// Case".
			if(obj is InteractionEvent)
			{
				InteractionEvent ie = (InteractionEvent)obj;
				return InteractionEventTypeFunctions.GetString(ie.EventType);
			}
			else if(obj is InteractionCase)
			{
				return "Default Case";
			}
			else
			{
				return base.GetNewName (node, obj);
			}
		}

		[ComVisible(true)]
		public override bool CanRename(Node node)
		{
			// Only case nodes can be renamed.
			if(GetObjectFromNode(node) is InteractionCase)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		[ComVisible(true)]
		public override int GetCollapsedImageIndex(Node node)
		{
			// These indices match GetExpandedImageIndex, so a node's icon does not change when it
			// expands.
			object o = GetObjectFromNode(node);
			if(o is InteractionEvent)
			{
				return 3;
			}
			else if(o is InteractionCase)
			{
				return 4;
			}
			else if(o is InteractionAction)
			{
				return 5;
			}
			else
			{
				return base.GetCollapsedImageIndex (node);
			}
		}

		[ComVisible(true)]
		public override int GetExpandedImageIndex(Node node)
		{
			object o = GetObjectFromNode(node);
			if(o is InteractionEvent)
			{
				return 3;
			}
			else if(o is InteractionCase)
			{
				return 4;
			}
			else if(o is InteractionAction)
			{
				return 5;
			}
			else
			{
				return base.GetExpandedImageIndex (node);
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				return "Quaratia:InteractionTreeMap";
			}
		}
	}
}
