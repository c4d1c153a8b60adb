using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Collections;
using Quaratia.Collections;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects {
    /// <summary>
    /// Children's parent links are kept by the collection's Inserted and Removed events, so
    /// children must be added and removed through the collection.
    /// </summary>
    abstract class RectangularDiagramContainer : RectangularDiagramObject, IDiagramObjectContainer {
        // attributes
        private DiagramObjectCollection _DiagramObjects = new DiagramObjectCollection();

        // import constructors
        public RectangularDiagramContainer(PersistableDocument doc) : base(doc) {
            AttachCollectionEvents();
        }
        public RectangularDiagramContainer(PersistableDocument doc, Guid id) : base(doc, id) {
            AttachCollectionEvents();
        }

        // attach events to collection to handle parent/child assignments
        private void AttachCollectionEvents() {
            // Must run for every collection this container owns, before children are added, or
            // their Parent stays unset.
            _DiagramObjects.Inserted += new CollectionChangedEventHandler(DiagramObjects_Inserted);
            _DiagramObjects.Removed += new CollectionChangedEventHandler(DiagramObjects_Removed);
        }
        // copy method, used for pasting
        public override DiagramObject Copy(PersistableDocument newDoc) {
            RectangularDiagramContainer d = (RectangularDiagramContainer)base.Copy(newDoc);
            // overwrite collection - we need to copy its children
            d._DiagramObjects = new DiagramObjectCollection();
            // The copy gets its own collection. Events are attached before adding, so each copied
            // child's Parent is the copy.
            d.AttachCollectionEvents();
            foreach (DiagramObject child in _DiagramObjects) {
                d._DiagramObjects.Add(child.Copy(newDoc));
            }

            return d;
        }

        // implementation of IDiagramObjectContainer

        public void ApplyCurrentTransform(Graphics gfx) {
            // set current transformation to acount for object's location
            IDiagramObjectContainer parent = Parent;
            if (parent != null)
                parent.ApplyCurrentTransform(gfx);
            DualPoint loc = Location;
            gfx.TranslateTransform(loc.X, loc.Y);
        }
        public virtual bool DelayRender {
            get { return false; }
        }
        // attributes
        public DiagramObjectCollection DiagramObjects {
            get {
                return _DiagramObjects;
            }
        }

        // event handlers
        // for diagram object collection
        // use to set and reset childrens' parents
        private void DiagramObjects_Inserted(object sender, CollectionChangedEventArgs e) {
            DiagramObject o = (DiagramObject)e.Value;
            o.Parent = this;
        }
        private void DiagramObjects_Removed(object sender, CollectionChangedEventArgs e) {
            DiagramObject o = (DiagramObject)e.Value;
            o.Parent = null;
        }

        // commit/load object
        public override void CommitObjectData() {
            // diagram object
            base.CommitObjectData();
            // children
            // these are later identified in load by pointers
            OrderedList objList = new OrderedList(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("diagram-objects", objList);
            // Children are saved in collection order, and LoadObjectData adds them back in that
            // order.
            foreach (DiagramObject child in _DiagramObjects) {
                objList.SaveEntry(new ObjectReference(child, AssociatedContext.DocumentContext));
            }
        }
        public override void LoadObjectData() {
            base.LoadObjectData();
            // children
            // for each, get child and manually set parent
            OrderedList childEntries = (OrderedList)AssociatedContext.GetEntry("diagram-objects");
            // A missing entry leaves the container empty. Adding fires Inserted, which sets each
            // child's Parent.
            if (childEntries != null) {
                foreach (ObjectReference childRef in childEntries.Entries) {
                    _DiagramObjects.Add((DiagramObject)childRef.ReferredObject);
                }
            }
        }
    }
}
