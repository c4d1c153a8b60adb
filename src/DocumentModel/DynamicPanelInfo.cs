/*
 * Holds a named group of PanelDiagramInfo references, tagged with an object id, and persists it
 * through the saving context. CommitObjectData writes the name, the id and an ordered list of
 * internal references under fixed keys, and LoadObjectData reads the same keys back and resolves
 * each reference. Every name assignment raises NameChanged. IsSameAs compares two instances by id,
 * name and panel diagram infos, and IsSameDynamicPanelInfos applies that comparison to whole
 * collections, ignoring their order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.DiagramEditor;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// Summary description for DynamicPanelInfo.
	/// </summary>
	public sealed class DynamicPanelInfo : PersistableObject, INamedObject
	{
		#region Constructors and Destructor ********************

        public DynamicPanelInfo(PackageObject owner)
            : base(owner)
        {
        }

        public DynamicPanelInfo(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        #endregion ErrorSafe methods ***************


        #region Properties *************************************


        /// <summary>
        /// The NonSerialized field target keeps the event's delegate backing field out of binary
        /// serialization, so subscribers are not carried along with a serialized instance.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler NameChanged;

        private void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
                NameChanged(this, e);
        }

        private string _Name;

        [ComVisible(true)]
		public string Name
		{
			get
			{
				return _Name;
			}
            [ComVisible(true)]
			set
			{
                _Name = value;
                // Fires on every assignment, even when the new value equals the old one.
                OnNameChanged(EventArgs.Empty);
			}
		}

        [ComVisible(true)]
        public string DisplayName
        {
            get
            {
                // An empty name yields the localized "Unlabeled" text; Name is read through
                // Length, so it must not be null here.
                if (Name.Length > 0) return Name;
                else return Quaratia.International.Local.GetString("Unlabeled");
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

        private List<PanelDiagramInfo> _PanelDiagramInfos = new List<PanelDiagramInfo>(0);

        [ComVisible (true)]
        public IEnumerable<PanelDiagramInfo> PanelDiagramInfos
        {
            get { return _PanelDiagramInfos; }
            // The getter hands out the internal list itself, while the setter copies the given
            // sequence into a fresh list, so later changes to the source sequence do not reach
            // this object.
            set { _PanelDiagramInfos = new List<PanelDiagramInfo>(value); }
        }

        [ComVisible (true)]
        public PanelDiagramInfo GetPanelDiagramInfo(int index)
        {
            return _PanelDiagramInfos[index];
        }

        [ComVisible (true)]
        public int NumberOfPanelDiagrams
        {
            get { return _PanelDiagramInfos.Count; }
        }
        
        #endregion Properties ***********************************


        #region Methods ****************************************

        [ComVisible (true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("name", new Scalar(this.Name));
            AssociatedContext.SaveEntry("object-id", new Scalar(this._ObjectId));

            var list = new OrderedList();
            // The list is registered under its key before it is filled; entries keep the order of
            // _PanelDiagramInfos, and all three keys must match those read in LoadObjectData.
            AssociatedContext.SaveEntry("panel-diagram-infos", list);
            foreach (var pdi in _PanelDiagramInfos)
            {
                list.SaveEntry(new InternalObjectReference (pdi));
            }
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            _Name = ((Scalar)AssociatedContext.GetEntry("name")).Value.ToString();
            this._ObjectId = (Guid)((Scalar)AssociatedContext.GetEntry("object-id")).Value;

            var list = (OrderedList)AssociatedContext.GetEntry("panel-diagram-infos");
            // Each entry is resolved to its referred object and appended to the current list in
            // stored order, without clearing the list first.
            foreach (ObjectReference or in list)
            {
                _PanelDiagramInfos.Add ((PanelDiagramInfo)or.ReferredObject);
            }
        }

        [ComVisible (true)]
        public override string TypeName
        {
            get
            {
                return "Quaratia:DynamicPanelInfo";
            }
        }

        [ComVisible(true)]
        public bool IsSameAs(DynamicPanelInfo other)
        {
            if (ObjectId != other.ObjectId) return false;
            if (Name != other.Name) return false;

            if (PanelDiagramInfo.IsSamePanelDiagramInfos(PanelDiagramInfos, other.PanelDiagramInfos) == false)
                return false;

            return true;
        }

        [ComVisible(true)]
        public static bool IsSameDynamicPanelInfos(IEnumerable<DynamicPanelInfo> ienumOne, IEnumerable<DynamicPanelInfo> ienumTwo)
        {
            // Sorting both sides by ObjectId makes the comparison ignore input order: {id 2, id 1}
            // against {id 1, id 2} pairs id 1 with id 1 and id 2 with id 2. OrderBy is stable, so
            // elements sharing an id keep their input order.
            var dpis1 = ienumOne.OrderBy(dpi => dpi.ObjectId).ToList();
            var dpis2 = ienumTwo.OrderBy(dpi => dpi.ObjectId).ToList();

            if (dpis1.Count != dpis2.Count) return false;
            for (int i = 0; i < dpis1.Count; ++i)
            {
                if (dpis1[i].IsDifferentFrom(dpis2[i])) return false;
            }

            return true;
        }


        [ComVisible(true)]
        public bool IsDifferentFrom(DynamicPanelInfo other)
        {
            return !IsSameAs(other);
        }

		#endregion methods
	}
}
