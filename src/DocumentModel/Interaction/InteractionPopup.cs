using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Interaction
{
    /// <summary>
    /// Persisted settings for a popup window. Both constructors give every flag true and the window
    /// 100 from left and top, sized 500 by 500.
    /// </summary>
    internal class InteractionPopup : PersistableObject
    {
        private bool _PopupCenterWindow;
        private bool _PopupShowStatus;
        private bool _PopupShowToolbar;
        private bool _PopupShowLocation;
        private bool _PopupShowMenubar;
        private bool _PopupShowDirectories;
        private bool _PopupIsResizable;
        private bool _PopupShowScrollbars;
        private float _PopupHeight;
        private float _PopupWidth;
        private float _PopupLeft;
        private float _PopupTop;

		#region Constructors

        public InteractionPopup(PackageObject owner)
            : base(owner)
        {
            // These defaults match the other constructor. An object built from an id keeps them
            // until LoadObjectData overwrites every field.
            PopupTop = 100;
            PopupLeft = 100;
            PopupWidth = 500;
            PopupHeight = 500;
            PopupShowScrollbars = true;
            PopupIsResizable = true;
            PopupShowDirectories = true;
            PopupShowMenubar = true;
            PopupShowLocation = true;
            PopupShowToolbar = true;
            PopupShowStatus = true;
            PopupCenterWindow = true;
        }

        public InteractionPopup(PackageObject owner, System.Guid id)
            : base(owner, id)
        {
            PopupTop = 100;
            PopupLeft = 100;
            PopupWidth = 500;
            PopupHeight = 500;
            PopupShowScrollbars = true;
            PopupIsResizable = true;
            PopupShowDirectories = true;
            PopupShowMenubar = true;
            PopupShowLocation = true;
            PopupShowToolbar = true;
            PopupShowStatus = true;
            PopupCenterWindow = true;
        }

		#endregion


		#region Properties
		/// <summary>
		/// Returns type name of this object.
		/// </summary>
		[ComVisible(true)]
        public override string TypeName
        {
            get { return "Quaratia:InteractionPopup"; }
        }

        /// <summary>
        /// Returns or sets if the popup window should be centered.
        /// </summary>
        [ComVisible(true)]
        public bool PopupCenterWindow
        {
            get { return _PopupCenterWindow; }
            set { _PopupCenterWindow = value; }
        }

        /// <summary>
        /// Returns or sets if the status should be shown in the popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowStatus
        {
            get { return _PopupShowStatus; }
            set { _PopupShowStatus = value; }
        }

        /// <summary>
        /// Returns or sets if the toolbar should be shown in the popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowToolbar
        {
            get { return _PopupShowToolbar; }
            set { _PopupShowToolbar = value; }
        }

        /// <summary>
        /// Returns or sets if the location should be shown in the popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowLocation
        {
            get { return _PopupShowLocation; }
            set { _PopupShowLocation = value; }
        }

        /// <summary>
        /// Returns or sets if the menu bar should be shown in a popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowMenubar
        {
            get { return _PopupShowMenubar; }
            set { _PopupShowMenubar = value; }
        }

        /// <summary>
        /// Returns or sets if the directory should be shown in the popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowDirectories
        {
            get { return _PopupShowDirectories; }
            set { _PopupShowDirectories = value; }
        }

        /// <summary>
        /// Returns or sets if the popup window is resizable.
        /// </summary>
        [ComVisible(true)]
        public bool PopupIsResizable
        {
            get { return _PopupIsResizable; }
            set { _PopupIsResizable = value; }
        }

        /// <summary>
        /// Returns or sets if scrollbars should be show in the popup window.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowScrollbars
        {
            get { return _PopupShowScrollbars; }
            set { _PopupShowScrollbars = value; }
        }

        /// <summary>
        /// Returns or sets the popup height in pixels.
        /// </summary>
        [ComVisible(true)]
        public float PopupHeight
        {
            get { return _PopupHeight; }
            set { _PopupHeight = value; }
        }

        /// <summary>
        /// Returns or sets the popup width in pixels.
        /// </summary>
        [ComVisible(true)]
        public float PopupWidth
        {
            get { return _PopupWidth; }
            set { _PopupWidth = value; }
        }

        /// <summary>
        /// Returns or sets the number of pixels from the left edge of the parent window to the left edge of the popup.
        /// </summary>
        [ComVisible(true)]
        public float PopupLeft
        {
            get { return _PopupLeft; }
            set { _PopupLeft = value; }
        }

        [ComVisible(true)]
        public float PopupTop
        {
            get { return _PopupTop; }
            set { _PopupTop = value; }
        }

		#endregion

		/// <summary>
		/// Writes twelve entries under "popup-" keys. The keys and value forms must stay in step
		/// with LoadObjectData.
		/// </summary>
		[ComVisible(true)]
        public override void CommitObjectData()
        {
            // Flags are stored as bool.ToString() text, "True" or "False". The four sizes are
            // stored as float scalars.
            AssociatedContext.SaveEntry("popup-showstatus", new Scalar(PopupShowStatus.ToString()));
            AssociatedContext.SaveEntry("popup-showtoolbar", new Scalar(PopupShowToolbar.ToString()));
            AssociatedContext.SaveEntry("popup-showlocation", new Scalar(PopupShowLocation.ToString()));
            AssociatedContext.SaveEntry("popup-showmenubar", new Scalar(PopupShowMenubar.ToString()));
            AssociatedContext.SaveEntry("popup-showdirectories", new Scalar(PopupShowDirectories.ToString()));
            AssociatedContext.SaveEntry("popup-isresizable", new Scalar(PopupIsResizable.ToString()));
            AssociatedContext.SaveEntry("popup-showscrollbars", new Scalar(PopupShowScrollbars.ToString()));
            AssociatedContext.SaveEntry("popup-centerwindow", new Scalar(PopupCenterWindow.ToString()));
            AssociatedContext.SaveEntry("popup-height", new Scalar(PopupHeight));
            AssociatedContext.SaveEntry("popup-width", new Scalar(PopupWidth));
            AssociatedContext.SaveEntry("popup-left", new Scalar(PopupLeft));
            AssociatedContext.SaveEntry("popup-top", new Scalar(PopupTop));
        }

        /// <summary>
        /// Reads all twelve entries back by the same keys that CommitObjectData writes.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // Only the exact text "False" clears a flag. Any other stored text, such as "false" or
            // "0", loads as true.
            PopupShowStatus = !((Scalar)AssociatedContext.GetEntry("popup-showstatus")).Value.Equals("False");
            PopupShowToolbar = !((Scalar)AssociatedContext.GetEntry("popup-showtoolbar")).Value.Equals("False");
            PopupShowLocation = !((Scalar)AssociatedContext.GetEntry("popup-showlocation")).Value.Equals("False");
            PopupShowMenubar = !((Scalar)AssociatedContext.GetEntry("popup-showmenubar")).Value.Equals("False");
            PopupShowDirectories = !((Scalar)AssociatedContext.GetEntry("popup-showdirectories")).Value.Equals("False");
            PopupIsResizable = !((Scalar)AssociatedContext.GetEntry("popup-isresizable")).Value.Equals("False");
            PopupShowScrollbars = !((Scalar)AssociatedContext.GetEntry("popup-showscrollbars")).Value.Equals("False");
            PopupCenterWindow = !((Scalar)AssociatedContext.GetEntry("popup-centerwindow")).Value.Equals("False");
            // The cast assumes the entry still holds the float that CommitObjectData wrote. A
            // value saved in another numeric form would not cast back.
            PopupWidth = (float)((Scalar)AssociatedContext.GetEntry("popup-width")).Value;
            PopupHeight = (float)((Scalar)AssociatedContext.GetEntry("popup-height")).Value;
            PopupLeft = (float)((Scalar)AssociatedContext.GetEntry("popup-left")).Value;
            PopupTop = (float)((Scalar)AssociatedContext.GetEntry("popup-top")).Value;
        }
    }
}
