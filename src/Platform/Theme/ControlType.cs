/*
 * Kinds of control that IControlPaint can size and draw. They are numbered from 0 in declaration
 * order, so inserting a member shifts every later value.
 */
namespace Quaratia.Platform.Theme
{
    internal enum ControlType
    {
        Button,
        ButtonGroup,
        PlusMinusButton,
        SplitButton,
        DropDownButton,
        Checkbox,
        RadioButton,
        GridHeader,
        TextBox,
        DropDownList,
        ComboBox,
        ButtonWithText,
        SimpleButton
    }
}
