/*
 * Carries the diagram objects involved in a list change as two lists: the updated objects and the
 * old ones.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Drawing;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
	public class DiagramObjectListChangedEventArgs : EventArgs
	{
		private List<DiagramObject> _UpdatedObjects;
		private List<DiagramObject> _OldObjects;

		/// <summary>
		/// Copies both sequences into new lists, so later changes to the caller's collections are
		/// not seen here; a null argument makes the List constructor throw.
		/// </summary>
		public DiagramObjectListChangedEventArgs(IEnumerable<DiagramObject> newObjs, IEnumerable<DiagramObject> oldObjs)
		{
			_UpdatedObjects = new List<DiagramObject>(newObjs);
			_OldObjects = new List<DiagramObject>(oldObjs);
		}

		[ComVisibleAttribute(true)]
		public IEnumerable<DiagramObject> UpdatedObjects
		{
			[ComVisibleAttribute(true)]
			get { return _UpdatedObjects; }
		}

		[ComVisibleAttribute(true)]
		public IEnumerable<DiagramObject> OldObjects
		{
			[ComVisibleAttribute(true)]
			get { return _OldObjects; }
		}

	}
}
