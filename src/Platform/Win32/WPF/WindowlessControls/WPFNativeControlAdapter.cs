/*
 * Wraps a WPF FrameworkElement so that windowless controls can host it through
 * INativeControlAdapter. Focus events on the element are forwarded to the attached
 * NativeControlContainer, and its answers on the preview events can cancel the WPF focus change.
 * Changes to the offset point or size are pushed back by asking the container to resync. The
 * container is assigned after construction through its public property, so every handler checks it
 * for null and does nothing until it is set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Quaratia.Platform.WindowlessControls;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls {
	class WPFNativeControlAdapter : INativeControlAdapter, IDisposable {
		#region プロパティ
		private FrameworkElement Element { get; set; }
		public object NativeControl { get { return Element; } }
		private AxPointF _OffsetPoint = AxPointF.Empty;
		private AxSizeF _OffestSize = AxSizeF.Empty;
		#endregion
		#region コンストラクタ
		public WPFNativeControlAdapter(FrameworkElement element) {
			Magnification = 1.0f;
			Element = element;
			Element.Focusable = true;
			// The type test sees the runtime type even inside this base constructor, so a
			// WPFScrollControlAdapter never gets the focus handlers.
			if ((this is WPFScrollControlAdapter) == false) {
				Element.PreviewGotKeyboardFocus+=new KeyboardFocusChangedEventHandler(Element_PreviewGotKeyboardFocus);
				Element.GotFocus +=new RoutedEventHandler(Element_GotFocus);
				Element.PreviewLostKeyboardFocus+=new KeyboardFocusChangedEventHandler(Element_PreviewLostKeyboardFocus);
				Element.LostFocus +=new RoutedEventHandler(Element_LostFocus);
			}
		}
		void Element_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs wpfEvent) {
			AxCancelEventArgs args = new AxCancelEventArgs(false);
			if(NativeControlContainer != null) {
				NativeControlContainer.DoNativeControlPreviewGotFocus(args);
			}
			// ORing keeps an event that WPF already marked handled as handled. It also lets the
			// container set Handled, which stops the keyboard focus change.
			wpfEvent.Handled |= args.Handled;
		}
		void Element_GotFocus(object sender, RoutedEventArgs e) {
			if(NativeControlContainer != null) {
				NativeControlContainer.DoNativeControlGotFocus(e);
			}
		}
		void Element_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs wpfEvent) {
			AxCancelEventArgs args = new AxCancelEventArgs(false);
			if(NativeControlContainer != null) {
				NativeControlContainer.DoNativeControlPreviewLostFocus(args);
			}
			wpfEvent.Handled |= args.Handled;
		}
		void Element_LostFocus(object sender, RoutedEventArgs e) {
			if(NativeControlContainer != null) {
				NativeControlContainer.DoNativeControlLostFocus(e);
			}
		}
		#endregion
		#region デストラクタ
		public virtual void Dispose() { }
		#endregion
		#region Methods - Native Control
		public NativeControlContainer NativeControlContainer { get; set; }
		/// <summary>
		/// ネイティブのコントロールを更新する
		/// </summary>
		public void SyncNativeControlProperties() {
			if(NativeControlContainer != null) {
				NativeControlContainer.SyncNativeControlProperties();
			}
		}
		public void OnAdded() { }
		/// <summary>
		/// The colour the control shows through: the container's first opaque fill up the parents.
		/// </summary>
		public AxColor BackColor {
			get {
				// The getter ignores the element and walks up the windowless control tree. The
				// first control whose SolidFill is not transparent supplies the colour; if a null
				// parent is reached first, the result is White.
				return GetBackColorOfControl(NativeControlContainer);
			}
			set {
				// The setter writes Control.BackgroundProperty through SetValue on the element. It
				// does not change what the getter returns, because the getter is driven by the
				// container fills.
				Element.SetValue(System.Windows.Controls.Control.BackgroundProperty, new System.Windows.Media.SolidColorBrush(value.ToWPFColor()));
			}
		}
		private static AxColor GetBackColorOfControl(WindowlessControl control) {
			if(control == null) {
				return AxColor.White;
			}
			SolidFill fill = control.BackGroundFill as SolidFill;
			if(fill.IsTransparent == false) {
				return fill.Color;
			} else {
				return GetBackColorOfControl(control.ParentControl);
			}
		}
		#endregion
		#region Methods - Input
		public void SendMouseDown(Quaratia.Platform.WindowlessControls.MouseEventArgs e) {
			MouseButtonEventArgs wpfEvent = new MouseButtonEventArgs(
				Mouse.PrimaryDevice,
				(int)DateTime.Now.Ticks,
				e.ToWPFMouseButton()
			);
			// RaiseEvent needs RoutedEvent set beforehand; MouseDownEvent makes the element's
			// MouseDown handlers receive the synthesised press.
			wpfEvent.RoutedEvent = UIElement.MouseDownEvent;
			Element.RaiseEvent(wpfEvent);
		}
		#endregion
		#region メソッド - 描画
		public Quaratia.Platform.Drawing.IGraphics CreateGraphics() {
			System.Windows.Media.DrawingGroup group = new System.Windows.Media.DrawingGroup();
			// The returned graphics draws into the DrawingContext opened on a new DrawingGroup.
			Quaratia.Platform.Win32.WPF.Drawing.WPFGraphics graphics = new Quaratia.Platform.Win32.WPF.Drawing.WPFGraphics(group.Open());
			return graphics;
		}
		#endregion
		#region メソッド - フォーカス
		public void Focus() {
			Element.Focus();
		}
		#endregion
		#region Metho - Common
		public AxPointF OffsetPoint {
			get {
				return _OffsetPoint;
			}
			set {
				// The new value is stored before the resync so that the container reads the
				// updated offset.
				_OffsetPoint = value;
				SyncNativeControlProperties();
			}
		}
		public virtual AxSizeF OffsetSize {
			get {
				return _OffestSize;
			}
			set {
				_OffestSize = value;
				SyncNativeControlProperties();
			}
		}
		public float Magnification { get; set; }
		#endregion
		#region Method - Helper
		public override string ToString() {
			return GetType().Name;
		}
		#endregion
	}
}
