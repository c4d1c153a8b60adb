using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// The package that holds the annotation fields (the property key) of one kind of object.
    /// </summary>
    public class AnnotationFieldSet : PackageObject
    {
        /// <summary>
        /// A new set gets an empty property key; a set built from ids gets its key on load.
        /// </summary>
        public AnnotationFieldSet(PersistableDocument doc)
            : base(doc)
        {
            PropertyKey = new DocumentPropertyKey(this);
        }

        public AnnotationFieldSet(Guid id, Guid packageId)
            : base(id, packageId)
        {
        }

        [ComVisible(true)]
        public DocumentPropertyKey PropertyKey { [ComVisible(true)] get; [ComVisible(true)] set; }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:AnnotationFieldSet"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("property-key", new InternalObjectReference(PropertyKey));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            PropertyKey = (DocumentPropertyKey)((ObjectReference)AssociatedContext.GetEntry("property-key")).ReferredObject;
        }
    }
}
