/*
 * A library element wrapping one Template. It saves the template after the base name as an object
 * reference under "contained-template" and restores it in the same order. IsBlank looks through
 * the template to its diagram's objects.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.Libraries
{
	/// <summary>
	/// A library entry holding a template.
	/// </summary>
	internal class TemplateLibraryElement : LibraryElement
	{
		private Template _ContainedTemplate;

		public TemplateLibraryElement(PersistableDocument doc) : base(doc) { }
		public TemplateLibraryElement(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public Template ContainedTemplate
		{
			get { return _ContainedTemplate; }
			set { _ContainedTemplate = value; }
		}

		/// <summary>
		/// True for a template with nothing on it.
		/// </summary>
		[ComVisible(true)]
		public bool IsBlank
		{
			// This needs a template to be set. With ContainedTemplate null, for example on a new
			// element, reading IsBlank throws.
			get { return _ContainedTemplate.Diagram.DiagramObjects.Count == 0; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:TemplateLibraryElement"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			// The key must match the one read in LoadObjectData.
			AssociatedContext.SaveEntry("contained-template", new ObjectReference(_ContainedTemplate, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			_ContainedTemplate = (Template)((ObjectReference)AssociatedContext.GetEntry("contained-template")).ReferredObject;
		}
	}
}
