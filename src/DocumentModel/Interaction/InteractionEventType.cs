namespace Quaratia.DocumentModel.Interaction
{
	using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Mouse click, mouse over, or on selected.
    /// </summary>
    public enum InteractionEventType
    {
        /// <summary>
        /// Event generated when user clicks on an object.
        /// </summary>
        [ComVisible(true)]
        OnClick = 0,

        /// <summary>
        /// Event generated when mouse cursor hovers over an object.
        /// </summary>
        [ComVisible(true)]
        OnMouseOver = 1,

        /// <summary>
        /// Event generated when mouse cursor moves away from object.
        /// </summary>
        [ComVisible(true)]
        OnMouseOut = 2,

        /// <summary>
        /// Event generated when an item is selected.
        /// </summary>
        [ComVisible(true)]
        OnSelect = 3,

        /// <summary>
        /// Event generated when page is loaded by web browser.
        /// </summary>
        [ComVisible(true)]
        OnPageLoad = 4,

        /// <summary>
        /// Event generated when an object changes.
        /// </summary>
        [ComVisible(true)]
        OnChange = 5,

        /// <summary>
        /// Event generated when the user completes a key stroke.
        /// </summary>
        [ComVisible(true)]
        OnKeyUp = 6,

        /// <summary>
        /// Event generated when the user raises an event through the prototype UI.
        /// </summary>
        [ComVisible(true)]
        Raised = 7,

        /// <summary>
        /// Event generated when a widget gets focus.
        /// </summary>
        [ComVisible(true)]
        OnFocus = 8,

        /// <summary>
        /// Event generated when a widget loses focus.
        /// </summary>
        [ComVisible(true)]
        OnLostFocus = 9,

        /// <summary>
        /// Event generated when a widget starts to get dragged.
        /// </summary>
        [ComVisible(true)]
        OnDragStart = 10,

        /// <summary>
        /// Event generated repeatedly as a widget is dragged around.
        /// </summary>
        [ComVisible(true)]
        OnDrag = 11,

        /// <summary>
        /// Event generated when a widget has finished being dragged.
        /// </summary>
        [ComVisible(true)]
        OnDragDrop = 12,

        /// <summary>
        /// Event generated when a widget is moved.
        /// </summary>
        [ComVisible(true)]
        OnMove = 13,

        /// <summary>
        /// Event generated when a widget is made visible.
        /// </summary>
        [ComVisible(true)]
        OnShow = 14,

        /// <summary>
        /// Event generated when a widget is made invisible.
        /// </summary>
        [ComVisible(true)]
        OnHide = 15,

        /// <summary>
        /// Event generated when a panel changes state.
        /// </summary>
        [ComVisible(true)]
        OnPanelStateChange = 16
    }
}
