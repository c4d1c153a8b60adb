namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// The kind of control a command is shown as in menus and toolbars.
    /// </summary>
    internal enum CommandType
    {
        Button,
        Check,
        List,
        ValueList,
        FontList,
        Spin,
        ColorSelect,
        StaticText,
        ImageValueList,
        ContextMenu,
        SplitButton,
        RectangleF
    }
}
