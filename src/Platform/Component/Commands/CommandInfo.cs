using System;

namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// The value behind a command, shared by every menu item and toolbar control that shows it.
    /// Subclasses restrict the values their setter accepts.
    /// </summary>
    internal class CommandInfo
    {
        protected object _Value;

        public CommandInfo(CommandType type)
        {
            Type = type;
        }

        public CommandType Type { get; private set; }
        public Command Command { get; set; }
        public CommandShortcut Shortcut { get; set; }
        public bool Indeterminate { get; set; }

        public virtual object Value
        {
            get { return _Value; }
            set
            {
                // Every assignment raises ValueChanged, even of an equal value, so a button
                // reports each click as Value = true.
                _Value = value;
                OnValueChanged(EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;
        protected void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }
    }
}
