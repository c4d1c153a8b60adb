/*
 * A library element that owns a diagram and an icon. Saving writes the base name entry first and
 * then the diagram, as an object reference, under "library-diagram". Loading reads both back in
 * the same order. The icon is held only in memory by the code shown here.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// A library entry holding a small diagram of ready-made objects, shown with an icon.
	/// </summary>
	internal class DiagramLibraryElement : LibraryElement
	{
		private Diagram _LibraryDiagram;
		private Image _LibraryIcon;

		public DiagramLibraryElement(PersistableDocument doc) : base(doc)
		{
			_LibraryDiagram = new Diagram(false, doc);
		}

		/// <summary>
		/// This form is for reading an element back. The diagram stays null until LoadObjectData
		/// restores it from the saved entry.
		/// </summary>
		public DiagramLibraryElement(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public Diagram LibraryDiagram
		{
			get { return _LibraryDiagram; }
		}

		[ComVisible(true)]
		public Image LibraryIcon
		{
			get { return _LibraryIcon; }
			set { _LibraryIcon = value; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:DiagramLibraryElement"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The key must match the one LoadObjectData reads, or loading will not find the
			// diagram.
			AssociatedContext.SaveEntry("library-diagram", new ObjectReference(_LibraryDiagram, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The casts throw if the entry under this key holds another kind of value.
			_LibraryDiagram = (Diagram)((ObjectReference)AssociatedContext.GetEntry("library-diagram")).ReferredObject;
		}
	}
}
