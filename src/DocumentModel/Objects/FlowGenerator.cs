/*
 * Lays out a tree of Node objects as FlowShape boxes joined parent to child by Connector objects.
 * GenerateTreeFlowToDiagram records each node's depth in a shared Node-to-DiagramPosition
 * dictionary, then fills in each node's span, its slot across the tree. Tree style numbers nodes
 * in depth-first order, while CenterOfChildren numbers leaves left to right and centres parents
 * over their children, deepest level first. GetFlowShapeRect turns depth and span into a
 * rectangle, CreateAndPlaceShapes builds one shape per entry, and AddConnectors then links each
 * non-root shape to its parent's.
 */
namespace Quaratia.DocumentModel.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Quaratia;
    using Quaratia.Constants;
    using Quaratia.Platform;
    using Quaratia.Platform.Drawing;

    internal class FlowGenerator
    {
        /// <summary>
        /// Selects both the span scheme and the x/y mapping; a value other than Tree or
        /// CenterOfChildren makes layout throw.
        /// </summary>
        private FlowStyle _Style;
        private FlowShapeType _NodeShapeType;
        private AxSizeF _NodeSize = new AxSizeF(100f, 60f);
        /// <summary>
        /// Added to every location, so a node at depth 0 and span 0 lands at (25, 25).
        /// </summary>
        private AxPointF _DiagramOffset = new AxPointF(25f, 25f);
        /// <summary>
        /// With the default height of 60, each depth step is 60 + 40 = 100 in CenterOfChildren
        /// style, whose levels take the padding as a gap; in Tree style it is 100 - 40 = 60 across.
        /// </summary>
        private float _ParentChildNodePadding = -40f;
        /// <summary>
        /// Gap between span slots: with the defaults one slot is 110 across in CenterOfChildren and
        /// 70 down in Tree.
        /// </summary>
        private float _SiblingNodeSpacing = 10f;

        public FlowGenerator()
        {
        }

        /// <summary>
        /// Needs the shapes from CreateAndPlaceShapes: each non-root node's ParentNode must have a
        /// shape in nodeToShape, or the lookup throws. The root is skipped because it has no
        /// incoming connector.
        /// </summary>
        private void AddConnectors(Node root, DiagramObjectCollection target, Dictionary<Node, FlowShape> nodeToShape, PackageObject owner)
        {
            foreach (KeyValuePair<Node, FlowShape> pair in nodeToShape)
            {
                if (pair.Key != root)
                {
                    FlowShape shape = pair.Value;
                    FlowShape startDiagramObject = nodeToShape[pair.Key.ParentNode];
                    Connector connector = new Connector(owner);
                    connector.StartDiagramObject = startDiagramObject;
                    connector.EndDiagramObject = shape;
                    // Orientation is re-read for each connector and throws for an unknown Style,
                    // so with a known Style one of the two branches always names both ends.
                    if (this.Orientation == FlowTreeOrientation.Horizontal)
                    {
                        connector.StartConnectorName = "bottom";
                        connector.EndConnectorName = "left";
                    }
                    else if (this.Orientation == FlowTreeOrientation.Vertical)
                    {
                        connector.StartConnectorName = "bottom";
                        connector.EndConnectorName = "top";
                    }
                    target.Add(connector);
                }
            }
        }

        /// <summary>
        /// Creates one shape per dictionary entry; the out map is what lets AddConnectors find
        /// parent shapes.
        /// </summary>
        private void CreateAndPlaceShapes(TreeMap parentTreeMap, DiagramObjectCollection target, Dictionary<Node, DiagramPosition> nodeToPosition, PackageObject owner, out Dictionary<Node, FlowShape> nodeToShape)
        {
            nodeToShape = new Dictionary<Node, FlowShape>();
            foreach (KeyValuePair<Node, DiagramPosition> pair in nodeToPosition)
            {
                AxRectangleF ef = this.GetFlowShapeRect(pair.Value);
                FlowShape shape = new FlowShape(owner);
                shape.Location = ef.Location;
                shape.SetSize(ef.Size);
                shape.FlowShapeType = this._NodeShapeType;
                // The unboxing cast needs GetObjectFromNode to return a boxed Guid for each node;
                // anything else throws here.
                shape.SetReferencePagePackageId((Guid) parentTreeMap.GetObjectFromNode(pair.Key));
                target.Add(shape);
                nodeToShape[pair.Key] = shape;
            }
        }

        private AxRectangleF GetFlowShapeRect(DiagramPosition pos)
        {
            if (this.Style == FlowStyle.CenterOfChildren)
            {
                // In CenterOfChildren style depth maps to y and span to x. With the defaults,
                // depth 2 and span 1.5 give y = (60 + 40) * 2 + 25 = 225 and x = 110 * 1.5 + 25 =
                // 190.
                float top = ((this._NodeSize.Height + Math.Abs(this._ParentChildNodePadding)) * pos._Depth) + this._DiagramOffset.Y;
                float left = ((this._NodeSize.Width + this._SiblingNodeSpacing) * pos._Span) + this._DiagramOffset.X;
                return new AxRectangleF(left, top, this._NodeSize.Width, this._NodeSize.Height);
            }
            if (this.Style != FlowStyle.Tree)
            {
                throw new Exception("unknown flow shape.");
            }
            // Tree style maps span to y and depth to x, adding the padding with its sign. With the
            // defaults, span 3 and depth 2 give y = (60 + 10) * 3 + 25 = 235 and x = (100 - 40) *
            // 2 + 25 = 145.
            float y = ((this._NodeSize.Height + this._SiblingNodeSpacing) * pos._Span) + this._DiagramOffset.Y;
            float x = ((this._NodeSize.Width + this._ParentChildNodePadding) * pos._Depth) + this._DiagramOffset.X;
            return new AxRectangleF(x, y, this._NodeSize.Width, this._NodeSize.Height);
        }

        /// <summary>
        /// Returns the subtree's shapes followed by its connectors. With a Style outside both modes
        /// every span stays 0, and GetFlowShapeRect throws while the shapes are built.
        /// </summary>
        [ComVisible(true)]
        public DiagramObjectCollection GenerateTreeFlowToDiagram(Node n, TreeMap parentTreeMap, PackageObject owner)
        {
            DiagramObjectCollection collection = new DiagramObjectCollection();
            Dictionary<Node, DiagramPosition> nodeToPosition = new Dictionary<Node, DiagramPosition>();
            int maxDepth = 0;
            this.LoadNodeDepths(n, 0, nodeToPosition, ref maxDepth);
            if (this._Style != FlowStyle.CenterOfChildren)
            {
                if (this._Style == FlowStyle.Tree)
                {
                    // A node's span is its index in the depth-first list, so each node gets its
                    // own row; a listed node missing from nodeToPosition makes the indexer throw.
                    Node[] depthFirstNodeList = n.DepthFirstNodeList;
                    for (int i = 0; i < depthFirstNodeList.Length; i++)
                    {
                        nodeToPosition[depthFirstNodeList[i]]._Span = i;
                    }
                }
            }
            else
            {
                List<Node> leaves = new List<Node>();
                this.GetLeafNodes(n, leaves);
                this.SetLeafNodeSpans(leaves, nodeToPosition);
                // Deepest level first, so a parent's children at depth j + 1 already hold their
                // spans when the parent is centred.
                for (int j = maxDepth; j >= 0; j--)
                {
                    this.SetParentNodeSpansForDepth(j, nodeToPosition);
                }
            }
            Dictionary<Node, FlowShape> nodeToShape = null;
            this.CreateAndPlaceShapes(parentTreeMap, collection, nodeToPosition, owner, out nodeToShape);
            this.AddConnectors(n, collection, nodeToShape, owner);
            return collection;
        }

        /// <summary>
        /// Keeps child order, since SetLeafNodeSpans numbers leaves in list order.
        /// </summary>
        private void GetLeafNodes(Node node, List<Node> leaves)
        {
            if (node.IsLeafNode)
            {
                leaves.Add(node);
            }
            else
            {
                foreach (Node node2 in node.Children)
                {
                    this.GetLeafNodes(node2, leaves);
                }
            }
        }

        /// <summary>
        /// Adds or reuses n's DiagramPosition, sets its depth, raises maxDepth and recurses with
        /// depth + 1. A node reached twice keeps one entry, holding the depth of its last visit.
        /// </summary>
        private void LoadNodeDepths(Node n, int currentDepth, Dictionary<Node, DiagramPosition> nodeToPosition, ref int maxDepth)
        {
            DiagramPosition position;
            if (nodeToPosition.ContainsKey(n))
            {
                position = nodeToPosition[n];
            }
            else
            {
                position = new DiagramPosition();
                nodeToPosition[n] = position;
            }
            position._Depth = currentDepth;
            maxDepth = Math.Max(maxDepth, currentDepth);
            foreach (Node node in n.Children)
            {
                this.LoadNodeDepths(node, currentDepth + 1, nodeToPosition, ref maxDepth);
            }
        }

        /// <summary>
        /// Leaves A, B, C get spans 0, 1, 2 in list order.
        /// </summary>
        private void SetLeafNodeSpans(IEnumerable<Node> leafNodes, Dictionary<Node, DiagramPosition> nodeToPosition)
        {
            int span = 0;
            foreach (Node node in leafNodes)
            {
                DiagramPosition position = nodeToPosition[node];
                position._Span = span++;
            }
        }

        /// <summary>
        /// Scans every entry for non-leaf nodes at this depth and, in CenterOfChildren style, sets
        /// each span to the midpoint of its first and last child's spans; middle children play no
        /// part. Children at 1 and 3 give 2, and a lone child at 4 gives 4. A non-leaf node needs
        /// at least one child, or children[0] throws.
        /// </summary>
        private void SetParentNodeSpansForDepth(int depth, Dictionary<Node, DiagramPosition> nodeToPosition)
        {
            foreach (KeyValuePair<Node, DiagramPosition> pair in nodeToPosition)
            {
                if (pair.Value._Depth == depth)
                {
                    Node key = pair.Key;
                    if (!key.IsLeafNode)
                    {
                        Node[] children = key.Children;
                        Node node2 = children[0];
                        Node node3 = children[children.Length - 1];
                        DiagramPosition position = nodeToPosition[node2];
                        DiagramPosition position2 = nodeToPosition[node3];
                        FlowStyle style = this._Style;
                        if (style == FlowStyle.CenterOfChildren)
                        {
                            pair.Value._Span = (position._Span + position2._Span) / 2f;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tree grows left to right with depth on x, CenterOfChildren top to bottom with depth on
        /// y; any other Style throws.
        /// </summary>
        [ComVisible(true)]
        public FlowTreeOrientation Orientation
        {
            [ComVisible(true)]
            get
            {
                FlowStyle style = this.Style;
                if (style == FlowStyle.Tree)
                {
                    return FlowTreeOrientation.Horizontal;
                }
                if (style != FlowStyle.CenterOfChildren)
                {
                    throw new Exception("unknown flow diagram positioning type");
                }
                return FlowTreeOrientation.Vertical;
            }
        }

        /// <summary>
        /// Tree style adds it to the node width with its sign; CenterOfChildren takes its absolute
        /// value as the gap between levels.
        /// </summary>
        [ComVisible(true)]
        public float ParentChildNodePadding
        {
            [ComVisible(true)]
            get
            {
                return this._ParentChildNodePadding;
            }
            [ComVisible(true)]
            set
            {
                this._ParentChildNodePadding = value;
            }
        }

        [ComVisible(true)]
        public float SiblingNodeSpacing
        {
            [ComVisible(true)]
            get
            {
                return this._SiblingNodeSpacing;
            }
            [ComVisible(true)]
            set
            {
                this._SiblingNodeSpacing = value;
            }
        }

        [ComVisible(true)]
        public AxSizeF NodeSize
        {
            [ComVisible(true)]
            get
            {
                return this._NodeSize;
            }
            [ComVisible(true)]
            set
            {
                this._NodeSize = value;
            }
        }

        [ComVisible(true)]
        public FlowShapeType NodeShapeType
        {
            [ComVisible(true)]
            get
            {
                return this._NodeShapeType;
            }
            [ComVisible(true)]
            set
            {
                this._NodeShapeType = value;
            }
        }

        [ComVisible(true)]
        public FlowStyle Style
        {
            [ComVisible(true)]
            get
            {
                return this._Style;
            }
            [ComVisible(true)]
            set
            {
                this._Style = value;
            }
        }

        /// <summary>
        /// _Span is a float because a centred parent can sit between slots, as at 1.5 over children
        /// at 1 and 2.
        /// </summary>
        private class DiagramPosition
        {
            [ComVisible(true)]
            public int _Depth;
            [ComVisible(true)]
            public float _Span;

            public DiagramPosition()
            {
            }
        }
    }
}
