using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Shows Content inside a native scroll container. Content is the root control of the
    /// container's own host, so it has no ParentControl, and its host does the scrolling.
    /// </summary>
    internal class ScrollPanel : WindowlessControl
    {
        private readonly NativeControlContainer _ScrollContainer;

        public ScrollPanel()
        {
            ScrollControlAdapter = AxPlatform.PlatformServices.GetNativeControl<IScrollControlAdapter>();
            _ScrollContainer = new NativeControlContainer { Adapter = ScrollControlAdapter };
            AddControl(_ScrollContainer);
            Content = new WindowlessControl();
            ScrollControlAdapter.WindowlessControlHost.AddControl(Content);
            ScrollControlAdapter.WindowlessControlHost.Scrolled += ContentHost_Scrolled;
        }

        public IScrollControlAdapter ScrollControlAdapter { get; private set; }

        public WindowlessControl Content { get; private set; }

        public event EventHandler<ScrollEventArgs> Scrolled;

        public AxSizeF ScrollViewSize
        {
            get { return ScrollControlAdapter.ScrollViewSize; }
        }

        public AxSizeF ScrollFullSize
        {
            get { return ScrollControlAdapter.ScrollFullSize; }
            set { ScrollControlAdapter.ScrollFullSize = value; }
        }

        public AxPointF ScrollLocation
        {
            get { return ScrollControlAdapter.ScrollLocation; }
            set { ScrollControlAdapter.ScrollLocation = value; }
        }

        /// <summary>
        /// The content host is not part of the outer tree, so the outer host passes its provider
        /// on through here.
        /// </summary>
        public void SetHostingProvider(IWindowlessHostingProvider provider)
        {
            ScrollControlAdapter.WindowlessControlHost.HostingProvider = provider;
        }

        private void ContentHost_Scrolled(object sender, ScrollEventArgs e)
        {
            if (Scrolled != null)
            {
                Scrolled(this, e);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            _ScrollContainer.Size = Size;
            base.OnResize(e);
        }

        public override void Dispose()
        {
            // The content goes first, while the adapter that owns its host is still alive; the
            // base then disposes the container and with it the adapter.
            ScrollControlAdapter.WindowlessControlHost.Scrolled -= ContentHost_Scrolled;
            ScrollControlAdapter.WindowlessControlHost.RemoveControl(Content, true);
            base.Dispose();
        }
    }
}
