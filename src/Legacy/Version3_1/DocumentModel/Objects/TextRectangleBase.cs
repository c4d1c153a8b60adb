using System;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A rectangle whose text is a RichTextPanel held as its first child. A file that saved no
	/// children (3.1 kept the text on the object itself) gets an empty panel on load, which the
	/// subclass fills from the old text.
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

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			if (DiagramObjects.Count == 0)
				DiagramObjects.Add(new RichTextPanel(ContainingDocument));
		}
	}
}
