/*
 * A library element wrapping one Reference. It saves the Reference after the base name as an
 * object reference under "contained-reference" and reads it back in the same order on load.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// A library entry holding a reference (a master page).
	/// </summary>
	internal class ReferenceLibraryElement : LibraryElement
	{
		private Reference _ContainedReference;

		public ReferenceLibraryElement(PersistableDocument doc) : base(doc) { }
		/// <summary>
		/// Used when loading: ContainedReference stays null until LoadObjectData runs.
		/// </summary>
		public ReferenceLibraryElement(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public Reference ContainedReference
		{
			get { return _ContainedReference; }
			set { _ContainedReference = value; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:ReferenceLibraryElement"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The entry key must match the one LoadObjectData reads. The base call keeps the name
			// entry first.
			AssociatedContext.SaveEntry("contained-reference", new ObjectReference(_ContainedReference, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The casts throw if the saved entry is not an ObjectReference to a Reference.
			_ContainedReference = (Reference)((ObjectReference)AssociatedContext.GetEntry("contained-reference")).ReferredObject;
		}
	}
}
