namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// A command that is run by pressing it; each press sets Value to true.
    /// </summary>
    internal class ButtonCommandInfo : CommandInfo
    {
        public ButtonCommandInfo()
            : base(CommandType.Button)
        {
        }
    }
}
