/*
 * Hosts a native control inside the windowless control tree through an INativeControlAdapter,
 * which links back to this container. Setting Adapter takes the old native control out of the
 * host, detaches and disposes the old adapter, then attaches the new one and adds it to the host
 * if one is bound. Host binding works in two steps: OnBeforeHostBound unhooks scrolling and
 * removes the native control from the old host, and OnHostBound adds it to the new host, syncs it
 * and hooks scrolling. Location, size, enabled, visible and scroll changes push properties to the
 * host. Focus and key events from the native side are forwarded to the host and raised as this
 * control's own events.
 */
using System;
using System.Collections.Generic;
using Quaratia.Diagnostics;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls {
    sealed class NativeControlContainer : WindowlessControl {
        /// <summary>
        /// Base disposal runs first; clearing Adapter afterwards removes the native control from
        /// the host if it was added and disposes the adapter.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            FenvaNor.Print("NativeControlContainer Dispose {0}, {1}", this, _Adapter);
            this.Adapter = null;
        }

        #region Members
        /// <summary>
        /// Owned by this container: whenever the setter replaces it, the old one is disposed.
        /// </summary>
        INativeControlAdapter _Adapter;
        /// <summary>
        /// True between Host.AddNativeControl and Host.RemoveNativeControl, so each add and remove
        /// runs once per pairing.
        /// </summary>
        bool _NativeControlAdded;
        #endregion
        public INativeControlAdapter Adapter {
            get { return _Adapter; }
            set {
                // The removal has to happen while the old adapter is still set, because
                // RemoveNativeControlIfAdded does nothing when _Adapter is null.
                RemoveNativeControlIfAdded();
                if (_Adapter != null) {
                    _Adapter.NativeControlContainer = null;
                    _Adapter.Dispose();
                }
                _Adapter = value;
                if (_Adapter != null) {
                    _Adapter.NativeControlContainer = this;
                }
                AddNativeControlIfNecessary();
            }
        }
        #region Public
        /// <summary>
        /// Raised only around SyncFocusToNativeControl while the control is added, so focus
        /// notifications caused by that sync are ignored rather than fed back to the host.
        /// </summary>
        bool _NativeControlFocusEventsGuard = false;
        public void DoNativeControlGotFocus(EventArgs e) {
            // Records this container as the host's focused native container before the windowless
            // GotFocus event is raised; LostFocus clears it the same way.
            if (_NativeControlFocusEventsGuard || Host == null) return;
            Host.SetFocusedNativeControlContainer(this);
            OnGotFocus(e);
        }
        public void DoNativeControlLostFocus(EventArgs e) {
            if (_NativeControlFocusEventsGuard || Host == null) return;
            Host.SetFocusedNativeControlContainer(null);
            OnLostFocus(e);
        }
        public event EventHandler<AxCancelEventArgs> PreviewLostFocus;
        /// <summary>
        /// Handlers may cancel through AxCancelEventArgs; the caller reads the result after this
        /// returns.
        /// </summary>
        public void DoNativeControlPreviewLostFocus(AxCancelEventArgs e) {
            if (_NativeControlFocusEventsGuard || Host == null) return;
            if (PreviewLostFocus != null) {
                PreviewLostFocus(this, e);
            }
        }
        public event EventHandler<AxCancelEventArgs> PreviewGotFocus;
        public void DoNativeControlPreviewGotFocus(AxCancelEventArgs e) {
            if (_NativeControlFocusEventsGuard || Host == null) return;
            if (PreviewGotFocus != null) {
                PreviewGotFocus(this, e);
            }
        }
        /// <summary>
        /// Unlike the focus methods, these calls do not check Host, so they assume the container is
        /// bound.
        /// </summary>
        public void DoNativeControlCommandKeyPressed(AxKeyEventArgs e) {
            Host.DoHost_CommandKeyPressed(e, this);
        }
        public void DoNativeControlTextInput(AxTextInputEventArgs e) {
            this.OnTextInput(e);
        }
        public void DoNativeControlKeyUp(AxKeyEventArgs e) {
            Host.DoHost_KeyUp(e);
        }

        /// <summary>
        /// Be sure to dereference Host correctly.
        /// </summary>
        public void SyncNativeControlProperties() {
            // Without a host the sync is skipped; OnHostBound performs it once a host is bound.
            if (Host != null) {
                Host.SyncNativeControlProperties(this);
            }
        }

        /// <summary>
        /// Reads straight through Adapter, so an adapter must be set.
        /// </summary>
        public AxPointF OffsetPoint {
            get {
                return Adapter.OffsetPoint;
            }
        }

        public AxSizeF OffsetSize {
            get {
                return Adapter.OffsetSize;
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Adds nothing, so the container takes no place in the list it is given.
        /// </summary>
        public override void AttachTabList(List<WindowlessControl> list) {
            //do nothing
        }
        protected override void OnLocationChanged(EventArgs e) {
            // Each of these overrides updates the native control before the base class raises the
            // event.
            this.SyncNativeControlProperties();

            base.OnLocationChanged(e);
        }
        protected override void OnResize(EventArgs e) {
            this.SyncNativeControlProperties();

            base.OnResize(e);
        }
        protected override void OnEnabledChanged(EventArgs e) {
            this.SyncNativeControlProperties();

            base.OnEnabledChanged(e);
        }
        protected override void OnVisibleChanged(EventArgs e) {
            this.SyncNativeControlProperties();

            base.OnVisibleChanged(e);
        }

        void RemoveNativeControlIfAdded() {
            // _NativeControlAdded is only true after an add on a non-null host.
            if (_NativeControlAdded && _Adapter != null) {
                Host.RemoveNativeControl(this);
                _NativeControlAdded = false;
            }
        }

        void AddNativeControlIfNecessary() {
            // Needs a host, an adapter and no earlier add; the flag is set before Adapter.OnAdded,
            // so the adapter sees itself as added.
            if (!_NativeControlAdded && Host != null && _Adapter != null) {
                Host.AddNativeControl(this);
                _NativeControlFocusEventsGuard = true;
                Host.SyncFocusToNativeControl(this);
                _NativeControlFocusEventsGuard = false;
                _NativeControlAdded = true;
                _Adapter.OnAdded();
            }
        }

        public override void OnPaint(PaintEventArgs e) {
            //Paint background here. Native controls are only visible when editing, so we really need to leave this fill on
            //to clear out old paint of our preview.
            e.Graphics.FillRectangle(base.BackGroundFill.GetBrush(this.DisplayRectangle), DisplayRectangle);
            base.OnPaint(e);
        }

        /// <summary>
        /// Runs while Host still refers to the old host, so the handler and native control are
        /// taken off that host.
        /// </summary>
        protected override void OnBeforeHostBound(EventArgs e) {
            if (this.Host != null) {
                this.Host.Scrolled -= Host_Scrolled;
                RemoveNativeControlIfAdded();
            }
            base.OnBeforeHostBound(e);
        }

        protected override void OnHostBound(EventArgs e) {
            if (this.Host != null) {
                // Add comes before the property sync so the host already knows the control it is
                // told to update.
                this.AddNativeControlIfNecessary();
                this.Host.SyncNativeControlProperties(this);
                this.Host.Scrolled += Host_Scrolled;
            }
            base.OnHostBound(e);
        }

        /// <summary>
        /// Scrolling moves the control on screen, so its native position is synced again.
        /// </summary>
        void Host_Scrolled(object sender, EventArgs e) {
            if (this.Host != null) {
                this.Host.SyncNativeControlProperties(this);
            }
        }

        public override string ToString() {
            return base.ToString() + " - Adapter:" + (Adapter != null ? Adapter.ToString() : "None");
        }
        #endregion
    }
}
