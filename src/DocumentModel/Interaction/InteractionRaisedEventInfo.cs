/*
 * Keeps a name and its own GUID for a raised interaction event, and saves and loads both through
 * the associated context. The name constructor creates a fresh GUID. The id constructor passes the
 * id to the base and leaves both fields at their defaults (Guid.Empty and null) until
 * LoadObjectData runs. Commit and load must use the same two entry keys.
 */
using System;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction {
    public class InteractionRaisedEventInfo : PersistableObject {
        private Guid _RaisedEventInfoId;
        private string _Name;
        #region Constructors

        public InteractionRaisedEventInfo(PackageObject owner, string name)
            : base(owner) {
            _Name = name;
            // This GUID is separate from any id handed to the base constructor.
            _RaisedEventInfoId = Guid.NewGuid();
        }

        public InteractionRaisedEventInfo(PackageObject owner, Guid id)
            : base(owner, id) {}

        #endregion

        #region Methods

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void CommitObjectData() {
            AssociatedContext.SaveEntry("raised-event-info-id", new Scalar(_RaisedEventInfoId));
            AssociatedContext.SaveEntry("name", new Scalar(_Name));
            
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override void LoadObjectData() {
            // The GUID is read back through its string form, so a stored value that is not in a
            // GUID format makes the Guid constructor throw FormatException.
            _RaisedEventInfoId = new Guid(((Scalar) AssociatedContext.GetEntry("raised-event-info-id")).Value.ToString());
            // The direct cast means the stored value must be a string or null.
            _Name = (string) ((Scalar) AssociatedContext.GetEntry("name")).Value;
        }
        #endregion

        #region Properties

        [System.Runtime.InteropServices.ComVisible(true)]
        public Guid RaisedEventInfoId {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _RaisedEventInfoId; }
            [System.Runtime.InteropServices.ComVisible(true)] 
            set { _RaisedEventInfoId = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public string Name {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return _Name; }
            [System.Runtime.InteropServices.ComVisible(true)] 
            set { _Name = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:InteractionRaisedEventInfo"; }
        }
        #endregion
    }
}
