/*
 * Holds a named panel diagram record with a Guid object id and an ordered list of dynamic panel
 * infos, and compares such records by value. CommitObjectData writes three entries to the
 * associated saving context under fixed keys, and LoadObjectData reads them back by the same keys
 * and entry types, so the two methods must change together. Sameness checks name, object id and
 * contained panel infos. Collection comparison sorts both sides by ObjectId first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    [ComVisible(true)]
    public sealed class PanelDiagramInfo : PersistableObject, INamedObject
    {
        private String _Name;

        public event EventHandler NameChanged;

        private void OnNameChanged(EventArgs e)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler eh = NameChanged;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        [ComVisible(true)]
        public String Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                // Raised on every assignment, even when the new name equals the old one.
                OnNameChanged(EventArgs.Empty);
            }
        }

        private Guid _ObjectId;

        [ComVisible(true)]
        public Guid ObjectId
        {
            get
            {
                return _ObjectId;
            }
            set
            {
                _ObjectId = value;
            }
        }

        [ComVisible(true)]
        public List<DynamicPanelInfo> _ContainedPanelInfos = new List<DynamicPanelInfo>();


        [ComVisible(true)]
        public IEnumerable<DynamicPanelInfo> ContainedPanelInfos
        {
            get
            {
                return _ContainedPanelInfos;
            }
            set
            {
                // Copies the given sequence, so later changes to the caller's collection are not
                // seen here. A null value throws from the List constructor.
                _ContainedPanelInfos = new List<DynamicPanelInfo>(value);
            }
        }

        public PanelDiagramInfo(PackageObject owner)
            : base(owner)
        {

        }

        public PanelDiagramInfo(PackageObject owner, Guid id)
            : base(owner, id)
        {

        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("name", Name);
            // Stored as a Scalar holding a Guid, because LoadObjectData casts the Value straight
            // back to Guid.
            AssociatedContext.SaveEntry("object-id", new Scalar(_ObjectId));
            OrderedList orderedList = new OrderedList();
            AssociatedContext.SaveEntry("contained-panel-infos", orderedList);
            foreach (DynamicPanelInfo dpi in _ContainedPanelInfos)
            {
                orderedList.SaveEntry(new InternalObjectReference(dpi));
            }
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // Assigns the field directly, so loading does not raise NameChanged.
            _Name = ((Scalar)AssociatedContext.GetEntry("name")).Value.ToString();
            _ObjectId = (Guid)((Scalar)AssociatedContext.GetEntry("object-id")).Value;
            OrderedList orderedList = (OrderedList)AssociatedContext.GetEntry("contained-panel-infos");
            foreach (ObjectReference dpi in orderedList)
            {
                // Appends to the current list without clearing it first, so items already present
                // are kept.
                _ContainedPanelInfos.Add((DynamicPanelInfo)dpi.ReferredObject);
            }
        }

        [ComVisible(true)]
        public bool IsSameAs(PanelDiagramInfo other)
        {
            // The other record must not be null, because reading its Name would throw.
            if (Name != other.Name) return false;
            if (ObjectId != other.ObjectId) return false;
            if (!DynamicPanelInfo.IsSameDynamicPanelInfos(ContainedPanelInfos, other.ContainedPanelInfos)) return false;
            return true;
        }

        [ComVisible(true)]
        public bool IsDifferentFrom(PanelDiagramInfo other)
        {
            return !IsSameAs(other);
        }

        [ComVisible(true)]
        public static bool IsSamePanelDiagramInfos(IEnumerable<PanelDiagramInfo> ienumOne, IEnumerable<PanelDiagramInfo> ienumTwo)
        {
            // Sorting by ObjectId lets [A, B] match [B, A]. OrderBy is stable, so records that
            // share an ObjectId stay in their input order.
            List<PanelDiagramInfo> listOne = ienumOne.OrderBy(pdi => pdi.ObjectId).ToList();
            List<PanelDiagramInfo> listTwo = ienumTwo.OrderBy(pdi => pdi.ObjectId).ToList();
            if (listOne.Count != listTwo.Count) return false;
            for (int i = 0; i < listOne.Count; ++i)
            {
                if (listOne[i].IsDifferentFrom(listTwo[i])) return false;
            }
            return true;
        }

        [ComVisible(true)]
        public override string TypeName
        {
            get
            {
                return "Quaratia:PanelDiagramInfo";
            }
        }
    }
}
