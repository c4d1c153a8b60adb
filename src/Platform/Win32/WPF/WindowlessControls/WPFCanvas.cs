/*
 * Hosts a windowless control surface in a WPF panel and implements IScrollInfo so that a
 * ScrollViewer can drive it. Scrolling moves the root paint node host through a shared translate
 * transform instead of re-arranging children. Measure and arrange derive the viewport from the
 * available or final size. The extent follows the viewport unless SetExtentFromHost has fixed it.
 * Whenever the viewport size changes, the canvas loads or the host reports a scroll, the root
 * paint node host gets a new viewport rectangle, built from the host's scroll location and the
 * viewport size.
 */
using System;
using Quaratia.Constants;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using AxTranslateTransform = System.Windows.Media.TranslateTransform;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
	internal class WPFCanvas : Panel, System.Windows.Controls.Primitives.IScrollInfo
	{
		/// <summary>
		/// Children are measured against this large but finite size, so that they report their own
		/// desired size unconstrained by the panel.
		/// </summary>
		private static readonly System.Windows.Size _InfiniteSize = new System.Windows.Size(int.MaxValue / 2, int.MaxValue / 2);
		private System.Windows.Size _ViewportSize;
		/// <summary>
		/// Assigned as the root paint node host's RenderTransform; DoScrollTo writes negated
		/// offsets into it.
		/// </summary>
		private readonly System.Windows.Media.TranslateTransform _ScrollTranslateTransform;
		private readonly PaintNodeHost _RootPaintNodeHost;
		
		public WPFCanvas() {
			_ScrollTranslateTransform = new System.Windows.Media.TranslateTransform();
			Background = Brushes.Transparent;
			Focusable = true;
			FocusVisualStyle = null;
			_RootPaintNodeHost = new PaintNodeHost() { Name= "RootPaintNodeHost"};
			// The root host is added before the drag canvas, so the drag canvas sits above it in
			// z-order.
			Children.Add(_RootPaintNodeHost);
			_RootPaintNodeHost.RenderTransform = _ScrollTranslateTransform;
			// A fully transparent brush keeps the drag canvas invisible while still giving it a
			// background for hit testing.
			_DragCanvas = new System.Windows.Controls.Canvas() { Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0, 0, 0)) };
			Children.Add(DragCanvas);
			Loaded += new RoutedEventHandler(WPFCanvas_Loaded);
		}

		void WPFCanvas_Loaded(object sender, RoutedEventArgs e) {
			_RootPaintNodeHost.ViewPort = new Quaratia.Platform.Drawing.AxRectangleF(this.WPFHost.ScrollLocation.X, this.WPFHost.ScrollLocation.Y, (float)this.ViewportWidth, (float)this.ViewportHeight);
			// On first load the viewport rectangle is pushed and visible children are recomputed;
			// later viewport updates only set ViewPort.
			_RootPaintNodeHost.UpdateVisibleChildren();
		}

		private System.Windows.Size ViewportSize {
			get { return _ViewportSize; }
			set {
				if (_ViewportSize != value) {
					// Stored rounded to whole units: 640.6 x 480.2 becomes 641 x 480.
					_ViewportSize = new System.Windows.Size(Math.Round(value.Width), Math.Round(value.Height));
					InvalidateScrollInfo();
					// The drag canvas is resized to cover exactly the current viewport.
					DragCanvas.Width = this.ViewportWidth;
					DragCanvas.Height = this.ViewportHeight;
					_RootPaintNodeHost.ViewPort = new Quaratia.Platform.Drawing.AxRectangleF(this.WPFHost.ScrollLocation.X, this.WPFHost.ScrollLocation.Y, (float)this.ViewportWidth, (float)this.ViewportHeight);
				}
			}
		}

		private System.Windows.Size _Extent;
		internal System.Windows.Size Extent {
			get { return _Extent; }
			set {
				if (_Extent != value) {
					_Extent = new System.Windows.Size(Math.Round(value.Width), Math.Round(value.Height));
					InvalidateScrollInfo();
				}
			}
		}

		private WPFHost _WPFHost;
		[ComVisible(true)]
		public WPFHost WPFHost {
			get {
				// The host is created lazily on first access, so the Scrolled handler is attached
				// once, at creation.
				if (_WPFHost == null) {
					_WPFHost = new WPFHost(this);
					_WPFHost.Scrolled += new EventHandler<Quaratia.Platform.WindowlessControls.ScrollEventArgs>(
						(s,e)=>
						{
							_RootPaintNodeHost.ViewPort = new Quaratia.Platform.Drawing.AxRectangleF(this.WPFHost.ScrollLocation.X, this.WPFHost.ScrollLocation.Y, (float)this.ViewportWidth, (float)this.ViewportHeight);
						});
				}
				return _WPFHost;
			}
		}

		private void InvalidateScrollInfo() {
			if (this.ScrollOwner != null)
				this.ScrollOwner.InvalidateScrollInfo();
		}

		private System.Windows.Controls.ScrollViewer _ScrollOwner;

		[ComVisible(true)]
		public Quaratia.Platform.Drawing.AxSizeF WPFHostDesiredSize {
			get {
				Quaratia.Platform.Drawing.AxSizeF hostSize = new Quaratia.Platform.Drawing.AxSizeF();
				// Only the widths and heights of the controls are used, not their positions; with
				// no controls the result is 0 x 0.
				foreach (WindowlessControl child in this.WPFHost.Controls) {
					hostSize.Width = Math.Max(hostSize.Width, child.Width);
					hostSize.Height = Math.Max(hostSize.Height, child.Height);
				}
				return hostSize;
			}
		}

		protected override void OnRender(System.Windows.Media.DrawingContext dc) {
			this.WPFHost.DoRender(dc);
			base.OnRender(dc);
		}

		protected override Size MeasureOverride(Size availableSize) {
			// The host is told about the container size before its controls' sizes are read.
			this.WPFHost.OnContainerResize();
			Quaratia.Platform.Drawing.AxSizeF desiredSize = this.WPFHostDesiredSize;
			// The desired size is never smaller than the available size: controls at 800 x 600
			// with 1000 x 400 available give 1000 x 600.
			desiredSize.Width = (float)Math.Max(desiredSize.Width, availableSize.Width);
			desiredSize.Height = (float)Math.Max(desiredSize.Height, availableSize.Height);
			foreach (UIElement child in this.InternalChildren) {
				child.Measure(_InfiniteSize);
			}
			if (this.ScrollOwner == null)
				return base.MeasureOverride(availableSize);
				
			this.VerifyScrollData(availableSize, PlatformConverterAX2WPF.ToWPFSize(desiredSize));
			// Inside a ScrollViewer, the panel reports the viewport as its size instead of the
			// base result.
			return this.ViewportSize;
		}

		protected void VerifyScrollData(System.Windows.Size viewport, System.Windows.Size extent) {
			// An infinite dimension is replaced by the matching extent dimension.
			if (Double.IsInfinity(viewport.Width))
				viewport.Width = extent.Width;
			if (Double.IsInfinity(viewport.Height))
				viewport.Height = extent.Height;
			// Unless the host has fixed the extent, the extent equals the viewport, so both offset
			// setters clamp to 0 and nothing scrolls.
			if (!_HostSetExtent)
				this.Extent = viewport;

			this.ViewportSize = viewport;
		}

		protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize) {
			Quaratia.Platform.Drawing.AxSizeF desiredSize = this.WPFHostDesiredSize;
			foreach (UIElement child in this.InternalChildren) {
				// Each child is placed at the origin at its desired size; scrolling is handled by
				// the transform.
				child.Arrange(new Rect(new System.Windows.Point(), child.DesiredSize));
			}
			// The scroll data is updated even when the panel has no ScrollOwner.
			this.VerifyScrollData(finalSize, PlatformConverterAX2WPF.ToWPFSize(desiredSize));
			if (this.ScrollOwner == null)
				return base.ArrangeOverride(finalSize);

			this.VerifyScrollData(finalSize, PlatformConverterAX2WPF.ToWPFSize(desiredSize));
			return this.ViewportSize;
		}
		#region IScrollInfo
		[ComVisible(true)]
		public void LineUp() {
			// Line scrolling steps a fixed 5 units.
			this.ScrollVertical(-5.0);
		}
		[ComVisible(true)]
		public void LineDown() {
			this.ScrollVertical(5.0);
		}
		[ComVisible(true)]
		public void LineLeft() {
			this.ScrollHorizontal(-5.0);
		}
		[ComVisible(true)]
		public void LineRight() {
			this.ScrollHorizontal(5.0);
		}

		private double PageScrollHeight {
			// The extent is split into equal pages, with the page count rounded up: an extent of
			// 1000 with a viewport of 400 gives 3 pages of about 333.3 each.
			get { return this.ExtentHeight / (int)Math.Ceiling(this.ExtentHeight / this.ViewportHeight); }
		}

		private double PageScrollWidth {
			get { return this.ExtentWidth / (int)Math.Ceiling(this.ExtentWidth / this.ViewportWidth); }
		}

		[ComVisible(true)]
		public void PageUp() {
			this.ScrollVertical(-this.PageScrollHeight);
		}
		[ComVisible(true)]
		public void PageDown() {
			this.ScrollVertical(this.PageScrollHeight);
		}
		[ComVisible(true)]
		public void PageLeft() {
			this.ScrollHorizontal(-this.PageScrollWidth);
		}
		[ComVisible(true)]
		public void PageRight() {
			this.ScrollHorizontal(this.PageScrollWidth);
		}
		[ComVisible(true)]
		public void MouseWheelUp() {
			// A wheel notch scrolls half a page.
			this.ScrollVertical(-this.PageScrollHeight / 2.0);
		}
		[ComVisible(true)]
		public void MouseWheelDown() {
			this.ScrollVertical(this.PageScrollHeight / 2.0);
		}
		[ComVisible(true)]
		public void MouseWheelLeft() {
			this.ScrollHorizontal(-this.PageScrollWidth / 2.0);
		}
		[ComVisible(true)]
		public void MouseWheelRight() {
			this.ScrollHorizontal(this.PageScrollWidth / 2.0);
		}

		/// <summary>
		/// Rounds the position, moves the content by the negative offset and records both offsets.
		/// It does not call ScrollHost.
		/// </summary>
		internal void DoScrollTo(float x, float y) {
			x = (float)Math.Round(x);
			y = (float)Math.Round(y);
			_ScrollTranslateTransform.X = -x;
			_ScrollTranslateTransform.Y = -y;
			this.VerticalOffset = y;
			this.HorizontalOffset = x;
			this.InvalidateScrollInfo();
		}

		private void ScrollHorizontal(double delta) {
			this.SetHorizontalOffset(this.HorizontalOffset + delta);
		}

		private void ScrollVertical(double delta) {
			this.SetVerticalOffset(this.VerticalOffset + delta);
		}

		[ComVisible(true)]
		public void SetHorizontalOffset(double offset) {
			// Clamps the offset into [0, extent - viewport]: with a viewport of 400 and an extent
			// of 1000, 700 becomes 600 and -3 becomes 0. The offset is 0 whenever the viewport is
			// at least as large as the extent.
			if ((offset < 0) || (_ViewportSize.Width >= _Extent.Width))
				offset = 0;
			else if (offset + _ViewportSize.Width >= _Extent.Width)
				offset = _Extent.Width - _ViewportSize.Width;

			this.HorizontalOffset = offset;
			// The clamped position is forwarded to the host; the translate transform is not
			// changed here.
			this.ScrollHost((float)offset, (float)this.VerticalOffset);
		}

		[ComVisible(true)]
		public void SetVerticalOffset(double offset) {
			if ((offset < 0) || (_ViewportSize.Height >= _Extent.Height))
				offset = 0;
			else if (offset + _ViewportSize.Height >= _Extent.Height)
				offset = _Extent.Height - _ViewportSize.Height;

			this.VerticalOffset = offset;
			this.ScrollHost((float)this.HorizontalOffset, (float)offset);
		}

		private void ScrollHost(float x, float y) {
			this.WPFHost.ScrollToLocation(new Quaratia.Platform.Drawing.AxPointF(x, y));
		}

		[ComVisible(true)]
		public Rect MakeVisible(System.Windows.Media.Visual visual, Rect rectangle) {
			return rectangle;
		}
		/// <summary>
		/// Set only by SetExtentFromHost and never cleared.
		/// </summary>
		private bool _HostSetExtent = false;
		private readonly System.Windows.Controls.Canvas _DragCanvas;

		[ComVisible(true)]
		public bool CanVerticallyScroll { get; set; }
		[ComVisible(true)]
		public bool CanHorizontallyScroll { get; set; }
		[ComVisible(true)]
		public double ExtentWidth { get { return this.Extent.Width; } }
		[ComVisible(true)]
		public double ExtentHeight { get { return this.Extent.Height; } }
		[ComVisible(true)]
		public double ViewportWidth { get { return this.ViewportSize.Width; } }
		[ComVisible(true)]
		public double ViewportHeight { get { return this.ViewportSize.Height; } }
		[ComVisible(true)]
		public double HorizontalOffset { get; private set; }
		[ComVisible(true)]
		public double VerticalOffset { get; private set; }

		[ComVisible(true)]
		public System.Windows.Controls.ScrollViewer ScrollOwner {
			get {
				return this._ScrollOwner;
			}
			set {
				if (this.ScrollOwner != value) {
					// The handler is detached from the old owner before it is attached to the new
					// one, so each owner carries at most one subscription.
					if (this._ScrollOwner != null)
						this._ScrollOwner.SizeChanged -= new SizeChangedEventHandler(ScrollOwner_SizeChanged);
					this._ScrollOwner = value;
					if (this._ScrollOwner != null)
						this._ScrollOwner.SizeChanged += new SizeChangedEventHandler(ScrollOwner_SizeChanged);
					this.InvalidateScrollInfo();
				}
			}
		}

		void ScrollOwner_SizeChanged(object sender, SizeChangedEventArgs e) {
			
			// The host's resize handling runs between SuspendInvalidate and ResumeInvalidate.
			WPFHost.SuspendInvalidate();
			this.WPFHost.OnContainerResize();
			WPFHost.ResumeInvalidate();
		}
		[ComVisible(true)]
		public Quaratia.Platform.Drawing.AxSizeF ContainerSize {
			get {
				// Uses the ScrollViewer's actual size when there is one, otherwise the panel's own
				// size.
				if (this.ScrollOwner == null)
					return new Quaratia.Platform.Drawing.AxSizeF((float)this.ActualWidth, (float)this.ActualHeight );

				return new Quaratia.Platform.Drawing.AxSizeF((float)this.ScrollOwner.ActualWidth, (float)this.ScrollOwner.ActualHeight);
			}
		}
		[ComVisible(true)]
		public PaintNodeHost RootPaintNodeHost {
			get {
				return _RootPaintNodeHost;
			}
		}
		[ComVisible(true)]
		public Canvas DragCanvas {
			get {
				return _DragCanvas;
			}
		}
		#endregion IScrollInfo
		[ComVisible(true)]
		public void SetExtentFromHost(System.Windows.Size extent) {
			// The flag is set before the extent is assigned, so later VerifyScrollData calls leave
			// this extent in place.
			this._HostSetExtent = true;
			this.Extent = extent;
			this.CanHorizontallyScroll = false;
			this.CanVerticallyScroll = false;
		}
	}
}
