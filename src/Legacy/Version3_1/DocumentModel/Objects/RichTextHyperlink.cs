using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A 3.1 rich text hyperlink. It is a rich text panel whose link lives in its interactions,
	/// so it is drawn, styled and saved as a RichTextPanel.
	/// </summary>
	internal class RichTextHyperlink : RichTextPanel
	{
		public RichTextHyperlink( PersistableDocument doc, Guid id ) : base( doc, id )
		{}
	}
}
