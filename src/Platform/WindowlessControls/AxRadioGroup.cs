/*
 * Groups radio buttons and keeps a single selection by deselecting the previous button whenever
 * another becomes selected, raising SelectedControlChanged each time the selection moves. Buttons
 * join directly or when a control is added, in which case that control's tree is searched for
 * them. The group also takes its desired size from the added content.
 */
using System;
using Quaratia;
using Quaratia.Linq;
using System.Collections;
using System.Collections.Generic;
using Quaratia.Platform.Controls;


namespace Quaratia.Platform.WindowlessControls
{
	internal class AxRadioGroup : AlignPadLayoutPanel, IEnumerable<AxRadioButton>
	{
		public event EventHandler<AxControlEventArgs> SelectedControlChanged;
		void OnSelectedControlChanged(AxControlEventArgs e) {
			if (SelectedControlChanged != null) {
				SelectedControlChanged(this, e);
			}
		}

		AxRadioButton _SelectedControl;
		public AxRadioButton SelectedControl {
			get { return _SelectedControl; }
			set {
				// The field is assigned before value.Selected is set. If that raises StateChanged,
				// the handler sets SelectedControl to the same reference, which this check ignores
				// instead of recursing. The event also fires when the selection is cleared to
				// null.
				if (object.ReferenceEquals(_SelectedControl, value)==false) {
					if (_SelectedControl!=null) _SelectedControl.Selected = false;
					_SelectedControl = value;
					if (value!=null) value.Selected = true;
					OnSelectedControlChanged(new AxControlEventArgs(value));
				}
			}
		}
		
		List<AxRadioButton> _RadioButtons = new List<AxRadioButton>();

		/// <summary>
		/// A button that is already selected when added takes over the selection. The Contains
		/// check keeps the list free of duplicates.
		/// </summary>
		public void AddRadioButton(AxRadioButton button) {
			button.StateChanged += new EventHandler(AxRadioButton_StateChanged);
			
			if (button.Selected) {
				SelectedControl = button;
			}
			
			if (!_RadioButtons.Contains(button))
				_RadioButtons.Add(button);			
		}
		public void RemoveRadioButton(AxRadioButton button) {
			button.StateChanged -= new EventHandler(AxRadioButton_StateChanged);
		}

		[Obsolete("Deprecated -- I don't know how to support this in all cases anymore. Create your RadioButtons using the ctor and then add them to the necessary controls.")]
		public AxRadioButton AddRadioButton(AxCheckButtonState state, string text) {
			AxRadioButton button = new AxRadioButton() { Text= text, State= state };
			AddRadioButton(button);
			if (Content!=null) Content.AddControl(button);
			return button;
		}
		
		/// <summary>
		/// Only buttons turning on are acted upon; a button turning off leaves SelectedControl as
		/// it is.
		/// </summary>
		void AxRadioButton_StateChanged(object sender, EventArgs e) {
			AxRadioButton t = (AxRadioButton)sender;
			if (t.Selected) {
				SelectedControl = t;
			}
		}
		
		/// <summary>
		/// Registers radio buttons anywhere inside the added control before the base handler runs.
		/// DesiredSize is then copied from the added control and afterwards follows Content's size
		/// changes.
		/// </summary>
		protected override void OnControlAdded(AxControlEventArgs e) {
			WindowlessControl control = e.Control;
			var radioButtons = GetRadioButtonsInControl(control);
			
			foreach (var radioButton in radioButtons)
				AddRadioButton(radioButton);

			DesiredSize = control.DesiredSize;
			control.DesiredSizeChanged += new EventHandler(Content_DesiredSizeChanged);
			base.OnControlAdded(e);
		}
		
		protected override void OnControlRemoved(AxControlEventArgs e) {
			e.Control.DesiredSizeChanged -= new EventHandler(Content_DesiredSizeChanged);
			base.OnControlRemoved(e);
		}

		void Content_DesiredSizeChanged(object sender, EventArgs e) {
			DesiredSize = Content.DesiredSize;
		}

		IEnumerable<AxRadioButton> GetRadioButtonsInControl(WindowlessControl control) {
			var list = new List<AxRadioButton>();
			GetRadioButtonsHelper(control, list);
			return list;
		}

		/// <summary>
		/// The search stops at each radio button, so controls nested inside one are not searched.
		/// </summary>
		void GetRadioButtonsHelper(WindowlessControl control, List<AxRadioButton> radioButtons) {
			var rb = control as AxRadioButton;
			if (rb != null) {
				radioButtons.Add(rb);
			} else {
				foreach (var containedControl in control.Controls) {
					GetRadioButtonsHelper(containedControl, radioButtons);
				}
			}
		}

		/// <summary>
		/// Each direct child is cast to AxRadioButton, so a child of any other type throws
		/// InvalidCastException during enumeration.
		/// </summary>
		public IEnumerator<AxRadioButton> GetEnumerator() {
			foreach (var control in this.Controls) {
				var rb = (AxRadioButton)control;
				yield return rb;
			}
		}
		
		System.Collections.IEnumerator IEnumerable.GetEnumerator() {
			return this.GetEnumerator();
		}
		
		/// <summary>
		/// Together with IEnumerable, this Add method lets the group be filled with collection
		/// initializer syntax.
		/// </summary>
		public void Add(AxRadioButton button) {
			this.AddControl(button);
		}
	}
}
