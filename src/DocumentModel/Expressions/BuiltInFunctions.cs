/*
 * Holds the names of built-in expression functions as string constants, so code refers to a
 * function through one shared name rather than repeating a literal. The names fall into groups:
 * setters and getters for widget and global-variable state, tests of a value's character class or
 * list membership, drag-cursor and widget rectangle lookups, and tests of cursor position relative
 * to a widget.
 */
namespace Quaratia.DocumentModel.Expressions
{
    using System.Runtime.InteropServices;

    internal static class BuiltInFunctions
    {
        [ComVisible(true)]
        public const string SET_CHECK_STATE = "SetCheckState";

        [ComVisible(true)]
        public const string SET_SELECTED_OPTION = "SetSelectedOption";

        [ComVisible(true)]
        public const string SET_GLOBAL_VARIABLE = "SetGlobalVariableValue";

        /// <summary>
        /// From here on, several identifiers differ from their strings; GET_OBJECT_LENGTH, for
        /// example, holds GetWidgetValueLength. Search by the string value when tracing a function
        /// name.
        /// </summary>
        [ComVisible(true)]
        public const string SET_FORM_TEXT = "SetWidgetFormText";

        [ComVisible(true)]
        public const string SET_RICH_TEXT = "SetWidgetRichText";

        [ComVisible(true)]
        public const string SET_FOCUSED_TEXT = "SetFocusedWidgetText";

        [ComVisible(true)]
        public const string GET_CHECK_STATE = "GetCheckState";

        [ComVisible(true)]
        public const string GET_SELECTED_OPTION = "GetSelectedOption";

        [ComVisible(true)]
        public const string GET_GLOBAL_VARIABLE = "GetGlobalVariableValue";

        [ComVisible(true)]
        public const string GET_GLOBAL_VARIABLE_LENGTH= "GetGlobalVariableLength";

        [ComVisible(true)]
        public const string GET_FORM_TEXT = "GetWidgetFormText";
       
        [ComVisible(true)]
        public const string GET_FOCUSED_TEXT = "GetFocusedWidgetText";

        [ComVisible(true)]
        public const string GET_OBJECT_LENGTH = "GetWidgetValueLength";

        [ComVisible(true)]
        public const string GET_PANEL_STATE = "GetPanelState";

        [ComVisible(true)]
        public const string GET_OBJECT_VISIBILITY = "GetWidgetVisibility";

        /// <summary>
        /// The IS_ and IS_NOT_ constants pair up, and each negated string inserts Not after
        /// IsValue, as in IsValueAlpha and IsValueNotAlpha.
        /// </summary>
        [ComVisible(true)]
        public const string IS_ALPHA = "IsValueAlpha";

        [ComVisible(true)]
        public const string IS_ALPHA_NUMERIC = "IsValueAlphaNumeric";

        [ComVisible(true)]
        public const string IS_NUMERIC = "IsValueNumeric";

        [ComVisible(true)]
        public const string IS_ONE_OF = "IsValueOneOf";

        [ComVisible(true)]
        public const string IS_NOT_ALPHA = "IsValueNotAlpha";

        [ComVisible(true)]
        public const string IS_NOT_ALPHA_NUMERIC = "IsValueNotAlphaNumeric";

        [ComVisible(true)]
        public const string IS_NOT_NUMERIC = "IsValueNotNumeric";

        [ComVisible(true)]
        public const string IS_NOT_ONE_OF = "IsValueNotOneOf";

        /// <summary>
        /// The identifier says location, but the string names rectangles: GetDragCursorRectangles.
        /// </summary>
        [ComVisible(true)]
        public const string GET_DRAG_CURSOR_LOCATION = "GetDragCursorRectangles";

        [ComVisible(true)]
        public const string GET_OBJECT_RECTANGLE = "GetWidgetRectangles";
       
        /// <summary>
        /// These four cursor tests take no Value prefix, unlike the value tests above.
        /// </summary>
        [ComVisible(true)]
        public const string IS_ENTERING = "IsEntering";

        [ComVisible(true)]
        public const string IS_LEAVING = "IsLeaving";

        [ComVisible(true)]
        public const string IS_OVER = "IsOver";

        [ComVisible(true)]
        public const string IS_NOT_OVER = "IsNotOver";

        /// <summary>
        /// These are the only value tests whose strings begin with Value rather than IsValue. The
        /// negation is ValueNotContains, not ValueDoesNotContain.
        /// </summary>
        [ComVisible(true)]
        public const string CONTAINS = "ValueContains";

        [ComVisible(true)]
        public const string DOES_NOT_CONTAIN = "ValueNotContains";
    }
}
