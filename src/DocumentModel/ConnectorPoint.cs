/*
 * Holds a connector point's owning diagram object, its location relative to that object and its
 * direction. All three values are stored as plain COM-visible fields with no checks.
 */
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using mshtml;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel
{
	public class ConnectorPoint
	{
		private DiagramObject _OwnerObject;
		private AxPointF _UnitRelativeLocation;
		private ConnectorPointDirection _Direction;

		/// <summary>
		/// The constructor leaves all three fields at their defaults, so callers set the owner,
		/// location and direction through the properties.
		/// </summary>
		public ConnectorPoint()
		{
		}

		[ComVisible(true)]
		public DiagramObject OwnerObject
		{
			[ComVisible(true)]
			get { return _OwnerObject; }
			[ComVisible(true)]
			set { _OwnerObject = value; }
		}

		[ComVisible(true)]
		public AxPointF UnitRelativeLocation
		{
			[ComVisible(true)]
			get { return _UnitRelativeLocation; }
			[ComVisible(true)]
			set { _UnitRelativeLocation = value; }
		}

		[ComVisible(true)]
		public ConnectorPointDirection Direction
		{
			[ComVisible(true)]
			get { return _Direction; }
			[ComVisible(true)]
			set { _Direction = value; }
		}
	}
}
