/*
 * Defines event-argument classes that carry one payload each to event handlers: an item, a list,
 * key data, text, a date range, a control or a style property. Several also carry a settable
 * Handled flag next to their payload. AxKeyEventArgs stores a single combined key value and
 * derives its modifiers and key code from it on each read. Its Alt, Control and Shift setters
 * rewrite that combined value rather than keeping separate flags. AxListEventArgs wraps any
 * sequence and forwards Contains and IsEmpty to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaratia.Constants;
using Quaratia.Platform.Drawing;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Controls;

namespace Quaratia.Platform
{
	#region AxEventArgs

	internal class AxEventArgs<T> : EventArgs
	{
		public T Item { get; private set; }
		/// <summary>
		/// Item is assigned only here; the private setter keeps it fixed after construction.
		/// </summary>
		public AxEventArgs(T item) { Item = item; }
	}

	#endregion

	#region AxCancelEventArgs

	internal class AxCancelEventArgs : EventArgs
	{
		public bool Handled { get; set; }

		/// <summary>
		/// Handled starts false unless the caller passes true.
		/// </summary>
		public AxCancelEventArgs(bool handled = false)
		{
			Handled = handled;
		}
	}

	#endregion

	#region AxClearEditorsEventArgs

	/// <summary>
	/// Used by controls that should clear their editors upon losing focus.
	/// Lets the controlled controls clear their editors first so a final check can occur on their state prior to clearing.
	/// </summary>
	internal class AxClearEditorsEventArgs : EventArgs
	{
		/// <summary>
		/// Controlled editors are cleared by default; pass false to skip them.
		/// </summary>
		public AxClearEditorsEventArgs(bool clearControlledEditors = true)
		{
			this.ClearControlledEditors = clearControlledEditors;
		}

		public Boolean ClearControlledEditors { get; private set; }
	}

	#endregion

	#region AxControlsEventArgs

	internal class AxControlEventArgs<T> : EventArgs where T : Quaratia.Platform.WindowlessControls.WindowlessControl
	{
		public T Control { get; private set; }
		public bool Handled { get; set; }

		public AxControlEventArgs(T control) { Control = control; }
	}

	/// <summary>
	/// Fixes T to WindowlessControl so callers need not spell out the type argument.
	/// </summary>
	internal class AxControlEventArgs : AxControlEventArgs<WindowlessControls.WindowlessControl>
	{
		public AxControlEventArgs(WindowlessControls.WindowlessControl c) : base(c) { }
	}

	#endregion

	#region AxDateRangeEventArgs

	internal class AxDateRangeEventArgs : EventArgs
	{
		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }

		public AxDateRangeEventArgs(DateTime start, DateTime end)
		{
			this.Start = start;
			this.End = end;
		}
	}

	#endregion

	#region AxKeyEventArgs

	[System.Diagnostics.DebuggerDisplay("{KeyData} - {Handled};")]
	internal class AxKeyEventArgs : EventArgs
	{
		public AxKeyEventArgs(Constants.AxKeys keyData)
		{
			this.KeyData = keyData;
		}

		public Constants.AxKeys KeyData { get; private set; }
		public bool Handled { get; set; }

		/// <summary>
		/// Recomputed from KeyData on every read, so it follows any change made through the Alt,
		/// Control or Shift setters.
		/// </summary>
		public Constants.AxKeys Modifiers
		{
			get { return Constants.AxKeysFunctions.Modifiers(KeyData); }
		}

		public Constants.AxKeys KeyCode
		{
			get { return Constants.AxKeysFunctions.KeyCode(KeyData); }
		}

		public bool Alt
		{
			get { return KeyData.Alt(); }
			// Adds or removes the Alt modifier in KeyData, leaving the key code and the other
			// modifiers as they are.
			set { KeyData = KeyData.SetModifier(Constants.AxKeys.Alt, value); }
		}

		public bool Control
		{
			get { return KeyData.Control(); }
			set { KeyData = KeyData.SetModifier(Constants.AxKeys.Control, value); }
		}

		public bool Shift
		{
			get { return KeyData.Shift(); }
			set { KeyData = KeyData.SetModifier(Constants.AxKeys.Shift, value); }
		}

		public override string ToString()
		{ return KeyData + " - " + Handled; }
	}

	#endregion

	#region AxListEventArgs

	//
	// AxListEventArgs<T>.  Provides args for events requiring a list.  Enables
	// several list methods without needing to create the list itself.  Use List
	// to get at the actual list.
	//
	// NOTE: avoid implementing IEnumerable - would conflict with LINQ and other enumerable methods.
	//
	public class AxListEventArgs<T> : EventArgs
	{
		/// <summary>
		/// An empty list, so IsEmpty returns true and Contains returns false.
		/// </summary>
		public AxListEventArgs() : this(new List<T>()) { }
		/// <summary>
		/// The sequence is stored as given, so Contains and IsEmpty enumerate whatever it holds at
		/// the time of the call.
		/// </summary>
		public AxListEventArgs(IEnumerable<T> list) { List = list; }
		/// <summary>
		/// Wraps a single item in a one-element list, so Contains(item) is true.
		/// </summary>
		public AxListEventArgs(T item) : this(new List<T> { item }) { }
		public IEnumerable<T> List { get; private set; }
		public bool Contains(T value) { return List.Contains(value); }
		public bool IsEmpty() { return List.IsEmpty(); }
	}

	#endregion

	public class AxStylePropEventArgs : EventArgs
	{
		public AxStylePropEventArgs(Constants.StyleDefinitions prop) { Prop = prop; }
		public Constants.StyleDefinitions Prop { get; private set; }
	}

	#region AxStringEventArgs

	internal class AxStringEventArgs : EventArgs
	{
		/// <summary>
		/// Text starts as an empty string rather than null.
		/// </summary>
		public AxStringEventArgs() { Text = ""; }
		public AxStringEventArgs(string text) { this.Text = text; }
		public string Text { get; private set; }
	}

	#endregion

	#region AxTextInputEventArgs

	internal class AxTextInputEventArgs : EventArgs
	{
		public AxTextInputEventArgs(string text) { this.Text = text; }
		public string Text { get; private set; }
		public bool Handled { get; set; }

		public override string ToString()
		{ return Text + " - " + Handled; }
	}

	#endregion
}
