/*
 * Holds the description text of one interaction case and saves it as the single "description"
 * entry, which LoadObjectData reads back as text.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
	/// <summary>
	/// One case of an interaction event: a described group of actions, the children of its node
	/// in the InteractionTreeMap.
	/// </summary>
	internal class InteractionCase : PersistableObject
	{
		/// <summary>
		/// Starts as an empty string, not null, so a case that is never given a description still
		/// saves a text value.
		/// </summary>
		private string _Description = "";

		public InteractionCase(PersistableDocument doc)
			: base(doc)
		{
		}

		/// <summary>
		/// This constructor does not set the description; it stays empty until LoadObjectData reads
		/// it.
		/// </summary>
		public InteractionCase(PersistableDocument doc, Guid id)
			: base(doc, id)
		{
		}

		[ComVisible(true)]
		public string Description
		{
			[ComVisible(true)]
			get { return _Description; }
			[ComVisible(true)]
			set { _Description = value; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:InteractionCase"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("description", new Scalar(_Description, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// ToString turns whatever the scalar holds into text.
			_Description = ((Scalar)AssociatedContext.GetEntry("description")).Value.ToString();
		}
	}
}
