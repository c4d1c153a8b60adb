/*
 * Models a menu widget as a padded rectangle around a single Table whose cells are the menu items,
 * with optional nested submenus keyed by cell. Padding changes and table resizes go through
 * UpdateTableLocationAndSize, which keeps the menu sized to the table plus padding, and
 * UpdateSubmenuLocations, which re-anchors each submenu at its cell. The cell-to-submenu map is
 * shared by saving, loading, rendering and the add, delete and resolve methods, and each submenu
 * added through AddSubmenu is also a child in DiagramObjects. Saving writes paddings, orientation
 * and alternating cell and submenu references; loading reads them back, and OnLoadComplete then
 * takes the table from the first child and drops submenu children the map does not hold. HTML
 * export writes a PNG of the menu frame, the table markup and, for each submenu, a hidden block
 * with script hooks.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.Drawing;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Saving;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using Quaratia.DocumentModel.Interaction;
using Quaratia.International;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.Objects
{
    /// <summary>
    /// A submenu is itself a MenuObject, so nesting has no fixed depth and the recursive helpers
    /// (ItemsRecursive, GetSizeWithAllSubmenus, GetHideSubmenuRegion) walk the whole tree.
    /// </summary>
    class MenuObject : RectangularDiagramContainer
    {
        #region Constructors

        /// <summary>
        /// Builds a fresh menu: the table is added as the first child, which OnLoadComplete later
        /// relies on when it reads DiagramObjects[0].
        /// </summary>
        public MenuObject(PackageObject owner, MenuObjectOrientation orientation)
            : base(owner)
        {
            Orientation = orientation;

            Table newTable = new Table(owner);
            // Field initializers run before any constructor body, so the paddings already hold
            // HTML_OFFSET (3) here and the table starts at (3, 3).
            newTable.Location = new AxPointF(_LeftPadding, _TopPadding);
            ContainedTable = newTable;
            ContainedTable.SetSize(new AxSizeF(100, 20));
            // A vertical menu starts as one column of three items, a horizontal one as one row of
            // three.
            if (Orientation == MenuObjectOrientation.Vertical)
            {
                ContainedTable.Columns = 1;
                ContainedTable.Rows = 3;
            }
            else //MenuOrientation.Horizontal
            {
                ContainedTable.Columns = 3;
                ContainedTable.Rows = 1;
            }

            // The style is read, changed and written back as a whole so the table shows no
            // background of its own and the menu's fill shows through.
            WidgetStyle tableStyle = ContainedTable.Style;
            tableStyle.FillProp.Value = StyleSheet.DEFAULT_NO_BACKGROUND_FILL;
            ContainedTable.Style = tableStyle;
            // The table's position is owned by the menu's padding, so the user cannot drag it
            // inside the menu.
            ContainedTable.AllowMove = false;
            DiagramObjects.Add(ContainedTable);

            // Grows the menu to the table plus padding on each side; for a table that stays 100 by
            // 20 with padding 3 the menu becomes 106 by 26.
            UpdateTableLocationAndSize();
        }

        #endregion //Constructors
        /// <summary>
        /// Submenus whose cells have left the table, kept by ResolveDeletedAndUndeletedCells so
        /// they can be reattached if the same cell comes back.
        /// </summary>
        readonly SortedDictionary<TableCell, MenuObject> _DeletedMenuItemSubmenus = new SortedDictionary<TableCell, MenuObject>();
        /// <summary>
        /// Maps each item cell to its submenu; iteration follows the sorted key order, which also
        /// fixes the index used in the HTML submenu ids.
        /// </summary>
        readonly SortedDictionary<TableCell, MenuObject> _Submenus            = new SortedDictionary<TableCell, MenuObject>();
        MenuObjectOrientation _Orientation;
        float _BottomPadding = HTML_OFFSET;
        float _LeftPadding   = HTML_OFFSET;
        float _RightPadding  = HTML_OFFSET;
        Table _ContainedTable;
        float _TopPadding    = HTML_OFFSET;
        /// <summary>
        /// Used both as the default padding on every side and as the margin around the exported
        /// menu image and its CSS box.
        /// </summary>
        const float HTML_OFFSET = 3;

        /// <summary>
        /// Constructor for an object created with a known id; it builds no table, so ContainedTable
        /// stays null until OnLoadComplete assigns it, and the orientation set here is replaced
        /// when LoadObjectData reads the saved value.
        /// </summary>
        public MenuObject(PackageObject owner, Guid id)
            : base(owner, id)
        {
            Orientation = MenuObjectOrientation.Vertical;
        }

        #region Public Properties

        [ComVisible(true)]
        public MenuObjectOrientation Orientation
        {
            [ComVisible(true)]
            get
            {
                return this._Orientation;
            }
            [ComVisible(true)]
            set
            {
                this._Orientation = value;
            }
        }

        /// <summary>
        /// One value for all four sides; the getter reports only the left padding, so per-side
        /// values read from saved data are reported by the left one.
        /// </summary>
        [ComVisible(true)]
        public float MenuPadding
        {
            [ComVisible(true)]
            get
            {
                return _LeftPadding;
            }
            [ComVisible(true)]
            set
            {
                // Comparing against the left padding only means a call with the current left value
                // does nothing, even if the other sides differ.
                if (value != _LeftPadding)
                {
                    _LeftPadding = value;
                    _TopPadding = value;
                    _RightPadding = value;
                    _BottomPadding = value;
                    // The table is moved and the menu resized first, so the submenu positions
                    // computed next use the new table location.
                    UpdateTableLocationAndSize();
                    UpdateSubmenuLocations();
                }
            }
        }

        [ComVisible(true)]
        public Table ContainedTable
        {
            [ComVisible(true)]
            get
            {
                return this._ContainedTable;
            }
            private set
            {
                this._ContainedTable = value;
            }
        }

        /// <summary>
        /// Builds a new list on each read by walking the table cells in table order, so only
        /// submenus whose cell is still in the table are returned.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<MenuObject> SubMenuObjects
        {
            [ComVisible(true)]
            get
            {
                var result = new List<MenuObject>();
                foreach (TableCell tc in ContainedTable.AllTableCells)
                {
                    MenuObject subMenu = GetSubMenuObject(tc);
                    if (subMenu != null) result.Add(subMenu);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the extent of this menu together with every nested submenu, taking for each
        /// submenu its bounding rectangle's left or top plus its own full extent; e.g. a 106 by 26
        /// menu with a submenu at left 103 and top 3 whose extent is 80 by 60 yields 183 by 63.
        /// </summary>
        [ComVisible(true)]
        public AxSizeF GetSizeWithAllSubmenus()
        {
            var result = this.Size;
            float Height = result.Height;
            float Width = result.Width;
            foreach (MenuObject mo in this.SubMenuObjects)
            {
                AxSizeF subMenuObjectSize = mo.GetSizeWithAllSubmenus();
                Height = Math.Max(mo.BoundingRectangle.Top + subMenuObjectSize.Height, Height);
                Width = Math.Max(mo.BoundingRectangle.Left + subMenuObjectSize.Width, Width);
            }
            return new AxSizeF(Width, Height);
        }

        /// <summary>
        /// Only fill and border options are offered; no text-related capability is included.
        /// </summary>
        [ComVisible(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            [ComVisible(true)]
            get
            {
                return TextEditCapabilities.Fill | TextEditCapabilities.BorderFill | TextEditCapabilities.BorderWidth
                           | TextEditCapabilities.FillWithGradient | TextEditCapabilities.FillWithAlpha | TextEditCapabilities.FillWithNoFill
                           | TextEditCapabilities.BorderFillWithGradient | TextEditCapabilities.BorderFillWithAlpha | TextEditCapabilities.BorderFillWithNoFill;
            }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get
            {
                return "Quaratia:DiagramObject:MenuObject";
            }
        }

        [ComVisible(true)]
        public override string FriendlyTypeName
        {
            [ComVisible(true)]
            get { return Local.GetString("Menu"); }
        }

        [ComVisible(true)]
        public override float MinHeight
        {
            [ComVisible(true)]
            get
            {
                // The minimum size is whatever the table needs plus the padding on both sides, so
                // the menu can never be shrunk below its table.
                return ContainedTable.MinHeight + _TopPadding + _BottomPadding;
            }
        }

        [ComVisible(true)]
        public override float MinWidth
        {
            [ComVisible(true)]
            get
            {
                return ContainedTable.MinWidth + _LeftPadding + _RightPadding;
            }
        }

        #endregion

        #region Rendering

        [ComVisible(true)]
        public override void Render(DiagramRenderingContext ctx)
        {
            // Graphics draws the frame directly, Html writes markup; other render types only reach
            // the base call.
            switch (ctx.Type)
            {
                case DiagramRenderType.Graphics:
                    Render((IGraphics)ctx.Context);
                    break;

                case DiagramRenderType.Html:
                    Render((HtmlRenderingContext)ctx.Context);
                    break;
            }
            base.Render(ctx);
        }

        /// <summary>
        /// Produces the CSS box for the menu image, widened so the frame drawn by SaveImageToFile
        /// fits: with a left of 10, a zero offset and a width of 100 this gives left 7 and width
        /// 109, formatted with _BaseCulture.
        /// </summary>
        [ComVisible(true)]
        public string GetBaseStylesNoBorderOffset(AxRectangleF refOffsetRect, string positionType)
        {
            string units = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            string baseStyle = @"position:" + positionType + @"; " +
                       @"left:{0}" + units + @"; " +
                       @"top:{1}" + units + @"; " +
                       @"width:{2}" + units + @"; " +
                       @"height:{3}" + units + @";";

            return string.Format(_BaseCulture, baseStyle,
                RoundSingle(this.Rectangle.Left + refOffsetRect.Left - HTML_OFFSET),
                RoundSingle(this.Rectangle.Top + refOffsetRect.Top - HTML_OFFSET),
                RoundSingle(this.Rectangle.Width + HTML_OFFSET + HTML_OFFSET * 2),
                RoundSingle(this.Rectangle.Height + HTML_OFFSET + HTML_OFFSET * 2)
                );
        }

        /// <summary>
        /// Writes the menu as a background image div, a transparent overlay image, a container div
        /// holding the table, and then one hidden block per submenu.
        /// </summary>
        private void Render(HtmlRenderingContext hrc)
        {
            String fileNameOnly = hrc.CurrentScriptObjectId + "_menu";
            bool hrefIsChanged;
            string imgPath = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, fileNameOnly, ".png", true, "menu", out hrefIsChanged);
            // The image file is only rendered and saved when the returned path was not changed by
            // GetImagePath.
            if (!hrefIsChanged)
            {
                SaveImageToFile(hrc.FullResourcePath, fileNameOnly, hrc.PageStyle);
            }

            string style = String.Format(@"
<DIV id={0} class=""{0}""></DIV>
", fileNameOnly);
            hrc.Html.AppendFormat(style);
            RectangleObjectBase.AppendImageCss(hrc, fileNameOnly, imgPath, "");

            RectangleObjectBase.AppendCss(hrc, "." + fileNameOnly, GetBaseStylesNoBorderOffset(hrc.ReferenceOffset, hrc.PositionType));

            style = String.Format(@"
<IMG id={0} src=""resources/images/transparent.gif"" style=""{1}"">
", hrc.CurrentScriptObjectId, GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType));

            hrc.Html.AppendFormat(style);

            style = String.Format(@"
<DIV id={0}container style=""{1}; overflow:{2}"">
",
                                    hrc.CurrentScriptObjectId,
                                    GetSurroundBaseStyles(hrc.ReferenceOffset, hrc.PositionType), 
                                    "visible"
                                    );
            hrc.Html.AppendFormat(style);
            // The table is rendered with a unit reference offset so its coordinates are relative
            // to the container div; the saved offset is used below for the submenu blocks and
            // restored at the end.
            var savedhrcOffset = hrc.ReferenceOffset;
            hrc.ReferenceOffset = new AxRectangleF(0, 0, 1, 1);
            // CurrentObject is switched around each nested render so the script ids taken from the
            // context belong to the object being written.
            hrc.CurrentObject = ContainedTable;
            ContainedTable.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
            hrc.CurrentObject = this;
            hrc.Html.Append(@"
</DIV>");
            const string hiddenStr = "visibility:hidden";
            string objId = hrc.CurrentScriptObjectId;
            int locationIndex = 0;
            foreach (var c in _Submenus.Keys)
            {
                // Submenu block ids combine the running index with the menu's script id, so they
                // stay distinct within one menu.
                string sbmDivId = "sm" + locationIndex + objId;
                hrc.CurrentObject = c;
                string hoverActIdStr = hrc.CurrentScriptObjectId;
                string imgHoverIdStr = @"ro" + hoverActIdStr;

                // Hover handlers are emitted only when the cell has a non-empty mouse-over style.
                bool hasMouseEvent = !Quaratia.DocumentModel.Style.IsNullOrEmpty(c[StyleState.MouseOver]);
                hrc.CurrentObject = c.DiagramObjects[0];
                hrc.CurrentObject = c;
                hrc.Html.AppendFormat(@"
<DIV id={0} style=""{2}; {1};"">", sbmDivId, hiddenStr, GetBaseStylesNoBorder(savedhrcOffset, hrc.PositionType));

                string onMouseOver = @"SetWidgetNotHover('" + hoverActIdStr + @"', false);";
                // A transparent image spanning the cell, the submenu and all nested submenus,
                // enlarged by 100 units on each side, sets the submenu block's visibility to
                // hidden when the pointer moves over it.
                hrc.Html.AppendFormat(@"
<IMG src=""resources/images/transparent.gif"" style=""{0}"" onmouseover=""document.getElementById('{1}').style.visibility='hidden'; {2}"">
",GetHideSubmenuRegionStyle(c), sbmDivId, (hasMouseEvent ? onMouseOver : ""));
                // This 1 by 1 div is placed at the table's location so the cell's own coordinates,
                // used for the hover image inside it, line up with the rendered table cell.
                hrc.Html.AppendFormat(@"
<DIV style=""position:absolute; left:{0}px; top:{1}px; width:1px; height:1px;"">", ContainedTable.Rectangle.Left, ContainedTable.Rectangle.Top);
                string onMouseClick = @"SetWidgetHover('" + hoverActIdStr + @"', false);";
                hrc.Html.AppendFormat(@"
<IMG id={0} src=""resources/images/transparent.gif"" style=""{1}"" {2}>
",
                imgHoverIdStr, c.GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType),
                (hasMouseEvent ? (@"onmouseover=""" + onMouseClick + @"""") : ""));
                hrc.Html.Append(@"
</DIV>");

                var baseImage = _Submenus[c];
                hrc.CurrentObject = baseImage;
                // The submenu renders itself recursively inside the hidden block, so its own
                // submenus are nested within it.
                baseImage.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
                hrc.Html.Append(@"
</DIV>");

                bool hasClickEvent = false;
                // A cell with at least one OnClick interaction case gets a pointer cursor on its
                // hover image.
                if (c.InteractionMap.GetCases(InteractionEventType.OnClick).Count > 0)
                {
                    hasClickEvent = true;
                }
                
                string showSubmenuFuncStr = hoverActIdStr + @"ShowSubmenu";
                // Passes the submenu block id, the hover image id, the cell's script id and a
                // per-cell function name to the page script's InitializeSubmenu.
                hrc.Html.Append(@"
<script type=""text/javascript"">
InitializeSubmenu('" + sbmDivId + @"', '" +
imgHoverIdStr + @"', '" + hoverActIdStr + @"', '" + showSubmenuFuncStr + @"');");

                if (hasClickEvent)
                {
                    hrc.Html.Append(@"
document.getElementById('" + imgHoverIdStr + @"').style.cursor = 'pointer';");
                }

                hrc.Html.Append(@"
</script>
");

                locationIndex++;
            }
            hrc.CurrentObject = this;
            hrc.ReferenceOffset = savedhrcOffset;
        }

        /// <summary>
        /// Grows rect by the cell's submenu rectangle and, recursively, by each of that submenu's
        /// cell regions; nested results are shifted by the submenu's location into this menu's
        /// coordinates. A cell with no submenu returns rect unchanged.
        /// </summary>
        private AxRectangleF GetHideSubmenuRegion(TableCell tc, AxRectangleF rect)
        {
            if (_Submenus.ContainsKey(tc))
            {
                MenuObject subMenu = _Submenus[tc];
                rect = DrawingFunctions.Union(rect, subMenu.Rectangle);
                foreach (TableCell stc in subMenu.ContainedTable.AllTableCells)
                {
                    AxRectangleF stcRect = stc.Rectangle;
                    stcRect.Location += subMenu.ContainedTable.Location;
                    AxRectangleF stcHideRegion = subMenu.GetHideSubmenuRegion(stc, stcRect);
                    stcHideRegion.Location += subMenu.Location;
                    rect = DrawingFunctions.Union(stcHideRegion, rect);
                }
            }
            return rect;
        }

        private string GetHideSubmenuRegionStyle(TableCell tc)
        {
            string units = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            // Cell rectangles are relative to the table, so adding the table location converts
            // them to menu coordinates before the union.
            AxRectangleF rect = tc.Rectangle;
            rect.Location += ContainedTable.Location;
            rect = GetHideSubmenuRegion(tc, rect);

            string stylePattern = @"position:absolute; left:{0}" + units + "; top:{1}" + units + @"; width:{2}" + units + @"; height:{3}" + units + ";";

            // The region is padded by 100 units on every side: a region at (110, 20) sized 80 by
            // 40 becomes (10, -80) sized 280 by 240.
            return string.Format(_BaseCulture, stylePattern,
                                 RoundSingle(rect.Left) - 100, RoundSingle(rect.Top) - 100, RoundSingle(rect.Width) + 200, RoundSingle(rect.Height) + 200);
        }

        /// <summary>
        /// Renders the menu with a HTML_OFFSET margin on each side and saves it as PNG; any
        /// exception while rendering or saving is discarded, so export continues without the file.
        /// </summary>
        private void SaveImageToFile(string path, string name, PageStyle style)
        {
            string fullFilePath = path + System.IO.Path.DirectorySeparatorChar + name + ".png";
            try
            {
                // The size is truncated to whole units: a width of 100.7 becomes (int)106.7, that
                // is 106, and the origin is shifted up and left by 3 to include the margin.
                IImage image = RenderToImage(style, (AxSizeF)new AxSize((int)(Rectangle.Width + HTML_OFFSET + HTML_OFFSET),
                    (int)(Rectangle.Height + HTML_OFFSET + HTML_OFFSET)), new AxSizeF(Rectangle.X - HTML_OFFSET, Rectangle.Y - HTML_OFFSET));
                image.Save(fullFilePath, AxImageFormat.Png);
                image.Dispose();
            }
            catch
            {
            }
        }

        #endregion

        #region Diagram Interactions

        private void Render(IGraphics gfx)
        {
            Render(gfx, Rectangle);
        }

        private void Render(IGraphics gfx, AxRectangleF worldRect)
        {
            // The transform is saved and restored so translating to the menu's corner does not
            // leak into later drawing.
            IGraphicsState gs = gfx.Save();
            gfx.TranslateTransform(worldRect.X, worldRect.Y);
            // Assumes a transform from world->panel has been setup
            AxRectangleF localRect = worldRect;
            localRect.X = 0;
            localRect.Y = 0;

            gfx.FillRectangle(
              Fill.GetBrush(localRect),
              localRect);

            // A zero width still reaches DrawLine, with a pen of width 0, while only a negative
            // width skips the border.
            if (BorderWidth >= 0) // if negative width, just don't render border at all
            {
                // Calculate width of borders rendering since they're now relative to center, they need to get offset by half of their size so they'll be flush to the edge of the widget.
                float borderWidthAdjustment = (BorderWidth <= 0) ? 0 : this.GetWorldBorderSize().Width;
                // The four edges are drawn as separate lines with the same pen, each centred on
                // the menu's outer edge.
                var borderPen = new AxPen(BorderFill.GetBrush(localRect), borderWidthAdjustment);

                gfx.DrawLine(borderPen, localRect.Left, localRect.Top, localRect.Right, localRect.Top);
                gfx.DrawLine(borderPen, localRect.Left, localRect.Bottom, localRect.Right, localRect.Bottom);
                gfx.DrawLine(borderPen, localRect.Left, localRect.Top, localRect.Left, localRect.Bottom);
                gfx.DrawLine(borderPen, localRect.Right, localRect.Top, localRect.Right, localRect.Bottom);
            }
            gfx.Restore(gs);
        }

        #endregion

        #region Object Coupling

        /// <summary>
        /// Saves paddings per side, orientation as an integer, and the submenu map as a flat
        /// ordered list of cell, submenu, cell, submenu references.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            AssociatedContext.SaveEntry("left-padding", new Scalar(_LeftPadding));
            AssociatedContext.SaveEntry("right-padding", new Scalar(_RightPadding));
            AssociatedContext.SaveEntry("top-padding", new Scalar(_TopPadding));
            AssociatedContext.SaveEntry("bottom-padding", new Scalar(_BottomPadding));
            AssociatedContext.SaveEntry("orientation", new Scalar((int)Orientation));

            var submenus = new OrderedList();
            // The list is stored before it is filled; its entries are added afterwards through the
            // same list object.
            AssociatedContext.SaveEntry("submenus", submenus);
            foreach (var kvp in _Submenus)
            {
                submenus.SaveEntry(new InternalObjectReference(kvp.Key));
                submenus.SaveEntry(new InternalObjectReference(kvp.Value));
            }
        }

        /// <summary>
        /// Reads the values written by CommitObjectData; every key must be present and of the saved
        /// type, or the cast fails.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            _LeftPadding = (float)((Scalar)AssociatedContext.GetEntry("left-padding")).Value;
            _RightPadding = (float)((Scalar)AssociatedContext.GetEntry("right-padding")).Value;
            _TopPadding = (float)((Scalar)AssociatedContext.GetEntry("top-padding")).Value;
            _BottomPadding = (float)((Scalar)AssociatedContext.GetEntry("bottom-padding")).Value;
            Orientation = (MenuObjectOrientation)(int)((Scalar)AssociatedContext.GetEntry("orientation")).Value;
            OrderedList submenus = (OrderedList)AssociatedContext.GetEntry("submenus");
            // Steps through the list in pairs, so entry 0 is a cell and entry 1 its submenu, entry
            // 2 the next cell and so on.
            for (int loop = 0; loop < submenus.Count; loop += 2)
            {
                TableCell tc = (TableCell)((ObjectReference)submenus[loop]).ReferredObject;
                MenuObject mo = (MenuObject)((ObjectReference)submenus[loop + 1]).ReferredObject;
                // Indexer assignment means a cell listed twice keeps the last submenu given for
                // it.
                _Submenus[tc] = mo;
            }
        }

        /// <summary>
        /// Runs after loading; the table is taken from the first child, matching the order used by
        /// the constructor that builds a new menu.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            ContainedTable = (Table)DiagramObjects[0];

            // Removal is deferred to a second pass because the collection cannot be changed while
            // it is enumerated.
            DiagramObjectCollection toDelete = new DiagramObjectCollection();
            HashSet<DiagramObject> seen = new HashSet<DiagramObject>();
            foreach (var diagObj in DiagramObjects)
            {
                if (diagObj is MenuObject)
                {
                    // A MenuObject child is dropped when the map does not hold it, or when it was
                    // already seen earlier in the list, so each submenu stays at most once.
                    if (!_Submenus.ContainsValue((MenuObject)diagObj) || seen.Contains(diagObj))
                    {
                        toDelete.Add(diagObj);
                    }
                }
                if (!seen.Contains(diagObj)) seen.Add(diagObj);
            }
            foreach (var diagObj in toDelete)
            {
                DiagramObjects.Remove(diagObj);
            }
        }

        #endregion

        #region Public Methods
        [ComVisible(true)]
        public MenuObject GetSubMenuObject(TableCell cell)
        {
            // Returns null for a cell without a submenu, including cells from other menus.
            if (!_Submenus.ContainsKey(cell)) return null;
            return _Submenus[cell];
        }

        /// <summary>
        /// Requires the cell's parent to be a Table whose parent is a MenuObject; otherwise the
        /// cast throws.
        /// </summary>
        [ComVisible(true)]
        public static MenuObject ParentMenuOf(TableCell cell)
        {
            return (MenuObject)((Table)cell.Parent).Parent;
        }

        [ComVisible(true)]
        public IEnumerable<TableCell> Items
        {
            [ComVisible(true)]
            get { return ContainedTable.AllTableCells; }
        }

        /// <summary>
        /// Lazily walks items depth first, yielding each cell before the cells of its submenu and
        /// their submenus.
        /// </summary>
        [ComVisible(true)]
        public IEnumerable<TableCell> ItemsRecursive
        {
            [ComVisible(true)]
            get
            {
                foreach (TableCell item in Items)
                {
                    yield return item;
                    MenuObject subMenu = GetSubMenuObject(item);
                    if (subMenu != null)
                        foreach (TableCell subItem in subMenu.ItemsRecursive)
                        {
                            yield return subItem;
                        }
                }
            }
        }

        /// <summary>
        /// Ignores submenus completely
        /// </summary>
        [ComVisible(true)]
        public static IEnumerable<DiagramObject> GetSiblings(IEnumerable<DiagramObject> objects)
        {
            // Every element of objects must be a TableCell, since the foreach casts each one; the
            // set collects the items of each cell's own menu, so cells from the same menu add each
            // sibling only once.
            AxSet<DiagramObject> siblings = new AxSet<DiagramObject>();
            foreach (TableCell tc in objects)
            {
                siblings.Add<TableCell>(ParentMenuOf(tc).Items);
            }
            return siblings;
        }

        [ComVisible(true)]
        public static IEnumerable<DiagramObject> GetSiblingsAndDescendants(IEnumerable<DiagramObject> objects)
        {
            // Like GetSiblings but uses ItemsRecursive, so cells of all nested submenus are
            // included as well.
            AxSet<DiagramObject> siblingsAndDescendents = new AxSet<DiagramObject>();
            foreach (TableCell tc in objects)
            {
                siblingsAndDescendents.Add(ParentMenuOf(tc).ItemsRecursive);
            }
            return siblingsAndDescendents;
        }

        /// <summary>
        /// A cell that already has a submenu is left unchanged.
        /// </summary>
        [ComVisible(true)]
        public void AddSubmenu(TableCell cell)
        {
            if (_Submenus.ContainsKey(cell)) return;
            // Every generated submenu is vertical, whatever the orientation of this menu.
            MenuObject mO = new MenuObject(Owner, MenuObjectOrientation.Vertical);
            
            //Set the proper offset from this menu and the position of the table cell 
            mO.Location = (Orientation == MenuObjectOrientation.Vertical) ? new AxPointF(ContainedTable.Location.X + cell.Size.Width, ContainedTable.Location.Y + cell.Location.Y)
                                                                          : new AxPointF(ContainedTable.Location.X + cell.Location.X, ContainedTable.Location.Y + cell.Size.Height);
            // Generated submenus are hidden in the editor and fixed in place, their position
            // coming only from the cell.
            mO.VisibleInEditor = false;
            mO.AllowMove = false;
            mO.MenuPadding = MenuPadding;
            MenuObject mo = mO;
            // The submenu takes this menu's frame style, and each of its item cells takes the
            // style of the cell that opens it.
            mo.CopyStyleFrom(this);
            foreach (TableCell tc in mo.ContainedTable.AllTableCells)
            {
                tc.CopyStyleFrom(cell);
            }
            AddSubmenu(cell, mo);
        }

        /// <summary>
        /// Registers an existing menu for the cell and adds it as a child; a duplicate cell is
        /// ignored and the given menu is not added.
        /// </summary>
        [ComVisible(true)]
        public void AddSubmenu(TableCell cell, MenuObject menuObject)
        {
            if (_Submenus.ContainsKey(cell)) return;
            _Submenus.Add(cell, menuObject);
            DiagramObjects.Add(menuObject);
        }

        [ComVisible(true)]
        public void DeleteSubmenu(TableCell cell)
        {
            // Removes both the map entry and the child object, so the submenu is neither rendered
            // nor saved afterwards.
            if (!_Submenus.ContainsKey(cell)) return;
            MenuObject mo = _Submenus[cell];
            _Submenus.Remove(cell);
            DiagramObjects.Remove(mo);
        }

        [ComVisible(true)]
        public void UpdateTableSize()
        {
            // Shrinks or grows the table to fill the menu minus padding, the reverse of
            // UpdateTableLocationAndSize.
            ContainedTable.SetSize(new AxSizeF(Size.Width - _LeftPadding - _RightPadding, Size.Height - _TopPadding - _BottomPadding));
        }

        [ComVisible(true)]
        public void UpdateTableLocationAndSize()
        {
            // Sets the table to the padding offset, then sizes the menu to wrap it.
            ContainedTable.Location = new AxPointF(_LeftPadding, _TopPadding);
            SetSize(new AxSizeF(ContainedTable.Size.Width + _LeftPadding + _RightPadding, ContainedTable.Size.Height + _TopPadding + _BottomPadding));
            if (ContainedTable.Location.X != _LeftPadding)
                Location = new AxPointF(Location.X + ContainedTable.Location.X - _LeftPadding, Location.Y);
        }

        /// <summary>
        /// A vertical menu places each submenu to the right of its cell, a horizontal one below it:
        /// with the table at (3, 3), a cell 100 wide at y 20 gives a vertical submenu at (103, 23).
        /// </summary>
        [ComVisible(true)]
        public void UpdateSubmenuLocations()
        {
            foreach (TableCell tc in _Submenus.Keys)
            {
                if (Orientation == MenuObjectOrientation.Vertical)
                {
                    _Submenus[tc].Location = new AxPointF(ContainedTable.Location.X + tc.Size.Width, ContainedTable.Location.Y + tc.Location.Y);
                }
                else
                {
                    _Submenus[tc].Location = new AxPointF(ContainedTable.Location.X + tc.Location.X, ContainedTable.Location.Y + tc.Size.Height);
                }
            }
        }

        /// <summary>
        /// Call after cells are removed or restored in the table: submenus of missing cells are
        /// parked, and parked submenus return when their cell is back.
        /// </summary>
        [ComVisible(true)]
        public void ResolveDeletedAndUndeletedCells()
        {
            List<TableCell> deletedCells = new List<TableCell>();
            foreach (TableCell submenuTC in _Submenus.Keys)
            {
                // The search includes nested objects, so a cell counts as present anywhere inside
                // the table.
                if (!ContainedTable.ContainsObject(submenuTC, true)) deletedCells.Add(submenuTC);
            }
            // Cells are collected first because DeleteSubmenu changes _Submenus, which cannot
            // happen while its keys are enumerated.
            foreach (var deletedCell in deletedCells)
            {
                _DeletedMenuItemSubmenus.Add(deletedCell, _Submenus[deletedCell]);
                DeleteSubmenu(deletedCell);
            }
            // Only cells back in the table and without a current submenu get the parked one, which
            // is then removed from the parked set.
            foreach (TableCell tc in ContainedTable.AllTableCells)
            {
                if (_DeletedMenuItemSubmenus.ContainsKey(tc) && !_Submenus.ContainsKey(tc))
                {
                    AddSubmenu(tc, _DeletedMenuItemSubmenus[tc]);
                    _DeletedMenuItemSubmenus.Remove(tc);
                }
            }
        }

        #endregion
    }
}
