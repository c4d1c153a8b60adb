/*
 * Makes equality and hashing of saveable keys depend only on the value that a subclass returns
 * from KeyValue, so equal keys find the same Hashtable entry.
 */
using System;
using Quaratia.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	internal abstract class Keyable : Saveable
	{
		public Keyable(DocumentPersistenceContext ctx): base(ctx)
		{
		}


		[ComVisible(true)]
		public override bool Equals(Object o)
		{
			// Any Keyable with an equal KeyValue compares equal, even if it is a different
			// subclass. Null and non-Keyable objects never do.
			Keyable k = o as Keyable;

			if (k == null)
				return false;
			else
				return (k.KeyValue.Equals(this.KeyValue));
		}

		[ComVisible(true)]
		public override int GetHashCode()
		{
			return KeyValue.GetHashCode();
		}

		protected abstract object KeyValue
		{
			get;
		}

	}
}
