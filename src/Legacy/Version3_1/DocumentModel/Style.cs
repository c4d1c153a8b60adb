/*
 * Style holds the visual attributes of a diagram element: border and fill colours, border width,
 * font name, size and flags, text colour and both alignments. Every attribute setter except Name
 * raises PropertyChanged with the previous value, and only when the new value differs. Copy,
 * CommitObjectData and LoadObjectData write the fields directly, so copying or loading never
 * raises the event. CommitObjectData writes named scalars to AssociatedContext that LoadObjectData
 * reads back by the same keys, so the two must change together.
 */
using System;
using System.Text;
using System.Drawing;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Carries the property that changed and its value before the change, boxed as object; the new
	/// value is read from the Style itself.
	/// </summary>
	class StylePropertyChangedEventArgs
	{
		StyleProperty _StyleProperty;
		object _OldValue;

		public StylePropertyChangedEventArgs(StyleProperty p, object oldVal)
		{
			_StyleProperty = p;
			_OldValue = oldVal;
		}

		public StyleProperty StyleProperty
		{
			get { return _StyleProperty; }
		}

		public object OldValue
		{
			get { return _OldValue; }
		}
	}

	class Style : PersistableObject
	{
        protected const string _DEFAULT_FONT_NAME = "Arial";
        protected const float _DEFAULT_FONT_SIZE = 10.0f;
        protected static readonly Color _DEFAULT_FONT_COLOR = Color.Black;
        /// <summary>
        /// The ARGB integer that older saving code wrote for a transparent border or fill;
        /// LoadObjectData turns an exact match back into Color.Transparent.
        /// </summary>
        const int _TRANSPARENT_ARGB = 0xFFFFFF;

		string _Name = "";

		Color _BorderColor = Color.Black;
		Color _FillColor = Color.Transparent;
		float _BorderWidth = -1;
		string _FontName = _DEFAULT_FONT_NAME;
		float _FontSize = _DEFAULT_FONT_SIZE;
		Color _ForeColor = _DEFAULT_FONT_COLOR;
		StringAlignment _VerticalAlignment = StringAlignment.Center;
		StringAlignment _HorizontalAlignment = StringAlignment.Near;
		bool _Bold = false;
		bool _Italic = false;
		bool _Underline = false;

		public event StylePropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// With no subscribers, nothing is raised.
		/// </summary>
		void OnPropertyChanged(StylePropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}

		/// <summary>
		/// Construcs a style that is new to the passed in document
		/// </summary>
		/// <param name="doc">Document for which this style will be created</param>
		public Style(PersistableDocument doc)
			: base(doc)
		{ }

		/// <summary>
		/// Constructs a style that is new to the passed in document and has a given unique identifier
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="id"></param>
		public Style(PersistableDocument doc, Guid id)
			: base(doc, id)
		{ }

		/// <summary>
		/// CopyToDocument supplies a Style in newDoc, and the fields are then assigned directly, so
		/// the copy raises no PropertyChanged. A field added to Style must also be copied here, or
		/// copies keep its default.
		/// </summary>
		public virtual Style Copy(PersistableDocument newDoc)
		{
			Style s = (Style)CopyToDocument(newDoc);
			s.Name = Name;
			s._Bold = _Bold;
			s._BorderColor = _BorderColor;
			s._BorderWidth = _BorderWidth;
			s._FillColor = _FillColor;
			s._FontName = _FontName;
			s._FontSize = _FontSize;
			s._ForeColor = _ForeColor;
			s._HorizontalAlignment = _HorizontalAlignment;
			s._Italic = _Italic;
			s._Underline = _Underline;
			s._VerticalAlignment = _VerticalAlignment;
			return s;
		}

		public string Name
		{
			get { return _Name; }
			// Unlike the other properties, renaming raises no PropertyChanged.
			set { _Name = value; }
		}

		public Color BorderColor
		{
			get { return _BorderColor; }
			set
			{
				// The old value is captured before assignment so the event reports what was
				// replaced. Color equality compares known-colour and name state as well as ARGB,
				// so assigning Color.FromArgb(Color.Black.ToArgb()) over Color.Black still counts
				// as a change and raises the event.
				object old = _BorderColor;
				if (BorderColor != value)
				{
					_BorderColor = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.BorderColor, old));
				}
			}
		}

		public Color FillColor
		{
			get { return _FillColor; }
			set
			{
				object old = FillColor;
				if (FillColor != value)
				{
					_FillColor = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.FillColor, old));
				}
			}
		}
		public float BorderWidth
		{
			get { return _BorderWidth; }
			set
			{
				object old = BorderWidth;
				// The comparison is an exact float comparison: 1.0f replaced by 1.0f raises
				// nothing, while any different value, however close, raises the event.
				if (BorderWidth != value)
				{
					_BorderWidth = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.BorderWidth, old));
				}
			}
		}

		public StringAlignment VerticalAlignment
		{
			get { return _VerticalAlignment; }
			set
			{
				object old = VerticalAlignment;
				if (VerticalAlignment != value)
				{
					_VerticalAlignment = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.VerticalAlignment, old));
				}
			}
		}

		public StringAlignment HorizontalAlignment
		{
			get { return _HorizontalAlignment; }
			set
			{
				object old = HorizontalAlignment;
				if (HorizontalAlignment != value)
				{
					_HorizontalAlignment = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.HorizontalAlignment, old));
				}
			}
		}

		public string FontName
		{
			get { return _FontName; }
			set
			{
				object old = FontName;
				// String inequality here is ordinal and case-sensitive, so "arial" over "Arial"
				// counts as a change.
				if (FontName != value)
				{
					_FontName = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.FontName, old));
				}
			}
		}

		public float FontSize
		{
			get { return _FontSize; }
			set
			{
				object old = FontSize;
				if (FontSize != value)
				{
					_FontSize = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.FontSize, old));
				}
			}
		}

		public bool Bold
		{
			get { return _Bold; }
			set
			{
				object old = Bold;
				if (Bold != value)
				{
					_Bold = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.Bold, old));
				}
			}
		}

		public bool Italic
		{
			get { return _Italic; }
			set
			{
				object old = Italic;
				if (Italic != value)
				{
					_Italic = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.Italic, old));
				}
			}
		}

		public bool Underline
		{
			get { return _Underline; }
			set
			{
				object old = Underline;
				if (Underline != value)
				{
					_Underline = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.Underline, old));
				}
			}
		}

		public Color ForeColor
		{
			get { return _ForeColor; }
			set
			{
				object old = ForeColor;
				if (ForeColor != value)
				{
					_ForeColor = value;
					OnPropertyChanged(new StylePropertyChangedEventArgs(StyleProperty.ForeColor, old));
				}
			}
		}

		public override string TypeName
		{
			get { return "Quaratia:Style"; }
		}

		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("style-name", _Name);
			AssociatedContext.SaveEntry("font-name", new DocumentModel.Saving.Scalar(_FontName, AssociatedContext.DocumentContext));
			// Font size is stored as text from float.ToString(), which follows the current
			// culture, so 10.5 becomes "10,5" under a comma-decimal culture.
			AssociatedContext.SaveEntry("font-size", new DocumentModel.Saving.Scalar(DocumentModel.Saving.ScalarType.Single, _FontSize.ToString(), AssociatedContext.DocumentContext));
			// Booleans are stored as their ToString text, "True" or "False", which bool.Parse
			// accepts on load.
			AssociatedContext.SaveEntry("font-bold", new DocumentModel.Saving.Scalar(_Bold.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("font-italic", new DocumentModel.Saving.Scalar(_Italic.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("font-underline", new DocumentModel.Saving.Scalar(_Underline.ToString(), AssociatedContext.DocumentContext));
			// Colours are stored as ARGB integers only, so a named colour such as Color.Red loads
			// back as an unnamed FromArgb value that does not compare equal to Color.Red.
			AssociatedContext.SaveEntry("fore-color", new DocumentModel.Saving.Scalar(_ForeColor.ToArgb(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("border-color", new DocumentModel.Saving.Scalar(_BorderColor.ToArgb(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("fill-color", new DocumentModel.Saving.Scalar(_FillColor.ToArgb(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("border-width", new DocumentModel.Saving.Scalar(_BorderWidth, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("vertical-alignment", new DocumentModel.Saving.Scalar(Drawing.AlignmentFunctions.GetString(_VerticalAlignment), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("horizontal-alignment", new DocumentModel.Saving.Scalar(Drawing.AlignmentFunctions.GetString(_HorizontalAlignment), AssociatedContext.DocumentContext));
		}

		public override void LoadObjectData()
		{
			// style-name is the only optional entry; every later entry must exist, or the cast
			// chain throws NullReferenceException.
			DocumentModel.Saving.Scalar name_ent = (DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("style-name");
			if (name_ent != null)
				_Name = name_ent.Value.ToString();

			// Value must hold an int here, because unboxing to a different type throws
			// InvalidCastException. In the same way, font-size and border-width need a float, and
			// the font name and alignments need a string.
			_BorderColor = Color.FromArgb((int)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("border-color")).Value);
			// This is explicit backward compatibility to previous transparent border saving code
			if (BorderColor.ToArgb() == _TRANSPARENT_ARGB)
				_BorderColor = Color.Transparent;
			_FontName = (string)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("font-name")).Value;
			_FontSize = (float)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("font-size")).Value;
			_Bold = bool.Parse(((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("font-bold")).Value.ToString());
			_Italic = bool.Parse(((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("font-italic")).Value.ToString());
			_Underline = bool.Parse(((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("font-underline")).Value.ToString());
			_ForeColor = Color.FromArgb((int)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("fore-color")).Value);
			// Only the border and fill colours get the transparency mapping; fore-color is taken
			// as stored.
			_FillColor = Color.FromArgb((int)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("fill-color")).Value);
			// This is explicit backward compatibility to previous transparent fill saving code
			if (FillColor.ToArgb() == _TRANSPARENT_ARGB)
				_FillColor = Color.Transparent;
			_BorderWidth = (float)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("border-width")).Value;
			// The alignment entries are the strings AlignmentFunctions.GetString wrote, turned
			// back into StringAlignment values.
			_VerticalAlignment = Drawing.AlignmentFunctions.GetStringAlignment((string)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("vertical-alignment")).Value);
			_HorizontalAlignment = Drawing.AlignmentFunctions.GetStringAlignment((string)((DocumentModel.Saving.Scalar)AssociatedContext.GetEntry("horizontal-alignment")).Value);
		}
	}
}
