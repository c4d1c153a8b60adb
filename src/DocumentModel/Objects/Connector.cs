/*
 * Models a diagram connector: a chain of segments running from a start point to an end point.
 * Either end can be attached to a named connector point on a rectangular diagram object, and an
 * attached end is resolved live from that object. InitializeSegments builds the path by routing
 * between the two ends, CompactSegments tidies it, and MoveSegment lets a single segment be
 * dragged. A rich-text label kept at DiagramObjects[0] is re-centred at the path's length midpoint
 * whenever the segments change. The path is drawn to graphics, or to HTML as one PNG-backed DIV
 * per segment; the connector is saved and loaded through AssociatedContext entries, and
 * SingleConnectorEdit captures old state so an edit can be rolled back.
 */
namespace Quaratia.DocumentModel.Objects
{
	using Quaratia.Constants;
	using Quaratia.Platform;
	using Quaratia.Platform.Controls;
	using Quaratia.Platform.Drawing;
	using Quaratia.DocumentModel.DiagramEditor;
	using Quaratia.DocumentModel.Edit;
	using Quaratia.DocumentModel.Saving;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.InteropServices;

	internal class Connector : RectangularDiagramObject, IDiagramObjectContainer
	{
		private const float CONNECTOR_PADDNG = 6f;
		/// <summary>
		/// Tolerance used by CompactSegments to treat a segment as zero-length, and by
		/// IsLessThanTenPixelConnector to treat two coordinates as aligned.
		/// </summary>
		private const float FLOAT_THRESHOLD = 0.1f;
		/// <summary>
		/// Maps each line style either to a built-in AxDashStyle or to a float[] of dash and gap
		/// lengths; Render tests the value's runtime type to choose between them. The static
		/// constructor fills it once and every connector shares it, so any change made through
		/// ConnectorStyleToDashStyle reaches all instances.
		/// </summary>
		private static SortedDictionary<ConnectorLineStyle, object> CONNECTOR_STYLES;
		/// <summary>
		/// Ordered path pieces; GetSegmentPoints reads only each segment's ToPoint, so consecutive
		/// segments are expected to share endpoints.
		/// </summary>
		private List<ConnectorSegment> _Segments;
		/// <summary>
		/// Fallback end position used when no attached object resolves it, and the value saved to
		/// the document; the start side has no such field and falls back to Location instead.
		/// </summary>
		private AxPointF _EndPoint;
		private RectangularDiagramObject _StartDiagramObject;
		private string _StartConnectorName;
		private RectangularDiagramObject _EndDiagramObject;
		private string _EndConnectorName;
		/// <summary>
		/// Set by the start, end, location and attached-object setters when the value actually
		/// differs; with auto-reflow off it is the only thing that lets InitializeSegments
		/// re-route, and InitializeSegments and Move clear it.
		/// </summary>
		private bool _StartOrEndPointChanged;
		private bool _Initialized;
		/// <summary>
		/// These four hold the optional start-arrow, end-arrow and line-style entries read in
		/// LoadObjectData until OnLoadComplete writes them into LinePattern and LineEnds.
		/// </summary>
		private ConnectorLineStyle _TempLineStyle;
		private ConnectorArrowStyle _TempStartArrow;
		private ConnectorArrowStyle _TempEndArrow;
		private bool _TempConvertsLineStyleAndArrows;
		/// <summary>
		/// Child objects; the label RichTextPanel is expected at index 0, because _RichTextPanel,
		/// Render and UpdateRichTextLocation all cast element 0.
		/// </summary>
		private DiagramObjectCollection _DiagramObjects = new DiagramObjectCollection();
		/// <summary>
		/// When true, InitializeSegments re-routes on every call and Move leaves segment
		/// coordinates alone.
		/// </summary>
		private bool _AutoReflowInEditor = true;
		/// <summary>
		/// Default style applied to each new connector by the public constructor and used by
		/// OnStylePropertyChanged to push style properties.
		/// </summary>
		private static ConnectorModeStyle _CONNECTOR_STYLE;
		[ComVisible(true)]
		public enum MultiConnectorEditAction
		{
			LineStyleEdit,
			ArrowStyleEdit
		}

		/// <summary>
		/// Selects which branch SingleConnectorEdit.Commit and RollBack run.
		/// </summary>
		[ComVisible(true)]
		public enum SingleConnectorEditAction
		{
			StartPointMove,
			EndPointMove,
			SegmentMove,
			Reflow,
			AutoReflow,
			DoNotAutoReflow
		}

		/// <summary>
		/// Builds the shared default style (one-unit width, solid pattern, no arrow ends) and the
		/// dash table. Solid, ShortDashes and Dots map to built-in styles; the other patterns are
		/// custom arrays, e.g. {9, 4, 2, 4} for DashDot. ConnectorLineStyle.None gets no entry, and
		/// Render never looks it up because it skips line drawing for None.
		/// </summary>
		static Connector()
		{
			Connector.CONNECTOR_STYLES = new SortedDictionary<ConnectorLineStyle, object>();
			ConnectorModeStyle connectorModeStyle = new ConnectorModeStyle();
			connectorModeStyle.BorderWidth = 1f;
			connectorModeStyle.BorderFill = new SolidFill(AxColor.FromArgb(0, 153, 204));
			connectorModeStyle.LinePattern = ConnectorLineStyle.Solid;
			connectorModeStyle.LineEnds = new ArrowPair(ConnectorArrowStyle.None, ConnectorArrowStyle.None);
			Connector.ConnectorModeStyle = connectorModeStyle;
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.Solid, AxDashStyle.Solid);
			SortedDictionary<ConnectorLineStyle, object> cONNECTORSTYLESs = Connector.CONNECTOR_STYLES;
			ConnectorLineStyle connectorLineStyle = ConnectorLineStyle.LongDashes;
			float[] singleArray = new float[] { 17f, 8f };
			cONNECTORSTYLESs.Add(connectorLineStyle, singleArray);
			SortedDictionary<ConnectorLineStyle, object> cONNECTORSTYLESss = Connector.CONNECTOR_STYLES;
			ConnectorLineStyle connectorLineStyle1 = ConnectorLineStyle.MediumDashes;
			float[] singleArray1 = new float[] { 9f, 4f };
			cONNECTORSTYLESss.Add(connectorLineStyle1, singleArray1);
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.ShortDashes, AxDashStyle.Dash);
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.DashDot, new float[] { 9f, 4f, 2f, 4f });
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.DashDotDot, new float[] { 9f, 4f, 2f, 4f, 2f, 4f });
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.LongDashShortDash, new float[] { 17f, 4f, 5f, 4f });
			Connector.CONNECTOR_STYLES.Add(ConnectorLineStyle.Dots, AxDashStyle.Dot);
		}

		/// <summary>
		/// Constructor for a newly created connector. The label panel must exist before
		/// SyncRichText, which reads DiagramObjects[0]; the default mode style is applied last.
		/// </summary>
		public Connector(PackageObject owner) : base(owner)
		{
			this._Segments = new List<ConnectorSegment>();
			this._Initialized = false;
			this.CreateRichTextPanel();
			this.SyncRichText();
			Connector.ConnectorModeStyle.InitializeConnector(this);
		}

		/// <summary>
		/// Constructor used when loading; no label is made here, and OnLoadComplete creates one
		/// only if none was loaded.
		/// </summary>
		public Connector(PackageObject owner, Guid id) : base(owner, id)
		{
			this._Segments = new List<ConnectorSegment>();
			this._Initialized = false;
		}

		/// <summary>
		/// Creates the empty, non-selectable, non-movable 100x20 label and appends it as a child;
		/// it only lands at index 0 when the collection is still empty. Its Resized event
		/// re-centres it on the path.
		/// </summary>
		private void CreateRichTextPanel()
		{
			RichTextPanel richTextPanel = new RichTextPanel(this.Owner, true);
			richTextPanel.Parent = this;
			richTextPanel.CanBeSelected = false;
			richTextPanel.Text = "";
			richTextPanel.AllowMove = false;
			richTextPanel.SetSize(new AxSizeF(100f, 20f));
			this._RichTextPanel = richTextPanel;
			richTextPanel.Resized += new EventHandler(this.RichTextPanel_Resized);
		}

		/// <summary>
		/// Unhooks the location and resize handlers from both attached objects so they no longer
		/// call into this connector once it is disposed.
		/// </summary>
		[ComVisible(true)]
		public override void Dispose()
		{
			base.Dispose();
			if (this._EndDiagramObject != null)
			{
				this._EndDiagramObject.LocationChanged -= new EventHandler(this.EndDiagramObject_LocationChanged);
				this._EndDiagramObject.Resized -= new EventHandler(this.EndDiagramObject_Resized);
				this._EndDiagramObject = null;
			}
			if (this._StartDiagramObject != null)
			{
				this._StartDiagramObject.LocationChanged -= new EventHandler(this.StartDiagramObject_LocationChanged);
				this._StartDiagramObject.Resized -= new EventHandler(this.StartDiagramObject_Resized);
				this._StartDiagramObject = null;
			}
		}

		/// <summary>
		/// Plain list indexer; an index outside 0..SegmentCount-1 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		[ComVisible(true)]
		public ConnectorSegment GetSegment(int index)
		{
			return this._Segments[index];
		}

		/// <summary>
		/// Returns SegmentCount + 1 vertices: the live StartPoint followed by each segment's
		/// ToPoint, so three segments give four points. No FromPoint is read, so the first vertex
		/// always follows the resolved start.
		/// </summary>
		[ComVisible(true)]
		public AxPointF[] GetSegmentPoints()
		{
			AxPointF[] startPoint = new AxPointF[this._Segments.Count + 1];
			startPoint[0] = this.StartPoint;
			for (int i = 0; i < this._Segments.Count; i++)
			{
				startPoint[i + 1] = this._Segments[i].ToPoint;
			}
			return startPoint;
		}

		/// <summary>
		/// Inserts without adjusting neighbours; callers such as CreateNewSegments set FromPoint
		/// and ToPoint themselves so the chain stays continuous.
		/// </summary>
		[ComVisible(true)]
		public void InsertSegment(int index, ConnectorSegment seg)
		{
			this._Segments.Insert(index, seg);
		}

		[ComVisible(true)]
		public DiagramObjectCollection DiagramObjects
		{
			[ComVisible(true)]
			get
			{
				return this._DiagramObjects;
			}
		}

		/// <summary>
		/// The getter casts element 0. The setter appends rather than replaces, so assigning twice
		/// leaves the first panel at index 0.
		/// </summary>
		private RichTextPanel _RichTextPanel
		{
			get
			{
				return (RichTextPanel)this.DiagramObjects[0];
			}
			set
			{
				this.DiagramObjects.Add(value);
			}
		}

		/// <summary>
		/// The setter raises data-changed even when the value is unchanged.
		/// </summary>
		[ComVisible(true)]
		public bool AutoReflowInEditor
		{
			[ComVisible(true)]
			get
			{
				return this._AutoReflowInEditor;
			}
			[ComVisible(true)]
			set
			{
				this._AutoReflowInEditor = value;
				this.OnDataChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Location doubles as the unattached start point, so a real change marks the path for
		/// re-routing.
		/// </summary>
		[ComVisible(true)]
		public override AxPointF Location
		{
			[ComVisible(true)]
			get
			{
				return base.Location;
			}
			[ComVisible(true)]
			set
			{
				if (this.Location != value)
				{
					this._StartOrEndPointChanged = true;
				}
				base.Location = value;
			}
		}

		/// <summary>
		/// Unknown or None directions map to None, which makes a None/None pair count as opposite
		/// in CompactSegments.
		/// </summary>
		private ConnectorPointDirection OppositeDirection(ConnectorPointDirection dir)
		{
			switch (dir)
			{
				case ConnectorPointDirection.Up:
					return ConnectorPointDirection.Down;
				case ConnectorPointDirection.Down:
					return ConnectorPointDirection.Up;
				case ConnectorPointDirection.Right:
					return ConnectorPointDirection.Left;
				case ConnectorPointDirection.Left:
					return ConnectorPointDirection.Right;
				default:
					return ConnectorPointDirection.None;
			}
		}

		/// <summary>
		/// Direction of the last segment, but only when there are at least two segments; a
		/// single-segment path yields None, and Render substitutes the reversed start direction in
		/// that case.
		/// </summary>
		private ConnectorPointDirection EndPointDirection
		{
			get
			{
				if (this._Segments.Count <= 1)
				{
					return ConnectorPointDirection.None;
				}
				return this._Segments[this._Segments.Count - 1].Direction;
			}
		}

		/// <summary>
		/// The setter detaches the old object before attaching the new one, so reassigning the same
		/// object does not double-subscribe. Unlike the start side, it does not move Location.
		/// </summary>
		[ComVisible(true)]
		public RectangularDiagramObject EndDiagramObject
		{
			[ComVisible(true)]
			get
			{
				return this._EndDiagramObject;
			}
			[ComVisible(true)]
			set
			{
				if (this._EndDiagramObject != null)
				{
					this._EndDiagramObject.LocationChanged -= new EventHandler(this.EndDiagramObject_LocationChanged);
					this._EndDiagramObject.Resized -= new EventHandler(this.EndDiagramObject_Resized);
				}
				if (this._EndDiagramObject != value)
				{
					this._StartOrEndPointChanged = true;
				}
				this._EndDiagramObject = value;
				if (this._EndDiagramObject != null)
				{
					this._EndDiagramObject.LocationChanged += new EventHandler(this.EndDiagramObject_LocationChanged);
					this._EndDiagramObject.Resized += new EventHandler(this.EndDiagramObject_Resized);
				}
			}
		}

		/// <summary>
		/// Setting this does not mark the path changed or raise an event; it only affects what
		/// EndPoint resolves to.
		/// </summary>
		[ComVisible(true)]
		public string EndConnectorName
		{
			[ComVisible(true)]
			get
			{
				return this._EndConnectorName;
			}
			[ComVisible(true)]
			set
			{
				this._EndConnectorName = value;
			}
		}

		/// <summary>
		/// The getter resolves the named connector point on the attached object into world
		/// coordinates. It falls back to _EndPoint when there is no object, the name is empty, or
		/// the name is not found. The setter raises EndPointChanged on every call, even when the
		/// value is the same.
		/// </summary>
		[ComVisible(true)]
		public AxPointF EndPoint
		{
			[ComVisible(true)]
			get
			{
				if (this._EndDiagramObject != null && !string.IsNullOrEmpty(this._EndConnectorName))
				{
					ConnectorPoint item = this._EndDiagramObject.ConnectorPoints[this._EndConnectorName];
					if (item != null)
					{
						return this._EndDiagramObject.GetWorldFromUnitLoc(item.UnitRelativeLocation);
					}
				}
				return this._EndPoint;
			}
			[ComVisible(true)]
			set
			{
				if (this._EndPoint != value)
				{
					this._StartOrEndPointChanged = true;
				}
				this._EndPoint = value;
				this.OnEndPointChanged(EventArgs.Empty);
			}
		}

		[ComVisible(true)]
		public virtual bool DelayRender
		{
			[ComVisible(true)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Builds a box around the label text for clipping and hit-testing. Example: panel width
		/// 100 and text width 40 give a box width of min(40,100)+20 = 60 and an inset of (100-60)/2
		/// = 20. The box then starts at the panel's diagram position plus (20, -5) and is 10 taller
		/// than the panel.
		/// </summary>
		private AxRectangleF GetRTPClipRectangle()
		{
			RichTextPanel richTextPanel = this._RichTextPanel;
			AxSizeF fullSize = AxPlatform.PlatformServices.GetRichTextGraphics(richTextPanel.AttributedString).GetFullSize();
			AxRectangleF axRectangleF = this._RichTextPanel.BoundingRectangle;
			AxSizeF size = axRectangleF.Size;
			float single = Math.Min(fullSize.Width, size.Width) + 20f;
			AxRectangleF boundingRectangle = richTextPanel.BoundingRectangle;
			AxSizeF axSizeF = boundingRectangle.Size;
			float width = (axSizeF.Width - single) / 2f;
			AxRectangleF axRectangleF1 = this._RichTextPanel.BoundingRectangleInDiagram;
			AxPointF location = axRectangleF1.Location + new AxSizeF(width, -5f);
			float single1 = single;
			AxRectangleF boundingRectangle1 = this._RichTextPanel.BoundingRectangle;
			AxSizeF size1 = boundingRectangle1.Size;
			return new AxRectangleF(location, new AxSizeF(single1, size1.Height + 10f));
		}

		/// <summary>
		/// Union of all padded segment bands. The seeds are float extremes; with no segments they
		/// are never replaced, and the width and height come out as negative infinity.
		/// </summary>
		[ComVisible(true)]
		public override Quaratia.Platform.Drawing.AxRectangleF SizingRectangle
		{
			[ComVisible(true)]
			get
			{
				float maxValue = 3.40282347E+38f;
				float minValue = -3.40282347E+38f;
				float single = 3.40282347E+38f;
				float minValue1 = -3.40282347E+38f;
				IEnumerator<AxRectangleF> enumerator = this.PaddedSegmentRectangles.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						AxRectangleF current = enumerator.Current;
						maxValue = Math.Min(current.Left, maxValue);
						single = Math.Min(current.Top, single);
						minValue = Math.Max(current.Right, minValue);
						minValue1 = Math.Max(current.Bottom, minValue1);
					}
				}
				finally
				{
					if (enumerator != null)
					{
						enumerator.Dispose();
					}
				}
				return new AxRectangleF(maxValue, single, minValue - maxValue, minValue1 - single);
			}
		}

		/// <summary>
		/// Reversed direction of the first segment; None when there are no segments. Used for the
		/// start arrow and the start stub in CreateNewSegments.
		/// </summary>
		private ConnectorPointDirection StartPointDirection
		{
			get
			{
				if (this._Segments.Count <= 0)
				{
					return ConnectorPointDirection.None;
				}
				return this.OppositeDirection(this._Segments[0].Direction);
			}
		}

		/// <summary>
		/// Same detach-then-attach pattern as EndDiagramObject, but a non-null object also moves
		/// Location to the resolved start through UpdateLocation. Setting null leaves Location at
		/// its last value.
		/// </summary>
		[ComVisible(true)]
		public RectangularDiagramObject StartDiagramObject
		{
			[ComVisible(true)]
			get
			{
				return this._StartDiagramObject;
			}
			[ComVisible(true)]
			set
			{
				if (this._StartDiagramObject != null)
				{
					this._StartDiagramObject.LocationChanged -= new EventHandler(this.StartDiagramObject_LocationChanged);
					this._StartDiagramObject.Resized -= new EventHandler(this.StartDiagramObject_Resized);
				}
				if (this._StartDiagramObject != value)
				{
					this._StartOrEndPointChanged = true;
				}
				this._StartDiagramObject = value;
				if (this._StartDiagramObject != null)
				{
					this.UpdateLocation();
					this._StartDiagramObject.LocationChanged += new EventHandler(this.StartDiagramObject_LocationChanged);
					this._StartDiagramObject.Resized += new EventHandler(this.StartDiagramObject_Resized);
				}
			}
		}

		/// <summary>
		/// UpdateLocation re-resolves the start, so Location follows the newly named connector
		/// point.
		/// </summary>
		[ComVisible(true)]
		public string StartConnectorName
		{
			[ComVisible(true)]
			get
			{
				return this._StartConnectorName;
			}
			[ComVisible(true)]
			set
			{
				this._StartConnectorName = value;
				this.UpdateLocation();
			}
		}

		/// <summary>
		/// Resolves like EndPoint but falls back to Location. The setter only writes Location,
		/// which has no visible effect on StartPoint while an attached point resolves.
		/// </summary>
		[ComVisible(true)]
		public AxPointF StartPoint
		{
			[ComVisible(true)]
			get
			{
				if (this._StartDiagramObject != null && this._StartConnectorName != null && this._StartConnectorName.Length > 0)
				{
					ConnectorPoint item = this._StartDiagramObject.ConnectorPoints[this._StartConnectorName];
					if (item != null)
					{
						return this._StartDiagramObject.GetWorldFromUnitLoc(item.UnitRelativeLocation);
					}
				}
				return this.Location;
			}
			[ComVisible(true)]
			set
			{
				this.Location = value;
			}
		}

		[ComVisible(true)]
		public bool Initialized
		{
			[ComVisible(true)]
			get
			{
				return this._Initialized;
			}
			private set
			{
				this._Initialized = value;
			}
		}

		/// <summary>
		/// Lazily yields one 12-wide band per segment, centred on its line and padded 6 beyond each
		/// end, except the end lying on the connector's start or end point. Example: an interior
		/// horizontal segment from (10,50) to (40,50) gives X=4, Y=44, W=42, H=12. A first segment
		/// running right from X=10 to X=40 gives X=10, W=36. A segment with neither orientation
		/// yields an empty rectangle. The list is re-read on each enumeration, so it must not
		/// change while iterating.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<AxRectangleF> PaddedSegmentRectangles
		{
			[ComVisible(true)]
			get
			{
				int num = 1;
				int count = this._Segments.Count;
				foreach (ConnectorSegment _Segment in this._Segments)
				{
					AxRectangleF axRectangleF = new AxRectangleF();
					if (_Segment.Orientation == ConnectorSegmentOrientation.Horizontal)
					{
						// num is 1-based. The test is true when the lower X is the connector's own
						// start (first segment running right) or own end (last segment running
						// left), so no padding is added on that side.
						if ((num == 1 && _Segment.ToPoint.X > _Segment.FromPoint.X) || (num != 1 && num == count && _Segment.ToPoint.X <= _Segment.FromPoint.X))
						{
							axRectangleF.X = Math.Min(_Segment.FromPoint.X, _Segment.ToPoint.X);
						}
						else
						{
							axRectangleF.X = Math.Min(_Segment.FromPoint.X, _Segment.ToPoint.X) - 6f;
						}
						axRectangleF.Y = _Segment.FromPoint.Y - 6f;
						// End segments lose 6 of the 12 units of extra length because one end is
						// unpadded.
						if (num == count || num == 1)
						{
							axRectangleF.Width = Math.Abs(_Segment.FromPoint.X - _Segment.ToPoint.X) + 6f;
						}
						else
						{
							axRectangleF.Width = Math.Abs(_Segment.FromPoint.X - _Segment.ToPoint.X) + 12f;
						}
						axRectangleF.Height = 12f;
					}
					else if (_Segment.Orientation == ConnectorSegmentOrientation.Vertical)
					{
						axRectangleF.X = _Segment.FromPoint.X - 6f;
						if ((num == 1 && _Segment.ToPoint.Y > _Segment.FromPoint.Y) || (num != 1 && num == count && _Segment.ToPoint.Y <= _Segment.FromPoint.Y))
						{
							axRectangleF.Y = Math.Min(_Segment.FromPoint.Y, _Segment.ToPoint.Y);
						}
						else
						{
							axRectangleF.Y = Math.Min(_Segment.FromPoint.Y, _Segment.ToPoint.Y) - 6f;
						}
						axRectangleF.Width = 12f;
						if (num == count || num == 1)
						{
							axRectangleF.Height = Math.Abs(_Segment.FromPoint.Y - _Segment.ToPoint.Y) + 6f;
						}
						else
						{
							axRectangleF.Height = Math.Abs(_Segment.FromPoint.Y - _Segment.ToPoint.Y) + 12f;
						}
					}
					yield return axRectangleF;
					num++;
				}
				yield break;
			}
		}

		[ComVisible(true)]
		public int SegmentCount
		{
			[ComVisible(true)]
			get
			{
				return this._Segments.Count;
			}
		}

		/// <summary>
		/// The setter copies the sequence into a new list, so callers keep their own collection,
		/// but the segment objects themselves are shared.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<ConnectorSegment> Segments
		{
			[ComVisible(true)]
			get
			{
				return this._Segments;
			}
			[ComVisible(true)]
			set
			{
				this._Segments = new List<ConnectorSegment>(value);
				this.OnSegmentsUpdated(EventArgs.Empty);
			}
		}

		public event EventHandler SegmentsUpdated;

		public event EventHandler EndPointChanged;

		public event EventHandler StartPointChanged;

		protected virtual void OnStartPointChanged(EventArgs e)
		{
			if (this.StartPointChanged != null)
			{
				this.StartPointChanged(this, e);
			}
		}

		protected virtual void OnEndPointChanged(EventArgs e)
		{
			if (this.EndPointChanged != null)
			{
				this.EndPointChanged(this, e);
			}
		}

		/// <summary>
		/// The label is repositioned before listeners hear about the new path.
		/// </summary>
		protected virtual void OnSegmentsUpdated(EventArgs e)
		{
			this.UpdateRichTextLocation();
			if (this.SegmentsUpdated != null)
			{
				this.SegmentsUpdated(this, e);
			}
		}

		/// <summary>
		/// A Location change is a start-point change, so StartPointChanged follows every
		/// LocationChanged.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			base.OnLocationChanged(e);
			this.OnStartPointChanged(e);
		}

		/// <summary>
		/// The direction declared by the attached end connector point, passed to routing and saved;
		/// None when there is no object, the name is null, or the object lacks that name.
		/// </summary>
		private ConnectorPointDirection AssignedEndPointDirection
		{
			get
			{
				if (this._EndDiagramObject == null)
				{
					return ConnectorPointDirection.None;
				}
				if (this._EndConnectorName == null || !this._EndDiagramObject.ConnectorPoints.ContainsKey(this._EndConnectorName))
				{
					return ConnectorPointDirection.None;
				}
				return this._EndDiagramObject.ConnectorPoints[this._EndConnectorName].Direction;
			}
		}

		/// <summary>
		/// Detaches without setting the change flag. EndPoint then falls back to the stored
		/// _EndPoint, which is why Move reads the resolved point before calling this.
		/// </summary>
		[ComVisible(true)]
		public void ResetEndDiagramObject()
		{
			if (this._EndDiagramObject != null)
			{
				this._EndDiagramObject.LocationChanged -= new EventHandler(this.EndDiagramObject_LocationChanged);
				this._EndDiagramObject.Resized -= new EventHandler(this.EndDiagramObject_Resized);
			}
			this._EndDiagramObject = null;
			this._EndConnectorName = string.Empty;
		}

		[ComVisible(true)]
		public void ResetStartDiagramObject()
		{
			if (this._StartDiagramObject != null)
			{
				this._StartDiagramObject.LocationChanged -= new EventHandler(this.StartDiagramObject_LocationChanged);
				this._StartDiagramObject.Resized -= new EventHandler(this.StartDiagramObject_Resized);
			}
			this._StartDiagramObject = null;
			this._StartConnectorName = string.Empty;
		}

		/// <summary>
		/// Ends whose attached object is not part of the moved collection are detached and shifted
		/// by the offset. Example: offset (5,-3) moves a free start at (10,10) to (15,7). Ends
		/// attached to objects that move too keep their attachment. With auto-reflow off, every
		/// vertex shifts by the same offset and the flag is cleared so the hand-made shape survives
		/// the next InitializeSegments.
		/// </summary>
		[ComVisible(true)]
		public override void Move(AxSizeF offset, DiagramObjectCollection coll)
		{
			// Captured before either reset, because resetting makes StartPoint and EndPoint fall
			// back to stored values.
			AxPointF startPoint = this.StartPoint;
			AxPointF endPoint = this.EndPoint;
			if (this._StartDiagramObject == null || !coll.Contains(this._StartDiagramObject, false))
			{
				this.ResetStartDiagramObject();
				this.StartPoint = new AxPointF(startPoint.X + offset.Width, startPoint.Y + offset.Height);
			}
			if (this._EndDiagramObject == null || !coll.Contains(this._EndDiagramObject, false))
			{
				this.ResetEndDiagramObject();
				this.EndPoint = new AxPointF(endPoint.X + offset.Width, endPoint.Y + offset.Height);
			}
			if (!this.AutoReflowInEditor)
			{
				this._StartOrEndPointChanged = false;
				foreach (ConnectorSegment segment in this._Segments)
				{
					segment.FromPoint = segment.FromPoint + offset;
					segment.ToPoint = segment.ToPoint + offset;
				}
				this.OnSegmentsUpdated(EventArgs.Empty);
			}
		}

		/// <summary>
		/// CreateNewSegments may put two pieces in front of segment 0, shifting it to index 2.
		/// Example: one segment becomes [start stub, start joint, original, end joint, end stub],
		/// and the original is dragged at index 2. Moving the last segment adds pieces after it, so
		/// its index is unchanged.
		/// </summary>
		[ComVisible(true)]
		public void MoveSegment(int segmentIndex, float dx, float dy)
		{
			this.CreateNewSegments(segmentIndex);
			int movedIndex = segmentIndex;
			if (segmentIndex == 0)
			{
				movedIndex = 2;
			}
			this.DoMove(movedIndex, dx, dy);
		}

		/// <summary>
		/// First pass: an interior segment shorter than 0.1 is removed together with the segment
		/// after it, and the previous segment is stretched to that segment's ToPoint. The first and
		/// last segments are never candidates, and the index is not advanced, so the new neighbour
		/// is checked next. Second pass: wherever a segment's direction is opposite the next one's
		/// (e.g. Right followed by Left), the earlier segment is dropped.
		/// </summary>
		[ComVisible(true)]
		public void CompactSegments()
		{
			int index = 1;
			while (index < this._Segments.Count - 1)
			{
				if (this._Segments[index].Length < FLOAT_THRESHOLD)
				{
					ConnectorSegment previous = this._Segments[index - 1];
					ConnectorSegment next = this._Segments[index + 1];
					previous.ToPoint = next.ToPoint;
					this._Segments.RemoveAt(index);
					this._Segments.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}
			index = 0;
			while (index < this._Segments.Count - 1)
			{
				ConnectorPointDirection direction = this._Segments[index].Direction;
				ConnectorPointDirection nextDirection = this._Segments[index + 1].Direction;
				if (direction == this.OppositeDirection(nextDirection))
				{
					this._Segments.RemoveAt(index);
				}
				else
				{
					index++;
				}
			}
		}

		/// <summary>
		/// A horizontal segment moves only vertically and a vertical one only horizontally.
		/// Example: vertical (40,10)-(40,60) with dx=15, dy=7 becomes (55,10)-(55,60). The
		/// neighbours' shared ends are then pulled along, which is how the zero-length joints from
		/// CreateNewSegments stretch into connecting pieces.
		/// </summary>
		private void DoMove(int segmentIndex, float dx, float dy)
		{
			ConnectorSegment segment = this.GetSegment(segmentIndex);
			if (segment != null)
			{
				float offsetY = dy;
				float offsetX = dx;
				if (segment.Orientation == ConnectorSegmentOrientation.Horizontal)
				{
					offsetX = 0f;
				}
				else if (segment.Orientation == ConnectorSegmentOrientation.Vertical)
				{
					offsetY = 0f;
				}
				segment.FromPoint = new AxPointF(segment.FromPoint.X + offsetX, segment.FromPoint.Y + offsetY);
				segment.ToPoint = new AxPointF(segment.ToPoint.X + offsetX, segment.ToPoint.Y + offsetY);
				if (segmentIndex < this.SegmentCount - 1)
				{
					this.GetSegment(segmentIndex + 1).FromPoint = segment.ToPoint;
				}
				if (segmentIndex > 0)
				{
					this.GetSegment(segmentIndex - 1).ToPoint = segment.FromPoint;
				}
			}
		}

		/// <summary>
		/// Steps 10 units in the given direction; None returns the point unchanged, giving a
		/// zero-length stub.
		/// </summary>
		private static AxPointF OffsetPoint(AxPointF p, ConnectorPointDirection dir)
		{
			switch (dir)
			{
				case ConnectorPointDirection.Up:
					return new AxPointF(p.X, p.Y - 10f);
				case ConnectorPointDirection.Down:
					return new AxPointF(p.X, p.Y + 10f);
				case ConnectorPointDirection.Right:
					return new AxPointF(p.X + 10f, p.Y);
				case ConnectorPointDirection.Left:
					return new AxPointF(p.X - 10f, p.Y);
				default:
					return p;
			}
		}

		/// <summary>
		/// Before the first or last segment is dragged, inserts a fixed 10-unit stub at that end
		/// plus a zero-length joint, so the connector still leaves its end point in the same
		/// direction after the drag. Dragging an interior segment adds nothing. In the
		/// single-segment case EndPointDirection is read after the start pieces exist, so it comes
		/// from the segment that is last at that moment.
		/// </summary>
		private void CreateNewSegments(int movingSegmentIndex)
		{
			if (movingSegmentIndex == 0 && this.SegmentCount == 1)
			{
				ConnectorSegment onlySegment = this.GetSegment(0);
				ConnectorSegment startStub = new ConnectorSegment(this.Owner);
				startStub.FromPoint = this.StartPoint;
				startStub.ToPoint = Connector.OffsetPoint(startStub.FromPoint, this.StartPointDirection);
				this.InsertSegment(0, startStub);
				ConnectorSegment startJoint = new ConnectorSegment(this.Owner);
				startJoint.FromPoint = startStub.ToPoint;
				startJoint.ToPoint = startStub.ToPoint;
				this.InsertSegment(1, startJoint);
				onlySegment.FromPoint = startStub.ToPoint;
				ConnectorSegment endStub = new ConnectorSegment(this.Owner);
				endStub.ToPoint = this.EndPoint;
				endStub.FromPoint = Connector.OffsetPoint(endStub.ToPoint, this.EndPointDirection);
				this.InsertSegment(this.SegmentCount, endStub);
				ConnectorSegment endJoint = new ConnectorSegment(this.Owner);
				endJoint.ToPoint = endStub.FromPoint;
				endJoint.FromPoint = endStub.FromPoint;
				// Inserting at SegmentCount - 1 places the joint just before the end stub added
				// above.
				this.InsertSegment(this.SegmentCount - 1, endJoint);
				onlySegment.ToPoint = endStub.FromPoint;
				return;
			}
			if (movingSegmentIndex == 0)
			{
				ConnectorSegment firstSegment = this.GetSegment(0);
				ConnectorSegment startStub = new ConnectorSegment(this.Owner);
				startStub.FromPoint = this.StartPoint;
				startStub.ToPoint = Connector.OffsetPoint(startStub.FromPoint, this.StartPointDirection);
				this.InsertSegment(0, startStub);
				ConnectorSegment startJoint = new ConnectorSegment(this.Owner);
				startJoint.FromPoint = startStub.ToPoint;
				startJoint.ToPoint = startStub.ToPoint;
				this.InsertSegment(1, startJoint);
				firstSegment.FromPoint = startStub.ToPoint;
				return;
			}
			if (movingSegmentIndex == this.SegmentCount - 1)
			{
				ConnectorSegment lastSegment = this.GetSegment(this.SegmentCount - 1);
				ConnectorSegment endStub = new ConnectorSegment(this.Owner);
				endStub.ToPoint = this.EndPoint;
				endStub.FromPoint = Connector.OffsetPoint(endStub.ToPoint, this.EndPointDirection);
				this.InsertSegment(this.SegmentCount, endStub);
				ConnectorSegment endJoint = new ConnectorSegment(this.Owner);
				endJoint.ToPoint = endStub.FromPoint;
				endJoint.FromPoint = endStub.FromPoint;
				this.InsertSegment(this.SegmentCount - 1, endJoint);
				lastSegment.ToPoint = endStub.FromPoint;
			}
		}

		/// <summary>
		/// Connector geometry is already in diagram coordinates, so both variants return the same
		/// rectangles.
		/// </summary>
		[ComVisible(true)]
		public override IEnumerable<AxRectangleF> GetBoundingRectangles()
		{
			return this.GetBoundingRectanglesInDiagram();
		}

		/// <summary>
		/// For borders wider than 3, squares around both ends are added first, then the padded
		/// segment bands. The label box is always included, even when the label is empty.
		/// </summary>
		[ComVisible(true)]
		public override IEnumerable<AxRectangleF> GetBoundingRectanglesInDiagram()
		{
			float borderWidth = this.BorderWidth;
			if (borderWidth > 3f)
			{
				yield return DrawingFunctions.GetRectangle(this.StartPoint, borderWidth);
				yield return DrawingFunctions.GetRectangle(this.EndPoint, borderWidth);
			}
			foreach (AxRectangleF paddedRectangle in this.PaddedSegmentRectangles)
			{
				yield return paddedRectangle;
			}
			yield return this.GetRTPClipRectangle();
		}

		/// <summary>
		/// True when the ends lie nearly on one horizontal or vertical line at most 20.1 apart.
		/// Example: (0,0) and (15,0.05) pass the first test. (0,0) and (15,3) fail both tests,
		/// because dy=3 is within 20.1 but dx=15 is not below 0.1.
		/// </summary>
		private bool IsLessThanTenPixelConnector(AxPointF startPoint, AxPointF endPoint)
		{
			if (Math.Abs(startPoint.X - endPoint.X) <= 20.0 + FLOAT_THRESHOLD && Math.Abs(startPoint.Y - endPoint.Y) < FLOAT_THRESHOLD)
			{
				return true;
			}
			if (Math.Abs(startPoint.Y - endPoint.Y) <= 20.0 + FLOAT_THRESHOLD)
			{
				return Math.Abs(startPoint.X - endPoint.X) < FLOAT_THRESHOLD;
			}
			return false;
		}

		/// <summary>
		/// Does nothing without a Parent, because routing needs the container. Initialized is set
		/// before the early return, so it becomes true even when the existing path is kept.
		/// Otherwise the old segments are disposed and rebuilt: n routed points give n-1 segments,
		/// and fewer than two points give none. Short aligned connectors get one straight segment.
		/// </summary>
		[ComVisible(true)]
		public void InitializeSegments()
		{
			if (this.Parent != null)
			{
				this.Initialized = true;
				if (!this.AutoReflowInEditor && !this._StartOrEndPointChanged)
				{
					return;
				}
				this._StartOrEndPointChanged = false;
				foreach (ConnectorSegment segment in this._Segments)
				{
					segment.Dispose();
				}
				this._Segments.Clear();
				if (!this.IsLessThanTenPixelConnector(this.StartPoint, this.EndPoint))
				{
					IEnumerable<AxPointF> routedPoints = ConnectorRouting.GetConnectorPoints(this.Parent, this.StartPoint, this.AssignedStartPointDirection, this.EndPoint, this.AssignedEndPointDirection);
					List<AxPointF> points = new List<AxPointF>(routedPoints);
					for (int i = 0; i < points.Count - 1; i++)
					{
						ConnectorSegment segment = new ConnectorSegment(this.Owner);
						segment.FromPoint = points[i];
						segment.ToPoint = points[i + 1];
						this._Segments.Add(segment);
					}
				}
				else
				{
					ConnectorSegment segment = new ConnectorSegment(this.Owner);
					segment.FromPoint = this.StartPoint;
					segment.ToPoint = this.EndPoint;
					this._Segments.Add(segment);
				}
				this.CompactSegments();
				this.OnSegmentsUpdated(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Assigning the resolved value back copies it into the stored position and raises the
		/// change events; for the start this moves Location.
		/// </summary>
		private void StartDiagramObject_Resized(object sender, EventArgs e)
		{
			this.StartPoint = this.StartPoint;
		}

		private void StartDiagramObject_LocationChanged(object sender, EventArgs e)
		{
			this.StartPoint = this.StartPoint;
		}

		private void EndDiagramObject_Resized(object sender, EventArgs e)
		{
			this.EndPoint = this.EndPoint;
		}

		private void EndDiagramObject_LocationChanged(object sender, EventArgs e)
		{
			this.EndPoint = this.EndPoint;
		}

		/// <summary>
		/// Spans only the two endpoints, not the routed path, so a vertical connector has zero
		/// width.
		/// </summary>
		[ComVisible(true)]
		public override AxRectangleF Rectangle
		{
			[ComVisible(true)]
			get
			{
				return this.RectangleFromEndpoints();
			}
		}

		private AxRectangleF RectangleFromEndpoints()
		{
			float left = Math.Min(this.StartPoint.X, this.EndPoint.X);
			float top = Math.Min(this.StartPoint.Y, this.EndPoint.Y);
			float width = Math.Abs(this.StartPoint.X - this.EndPoint.X);
			float height = Math.Abs(this.StartPoint.Y - this.EndPoint.Y);
			return new AxRectangleF(left, top, width, height);
		}

		/// <summary>
		/// Hit-tests against the padded bands, the end squares and the label box, not just the
		/// endpoint rectangle.
		/// </summary>
		[ComVisible(true)]
		public override bool IntersectsRectangle(AxRectangleF rect)
		{
			foreach (AxRectangleF boundingRectangle in this.GetBoundingRectangles())
			{
				if (DrawingFunctions.Intersection(rect, boundingRectangle) != AxRectangleF.Empty)
				{
					return true;
				}
			}
			return false;
		}

		[ComVisible(true)]
		public override AxPointF GetFootnoteLocation()
		{
			return this.Location;
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get
			{
				return "Quaratia:DiagramObject:Connector";
			}
		}

		[ComVisible(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			[ComVisible(true)]
			get
			{
				return TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline | TextEditCapabilities.FontFill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.BorderFill | TextEditCapabilities.BorderWidth | TextEditCapabilities.StyleName | TextEditCapabilities.LinePattern | TextEditCapabilities.LineEnds | TextEditCapabilities.BorderFillWithAlpha | TextEditCapabilities.BorderFillWithNoFill;
			}
		}

		[ComVisible(true)]
		public override bool CanLabel
		{
			[ComVisible(true)]
			get
			{
				return false;
			}
		}

		[ComVisible(true)]
		public override bool CanAnnotate
		{
			[ComVisible(true)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Render types other than Graphics and Html draw nothing.
		/// </summary>
		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			if (ctx.Type == DiagramRenderType.Graphics)
			{
				this.Render((IGraphics)ctx.Context);
				return;
			}
			if (ctx.Type == DiagramRenderType.Html)
			{
				this.Render((HtmlRenderingContext)ctx.Context);
			}
		}

		/// <summary>
		/// Each segment becomes its own DIV backed by a PNG named from the object id, "c" and the
		/// segment index. The image is rendered only when GetImagePath reports that it does not
		/// exist yet. The band list lines up with _Segments because PaddedSegmentRectangles yields
		/// one band per segment. Children are then rendered inside a container DIV.
		/// </summary>
		private void Render(HtmlRenderingContext hrc)
		{
			List<AxRectangleF> paddedRectangles = new List<AxRectangleF>(this.PaddedSegmentRectangles);
			int index = 0;
			foreach (ConnectorSegment segment in this._Segments)
			{
				string segmentId = hrc.CurrentScriptObjectId + "c" + index.ToString();
				bool imageExists;
				string imagePath = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, segmentId, ".png", true, index.ToString(), out imageExists);
				AxRectangleF segmentRectangle = paddedRectangles[index];
				if (!imageExists)
				{
					this.SaveImageToFile(hrc.FullResourcePath, segmentId, segmentRectangle, segment, index, hrc.PageStyle);
				}
				hrc.Html.AppendFormat(string.Format("\r\n<DIV id={0} class=\"{0}\"></DIV>\r\n", segmentId), new object[0]);
				RectangleObjectBase.AppendImageCss(hrc, segmentId, imagePath, "");
				// The braces are escaped twice: string.Format turns {{{{ into {{, and
				// AppendFormat, given no arguments, turns that into a literal {.
				hrc.Css.AppendFormat(string.Format(".{0} {{{{\r\n    {1}\r\n}}}}\r\n\r\n", segmentId, this.GetBaseStyles(hrc.ReferenceOffset, hrc.PositionType, segmentRectangle).Replace("; ", ";\r\n    ")), new object[0]);
				index++;
			}
			hrc.Html.AppendFormat(string.Format("\r\n<DIV id={0}container style=\"{1}; overflow:{2}\">\r\n", hrc.CurrentScriptObjectId, this.GetSurroundBaseStylesNoSize(hrc.ReferenceOffset, hrc.PositionType), "visible"), new object[0]);
			AxRectangleF previousReferenceOffset = hrc.ReferenceOffset;
			// Children are positioned relative to Location, so the offset shifts them by Location
			// minus the top-left of the endpoint rectangle. The caller's offset and current object
			// are restored afterwards for the objects that follow.
			hrc.ReferenceOffset = new AxRectangleF(this.Location.X - this.Rectangle.Left, this.Location.Y - this.Rectangle.Top, 1f, 1f);
			foreach (DiagramObject diagramObject in this.DiagramObjects)
			{
				hrc.CurrentObject = diagramObject;
				diagramObject.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
			}
			hrc.CurrentObject = this;
			hrc.ReferenceOffset = previousReferenceOffset;
			hrc.Html.Append("\r\n</DIV>");
		}

		/// <summary>
		/// Grows the band by 4 on every side to match the image SaveImageToFile produces. Example:
		/// rect (10,20,30,12) with a zero offset gives left 6, top 16, width 38, height 20, in the
		/// document's HTML units.
		/// </summary>
		private string GetBaseStyles(AxRectangleF refOffsetRect, string positionType, AxRectangleF rect)
		{
			string units = Quaratia.Drawing.UnitFunctions.HtmlUnits(this.ParentDocument.MeasurementUnits);
			string format = "position:" + positionType + "; left:{0}" + units + "; top:{1}" + units + "; width:{2}" + units + "; height:{3}" + units + ";";
			return string.Format(DiagramObject._BaseCulture, format,
				RectangularDiagramObject.RoundSingle(rect.Left + refOffsetRect.Left - 4f),
				RectangularDiagramObject.RoundSingle(rect.Top + refOffsetRect.Top - 4f),
				RectangularDiagramObject.RoundSingle(rect.Width + 8f),
				RectangularDiagramObject.RoundSingle(rect.Height + 8f));
		}

		/// <summary>
		/// Renders an image 8 units larger than the band, offset by -4, and saves it as PNG. The
		/// size is truncated to whole pixels, so a width of 42.7 gives 50. Any failure is swallowed
		/// and the file name is returned regardless.
		/// </summary>
		private string SaveImageToFile(string path, string name, AxRectangleF rect, ConnectorSegment segment, int index, PageStyle style)
		{
			string fileName = path + Path.DirectorySeparatorChar + name + ".png";
			try
			{
				AxSize imageSize = new AxSize((int)(rect.Width + 8f), (int)(rect.Height + 8f));
				AxSizeF imageOffset = new AxSizeF(rect.X - 4f, rect.Y - 4f);
				IImage image = this.RenderToImage(style, (AxSizeF)imageSize, imageOffset);
				image.Save(fileName, AxImageFormat.Png);
				image.Dispose();
			}
			catch
			{
			}
			return fileName;
		}

		/// <summary>
		/// The label area is removed from the clip so the line does not run through the text. While
		/// the label is being edited, the editor's text box widened by 10 on each side, with a
		/// height of at least 16, is used; otherwise GetRTPClipRectangle is used, and only when
		/// there is text.
		/// </summary>
		private void Render(IGraphics gfx)
		{
			IGraphicsState state = gfx.Save();
			gfx.AxSmoothingMode = AxSmoothingMode.AntiAlias;
			RichTextPanel richTextPanel = (RichTextPanel)this.DiagramObjects[0];
			if (richTextPanel.IsBeingEdited)
			{
				AxRectangleF textRectangle = richTextPanel.GetRichTextRectangle();
				float clipWidth = textRectangle.Width + 20f;
				AxPoint clipLocation = (AxPoint)(textRectangle.Location + this.Location - new AxPointF(10f, 0f));
				AxSize clipSize = new AxSize((int)clipWidth, (int)Math.Max(textRectangle.Size.Height, 16f));
				gfx.ExcludeClip((AxRectangleF)new AxRectangle(clipLocation, clipSize));
			}
			else if (richTextPanel.Text.Length > 0)
			{
				gfx.ExcludeClip(this.GetRTPClipRectangle());
			}
			AxBrush brush = this.BorderFill.GetBrush(new AxRectangleF(0f, 0f, 10f, 10f));
			if (this.BorderWidth < 0f)
			{
				return;
			}
			AxPen pen;
			// A border width of zero yields a zero-width pen rather than skipping the line.
			if (this.BorderWidth > 0f)
			{
				pen = new AxPen(brush, this.GetWorldBorderSize().Width);
			}
			else
			{
				pen = new AxPen(brush, 0f);
			}
			// ConnectorLineStyle.None suppresses only the line; arrow ends below are still drawn.
			if (this.LinePattern != ConnectorLineStyle.None)
			{
				pen.DashCap = AxDashCap.Round;
				object dashStyle = Connector.CONNECTOR_STYLES[this.LinePattern];
				if (dashStyle is AxDashStyle)
				{
					pen.DashStyle = (AxDashStyle)dashStyle;
				}
				else
				{
					pen.DashStyle = AxDashStyle.Custom;
					pen.DashPattern = (float[])dashStyle;
				}
				gfx.DrawLines(pen, this.GetSegmentPoints());
			}
			pen.DashStyle = AxDashStyle.Solid;
			pen.DashCap = AxDashCap.Flat;
			if (this.LineEnds.First != ConnectorArrowStyle.None)
			{
				ConnectorArrowDrawing.DrawArrow(gfx, brush, this.StartPoint, this.LineEnds.First, ConnectorArrowDrawing.GetArrowDirection(this.StartPointDirection), this.BorderWidth);
			}
			if (this.LineEnds.Second != ConnectorArrowStyle.None)
			{
				// A single segment has no EndPointDirection, so the end arrow uses the reverse of
				// the start direction, which is the segment's own direction.
				if (this._Segments.Count == 1)
				{
					ConnectorArrowDrawing.DrawArrow(gfx, brush, this.EndPoint, this.LineEnds.Second, ConnectorArrowDrawing.GetArrowDirection(this.OppositeDirection(this.StartPointDirection)), this.BorderWidth);
				}
				else
				{
					ConnectorArrowDrawing.DrawArrow(gfx, brush, this.EndPoint, this.LineEnds.Second, ConnectorArrowDrawing.GetArrowDirection(this.EndPointDirection), this.BorderWidth);
				}
			}
			brush.Dispose();
			pen.Dispose();
			gfx.Restore(state);
		}

		/// <summary>
		/// Goes through the Location setter, so a real change sets the change flag and raises
		/// StartPointChanged.
		/// </summary>
		private void UpdateLocation()
		{
			this.Location = this.StartPoint;
		}

		/// <summary>
		/// Start-side twin of AssignedEndPointDirection; passed to routing and saved.
		/// </summary>
		[ComVisible(true)]
		public ConnectorPointDirection AssignedStartPointDirection
		{
			[ComVisible(true)]
			get
			{
				if (this._StartDiagramObject == null)
				{
					return ConnectorPointDirection.None;
				}
				if (this._StartConnectorName == null || !this._StartDiagramObject.ConnectorPoints.ContainsKey(this._StartConnectorName))
				{
					return ConnectorPointDirection.None;
				}
				return this._StartDiagramObject.ConnectorPoints[this._StartConnectorName].Direction;
			}
		}

		[ComVisible(true)]
		public static ConnectorModeStyle ConnectorModeStyle
		{
			[ComVisible(true)]
			get
			{
				return Connector._CONNECTOR_STYLE;
			}
			[ComVisible(true)]
			set
			{
				Connector._CONNECTOR_STYLE = value;
			}
		}

		/// <summary>
		/// Exposes the live shared table, not a copy.
		/// </summary>
		[ComVisible(true)]
		public static SortedDictionary<ConnectorLineStyle, object> ConnectorStyleToDashStyle
		{
			[ComVisible(true)]
			get
			{
				return Connector.CONNECTOR_STYLES;
			}
		}

		/// <summary>
		/// Style properties go through the shared mode style first; then the label is re-synced to
		/// the new style before the base notification.
		/// </summary>
		protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
		{
			Connector.ConnectorModeStyle.SetProps(this, e.List);
			this.SyncRichText();
			base.OnStylePropertyChanged(e);
		}

		private void SyncRichText()
		{
			this._RichTextPanel.SyncAttributedStringToStyle();
			this.UpdateRichTextLocation();
		}

		/// <summary>
		/// Parents are applied first, then a translation by Location, so children such as the label
		/// draw relative to the start position.
		/// </summary>
		[ComVisible(true)]
		public void ApplyCurrentTransform(IGraphics gfx)
		{
			IDiagramObjectContainer parent = this.Parent;
			if (parent != null)
			{
				parent.ApplyCurrentTransform(gfx);
			}
			AxPointF location = this.Location;
			gfx.TranslateTransform(location.X, location.Y);
		}

		private void RichTextPanel_Resized(object sender, EventArgs e)
		{
			this.UpdateRichTextLocation();
		}

		/// <summary>
		/// Centres the label on the path midpoint in coordinates relative to Location. Example:
		/// midpoint (100,50), Location (20,30) and a 100x20 panel give (80,20) - (50,10) = (30,10).
		/// </summary>
		[ComVisible(true)]
		public virtual void UpdateRichTextLocation()
		{
			RichTextPanel richTextPanel = (RichTextPanel)this.DiagramObjects[0];
			AxPointF location = this.GetMiddlePoint();
			location = location - this.Location;
			location = location - new AxPointF(richTextPanel.Size.Width / 2f, richTextPanel.Size.Height / 2f);
			richTextPanel.Location = location;
		}

		/// <summary>
		/// Finds the segment containing half the total length, then steps the remaining distance
		/// from its FromPoint toward the reversed segment direction. Example: lengths 30, 50, 20
		/// give a total of 100 and a half of 50. The second segment is chosen with 30 before it, so
		/// the point lies 20 along it. No segments, or a chosen segment whose direction is None,
		/// give (0,0).
		/// </summary>
		private AxPointF GetMiddlePoint()
		{
			if (this._Segments.Count == 0)
			{
				return new AxPointF(0f, 0f);
			}
			float totalLength = 0f;
			for (int i = 0; i < this._Segments.Count; i++)
			{
				totalLength += this._Segments[i].Length;
			}
			float lengthBefore = 0f;
			ConnectorSegment middleSegment = null;
			for (int i = 0; i < this._Segments.Count; i++)
			{
				if (lengthBefore + this._Segments[i].Length >= totalLength / 2f)
				{
					middleSegment = this._Segments[i];
					break;
				}
				lengthBefore += this._Segments[i].Length;
			}
			float x = 0f;
			float y = 0f;
			float distance = totalLength / 2f - lengthBefore;
			switch (this.OppositeDirection(middleSegment.Direction))
			{
				case ConnectorPointDirection.Up:
					x = middleSegment.FromPoint.X;
					y = middleSegment.FromPoint.Y - distance;
					break;
				case ConnectorPointDirection.Down:
					x = middleSegment.FromPoint.X;
					y = middleSegment.FromPoint.Y + distance;
					break;
				case ConnectorPointDirection.Right:
					y = middleSegment.FromPoint.Y;
					x = middleSegment.FromPoint.X + distance;
					break;
				case ConnectorPointDirection.Left:
					y = middleSegment.FromPoint.Y;
					x = middleSegment.FromPoint.X - distance;
					break;
			}
			return new AxPointF(x, y);
		}

		/// <summary>
		/// Saves the stored _EndPoint rather than the resolved one, the directions as integers,
		/// weak references to the attached objects, ordered references to segments and children,
		/// and auto-reflow as bool.ToString text ("True"/"False"). The start position has no entry
		/// here; StartPoint comes from Location or the attached object.
		/// </summary>
		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			this.AssociatedContext.SaveEntry("end-point-x", new Scalar(this._EndPoint.X));
			this.AssociatedContext.SaveEntry("end-point-y", new Scalar(this._EndPoint.Y));
			this.AssociatedContext.SaveEntry("start-point-direction", new Scalar((int)this.AssignedStartPointDirection));
			this.AssociatedContext.SaveEntry("end-point-direction", new Scalar((int)this.AssignedEndPointDirection));
			this.AssociatedContext.SaveEntry("start-connector-name", this._StartConnectorName);
			this.AssociatedContext.SaveEntry("end-connector-name", this._EndConnectorName);
			this.AssociatedContext.SaveEntry("start-diagram-object", new WeakObjectReference(this._StartDiagramObject));
			this.AssociatedContext.SaveEntry("end-diagram-object", new WeakObjectReference(this._EndDiagramObject));
			OrderedList segmentList = new OrderedList();
			this.AssociatedContext.SaveEntry("segments", segmentList);
			foreach (ConnectorSegment segment in this._Segments)
			{
				segmentList.SaveEntry(new InternalObjectReference(segment));
			}
			OrderedList diagramObjectList = new OrderedList();
			this.AssociatedContext.SaveEntry("diagram-objects", diagramObjectList);
			foreach (DiagramObject diagramObject in this._DiagramObjects)
			{
				diagramObjectList.SaveEntry(new InternalObjectReference(diagramObject));
			}
			this.AssociatedContext.SaveEntry("auto-reflow-in-editor", new Scalar(this._AutoReflowInEditor.ToString()));
		}

		/// <summary>
		/// Writes backing fields directly, so no handlers are attached and no change flags are set;
		/// OnLoadComplete re-applies the attachments through the setters. The arrow, line-style,
		/// child and auto-reflow entries are optional. Any auto-reflow text other than "False"
		/// means true, and a missing entry keeps the default true.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			this.Initialized = true;
			this._EndPoint.X = (float)((Scalar)this.AssociatedContext.GetEntry("end-point-x")).Value;
			this._EndPoint.Y = (float)((Scalar)this.AssociatedContext.GetEntry("end-point-y")).Value;
			this._StartConnectorName = ((Scalar)this.AssociatedContext.GetEntry("start-connector-name")).Value.ToString();
			this._EndConnectorName = ((Scalar)this.AssociatedContext.GetEntry("end-connector-name")).Value.ToString();
			this._StartDiagramObject = (RectangularDiagramObject)((ObjectReference)this.AssociatedContext.GetEntry("start-diagram-object")).ReferredObject;
			this._EndDiagramObject = (RectangularDiagramObject)((ObjectReference)this.AssociatedContext.GetEntry("end-diagram-object")).ReferredObject;
			if (this.AssociatedContext.GetEntry("start-arrow") != null)
			{
				this._TempStartArrow = (ConnectorArrowStyle)((Scalar)this.AssociatedContext.GetEntry("start-arrow")).Value;
				this._TempEndArrow = (ConnectorArrowStyle)((Scalar)this.AssociatedContext.GetEntry("end-arrow")).Value;
				this._TempLineStyle = (ConnectorLineStyle)((Scalar)this.AssociatedContext.GetEntry("line-style")).Value;
				this._TempConvertsLineStyleAndArrows = true;
			}
			OrderedList segmentList = (OrderedList)this.AssociatedContext.GetEntry("segments");
			foreach (ObjectReference reference in segmentList)
			{
				this._Segments.Add((ConnectorSegment)reference.ReferredObject);
			}
			if (this.AssociatedContext.GetEntry("diagram-objects") != null)
			{
				OrderedList diagramObjectList = (OrderedList)this.AssociatedContext.GetEntry("diagram-objects");
				foreach (ObjectReference reference in diagramObjectList)
				{
					DiagramObject diagramObject = (DiagramObject)reference.ReferredObject;
					diagramObject.SetParent(this);
					this._DiagramObjects.Add(diagramObject);
				}
			}
			if (this.AssociatedContext.GetEntry("auto-reflow-in-editor") != null)
			{
				this._AutoReflowInEditor = ((Scalar)this.AssociatedContext.GetEntry("auto-reflow-in-editor")).Value.ToString() != "False";
			}
		}

		/// <summary>
		/// Reassigning each attached object through its setter subscribes its handlers. The flag
		/// stays clear because the object is the same, although UpdateLocation may still flag a
		/// moved start. Segments are routed only when none were loaded. The label is created if
		/// missing, or its resize hook is restored. Pending line and arrow values are applied, and
		/// the label is synced last so it matches the final style.
		/// </summary>
		protected override void OnLoadComplete(EventArgs e)
		{
			this.StartDiagramObject = this._StartDiagramObject;
			this.EndDiagramObject = this._EndDiagramObject;
			if (this._Segments.Count == 0)
			{
				this.InitializeSegments();
			}
			if (this.Annotation != null)
			{
				this.Annotation = null;
			}
			if (this.DiagramObjects.Count == 0)
			{
				this.CreateRichTextPanel();
			}
			else
			{
				this._RichTextPanel.Resized += new EventHandler(this.RichTextPanel_Resized);
			}
			if (this._TempConvertsLineStyleAndArrows)
			{
				this.LinePattern = this._TempLineStyle;
				this.LineEnds = new ArrowPair(this._TempStartArrow, this._TempEndArrow);
			}
			base.OnLoadComplete(e);
			this.SyncRichText();
		}

		/// <summary>
		/// An undoable single-connector edit. Commit captures the affected state before applying
		/// the change and RollBack restores it, so Commit must run first. Old segments are deep
		/// copies made with Copy, because InitializeSegments disposes the originals and MoveSegment
		/// mutates them in place.
		/// </summary>
		[ComVisible(true)]
		public class SingleConnectorEdit : DiagramObjectEdit
		{
			private readonly Connector _Connector;
			private readonly Connector.SingleConnectorEditAction _Action;
			private AxPointF _OldLoc;
			private string _OldConnectorName = string.Empty;
			private RectangularDiagramObject _OldConnectedObject;
			private List<ConnectorSegment> _OldSegments;
			private bool _OldAutoReflow;
			[ComVisible(true)]
			public RectangularDiagramObject NewConnectedObject
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			[ComVisible(true)]
			public string NewConnectorName
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			[ComVisible(true)]
			public ConnectorPointDirection NewDirection
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			[ComVisible(true)]
			public AxPointF NewLocation
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			[ComVisible(true)]
			public AxSizeF SegmentMoveOffset
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			[ComVisible(true)]
			public int SegmentMoveIndex
			{
				[ComVisible(true)]
				get;
				[ComVisible(true)]
				set;
			}

			/// <summary>
			/// Defaults leave a committed point move detached: an empty name and a null object.
			/// </summary>
			public SingleConnectorEdit(Connector c, Connector.SingleConnectorEditAction action) : base(c)
			{
				this.NewDirection = ConnectorPointDirection.None;
				this.NewConnectorName = string.Empty;
				this.NewConnectedObject = null;
				this._Connector = c;
				this._Action = action;
			}

			/// <summary>
			/// Lazy; callers wrap it in a List so the copies are made immediately, before
			/// InitializeSegments disposes the segments being copied.
			/// </summary>
			[ComVisible(true)]
			public IEnumerable<ConnectorSegment> CloneSegments(IEnumerable<ConnectorSegment> segments)
			{
				foreach (ConnectorSegment segment in segments)
				{
					ConnectorSegment copy = (ConnectorSegment)segment.Copy(this._Connector.Owner);
					yield return copy;
				}
			}

			[ComVisible(true)]
			public override void Commit()
			{
				switch (this._Action)
				{
					case Connector.SingleConnectorEditAction.StartPointMove:
					{
						// For a point move, the position, name and attached object are each
						// recorded before being replaced; the segments are then cloned and the
						// path re-routed.
						this._OldLoc = this._Connector.StartPoint;
						this._Connector.StartPoint = this.NewLocation;
						this._OldConnectorName = this._Connector.StartConnectorName;
						this._Connector.StartConnectorName = this.NewConnectorName;
						this._OldConnectedObject = this._Connector.StartDiagramObject;
						this._Connector.StartDiagramObject = this.NewConnectedObject;
						this._OldSegments = new List<ConnectorSegment>(this.CloneSegments(this._Connector.Segments));
						this._Connector.InitializeSegments();
						break;
					}
					case Connector.SingleConnectorEditAction.EndPointMove:
					{
						this._OldLoc = this._Connector.EndPoint;
						this._Connector.EndPoint = this.NewLocation;
						this._OldConnectorName = this._Connector.EndConnectorName;
						this._Connector.EndConnectorName = this.NewConnectorName;
						this._OldConnectedObject = this._Connector.EndDiagramObject;
						this._Connector.EndDiagramObject = this.NewConnectedObject;
						this._OldSegments = new List<ConnectorSegment>(this.CloneSegments(this._Connector.Segments));
						this._Connector.InitializeSegments();
						break;
					}
					case Connector.SingleConnectorEditAction.SegmentMove:
					{
						this._OldSegments = new List<ConnectorSegment>(this.CloneSegments(this._Connector.Segments));
						// Drags the segment, then removes the zero-length and back-tracking pieces
						// the drag may have left, then re-centres the label and notifies
						// listeners.
						this._Connector.MoveSegment(this.SegmentMoveIndex, this.SegmentMoveOffset.Width, this.SegmentMoveOffset.Height);
						this._Connector.CompactSegments();
						this._Connector.OnSegmentsUpdated(EventArgs.Empty);
						break;
					}
					case Connector.SingleConnectorEditAction.Reflow:
					{
						this._OldSegments = new List<ConnectorSegment>(this.CloneSegments(this._Connector.Segments));
						this._Connector.InitializeSegments();
						break;
					}
					case Connector.SingleConnectorEditAction.AutoReflow:
					{
						this._OldAutoReflow = this._Connector.AutoReflowInEditor;
						this._Connector.AutoReflowInEditor = true;
						break;
					}
					case Connector.SingleConnectorEditAction.DoNotAutoReflow:
					{
						this._OldAutoReflow = this._Connector.AutoReflowInEditor;
						this._Connector.AutoReflowInEditor = false;
						break;
					}
				}
				base.Commit();
			}

			[ComVisible(true)]
			public override void RollBack()
			{
				// Restores exactly what Commit captured for the same action; the Segments setter
				// copies the list, so dropping _OldSegments afterwards does not affect the
				// connector.
				switch (this._Action)
				{
					case Connector.SingleConnectorEditAction.StartPointMove:
					{
						this._Connector.StartPoint = this._OldLoc;
						this._Connector.StartConnectorName = this._OldConnectorName;
						this._Connector.StartDiagramObject = this._OldConnectedObject;
						this._Connector.Segments = this._OldSegments;
						this._OldSegments = null;
						this._Connector.OnSegmentsUpdated(EventArgs.Empty);
						break;
					}
					case Connector.SingleConnectorEditAction.EndPointMove:
					{
						this._Connector.EndPoint = this._OldLoc;
						this._Connector.EndConnectorName = this._OldConnectorName;
						this._Connector.EndDiagramObject = this._OldConnectedObject;
						this._Connector.Segments = this._OldSegments;
						this._OldSegments = null;
						this._Connector.OnSegmentsUpdated(EventArgs.Empty);
						break;
					}
					case Connector.SingleConnectorEditAction.SegmentMove:
					{
						this._Connector.Segments = this._OldSegments;
						this._OldSegments = null;
						this._Connector.OnSegmentsUpdated(EventArgs.Empty);
						break;
					}
					case Connector.SingleConnectorEditAction.Reflow:
					{
						this._Connector.Segments = this._OldSegments;
						this._OldSegments = null;
						this._Connector.OnSegmentsUpdated(EventArgs.Empty);
						break;
					}
					case Connector.SingleConnectorEditAction.AutoReflow:
					{
						this._Connector.AutoReflowInEditor = this._OldAutoReflow;
						break;
					}
					case Connector.SingleConnectorEditAction.DoNotAutoReflow:
					{
						this._Connector.AutoReflowInEditor = this._OldAutoReflow;
						break;
					}
				}
				base.RollBack();
			}
		}
	}
}
