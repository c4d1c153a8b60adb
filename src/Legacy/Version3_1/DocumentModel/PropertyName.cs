/*
 * Keeps an annotation property's name with a Guid identifying the property. It saves both as
 * scalars, the Guid in its string form, and on load parses the Guid back from that text.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The name of an annotation property, shared by reference so that renaming it renames it
	/// everywhere. PropertyNameId stays the same across copies.
	/// </summary>
	internal class PropertyName : PersistableObject
	{
		private string _Name;
		private Guid _PropertyNameId;

		public PropertyName(PersistableDocument doc)
			: base(doc)
		{
			// Only a newly made name gets a fresh id; the id constructor leaves it unset until
			// LoadObjectData reads the saved one.
			_PropertyNameId = Guid.NewGuid();
		}

		public PropertyName(PersistableDocument doc, Guid id)
			: base(doc, id)
		{
		}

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
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:PropertyName"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("name", new Scalar(_Name, AssociatedContext.DocumentContext));
			// The Guid is saved as text, so loading has to parse it back.
			AssociatedContext.SaveEntry("property-name-id", new Scalar(_PropertyNameId.ToString(), AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
			// The Guid constructor throws a FormatException if the saved text is not a valid Guid.
			_PropertyNameId = new Guid(((Scalar)AssociatedContext.GetEntry("property-name-id")).Value.ToString());
		}
	}
}
