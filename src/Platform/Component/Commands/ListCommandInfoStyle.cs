namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// DropDownCombo shows the list as an editable combo box; RolloverList expands its items as
    /// entries of the menu that holds it.
    /// </summary>
    internal enum ListCommandInfoStyle
    {
        DropDownCombo,
        RolloverList
    }
}
