/*
 * Adapts a WPF TextBoxBase for windowless hosting. The constructor strips its border, padding and
 * margin and makes its background transparent, so only the text shows over the container's
 * drawing. The properties pass foreground colour and read-only state straight through to the text
 * box.
 */
using System.Windows.Controls.Primitives;
using Quaratia.Platform.Win32.WPF;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Win32.WPF.WindowlessControls {
	using WPF = System.Windows.Media;

	class WPFTextBoxBaseAdapter : WPFNativeControlAdapter {
		#region 定数
		#endregion
		#region フィールド
		private bool _HideSelection;
		#endregion
		#region プロパティ
		private TextBoxBase _TextBoxBase {
			// Casts the element given to the base constructor, which is the TextBoxBase passed in.
			get { return (TextBoxBase)NativeControl; }
		}
		public bool HideSelection {
			get { return _HideSelection; }
			set { _HideSelection = value; }
		}
		/// <summary>
		/// テキストの色を取得または設定します。
		/// </summary>
		public AxColor AxForeColor {
			get {
				WPF.SolidColorBrush brush = _TextBoxBase.Foreground as WPF.SolidColorBrush;
				if(brush == null) {
					// Foreground brushes other than a SolidColorBrush, such as gradients, are
					// reported as Transparent.
					return AxColor.Transparent;
				}
				return brush.Color.ToAxColor();
			}
			set {
				_TextBoxBase.Foreground = new WPF.SolidColorBrush(value.ToWPFColor());
			}
		}
		/// <summary>
		/// 読み取り特性が有効か否かを指定する値を取得または設定します。
		/// </summary>
		public bool ReadOnly {
			get {
				return _TextBoxBase.IsReadOnly;
			}
			set {
				_TextBoxBase.IsReadOnly = value;
			}
		}
		#endregion
		#region コンストラクタ
		public WPFTextBoxBaseAdapter(TextBoxBase textBoxBase)
			: base(textBoxBase) {
				textBoxBase.BorderThickness = new System.Windows.Thickness(0);
				textBoxBase.Padding = new System.Windows.Thickness(0);
				textBoxBase.Margin = new System.Windows.Thickness(0);
				textBoxBase.Background = new WPF.SolidColorBrush(WPF.Colors.Transparent);
		}
		#endregion
		#region デストラクタ
		#endregion
		#region メソッド
		/// <summary>
		/// テキストボックス内のテキストをすべて選択します。
		/// </summary>
		public void SelectAll() {
			_TextBoxBase.SelectAll();
		}
		#endregion
	}
}
