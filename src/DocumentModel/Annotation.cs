/*
 * Annotation stores one object's annotation field values, keyed by property-name Guid, and
 * resolves names through the field set that AnnotationFieldSetType selects on the parent document.
 * Each value is a string or an AxAttributedString, depending on IsRichTextValue. A read of a
 * missing value returns a default rather than null. SetPropertyValue stores or removes a value and
 * raises PropertyValueChanged. CommitObjectData writes the flag, the label, a Guid-to-value
 * dictionary and a Guid-to-name dictionary, and LoadObjectData reads them back with branches for
 * older saved versions. Because EffectivePropertyKey depends on AnnotationFieldSetType, that type
 * must be set before any name lookup.
 */
namespace Quaratia.DocumentModel
{
    using Quaratia.DocumentModel.Saving;
    using Quaratia.Platform;
    using Quaratia.Platform.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;

    public class Annotation : PersistableObject
    {
        protected static readonly CultureInfo _BaseCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// IsValidName compares the first match's length with the whole name, so a name passes only
        /// when it consists entirely of spaces, letters, digits and underscores.
        /// </summary>
        private static readonly Regex _ValidNameRegex = new Regex("[ a-zA-Z_0-9]*", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.Compiled);
        [ComVisible(true)]
        public static readonly AxAttributedString DEFAULT_ANNOTATION;
        [ComVisible(true)]
        public static readonly RichTextStyle DEFAULT_STYLE;
        /// <summary>
        /// Builds the shared default style: font size 8.25, near alignment and bullets off, each
        /// marked Available = false. It then builds an empty-text attributed string in that style,
        /// which GetDefaultPropertyValue hands out as a clone instead of the shared instance.
        /// </summary>
        static Annotation()
        {
            RichTextStyle style = new RichTextStyle();
            style.FontSizeProp.Value = 8.25f;
            style.FontSizeProp.Available = false;
            style.HorizontalAlignmentProp.Value = AxStringAlignment.Near;
            style.HorizontalAlignmentProp.Available = false;
            style.LineSpacingProp.Available = false;
            style.BulletedListProp.Value = false;
            style.BulletedListProp.Available = false;
            DEFAULT_STYLE = style;

            AxAttributedString str = new AxAttributedString("");
            str.Style = DEFAULT_STYLE;
            DEFAULT_ANNOTATION = str;
        }

        /// <summary>
        /// This is set only through SetAnnotatedObject. GetSaveValueForProperty reads it to add
        /// diagram-object or page-note metadata to each saved value.
        /// </summary>
        private PersistableObject _AnnotatedObject;

        /// <summary>
        /// Values are keyed by PropertyNameId. A missing key means the reads return the default.
        /// SetPropertyValue removes the key instead of storing null.
        /// </summary>
        private readonly Dictionary<Guid, object> _Values = new Dictionary<Guid, object>();

        public Annotation(PackageObject owner)
            : base(owner)
        {
        }

        public Annotation(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        /// <summary>
        /// The label is saved and loaded under "label", and LabelOld reads and writes it directly.
        /// </summary>
        private string _Label = "?";

        /// <summary>
        /// _Name is exposed here but is not written by CommitObjectData or read by LoadObjectData.
        /// </summary>
        [ComVisible(true)]
        public string NameOld
        {
            [ComVisible(true)]
            get { return _Name; }
            [ComVisible(true)]
            set { _Name = value; }
        }

        [ComVisible(true)]
        public string LabelOld
        {
            [ComVisible(true)]
            get { return _Label; }
            [ComVisible(true)]
            set { _Label = value; }
        }

        /// <summary>
        /// This flag chooses the default value type, the block type used for saving, and the branch
        /// LoadObjectData takes when it rebuilds values.
        /// </summary>
        private bool _IsRichTextValue;
        [ComVisible(true)]
        public bool IsRichTextValue
        {
            [ComVisible(true)]
            get { return _IsRichTextValue; }
            [ComVisible(true)]
            set { _IsRichTextValue = value; }
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:Annotation"; }
        }

        private string _AnnotationFieldSetType;
        [ComVisible(true)]
        public string AnnotationFieldSetType
        {
            [ComVisible(true)]
            get { return _AnnotationFieldSetType; }
            [ComVisible(true)]
            set { _AnnotationFieldSetType = value; }
        }

        private string _Name = "";
        /// <summary>
        /// True unless some property name defined in the current field set has a stored value that
        /// IsPropertyValueEmpty does not report as empty. Stored values under Guids outside the
        /// field set are ignored.
        /// </summary>
        [ComVisible(true)]
        public bool IsEmpty
        {
            [ComVisible(true)]
            get
            {
                foreach (PropertyName propertyName in EffectivePropertyKey.PropertyNames)
                {
                    if (_Values.ContainsKey(propertyName.PropertyNameId)
                        && !IsPropertyEmpty(propertyName.PropertyNameId))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Only "DiagramObject" and "PageFragment" select a field set. Any other value, including
        /// null, falls through to default and yields null.
        /// </summary>
        [ComVisible(true)]
        public DocumentPropertyKey EffectivePropertyKey
        {
            [ComVisible(true)]
            get
            {
                switch (AnnotationFieldSetType)
                {
                    case "DiagramObject":
                        return ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;
                    case "PageFragment":
                        return ParentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
                    default:
                        return null;
                }
            }
        }

        [ComVisible(true)]
        public bool IsPropertyEmpty(Guid propNameId)
        {
            if (!_Values.ContainsKey(propNameId))
            {
                return true;
            }
            object val = _Values[propNameId];
            return IsPropertyValueEmpty(val);
        }

        /// <summary>
        /// Only a null-or-empty string or an attributed string whose IsEmpty is true counts as
        /// empty. A null val matches neither pattern, so it returns false, and a whitespace-only
        /// string also counts as non-empty.
        /// </summary>
        [ComVisible(true)]
        public static bool IsPropertyValueEmpty(object val)
        {
            return ((val is string str) && string.IsNullOrEmpty(str))
                || ((val is AxAttributedString attString) && attString.IsEmpty());
        }

        [ComVisible(true)]
        public bool IsPropertyEmpty(string propName)
        {
            return IsPropertyEmpty(EffectivePropertyKey.GetPropertyName(propName).PropertyNameId);
        }

        public event EventHandler PropertyValueChanged;

        private void OnPropertyValueChanged(EventArgs e)
        {
            if (PropertyValueChanged != null)
            {
                PropertyValueChanged(this, e);
            }
        }

        internal void SetAnnotatedObject(PersistableObject obj)
        {
            _AnnotatedObject = obj;
        }

        /// <summary>
        /// Example: "Note 1" matches all 6 characters and passes. "Note-1" matches only "Note" (4
        /// of 6) and fails. "-x" gets an empty match at position 0 and fails. An empty name matches
        /// with length 0 and passes.
        /// </summary>
        [ComVisible(true)]
        public static bool IsValidName(string newName)
        {
            Match match = _ValidNameRegex.Match(newName);
            return (match.Length == newName.Length);
        }

        /// <summary>
        /// An undefined name throws DocumentPropertyException. A non-null value overwrites any
        /// earlier one and null removes the entry. The event fires in both cases, even when nothing
        /// changed.
        /// </summary>
        [ComVisible(true)]
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (!EffectivePropertyKey.IsPropertyDefined(propertyName))
            {
                throw new DocumentPropertyException("You cannot add a property value for a property name that has not been defined.");
            }
            PropertyName propName = EffectivePropertyKey.GetPropertyName(propertyName);
            if (propertyValue != null)
            {
                _Values[propName.PropertyNameId] = propertyValue;
            }
            else if (_Values.ContainsKey(propName.PropertyNameId))
            {
                _Values.Remove(propName.PropertyNameId);
            }
            OnPropertyValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Returns the default both for a name not defined in the field set and for a defined name
        /// with no stored value.
        /// </summary>
        [ComVisible(true)]
        public object GetPropertyValue(string propertyName)
        {
            if (EffectivePropertyKey.IsPropertyDefined(propertyName) && _Values != null)
            {
                PropertyName index = EffectivePropertyKey.GetPropertyName(propertyName);
                return ((!_Values.ContainsKey(index.PropertyNameId)) ? GetDefaultPropertyValue() : _Values[index.PropertyNameId]);
            }
            return GetDefaultPropertyValue();
        }

        /// <summary>
        /// The default is an empty string, or a fresh clone of DEFAULT_ANNOTATION when
        /// IsRichTextValue is set.
        /// </summary>
        private object GetDefaultPropertyValue()
        {
            return IsRichTextValue ? (object)DEFAULT_ANNOTATION.Clone() : "";
        }

        /// <summary>
        /// A string value is returned as is; any other value is cast to AxAttributedString and its
        /// PlainText is returned.
        /// </summary>
        [ComVisible(true)]
        public string GetPropertyTextValue(string propName)
        {
            object annVal = GetPropertyValue(propName);
            string str = annVal as string;
            if (!(annVal is string))
            {
                str = ((AxAttributedString)annVal).PlainText;
            }
            return str;
        }

        /// <summary>
        /// Same lookup as the name overload, but keyed directly by Guid.
        /// </summary>
        [ComVisible(true)]
        public object GetPropertyValue(Guid propertyNameId)
        {
            return EffectivePropertyKey.IsPropertyDefined(propertyNameId) && _Values != null
                ? !_Values.ContainsKey(propertyNameId) ? GetDefaultPropertyValue() : _Values[propertyNameId]
                : GetDefaultPropertyValue();
        }

        /// <summary>
        /// Returns null, so the value is left out of the save, when the Guid is no longer in the
        /// field set, the value is null, a string is blank after Trim, or an attributed string is
        /// empty. Otherwise it tags a TextBlock or RichTextBlock with the field name and data type.
        /// </summary>
        private TextBlock GetSaveValueForProperty(Guid propId)
        {
            PropertyName propName = EffectivePropertyKey.GetPropertyName(propId);
            if (propName == null) return null;
            DocumentDataType propType = EffectivePropertyKey.GetPropertyDataType(propName.Name);
            string valueKey = EffectivePropertyKey.GetPropertyName(propId).Name;
            object value = _Values[propId];
            if (value == null)
            {
                return null;
            }

            TextBlock saveValue;
            if (value is string)
            {
                string strValue = (string)value;
                if (strValue.Trim().Length == 0)
                {
                    return null;
                }
                saveValue = new TextBlock(strValue);
            }
            else
            {
                AxAttributedString strValue = (AxAttributedString)value;
                if (strValue.IsEmpty())
                {
                    return null;
                }
                saveValue = new RichTextBlock(strValue);
            }
            saveValue.Properties["type"] = "annotation-field-value";
            saveValue.Properties["annotation-field-name"] = valueKey;
            saveValue.Properties["annotation-type"] = propType.GetString();

            // For a diagram object, this records its name and id, the parent diagram's id when a
            // parent exists, and the panel name when that parent is a PanelDiagram.
            DiagramObject diagObj = _AnnotatedObject as DiagramObject;
            if (diagObj != null)
            {
                saveValue.Properties["diagram-object-label"] = diagObj.Name;
                saveValue.Properties["diagram-object-id"] = diagObj.UniqueIdentifier;

                Diagram parentDiag = diagObj.ParentDiagram;
                if (parentDiag != null)
                {
                    saveValue.Properties["parent-diagram-id"] = parentDiag.UniqueIdentifier;
                }

                PanelDiagram parentPanel = parentDiag as PanelDiagram;
                if (parentPanel != null)
                {
                    saveValue.Properties["parent-panel-name"] = parentPanel.Name;
                }
            }

            PageFragment pageNote = _AnnotatedObject as PageFragment;
            if (pageNote != null)
            {
                saveValue.Properties["page-note"] = "true";
            }

            return saveValue;
        }

        /// <summary>
        /// The values dictionary skips blank entries. The names dictionary lists every stored Guid
        /// still defined in the field set, even Guids whose value was skipped.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The rich-text flag is read back only when the saved version is 6.0 or later.
            AssociatedContext["rich-text-value"] = IsRichTextValue;
            AssociatedContext.SaveEntry("label", _Label);
            KeyedDictionary valDict = new KeyedDictionary();
            AssociatedContext.SaveEntry("property-name-id-to-value", valDict);
            foreach (Guid propId in _Values.Keys)
            {
                TextBlock valueSave = GetSaveValueForProperty(propId);

                if (valueSave != null)
                {
                    valDict.SaveEntry(propId.ToString(), valueSave.AssociatedDictionary);
                }
            }
            KeyedDictionary nameDict = new KeyedDictionary();
            AssociatedContext.SaveEntry("property-name-id-to-name-text", nameDict);
            // The saved names let LoadObjectData re-attach a value whose Guid has since left the
            // field set but whose name is still defined.
            foreach (Guid propId in _Values.Keys)
            {
                PropertyName propName = EffectivePropertyKey.GetPropertyName(propId);
                if (propName == null)
                {
                    continue;
                }
                string propValText = propName.Name;
                nameDict.SaveEntry(propId.ToString(), propValText);
            }
            AssociatedContext.SaveEntry("annotation-field-set-type", new Scalar(AnnotationFieldSetType));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            ObjectPersistenceContext context = AssociatedContext;
            // This is read first because every EffectivePropertyKey lookup below depends on it.
            AnnotationFieldSetType = (string)context["annotation-field-set-type"];
            // Versions before 6.0 have no stored flag, so it is inferred: page-fragment
            // annotations are treated as rich text and all others as plain.
            IsRichTextValue = ((context.SavedVersion < new Version(6, 0))
                    ? (AnnotationFieldSetType == "PageFragment")
                    : (bool)context["rich-text-value"]);
            _Label = (string)context["label"];

            Dictionary<Guid, object> tmpPropIdToValue = new Dictionary<Guid, object>();
            Dictionary<Guid, string> tmpPropIdToNameText = new Dictionary<Guid, string>();

            KeyedDictionary valDict = (KeyedDictionary)context.GetEntry("property-name-id-to-value");
            // Each key is a Scalar holding the Guid's string form.
            foreach (Keyable propId in valDict.Keys)
            {
                Guid idVal = new Guid(((Scalar)propId).Value.ToString());
                object loadedValue;
                // Packages saved before 4.3 store raw strings, which are wrapped in an
                // AxAttributedString when the annotation is rich text.
                if (context.PackageContext.SavedVersion < new Version(4, 3, 0, 0))
                {
                    string val = (string)valDict[propId];
                    loadedValue = IsRichTextValue ? new AxAttributedString(val) : (object)val;
                }
                else if (IsRichTextValue)
                {
                    // For package versions up to and including 6.0, rich values are rebuilt from
                    // the TextBlock's plain text, so formatting is not restored.
                    if (context.PackageContext.SavedVersion <= new Version(6, 0))
                    {
                        TextBlock block = new TextBlock((KeyedDictionary)valDict.GetEntry(propId));
                        loadedValue = new AxAttributedString(block.Text);
                    }
                    else
                    {
                        RichTextBlock propDictionary = new RichTextBlock((KeyedDictionary)valDict.GetEntry(propId));
                        loadedValue = propDictionary.AttributedString;
                    }
                }
                else
                {
                    TextBlock propDictionary = new TextBlock((KeyedDictionary)valDict.GetEntry(propId));
                    loadedValue = propDictionary.Text;
                }
                tmpPropIdToValue[idVal] = loadedValue;
            }

            KeyedDictionary nameDict = (KeyedDictionary)context["property-name-id-to-name-text"];
            foreach (Keyable propId in nameDict.Keys)
            {
                Guid idVal = new Guid((string)(Saveable)propId);
                string textVal = (string)nameDict[propId];
                tmpPropIdToNameText[idVal] = textVal;
            }

            // If the saved Guid is still defined, the value is stored under it, and plain strings
            // pass through ToSoftReturns. Otherwise the saved name is looked up, and if it is
            // defined, the value moves to that name's current Guid without conversion. A value
            // whose Guid and name are both unknown is dropped.
            foreach (Guid propId in tmpPropIdToValue.Keys)
            {
                PropertyName propName = EffectivePropertyKey.GetPropertyName(propId);
                if (propName != null)
                {
                    _Values[propName.PropertyNameId] = IsRichTextValue ? tmpPropIdToValue[propId] :
                        ((string)tmpPropIdToValue[propId]).ToSoftReturns();
                    continue;
                }
                // Every value Guid must also have an entry in the names dictionary, or this
                // indexer throws.
                string savedPropName = tmpPropIdToNameText[propId].ToString();
                if (EffectivePropertyKey.IsPropertyDefined(savedPropName))
                {
                    propName = EffectivePropertyKey.GetPropertyName(savedPropName);
                    _Values[propName.PropertyNameId] = tmpPropIdToValue[propId];
                }
            }
        }
    }
}
