/*
 * Event data carrying the DocumentPropertyKeyItem that was deleted; the private setter means the
 * item is fixed by the constructor.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.SpecGen;
using Quaratia.DocumentModel.Generators;



using Saveable = Quaratia.DocumentModel.Saving.Saveable;
using Scalar = Quaratia.DocumentModel.Saving.Scalar;
using List = System.Collections.Generic.List<object>;
using Component = System.ComponentModel.Component;

namespace Quaratia.DocumentModel {
	public class PropertyDeletedEventArgs : EventArgs {

		private DocumentPropertyKeyItem deletedItem;

		/// <summary>
		/// No null check is made, so a null item is stored as given.
		/// </summary>
		public PropertyDeletedEventArgs(DocumentPropertyKeyItem item) {
			this.DeletedItem = item;
		}

		public DocumentPropertyKeyItem DeletedItem {
			get { return deletedItem; }
			private set { deletedItem = value; }
		}
	}

}
