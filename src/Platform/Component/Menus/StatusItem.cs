/*
 * Defines a status menu item that defaults to the application location. CreateStatusItem builds
 * one from text, a command and a placement order.
 */
using Quaratia.Platform.Component.Commands;
using Quaratia.International;

namespace Quaratia.Platform.Component.Menus
{
    class StatusItem : MenuItem
    {
        public StatusItem()
            : base( null, null, null, 0 )
        {
            // CreateStatusItem does not touch Location, so callers needing another location set it
            // afterward.
            this.Location = MenuItemLocation.Application;
        }

        public int PlacementOrder { get; set; }

        public MenuItemLocation Location { get; set; }

        /// <summary>
        /// placementOrder is 0 when omitted.
        /// </summary>
        public static StatusItem CreateStatusItem( string text, Quaratia.Platform.Component.Commands.Command command, int placementOrder = 0 )
        {
            var item = new StatusItem();
            item.Text = text;
            item.Command = command;
            item.PlacementOrder = placementOrder;
            return item;
        }
    }
}
