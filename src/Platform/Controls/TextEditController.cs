/*
 * Wraps one style object so an editor can read and write its properties, and passes the style's
 * change notifications on to StylePropertyChanged subscribers. A single property change goes out
 * as its own event. SetStyle copies another style in and gathers the changed definitions into one
 * event. Each forwarded event is followed by UpdateRequested so the editor can refresh. While
 * StylePropertyChanged handlers run, _DoingEdit makes SetStyle do nothing, so a handler that
 * pushes a style back cannot start a nested copy.
 */
using System;
using System.Linq;
using Quaratia.Constants;
using Quaratia.Linq;
using Quaratia.Linq.Collections;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// Use this class to set properties with multiple committments to updating.  It delays the update until EndConglomerateChange is called.  If Style changed, then it will call
	/// UpdateRequested event at the end of the proecess anyway, just to make sure the editor gets the propety change.
	/// </summary>
	internal class TextEditController
	{
		#region ControlledObject

		private IControlledEditor _ControlledObject;
		public IControlledEditor ControlledObject {
			get { return _ControlledObject; }
			// Assigning a new editor raises UpdateRequested right away, so the editor can read the
			// current values.
			set {
				_ControlledObject = value;
				RequestUpdate();
			}
		}

		/// <summary>
		/// With no editor attached, focus is handed to FocusDefault subscribers instead.
		/// </summary>
		public void FocusControlledObject() { 
			if (ControlledObject != null) ControlledObject.Focus();
			else OnFocusDefault(EventArgs.Empty);
		}

		#endregion

		#region Focus Default

		public event EventHandler FocusDefault;
		private void OnFocusDefault(EventArgs e)
		{
			if (FocusDefault != null) FocusDefault(this, e);	
		}

		#endregion

		#region Digesting Conglomerate Changes

		public bool Combine { get; set; }

		public IWidgetStyle Style { get; private set; }

		/// <summary>
		/// Subscribes to the style's PropertyChanged for the controller's lifetime, so a null style
		/// throws here.
		/// </summary>
		public TextEditController(IWidgetStyle style)
		{
			Style = style;
			Style.PropertyChanged += Style_PropertyChanged;
		}

		/// <summary>
		///  Since the point of this class is to consume updates from individual property's invocation of PropertyChanged, we're going to keep a list as the 
		///   changes go by.  Then when the ConglomerateChange is finished, we're going to send that list on to the next event handler, rather than sending
		///   separate events.
		/// </summary>
		private void StartConglomerateChange()
		{
			// A new collection is created for each batch, so definitions from an earlier batch are
			// not sent again.
			_DoingConglomerateEdit = true;
			_EditSet = new AxSet<StyleDefinitions>();
		}

		private void EndConglomerateChange()
		{
			// An empty batch raises nothing, not even UpdateRequested. The flag is cleared only
			// after subscribers have handled the batch.
			if (_EditSet.IsEmpty()==false) OnStylePropertyChanged(new AxListEventArgs<StyleDefinitions>(_EditSet));
			_DoingConglomerateEdit = false;
		}

		//Variables for ConglomerateChange.  
		private bool _DoingConglomerateEdit;
		private AxSet<StyleDefinitions> _EditSet;
		private void Style_PropertyChanged(object sender, AxStylePropEventArgs e)
		{
			// Inside SetStyle the definition is only collected. Outside it, the definition is
			// forwarded at once as a one-item list.
			if(_DoingConglomerateEdit)
			{
				_EditSet.Add(e.Prop);
			} else {
				OnStylePropertyChanged(new AxListEventArgs<StyleDefinitions>(e.Prop));
			}
		}

		public void SetStyle(IWidgetStyle style)
		{
			// Ignored while StylePropertyChanged handlers are running, which stops a handler's
			// write-back from re-entering the copy.
			if (_DoingEdit) return;
			
			StartConglomerateChange();
			((IStyle)Style).CopyStylePropertiesFrom(style, false);
			EndConglomerateChange();
		}
		#endregion

		#region RU: Sending onchanges to one-way binders
			#region StylePropertyChanged events and OnStylePropertyChanged methods

			public event EventHandler<AxListEventArgs<StyleDefinitions>> StylePropertyChanged;
			/// <summary>
			/// _DoingEdit is true only while handlers run. It is cleared before RequestUpdate, so
			/// exactly one UpdateRequested follows each forwarded event, whether single or batched.
			/// </summary>
			private void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
			{
				_DoingEdit = true;

				if (StylePropertyChanged != null) StylePropertyChanged(this, e);

				_DoingEdit = false;
				RequestUpdate();
			}

			#endregion
		#endregion

		#region RQ: Listening to two-way binders to push the changes back in

		/// <summary>
		/// This method is the counterpart to RequestUpdate and will cause a loop of events if there is some
		/// other code that answers this by firing RequestUpdate.
		/// </summary>
		private bool _DoingEdit;
		public event EventHandler UpdateRequested;
		public void RequestUpdate()
		{
			if (UpdateRequested != null) {
				UpdateRequested(this,EventArgs.Empty);
			}
		}

		#endregion

		#region Generic Setter/Getters

		/// <summary>
		/// Looks up a public property on this controller whose name comes from
		/// StylePropFunctions.Name. If no property matches, pi is null and GetValue throws.
		/// </summary>
		public object GetProperty(StyleDefinitions prop){
			var pi = this.GetType().GetProperty(StylePropFunctions.Name(prop));
			return pi.GetValue(this, null);
		}

		public IStyleProp GetStyleProp(StyleDefinitions prop)
		{
			return Style.GetIProp(prop);
		}

		/// <summary>
		/// Goes through the typed setter below, so its ignore rules apply, and any resulting style
		/// change returns through Style_PropertyChanged.
		/// </summary>
		public void SetProperty(StyleDefinitions prop, object value) {
			var pi = this.GetType().GetProperty(StylePropFunctions.Name(prop));
			pi.SetValue(this, value, null);
		}
		#endregion
		#region Specific Setter/Getters

		/// <summary>
		/// Guid.Empty is returned when the value is indeterminate and is ignored on write, so this
		/// property can never set an empty base style.
		/// </summary>
		public Guid BaseStyle
		{
			get { return Style.BaseStyleProp.Indeterminate ? Guid.Empty : Style.BaseStyleProp.Value; }
			set { if (value != Guid.Empty) Style.BaseStyleProp.ValueDetermined = value; }
		}

		public string FontName
		{
			// A null result means indeterminate. A null or empty name is ignored on write.
			get { return Style.FontNameProp.Indeterminate ? null : Style.FontNameProp.Value; }
			set { if (!String.IsNullOrEmpty(value)) Style.FontNameProp.ValueDetermined = value; }
		}

		public Single FontSize
		{
			// For example, an indeterminate size reads as 0. Writing 0 or -2 changes nothing,
			// while writing 12 sets a determined size of 12.
			get { return Style.FontSizeProp.Indeterminate ? 0 : Style.FontSizeProp.Value; }
			set { if (value > 0) Style.FontSizeProp.ValueDetermined = value; }
		}

		public bool Bold
		{
			// Unlike the properties above, this and the later getters return Value without
			// checking Indeterminate.
			get { return Style.BoldProp.Value; }
			set { Style.BoldProp.ValueDetermined = value; }
		}

		public bool Italic
		{
			get { return Style.ItalicProp.Value; }
			set { Style.ItalicProp.ValueDetermined = value; }
		}

		public bool Underline
		{
			get { return Style.UnderlineProp.Value; }
			set { Style.UnderlineProp.ValueDetermined = value; }
		}

		public AxStringAlignment HorizontalAlignment
		{
			// AxStringAlignment.None stands for indeterminate on read and is ignored on write.
			get { return Style.HorizontalAlignmentProp.Indeterminate ? AxStringAlignment.None : Style.HorizontalAlignmentProp.Value; }
			set { if (value != AxStringAlignment.None) Style.HorizontalAlignmentProp.ValueDetermined = value; }
		}

		public AxStringAlignment VerticalAlignment
		{
			get { return Style.VerticalAlignmentProp.Indeterminate ? AxStringAlignment.None : Style.VerticalAlignmentProp.Value; }
			set { if (value != AxStringAlignment.None) Style.VerticalAlignmentProp.ValueDetermined = value; }
		}

		public Single PaddingLeft
		{
			get { return Style.PaddingLeftProp.Value; }
			set { Style.PaddingLeftProp.ValueDetermined = value; }
		}

		public Single PaddingTop
		{
			get { return Style.PaddingTopProp.Value; }
			set { Style.PaddingTopProp.ValueDetermined = value; }
		}

		public Single PaddingRight
		{
			get { return Style.PaddingRightProp.Value; }
			set { Style.PaddingRightProp.ValueDetermined = value; }
		}

		public Single PaddingBottom
		{
			get { return Style.PaddingBottomProp.Value; }
			set { Style.PaddingBottomProp.ValueDetermined = value; }
		}

		public SolidFill ForeGroundFill
		{
			// The stored fill is cast to SolidFill before it is returned.
			get { return (SolidFill)Style.ForeGroundFillProp.Value; }
			set { Style.ForeGroundFillProp.ValueDetermined = value; }
		}

		public Fill Fill
		{
			// Fill is cast back to Fill here, while BorderFill returns its Value without a cast.
			get { return (Fill)Style.FillProp.Value; }
			set { Style.FillProp.ValueDetermined = value; }
		}

		public Fill BorderFill
		{
			get { return Style.BorderFillProp.Value; }
			set { Style.BorderFillProp.ValueDetermined = value; }
		}

		public Single BorderWidth
		{
			get { return Style.BorderWidthProp.Value; }
			set { Style.BorderWidthProp.ValueDetermined = value; }
		}

		public ConnectorLineStyle LinePattern
		{
			get { return Style.LinePatternProp.Value; }
			set { Style.LinePatternProp.ValueDetermined = value; }
		}

		public ArrowPair LineEnds
		{
			get { return Style.LineEndsProp.Value; }
			set { Style.LineEndsProp.ValueDetermined = value; }
		}

		public Single LineSpacing
		{
			get { return Style.LineSpacingProp.Value; }
			set { Style.LineSpacingProp.ValueDetermined = value; }
		}

		public bool BulletedList
		{
			get { return Style.BulletedListProp.Value; }
			set { Style.BulletedListProp.ValueDetermined = value; }
		}

		public bool NumberedList
		{
			get { return Style.NumberedListProp.Value; }
			set { Style.NumberedListProp.ValueDetermined = value; }
		}

		#endregion

	}
}
