/*
 * Records one undoable edit to a diagram and applies or reverses it. The constructor fixes the
 * action, the diagram and a shallow copy of the affected objects. Commit captures the objects'
 * invalid rectangles, runs the matching per-action commit, captures them again, then calls the
 * base. RollBack sets the rolled-back flag and runs the matching per-action reversal. Each commit
 * stores what its reversal needs in _RollbackInfo, and several commits read the flag so a later
 * Commit replays saved state as a redo instead of creating new state. RollBack and the rectangle
 * properties depend on data that only Commit fills in, so Commit must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit {
	internal class DiagramEdit : DocumentEdit {
		#region Private Members
		/// <summary>
		/// Filled by Commit before the action runs and still null before the first Commit, so
		/// ObjectRectanglesBeforeEdit must not be read until then.
		/// </summary>
		private ArrayList _OldRectangles;
		/// <summary>
		/// Filled by Commit after the action runs; ObjectRectanglesAfterEdit needs a prior Commit
		/// in the same way.
		/// </summary>
		private ArrayList _NewRectangles;
		/// <summary>
		/// The object copy that every per-action method works on; the link and annotation actions
		/// use only the element at index 0.
		/// </summary>
		private DiagramObjectCollection _Objects;
		/// <summary>
		/// Offset applied to the objects by the Move and Add commits; RollBackAdd resets it to
		/// zero.
		/// </summary>
		private SizeF _MovementOffset;
		private Diagram _Diagram;
		/// <summary>
		/// Object collections that CommitAdd groups and RollBackAdd ungroups; it starts empty, so
		/// an add with no groups set does no grouping.
		/// </summary>
		private ArrayList _Groups;
		private Template _ActiveTemplate;
		private DiagramEditAction _Action;
		/// <summary>
		/// Its shape depends on the action: a Hashtable with string keys for most actions, or one
		/// keyed by DiagramObject for Move and Resize.
		/// </summary>
		private object _RollbackInfo;
		/// <summary>
		/// Set by RollBack and never cleared, so every Commit after the first rollback behaves as a
		/// redo.
		/// </summary>
		private bool _WasRolledBack;

		#endregion

		#region Constructor
		public DiagramEdit(DiagramEditAction action, Diagram d, DiagramObjectCollection objects) {
			_Action = action;
			_Diagram = d;
			// The caller's collection must not be null.
			_Objects = (DiagramObjectCollection)objects.ShallowCopy();
			_Groups = new ArrayList();
		}

		#endregion

		#region Public Properties
		[ComVisible(true)]
		public ArrayList Groups {
			set {
				_Groups = value;
			}
		}

		[ComVisible(true)]
		public DiagramObjectCollection Objects {
			get {
				return _Objects;
			}
		}

		[ComVisible(true)]
		public Diagram Diagram {
			get {
				return _Diagram;
			}
		}

		[ComVisible(true)]
		public DiagramEditAction Action {
			get {
				return _Action;
			}
		}

		[ComVisible(true)]
		public SizeF MovementOffset {
			get {
				return _MovementOffset;
			}
			set {
				_MovementOffset = value;
			}
		}

		[ComVisible(true)]
		public Template ActiveTemplate {
			get {
				return _ActiveTemplate;
			}
			set {
				_ActiveTemplate = value;
			}
		}

		[ComVisible(true)]
		public object RollbackInfo {
			get {
				return _RollbackInfo;
			}
		}

		[ComVisible(true)]
		public bool WasRolledBack {
			get {
				return _WasRolledBack;
			}
		}

		[ComVisible(true)]
		public ArrayList GetRectangles() {
			Control t = new Control();
			Graphics g = t.CreateGraphics();
			Diagram.ApplyCurrentTransform(g);
			ArrayList list = new ArrayList();
			foreach (DiagramObject obj in Objects) {
				list.Add((DualRectangle)obj.GetInvalidRectangle(g, true));
			}

			g.Dispose();
			t.Dispose();
			return list;
		}

		#endregion

		#region DocumentEdit Overrides
		[ComVisible(true)]
		public override void Commit() {
			// Save off the outline rects beforehand
			_OldRectangles = GetRectangles();
			DiagramEditAction action = Action;
			// An action with no case here changes nothing, but the rectangles are still captured
			// and the base commit still runs.
			switch (action) {
				case DiagramEditAction.Delete:
					CommitDelete();
					break;
				case DiagramEditAction.Move:
					CommitMove();
					break;
				case DiagramEditAction.Resize:
					CommitResize();
					break;
				case DiagramEditAction.Add:
					CommitAdd();
					break;
				case DiagramEditAction.Group:
					CommitGroup();
					break;
				case DiagramEditAction.Ungroup:
					CommitUngroup();
					break;
				case DiagramEditAction.BringToFront:
					CommitBringToFront();
					break;
				case DiagramEditAction.SendToBack:
					CommitSendToBack();
					break;
				case DiagramEditAction.BringForward:
					CommitBringForward();
					break;
				case DiagramEditAction.SendBackward:
					CommitSendBackward();
					break;
				case DiagramEditAction.AddLink:
					CommitAddLink();
					break;
				case DiagramEditAction.RemoveLink:
					CommitRemoveLink();
					break;
				case DiagramEditAction.AddAnnotation:
					CommitAddAnnotation();
					break;
				case DiagramEditAction.RemoveAnnotation:
					CommitRemoveAnnotation();
					break;
				case DiagramEditAction.SetTemplate:
					CommitSetTemplate();
					break;
			}

			// now get the invalid rectangles and save away
			_NewRectangles = GetRectangles();
		
			// Runs last, after both rectangle lists exist.
			base.Commit();
		}

		[ComVisible(true)]
		public override void RollBack() {
			// Set before the dispatch; the reversal methods do not read it, but the next Commit
			// does.
			_WasRolledBack = true;
			DiagramEditAction action = Action;
			switch (action) {
				case DiagramEditAction.Delete:
					RollBackDelete();
					break;
				case DiagramEditAction.Move:
					RollBackMove();
					break;
				case DiagramEditAction.Resize:
					RollBackResize();
					break;
				case DiagramEditAction.Add:
					RollBackAdd();
					break;
				case DiagramEditAction.Group:
					RollBackGroup();
					break;
				case DiagramEditAction.Ungroup:
					RollBackUngroup();
					break;
				case DiagramEditAction.BringToFront:
					RollBackBringToFront();
					break;
				case DiagramEditAction.SendToBack:
					RollBackSendToBack();
					break;
				case DiagramEditAction.BringForward:
					RollBackBringForward();
					break;
				case DiagramEditAction.SendBackward:
					RollBackSendBackward();
					break;
				case DiagramEditAction.AddLink:
					RollBackAddLink();
					break;
				case DiagramEditAction.RemoveLink:
					RollBackRemoveLink();
					break;
				case DiagramEditAction.AddAnnotation:
					RollBackAddAnnotation();
					break;
				case DiagramEditAction.RemoveAnnotation:
					RollBackRemoveAnnotation();
					break;
				case DiagramEditAction.SetTemplate:
					RollBackSetTemplate();
					break;
			}

			base.RollBack();
		}

		private void CommitSetTemplate() {
			// The key is stored only when a template is active; a missing key is what tells the
			// reversal to clear the template.
			Hashtable rollbackInfo = new Hashtable();
			if (_Diagram.ActiveTemplate != null) {
				rollbackInfo["Template"] = _Diagram.ActiveTemplate;
			}
			_RollbackInfo = rollbackInfo;
			// If the library no longer holds the template, a message is shown and the diagram
			// keeps its template, but the rollback data has already been replaced.
			if(((DesignDocument)_Diagram.ContainingDocument).TemplateLibrary.HasTemplate(ActiveTemplate)) {
				_Diagram.ActiveTemplate = ActiveTemplate;
			}else{
				MessageBox.Show("The template no longer exists.\r\nThis action cannot be completed.");
			}
		}

		private void RollBackSetTemplate() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			// The Hashtable indexer returns null for a missing key, which sends control to the
			// branch that clears the template.
			if (rollbackInfo["Template"] != null) {
				Template t = (Template)rollbackInfo["Template"];
				if(((DesignDocument)_Diagram.ContainingDocument).TemplateLibrary.HasTemplate(t)) {
					_Diagram.ActiveTemplate = t;
				}else{
					MessageBox.Show("The template no longer exists.\r\nThis action cannot be completed.");
				}
			}
			else
				_Diagram.ActiveTemplate = null;
		}

		#endregion

		#region Properties
		[ComVisible(true)]
		public DualRectangle[] ObjectRectanglesBeforeEdit {
			get {
				return (DualRectangle[])_OldRectangles.ToArray(typeof(DualRectangle));
			}
		}

		[ComVisible(true)]
		public DualRectangle[] ObjectRectanglesAfterEdit {
			get {
				return (DualRectangle[])_NewRectangles.ToArray(typeof(DualRectangle));
			}
		}
		#endregion

		#region CommitLink/RollBackLink
		private void CommitAddLink() {
			// The first commit creates a link with the argumentless AddLink; a redo re-adds the
			// Link instance saved earlier, so the same object comes back.
			if (_WasRolledBack == true) {
				Hashtable ht = (Hashtable)_RollbackInfo;
				Link l = (Link)ht["Link"];
				Objects[0].AddLink(l);
			} else {
				Objects[0].AddLink();
			}
			Hashtable rollbackInfo = new Hashtable();
			// Saved after the add so the next reversal and any redo work with this link.
			rollbackInfo["Link"] = Objects[0].GetEditingLink();
			_RollbackInfo = rollbackInfo;
		}

		private void RollBackAddLink() {
			// Leaves _RollbackInfo untouched, so the saved link is still there for a redo.
			Objects[0].RemoveLink();
		}

		private void CommitRemoveLink() {
			Hashtable rollbackInfo = new Hashtable();
			// Captured before removal, because RollBackRemoveLink re-adds exactly this instance.
			rollbackInfo["Link"] = Objects[0].GetEditingLink();
			_RollbackInfo = rollbackInfo;
			Objects[0].RemoveLink();
		}
		
		private void RollBackRemoveLink() {
			Hashtable ht = (Hashtable)_RollbackInfo;
			Link l = (Link)ht["Link"];
			Objects[0].AddLink(l);
		}
		#endregion

		#region CommitAnnotation/RollBackAnnotation
		private void CommitAddAnnotation() {
			// Same pattern as the links: the first commit creates a new annotation, and a redo
			// re-attaches the saved instance.
			if (_WasRolledBack == true) {
				Hashtable ht = (Hashtable)_RollbackInfo;
				Annotation a = (Annotation)ht["Annotation"];
				Objects[0].ContainingDocument.AddAnnotation(Objects[0], a);
			} else {
				Objects[0].ContainingDocument.Annotate(Objects[0]);
			}
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["Annotation"] = Objects[0].Annotation;
			_RollbackInfo = rollbackInfo;
		}

		private void RollBackAddAnnotation() {
			Objects[0].ContainingDocument.RemoveAnnotation(Objects[0]);
		}

		private void CommitRemoveAnnotation() {
			Hashtable rollbackInfo = new Hashtable();
			// Read before removal so the reversal can re-attach the same annotation.
			rollbackInfo["Annotation"] = Objects[0].Annotation;
			_RollbackInfo = rollbackInfo;
			Objects[0].ContainingDocument.RemoveAnnotation(Objects[0]);
		}

		private void RollBackRemoveAnnotation() {
			Hashtable ht = (Hashtable)_RollbackInfo;
			Annotation a = (Annotation)ht["Annotation"];
			Objects[0].ContainingDocument.AddAnnotation(Objects[0], a);
		}
		#endregion
			
		#region CommitOrderChange/RollBackOrderChange
		
		private void CommitBringToFront() {
			// Every order change snapshots the diagram's whole object collection and reorders the
			// live one; the reversal replaces the collection with the snapshot instead of applying
			// the opposite move.
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["DiagramObjects"] = (DiagramObjectCollection)Diagram.DiagramObjects.ShallowCopy();
			_RollbackInfo = rollbackInfo;
			Diagram.DiagramObjects.BringToFront(Objects);
		}

		private void RollBackBringToFront() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			// Assigns the snapshot back as the diagram's collection, so the exact prior order
			// returns whatever the reorder did.
			Diagram.DiagramObjects = (DiagramObjectCollection)rollbackInfo["DiagramObjects"];
		}

		private void CommitSendToBack() {
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["DiagramObjects"] = (DiagramObjectCollection)Diagram.DiagramObjects.ShallowCopy();
			_RollbackInfo = rollbackInfo;
			Diagram.DiagramObjects.SendToBack(Objects);
		}

		private void RollBackSendToBack() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			Diagram.DiagramObjects = (DiagramObjectCollection)rollbackInfo["DiagramObjects"];
		}

		private void CommitBringForward() {
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["DiagramObjects"] = (DiagramObjectCollection)Diagram.DiagramObjects.ShallowCopy();
			_RollbackInfo = rollbackInfo;			
			Diagram.DiagramObjects.BringForwardOneLevel(Objects);
		}

		private void RollBackBringForward() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			Diagram.DiagramObjects = (DiagramObjectCollection)rollbackInfo["DiagramObjects"];
		}

		private void CommitSendBackward() {
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["DiagramObjects"] = (DiagramObjectCollection)Diagram.DiagramObjects.ShallowCopy();
			_RollbackInfo = rollbackInfo;
			Diagram.DiagramObjects.SendBackOneLevel(Objects);
		}

		private void RollBackSendBackward() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			Diagram.DiagramObjects = (DiagramObjectCollection)rollbackInfo["DiagramObjects"];
		}

		#endregion

		#region CommitGrouping/RollBackGrouping
		private Hashtable CopyObjectsToGroupId() {
			// Clones each ArrayList value, so later Group or UnGroup calls that change the
			// diagram's lists do not reach the saved copy.
			Hashtable ht = new Hashtable();
			foreach (object key in Diagram.ObjectsToGroupId.Keys) {
				ArrayList list = Diagram.ObjectsToGroupId[key] as ArrayList;
				ht.Add(key, list.Clone());
			}
			return ht;
		}

		private Hashtable CopyGroupIdToObjects() {
			// Copies each group's object collection with ShallowCopy, to pair with
			// CopyObjectsToGroupId.
			Hashtable ht = new Hashtable();
			foreach (object key in Diagram.GroupIdToObjects.Keys) {
				DiagramObjectCollection dc = Diagram.GroupIdToObjects[key] as DiagramObjectCollection;
				ht.Add(key, dc.ShallowCopy());
			}
			return ht;
		}
		
		private void CommitGroup() {
			// Both maps are saved, and the reversal assigns both together so the two stay
			// consistent with each other.
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["ObjectsToGroupId"] = CopyObjectsToGroupId();
			rollbackInfo["GroupIdToObjects"] = CopyGroupIdToObjects();
			_RollbackInfo = rollbackInfo;
			Diagram.Group(Objects);
		}

		private void RollBackGroup() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			Diagram.ObjectsToGroupId = (Hashtable)rollbackInfo["ObjectsToGroupId"];
			Diagram.GroupIdToObjects = (Hashtable)rollbackInfo["GroupIdToObjects"];
		}

		private void CommitUngroup() {
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["ObjectsToGroupId"] = CopyObjectsToGroupId();
			rollbackInfo["GroupIdToObjects"] = CopyGroupIdToObjects();
			_RollbackInfo = rollbackInfo;
			Diagram.UnGroup(Objects);
		}

		private void RollBackUngroup() {
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			Diagram.ObjectsToGroupId = (Hashtable)rollbackInfo["ObjectsToGroupId"];
			Diagram.GroupIdToObjects = (Hashtable)rollbackInfo["GroupIdToObjects"];
		}
		#endregion

		#region Commit/RollbackAdd
		private void CommitAdd() {
			// Every reference object is checked before anything changes; one missing reference
			// stops the whole add with a message, leaving the diagram and _RollbackInfo as they
			// were.
			foreach (DiagramObject o in Objects) {
				if (o is ReferenceDiagramObject) {
					ReferenceDiagramObject refObj = (ReferenceDiagramObject)o;
					Reference r = (Reference)refObj.ContainedReference;
					if(!((DesignDocument)_Diagram.ContainingDocument).ReferenceLibrary.HasReference(r)) {
						MessageBox.Show("The reference no longer exists.\r\nThis action cannot be completed.");
						return;
					}
				}
			}

			// Objects are shifted by the offset before they are added; with MovementOffset (10,5),
			// each object lands 10 right and 5 down of where it was.
			foreach (DiagramObject o in Objects) {
				o.Move(MovementOffset);
			}
			this.Diagram.DiagramObjects.AddRange(this.Objects);
			// Regrouping runs after the objects are back in the diagram.
			foreach (DiagramObjectCollection dc in _Groups) {
				this.Diagram.Group(dc);
			}

			// On a redo, the annotations saved by the previous commit are re-attached; the first
			// commit skips this.
			if(_WasRolledBack) {
				Hashtable rbInfo = (Hashtable)_RollbackInfo;
				Hashtable annotationRbInfo = (Hashtable)rbInfo["Annotations"];
				foreach (DiagramObject o in annotationRbInfo.Keys) {
					this.Diagram.ContainingDocument.AddAnnotation(o, (Annotation)annotationRbInfo[o]);
				}
			}

			// Only objects that have an annotation are recorded, keyed by the object.
			Hashtable ht = new Hashtable();
			foreach (DiagramObject o in Objects) {
				if(o.Annotation != null) {
					ht[o] = o.Annotation;
				}
			}
			Hashtable newRbInfo = new Hashtable();
			newRbInfo["Annotations"] = ht;
			_RollbackInfo = newRbInfo;
		}

		private void RollBackAdd() {
			// Ungroups before removing the objects, the reverse of the order CommitAdd uses.
			foreach (DiagramObjectCollection dc in _Groups) {
				this.Diagram.UnGroup(dc);
			}
			this.Diagram.DiagramObjects.RemoveRange(this.Objects);
			// The objects are removed without being moved back, so zeroing the offset stops a redo
			// from shifting them a second time; with (10,5), a redo would otherwise add (20,10) in
			// total.
			MovementOffset = new SizeF(0, 0);
		}
		#endregion

		#region Commit/RollbackDelete
		private void CommitDelete() {
			// Annotations and both group maps are saved before removal, because removal may change
			// them.
			Hashtable ht = new Hashtable();
			foreach (DiagramObject o in Objects) {
				if (o.Annotation != null) {
					ht[o] = o.Annotation;
				}
			}
			Hashtable rollbackInfo = new Hashtable();
			rollbackInfo["Annotations"] = ht;
			rollbackInfo["ObjectsToGroupId"] = CopyObjectsToGroupId();
			rollbackInfo["GroupIdToObjects"] = CopyGroupIdToObjects();
			_RollbackInfo = rollbackInfo;
			this.Diagram.DiagramObjects.RemoveRange(this.Objects);
		}

		private void RollBackDelete() {
			// Same reference check as CommitAdd; if it fails, nothing is restored and the objects
			// stay deleted.
			foreach (DiagramObject o in Objects) {
				if (o is ReferenceDiagramObject) {
					ReferenceDiagramObject refObj = (ReferenceDiagramObject)o;
					Reference r = (Reference)refObj.ContainedReference;
					if(!((DesignDocument)_Diagram.ContainingDocument).ReferenceLibrary.HasReference(r)) {
						MessageBox.Show("The reference no longer exists.\r\nThis action cannot be completed.");
						return;
					}
				}
			}

			// The objects are re-added first, the saved group maps then replace the live ones
			// whole, and the annotations are re-attached last.
			Hashtable rollbackInfo = (Hashtable)_RollbackInfo;
			// First re-add the objects.
			this.Diagram.DiagramObjects.AddRange(this.Objects);

			// next put the group info back
			this.Diagram.ObjectsToGroupId = (Hashtable)rollbackInfo["ObjectsToGroupId"];
			this.Diagram.GroupIdToObjects = (Hashtable)rollbackInfo["GroupIdToObjects"];

			// Next, restore annotations
			Hashtable ht = (Hashtable)rollbackInfo["Annotations"];
			foreach (DiagramObject o in ht.Keys) {
				this.Diagram.ContainingDocument.AddAnnotation(o, (Annotation)ht[o]);
			}
		}

		#endregion

		#region CommitResize/RollBackResize
		private void CommitResize() {
			// On a redo, each resize box gets back the offset saved by the earlier commit,
			// overwriting the negated value that RollBackResize left on it.
			if (_WasRolledBack == true) {
				Hashtable info = (Hashtable)_RollbackInfo;
				foreach (DiagramObject o in _Objects) {
					Hashtable targetInfo = (Hashtable)info[o];
					foreach (ResizeBox r in o.ResizeBoxes) {
						r.MovementOffset = (DualSize)targetInfo[r];
					}
				}
			}
			
			// Saves each box's current offset, keyed by object and then by box, before Resize uses
			// it.
			Hashtable ht = new Hashtable();
			foreach (DiagramObject o in _Objects) {
				Hashtable info = new Hashtable();
				ht[o] = info;
				foreach (ResizeBox r in o.ResizeBoxes) {
					info[r] = r.MovementOffset;
				}
				o.Resize();
			}
			_RollbackInfo = ht;
		}
		
		private void RollBackResize() {
			Hashtable info = (Hashtable)_RollbackInfo;
			foreach (DiagramObject o in _Objects) {
				Hashtable resizeBoxInfo = (Hashtable)info[o];
				// Each saved offset is negated and applied again; a box saved at (4,-2) is set to
				// (-4,2) and the object resized back, and a redo restores (4,-2).
				foreach (ResizeBox r in resizeBoxInfo.Keys) {
					DualSize d = (DualSize)resizeBoxInfo[r];
					// need to negate this before re-setting
					d.Width = -d.Width;
					d.Height = -d.Height;
					r.MovementOffset = d;
				}
				o.Resize();
			}
		}
		#endregion

		#region CommitMove/RollBackMove
		private void CommitMove() {
			// Every object is stored with the same offset, so the reversal has one value per
			// object to negate.
			Hashtable ht = new Hashtable();			
			foreach (DiagramObject o in _Objects) {
				ht[o] = MovementOffset;
				o.Move(MovementOffset);
			}
			_RollbackInfo = ht;
		}

		private void RollBackMove() {
			Hashtable ht = (Hashtable)_RollbackInfo;
			// Walks the saved keys, which are the same objects CommitMove moved; with an offset of
			// (10,5), each is moved by (-10,-5).
			foreach (DiagramObject o in ht.Keys) {
				SizeF s = (SizeF)ht[o];
				s.Width = -s.Width;
				s.Height = -s.Height;
				o.Move(s);
			}
		}
		#endregion
	}
}
