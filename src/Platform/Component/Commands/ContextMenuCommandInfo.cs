/*
 * Command info of the ContextMenu type that carries a ContextMenu and whose Value setter accepts
 * only MenuItem instances.
 */
using Quaratia.Platform.Component.Menus;

namespace Quaratia.Platform.Component.Commands
{
    internal class ContextMenuCommandInfo : CommandInfo
    {
        public ContextMenuCommandInfo()
            : base(CommandType.ContextMenu) { }

        public ContextMenu ContextMenu { get; set; }

        public override object Value
        {
            set
            {
                // A null value also throws, since "is" is false for null.
                if (value is MenuItem)
                    base.Value = value;
                else
                    throw new System.InvalidOperationException("This CommandInfo only accepts fill values.");
            }
        }
    }
}
