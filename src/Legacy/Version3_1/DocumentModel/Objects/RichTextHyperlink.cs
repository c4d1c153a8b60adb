using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A rich text panel used as a hyperlink; it is drawn and saved like the panel, under its own
	/// type name.
	/// </summary>
	internal class RichTextHyperlink : RichTextPanel
	{
		public RichTextHyperlink( PersistableDocument doc, Guid id ) : base( doc, id )
		{}

		public override string TypeName
		{
			get { return "Quaratia:DiagramObject:RichTextHyperlink"; }
		}
	}
}
