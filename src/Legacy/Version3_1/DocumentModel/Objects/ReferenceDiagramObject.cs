/*
 * Shows a non-resizable view of another diagram, held as a PageFragment, inside the current
 * diagram. Graphics rendering draws the referenced diagram clipped to this object's rectangle and
 * shifted so the content's bounding corner sits at the rectangle's corner. It can then overlay a
 * dotted gray border, while HTML rendering adds nothing itself. Copying into another document
 * creates a new reference in that document, and editing hands control to the diagram editor
 * itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class ReferenceDiagramObject : RectangularDiagramObject, IEditableObject
	{
		private	static readonly Color _BORDER_PEN_COLOR = Color.Gray;

		private static Hashtable _ReferenceTable = new Hashtable();


		private PageFragment _ContainedReference;
		private bool _IsBackground;

		/// <summary>
		/// Constructor
		/// </summary>
		public ReferenceDiagramObject(PageFragment rf, PersistableDocument doc) : base(doc)
		{
			SetContainedReference(rf);			
			// Locks every resize handle against the user; the constructor taking only a document
			// and id skips both this and setting the reference.
			DisallowResizing();
		}

		public ReferenceDiagramObject(PageFragment rf, PersistableDocument doc, Guid id) : base(doc, id)
		{
			SetContainedReference(rf);			
			DisallowResizing();
		}

		public ReferenceDiagramObject(PersistableDocument doc, Guid id) : base(doc, id)
		{
		}

		private void DisallowResizing()
		{
			foreach (ResizeBox box in this.ResizeBoxes)
				box.AllowUserMove = false;
		}

		public PageFragment ContainedReference { get { return _ContainedReference; } }

		public bool IsBackground { get { return _IsBackground; } set { _IsBackground = value; } }

		public static void UpdateSizes( Reference rf )
		{
		}

		public void SetContainedReference(PageFragment rf)
		{
			_ContainedReference = rf;
		}

		protected override void OnParentChanged(System.EventArgs e)
		{			
			base.OnParentChanged (e);			
		}

		#region IEditableObject Members

		public virtual bool CanEdit { get{ return true; }	}

		/// <summary>
		/// Returns the diagram editor itself with mode DiagramEditor, so this object is edited
		/// inside the diagram editor rather than with its own editor.
		/// </summary>
		public virtual object GetEditor( IDiagramEditor diagEd, out EditMode mode )
		{
			mode = EditMode.DiagramEditor;
			return diagEd;
		}

		#endregion

		public override string TypeName { get { return "Quaratia:DiagramObject:Reference"; } }

		public override DiagramObject Copy(PersistableDocument newDoc)
		{
			ReferenceDiagramObject obj = (ReferenceDiagramObject) base.Copy(newDoc);

			PageFragment oldReference = _ContainedReference;
			DesignDocument newDocCast = (DesignDocument) newDoc;
			// Casts the held fragment to Reference, and the copy receives a reference newly added
			// to the target document instead of sharing the old one.
			PageFragment newReference = ((Reference)oldReference).AddReferenceToDocument(newDocCast, false);

			obj._ContainedReference = null;
			obj.SetContainedReference( newReference );

			return obj;
		}

		public override void CommitObjectData()
		{
			base.CommitObjectData();
			
			AssociatedContext.SaveEntry("referred-master", new ObjectReference(ContainedReference, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("is-background", _IsBackground.ToString());
			AssociatedContext.SaveEntry("legacy-skip-check", true.ToString());
		}

		public override void LoadObjectData()
		{
			base.LoadObjectData();
			
			SetContainedReference((Reference) ((ObjectReference) AssociatedContext.GetEntry("contained-reference")).ReferredObject);
		}

		public override void Render(DiagramRenderingContext ctx)
		{
			// ReferenceMode is true only while this object and its referenced content render, and
			// it is cleared afterwards.
			ctx.ReferenceMode = true;

			if (ctx.Type == DiagramRenderType.Graphics)
				Render(ctx, Rectangle);
			else if (ctx.Type == DiagramRenderType.Html)
			{
				Render((HtmlRenderingContext)ctx.Context);
			}
			ctx.ReferenceMode = false;
		}

		private void Render(HtmlRenderingContext hrc)
		{
			/*This doesn't need to do anything.
			 * String formats are created when rendering children
			 */ 
		}

		public override void RenderMove(DiagramRenderingContext ctx)
		{
			if (ctx.Type == DiagramRenderType.Graphics)
				Render(ctx, MovedRectangle);
		}

		private void Render(DiagramRenderingContext ctx, DualRectangle rect)
		{

			//Clip region to actual size of rect
			Graphics gfx = (Graphics)ctx.Context;
			
			DualRectangle containedDiagramRect = (DualRectangle) _ContainedReference.Diagram.DiagramObjects.BoundingRectangle;

			GraphicsState oldState 
				= gfx.Save();

			
			// Converts a 1×1 world size into device space; the clip is enlarged by that amount
			// beyond the object's rectangle.
			DualSize offsetSize = DrawingFunctions.TransformSize(	
					CoordinateSpace.World,
					CoordinateSpace.Device, 
					new DualSize(1,1), 
					gfx );

			DualRectangle newClip = new DualRectangle(rect.Location, rect.Size + offsetSize);

			gfx.SetClip((RectangleF)newClip, CombineMode.Intersect);
			

			// Example: with this object at (100, 50) and the referenced content's bounding box at
			// (20, 10), drawing shifts by (80, 40), so the content's top-left corner lands on this
			// object's top-left corner.
			gfx.TranslateTransform( 
				rect.X - containedDiagramRect.X,
				rect.Y - containedDiagramRect.Y 
				);
			
			// Footnotes are switched off on the referenced diagram only for this draw, and the
			// previous setting is then restored.
			bool oldValue = _ContainedReference.Diagram.ShowFootnotes;
			_ContainedReference.Diagram.ShowFootnotes = false;
			_ContainedReference.Diagram.Render( ctx );
			_ContainedReference.Diagram.ShowFootnotes = oldValue;

			// Restoring the saved state removes both the clip and the translation before the
			// border is drawn.
			gfx.Restore(oldState);

			if ( ctx.MaskReferenceObjects )
			{
				DualRectangle borderRect = DrawingFunctions.TransformRectangle( CoordinateSpace.Device,
					CoordinateSpace.World, rect, gfx );
				
				// The border is drawn in device space with a reset transform, display units, scale
				// 1 and a zero-width pen, so it stays one pixel thin at any zoom.
				oldState = gfx.Save();
				gfx.ResetTransform();

				gfx.PageUnit = GraphicsUnit.Display;
				gfx.PageScale = 1.0F;

				Pen borderPen = new Pen(_BORDER_PEN_COLOR, 0);
				borderPen.DashStyle = DashStyle.Dot;
				gfx.DrawRectangle(borderPen, (Rectangle)borderRect);

				gfx.Restore(oldState);
			}
		}
	}
}
