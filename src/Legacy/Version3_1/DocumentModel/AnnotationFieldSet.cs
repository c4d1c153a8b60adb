/*
 * Persists an annotation field set as a PersistableObject holding a document property key and an
 * ordered list of AnnotationFieldView objects. On commit it writes an empty name scalar, a
 * reference to the property key and an ordered list of view references. On load it reads a keyed
 * dictionary and fills a hashtable that maps string ids to referred objects. A caller that wants
 * the loaded entries in its own table must call SetPropertyKeyHash before LoadObjectData.
 */
using System;
using System.Collections;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    internal class AnnotationFieldSet : PersistableObject
    {
        public AnnotationFieldSet(PersistableDocument doc)
            : base(doc)
        {
            // Only this constructor creates a property key; the Guid constructor leaves
            // m_PropertyKey null until the PropertyKey setter assigns one.
            m_PropertyKey = new DocumentPropertyKey(doc, "Quaratia:PageFragment");
        }
        public AnnotationFieldSet(PersistableDocument doc, Guid id)
            : base(doc, id)
        { }
        public void SetPropertyKeyHash(Hashtable propertyKeyHash)
        {
            // Replaces the default empty table, so LoadObjectData writes into the caller's table
            // only if this runs first.
            m_PropertyKeyHash = propertyKeyHash;
        }
        public DocumentPropertyKey PropertyKey
        {
            get { return m_PropertyKey; }
            set { m_PropertyKey = value; }
        }
        public void AddView(AnnotationFieldView view)
        {
            m_AnnotationFieldViews.Add(view);
        }
        public override string TypeName
        {
            get { return "Quaratia:AnnotationFieldSet"; }
        }
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("name", new Scalar("", AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("property-key", new ObjectReference(m_PropertyKey, AssociatedContext.DocumentContext));
            OrderedList viewList = new OrderedList(AssociatedContext.DocumentContext);
            // The list is saved first and filled afterwards, so the saved list object and the
            // filled list object are the same.
            AssociatedContext.SaveEntry("annotation-field-views", viewList);
            foreach (AnnotationFieldView v in m_AnnotationFieldViews)
            {
                viewList.SaveEntry(new ObjectReference(v, AssociatedContext.DocumentContext));
            }
        }
        public override void LoadObjectData()
        {
            KeyedDictionary d = (KeyedDictionary)AssociatedContext.GetEntry("property-keys");
            foreach (Keyable k in d.Keys)
            {
                // Each key must be a Scalar whose value is a string, otherwise the casts throw
                // InvalidCastException.
                string id = (string)((Scalar)k).Value;
                ObjectReference propertyKeyRef = d.GetEntry(k) as ObjectReference;
                // A repeated id overwrites the earlier entry, and an entry that is not an
                // ObjectReference becomes null through 'as' and throws NullReferenceException
                // here.
                m_PropertyKeyHash[id] = propertyKeyRef.ReferredObject;
            }
        }

        private DocumentPropertyKey m_PropertyKey;
        private Hashtable m_PropertyKeyHash = new Hashtable();
        private ArrayList m_AnnotationFieldViews = new ArrayList();
    }
}
