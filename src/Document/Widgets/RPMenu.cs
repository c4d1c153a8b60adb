/*
 * Wraps a MenuObject as a widget and connects its submenus to table cells. Each lookup asks the
 * MenuObject for the related submenu object and then maps that object back to a child widget by
 * its unique identifier.
 */
using System.Collections.Generic;
using Quaratia.DocumentModel;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform.Drawing;

namespace Quaratia.Document.Widgets {
    public class RPMenu : RPWidget {
        internal RPMenu(MenuObject m)
            : base(m) {
        }

        public IEnumerable<RPMenu> SubMenus {
            get {
                MenuObject m = GetObjectTypedAs<MenuObject>();
                foreach (MenuObject mo in m.SubMenuObjects) {
                    // A child widget of another type here would make this cast throw
                    // InvalidCastException.
                    yield return (RPMenu)this.GetChildWidgetById(mo.UniqueIdentifier);
                }

                yield break;
            }
        }

        public RPMenu GetSubMenuFromCell(RPTableCell tc) {
            MenuObject mo = GetObjectTypedAs<MenuObject>();
            MenuObject subMenuObject = mo.GetSubMenuObject(tc.GetObjectTypedAs<TableCell>());
            if (subMenuObject == null) {
                return null;
            }

            return (RPMenu)this.GetChildWidgetById(subMenuObject.UniqueIdentifier);
        }

        public bool HasSubMenu(RPTableCell tc) {
            MenuObject mo = GetObjectTypedAs<MenuObject>();
            MenuObject subMenuObject = mo.GetSubMenuObject(tc.GetObjectTypedAs<TableCell>());
            return subMenuObject != null;
        }

        public RPTableCell GetParentCell() {
            RPTable table = null;

            foreach (RPWidget widget in this.Parent.Widgets) {
                if (widget is RPTable) {
                    table = widget as RPTable;
                }
            }

            // Only the last RPTable among the parent's widgets is searched. Each of its cells is
            // matched by asking the parent menu which submenu that cell opens and comparing that
            // submenu's handle with this menu's.
            foreach (RPWidget widget in table.Widgets) {
                RPMenu menu = (this.Parent as RPMenu).GetSubMenuFromCell(widget as RPTableCell);
                if (menu != null && menu.ObjectHandle.Value == this.ObjectHandle.Value) {
                    return widget as RPTableCell;
                }
            }

            return null;
        }
    }
}
