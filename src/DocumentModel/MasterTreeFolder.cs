/*
 * Persistable folder with a name and its own FolderId Guid, separate from the object id passed to
 * the constructor. A folder created with only an owner gets a new FolderId at once. A folder
 * created with an explicit id keeps an empty Guid until LoadObjectData fills it in. Changing Name
 * raises NameChanged only when the value differs, and this also happens during loading, because
 * loading assigns through the property.
 */
using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class MasterTreeFolder : PersistableObject
    {
        private EventHandler _NameChanged;
        private Guid _FolderId;
        private string _Name;

        /// <summary>
        /// Handlers are kept in a private delegate field through explicit add and remove accessors,
        /// and OnNameChanged invokes them.
        /// </summary>
        public event EventHandler NameChanged
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            add { _NameChanged += value; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            remove { _NameChanged -= value; }
        }

        protected virtual void OnNameChanged(EventArgs e)
        {
            // Raises nothing when no handler is attached.
            if (_NameChanged != null)
                _NameChanged(this, e);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public Guid FolderId
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FolderId; }
            // Setting FolderId raises no event, unlike Name.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _FolderId = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Name
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Name; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                // An ordinal string comparison, so a change in letter case only also counts as a
                // change.
                if (_Name != value)
                {
                    _Name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        public MasterTreeFolder(PackageObject owner)
            : base(owner)
        {
            // A new folder gets a fresh FolderId here. The constructor that takes an id leaves
            // this field empty for LoadObjectData to fill.
            _FolderId = Guid.NewGuid();
        }

        public MasterTreeFolder(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("folder-id", new Scalar(FolderId));
            AssociatedContext.SaveEntry("name", new Scalar(Name));
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // The values are set through the properties, so loading a name that differs from the
            // current one (null on a new instance) raises NameChanged.
            FolderId = (Guid)((Scalar)AssociatedContext.GetEntry("folder-id")).Value;
            Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:MasterTreeFolder"; }
        }
    }
}
