/*
 * Rectangular shape base that adds a corner radius, four fixed connector points and click,
 * mouse-over and mouse-out interactions. The radius raises CornerRadiusChanged only when it really
 * changes, and it is saved under "corner-radius". On load it is either read back or, for documents
 * saved before version 5.5, derived from the shape's size. The connector points are kept in one
 * static dictionary shared by all instances. The owner-only constructor rebuilds it, and the
 * getter builds it lazily when it is still null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    internal class ShapeBase : RectangleObjectBase
    {
        /// <summary>
        /// New shapes start with a radius of 5, and OnLoadComplete replaces this value for loaded
        /// shapes.
        /// </summary>
        private float _CornerRadius = 5;

        /// <summary>
        /// The field is static, so each call to InitializeConnectorPoints replaces the dictionary
        /// that every ShapeBase instance returns.
        /// </summary>
        private static System.Collections.Generic.SortedDictionary<string, ConnectorPoint> _ConnectorPoints;
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[] {InteractionEventType.OnClick, InteractionEventType.OnMouseOver, InteractionEventType.OnMouseOut};

        public ShapeBase(PackageObject owner)
			: base(owner)
		{
			InitializeConnectorPoints();
        }

        public ShapeBase(PackageObject owner, Guid id)
			: base(owner, id) { }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override System.Collections.Generic.IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
			get { return SUPPORTED_EVENT_TYPES; }
        }

        public event EventHandler CornerRadiusChanged;

        private void OnCornerRadiusChanged(EventArgs e)
        {
			if (CornerRadiusChanged != null)
			{
				CornerRadiusChanged(this, e);
			}
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override float CornerRadius
        {
            get { return _CornerRadius; }
            set
            {
                // Equal values are ignored, so listeners are told only about real changes.
                if (_CornerRadius != value)
                {
                    _CornerRadius = value;
                    OnCornerRadiusChanged(EventArgs.Empty);
                }
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override System.Collections.Generic.IDictionary<string, ConnectorPoint> ConnectorPoints
        {
            get
            {
                if (_ConnectorPoints == null)
                {
                    InitializeConnectorPoints();
                }

                return _ConnectorPoints;
            }
        }

        public override string TypeName
        {
            get { return "Quaratia:DiagramObject:ShapeBase"; }
        }

        private void InitializeConnectorPoints()
        {
            _ConnectorPoints = new System.Collections.Generic.SortedDictionary<string, ConnectorPoint>();
            // Locations are fractions of the shape's width and height, so top is (0.5, 0), the
            // middle of the top edge. Each point's direction is the opposite of its side. Because
            // this is a SortedDictionary, the keys enumerate as bottom, left, right, top.
            _ConnectorPoints.Add("top", new ConnectorPoint() { Direction = ConnectorPointDirection.Down , UnitRelativeLocation = new AxPointF(.5f, 0)});
            _ConnectorPoints.Add("left", new ConnectorPoint() { Direction = ConnectorPointDirection.Right , UnitRelativeLocation = new AxPointF(0, .5f)});
            _ConnectorPoints.Add("right", new ConnectorPoint() { Direction = ConnectorPointDirection.Left , UnitRelativeLocation = new AxPointF(1, .5f)});
            _ConnectorPoints.Add("bottom", new ConnectorPoint() { Direction = ConnectorPointDirection.Up , UnitRelativeLocation = new AxPointF(.5f, 1f)});
        }

        public override void CommitObjectData()
        {
            base.CommitObjectData();

            // The radius is stored as a float, which matches the float cast in OnLoadComplete.
            AssociatedContext["corner-radius"] = _CornerRadius;
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);

            // Documents saved at version 5.5 or later carry the stored radius. It is assigned
            // straight to the field, so no change event fires.
            if (AssociatedContext.PackageContext.SavedVersion >= new Version(5, 5))
                _CornerRadius = (float)AssociatedContext["corner-radius"];
            else
            {
                AxRectangleF rc = Rectangle;
                // Older documents get 30% of the shorter side, halved: a 100 by 40 shape gets 40 *
                // 0.3 / 2 = 6. This assignment goes through the property, so the event fires
                // whenever the result differs from the current radius.
                CornerRadius = Math.Min(rc.Height, rc.Width) * .3f / 2;
            }
        }
    }
}
