using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Edit
{
	/// <summary>
	/// Records one edit of objects on a diagram so it can be applied, undone and redone. The
	/// objects are copied at construction; Commit applies the action to them and RollBack
	/// reverses it.
	/// </summary>
	[ComVisible(true)]
	internal class DiagramEdit : DocumentEdit
	{
		private readonly DiagramEditAction _Action;
		private readonly Diagram _Diagram;
		private readonly DiagramObjectCollection _Objects;
		private AxSizeF _MovementOffset;
		private Hashtable _RollbackInfo;

		public DiagramEdit(DiagramEditAction action, Diagram diagram, DiagramObjectCollection objects)
		{
			_Action = action;
			_Diagram = diagram;
			_Objects = (DiagramObjectCollection)objects.ShallowCopy();
		}

		[ComVisible(true)]
		public DiagramObjectCollection Objects
		{
			get { return _Objects; }
		}

		/// <summary>
		/// The offset a Move commit applies; RollBack applies it negated.
		/// </summary>
		[ComVisible(true)]
		public AxSizeF MovementOffset
		{
			get { return _MovementOffset; }
			set { _MovementOffset = value; }
		}

		[ComVisible(true)]
		public override void Commit()
		{
			switch (_Action)
			{
				case DiagramEditAction.Delete:
					// Both group maps are captured before removal, so undo restores the groups.
					SaveGroups();
					_Diagram.DiagramObjects.RemoveRange(_Objects);
					break;
				case DiagramEditAction.Add:
					_Diagram.DiagramObjects.AddRange(_Objects);
					break;
				case DiagramEditAction.Move:
					foreach (DiagramObject obj in _Objects)
						obj.Move(_MovementOffset, _Objects);
					break;
				case DiagramEditAction.Resize:
					// The offset is the drag of the lower right resize box: each rectangular object grows by it.
					_RollbackInfo = new Hashtable();
					foreach (RectangularDiagramObject obj in _Objects.GetObjectsOfType<RectangularDiagramObject>())
					{
						_RollbackInfo[obj] = obj.Size;
						obj.SetSize(new AxSizeF(obj.Size.Width + _MovementOffset.Width, obj.Size.Height + _MovementOffset.Height));
					}
					break;
				case DiagramEditAction.Group:
					SaveGroups();
					_Diagram.Group(_Objects);
					break;
				case DiagramEditAction.Ungroup:
					SaveGroups();
					_Diagram.UnGroup(_Objects);
					break;
			}
			base.Commit();
		}

		[ComVisible(true)]
		public override void RollBack()
		{
			switch (_Action)
			{
				case DiagramEditAction.Delete:
					_Diagram.DiagramObjects.AddRange(_Objects);
					RestoreGroups();
					break;
				case DiagramEditAction.Add:
					_Diagram.DiagramObjects.RemoveRange(_Objects);
					break;
				case DiagramEditAction.Move:
					foreach (DiagramObject obj in _Objects)
						obj.Move(new AxSizeF(-_MovementOffset.Width, -_MovementOffset.Height), _Objects);
					break;
				case DiagramEditAction.Resize:
					foreach (RectangularDiagramObject obj in _Objects.GetObjectsOfType<RectangularDiagramObject>())
						obj.SetSize((AxSizeF)_RollbackInfo[obj]);
					break;
				case DiagramEditAction.Group:
				case DiagramEditAction.Ungroup:
					RestoreGroups();
					break;
			}
			base.RollBack();
		}

		private void SaveGroups()
		{
			_RollbackInfo = new Hashtable();
			_RollbackInfo["ObjectsToGroupId"] = _Diagram.CopyOfObjectsToGroupId;
			_RollbackInfo["GroupIdToObjects"] = _Diagram.CopyOfGroupIdToObjects;
		}

		private void RestoreGroups()
		{
			_Diagram.ObjectsToGroupId = (Hashtable)_RollbackInfo["ObjectsToGroupId"];
			_Diagram.GroupIdToObjects = (Hashtable)_RollbackInfo["GroupIdToObjects"];
		}
	}
}
