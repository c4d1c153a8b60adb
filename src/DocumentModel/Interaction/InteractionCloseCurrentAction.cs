/*
 * Supplies only metadata for an action that closes the current window: one localized label, used
 * as both description and editor text, and a fixed type name.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Generators;
using Quaratia.DocumentModel.Expressions;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
	internal class InteractionCloseCurrentAction : InteractionAction
	{
		public InteractionCloseCurrentAction(PackageObject owner)
			: base(owner)
		{
		}

		public InteractionCloseCurrentAction(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}


		[ComVisible(true)]
		public override string Description
		{
			[ComVisible(true)]
			get 
			{
				return Local.GetString("Close Current Window");
			}
		}

		[ComVisible(true)]
		public override string EditorText
		{
			[ComVisible(true)]
			get
			{
				return Local.GetString("Close Current Window");
			}
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				// Fixed and not localized, unlike the two texts above.
				return "Quaratia:InteractionCloseCurrentAction";
			}
		}
	}
}
