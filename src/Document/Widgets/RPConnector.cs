/*
 * Exposes one connector read-only: for each end, the attached widget, the end point and the named
 * side of the shape it joins, plus the points along its segments. Every property reads the wrapped
 * Connector again on each call and caches nothing. Attached widgets are found through the parent
 * diagram by the attached object's unique identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
    {
    public class RPConnector : RPWidget
        {
        internal RPConnector(Connector c)
            : base(c)
            {

            }

        public RPWidget FromWidget
            {
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                if (c.StartDiagramObject != null)
                    {
                    RPDiagram diag = ParentDiagram;
                    // Returns whatever the diagram holds for that identifier; an end with no
                    // attached object gives null, while FromLocation still reports a point for it.
                    return diag.GetWidgetById(c.StartDiagramObject.UniqueIdentifier);
                    }
                else
                    return null;
                }
            }

        public RPPoint FromLocation
            {
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                // The start point is copied into a new RPPoint, so changing the result does not
                // move the connector.
                return RPPoint.Convert(c.StartPoint);
                }
            }

        public RPShapeConnectionPoint FromConnectionPoint
            {                
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                // The names must match exactly, since a string switch is case-sensitive; "Top", a
                // null name or any other value gives None.
                switch(c.StartConnectorName)
                    {
                    case "top":
                        return RPShapeConnectionPoint.Top;
                    case "left":
                        return RPShapeConnectionPoint.Left;
                    case "right":
                        return RPShapeConnectionPoint.Right;
                    case "bottom":
                        return RPShapeConnectionPoint.Bottom;
                    default:
                        return RPShapeConnectionPoint.None;
                    }
                }
            }

        public RPWidget ToWidget
            {
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                if (c.EndDiagramObject != null)
                    {
                    RPDiagram diag = ParentDiagram;
                    return diag.GetWidgetById(c.EndDiagramObject.UniqueIdentifier);
                    }
                else
                    return null;
                }
            }

        public RPPoint ToLocation
            {
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                // Like FromLocation, this returns a copy of the end point.
                return RPPoint.Convert(c.EndPoint);
                }
            }

        public RPShapeConnectionPoint ToConnectionPoint
            {
            get
                {
                Connector c = this.GetObjectTypedAs<Connector>();
                // Uses the same name mapping as FromConnectionPoint, applied to the end of the
                // connector.
                switch (c.EndConnectorName)
                    {
                    case "top":
                        return RPShapeConnectionPoint.Top;
                    case "left":
                        return RPShapeConnectionPoint.Left;
                    case "right":
                        return RPShapeConnectionPoint.Right;
                    case "bottom":
                        return RPShapeConnectionPoint.Bottom;
                    default:
                        return RPShapeConnectionPoint.None;
                    }
                }
            }

        public IEnumerable<RPPoint> CornerLocations
            {
            get
                {
                Connector c = GetObjectTypedAs<Connector>();
                // This is an iterator, so it runs only when enumerated and calls GetSegmentPoints
                // again on each enumeration, converting each point as it is yielded.
                foreach(Platform.Drawing.AxPointF pt in c.GetSegmentPoints())
                    yield return RPPoint.Convert(pt);
                }
            }
        }
    }
