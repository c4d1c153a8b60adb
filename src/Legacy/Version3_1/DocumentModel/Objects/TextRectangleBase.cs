using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A rectangle whose text is a RichTextPanel held as its first child.
	/// </summary>
	internal abstract class TextRectangleBase : RectangularDiagramContainer
	{
		protected TextRectangleBase(PersistableDocument doc) : base(doc)
		{
			DiagramObjects.Add(new RichTextPanel(doc));
		}

		protected TextRectangleBase(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public virtual bool AllowTransparentFillColor
		{
			get { return true; }
		}
	}
}
