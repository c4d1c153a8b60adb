/*
 * Holds the state of one popup: visibility, target, content, location, size and behaviour flags.
 * The Visible setter records open and close times, which JustShown, JustClosed and ColorPickerHack
 * compare against millisecond buffers. Events report changes to visibility and to
 * CloseOnOuterMouseClick, resizes of the current content, and windows added through AddWindow. The
 * PopupContent setter moves the Resize subscription from the old content to the new one.
 */
using System;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Theme;

namespace Quaratia.Platform.WindowlessControls
{
    internal class PopupContainerInfo
    {
        /// <summary>
        /// MinValue makes JustClosed and JustShown false until the first close or open.
        /// </summary>
        public DateTime _PopupCloseTimestamp = DateTime.MinValue;
        private DateTime _PopupOpenTimestamp = DateTime.MinValue;

        public event EventHandler VisibleChanged;
        private void OnVisibleChanged(EventArgs e)
        {
            if (VisibleChanged != null)
                VisibleChanged(this, e);
        }

        public event EventHandler CloseOnOuterMouseClickChanged;
        private void OnHideOnOuterMouseDownChanged(EventArgs e)
        {
            if (CloseOnOuterMouseClickChanged != null)
                CloseOnOuterMouseClickChanged(this, e);
        }
        
        public event EventHandler PopupContentResize;
        private void OnPopupContentResize(EventArgs e)
        {
            if (PopupContentResize != null)
                PopupContentResize(this, e);
        }

        public event EventHandler<AxControlEventArgs> WindowAdded;
        private void OnWindowAdded(AxControlEventArgs e)
        {
            if (WindowAdded != null)
                WindowAdded(this, e);
        }
        /// <summary>
        /// Only raises WindowAdded; no state here changes.
        /// </summary>
        public void AddWindow(AxControlEventArgs e)
        {
            OnWindowAdded(e);
        }

        private bool _Visible = false;
        private bool _HideOnOuterMouseDown = false;

        private WindowlessControl _PopupContent;

        /// <summary>
        /// Plain field, so changing it raises no event.
        /// </summary>
        public bool Modal;

        public PopupContainerInfo()
        {
            // Both buffers default to the theme's values.
            PopupCloseBufferMS = PlatformTheme.DefaultCloseBufferMS;
            PopupShownBufferMS = PlatformTheme.DefaultShownBufferMS;
            WorksWhenModal = true;
            Level = 11;
            // Goes through the setter, but no handler can be subscribed yet, so no event reaches
            // anyone.
            CloseOnOuterMouseClick = true;
            CloseIfJustShown = true;
        }

        public bool DisposeOnClose { get; set; }
        public string ShowingInfo { get; set; }
        public bool DebugFail { get; set; }

        public float PopupCloseBufferMS { get; set; }
        public float PopupShownBufferMS { get; set; }

        public bool JustClosed
        {
            get
            {
                // With a 200 ms buffer, a popup closed 150 ms ago is JustClosed; at 200 ms or
                // later it is not, as the comparison is strict.
                var diff = (DateTime.Now - _PopupCloseTimestamp);
                return diff.TotalMilliseconds < PopupCloseBufferMS;
            }
        }
        public bool JustShown
        {
            get
            {
                var diff = (DateTime.Now - _PopupOpenTimestamp);
                return diff.TotalMilliseconds < PopupShownBufferMS;
            }
        }

        public bool CloseIfJustShown { get; set; }
        /// <summary>
        /// True whenever CloseIfJustShown is set; otherwise only after more than 600 ms since the
        /// last open, e.g. false at 400 ms.
        /// </summary>
        public bool ColorPickerHack
        {
            get
            {
                if (CloseIfJustShown)
                    return true;

                var diff = (DateTime.Now - _PopupOpenTimestamp);
                return diff.TotalMilliseconds > 600;
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // Timestamps change only on an actual change, so setting true twice doesn't
                // restart the JustShown window.
                if (_Visible != value)
                {
                    if (value)
                        _PopupOpenTimestamp = DateTime.Now;
                    else
                        _PopupCloseTimestamp = DateTime.Now;
                    
                    _Visible = value;
                    OnVisibleChanged(EventArgs.Empty);
                }
            }
        }
        public bool CloseOnOuterMouseClick
        {
            get { return _HideOnOuterMouseDown; }
            set
            {
                if (_HideOnOuterMouseDown != value)
                {
                    _HideOnOuterMouseDown = value;
                    OnHideOnOuterMouseDownChanged(EventArgs.Empty);
                }
            }
        }

        public WindowlessControl TargetControl { get; set; }
        public AxPointF PopupLocation { get; set; }
        public AxSizeF? PopupSize { get; set; }
        public WindowlessControl PopupContent
        { 
            get { return _PopupContent; } 
            set
            {
                // Unsubscribing from the old content first stops its resizes from raising
                // PopupContentResize; null is allowed on both sides.
                if (PopupContent != value)
                {
                    if (_PopupContent != null)
                        _PopupContent.Resize -= PopupContent_Resize;

                    _PopupContent = value;

                    if (_PopupContent != null)
                        _PopupContent.Resize += PopupContent_Resize;
                }
            }
        }

        private void PopupContent_Resize(object sender, EventArgs e)
        {
            // Passes on the content's own EventArgs, with this object as sender.
            OnPopupContentResize(e);
        }

        public bool AllowsFocus { get; set; }
        public bool WorksWhenModal { get; set; }
        public int Level { get; set; }
    }
}
