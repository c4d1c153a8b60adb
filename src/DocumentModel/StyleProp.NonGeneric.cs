using System;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// One named property of a style, whatever its value type. Changing the value, Indeterminate
    /// or Overridden raises Changed; Available does not.
    /// </summary>
    public abstract class StyleProp : IStyleProp
    {
        protected bool _Indeterminate;
        protected bool _Overridden;

        public event EventHandler<AxStylePropEventArgs> Changed;

        protected void OnChanged(AxStylePropEventArgs e)
        {
            if (Changed != null) Changed(this, e);
        }

        public StyleDefinitions Name { get; set; }

        public bool Available { get; set; }

        public bool Indeterminate
        {
            get { return _Indeterminate; }
            set
            {
                if (_Indeterminate == value) return;
                _Indeterminate = value;
                OnChanged(new AxStylePropEventArgs(Name));
            }
        }

        public bool Overridden
        {
            get { return _Overridden; }
            set
            {
                if (_Overridden == value) return;
                _Overridden = value;
                OnChanged(new AxStylePropEventArgs(Name));
            }
        }

        public abstract object ValueAsObject { get; set; }

        public abstract KeyedDictionary GetKeyedDictionary();
        public abstract bool Equals(StyleProp other);
        public abstract bool EqualsValue(object value);
        public abstract void CompositeWith(StyleProp other);
        public abstract void CombineWith(StyleProp other);
        public abstract void CopyFrom(StyleProp other, bool copyAvailability = false, PackageObject owner = null);
        public abstract void CopyAvailableFrom(StyleProp other);
        public abstract void CopyValueFrom(StyleProp other, PackageObject owner = null);
        public abstract StyleProp GetEdit(StyleProp objProp, bool checkValue);
        public abstract bool ValueAvailableTo(StyleProp other);

        /// <summary>
        /// Writes the value into the run's text property of the same name; a null value writes this
        /// property's own value, and an indeterminate property writes nothing. Names that a run has
        /// no property for are ignored.
        /// </summary>
        public void ApplyValue(TextRun run, object value)
        {
            var v = value ?? ValueAsObject;
            if (v == null) return;
            switch (Name)
            {
                case StyleDefinitions.FONT_NAME: run.FontName = (string)v; break;
                case StyleDefinitions.FONT_SIZE: run.FontSize = (float)v; break;
                case StyleDefinitions.BOLD: run.Bold = (bool)v; break;
                case StyleDefinitions.ITALIC: run.Italic = (bool)v; break;
                case StyleDefinitions.UNDERLINE: run.Underline = (bool)v; break;
                case StyleDefinitions.FORE_GROUND_FILL: run.ForeGroundFill = (Fill)v; break;
                case StyleDefinitions.HORIZONTAL_ALIGNMENT: run.HorizontalAlignment = (AxStringAlignment)v; break;
                case StyleDefinitions.LINE_SPACING: run.LineSpacing = (float)v; break;
                case StyleDefinitions.BULLETED_LIST: run.BulletedList = (bool)v; break;
            }
        }
    }

    /// <summary>
    /// A style value that is copied for a new owner rather than shared.
    /// </summary>
    public interface ICopyable
    {
        object Copy(PackageObject owner);
    }
}
