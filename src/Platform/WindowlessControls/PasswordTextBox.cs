/*
 * Tabbable windowless control that hosts a platform-native password box, obtained from platform
 * services, inside a NativeControlContainer child. On resize the child is moved and resized to
 * follow the control, and Password reads straight from the native adapter.
 */
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal class PasswordTextBox : WindowlessControl
    {
        private readonly IPasswordTextBoxAdapter _PasswordTextBoxAdapter;
        private readonly NativeControlContainer _TextBoxContainer;

        public PasswordTextBox()
        {
            _TextBoxContainer = new NativeControlContainer();
            Tabbable = true;

            _PasswordTextBoxAdapter = AxPlatform.PlatformServices.GetNativeControl<IPasswordTextBoxAdapter>();
            // The adapter is attached to the container before the container is added as a child.
            _TextBoxContainer.Adapter = _PasswordTextBoxAdapter;

            // DesiredHeight and Height both start at 18.
            var h = 18F;
            var w = h;

            DesiredHeight = h;
            Height = w;

            AddControl(_TextBoxContainer);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // On every resize the container sits 1 unit right of the origin and takes the
            // control's full size.
            _TextBoxContainer.Location = new AxPointF(1, 0);
            _TextBoxContainer.Size = Size;
        }

        public string Password
        {
            // Read from the adapter on each call; nothing is cached here.
            get { return _PasswordTextBoxAdapter.Password; }
        }
    }
}
