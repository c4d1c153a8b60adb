/*
 * A persistable name paired with its own Guid. That Guid is separate from the object id passed to
 * the base constructors. Both values are saved as strings, and the Guid is parsed back on load.
 */
using System;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
    public class PropertyName : PersistableObject
    {
        private string _Name;
        private Guid _PropertyNameId;

		#region Constructors

        public PropertyName(PackageObject owner)
            : base(owner)
        {
            // Only this constructor generates a fresh PropertyNameId. The id constructor leaves it
            // at Guid.Empty until LoadObjectData or the setter assigns one.
            _PropertyNameId = Guid.NewGuid();
        }

        public PropertyName(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

		#endregion

		#region Properties


        [ComVisible(true)]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [ComVisible(true)]
        public Guid PropertyNameId
        {
            get { return _PropertyNameId; }
            set { _PropertyNameId = value; }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:PropertyName"; }
        }

		#endregion

		#region Commit and Load

		[ComVisible(true)]
        public override void CommitObjectData()
        {
            AssociatedContext.SaveEntry("name", new Scalar(_Name));
            AssociatedContext.SaveEntry("property-name-id", new Scalar(_PropertyNameId.ToString()));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            _Name = (string) ((Scalar) AssociatedContext.GetEntry("name")).Value;
            // The Guid was stored by ToString and is rebuilt with the Guid string constructor. A
            // stored value that is not a valid Guid string throws FormatException.
            _PropertyNameId = new Guid(((Scalar) AssociatedContext.GetEntry("property-name-id")).Value.ToString());
        }

		#endregion
	}
}
