using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A named, ordered list of annotation fields, as files of older versions hold it. The items
    /// are saved as references, and their order is kept.
    /// </summary>
    internal class AnnotationFieldView : PersistableObject
    {
        private string _Name;

        private ArrayList _DocumentPropertyKeyItems = new ArrayList();

        public AnnotationFieldView(PackageObject owner, Guid id)
            : base(owner, id) { }

        [ComVisible(true)]
        public override string TypeName { [ComVisible(true)] get { return "Quaratia:AnnotationFieldView"; } }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("name", new Scalar(_Name));
            OrderedList l = new OrderedList();
            AssociatedContext.SaveEntry("propertykey-items", l);
            foreach (DocumentPropertyKeyItem item in _DocumentPropertyKeyItems)
                l.SaveEntry(new InternalObjectReference(item));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            _Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
            OrderedList l = (OrderedList)AssociatedContext.GetEntry("propertykey-items");
            foreach (ObjectReference ref_ in l)
                _DocumentPropertyKeyItems.Add((DocumentPropertyKeyItem)ref_.ReferredObject);
        }
    }
}
