using System.Collections;
using System.Collections.Generic;
using System.Linq;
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
					// Both group maps and each object's index are captured before removal, so undo
					// restores the groups and the places.
					SaveGroups();
					_RollbackInfo["Indices"] = _Diagram.DiagramObjects.GetIndiciesOfObjects(_Objects);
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
				case DiagramEditAction.BringToFront:
				case DiagramEditAction.SendToBack:
				case DiagramEditAction.BringForward:
				case DiagramEditAction.SendBackward:
					CommitOrder();
					break;
				case DiagramEditAction.LockObjects:
				case DiagramEditAction.UnlockObjects:
					_RollbackInfo = new Hashtable();
					foreach (DiagramObject obj in _Objects)
					{
						_RollbackInfo[obj] = obj.IsLocked;
						obj.IsLocked = _Action == DiagramEditAction.LockObjects;
					}
					break;
				case DiagramEditAction.SetAsBackground:
				case DiagramEditAction.UnsetAsBackground:
					_RollbackInfo = new Hashtable();
					foreach (ReferenceDiagramObject obj in _Objects.GetObjectsOfType<ReferenceDiagramObject>())
					{
						_RollbackInfo[obj] = obj.IsBackground;
						obj.IsBackground = _Action == DiagramEditAction.SetAsBackground;
					}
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
					// Put back lowest index first, so each object takes the place it had.
					int[] indices = (int[])_RollbackInfo["Indices"];
					foreach (int i in Enumerable.Range(0, indices.Length).OrderBy(k => indices[k]))
						_Diagram.DiagramObjects.Insert(indices[i], _Objects[i]);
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
				case DiagramEditAction.BringToFront:
				case DiagramEditAction.SendToBack:
				case DiagramEditAction.BringForward:
				case DiagramEditAction.SendBackward:
					_Diagram.DiagramObjects.SetOrder((List<DiagramObject>)_RollbackInfo["DiagramObjects"]);
					break;
				case DiagramEditAction.LockObjects:
				case DiagramEditAction.UnlockObjects:
					foreach (DiagramObject obj in _Objects)
						obj.IsLocked = (bool)_RollbackInfo[obj];
					break;
				case DiagramEditAction.SetAsBackground:
				case DiagramEditAction.UnsetAsBackground:
					foreach (ReferenceDiagramObject obj in _Objects.GetObjectsOfType<ReferenceDiagramObject>())
						obj.IsBackground = (bool)_RollbackInfo[obj];
					break;
			}
			base.RollBack();
		}

		/// <summary>
		/// Changes the drawing order of the diagram's objects, keeping the order among the objects
		/// moved; the whole order before is kept for undo.
		/// </summary>
		private void CommitOrder()
		{
			List<DiagramObject> order = _Diagram.DiagramObjects.ToList();
			_RollbackInfo = new Hashtable();
			_RollbackInfo["DiagramObjects"] = order.ToList();
			List<DiagramObject> moved = order.Where(o => _Objects.Contains(o)).ToList();
			List<DiagramObject> others = order.Where(o => !moved.Contains(o)).ToList();
			if (_Action == DiagramEditAction.BringToFront)
				order = others.Concat(moved).ToList();
			else if (_Action == DiagramEditAction.SendToBack)
				order = moved.Concat(others).ToList();
			// One level: each object moves one place, over the next object that is not moved.
			else if (_Action == DiagramEditAction.BringForward)
			{
				for (int i = order.Count - 2; i >= 0; i--)
					if (moved.Contains(order[i]) && !moved.Contains(order[i + 1]))
						order.Reverse(i, 2);
			}
			else
			{
				for (int i = 1; i < order.Count; i++)
					if (moved.Contains(order[i]) && !moved.Contains(order[i - 1]))
						order.Reverse(i - 1, 2);
			}
			_Diagram.DiagramObjects.SetOrder(order);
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
