/*
 * Undoable edits to a menu object, each applied by Commit and reversed by RollBack, with
 * MenuObjectEdit holding the edited menu for its subclasses. The padding edit reads the current
 * padding at each Commit so RollBack can restore it. SubmenuEdit adds or deletes the submenu of
 * one table cell and keeps that submenu object between calls, so undo and redo reattach the same
 * instance. After an add, it passes the submenu's shifted bounding rectangle to
 * AddObjectRectanglesAfterEdit once the base commit has relaid out the menu.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Edit;

namespace Quaratia.DocumentModel.Objects
{
    internal class MenuObjectEdit : DiagramObjectEdit
    {
        #region FIELDS

        private MenuObject _EditedMenuObject;

        protected MenuObjectEdit(MenuObject menuObject)
            : base(menuObject)
        {
            EditedMenuObject = menuObject;
        }

        /// <summary>
        /// The edited menu object
        /// </summary>
        [ComVisible(true)]
        public MenuObject EditedMenuObject
        {
            [DebuggerStepThrough]
            get { return _EditedMenuObject; }
            [DebuggerStepThrough]
            private set { _EditedMenuObject = value; }
        }

        #endregion FIELDS
    }

    internal class MenuObjectPaddingEdit : MenuObjectEdit
    {
        private readonly float _AllPadding;
        private float _OldAllPadding;

        /// <summary>
        /// Constructor that take 1 float value, indicating the new padding of an MenuObject
        /// </summary>
        /// <param name="mo">the menu object being edited</param>
        /// <param name="allpadding">new padding of the menu</param>
        public MenuObjectPaddingEdit(MenuObject mo, float allpadding)
            : base(mo)
        {
            _AllPadding = allpadding;
        }

        [ComVisible(true)]
        public override void Commit()
        {
            // The old value is read here, not in the constructor, so RollBack restores whatever
            // padding was in place when this Commit ran.
            _OldAllPadding = EditedMenuObject.MenuPadding;
            EditedMenuObject.MenuPadding = _AllPadding;
            base.Commit();
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            // _OldAllPadding holds the value read by the most recent Commit.
            EditedMenuObject.MenuPadding = _OldAllPadding;
            base.RollBack();
        }
    }

    internal class SubmenuEdit : MenuObjectEdit
    {
        private readonly SubmenuEditType _Type;
        private TableCell _Cell;
        /// <summary>
        /// Set by the first add commit or by a delete commit, then reused by later Commit and
        /// RollBack calls so the same submenu instance is reattached.
        /// </summary>
        private MenuObject _ActiveMenuObject;


        [ComVisible(true)]
        public TableCell Cell
        {
            [DebuggerStepThrough]
            get { return _Cell; }
            [DebuggerStepThrough]
            private set { _Cell = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="menuObject">The MenuObject being edited</param>
        /// <param name="type">The edit type (Add/Delete)</param>
        /// <param name="cell">The active cell in the table</param>
        public SubmenuEdit(MenuObject menuObject, SubmenuEditType type, TableCell cell)
            : base(menuObject)
        {
            _Type = type;
            Cell = cell;
        }

        [ComVisible(true)]
        public override void Commit()
        {
            bool needsLayout = false;

            switch (_Type)
            {
                case SubmenuEditType.AddSubmenu:
                    // The first commit of an add creates a new submenu and reads it back from the
                    // cell. A redo after RollBack reattaches the stored instance instead.
                    if (_ActiveMenuObject == null)
                    {
                        EditedMenuObject.AddSubmenu(Cell);
                        _ActiveMenuObject = EditedMenuObject.GetSubMenuObject(Cell);
                    }
                    else
                    {
                        EditedMenuObject.AddSubmenu(Cell, _ActiveMenuObject);
                    }
                    needsLayout = true;
                    break;
                case SubmenuEditType.DeleteSubmenu:    
                    // Read before deletion so RollBack can put this same object back into the
                    // cell.
                    _ActiveMenuObject = EditedMenuObject.GetSubMenuObject(Cell);
                    EditedMenuObject.DeleteSubmenu(Cell);
                    break;
            }

            // Runs before the bounds are read so the rectangle below reflects the relayout.
            base.Commit();  //execute relayout of edited menuobject

            if (needsLayout) //update by adding (intersected) rectangles to diagram
            {
                var submenuOffsetLoc = _ActiveMenuObject.BoundingRectangle;
                var menuOffsetRect = _ActiveMenuObject.GetParentOffsetRectangle();
                // Shifts the submenu rectangle by the location from GetParentOffsetRectangle; for
                // example, (10,5) shifted by (100,40) gives (110,45).
                submenuOffsetLoc.Location += menuOffsetRect.Location;
                
                AddObjectRectanglesAfterEdit(submenuOffsetLoc);
            }
        }

        [ComVisible(true)]
        public override void RollBack()
        {
            switch (_Type)
            {
                case SubmenuEditType.AddSubmenu:
                    // _ActiveMenuObject is left set, so a following Commit reattaches this same
                    // submenu.
                    EditedMenuObject.DeleteSubmenu(Cell);
                    break;
                case SubmenuEditType.DeleteSubmenu:
                    EditedMenuObject.AddSubmenu(Cell, _ActiveMenuObject);
                    break;
            }

            base.RollBack();
        }
    }
}
