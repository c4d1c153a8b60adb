/*
 * Holds the window settings for a popup: eight show/hide or behaviour flags plus width, height,
 * left and top. It persists them through the AssociatedContext supplied by the PersistableObject
 * base. CommitObjectData writes each field under a fixed string key, storing flags as their
 * ToString() text and sizes as numeric Scalars. LoadObjectData reads the same twelve keys back
 * into the fields, so the keys must match in both methods or a save-load round trip breaks. The
 * public properties are plain get/set pairs with no validation or change tracking.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Interaction
{
    [ComVisible(true)]
    class InteractionPopup : PersistableObject
    {
        /// <summary>
        /// These defaults hold until LoadObjectData overwrites them: every flag starts true,
        /// centring included, and the window starts 500 by 500 at position 100, 100.
        /// </summary>
        private bool _PopupShowStatus = true;
        private bool _PopupShowToolbar = true;
        private bool _PopupShowLocation = true;
        private bool _PopupShowMenubar = true;
        private bool _PopupShowDirectories = true;
        private bool _PopupIsResizable = true;
        private bool _PopupShowScrollbars = true;
        private float _PopupHeight = 500;
        private float _PopupWidth = 500;
        private float _PopupLeft = 100;
        private float _PopupTop = 100;
        private bool _PopupCenterWindow = true;

        public InteractionPopup(PersistableDocument doc)
            : base(doc)
        { }

        public InteractionPopup(PersistableDocument doc, Guid id)
            : base(doc, id)
        { }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // bool.ToString() yields "True" or "False", and LoadObjectData relies on exactly that
            // spelling when it turns the text back into a flag.
            AssociatedContext.SaveEntry("popup-showstatus", new Scalar(_PopupShowStatus.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showtoolbar", new Scalar(_PopupShowToolbar.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showlocation", new Scalar(_PopupShowLocation.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showmenubar", new Scalar(_PopupShowMenubar.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showdirectories", new Scalar(_PopupShowDirectories.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-isresizable", new Scalar(_PopupIsResizable.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-showscrollbars", new Scalar(_PopupShowScrollbars.ToString(), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-centerwindow", new Scalar(_PopupCenterWindow.ToString(), AssociatedContext.DocumentContext));
            // Unlike the flags, the four numbers are passed to Scalar as floats rather than as
            // text, and LoadObjectData casts Value back to float.
            AssociatedContext.SaveEntry("popup-height", new Scalar(_PopupHeight, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-width", new Scalar(_PopupWidth, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-left", new Scalar(_PopupLeft, AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("popup-top", new Scalar(_PopupTop, AssociatedContext.DocumentContext));

        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // A flag reads as false only when the stored Value equals the exact string "False";
            // any other value, such as "True" or a lowercase "false", reads as true. For example,
            // a saved _PopupShowStatus of false is written as "False", compares equal here, and
            // the negation restores false.
            _PopupShowStatus = !(((Scalar)AssociatedContext.GetEntry("popup-showstatus")).Value.Equals("False"));
            _PopupShowToolbar = !(((Scalar)AssociatedContext.GetEntry("popup-showtoolbar")).Value.Equals("False"));
            _PopupShowLocation = !(((Scalar)AssociatedContext.GetEntry("popup-showlocation")).Value.Equals("False"));
            _PopupShowMenubar = !(((Scalar)AssociatedContext.GetEntry("popup-showmenubar")).Value.Equals("False"));
            _PopupShowDirectories = !(((Scalar)AssociatedContext.GetEntry("popup-showdirectories")).Value.Equals("False"));
            _PopupIsResizable = !(((Scalar)AssociatedContext.GetEntry("popup-isresizable")).Value.Equals("False"));
            _PopupShowScrollbars = !(((Scalar)AssociatedContext.GetEntry("popup-showscrollbars")).Value.Equals("False"));
            _PopupCenterWindow = !(((Scalar)AssociatedContext.GetEntry("popup-centerwindow")).Value.Equals("False"));
            // Width is read before height here while CommitObjectData writes height first; the
            // order does not matter because each key is looked up on its own.
            _PopupWidth = (float)((Scalar)AssociatedContext.GetEntry("popup-width")).Value;
            _PopupHeight = (float)((Scalar)AssociatedContext.GetEntry("popup-height")).Value;
            _PopupLeft = (float)((Scalar)AssociatedContext.GetEntry("popup-left")).Value;
            _PopupTop = (float)((Scalar)AssociatedContext.GetEntry("popup-top")).Value;
        }

        /// <summary>
        /// Fixed type identifier for this object, in the same "Quaratia:" namespaced form as the
        /// other document model types here.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:InteractionPopup"; }
        }

        /// <summary>
        /// PopupCenterWindow is stored alongside PopupLeft and PopupTop; this class keeps all three
        /// and does not choose between them.
        /// </summary>
        [ComVisible(true)]
        public bool PopupCenterWindow
        {
            [ComVisible(true)]
            get
            {
                return _PopupCenterWindow;
            }
            [ComVisible(true)]
            set { _PopupCenterWindow = value; }
        }

        /// <summary>
        /// Each flag property reads and writes its backing field directly, so a change is saved
        /// only when CommitObjectData runs and is replaced whenever LoadObjectData runs.
        /// </summary>
        [ComVisible(true)]
        public bool PopupShowStatus
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowStatus;
            }
            [ComVisible(true)]
            set { _PopupShowStatus = value; }
        }

        [ComVisible(true)]
        public bool PopupShowToolbar
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowToolbar;
            }
            [ComVisible(true)]
            set { _PopupShowToolbar = value; }
        }

        [ComVisible(true)]
        public bool PopupShowLocation
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowLocation;
            }
            [ComVisible(true)]
            set { _PopupShowLocation = value; }
        }

        [ComVisible(true)]
        public bool PopupShowMenubar
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowMenubar;
            }
            [ComVisible(true)]
            set { _PopupShowMenubar = value; }
        }

        [ComVisible(true)]
        public bool PopupShowDirectories
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowDirectories;
            }
            [ComVisible(true)]
            set { _PopupShowDirectories = value; }
        }

        [ComVisible(true)]
        public bool PopupIsResizable
        {
            [ComVisible(true)]
            get
            {
                return _PopupIsResizable;
            }
            [ComVisible(true)]
            set { _PopupIsResizable = value; }
        }

        [ComVisible(true)]
        public bool PopupShowScrollbars
        {
            [ComVisible(true)]
            get
            {
                return _PopupShowScrollbars;
            }
            [ComVisible(true)]
            set { _PopupShowScrollbars = value; }
        }

        /// <summary>
        /// The size and position setters accept any float, including zero or negative values, and
        /// store it unchanged; the value is written out when CommitObjectData next runs.
        /// </summary>
        [ComVisible(true)]
        public float PopupHeight
        {
            [ComVisible(true)]
            get
            {
                return _PopupHeight;
            }
            [ComVisible(true)]
            set { _PopupHeight = value; }
        }

        [ComVisible(true)]
        public float PopupWidth
        {
            [ComVisible(true)]
            get
            {
                return _PopupWidth;
            }
            [ComVisible(true)]
            set { _PopupWidth = value; }
        }

        [ComVisible(true)]
        public float PopupLeft
        {
            [ComVisible(true)]
            get
            {
                return _PopupLeft;
            }
            [ComVisible(true)]
            set { _PopupLeft = value; }
        }

        [ComVisible(true)]
        public float PopupTop
        {
            [ComVisible(true)]
            get
            {
                return _PopupTop;
            }
            [ComVisible(true)]
            set { _PopupTop = value; }
        }
    }
}
