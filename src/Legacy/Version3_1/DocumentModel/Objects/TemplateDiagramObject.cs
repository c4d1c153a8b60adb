using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A reference object whose contained page fragment is a template; its objects are
	/// generated as the page's own.
	/// </summary>
	internal class TemplateDiagramObject : ReferenceDiagramObject
	{
		public TemplateDiagramObject(PersistableDocument doc, Guid id) : base(doc, id) { }
	}
}
