/*
 * A table cell object that tracks its four border widths and colours separately, saves and reloads
 * them, and copies each side onto the facing side of the adjoining cell in its parent Table. Style
 * changes to border width, border fill or base style reset all four sides from the style and then
 * push them to the neighbours. A per-editor copy of the style, taken before an edit is committed,
 * is put back on rollback and dropped on expiry. Rendering fills the cell and draws each side with
 * its own pen; HTML output goes to the base class.
 */
namespace Quaratia.DocumentModel.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using Quaratia;
    using Quaratia.Constants;
    using Quaratia.DocumentModel;
    using Quaratia.DocumentModel.DiagramEditor;
    using Quaratia.DocumentModel.Interaction;
    using Quaratia.DocumentModel.Saving;
    using Quaratia.Drawing;
    using Quaratia.International;
    using Quaratia.Platform;
    using Quaratia.Platform.Controls;
    using Quaratia.Platform.Drawing;
    using Quaratia.Support;

    internal class TableCell : RectangleObjectBase
    {
        /// <summary>
        /// Minimum width handed to UnitFunctions.Convert by GetMinCellWidth when the first child is
        /// a RichTextPanel.
        /// </summary>
        private const float MIN_WIDTH = 20f;
        /// <summary>
        /// One-element array whose only entry is left at the enum's default value;
        /// SupportedInteractionEventTypes returns this same array.
        /// </summary>
        private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new InteractionEventType[1];
        /// <summary>
        /// Same flags as the TextEditCapabilities property returns; both are written out in full,
        /// so changing one does not change the other.
        /// </summary>
        [ComVisible(true)]
        public const TextEditCapabilities CAPABILITIES = (TextEditCapabilities.Fill | TextEditCapabilities.FillWithGradient | TextEditCapabilities.FillWithAlpha | TextEditCapabilities.FillWithNoFill | TextEditCapabilities.BorderFill | TextEditCapabilities.BorderFillWithAlpha | TextEditCapabilities.BorderFillWithNoFill | TextEditCapabilities.BorderWidth | TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline | TextEditCapabilities.BulletedList | TextEditCapabilities.FontFill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom | TextEditCapabilities.StyleName | TextEditCapabilities.PaddingLeft | TextEditCapabilities.PaddingTop | TextEditCapabilities.PaddingRight | TextEditCapabilities.PaddingBottom | TextEditCapabilities.LineSpacing | TextEditCapabilities.MouseOver | TextEditCapabilities.Selected);
        [ComVisible(true)]
        public const TextEditCapabilities DISALLOWED_CAPABILITIES = (TextEditCapabilities.Disabled | TextEditCapabilities.MouseDown | TextEditCapabilities.BorderFillWithGradient | TextEditCapabilities.LinePattern);
        /// <summary>
        /// Style captured per editor by EditBeforeCommitted; EditRolledBack restores and removes
        /// it, while EditExpired only removes it.
        /// </summary>
        private readonly Dictionary<object, WidgetStyle> _EditToStyle;
        /// <summary>
        /// Saved with the cell; on load it is read only for packages saved at version 6.0 or later.
        /// </summary>
        private bool _IsEmpty;

        /// <summary>
        /// Sets AllowMove to false and starts all four sides from BorderWidth and BorderFill; the
        /// neighbour updates inside those calls do nothing unless Parent is already a Table.
        /// </summary>
        public TableCell(PackageObject owner) : base(owner)
        {
            this._EditToStyle = new Dictionary<object, WidgetStyle>();
            base.AllowMove = false;
            this.SetBorderWidths();
            this.SetBorderFills();
        }

        /// <summary>
        /// Unlike the other constructor, leaves AllowMove and the four border sides as they are.
        /// </summary>
        public TableCell(PackageObject owner, Guid id) : base(owner, id)
        {
            this._EditToStyle = new Dictionary<object, WidgetStyle>();
        }

        /// <summary>
        /// Writes the flag and the per-side values under the keys LoadObjectData reads, with
        /// colours as ARGB integers; renaming a key here needs the same change there.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            ObjectPersistenceContext associatedContext = base.AssociatedContext;
            associatedContext["_IsEmpty"] = this._IsEmpty;
            associatedContext["left-border-width"] = this.LeftBorderWidth;
            associatedContext["top-border-width"] = this.TopBorderWidth;
            associatedContext["right-border-width"] = this.RightBorderWidth;
            associatedContext["bottom-border-width"] = this.BottomBorderWidth;
            associatedContext["left-border-color"] = this.LeftBorderColor.ToArgb();
            associatedContext["top-border-color"] = this.TopBorderColor.ToArgb();
            associatedContext["right-border-color"] = this.RightBorderColor.ToArgb();
            associatedContext["bottom-border-color"] = this.BottomBorderColor.ToArgb();
        }

        /// <summary>
        /// Copies the eight per-side values only: no neighbour update runs and no OnDataChanged is
        /// raised.
        /// </summary>
        [ComVisible(true)]
        public void CopyBorderColorsAndWidths(TableCell oldCell)
        {
            this.LeftBorderColor = oldCell.LeftBorderColor;
            this.TopBorderColor = oldCell.TopBorderColor;
            this.RightBorderColor = oldCell.RightBorderColor;
            this.BottomBorderColor = oldCell.BottomBorderColor;
            this.LeftBorderWidth = oldCell.LeftBorderWidth;
            this.TopBorderWidth = oldCell.TopBorderWidth;
            this.RightBorderWidth = oldCell.RightBorderWidth;
            this.BottomBorderWidth = oldCell.BottomBorderWidth;
        }

        /// <summary>
        /// Stores the style as it stands before the commit reaches the base class; a second call
        /// for the same editor overwrites the first.
        /// </summary>
        [ComVisible(true)]
        public override void EditBeforeCommitted(object editor)
        {
            this._EditToStyle[editor] = base.Style;
            base.EditBeforeCommitted(editor);
        }

        [ComVisible(true)]
        public override void EditExpired(object editor)
        {
            this._EditToStyle.Remove(editor);
            base.EditExpired(editor);
        }

        /// <summary>
        /// Puts the saved style back before the base rollback runs; an editor with no entry makes
        /// the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        [ComVisible(true)]
        public override void EditRolledBack(object editor)
        {
            base.Style = this._EditToStyle[editor];
            this._EditToStyle.Remove(editor);
            base.EditRolledBack(editor);
        }

        /// <summary>
        /// Returns 0 when there is no Parent or the cell's width is not positive. Otherwise it
        /// returns the first child object's height plus top and bottom padding, so a 30-high child
        /// with padding 4 and 4 gives 38. The first child must be a RectangularDiagramObject or the
        /// cast throws.
        /// </summary>
        [ComVisible(true)]
        public float GetMinCellHeight()
        {
            if (base.Parent != null)
            {
                AxSizeF size = base.Size;
                if (size.Width > 0f)
                {
                    size = ((RectangularDiagramObject) base.DiagramObjects[0]).Size;
                    return (size.Height + (this.PaddingTop + this.PaddingBottom));
                }
            }
            return 0f;
        }

        /// <summary>
        /// If the first child is not a RichTextPanel, returns its width plus left and right
        /// padding, so 50 with padding 3 and 3 gives 56. A RichTextPanel child instead yields
        /// MIN_WIDTH passed through UnitFunctions.Convert with the document's units and pixels.
        /// </summary>
        [ComVisible(true)]
        public float GetMinCellWidth()
        {
            RichTextPanel panel = base.DiagramObjects[0] as RichTextPanel;
            if (panel == null)
            {
                AxSizeF size = ((RectangularDiagramObject) base.DiagramObjects[0]).Size;
                return (size.Width + (this.PaddingLeft + this.PaddingRight));
            }
            return UnitFunctions.Convert(base.ParentDocument.MeasurementUnits, DiagramUnits.Pixels, MIN_WIDTH);
        }

        /// <summary>
        /// Builds an inline CSS position for a 1 by 1 marker 15 units in from the cell's right edge
        /// at its top, shifted by refOffsetRect. A cell with Left 100 and Width 80 under an offset
        /// of 10 gets left = 100 + 10 + 80 - 15 = 175. The unit suffix comes from the document's
        /// measurement units, and numbers are formatted with _BaseCulture instead of the current
        /// culture.
        /// </summary>
        protected override string GetAnnotationStyles(AxRectangleF refOffsetRect, string positionType)
        {
            string str = UnitFunctions.HtmlUnits(base.ParentDocument.MeasurementUnits);
            string format = "position:" + positionType + "; left:{0}" + str + "; top:{1}" + str + "; width:{2}" + str + "; height:{3}" + str;
            object[] args = new object[4];
            args[0] = RectangularDiagramObject.RoundSingle((this.Rectangle.Left + refOffsetRect.Left) + this.Rectangle.Width - 15f);
            args[1] = RectangularDiagramObject.RoundSingle(this.Rectangle.Top + refOffsetRect.Top);
            args[2] = RectangularDiagramObject.RoundSingle(1f);
            args[3] = RectangularDiagramObject.RoundSingle(1f);
            return string.Format(DiagramObject._BaseCulture, format, args);
        }

        [ComVisible(true)]
        public static float GetMinNoWrapCellWidth()
        {
            return 0f;
        }

        /// <summary>
        /// Reads back what CommitObjectData wrote; values that are absent keep whatever the cell
        /// already held.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            ObjectPersistenceContext associatedContext = base.AssociatedContext;
            if (associatedContext.PackageContext.SavedVersion >= new Version(6, 0))
            {
                this._IsEmpty = (bool) associatedContext["_IsEmpty"];
            }
            // A non-null left entry is taken to mean all four width entries are present and stored
            // as float; the colours below follow the same rule with int values.
            if (associatedContext["left-border-width"] != null)
            {
                this.LeftBorderWidth = (float) associatedContext["left-border-width"];
                this.TopBorderWidth = (float) associatedContext["top-border-width"];
                this.RightBorderWidth = (float) associatedContext["right-border-width"];
                this.BottomBorderWidth = (float) associatedContext["bottom-border-width"];
            }
            if (associatedContext["left-border-color"] != null)
            {
                this.LeftBorderColor = AxColor.FromArgb((int) associatedContext["left-border-color"]);
                this.TopBorderColor = AxColor.FromArgb((int) associatedContext["top-border-color"]);
                this.RightBorderColor = AxColor.FromArgb((int) associatedContext["right-border-color"]);
                this.BottomBorderColor = AxColor.FromArgb((int) associatedContext["bottom-border-color"]);
            }
        }

        /// <summary>
        /// An empty change list is treated as a change to every property and triggers both resets,
        /// as does a BASE_STYLE change. Resetting replaces any per-side values, including ones
        /// copied from neighbours.
        /// </summary>
        protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
        {
            if (e.IsEmpty() || (e.Contains(StyleDefinitions.BORDER_WIDTH) || e.Contains(StyleDefinitions.BASE_STYLE)))
            {
                this.SetBorderWidths();
            }
            if (e.IsEmpty() || (e.Contains(StyleDefinitions.BORDER_FILL) || e.Contains(StyleDefinitions.BASE_STYLE)))
            {
                this.SetBorderFills();
            }
            base.OnStylePropertyChanged(e);
        }

        /// <summary>
        /// Fills under a transform moved to the cell's location, then restores it so the borders
        /// are drawn in untransformed coordinates from the same rectangle. The fill goes first so
        /// the borders paint over it, and a side of width 0 or less is not drawn.
        /// </summary>
        private void Render(IGraphics gfx)
        {
            IGraphicsState state = gfx.Save();
            AxRectangleF rectangle = this.Rectangle;
            gfx.TranslateTransform(rectangle.Location);
            gfx.FillRectangle(this.Fill.GetBrush(rectangle), 0f, 0f, rectangle.Width, rectangle.Height);
            gfx.Restore(state);
            if (this.LeftBorderWidth > 0f)
            {
                gfx.DrawLine(new AxPen(this.LeftBorderColor, this.LeftBorderWidth), rectangle.X, rectangle.Y, rectangle.X, rectangle.Bottom);
            }
            if (this.TopBorderWidth > 0f)
            {
                gfx.DrawLine(new AxPen(this.TopBorderColor, this.TopBorderWidth), rectangle.X, rectangle.Y, rectangle.Right, rectangle.Y);
            }
            if (this.RightBorderWidth > 0f)
            {
                gfx.DrawLine(new AxPen(this.RightBorderColor, this.RightBorderWidth), rectangle.Right, rectangle.Y, rectangle.Right, rectangle.Bottom);
            }
            if (this.BottomBorderWidth > 0f)
            {
                gfx.DrawLine(new AxPen(this.BottomBorderColor, this.BottomBorderWidth), rectangle.X, rectangle.Bottom, rectangle.Right, rectangle.Bottom);
            }
        }

        /// <summary>
        /// IGraphics targets get the fill and borders, HTML contexts go to the base HTML renderer,
        /// and base.Render(context) then runs in every case.
        /// </summary>
        [ComVisible(true)]
        public override void Render(DiagramRenderingContext context)
        {
            if (context.Context is IGraphics)
            {
                this.Render((IGraphics) context.Context);
            }
            else if (context.Type == DiagramRenderType.Html)
            {
                base.Render((HtmlRenderingContext) context.Context);
            }
            base.Render(context);
        }

        /// <summary>
        /// Sets all four sides to the BorderFill colour, which must be a SolidFill or the cast
        /// throws; BorderFillWithGradient is among DISALLOWED_CAPABILITIES. The sides are then
        /// copied to the neighbours.
        /// </summary>
        [ComVisible(true)]
        public void SetBorderFills()
        {
            AxColor color = ((SolidFill) this.BorderFill).Color;
            this.LeftBorderColor = color;
            this.TopBorderColor = color;
            this.RightBorderColor = color;
            this.BottomBorderColor = color;
            this.UpdateNeighboringBorderColors();
        }

        [ComVisible(true)]
        public void SetBorderWidths()
        {
            float borderWidth = this.BorderWidth;
            this.LeftBorderWidth = borderWidth;
            this.TopBorderWidth = borderWidth;
            this.RightBorderWidth = borderWidth;
            this.BottomBorderWidth = borderWidth;
            this.UpdateNeighboringBorderWidths();
        }

        /// <summary>
        /// Skipped for empty cells and for cells whose Parent is not a Table. Each existing
        /// neighbour gets this cell's side on its facing side, plus a data-changed event. Edges are
        /// bounds-checked, so a cell at row 0, column 2 of a three-column table updates only the
        /// left cell and, when there is a second row, the one below. Neighbours' properties are set
        /// directly, so the change goes no further than one cell away.
        /// </summary>
        private void UpdateNeighboringBorderColors()
        {
            if (!this.IsEmpty)
            {
                IDiagramObjectContainer parent = base.Parent;
                Table table = parent as Table;
                if (table != null)
                {
                    int row;
                    int column;
                    table.GetPosition(this, out row, out column);
                    if (column > 0)
                    {
                        TableCell cell = table.GetTableCell(row, column - 1);
                        cell.RightBorderColor = this.LeftBorderColor;
                        cell.OnDataChanged(EventArgs.Empty);
                    }
                    if (row > 0)
                    {
                        TableCell cell2 = table.GetTableCell(row - 1, column);
                        cell2.BottomBorderColor = this.TopBorderColor;
                        cell2.OnDataChanged(EventArgs.Empty);
                    }
                    if (column < (table.Columns - 1))
                    {
                        TableCell cell3 = table.GetTableCell(row, column + 1);
                        cell3.LeftBorderColor = this.RightBorderColor;
                        cell3.OnDataChanged(EventArgs.Empty);
                    }
                    if (row < (table.Rows - 1))
                    {
                        TableCell cell4 = table.GetTableCell(row + 1, column);
                        cell4.TopBorderColor = this.BottomBorderColor;
                        cell4.OnDataChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as UpdateNeighboringBorderColors, carrying widths instead of colours.
        /// </summary>
        private void UpdateNeighboringBorderWidths()
        {
            if (!this.IsEmpty)
            {
                IDiagramObjectContainer parent = base.Parent;
                Table table = parent as Table;
                if (table != null)
                {
                    int row;
                    int column;
                    table.GetPosition(this, out row, out column);
                    if (column > 0)
                    {
                        TableCell cell = table.GetTableCell(row, column - 1);
                        cell.RightBorderWidth = this.LeftBorderWidth;
                        cell.OnDataChanged(EventArgs.Empty);
                    }
                    if (row > 0)
                    {
                        TableCell cell2 = table.GetTableCell(row - 1, column);
                        cell2.BottomBorderWidth = this.TopBorderWidth;
                        cell2.OnDataChanged(EventArgs.Empty);
                    }
                    if (column < (table.Columns - 1))
                    {
                        TableCell cell3 = table.GetTableCell(row, column + 1);
                        cell3.LeftBorderWidth = this.RightBorderWidth;
                        cell3.OnDataChanged(EventArgs.Empty);
                    }
                    if (row < (table.Rows - 1))
                    {
                        TableCell cell4 = table.GetTableCell(row + 1, column);
                        cell4.TopBorderWidth = this.BottomBorderWidth;
                        cell4.OnDataChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Setting it either way also clears the top style of the chain and empties the text. The
        /// neighbour updates skip empty cells.
        /// </summary>
        [ComVisible(true)]
        public bool IsEmpty
        {
            [ComVisible(true)]
            get
            {
                return this._IsEmpty;
            }
            [ComVisible(true)]
            set
            {
                this._IsEmpty = value;
                base.Chain.ClearTopStyle(null);
                this.Text = "";
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get
            {
                return "Quaratia:DiagramObject:TableCell";
            }
        }

        /// <summary>
        /// Casts Parent to Table, so a cell outside a Table throws here. A table inside a
        /// MenuObject gives "Menu Item", otherwise "Table Cell", both looked up through
        /// Local.GetString.
        /// </summary>
        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            [ComVisible(true)]
            get
            {
                string key = "Table Cell";
                if (((Table) base.Parent).Parent is MenuObject)
                {
                    key = "Menu Item";
                }
                return Local.GetString(key);
            }
        }

        [ComVisible(true)]
        public override FootnoteLocation FootnoteLocation
        {
            [ComVisible(true)]
            get
            {
                return FootnoteLocation.InsideCorner;
            }
        }

        [ComVisible(true)]
        public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
        {
            [ComVisible(true)]
            get
            {
                return SUPPORTED_EVENT_TYPES;
            }
        }

        [ComVisible(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            [ComVisible(true)]
            get
            {
                return (TextEditCapabilities.Fill | TextEditCapabilities.FillWithGradient | TextEditCapabilities.FillWithAlpha | TextEditCapabilities.FillWithNoFill | TextEditCapabilities.BorderFill | TextEditCapabilities.BorderFillWithAlpha | TextEditCapabilities.BorderFillWithNoFill | TextEditCapabilities.BorderWidth | TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline | TextEditCapabilities.BulletedList | TextEditCapabilities.FontFill | TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom | TextEditCapabilities.StyleName | TextEditCapabilities.PaddingLeft | TextEditCapabilities.PaddingTop | TextEditCapabilities.PaddingRight | TextEditCapabilities.PaddingBottom | TextEditCapabilities.LineSpacing | TextEditCapabilities.MouseOver | TextEditCapabilities.Selected);
            }
        }

        /// <summary>
        /// Per-side values that start from the style but can differ from it after neighbour
        /// updates, CopyBorderColorsAndWidths or loading; Render and CommitObjectData use these,
        /// not the style.
        /// </summary>
        private float LeftBorderWidth { get; set; }

        private float TopBorderWidth { get; set; }

        private float RightBorderWidth { get; set; }

        private float BottomBorderWidth { get; set; }

        private AxColor LeftBorderColor { get; set; }

        private AxColor TopBorderColor { get; set; }

        private AxColor RightBorderColor { get; set; }

        private AxColor BottomBorderColor { get; set; }
    }
}
