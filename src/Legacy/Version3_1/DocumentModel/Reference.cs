/*
 * Models a page fragment whose fragment identifier also serves as its reference identifier,
 * restored from the "reference-identifier" entry when object data loads. AddReferenceToDocument
 * imports the reference into another design document's reference library, matching by that
 * identifier. A missing reference is copied in under a name the library does not yet hold. An
 * existing one is either returned untouched or overwritten in place.
 */
using System;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;
using Quaratia.Legacy.Version3_1.Libraries;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    class Reference : PageFragment
    {
        public Reference(PersistableDocument doc, Guid id)
            : base(doc, id)
        {

        }

        public Reference(PersistableDocument doc)
            : base(false, doc)
        {

        }

        protected override PageFragmentType FragmentType
        {
            get { return PageFragmentType.Reference; }
        }

        public override string TypeName
        {
            get { return "Quaratia:Master"; }
        }

        public System.Guid ReferenceIdentifier
        {
            get { return base.PageFragmentIdentifier; }
        }

        public override PageFragment Copy(PersistableDocument doc)
        {
            Reference reference = (Reference) base.Copy(doc);

            return reference;
        }

        public override void CommitObjectData()
        {
            base.CommitObjectData();
        }

        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // The entry is optional. When present it must be a Scalar holding a GUID string, and
            // it replaces the identifier set by the constructor or base load.
            if (AssociatedContext.GetEntry("reference-identifier") != null)
                this.SetPageFragmentIdentifier(new Guid((string) ((Scalar) AssociatedContext.GetEntry("reference-identifier")).Value));
        }

        public Reference AddReferenceToDocument(DesignDocument newDesignDoc, bool overwrite)
        {
            // Matching is by identifier, not name, so importing the same reference twice resolves
            // to the one library entry already there.
            Reference existingReference = newDesignDoc.GetReference(this.ReferenceIdentifier);
            if (existingReference == null)
            {
                ReferenceLibraryElement libElement = new ReferenceLibraryElement(newDesignDoc);
                libElement.ContainedReference = (Reference) this.Copy(newDesignDoc);
                // On a name clash, e.g. "Title" already in the library, the pattern "Title {0}" is
                // passed so the library can choose an unused variant.
                if (newDesignDoc.ReferenceLibrary.HasLibraryElement(libElement.ContainedReference.Name))
                {
                    libElement.ContainedReference.Name = newDesignDoc.ReferenceLibrary.GetUniqueUnusedName(libElement.ContainedReference.Name + " {0}");
                }
                // Keeps the library element's name equal to its contained reference's name.
                libElement.Name = libElement.ContainedReference.Name;
                newDesignDoc.ReferenceLibrary.AddElement(libElement);
                return libElement.ContainedReference;
            }
            else
            {
                if (overwrite)
                {
                    // Overwriting copies the source content but restores the target's own name,
                    // then refreshes sizes for the new content.
                    string name = existingReference.Name;
                    existingReference.CopyFrom(this);
                    existingReference.Name = name;
                    ReferenceDiagramObject.UpdateSizes(existingReference);
                    return existingReference;
                }
                else
                {
                    // Without overwrite, the target document's version is kept and returned
                    // unchanged.
                    return existingReference;
                }
            }
        }
    }
}
