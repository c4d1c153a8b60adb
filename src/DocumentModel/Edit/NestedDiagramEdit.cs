using System.Runtime.InteropServices;
using Quaratia.Linq.Collections;
using Quaratia.Linq;
using System.Linq;
using System.Collections.Generic;

namespace Quaratia.DocumentModel.Edit
{
	/// <summary>
	/// Specialized edit used for nested diagrams to make sure the hierarchy is properly recorded
	/// to permit proper rendering in the UI
	/// </summary>
	[ComVisible(true)]
	internal class NestedDiagramEdit : DiagramEdit
	{
		/// <summary>
		/// Maps each edited object to its ancestor chain as it stood at commit.
		/// </summary>
		private TypedHashtable<DiagramObject, IEnumerable<DiagramObject>> _ObjectToAncestors = new TypedHashtable<DiagramObject, IEnumerable<DiagramObject>>();

		public NestedDiagramEdit(DiagramEditAction action, Diagram nestedDiagram, DiagramObjectCollection doc)
			: base(action, nestedDiagram, doc)
		{
		}

		[ComVisible(true)]
		public TypedHashtable<DiagramObject, IEnumerable<DiagramObject>> ObjectToAncestors
		{
			get { return _ObjectToAncestors; }
		}

		[ComVisible(true)]
		public override void Commit()
		{
			foreach (var obj in Objects)
			{
				// ToList snapshots the chain so later hierarchy changes don't alter it. A repeated
				// commit overwrites earlier entries.
				ObjectToAncestors[obj] = obj.AncestorObjects.ToList();
			}
			// Ancestors are recorded before the base commit runs.
			base.Commit();
		}
	}
}
