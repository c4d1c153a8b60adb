using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A rectangular object showing text. An object that sizes itself to its text overrides
	/// AutoSize together with ResetSize and GetAutoSize.
	/// </summary>
	internal abstract class TextObject : RectangularDiagramObject, IEditableObject
	{
		protected TextObject(PersistableDocument doc) : base(doc) { }
		protected TextObject(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public virtual bool AutoSize
		{
			get { return false; }
		}

		[ComVisible(true)]
		public virtual bool CanEdit
		{
			get { return true; }
		}

		/// <summary>
		/// By default the text is edited in the diagram editor itself.
		/// </summary>
		[ComVisible(true)]
		public virtual object GetEditor(IDiagramEditor diagEd, out EditMode mode)
		{
			mode = EditMode.DiagramEditor;
			return diagEd;
		}

		[ComVisible(true)]
		public virtual void ResetSize()
		{
			throw new InvalidOperationException("If you override AutoSize, you must implement this method");
		}

		protected virtual DualSize GetAutoSize(float width)
		{
			throw new InvalidOperationException("If you override AutoSize, you must implement this method");
		}

		[ComVisible(true)]
		public virtual DualRectangle GetTextRectangle(Graphics gfx)
		{
			return Rectangle;
		}

		[ComVisible(true)]
		public virtual DualRectangle GetTextEditorRectangle(Graphics gfx)
		{
			return GetTextRectangle(gfx);
		}

		/// <summary>
		/// Where a block of the given size goes in targetRect under the vertical alignment: top,
		/// centred (rounded to whole units) or bottom.
		/// </summary>
		protected DualPoint GetAlignedLocation(DualRectangle targetRect, DualSize size)
		{
			switch (VerticalAlignment)
			{
				case StringAlignment.Near:
					return targetRect.Location;
				case StringAlignment.Center:
					return new DualPoint(targetRect.X, (float)Math.Round(targetRect.Y + (targetRect.Height / 2f - size.Height / 2f)));
				default:
					return new DualPoint(targetRect.X, (float)Math.Round(targetRect.Y + (targetRect.Height - size.Height)));
			}
		}
	}
}
