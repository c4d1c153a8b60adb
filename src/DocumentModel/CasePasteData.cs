/*
 * Holds copied interaction cases with their interaction map for pasting. CommitObjectData saves
 * the map as one reference and the cases as an ordered list of references, and LoadObjectData
 * reads both back in the same order.
 */
using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel {
    /// <summary>
    /// Clipboard payload for copied interaction cases. It holds the interaction map plus the cases,
    /// both saved as object references under QuaratiaType.CasePasteData.
    /// </summary>
    internal class CasePasteData : PersistableObject {

        public CasePasteData(PackageObject owner) : base(owner) { }
        public CasePasteData(PackageObject owner, Guid id) : base(owner, id) { }
        [ComVisible(true)]public override string TypeName { [ComVisible(true)]get { return QuaratiaType.CasePasteData; } }

        private InteractionTreeMap _InteractionMap;
        /// <summary>
        /// Live list returned by CasesToCopy, so changes made through that property or
        /// AddRangeCases alter what CommitObjectData writes.
        /// </summary>
        private List<InteractionCase> _InteractionCases = new List<InteractionCase>();

        [ComVisible(true)]
        public override void CommitObjectData() {
            AssociatedContext.SaveEntry("interactionmap", new InternalObjectReference(_InteractionMap));
            var refList = new OrderedList();
            AssociatedContext.SaveEntry("cases", refList);
            foreach(var interactionCase in _InteractionCases)
                refList.SaveEntry(new InternalObjectReference(interactionCase));
        }
        
        [ComVisible(true)]
        public override void LoadObjectData() {
            // Entry names must match those used in CommitObjectData, and the casts throw
            // InvalidCastException if an entry holds another type.
            _InteractionMap = (InteractionTreeMap) ((ObjectReference)AssociatedContext.GetEntry("interactionmap")).ReferredObject;

            var list = (OrderedList)AssociatedContext.GetEntry("cases");
            // Cases are appended, not replaced, so any already in the list stay ahead of the
            // loaded ones.
            foreach(ObjectReference reference in list)
                _InteractionCases.Add((InteractionCase)reference.ReferredObject);
        }

        [ComVisible(true)]
        public InteractionTreeMap InteractionMap {
            [ComVisible(true)]get { return _InteractionMap; } 
            [ComVisible(true)]set { _InteractionMap = value; }
        }

        [ComVisible(true)]
        public List<InteractionCase> CasesToCopy {
            [ComVisible(true)]get { return _InteractionCases; }
        }

        [ComVisible(true)]
        public void AddRangeCases(List<InteractionCase> cases) {
            // Appends in the given order and keeps duplicates; a null list throws
            // ArgumentNullException.
            _InteractionCases.AddRange(cases);
        }
    }
}
