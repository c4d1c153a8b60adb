using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.Collections;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
//  This SiteTreeMap extends the TreeMap Object

namespace Quaratia.Legacy.Version3_1.DocumentModel {
    /// <summary>
    /// Each entry's value is saved as a reference to a PersistableObject instead of as a copy.
    /// </summary>
    internal class SiteTreeMap:TreeMap {
        public SiteTreeMap(PersistableDocument doc):base(doc) {}
        public SiteTreeMap(PersistableDocument doc, Guid id):base(doc, id) {}

        //This field is an override of the inherited abstract TypeName field.
        //It returns the name of the SiteTreeMap type.
        [ComVisible(true)]
        public override string TypeName {
            [ComVisible(true)]
            get { return "Quaratia:SiteTreeMap"; }
        }

        #region Object Interaction
        //GetSaveable: saves each stored object as a reference to that object.
        protected override Saveable GetSaveable(object data, DocumentPersistenceContext docCtx) {
            // Throws InvalidCastException if the stored data is not a PersistableObject.
            return new ObjectReference((PersistableObject)data, docCtx);
        }
        //LoadSaveable: returns the object the saved reference refers to.
        protected override object LoadSaveable(Saveable savedData) {
            return ((ObjectReference)savedData).ReferredObject;
        }
        #endregion
    }

}
