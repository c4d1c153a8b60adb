using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;
using System.Windows.Controls;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
	/// <summary>
	/// A scroll viewer whose content is a WPFCanvas; the scrolling is its canvas host's.
	/// </summary>
	class WPFScrollControlAdapter : WPFNativeControlAdapter, IScrollControlAdapter
	{
		readonly WPFCanvas _Canvas;

		public WPFScrollControlAdapter(ScrollViewer scrollViewer, WPFCanvas canvas)
			: base(scrollViewer)
		{
			_Canvas = canvas;
		}

		private ScrollViewer _ScrollViewer { get { return (ScrollViewer)NativeControl; } }

		public WindowlessControlHost WindowlessControlHost
		{
			get { return _Canvas.WPFHost; }
		}

		public AxSizeF ContainerSize
		{
			get { return _Canvas.ContainerSize; }
		}

		public AxSizeF ScrollViewSize
		{
			get { return _Canvas.WPFHost.ScrollViewSize; }
		}

		public AxSizeF ScrollFullSize
		{
			get { return _Canvas.WPFHost.ScrollFullSize; }
			set { _Canvas.WPFHost.ScrollFullSize = value; }
		}

		public AxPointF ScrollLocation
		{
			get { return _Canvas.WPFHost.ScrollLocation; }
			set { _Canvas.WPFHost.ScrollLocation = value; }
		}

		/// <summary>
		/// While set, both scroll bars stay shown, so the corner for the resize area is kept.
		/// </summary>
		public bool ReserveSpaceForResizeArea
		{
			get { return _ScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible; }
			set
			{
				ScrollBarVisibility visibility = value ? ScrollBarVisibility.Visible : ScrollBarVisibility.Auto;
				_ScrollViewer.VerticalScrollBarVisibility = visibility;
				_ScrollViewer.HorizontalScrollBarVisibility = visibility;
			}
		}
	}
}
