/*
 * The base of the library elements. It holds the name and the owning library and raises Renamed
 * when the name changes. It saves and loads the name under the "name" entry. Each subclass shown
 * calls these base methods first and then handles its own entry.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// The saved part of every library element: its name. Subclasses add what the element holds.
	/// </summary>
	internal abstract class LibraryElement : PersistableObject, ILibraryElement
	{
		private string _Name = "";
		private Library _ParentLibrary;

		public event EventHandler Renamed;

		protected LibraryElement(PersistableDocument doc) : base(doc) { }
		protected LibraryElement(PersistableDocument doc, Guid id) : base(doc, id) { }

		protected virtual void OnRenamed(EventArgs e)
		{
			if (Renamed != null)
				Renamed(this, e);
		}

		[ComVisible(true)]
		public string Name
		{
			get { return _Name; }
			set
			{
				// Assigning the current name raises nothing. A different name updates the field
				// before Renamed fires, so handlers already see the new name.
				if (_Name != value)
				{
					_Name = value;
					OnRenamed(EventArgs.Empty);
				}
			}
		}

		[ComVisible(true)]
		public Library ParentLibrary
		{
			get { return _ParentLibrary; }
			set { _ParentLibrary = value; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("name", new Scalar(_Name, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// The field is set directly, so loading a name never raises Renamed.
			_Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
		}
	}
}
