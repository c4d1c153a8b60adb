using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// A control that raises Clicked when a press and its release both land on it. The host
    /// calls ClearMouseDown after every release, so a press released elsewhere never clicks.
    /// </summary>
    internal class WindowlessClickableControl : WindowlessControl
    {
        private bool _MouseIsDown;
        private AxPointF _MouseDownLocation;

        public event ClickEventHandler Clicked;

        protected virtual void OnClicked(ClickEventArgs e)
        {
            if (Clicked != null)
            {
                Clicked(this, e);
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            _MouseIsDown = true;
            _MouseDownLocation = e.Location;
            Host.AddCurrentMouseDownControl(this);
            base.OnMouseDown(e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            // With capture, the release arrives even outside the control, so it is checked here.
            if (_MouseIsDown && DisplayRectangle.Contains(e.Location))
            {
                _MouseIsDown = false;
                OnClicked(new ClickEventArgs(_MouseDownLocation, e.Location, e.Button));
            }
            base.OnMouseUp(e);
        }

        public void ClearMouseDown()
        {
            _MouseIsDown = false;
        }
    }
}
