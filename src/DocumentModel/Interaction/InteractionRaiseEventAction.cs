/*
 * Raises one or more events, held as a list of event-info ids that are resolved against the owning
 * master only when text is built. Add and remove calls raise the action-changed notification.
 * Saving writes the ids as an ordered list of scalars. Loading replaces the in-memory list with
 * what was saved. After load completes, an action whose owner is not a master takes its node out
 * of the interaction map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.DocumentModel.Objects;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    internal class InteractionRaiseEventAction:InteractionAction
    {
        public InteractionRaiseEventAction(PackageObject owner)
            : base(owner)
        {

        }
        public InteractionRaiseEventAction(PackageObject owner, Guid id)
            : base(owner, id)
        {

        }

        /// <summary>
        /// Order is kept and duplicates are allowed, so adding the same id twice lists its event
        /// name twice in EventText.
        /// </summary>
        private List<Guid> _RaisedEventInfoIds = new List<Guid>();

        [ComVisible(true)]
        public List<Guid> RaisedEventInfoIds
        {
            [ComVisible(true)]
            get { return _RaisedEventInfoIds; }
            [ComVisible(true)]
            set { _RaisedEventInfoIds = value; }
        }
        [ComVisible(true)]
        public override string Description
        {
            [ComVisible(true)]
            get { return Local.GetString("Raise ") + EventText; }
        }
        [ComVisible(true)]
        public void AddRaisedEventInfoId(Guid infoId)
        {
            _RaisedEventInfoIds.Add(infoId);
            // Notifies on every call, including repeated ids.
            OnActionChanged(EventArgs.Empty);
        }

        [ComVisible(true)]
        public void RemoveRaisedEventInfoId(Guid infoId)
        {
            _RaisedEventInfoIds.Remove(infoId);
            // List.Remove deletes only the first match and does nothing if the id is absent, yet
            // the change notification is still raised.
            OnActionChanged(EventArgs.Empty);
        }

        [ComVisible(true)]
        public bool ContainsRaisedEventInfoId(Guid infoId)
        {
            return _RaisedEventInfoIds.Contains(infoId);
        }

        [ComVisible(true)]
        public string EventText
        {
            [ComVisible(true)]
            get
            {
                // Ids whose info the master cannot resolve are skipped, and the separator is added
                // only between resolved names. For example, ids A, B and C where B does not
                // resolve give "A, C". If none resolve, or the list is empty, the result is the
                // localized "Event".
                var infoString = "";
                var first = true;
                foreach (var iId in _RaisedEventInfoIds)
                {
                    var info = ((Master) Owner).GetRaisedEventInfo(iId);
                    if (info != null)
                    {
                        if (!first)
                        {
                            infoString += ", ";
                        }
                        infoString += info.Name;
                        first = false;
                    }
                }
                if (infoString.Length > 0)
                {
                    return infoString;
                }
                return Local.GetString("Event");
            }
        }

        [ComVisible(true)]
        public override string EditorText
        {
            [ComVisible(true)]
            get { return string.Format(Local.GetString("Raise {0}"), "<a>Event</a>");}
        }
       
        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionRaiseEventAction"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            var eventIdsList = new OrderedList();
            // The list is registered under its key first and then filled with one scalar per id,
            // in list order.
            AssociatedContext.SaveEntry("raised-event-id-list", eventIdsList);
            foreach (var id in _RaisedEventInfoIds)
            {
                eventIdsList.SaveEntry(new Scalar(id));
            }
        }
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var eventIdsList = (OrderedList) AssociatedContext.GetEntry("raised-event-id-list");
            // Clears first so that a repeated load replaces the ids instead of appending to them.
            _RaisedEventInfoIds.Clear();
            foreach(var item in eventIdsList)
            {
                var id = (Scalar) item;
                // Each scalar's value is turned back into a Guid by parsing its string form.
                _RaisedEventInfoIds.Add(new Guid(id.Value.ToString()));
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // Once base loading is done, an action whose owner is not a master is removed from the
            // interaction map.
            if (!(Owner is Master))
            {
                var node = InteractionMap.GetNodeFromObject(this);
                InteractionMap.RemoveNode(node);
            }
        }
    }
}
