/*
 * Gives diagram objects a rectangular shape driven by eight resize boxes at the corners and edge
 * midpoints. Dragging a box raises its Move event, which reaches ProcessResizeBoxMove. That method
 * rebuilds a local rectangle from the dragged box's MovementOffset and, unless the document is
 * loading, enforces MinWidth and MinHeight. It then repositions every box through
 * SetMovementOffset. During a drag, MovedRectangle reads the pending shape from the top-left and
 * bottom-right boxes, while Rectangle reads the committed shape from Location and the bottom-right
 * box's Offset. Rendering draws the border of either rectangle on a GDI+ Graphics and can overlay
 * hatched masks in reference or template mode.
 */
using System;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using System.Drawing;
using Quaratia.Legacy.Version3_1.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
    internal abstract class RectangularDiagramObject : DiagramObject
    {
        public RectangularDiagramObject(PersistableDocument doc) : base(doc)
        {
            // Corner boxes may move on both axes plus their own diagonal, top and bottom boxes
            // only vertically, and left and right boxes only horizontally. The Move handlers are
            // attached after all eight boxes exist, because AddResizeBoxEvents only walks boxes
            // already in ResizeBoxes.
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.TopLeft, ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown | ResizeBoxMovementFreedom.UpLeft));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.Top, ResizeBoxMovementFreedom.UpDown));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.TopRight, ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown | ResizeBoxMovementFreedom.UpRight));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.Left, ResizeBoxMovementFreedom.LeftRight));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.Right, ResizeBoxMovementFreedom.LeftRight));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.BottomLeft, ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown | ResizeBoxMovementFreedom.DownLeft));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.Bottom, ResizeBoxMovementFreedom.UpDown));
            AddResizeBox(new ResizeBox(doc, ResizeBoxPosition.BottomRight, ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown | ResizeBoxMovementFreedom.DownRight));

            // Add events
            AddResizeBoxEvents();
        }
        /// <summary>
        /// This constructor creates no boxes and subscribes no handlers; LoadObjectData attaches
        /// the Move handlers once base loading has run.
        /// </summary>
        public RectangularDiagramObject(PersistableDocument doc, Guid id) : base(doc, id) { }

        #region Movement
        [ComVisible(true)]
        public override DualRectangle MovedRectangle
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                ResizeBox boxTopLeft = ResizeBoxes[ResizeBoxPosition.TopLeft];
                ResizeBox boxBottomRight = ResizeBoxes[ResizeBoxPosition.BottomRight];
                // Each box's Offset plus its pending MovementOffset gives its current position
                // relative to Location. For example, with Location (10,10) and the top-left box at
                // Offset (0,0) with movement (5,5), the moved rectangle starts at (15,15).
                rect.Location = DrawingFunctions.OffsetPoint(Location, boxTopLeft.MovementOffset + boxTopLeft.Offset);
                // The width and height are the distance between the two dragged corners.
                // Continuing the example, if the bottom-right box is at Offset (100,50) with no
                // movement, the size is (100-5, 50-5) = (95,45).
                rect.Size = boxBottomRight.MovementOffset + boxBottomRight.Offset - boxTopLeft.MovementOffset - boxTopLeft.Offset;
                return rect;
            }
        }
        #endregion

        #region Copying
        [ComVisible(true)]
        public override DiagramObject Copy(PersistableDocument newDoc)
        {
            // The handlers are wired to the copy's own ResizeBox_Move, so dragging a box on the
            // copy resizes the copy rather than the source object.
            RectangularDiagramObject obj = (RectangularDiagramObject)base.Copy(newDoc);

            foreach (ResizeBox box in obj.ResizeBoxes)
            {
                box.Move += new EventHandler(obj.ResizeBox_Move);
            }

            return obj;
        }
        #endregion

        #region Rectangles
        [ComVisible(true)]
        public override DualRectangle Rectangle
        {
            get
            {
                // The committed rectangle takes the bottom-right box's Offset directly as its
                // width and height. It returns Empty when the indexer yields no bottom-right box.
                ResizeBox boxBottomRight = ResizeBoxes[ResizeBoxPosition.BottomRight];
                
                if(boxBottomRight != null)
                    return new DualRectangle(Location, boxBottomRight.Offset);

                return DualRectangle.Empty;
            }
        }
        [ComVisible(true)]
        public override DualRectangle BoundingRectangle
        {
            get
            {
                return Rectangle;
            }
        }
        #endregion

        #region Aspects
        [ComVisible(true)]
        public override bool IsInsideRectangle(RectangleF rect)
        {
            RectangleF r = Rectangle;

            // This is an overlap test with inclusive edges: it returns true when the two
            // rectangles intersect or merely touch, not only when r lies fully inside rect.
            return !(r.Right < rect.Left || r.Left > rect.Right || r.Bottom < rect.Top || r.Top > rect.Bottom);
        }
        [ComVisible(true)]
        public override bool IsAtPoint(PointF point)
        {
            RectangleF r = Rectangle;

            // Points lying exactly on an edge count as hits.
            return !(point.X< r.Left || point.X > r.Right || point.Y < r.Top || point.Y > r.Bottom);
        }
        #endregion

        #region ResizeBoxEvent
        /// <summary>
        /// Handles when a resizebox is moved, calculates the resulting rectangle
        /// </summary>
        /// <param name="box"></param>
        protected virtual void ProcessResizeBoxMove(ResizeBox box)
        {
            // The rectangle is built in local coordinates with its origin at (0,0), matching the
            // box Offsets, so Location itself is never changed here.
            DualRectangle rect = new DualRectangle(new PointF(0, 0), Size);

            bool moveY = false, moveX = false;

            switch(box.Position)
            {
                // For example, with Size 100x50 and the top-left box moved by (10,5), the
                // rectangle becomes (10,5) with size 90x45, and the bottom-right corner stays at
                // (100,50).
                case ResizeBoxPosition.TopLeft:
                    rect.Y += box.MovementOffset.Height;
                    rect.Height -= box.MovementOffset.Height;
                    rect.X += box.MovementOffset.Width;
                    rect.Width -= box.MovementOffset.Width;

                    moveX = moveY = true;
                    break;
                case ResizeBoxPosition.Top:
                    rect.Y += box.MovementOffset.Height;
                    rect.Height -= box.MovementOffset.Height;

                    moveY = true;
                    break;
                // Only the top edge moves here; the right edge grows outward, so moveX stays false
                // and any width clamp keeps the left edge fixed.
                case ResizeBoxPosition.TopRight:
                    rect.Y += box.MovementOffset.Height;
                    rect.Height -= box.MovementOffset.Height;
                    rect.Width += box.MovementOffset.Width;

                    moveY = true;
                    break;
                case ResizeBoxPosition.Left:
                    rect.X += box.MovementOffset.Width;
                    rect.Width -= box.MovementOffset.Width;

                    moveX = true;
                    break;
                // Neither flag is set, because the left and top edges stay put and any clamp
                // simply extends toward the right or bottom.
                case ResizeBoxPosition.Right:
                    rect.Width += box.MovementOffset.Width;
                    break;
                case ResizeBoxPosition.BottomLeft:
                    rect.Height += box.MovementOffset.Height;
                    rect.X += box.MovementOffset.Width;
                    rect.Width -= box.MovementOffset.Width;

                    moveX = true;
                    break;
                case ResizeBoxPosition.Bottom:
                    rect.Height += box.MovementOffset.Height;
                    break;
                case ResizeBoxPosition.BottomRight:
                    rect.Size += box.MovementOffset;
                    break;
            }

            // The minimum-size clamp is skipped while the document is loading, so stored sizes are
            // applied exactly as read.
            if (!ContainingDocument.Loading)
            {
                float minWidth = MinWidth;
                float minHeight = MinHeight;

                if (rect.Width < minWidth)
                {
                    // When the dragged edge is the left one, the right edge is anchored instead.
                    // For example, with MinWidth 20, dragging the Left box by +90 on a width of
                    // 100 gives X 90 and width 10, which is corrected to X 80 and width 20, so
                    // Right stays at 100.
                    if (moveX)
                    {
                        rect.X = rect.Right - minWidth;
                    }

                    rect.Width = minWidth;
                }

                if (rect.Height < minHeight)
                {
                    if (moveY)
                    {
                        rect.Y = rect.Bottom - minHeight;
                    }

                    rect.Height = minHeight;
                }
            }

            // Every box, including the dragged one, is repositioned so that corners and midpoints
            // all follow the new rectangle.
            foreach (ResizeBox obj in ResizeBoxes)
            {
                SetMovementOffset(obj, rect);
            }
        }
        private void ResizeBox_Move(object sender, EventArgs e)
        {
            ProcessResizeBoxMove((ResizeBox)sender);
        }
        protected void SetMovementOffset(ResizeBox box, RectangleF rect)
        {
            // These hold the vertical and horizontal centres of the rectangle, and the edge boxes
            // sit on them.
            float verticalCenterMargin = (rect.Bottom + rect.Top) / 2;
            float horizontalCenterMargin = (rect.Right + rect.Left) / 2;

            switch (box.Position)
            {
                #region Different offset positions
                case ResizeBoxPosition.TopLeft:
                    // The target point minus the box's Offset yields the MovementOffset, so Offset
                    // plus MovementOffset lands on the target. For example, with rect
                    // (10,5,90,45), a Top box at Offset (50,0) targets (55,5) and gets the offset
                    // (5,5).
                    box.MovementOffset = new DualSize(rect.Left, rect.Top) - box.Offset;
                    break;
                case ResizeBoxPosition.Top:
                    box.MovementOffset = new DualSize(horizontalCenterMargin, rect.Top) - box.Offset;
                    break;
                case ResizeBoxPosition.TopRight:
                    box.MovementOffset = new DualSize(rect.Right, rect.Top) - box.Offset;
                    break;
                case ResizeBoxPosition.Left:
                    box.MovementOffset = new DualSize(rect.Left, verticalCenterMargin) - box.Offset;
                    break;
                case ResizeBoxPosition.Right:
                    box.MovementOffset = new DualSize(rect.Right, verticalCenterMargin) - box.Offset;
                    break;
                case ResizeBoxPosition.BottomLeft:
                    box.MovementOffset = new DualSize(rect.Left, rect.Bottom) - box.Offset;
                    break;
                case ResizeBoxPosition.Bottom:
                    box.MovementOffset = new DualSize(horizontalCenterMargin, rect.Bottom) - box.Offset;
                    break;
                case ResizeBoxPosition.BottomRight:
                    box.MovementOffset = new DualSize(rect.Right, rect.Bottom) - box.Offset;
                    break;
                #endregion
            }
        }
        /// <summary>
        /// Adds a handler to each box currently in ResizeBoxes; a box added later would get no
        /// handler from this call.
        /// </summary>
        private void AddResizeBoxEvents()
        {
            foreach (ResizeBox box in ResizeBoxes)
            {
                box.Move += new EventHandler(ResizeBox_Move);
            }
        }
        #endregion
        
        #region DataLoading
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
                        
            // The handlers are added only after base loading, so they attach to whatever boxes
            // ResizeBoxes holds once the base has loaded.
            AddResizeBoxEvents();
        }
        #endregion
        #region Rendering
        /// <summary>
        /// The mask brushes and pens are static, so all instances share them. They hatch 50% of the
        /// pixels in a translucent colour (alpha 175) and leave the rest transparent, so the object
        /// stays visible beneath.
        /// </summary>
        private static Brush _TemplateMaskBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, Color.FromArgb(175, Color.LightGreen), Color.Transparent);
        private static Brush _ReferenceMaskBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, Color.FromArgb(175, Color.LightPink), Color.Transparent);
        /// <summary>
        /// A GDI+ pen of width 0 draws the thinnest possible line, whatever the transform.
        /// </summary>
        private static Pen _TemplateMaskPen = new Pen(_TemplateMaskBrush, 0);
        private static Pen _ReferenceMaskPen = new Pen(_ReferenceMaskBrush, 0);

        private void ApplyReferenceMask(System.Drawing.Graphics gfx, DualRectangle r)
        {
            gfx.FillRectangle(_ReferenceMaskBrush, r.X, r.Y, r.Width, r.Height);
            gfx.DrawRectangle(_ReferenceMaskPen, r.X, r.Y, r.Width, r.Height);
        }
        private void ApplyTemplateMask(System.Drawing.Graphics gfx, DualRectangle r)
        {
            gfx.FillRectangle(_TemplateMaskBrush, r.X, r.Y, r.Width, r.Height);
            gfx.DrawRectangle(_TemplateMaskPen, r.X, r.Y, r.Width, r.Height);
        }
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // The border is drawn first and the masks on top of it. When both modes apply, the
            // template mask is painted over the reference mask.
            if (ctx.Type == DiagramRenderType.Graphics)
            {
                Graphics gfx = (Graphics)ctx.Context;
                Render(gfx);

                if (ctx.ReferenceMode && ctx.MaskReferenceObjects)
                {
                    ApplyReferenceMask(gfx, Rectangle);
                }

                if (ctx.TemplateMode && ctx.MaskFixedObjects)
                {
                    ApplyTemplateMask(gfx, Rectangle);
                }
            }
            else if (ctx.Type == DiagramRenderType.Html)
            {
                Render((HtmlRenderingContext)ctx.Context);
            }
        }
        private void Render(HtmlRenderingContext hrc)
        {
        }
        [ComVisible(true)]
        public override void RenderMove(DiagramRenderingContext ctx)
        {
            // Mirrors Render, but uses MovedRectangle so that the pending drag shape and its masks
            // are drawn.
            if (ctx.Type == DiagramRenderType.Graphics)
            {
                Graphics gfx = (Graphics)ctx.Context;
                RenderMove(gfx);

                if (ctx.ReferenceMode && ctx.MaskReferenceObjects)
                {
                    ApplyReferenceMask(gfx, MovedRectangle);
                }

                if (ctx.TemplateMode && ctx.MaskFixedObjects)
                {
                    ApplyTemplateMask(gfx, MovedRectangle);
                }
            }
        }
        private void Render(Graphics gfx)
        {
            Render(gfx, Rectangle);
        }
        private void RenderMove(Graphics gfx)
        {
            Render(gfx, MovedRectangle);
        }
        private void Render(Graphics gfx, RectangleF rect)
        {
            // A border is drawn only when TextEditCapabilities includes the Shape flag.
            if((TextEditCapabilities & Version3_1.TextEditCapabilities.Shape) > 0)
            {
                // A negative BorderWidth suppresses the border entirely.
                if(this.BorderWidth < 0) return;
	
                DualSize borderSize;

                Pen pen;
                // A positive width is converted by GetWorldBorderSize, and only the Width of that
                // size is used for the pen.
                if(this.BorderWidth > 0)
                {
                    borderSize = GetWorldBorderSize(gfx);
                    pen = new Pen(BorderColor, borderSize.Width);
                }
                else
                {
                    // A zero BorderWidth still draws a hairline border using a width-0 pen.
                    pen = new Pen(BorderColor, 0);
                }

                gfx.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                // The pen is created per call, so it is disposed right after drawing, unlike the
                // shared static mask pens.
                pen.Dispose();
            }
        }
        #endregion
    }
}
