/*
 * Records drawing operations as an ordered list of plain records instead of computing any
 * geometry, so whatever reads the path decides how each step is drawn. Each Add method,
 * CloseFigure and Transform appends exactly one record, except AddLines, which appends one per
 * segment. Readers walk PathInfo in insertion order and branch on each record's PathType.
 * Transform adds a marker at its position in the sequence and leaves the earlier records
 * unchanged.
 */
namespace Quaratia.Platform.Drawing
{
    public class AxGraphicsPath : System.IDisposable
    {
        /// <summary>
        /// Insertion order is the drawing order, so callers and readers both rely on records never
        /// being reordered.
        /// </summary>
        private System.Collections.Generic.List<AxGraphicsPath.PathData> _PathData = new System.Collections.Generic.List<AxGraphicsPath.PathData>();
        public AxMatrix TransformMat
        {
            get;
            set;
        }
        /// <summary>
        /// The getter hands out the live list rather than a copy, while the setter copies the
        /// incoming sequence into a fresh list; a null value makes the List constructor throw
        /// ArgumentNullException.
        /// </summary>
        public System.Collections.Generic.IEnumerable<AxGraphicsPath.PathData> PathInfo
        {
            get
            {
                return _PathData;
            }
            set
            {
                _PathData = new System.Collections.Generic.List<AxGraphicsPath.PathData>(value);
            }
        }
        public AxGraphicsPath()
        {
        }
        /// <summary>
        /// Produces connected line records through AddLines, so a path built from n points holds
        /// n-1 LineData entries.
        /// </summary>
        public AxGraphicsPath(AxPointF[] points) : this()
        {
            AddLines(points);
        }
        public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
        {
            _PathData.Add(new AxGraphicsPath.ArcData(x, y, width, height, startAngle, sweepAngle));
        }
        public void AddCurve(AxPointF[] controlPoints)
        {
            // The caller's array reference is stored as is, so later edits to that array change
            // this record too.
            _PathData.Add(new AxGraphicsPath.CurveData { ControlPoints = controlPoints });
        }
        public void AddEllipse(float x, float y, float width, float height)
        {
            _PathData.Add(new AxGraphicsPath.EllipseData(x, y, width, height));
        }
        public void AddLine(float x1, float y1, float x2, float y2)
        {
            _PathData.Add(new AxGraphicsPath.LineData(new AxPointF(x1, y1), new AxPointF(x2, y2)));
        }
        public void AddLine(AxPointF pt1, AxPointF pt2)
        {
            _PathData.Add(new AxGraphicsPath.LineData(pt1, pt2));
        }
        /// <summary>
        /// Pairs each point with the one before it: points A, B, C give two records, A-B and B-C. A
        /// single point or an empty array adds nothing, and a null array throws when Length is
        /// read.
        /// </summary>
        public void AddLines(AxPointF[] points)
        {
            for (int i = 1; i < points.Length; i++)
            {
                AddLine(points[i - 1], points[i]);
            }
        }
        /// <summary>
        /// Appends a close marker at the current position; nothing here checks that a figure was
        /// started.
        /// </summary>
        public void CloseFigure()
        {
            _PathData.Add(new AxGraphicsPath.ClosePath());
        }
        /// <summary>
        /// Going through the PathInfo setter gives the copy its own list, so adding records to
        /// either path leaves the other alone. The record objects themselves are shared, so
        /// changing a property such as ArcData.X shows in both paths.
        /// </summary>
        public AxGraphicsPath Clone()
        {
            AxGraphicsPath copy = new AxGraphicsPath();
            copy.PathInfo = _PathData;
            return copy;
        }
        public void Dispose()
        {
        }
        /// <summary>
        /// The points already recorded are not changed; only a TransformData marker is appended at
        /// this point in the sequence, so its effect depends on where readers find it.
        /// </summary>
        public void Transform(AxMatrix axMatrix)
        {
            _PathData.Add(new AxGraphicsPath.TransformData(axMatrix));
        }
        public void AddBezierCurve(AxPointF[] controlPoints)
        {
            // Like AddCurve, this keeps a reference to the caller's array rather than copying it.
            _PathData.Add(new AxGraphicsPath.BezierData { ControlPoints = controlPoints });
        }
        /// <summary>
        /// Each subclass reports a fixed PathType, which lets readers dispatch on the enum instead
        /// of testing runtime types.
        /// </summary>
        public abstract class PathData
        {
            public abstract Quaratia.Platform.Drawing.PathDataType PathType
            {
                get;
            }
        }
        public class ArcData : AxGraphicsPath.PathData
        {
            public float Height
            {
                get;
                set;
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Arc;
                }
            }
            public float StartAngle
            {
                get;
                set;
            }
            public float SweepAngle
            {
                get;
                set;
            }
            public float Width
            {
                get;
                set;
            }
            public float X
            {
                get;
                set;
            }
            public float Y
            {
                get;
                set;
            }
            /// <summary>
            /// Stores the bounding rectangle and both angles exactly as passed, with no check for
            /// negative sizes or sweeps.
            /// </summary>
            public ArcData(float x, float y, float width, float height, float startAngle, float sweepAngle)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
                StartAngle = startAngle;
                SweepAngle = sweepAngle;
            }
        }
        public class ClosePath : AxGraphicsPath.PathData
        {
            public ClosePath()
            {
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Close;
                }
            }
        }
        public class EllipseData : AxGraphicsPath.PathData
        {
            public float Height
            {
                get;
                set;
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Ellipse;
                }
            }
            public float Width
            {
                get;
                set;
            }
            public float X
            {
                get;
                set;
            }
            public float Y
            {
                get;
                set;
            }
            public EllipseData(float x, float y, float width, float height)
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
            }
        }
        /// <summary>
        /// Each line keeps its own start and end, so in a chain built by AddLines every shared
        /// point appears twice, once as an End and once as the next Start.
        /// </summary>
        public class LineData : AxGraphicsPath.PathData
            {
            public AxPointF End
            {
                get;
                set;
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Line;
                }
            }
            public AxPointF Start
            {
                get;
                set;
            }
            public LineData(AxPointF start, AxPointF end)
            {
                Start = start;
                End = end;
            }
            }
        public class TransformData : AxGraphicsPath.PathData
        {
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Transform;
                }
            }
            public AxMatrix TransformMatrix
            {
                get;
                set;
            }
            /// <summary>
            /// Keeps the matrix reference it was given; a null matrix is accepted.
            /// </summary>
            public TransformData(AxMatrix mat)
            {
                TransformMatrix = mat;
            }
        }
        /// <summary>
        /// No constructor sets ControlPoints, so a record created without the initializer has a
        /// null array.
        /// </summary>
        public class CurveData : AxGraphicsPath.PathData
        {
            public AxPointF[] ControlPoints
            {
                get;
                set;
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Curve;
                }
            }
        }
        /// <summary>
        /// Holds the same data as CurveData; the two differ only in the PathType they report.
        /// </summary>
        public class BezierData : AxGraphicsPath.PathData
        {
            public AxPointF[] ControlPoints
            {
                get;
                set;
            }
            public override Quaratia.Platform.Drawing.PathDataType PathType
            {
                get
                {
                    return Quaratia.Platform.Drawing.PathDataType.Bezier;
                }
            }
        }
    }
}
