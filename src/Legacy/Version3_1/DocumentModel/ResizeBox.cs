/*
 * Models a draggable resize handle that keeps a committed Offset and a pending MovementOffset.
 * MoveBox clamps a drag so it cannot cross the opposite box in the shared ResizeBoxCollection. It
 * then keeps only the axis or diagonal component the movement freedom allows, stores the result as
 * MovementOffset and raises Move. CommitMovement folds the pending offset into Offset. Both
 * offsets follow the document's measurement units: they are converted on a units change and when
 * copied into another document. Persistence saves the committed state only.
 */
using System;
using System.Drawing;
using System.Text;

using AC = Quaratia.Legacy.Version3_1.Collections;
using AD = Quaratia.Legacy.Version3_1.Drawing;
using ADS = Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
    internal class ResizeBox : PersistableObject
    {
        public event EventHandler Move
        {
            add { m_MoveEvent += value; }
            remove { m_MoveEvent -= value; }
        }
        /// <summary>
        /// Backing delegate for Move with explicit accessors, which lets Copy drop every subscriber
        /// by assigning null.
        /// </summary>
        private EventHandler m_MoveEvent;
        public ResizeBox(PersistableDocument doc, ResizeBoxPosition pos, ResizeBoxMovementFreedom allowed)
            : base(doc)
        {
            m_Offset = (AD.DualSize)SizeF.Empty;
            m_AllowUserMove = true;
            m_Position = pos;
            CheckMovementFreedom(allowed);
            m_AllowedMovementFreedom = allowed;
            doc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(ContainingDocument_MeasurementUnitsChanged);
        }
        /// <summary>
        /// Named boxes are always Free; a null or empty name throws.
        /// </summary>
        public ResizeBox(PersistableDocument doc, ResizeBoxMovementFreedom allowed, string name)
            : this(doc, ResizeBoxPosition.Free, allowed)
        {
            if ((name == null) || (name.Length == 0))
                throw new InvalidOperationException("Only Free positions can have a name, and it must not be an empty string");
            m_Name = name;
        }
        /// <summary>
        /// Leaves position, name and movement freedom unset; LoadObjectData supplies them.
        /// </summary>
        public ResizeBox(PersistableDocument doc, Guid id)
            : base(doc, id)
        {
            m_Offset = (AD.DualSize)SizeF.Empty;
            m_AllowUserMove = true;
            doc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(ContainingDocument_MeasurementUnitsChanged);
        }
        public virtual ResizeBox Copy(PersistableDocument newDoc)
        {
            ResizeBox resizeBoxCopy = (ResizeBox)CopyToDocument(newDoc);
            // The copy listens to the new document, so later unit changes there keep its offsets
            // in step.
            newDoc.MeasurementUnitsChanged += new MeasurementUnitsChangedEventHandler(resizeBoxCopy.ContainingDocument_MeasurementUnitsChanged);
            // Converts from the source document's units into the target document's units; the
            // argument order is new units first, then old.
            resizeBoxCopy.ConvertUnits(newDoc.MeasurementUnits, ContainingDocument.MeasurementUnits);
            // Clears the copy's Move handlers so listeners of the original are not called by the
            // copy.
            resizeBoxCopy.m_MoveEvent = null;
            return resizeBoxCopy;
        }
        private void ConvertUnits(DiagramUnits newUnits, DiagramUnits oldUnits)
        {
            m_Offset = AD.UnitFunctions.Convert(newUnits, oldUnits, m_Offset);
            m_MovementOffset = AD.UnitFunctions.Convert(newUnits, oldUnits, m_MovementOffset);
        }
        public void SetCollection(AC.ResizeBoxCollection c)
        {
            m_Collection = c;
        }
        /// <summary>
        /// Used by the one-argument MoveBox: edges move along one axis, corners along a diagonal,
        /// and Free boxes on both axes.
        /// </summary>
        private ResizeBoxMovementFreedom DefaultMovementFreedom
        {
            get
            {
                switch (m_Position)
                {
                    case ResizeBoxPosition.Free: return ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown;
                    case ResizeBoxPosition.TopLeft: return ResizeBoxMovementFreedom.UpLeft;
                    case ResizeBoxPosition.Top: return ResizeBoxMovementFreedom.UpDown;
                    case ResizeBoxPosition.TopRight: return ResizeBoxMovementFreedom.UpRight;
                    case ResizeBoxPosition.Left: return ResizeBoxMovementFreedom.LeftRight;
                    case ResizeBoxPosition.Right: return ResizeBoxMovementFreedom.LeftRight;
                    case ResizeBoxPosition.BottomLeft: return ResizeBoxMovementFreedom.DownLeft;
                    case ResizeBoxPosition.Bottom: return ResizeBoxMovementFreedom.UpDown;
                    case ResizeBoxPosition.BottomRight: return ResizeBoxMovementFreedom.DownRight;
                    default: throw new InvalidOperationException("Unrecognized position");
                }
            }
        }
        private void CheckMovementFreedom(ResizeBoxMovementFreedom mov)
        {
        }
        public string Name
        {
            get
            {
                // Reading Name on any position other than Free throws.
                if (m_Position != ResizeBoxPosition.Free)
                    throw new InvalidOperationException("Only get the name of Free boxes");
                else return m_Name;
            }
        }
        public AD.DualSize Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }
        public AD.DualSize MovementOffset
        {
            get { return m_MovementOffset; }
            set { m_MovementOffset = value; }
        }
        public ResizeBoxPosition Position
        {
            get { return m_Position; }
        }
        public bool AllowUserMove
        {
            get { return m_AllowUserMove; }
            set { m_AllowUserMove = value; }
        }
        public ResizeBoxMovementFreedom AllowedMovementFreedom
        {
            get { return m_AllowedMovementFreedom; }
            set { m_AllowedMovementFreedom = value; }
        }
        public void CommitMovement()
        {
            // For example, Offset (10,5) with MovementOffset (2,-1) becomes (12,4). The pending
            // offset is then reset, so a second commit adds nothing.
            m_Offset = m_Offset + m_MovementOffset;
            m_MovementOffset = (AD.DualSize)SizeF.Empty;
        }
        /// <summary>
        /// Projects a drag onto the line through two boxes' offsets. It returns zero when the two
        /// share a width or height, which also avoids a zero divisor or zero slope. Example with
        /// flip false: boxes at (0,0) and (10,5) give slope 0.5. Offset (4,3) maps to height 2,
        /// which is below 3, so height limits and the result is (3/0.5, 3) = (6,3).
        /// </summary>
        private AD.DualSize GetDiagonalOffset(AD.DualSize offset, ResizeBox box1, ResizeBox box2, bool flip)
        {
            SizeF size1 = (SizeF)box1.Offset;
            SizeF size2 = (SizeF)box2.Offset;
            if ((size2.Width == size1.Width) || (size2.Height == size1.Height))
                return (AD.DualSize)new SizeF(0.0f, 0.0f);
            float slope = (size2.Height - size1.Height) / (size2.Width - size1.Width);
            float offWidthForOffHeight = slope * offset.Width;
            if ((!flip && (offWidthForOffHeight < offset.Height)) || (flip && (offWidthForOffHeight > offset.Height)))
            {
                // Recalculate using the height as the limiting factor
                float newWidth = offset.Height / slope;
                return (AD.DualSize)new SizeF(newWidth, offset.Height);
            }
            else
                return (AD.DualSize)new SizeF(offset.Width, offWidthForOffHeight);
        }
        /// <summary>
        /// Free boxes return the drag unchanged. Every other position reads its opposite box from
        /// m_Collection, so SetCollection must have been called.
        /// </summary>
        private AD.DualSize ConstrainMotion(AD.DualSize offset)
        {
            ResizeBox c = null;
            switch (Position)
            {
                case ResizeBoxPosition.Free: return offset;
                case ResizeBoxPosition.TopLeft: c = m_Collection[ResizeBoxPosition.BottomRight]; break;
                case ResizeBoxPosition.Top: c = m_Collection[ResizeBoxPosition.Bottom]; break;
                case ResizeBoxPosition.TopRight: c = m_Collection[ResizeBoxPosition.BottomLeft]; break;
                case ResizeBoxPosition.Left: c = m_Collection[ResizeBoxPosition.Right]; break;
                case ResizeBoxPosition.Right: c = m_Collection[ResizeBoxPosition.Left]; break;
                case ResizeBoxPosition.BottomLeft: c = m_Collection[ResizeBoxPosition.TopRight]; break;
                case ResizeBoxPosition.Bottom: c = m_Collection[ResizeBoxPosition.Top]; break;
                case ResizeBoxPosition.BottomRight: c = m_Collection[ResizeBoxPosition.TopLeft]; break;
            }

            // Could be positive or negative - just says where the rectangle is relative to our target box
            AD.DualSize newDimensions = Offset + offset;
            AD.DualSize newRelOffset = newDimensions - c.Offset;
            AD.DualSize origRelOffset = Offset - c.Offset;
            // The product is negative only when the drag flips this box to the other side of the
            // opposite box. It is then clamped to stop 1/24 unit short. Example: relative width 3
            // and drag -4 give width offset -3 + 1/24, leaving 1/24 between the boxes. A result of
            // exactly zero, or a zero starting gap, is not clamped.
            if (newRelOffset.Width * origRelOffset.Width < 0)
            {
                float sign = Math.Sign(origRelOffset.Width);
                offset.Width = -origRelOffset.Width + sign * 1 / 24;
            }

            if (newRelOffset.Height * origRelOffset.Height < 0)
            {
                float sign = Math.Sign(origRelOffset.Height);
                offset.Height = -origRelOffset.Height + sign * 1 / 24;
            }

            return offset;
        }
        public void MoveBox(SizeF offset, ResizeBoxMovementFreedom freedom)
        {
            // Constraint runs first, so the freedom filters below see the clamped drag.
            offset = (SizeF)ConstrainMotion((AD.DualSize)offset);
            SizeF movementOffset = SizeF.Empty;
            // Axis bits copy single components, and any component they do not enable stays zero.
            if (((int)freedom & (int)ResizeBoxMovementFreedom.LeftRight) > 0)
                movementOffset.Width = offset.Width;
            if (((int)freedom & (int)ResizeBoxMovementFreedom.UpDown) > 0)
                movementOffset.Height = offset.Height;
            // Each diagonal bit replaces the whole result, so when several are set the last
            // matching test wins. DownLeft and UpRight share the TopRight-to-BottomLeft line with
            // flip true.
            if (((int)freedom & (int)ResizeBoxMovementFreedom.DownLeft) > 0)
                movementOffset = (SizeF)GetDiagonalOffset((AD.DualSize)offset, m_Collection[ResizeBoxPosition.TopRight],
                    m_Collection[ResizeBoxPosition.BottomLeft], true);
            if (((int)freedom & (int)ResizeBoxMovementFreedom.UpRight) > 0)
                movementOffset = (SizeF)GetDiagonalOffset((AD.DualSize)offset, m_Collection[ResizeBoxPosition.TopRight],
                    m_Collection[ResizeBoxPosition.BottomLeft], true);
            // DownRight and UpLeft share the TopLeft-to-BottomRight line with flip false.
            if (((int)freedom & (int)ResizeBoxMovementFreedom.DownRight) > 0)
                movementOffset = (SizeF)GetDiagonalOffset((AD.DualSize)offset, m_Collection[ResizeBoxPosition.TopLeft],
                    m_Collection[ResizeBoxPosition.BottomRight], false);
            if (((int)freedom & (int)ResizeBoxMovementFreedom.UpLeft) > 0)
                movementOffset = (SizeF)GetDiagonalOffset((AD.DualSize)offset, m_Collection[ResizeBoxPosition.TopLeft],
                    m_Collection[ResizeBoxPosition.BottomRight], false);
            // Overwrites rather than adds to any uncommitted movement, so each call's offset is
            // the total since the last CommitMovement.
            m_MovementOffset = (AD.DualSize)movementOffset;
            OnMove(EventArgs.Empty);
        }
        public void MoveBox(SizeF offset)
        {
            MoveBox(offset, DefaultMovementFreedom);
        }
        public void OnMove(EventArgs e)
        {
            if (m_MoveEvent != null)
                m_MoveEvent(this, e);
        }
        public override void CommitObjectData()
        {
            // Only the committed Offset is saved, so an uncommitted MovementOffset is lost on
            // save.
            AssociatedContext.SaveEntry("offset-width",
                new ADS.Scalar(m_Offset.Width, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("offset-height",
                new ADS.Scalar(m_Offset.Height, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("name", m_Name);
            AssociatedContext.SaveEntry("position", ResizeBoxPositionFunctions.GetString(m_Position));
            AssociatedContext.SaveEntry("allowed-movement-freedom",
                ResizeBoxMovementFreedomFunctions.GetString(m_AllowedMovementFreedom));
            // The flag is stored as the text bool.ToString gives, which Boolean.Parse reads back
            // on load.
            AssociatedContext.SaveEntry("allow-user-move", m_AllowUserMove.ToString());
        }
        public override void LoadObjectData()
        {
            // The scalar value is unboxed directly, so it must be stored as a float.
            m_Offset.Width = (float)((ADS.Scalar)AssociatedContext.GetEntry("offset-width")).Value;
            m_Offset.Height = (float)((ADS.Scalar)AssociatedContext.GetEntry("offset-height")).Value;
            m_Name = ((ADS.Scalar)AssociatedContext.GetEntry("name")).Value.ToString();
            m_Position = ResizeBoxPositionFunctions.GetResizeBoxPosition(((ADS.Scalar)AssociatedContext.GetEntry("position")).Value.ToString());
            m_AllowedMovementFreedom = 
                ResizeBoxMovementFreedomFunctions.GetResizeBoxMovementFreedom(((ADS.Scalar)AssociatedContext.GetEntry("allowed-movement-freedom")).Value.ToString());
            m_AllowUserMove = Boolean.Parse(((ADS.Scalar)AssociatedContext.GetEntry("allow-user-move")).Value.ToString());
        }
        public override string TypeName
        {
            get
            {
                return "Quaratia:ResizeBox";
            }
        }
        private void ContainingDocument_MeasurementUnitsChanged(object sender, MeasurementUnitsChangedEventArgs e)
        {
            // Converts from the old units given by the event to the document's current units.
            ConvertUnits(ContainingDocument.MeasurementUnits, e.OldUnits);
        }

        /// <summary>
        /// Committed position of the box.
        /// </summary>
        private AD.DualSize m_Offset;
        /// <summary>
        /// Pending drag since the last CommitMovement; it is neither saved nor loaded.
        /// </summary>
        private AD.DualSize m_MovementOffset;
        /// <summary>
        /// Shared with the other boxes, and read by ConstrainMotion and the diagonal moves.
        /// </summary>
        private AC.ResizeBoxCollection m_Collection;
        private string m_Name;
        private ResizeBoxPosition m_Position;
        private bool m_AllowUserMove;
        private ResizeBoxMovementFreedom m_AllowedMovementFreedom;

    }
}
