/*
 * Defines a persistable key for a document property: a property name object, a data type, and
 * select-list text with one list item per line. The first constructor builds its own PropertyName
 * under the given owner. The id-only constructor leaves name and type unset until LoadObjectData
 * fills them from the associated save context. CommitObjectData and LoadObjectData use the same
 * three entry names, property-name, data-type and select-list, so the two must be changed
 * together.
 */
using System;
using System.Collections;
using System.Text;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    public class DocumentPropertyKeyItem : PersistableObject
    {
        #region Constructors

        public DocumentPropertyKeyItem(PackageObject owner, string name, DocumentDataType type) : base(owner)
        {
            _SelectListText = "";
            var propertyName = new PropertyName(owner);
            propertyName.Name = name;
            PropertyName = propertyName;
            Type = type;
        }
        private string _SelectListText = "";

        public DocumentPropertyKeyItem(PackageObject owner, Guid id) : base(owner, id) { }

		#endregion // Constructors
		#region Properties

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public DocumentDataType Type { [System.Runtime.InteropServices.ComVisibleAttribute(true)]get; private set; }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Name { [System.Runtime.InteropServices.ComVisibleAttribute(true)]get { return PropertyName.Name; } }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public PropertyName PropertyName { [System.Runtime.InteropServices.ComVisibleAttribute(true)]get; private set; }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string[] SelectListItems
        {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                var result = new ArrayList();
                // Splitting on both CR and LF leaves an empty piece inside every CRLF pair, and
                // the length check drops those and any blank lines; for example "a\r\nb\n\nc"
                // yields a, b and c.
                string[] tmp = _SelectListText.Split('\n', '\r');

                foreach (string listItem in tmp)
                {
                    if (listItem.Length > 0) result.Add(listItem);
                }

                return (string[])result.ToArray(typeof(string));
            }
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string SelectListText
        {
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _SelectListText; }
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _SelectListText = value; }
        }

		#endregion // Properties
        #region Public methods

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName { [System.Runtime.InteropServices.ComVisibleAttribute(true)]get { return "Quaratia:PropertyKeyItem"; } }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // The name is saved as a reference to the PropertyName object rather than as text, and
            // the data type as its string form from DocumentDataTypeFunctions.
            AssociatedContext.SaveEntry("property-name", new InternalObjectReference(PropertyName));
            AssociatedContext.SaveEntry("data-type", new Scalar(DocumentDataTypeFunctions.GetString(Type)));
            AssociatedContext.SaveEntry("select-list", new Scalar(_SelectListText));
        }

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // Each cast assumes the entry has the type CommitObjectData wrote, so an entry of
            // another type makes loading throw.
            PropertyName = (PropertyName)((ObjectReference)AssociatedContext.GetEntry("property-name")).ReferredObject;
            Type = DocumentDataTypeFunctions.GetDocumentDataType((string)((Scalar)AssociatedContext.GetEntry("data-type")).Value);
            _SelectListText = (string)((Scalar)AssociatedContext.GetEntry("select-list")).Value;
        }

		#endregion // Public methods
    }
}
