using System;
using System.Collections;

using ADS = Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    /// <summary>
    /// Links a linking object to an ordered list of Target objects and persists both as object
    /// references. FirstTargetChanged fires whenever the target in position 0 may differ or its
    /// text changes: when the first target is added, when the first target is removed, when a move
    /// touches index 0, and on that target's TextChanged. To make this work, every target that
    /// enters the list through AddTarget, LoadObjectData or Copy gets its TextChanged wired to this
    /// link's handler.
    /// </summary>
    internal class Link : PersistableObject
    {
        public Link(PersistableDocument doc, PersistableObject linkingObject)
            : base(doc)
        {
            m_LinkingObject = linkingObject;
            m_TargetArray = new ArrayList();
        }
        public Link(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
            m_TargetArray = new ArrayList();
        }
        public Link Copy(PersistableDocument newDoc, PersistableObject linkingObject)
        {
            // The cast uses 'as', so linkCopy is null if CopyToDocument returns something other
            // than a Link.
            Link linkCopy = CopyToDocument(newDoc) as Link;
            linkCopy.m_LinkingObject = linkingObject;
            // The copy gets a fresh list, so the original's targets never end up in it.
            linkCopy.m_TargetArray = new ArrayList();
            foreach (Target t in m_TargetArray)
            {
                Target tCopy = t.Copy(newDoc);
                linkCopy.m_TargetArray.Add(tCopy);
                // Each copied target is wired to the copy's handler, not the original's, so text
                // edits in the new document fire the copy's FirstTargetChanged.
                tCopy.TextChanged += new EventHandler(linkCopy.Target_TextChanged);
            }
            return linkCopy;
        }
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("linking-object", new ADS.ObjectReference(m_LinkingObject, AssociatedContext.DocumentContext));
            ADS.OrderedList targetList = new ADS.OrderedList(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("targets", targetList);
            foreach (Target t in m_TargetArray)
            {
                targetList.SaveEntry(new ADS.ObjectReference(t, AssociatedContext.DocumentContext));
            }
        }
        public override void LoadObjectData()
        {
            m_LinkingObject = ((ADS.ObjectReference)AssociatedContext.GetEntry("linking-object")).ReferredObject;
            ADS.OrderedList targetList = (ADS.OrderedList)AssociatedContext.GetEntry("targets");
            // Targets are added in saved order, so the first saved target becomes the first target
            // again.
            foreach (ADS.ObjectReference o in targetList.Entries)
            {
                Target t = (Target)o.ReferredObject;
                m_TargetArray.Add(t);
                // Loading raises no FirstTargetChanged; only the handler is attached.
                t.TextChanged += new EventHandler(Target_TextChanged);
            }
        }
        public override string TypeName
        {
            get
            {
                return "Quaratia:Link";
            }
        }
        public PersistableObject LinkingObject
        {
            get { return m_LinkingObject; }
        }
        public Target[] Targets
        {
            // Returns a new array each call, so reordering or clearing it does not change the
            // link.
            get { return (Target[])m_TargetArray.ToArray(typeof(Target)); }
        }
        public Target AddTarget()
        {
            Target t = new Target(ContainingDocument);
            m_TargetArray.Add(t);
            t.TextChanged += new EventHandler(Target_TextChanged);
            // A count of 1 means the list was empty, so the new target is now the first one.
            if (m_TargetArray.Count == 1)
                OnFirstTargetChanged(EventArgs.Empty);
            return t;
        }
        public void RemoveTarget(Target target)
        {
            bool firstTargetRemoved = false;
            // Reads index 0 before removing because afterwards that slot holds a different target;
            // an empty list throws ArgumentOutOfRangeException.
            if (((Target)m_TargetArray[0]).Equals(target))
                firstTargetRemoved = true;
            m_TargetArray.Remove(target);
            if (firstTargetRemoved)
                OnFirstTargetChanged(EventArgs.Empty);
        }
        public void MoveTarget(int index, int delta)
        {
            // The target is removed and then inserted at index + delta, so the result must lie
            // from 0 to Count-1. For example, index 2 with delta -2 puts it first and raises the
            // event.
            Target t = (Target)m_TargetArray[index];
            m_TargetArray.RemoveAt(index);
            m_TargetArray.Insert(index + delta, t);
            if ((index == 0) || (index + delta == 0))
                OnFirstTargetChanged(EventArgs.Empty);
        }
        public event EventHandler FirstTargetChanged;
        protected void OnFirstTargetChanged(EventArgs e)
        {
            if (FirstTargetChanged != null)
                FirstTargetChanged(this, e);
        }
        private PersistableObject m_LinkingObject;
        private ArrayList m_TargetArray;
        private void Target_TextChanged(object sender, EventArgs e)
        {
            Target t = (Target)sender;
            // Only text changes on the current first target raise FirstTargetChanged; the same
            // Equals test as RemoveTarget is used.
            if (((Target)m_TargetArray[0]).Equals(t))
                OnFirstTargetChanged(EventArgs.Empty);
        }
    }
}
