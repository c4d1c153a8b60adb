using System.Runtime.InteropServices;
namespace Quaratia.DocumentModel.Interaction
{
    /// <summary>
    /// Selection actions we can take on a widget: NotSelected, Selected, or ToggleSelected.
    /// </summary>
    internal enum StylePropertyValueSetActionType
    {
        /// <summary>
        /// Set widget not selected.
        /// </summary>
        [ComVisible(true)]
        NotSelected = 0,

        /// <summary>
        /// Set widget selected.
        /// </summary>
        [ComVisible(true)]
        Selected = 1,

        /// <summary>
        /// Toggle widget's selected state.
        /// </summary>
        [ComVisible(true)]
        ToggleSelected = 2
    }
}
