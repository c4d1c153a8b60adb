/*
 * Computes an orthogonal route for a connector between two anchor points so that it bends around
 * the rectangular objects in a container. Each rectangular object that is not a connector
 * contributes four padded edges. The edges are sorted and grouped into horizontal and vertical
 * lines whose intersections form a grid, and the two padded anchor points get lines of their own.
 * A best-first search over grid intersections, ordered by path cost plus a Manhattan-distance
 * estimate, picks a path; the cost penalises turns and crossings into or out of objects.
 * GetConnectorPoints drives the sequence, and its helpers refer to lines by index into the same
 * two sorted lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// Class that defines the mechanism for routing connectors around rectangular objects.
    /// </summary>
    partial class ConnectorRouting
    {
        /// <summary>
        /// Gap kept between a route and each object's bounds, and also the distance each anchor
        /// point is pushed out before routing. For example, an object whose left side is at X=100
        /// yields a vertical edge line at X=90.
        /// </summary>
        public const float PADDING = 10.0f;

        /// <summary>
        /// Tolerance used to compare two floating point lines. This is necessary because sometimes the diagram objects
        /// can be moved by a small amount and not line up on a 2 pixel grid line.
        /// </summary>
        private const float FLOAT_TOLERANCE = 0.01f;

        /// <summary>
        /// How expensive the path finding algorithm should make it for a connector to cross an edge.
        /// Should make this high enough that it is not preferred over many turns.
        /// </summary>
        private const float LINE_CROSSING_COST = 500;

        /// <summary>
        /// The private constructor prevents instances; every member shown here is static.
        /// </summary>
        private ConnectorRouting()
        {
        }

        // Horizontal/Vertical Line data structures
        #region VLine
        private class VLine
        {
            /// <summary>
            /// Coordinate shared by every edge grouped into this line.
            /// </summary>
            public float X;
            /// <summary>
            /// Edges whose X equals this line's X exactly, as grouped by GetLines. A line added for
            /// an anchor point keeps this list empty, so crossing checks find nothing on it.
            /// </summary>
            public List<VEdge> Edges = new List<VEdge>(1);
        }
        #endregion

        #region HLine
        /// <summary>
        /// Horizontal counterpart of VLine; hLines is kept in ascending Y, so a lower index is
        /// further up.
        /// </summary>
        private class HLine
        {
            public float Y;
            public List<HEdge> Edges = new List<HEdge>(1);
        }
        #endregion

        #region Direction
        /// <summary>
        /// Travel direction of a path step. None is zero and stands for an anchor with no set
        /// direction; a step with None never counts as a turn.
        /// </summary>
        [Flags]
        private enum Direction : short
        {
            Up = 1,
            Down = 2,
            Left = 4,
            Right = 8,
            None = 0
        }
        #endregion

        #region EdgePosition
        /// <summary>
        /// Which side of a padded rectangle an edge lies on; combined with a travel direction, it
        /// tells whether a step enters or leaves the object.
        /// </summary>
        private enum EdgePosition : short
        {
            Top = 1,
            Bottom = 2,
            Left = 3,
            Right = 4
        }
        #endregion

        // Inflection point data structure
        #region InflectionPoint
        private struct InflectionPoint
        {
            /// <summary>
            /// Packs both indices into one value, with the vertical index in the high 16 bits and
            /// the horizontal index in the low 16 bits. For example, V=3 and H=5 give 0x00030005.
            /// The ushort cast keeps the horizontal part to 16 bits, so it cannot spill into the
            /// high half.
            /// </summary>
            public uint Int32Val
            {
                get
                {
                    uint ret = (uint)(VerticalLineIndex << 16);
                    ret |= (ushort)HorizontalLineIndex;
                    return ret;
                }
            }
            /// <summary>
            /// Index into vLines, and HorizontalLineIndex is an index into hLines. The lookups
            /// store -1 when no line matches.
            /// </summary>
            public short VerticalLineIndex;
            public short HorizontalLineIndex;

            /// <summary>
            /// Equality compares both indices, which matches GetHashCode's packed value, so the
            /// struct works as a dictionary key in FindShortestPath.
            /// </summary>
            public static bool operator ==(InflectionPoint first, InflectionPoint second)
            {
                return first.HorizontalLineIndex == second.HorizontalLineIndex &&
                       first.VerticalLineIndex == second.VerticalLineIndex;
            }

            public static bool operator !=(InflectionPoint first, InflectionPoint second)
            {
                return !(first == second);
            }

            public override bool Equals(object obj)
            {
                if (obj is InflectionPoint)
                {
                    var other = (InflectionPoint) obj;
                    return this == other;
                }
                return false;
            }

            public override int GetHashCode()
            {
                uint val = Int32Val;
                return val.GetHashCode();
            }

            public override string ToString()
            {
                return String.Format("H = {0}, V = {1}", HorizontalLineIndex, VerticalLineIndex);
            }
        }
        #endregion

        // Path data structures
        #region PathStep
        private struct PathStep
        {
            /// <summary>
            /// Direction moved to reach ToPoint; on the first step of a path it holds the start
            /// direction instead.
            /// </summary>
            public Direction ToDirection;
            public InflectionPoint ToPoint;
            /// <summary>
            /// Object edges crossed by this step, from 0 to 2: at most one entry on the line left
            /// and one exit on the line reached, as counted by GetEdgeCrossings.
            /// </summary>
            public short EdgeCrossings;
            /// <summary>
            /// Position of this step within its path, starting at 0; GetEdgeCrossings compares it
            /// against the path's ends.
            /// </summary>
            public short StepIndex;
            /// <summary>
            /// Set only on the first step in FindShortestPath; later steps leave it null.
            /// </summary>
            public Path ParentPath;

            public override string ToString()
            {
                return String.Format("H = {0}, V = {1}, Dir = {2}, Edge = {3}",
                                     ToPoint.HorizontalLineIndex, ToPoint.VerticalLineIndex, ToDirection.ToString(),
                                     EdgeCrossings);
            }
        }
        #endregion

        #region Path
        /// <summary>
        /// One candidate route, held as a list of steps from the start point; the search keeps many
        /// partial paths at once.
        /// </summary>
        private class Path
        {
            public List<PathStep> PathSteps = new List<PathStep>(5);

            /// <summary>
            /// Copies the list as well as the object, so a step added to the copy does not change
            /// the parent path. PathStep is a struct, so the steps themselves are copied by value.
            /// </summary>
            public Path Copy()
            {
                var p = (Path) MemberwiseClone();
                p.PathSteps = new List<PathStep>(PathSteps);
                return p;
            }
        }
        #endregion

        /// <summary>
        /// This class defines the edges of a rectangular object.
        /// </summary>
        #region VEdge
        private struct VEdge
        {
            /// <summary>
            /// Object that owns this edge. The Y span and X below already include PADDING.
            /// </summary>
            public DiagramObject Object;
            public EdgePosition Position;

            public float TopYPos;
            public float BottomYPos;
            public float X;
        }
        #endregion

        /// <summary>
        /// This class defines the horizontal edges of a rectangular object.
        /// </summary>
        #region HEdge
        private struct HEdge
        {
            /// <summary>
            /// Object that owns this edge. The X span and Y below already include PADDING.
            /// </summary>
            public DiagramObject Object;
            public EdgePosition Position;

            public float LeftXPos;
            public float RightXPos;
            public float Y;
        }
        #endregion

        /// <summary>
        /// Builds the four sides of the object's bounds grown by PADDING on every side. For bounds
        /// X=100, Y=50, width 40, height 20: left X=90, right X=150, top Y=40, bottom Y=80. The
        /// vertical edges span Y from 40 to 80, and the horizontal edges span X from 90 to 150.
        /// </summary>
        private static void GetEdgesOfRectangularObject(RectangularDiagramObject obj,
                                                 out VEdge left, out VEdge right,
                                                 out HEdge top, out HEdge bottom)
        {
            left = new VEdge();
            right = new VEdge();
            top = new HEdge();
            bottom = new HEdge();

            AxRectangleF bounds = obj.Rectangle;

            left.Object = obj;
            left.Position = EdgePosition.Left;
            left.X = bounds.X - PADDING;
            left.TopYPos = bounds.Top - PADDING;
            left.BottomYPos = bounds.Bottom + PADDING;

            right.Object = obj;
            right.Position = EdgePosition.Right;
            right.X = bounds.Right + PADDING;
            right.TopYPos = left.TopYPos;
            right.BottomYPos = left.BottomYPos;

            top.Object = obj;
            top.Position = EdgePosition.Top;
            top.Y = bounds.Y - PADDING;
            top.LeftXPos = bounds.Left - PADDING;
            top.RightXPos = bounds.Right + PADDING;

            bottom.Object = obj;
            bottom.Position = EdgePosition.Bottom;
            bottom.Y = bounds.Bottom + PADDING;
            bottom.LeftXPos = top.LeftXPos;
            bottom.RightXPos = top.RightXPos;
        }

        /// <summary>
        /// Collects edges from each rectangular object in the container, skipping connectors so
        /// that existing connectors never act as obstacles. Each kept object adds two vertical and
        /// two horizontal edges, which is why both lists start with capacity count * 2.
        /// </summary>
        private static void GetEdgesInDiagram(IDiagramObjectContainer d, out List<HEdge> hEdges, out List<VEdge> vEdges)
        {
            hEdges = new List<HEdge>(d.DiagramObjects.Count * 2);
            vEdges = new List<VEdge>(d.DiagramObjects.Count * 2);

            foreach (DiagramObject obj in d.DiagramObjects)
            {
                var rObj = obj as RectangularDiagramObject;
                if (rObj != null && !(rObj is Connector))
                {
                    VEdge left, right;
                    HEdge top, bottom;
                    GetEdgesOfRectangularObject(rObj, out left, out right, out top, out bottom);

                    vEdges.Add(left);
                    vEdges.Add(right);
                    hEdges.Add(top);
                    hEdges.Add(bottom);
                }
            }
        }

        /// <summary>
        /// Expects edges already sorted by coordinate and merges each run of equal coordinates into
        /// one line. For example, horizontal edges at Y 40, 40 and 80 give two lines: Y=40 with two
        /// edges and Y=80 with one. Equality is exact, so edges a tiny fraction apart form separate
        /// lines. Empty input gives an empty list, and the output stays in ascending order, which
        /// GetSuccessors relies on when it treats index neighbours as adjacent lines.
        /// </summary>
        private static void GetLines(IList<HEdge> sortedHEdges, IList<VEdge> sortedVEdges,
            out List<HLine> sortedHLines, out List<VLine> sortedVLines)
        {
            sortedHLines = new List<HLine>(sortedHEdges.Count);
            if (sortedHEdges.Count > 0)
            {
                var current = new HLine();
                current.Y = sortedHEdges[0].Y;
                current.Edges.Add(sortedHEdges[0]);

                for (int j = 1; j < sortedHEdges.Count; j++)
                {
                    HEdge edge = sortedHEdges[j];
                    if (edge.Y != current.Y)
                    {
                        sortedHLines.Add(current);
                        current = new HLine();
                        current.Y = edge.Y;
                        current.Edges.Add(edge);
                    }
                    else
                    {
                        current.Edges.Add(edge);
                    }
                }
                sortedHLines.Add(current);
            }

            sortedVLines = new List<VLine>(sortedVEdges.Count);
            if (sortedVEdges.Count > 0)
            {
                VLine current = new VLine();
                current.X = sortedVEdges[0].X;
                current.Edges.Add(sortedVEdges[0]);

                for (int j = 1; j < sortedVEdges.Count; j++)
                {
                    VEdge edge = sortedVEdges[j];
                    if (edge.X != current.X)
                    {
                        sortedVLines.Add(current);
                        current = new VLine();
                        current.X = edge.X;
                        current.Edges.Add(edge);
                    }
                    else
                    {
                        current.Edges.Add(edge);
                    }
                }
                sortedVLines.Add(current);
            }
        }

        /// <summary>
        /// Because this is an iterator, none of the routing runs until the result is enumerated,
        /// and it runs again on each new enumeration.
        /// </summary>
        [ComVisible(true)]
        public static IEnumerable<AxPointF> GetConnectorPoints(IDiagramObjectContainer d, AxPointF pointFrom, ConnectorPointDirection cpDirFrom,
                                                        AxPointF pointTo, ConnectorPointDirection cpDirTo)
        {

            List<HEdge> hEdges;
            List<VEdge> vEdges;

            // GetLines merges only adjacent equal coordinates, so the edges are sorted before
            // grouping.
            GetEdgesInDiagram(d, out hEdges, out vEdges);
            SortEdges(hEdges, vEdges);

            List<HLine> hLines;
            List<VLine> vLines;

            GetLines(hEdges, vEdges, out hLines, out vLines);

            // The lines now hold every edge, so the flat lists are no longer needed.
            hEdges = null; 
            vEdges = null;

            // startDir is the travel direction away from the start. For example, cpDirFrom Up
            // gives startDir Down, and pointFrom (100,50) is padded to (100,60), one step further
            // along that direction.
            Direction startDir = OppositeDirection(GetDirection(cpDirFrom));
            Direction endDir = GetDirection(cpDirTo);
            // PadPoint moves a point against the direction it is given. Passing the opposite of
            // startDir pushes the start forward along its exit, while passing endDir pulls the end
            // back against the direction of arrival.
            AxPointF paddedStart = PadPoint(pointFrom, OppositeDirection(startDir));
            AxPointF paddedEnd = PadPoint(pointTo, endDir);
            // Lines through both padded points make them grid intersections. This has to happen
            // before GetInflectionPoint, because each insertion shifts the indices of later lines.
            AddLineForConnector(paddedStart, startDir, hLines, vLines);
            AddLineForConnector(paddedEnd, endDir, hLines, vLines);
            var start = GetInflectionPoint(paddedStart, hLines, vLines);
            var end = GetInflectionPoint(paddedEnd, hLines, vLines);

            // These assertions only run in debug builds; a -1 index would otherwise fail later,
            // when the lines are indexed.
            Debug.Assert(start.HorizontalLineIndex >= 0);
            Debug.Assert(start.VerticalLineIndex >= 0);

            Debug.Assert(end.HorizontalLineIndex >= 0);
            Debug.Assert(end.VerticalLineIndex >= 0);

            var path = FindShortestPath(start, startDir, end, endDir, hLines, vLines);
            // The unpadded anchor is returned first. The straight run to the padded start lies
            // along startDir, so no extra point is needed there.
            yield return pointFrom;
            PathStep previousStep = path.PathSteps[0];
            for (int stepIndex = 1; stepIndex < path.PathSteps.Count; stepIndex++)
            {
                PathStep currentStep = path.PathSteps[stepIndex];
                // A corner is emitted only where the direction changes between two real
                // directions; a None start direction produces no corner.
                if (currentStep.ToDirection != previousStep.ToDirection && previousStep.ToDirection != Direction.None &&
                    currentStep.ToDirection != Direction.None)
                {
                    yield return GetPointF(previousStep.ToPoint, hLines, vLines);
                }
                previousStep = currentStep;
            }
            var lastStep = path.PathSteps[path.PathSteps.Count - 1];
            // If the path reaches the padded end moving in a direction other than endDir, the
            // connector still has to turn there. For example, arriving Right when endDir is Up
            // emits the padded end as a corner before pointTo.
            if (lastStep.ToDirection != endDir && endDir != Direction.None)
            {
                yield return GetPointF(lastStep.ToPoint, hLines, vLines);

            }
            yield return pointTo;
        }

        /// <summary>
        /// Adds a line for the starting and ending anchor points so that connectors can be routed to these
        /// points. Will not add a line if a line exists at that position.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="dir"></param>
        /// <param name="sortedHLines"></param>
        /// <param name="sortedVLines"></param>
        private static void AddLineForConnector(AxPointF p, Direction dir, List<HLine> sortedHLines, List<VLine> sortedVLines)
        {
            // Inserts a vertical line at p.X, keeping the list in ascending order, and skips the
            // insert when a line has exactly that X. For example, with lines at 90 and 150, X=120
            // is inserted at index 1 and X=200 is appended on the last iteration. The horizontal
            // pass below works the same way on Y.
            var next = new VLine();
            next.X = p.X;
            if (sortedVLines.Count > 0)
            {
                for (int i = 0; i < sortedVLines.Count; i++)
                {
                    if (next.X < sortedVLines[i].X)
                    {
                        sortedVLines.Insert(i, next);
                        break;
                    }
                    // Exact match: the existing line is reused, and GetVLineIndex later finds it
                    // within tolerance.
                    if (next.X == sortedVLines[i].X)
                        break;
                    if (i == sortedVLines.Count - 1)
                    {
                        sortedVLines.Add(next);
                        break;
                    }
                }
            }
            else
            {
                sortedVLines.Add(next);
            }

            var nextH = new HLine();
            nextH.Y = p.Y;
            if (sortedHLines.Count > 0)
            {
                for (int i = 0; i < sortedHLines.Count; i++)
                {
                    if (nextH.Y < sortedHLines[i].Y)
                    {
                        sortedHLines.Insert(i, nextH);
                        break;
                    }
                    if (nextH.Y == sortedHLines[i].Y)
                        break;
                    if (i == sortedHLines.Count - 1)
                    {
                        sortedHLines.Add(nextH);
                        break;
                    }
                }
            }
            else
            {
                sortedHLines.Add(nextH);
            }
        }

        /// <summary>
        /// Gets the indices into the horizontal and vertical edges at the given points. Returns -1 if
        /// no such line exists.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="hLines"></param>
        /// <param name="vLines"></param>
        /// <returns></returns>
        private static InflectionPoint GetInflectionPoint(AxPointF p, List<HLine> hLines, List<VLine> vLines)
        {
            // Looks up each axis separately; either index can come back as -1.
            var retval = new InflectionPoint();
            retval.HorizontalLineIndex = GetHLineIndex(p.Y, hLines);
            retval.VerticalLineIndex = GetVLineIndex(p.X, vLines);
            return retval;
        }

        /// <summary>
        /// Converts an inflection point to a point.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="hLines"></param>
        /// <param name="vLines"></param>
        /// <returns></returns>
        private static AxPointF GetPointF(InflectionPoint p, List<HLine> hLines, List<VLine> vLines)
        {
            // Inverse of GetInflectionPoint. Both indices must be valid, non-negative positions in
            // the current lists.
            return new AxPointF(vLines[p.VerticalLineIndex].X, hLines[p.HorizontalLineIndex].Y);
        }

        /// <summary>
        /// Linear scan that returns the first line within FLOAT_TOLERANCE of y, or -1 if none is
        /// close. The short result limits usable indices to 32767.
        /// </summary>
        private static short GetHLineIndex(float y, List<HLine> hLines)
        {
            for (int i = 0; i < hLines.Count; i++)
            {
                HLine hLine = hLines[i];
                if (Math.Abs(hLine.Y - y) < FLOAT_TOLERANCE)
                {
                    return (short)i;
                }
            }
            return -1;
        }

        private static short GetVLineIndex(float x, List<VLine> vLines)
        {
            for (int i = 0; i < vLines.Count; i++)
            {
                VLine vLine = vLines[i];
                if (Math.Abs(vLine.X - x) < FLOAT_TOLERANCE)
                {
                    return (short)i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Score that has a lot to do with how long the algorithm will take, but not with the eventual result,
        /// so changing the numbers around a bit here is acceptable.
        /// Other just being better at cutting corners increases the number of turns required, and therefore the algorithm run time.
        /// </summary>
        private static float[] BASE_TURN_COSTS = {25, 75, 175, 275, 375, 575};

        /// <summary>
        /// How expensive the path finding algorithm should make having another direction turn force on a connector.
        /// </summary>
        private const float EXTRA_TURN_COST = 1000;

        /// <summary>
        /// Cost of the path so far: its Manhattan length, plus LINE_CROSSING_COST per edge
        /// crossing, plus a turn charge taken from BASE_TURN_COSTS. For example, length 300 with
        /// one crossing and two turns scores 300 + 500 + 75 = 875. Eight turns charge 575 + 1000 *
        /// (8 - 6) = 2575.
        /// </summary>
        private static float ScorePath(Path p, InflectionPoint toPoint, Direction toDir,
                                       List<HLine> hLines, List<VLine> vLines)
        {
            int edgeCrossingCount = 0;
            int turnCount = 0;
            float totalAxisDistance = 0f;

            int currentH = p.PathSteps[0].ToPoint.HorizontalLineIndex;
            int currentV = p.PathSteps[0].ToPoint.VerticalLineIndex;
            Direction currentDirection = p.PathSteps[0].ToDirection;
            for (int i = 1; i < p.PathSteps.Count; i++)
            {
                PathStep step = p.PathSteps[i];
                // Each step moves along one axis only, so at most one of the two distance branches
                // below adds anything.
                edgeCrossingCount += step.EdgeCrossings;

                if (step.ToPoint.HorizontalLineIndex != currentH)
                {
                    totalAxisDistance += Math.Abs(hLines[step.ToPoint.HorizontalLineIndex].Y - hLines[currentH].Y);
                    currentH = step.ToPoint.HorizontalLineIndex;
                }
                if (step.ToPoint.VerticalLineIndex != currentV)
                {
                    totalAxisDistance += Math.Abs(vLines[step.ToPoint.VerticalLineIndex].X - vLines[currentV].X);
                    currentV = step.ToPoint.VerticalLineIndex;
                }
                if (currentDirection != step.ToDirection)
                {
                    // Leaving a None start direction sets the direction without counting a turn.
                    if (currentDirection != Direction.None)
                    {
                        turnCount++;
                    }
                    currentDirection = step.ToDirection;
                }
            }

            // See if connector points are the wrong direction.
            PathStep lastStep = p.PathSteps[p.PathSteps.Count - 1];
            // A path that ends on the target but arrives in the wrong direction still needs one
            // more turn into the anchor, so it is charged for it.
            if (lastStep.ToPoint == toPoint)
            {
                if (lastStep.ToDirection != toDir)
                {
                    turnCount++;
                }
            }

            float retval = totalAxisDistance;
            retval += edgeCrossingCount * LINE_CROSSING_COST;
            if (turnCount > 0)
            {
                // The table covers turn counts 1 to 6; each turn beyond that adds EXTRA_TURN_COST
                // on top of the last table entry.
                if (turnCount - 1 < BASE_TURN_COSTS.Length)
                {
                    retval += BASE_TURN_COSTS[turnCount - 1];
                }
                else
                {
                    retval += BASE_TURN_COSTS[BASE_TURN_COSTS.Length - 1];
                    retval += EXTRA_TURN_COST * (turnCount - BASE_TURN_COSTS.Length);
                }
            }
            return retval;
        }

        /// <summary>
        /// True when moving through this side toward the object's interior; for example, passing
        /// the top edge while moving Down.
        /// </summary>
        private static bool CrossesIntoObject(EdgePosition edgePos, Direction dir)
        {
            if (edgePos == EdgePosition.Top && dir == Direction.Down)
                return true;
            else if (edgePos == EdgePosition.Bottom && dir == Direction.Up)
                return true;
            else if (edgePos == EdgePosition.Right && dir == Direction.Left)
                return true;
            else if (edgePos == EdgePosition.Left && dir == Direction.Right)
                return true;
            else
                return false;
        }

        /// <summary>
        /// True when moving through this side away from the interior; for example, passing the top
        /// edge while moving Up.
        /// </summary>
        private static bool CrossesOutOfObject(EdgePosition edgePos, Direction dir)
        {
            if (edgePos == EdgePosition.Top && dir == Direction.Up)
                return true;
            else if (edgePos == EdgePosition.Bottom && dir == Direction.Down)
                return true;
            else if (edgePos == EdgePosition.Right && dir == Direction.Right)
                return true;
            else if (edgePos == EdgePosition.Left && dir == Direction.Left)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Gets the number of edge crossings (objects crossed into and out of).
        /// It is not correct for a connector to "cross" an edge that it is connected to.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="hLines"></param>
        /// <param name="vLines"></param>
        /// <returns></returns>

        private static short GetEdgeCrossings(Path p, PathStep from, PathStep to, List<HLine> hLines, List<VLine> vLines)
        {
            // Counts at most one entry, checked on the line being left, and at most one exit,
            // checked on the line being reached. The span test is strict, so a route passing
            // exactly through a padded corner, such as x=90 on an edge spanning 90 to 150, crosses
            // nothing.
            short retval = 0;
            // crossingStartLine holds for a step leaving the first point of the path, and
            // crossingEndLine compares the new step's index with the last index in p. When either
            // flag holds, the matching crossing is passed over with continue rather than counted,
            // and any other edge on the same line can still count.
            var crossingStartLine = from.StepIndex == 0;
            var crossingEndLine = to.StepIndex == p.PathSteps.Count - 1;

            // For a vertical move, x stays fixed and the horizontal edges on both lines are
            // checked. The horizontal branch below mirrors this with a fixed y and vertical edges.
            if (IsVertical(to.ToDirection))
            {
                float x = vLines[from.ToPoint.VerticalLineIndex].X;
                short hLineIndex = from.ToPoint.HorizontalLineIndex;
                foreach (HEdge edge in hLines[hLineIndex].Edges)
                {
                    if (x > edge.LeftXPos && x < edge.RightXPos)
                    {
                        if (CrossesIntoObject(edge.Position, to.ToDirection))
                        {
                            if(crossingEndLine)
                                continue;
                            retval = (short)(retval + 1);
                            break;
                        }
                    }
                }

                short nextHLineIndex = to.ToPoint.HorizontalLineIndex;
                foreach (HEdge edge in hLines[nextHLineIndex].Edges)
                {
                    if (x > edge.LeftXPos && x < edge.RightXPos)
                    {
                        if (CrossesOutOfObject(edge.Position, to.ToDirection))
                        {
                            if (crossingStartLine)
                                continue;
                            retval = (short)(retval + 1);
                            break;
                        }
                    }
                }
            }
            else if (IsHorizontal(to.ToDirection))
            {
                float y = hLines[from.ToPoint.HorizontalLineIndex].Y;
                short vLineIndex = from.ToPoint.VerticalLineIndex;
                foreach (VEdge edge in vLines[vLineIndex].Edges)
                {
                    if (y > edge.TopYPos && y < edge.BottomYPos)
                    {
                        if (CrossesIntoObject(edge.Position, to.ToDirection))
                        {
                            if (crossingEndLine)
                                continue;
                            retval = (short)(retval + 1);
                            break;
                        }
                    }
                }

                short nextVLineIndex = to.ToPoint.VerticalLineIndex;
                foreach (VEdge edge in vLines[nextVLineIndex].Edges)
                {
                    if (y > edge.TopYPos && y < edge.BottomYPos)
                    {
                        if (CrossesOutOfObject(edge.Position, to.ToDirection))
                        {
                            if (crossingStartLine)
                                continue;
                            retval = (short)(retval + 1);
                            break;
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Linear scan that stops a single path from visiting the same intersection twice.
        /// </summary>
        private static bool PathContainsPoint(Path path, InflectionPoint ip)
        {
            foreach (PathStep step in path.PathSteps)
            {
                if (ip == step.ToPoint)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lazily yields up to four neighbouring intersections, one line index away on each axis.
        /// The test on currentStep.ToDirection rules out reversing the previous move, so only a
        /// None start direction allows all four. Bounds checks keep the indices inside the lists,
        /// and each step's crossings are computed against the path as it stands before the step is
        /// added.
        /// </summary>
        private static IEnumerable<PathStep> GetSuccessors(Path p, List<HLine> hLines, List<VLine> vLines)
        {
            PathStep currentStep = p.PathSteps[p.PathSteps.Count - 1];
            short nextStepIndex = (short)(currentStep.StepIndex + 1);

            // The connector can't go back to where it came from (it can't switch directions)
            if (currentStep.ToDirection != Direction.Right && currentStep.ToPoint.VerticalLineIndex > 0)
            {
                var leftStep = new PathStep();
                leftStep.StepIndex = nextStepIndex;
                leftStep.ToPoint = currentStep.ToPoint;
                leftStep.ToPoint.VerticalLineIndex--;
                if (!PathContainsPoint(p, leftStep.ToPoint))
                {
                    leftStep.ToDirection = Direction.Left;
                    leftStep.EdgeCrossings = GetEdgeCrossings(p, currentStep, leftStep, hLines, vLines);
                    yield return leftStep;
                }
            }
            // The connector can't go back to where it came from (it can't switch directions)
            if (currentStep.ToDirection != Direction.Left && currentStep.ToPoint.VerticalLineIndex < vLines.Count - 1)
            {
                var rightStep = new PathStep();
                rightStep.StepIndex = nextStepIndex;
                rightStep.ToPoint = currentStep.ToPoint;
                rightStep.ToPoint.VerticalLineIndex++;
                if (!PathContainsPoint(p, rightStep.ToPoint))
                {
                    rightStep.ToDirection = Direction.Right;
                    rightStep.EdgeCrossings = GetEdgeCrossings(p, currentStep, rightStep, hLines, vLines);
                    yield return rightStep;
                }
            }
            // The connector can't go back to where it came from (it can't switch directions)
            if (currentStep.ToDirection != Direction.Down && currentStep.ToPoint.HorizontalLineIndex > 0)
            {
                var upStep = new PathStep();
                upStep.StepIndex = nextStepIndex;
                upStep.ToPoint = currentStep.ToPoint;
                upStep.ToPoint.HorizontalLineIndex--;
                if (!PathContainsPoint(p, upStep.ToPoint))
                {
                    upStep.ToDirection = Direction.Up;
                    upStep.EdgeCrossings = GetEdgeCrossings(p, currentStep, upStep, hLines, vLines);
                    yield return upStep;
                }
            }
            // The connector can't go back to where it came from (it can't switch directions)
            if (currentStep.ToDirection != Direction.Up && currentStep.ToPoint.HorizontalLineIndex < hLines.Count - 1)
            {
                var downStep = new PathStep();
                downStep.StepIndex = nextStepIndex;
                downStep.ToPoint = currentStep.ToPoint;
                downStep.ToPoint.HorizontalLineIndex++;
                if (!PathContainsPoint(p, downStep.ToPoint))
                {
                    downStep.ToDirection = Direction.Down;
                    downStep.EdgeCrossings = GetEdgeCrossings(p, currentStep, downStep, hLines, vLines);
                    yield return downStep;
                }
            }
        }

        /// <summary>
        /// Manhattan distance from the path's last point to the target, in the same units as
        /// ScorePath's length. It ignores turns and crossings.
        /// </summary>
        private static float Heuristic(Path p, InflectionPoint target,
                                       List<HLine> hLines, List<VLine> vLines)
        {
            PathStep currentStep = p.PathSteps[p.PathSteps.Count - 1];
            float retval = Math.Abs(hLines[target.HorizontalLineIndex].Y - hLines[currentStep.ToPoint.HorizontalLineIndex].Y);
            retval += Math.Abs(vLines[target.VerticalLineIndex].X - vLines[currentStep.ToPoint.VerticalLineIndex].X);
            return retval;
        }

        /// <summary>
        /// Best-first search over grid points using an ordered bag. Its comparer recomputes
        /// ScorePath plus Heuristic on every comparison, so each comparison costs time in
        /// proportion to path length. The visited dictionary is keyed by point alone and its values
        /// are ignored, so the first path to expand a point wins regardless of the direction in
        /// which it arrived.
        /// </summary>
        private static Path FindShortestPath(InflectionPoint from, Direction fromDir, InflectionPoint to, Direction toDir,
                                             List<HLine> hLines, List<VLine> vLines)
        {
            var start = new Path();
            var fromStep = new PathStep();
            fromStep.StepIndex = 0;
            fromStep.ParentPath = start;
            fromStep.ToDirection = fromDir;
            fromStep.ToPoint = from;
            start.PathSteps.Add(fromStep);

            bool detectCycles = true;
            var visitedHEdges = new Dictionary<InflectionPoint, byte>();
            var edges = new Wintellect.PowerCollections.OrderedBag<Path>(
                delegate(Path first, Path second)
                    {
                        float firstScore = ScorePath(first, to, toDir, hLines, vLines);
                        firstScore += Heuristic(first, to, hLines, vLines);
                        float secondScore = ScorePath(second, to, toDir, hLines, vLines);
                        secondScore += Heuristic(second, to, hLines, vLines);
                        return firstScore.CompareTo(secondScore);
                    });
            edges.Add(start);

            while (edges.Count > 0)
            {
                Path p = edges.RemoveFirst();
                InflectionPoint currentIP = p.PathSteps[p.PathSteps.Count - 1].ToPoint;
                // The same point can be queued by several paths before it is first expanded, so
                // later arrivals are dropped here.
                if (detectCycles && visitedHEdges.ContainsKey(currentIP))
                {
                    continue;
                }
                // The target is tested when a path is removed, not when it is added, so the path
                // returned is the lowest-ordered one that reaches it.
                if (currentIP == to)
                {
                    return p;
                }
                if (detectCycles)
                {
                    visitedHEdges.Add(currentIP, 0);
                }
                foreach (PathStep step in GetSuccessors(p, hLines, vLines))
                {
                    if (!visitedHEdges.ContainsKey(step.ToPoint))
                    {
                        Path newPath = p.Copy();
                        newPath.PathSteps.Add(step);
                        edges.Add(newPath);
                    }
                }
            }
            // Reached only if the queue empties without expanding the target.
            throw new Exception("There should always be an available path");
        }

        /// <summary>
        /// Shifts the point by PADDING against the given direction; for example, Up turns (100,50)
        /// into (100,60). None or any other value leaves the point unchanged.
        /// </summary>
        private static AxPointF PadPoint(AxPointF p, Direction d)
        {
            switch (d)
            {
                case Direction.Up:
                    return new AxPointF(p.X, p.Y + PADDING);
                case Direction.Down:
                    return new AxPointF(p.X, p.Y - PADDING);
                case Direction.Left:
                    return new AxPointF(p.X + PADDING, p.Y);
                case Direction.Right:
                    return new AxPointF(p.X - PADDING, p.Y);
            }
            return p;
        }

        /// <summary>
        /// None is neither vertical nor horizontal, so GetEdgeCrossings returns 0 for it.
        /// </summary>
        private static bool IsVertical(Direction d)
        {
            return d == Direction.Down || d == Direction.Up;
        }
        private static bool IsHorizontal(Direction d)
        {
            return d == Direction.Left || d == Direction.Right;
        }

        /// <summary>
        /// Maps the public direction onto the internal one; any other value is cast by number into
        /// Direction.
        /// </summary>
        private static Direction GetDirection(ConnectorPointDirection cDir)
        {
            switch (cDir)
            {
                case ConnectorPointDirection.Up:
                    return Direction.Up;
                case ConnectorPointDirection.Down:
                    return Direction.Down;
                case ConnectorPointDirection.Right:
                    return Direction.Right;
                case ConnectorPointDirection.Left:
                    return Direction.Left;
                case ConnectorPointDirection.None:
                    return Direction.None;
                default:
                    return (Direction) cDir;
            }
        }

        /// <summary>
        /// None, and any value other than the four single directions, maps to None.
        /// </summary>
        private static Direction OppositeDirection(Direction d)
        {
            switch (d)
            {
                case Direction.Up:
                    return Direction.Down;
                case Direction.Down:
                    return Direction.Up;
                case Direction.Left:
                    return Direction.Right;
                case Direction.Right:
                    return Direction.Left;
            }

            return Direction.None;
        }


        /// <summary>
        /// Orders edges by Y alone, with ties returning 0, which gives the ascending runs of equal
        /// Y that GetLines groups into lines.
        /// </summary>
        private static int CompareHEdges(HEdge first, HEdge second)
        {
            if (first.Y < second.Y)
            {
                return -1;
            }
            if (first.Y > second.Y)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Orders edges by X alone, giving the ascending runs of equal X that GetLines groups into
        /// vertical lines.
        /// </summary>
        private static int CompareVEdges(VEdge first, VEdge second)
        {
            if (first.X < second.X)
            {
                return -1;
            }
            if (first.X > second.X)
            {
                return 1;
            }
            return 0;
        }
    }
}
