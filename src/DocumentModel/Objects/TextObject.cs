/*
 * Base for rectangular diagram objects that hold editable text. Subclasses supply the plain and
 * attributed text. By default editing is allowed and auto-sizing is off. A subclass that turns
 * AutoSize on must also override ResetSize and GetAutoSize, because their defaults throw.
 * GetAlignedLocation places content of a given size inside a rectangle by vertical alignment.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
	internal abstract class TextObject : RectangularDiagramObject, IEditableObject
	{
		protected TextObject(PackageObject owner) : base(owner)
		{
		}

		protected TextObject(PackageObject owner, Guid id) : base(owner, id)
		{
		}

		#region IEditableObject Members

		[ComVisible(true)]
		public virtual bool AutoSize
		{
			[ComVisible(true)]
			get
			{
				return false;
			}
		}

		[ComVisible(true)]
		public virtual bool CanEdit
		{
			[ComVisible(true)]
			get
			{
				return true;
			}
		}

		#endregion
		
		[ComVisible(true)]
		public abstract AxAttributedString AttributedString
		{
			[ComVisible(true)]
			get;

			[ComVisible(true)]
			set;
		}

		[ComVisible(true)]
		public abstract string Text
		{
			[ComVisible(true)]
			get;

			[ComVisible(true)]
			set;
		}

		protected override void OnParentChanged()
		{
			// Resizing is skipped while the object is loading or has no parent.
			if (AutoSize && !Loading && Parent != null)
			{
				ResetSize();
			}

			// The base handler runs only after any resize, so it sees the new size.
			base.OnParentChanged();
		}

		[ComVisible(true)]
		public virtual void ResetSize()
		{
			// This is reached only when a subclass reports AutoSize true without overriding this
			// method.
			throw new InvalidOperationException("If you override AutoSize, you must implement this method");
		}

		protected virtual AxSizeF GetAutoSize(float width)
		{
			throw new InvalidOperationException("If you override AutoSize, you must implement this method");
		}

		[ComVisible(true)]
		public virtual AxRectangleF GetTextEditorRectangle(IGraphics gfx)
		{
			// The graphics argument is unused here; the editor simply covers the object's own
			// rectangle.
			return Rectangle;
		}

		[ComVisible(true)]
		public virtual AxRectangleF GetTextRectangle()
		{
			return Rectangle;
		}

		protected AxPointF GetAlignedLocation(AxRectangleF targetRect, AxSizeF size)
		{
			// Only the vertical position changes; X always stays at the target's left edge.
			switch (VerticalAlignment)
			{
				case AxStringAlignment.Near:
					return targetRect.Location;
				case AxStringAlignment.Center:
					// For Y=10, Height=40 and content height 15, this gives 10+(20-7.5)=22.5, and
					// Math.Round's round-to-even turns that into 22.
					return new AxPointF(targetRect.X, (float) Math.Round(targetRect.Y + (targetRect.Height / 2f - size.Height / 2f)));
				case AxStringAlignment.Far:
					// With the same numbers, this gives 10+(40-15)=35, so the content sits flush
					// with the bottom.
					return new AxPointF(targetRect.X, (float) Math.Round(targetRect.Y + (targetRect.Height - size.Height)));
				default:
					throw new InvalidOperationException("This is to make the compiler happy.");
			}
		}
	}
}
