/*
 * Holds the typed values behind UI commands: a font drop-down filled from the installed font
 * family names, a boolean check that can also be indeterminate, and a rectangle whose four fields
 * can each be made editable or not. The overridden Value setters reject values of the wrong type
 * with InvalidOperationException before handing them to the base class. Listeners hear about
 * changes through the base value-changed notification and, for the rectangle, through
 * FieldEnabledChanged.
 */
using System;
using System.Windows;
using System.Linq;
using System.Text;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Text;
using Quaratia.Platform.RichTextServices;
using Font = Quaratia.Platform.Drawing.AxFont;


namespace Quaratia.Platform.Component.Commands {
	internal class FontListCommandInfo : ListCommandInfo {
		/// <summary>
		/// The installed family names are copied into an array once, when the object is
		/// constructed, so the list does not follow later changes to the installed fonts.
		/// </summary>
		public FontListCommandInfo(): base(ListCommandInfoStyle.DropDownCombo, Quaratia.Linq.Enumerable.ToArray(AxPlatform.PlatformInformation.InstalledFontFamilyNames), 150, true, CommandType.FontList) {
		}
	}

	internal class CheckCommandInfo : CommandInfo {
		public CheckCommandInfo(bool initialValue = false, CommandShortcut shortcut = null) : base(CommandType.Check) {
			Value = initialValue;
			Shortcut = shortcut;
		}

		public override object Value { 
			set {
				// The as-cast gives null both for a null value and for any non-boolean, so both
				// cases throw.
				if (value as bool? == null) throw new InvalidOperationException(International.Local.GetString("This can only contain boolean values."));
				base.Value = value;
			}
		}

		/// <summary>
		/// Writes _Value directly, skipping the Value setter, and raises the change event itself,
		/// but only when the value or the indeterminate state differs. An indeterminate prop always
		/// stores false: Value true with Indeterminate true leaves _Value false.
		/// </summary>
		public void SetValueFromStyleProp(IStyleProp<bool> prop) {
			if ((bool)_Value != prop.Value || Indeterminate != prop.Indeterminate) {
				Indeterminate = prop.Indeterminate;
				_Value = prop.Value && !prop.Indeterminate;
				OnValueChanged(EventArgs.Empty);
			}
		}
	}

	internal class RectangleFCommandInfo : CommandInfo {
		public RectangleFCommandInfo(): this(AxRectangleF.Empty) {}
		public RectangleFCommandInfo(AxRectangleF initialValue, CommandShortcut shortcut = null) : base(CommandType.RectangleF) {
			Value = initialValue;
			Shortcut = shortcut;
		}

		public override object Value {
			set {
				// The is-check is false for null, so null throws as well.
				if (!(value is AxRectangleF)) throw new InvalidOperationException("This can only contain AxRectangleF values.");
				base.Value = value;
			}
		}

		public event EventHandler FieldEnabledChanged;
		/// <summary>
		/// Each of the four field setters raises this, even when the assigned value equals the old
		/// one.
		/// </summary>
		public void OnFieldEnabledChanged() {
			if (FieldEnabledChanged != null) FieldEnabledChanged(this, EventArgs.Empty);
		}

		bool _XFieldEditable;
		public bool XFieldEditable {
			get { return _XFieldEditable; }
			set { _XFieldEditable = value; OnFieldEnabledChanged(); }
		}

		bool _YFieldEditable;
		public bool YFieldEditable {
			get { return _YFieldEditable; }
			set { _YFieldEditable = value; OnFieldEnabledChanged(); }
		}

		bool _WFieldEditable;
		public bool WFieldEditable {
			get { return _WFieldEditable; }
			set { _WFieldEditable = value; OnFieldEnabledChanged(); }
		}

		bool _HFieldEditable;
		public bool HFieldEditable {
			get { return _HFieldEditable; }
			set { _HFieldEditable = value; OnFieldEnabledChanged(); }
		}

		public bool ValueUserEdited { get; set; }
	}
}
