/*
 * Keeps one annotation attached to a document object: named property values stored as strings,
 * checked against the property key of the annotated object, and saved to and loaded from the
 * document's persistence context. Set and get calls find the key through EffectivePropertyKey on
 * every access, so the annotated object must be set before any of them run. CommitObjectData
 * writes the label, the values indexed by property-name id, and the field set type. LoadObjectData
 * reads the label, the annotated object and the values back. Copy moves an annotation into another
 * document and keeps only the values the target key also defines. SetPropertyValue raises Changed.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal class Annotation : PersistableObject
    {
        private string _Name = "";
        private string _Label = "?";

        /// <summary>
        /// The object whose PropertyIdentifier selects the property key; an annotation built with
        /// the Guid constructor has none until LoadObjectData runs.
        /// </summary>
        private PersistableObject _AnnotatedObject;
        private string _AnnotationFieldSetType;

		/// <summary>
		/// Maps PropertyName objects, as returned by a property key, to their string values.
		/// </summary>
		private Hashtable _Values = new Hashtable();

        /// <summary>
        /// Filled only by CommitObjectData and cleared by LoadObjectData, so these maps hold the
        /// ids written since the last load.
        /// </summary>
        private SortedList _PropertyNameIdToNameText;
        private SortedList _PropertyNameIdToValue;

        public event EventHandler Changed;

        /// <summary>
        /// Lets IsValidName accept only spaces, letters, digits and underscores.
        /// </summary>
        private static Regex _ValidNameRegex = new Regex(
            "[ a-zA-Z_0-9]*",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private void OnChanged(EventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

		public Annotation(PersistableDocument doc, PersistableObject annotatedObject) : base(doc) 
		{
            _AnnotatedObject = annotatedObject;
		}

		public Annotation (PersistableDocument doc, Guid id) : base(doc, id)
        {
        }

        /// <summary>
        /// Makes a copy of this Annotation and all it's object references to
        /// the specified DocumentContext. 
        /// 
        /// In addition, the annotation object will reference a new object within
        /// that DocumentContext via a provided PersistableObject.
        /// </summary>
        /// <param name="newDoc"></param>
        /// <param name="pObj"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public virtual Annotation Copy(PersistableDocument newDoc, PersistableObject pObj)
        {
            // create a shallow copy of this annotation and its key/value pairs
            Annotation copy = CopyToDocument(newDoc) as Annotation;

            // The copy points at pObj, which must not be null, because EffectivePropertyKey reads
            // pObj's PropertyIdentifier.
            copy._AnnotatedObject = pObj;
            copy._Name = _Name;
            copy._Label = _Label;
            copy._Values = new Hashtable();

            DocumentPropertyKey pk = copy.EffectivePropertyKey;

            if (pk != null)
            {
                // Each value is read through this annotation's key and stored under the
                // PropertyName from the copy's key, and only when the copy's key defines that
                // name. Empty values are dropped.
                foreach (PropertyName pn in _Values.Keys)
                {
                    if (pk.IsPropertyDefined(pn.Name))
                    {
                        PropertyName afterCopypn = pk.GetPropertyName(pn.Name);
                        string value = this.GetPropertyValue(pn.Name);

                        if (value.Length > 0)
                            copy._Values[afterCopypn] = value;
                    }
                }
            }


            return copy;
        }

        [ComVisible(true)]
        public static bool IsValidName(string newName)
        {
            // The match begins at index 0 and runs over allowed characters, so it covers the whole
            // name only if every character is allowed. For example, "Ab 1" gives a match of length
            // 4, which equals 4, so the result is true. "A-b" stops after "A", giving 1 against 3,
            // so the result is false. An empty name gives 0 against 0, so the result is true.
            Match m = _ValidNameRegex.Match(newName);

            return (m.Length == newName.Length);
        }

        [ComVisible(true)]
        public string AnnotationFieldSetType
        {
            set { _AnnotationFieldSetType = value; }
        }


		[ComVisible(true)]
		public override void CommitObjectData()
		{
            AssociatedContext.SaveEntry("label", _Label);

            KeyedDictionary kd = new KeyedDictionary(AssociatedContext.DocumentContext);


            AssociatedContext.SaveEntry("values", kd);

            if (_PropertyNameIdToValue == null)
            {
                _PropertyNameIdToValue = new SortedList();
                _PropertyNameIdToNameText = new SortedList();
            }

            // Entries are overwritten by id and never removed, so ids from earlier commits since
            // the last load stay in the saved maps.
            foreach (PropertyName key in _Values.Keys)
            {
                _PropertyNameIdToValue[key.PropertyNameId] = _Values[key];
                _PropertyNameIdToNameText[key.PropertyNameId] = key.Name;
            }

            KeyedDictionary propertyNameIdToValue = new KeyedDictionary(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("property-name-id-to-value", propertyNameIdToValue);

            // SortedList returns its keys in Guid order, and each value is written out as its
            // ToString text.
            foreach (Guid id in _PropertyNameIdToValue.Keys)
                propertyNameIdToValue.SaveEntry(id.ToString(), _PropertyNameIdToValue[id].ToString());


            KeyedDictionary propertyNameIdToNameText = new KeyedDictionary(AssociatedContext.DocumentContext);
            AssociatedContext.SaveEntry("property-name-id-to-name-text", propertyNameIdToNameText);

            foreach (Guid id in _PropertyNameIdToNameText.Keys)
                propertyNameIdToNameText.SaveEntry(id.ToString(), _PropertyNameIdToNameText[id].ToString());

            // A DiagramObject target replaces whatever value the AnnotationFieldSetType setter
            // gave. Any other target saves the setter's value, which may be null.
            if (_AnnotatedObject is DiagramObject)
                _AnnotationFieldSetType = "DiagramObject";

            AssociatedContext.SaveEntry("annotation-field-set-type", new Scalar(_AnnotationFieldSetType, AssociatedContext.DocumentContext));

		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
            _PropertyNameIdToValue = new SortedList();
            _PropertyNameIdToNameText = new SortedList();

            // The name is read only from documents with a major version below 3. For example, a
            // 2.x document sets _Name, while a 3.x document leaves it as "".
            if (AssociatedContext.DocumentContext.DocumentVersion.Major < 3)
                _Name = ((Scalar)AssociatedContext.GetEntry("name")).Value.ToString();

            _Label = ((Scalar)AssociatedContext.GetEntry("label")).Value.ToString();

            _AnnotatedObject = ((ObjectReference)AssociatedContext.GetEntry("annotated-object")).ReferredObject;

            KeyedDictionary settings = (KeyedDictionary)AssociatedContext.GetEntry("values");

            // Each key in "values" is an ObjectReference to a PropertyName, and its entry is a
            // string Scalar. _Values is not cleared first, so loaded entries overwrite or add to
            // any existing ones.
            foreach (Keyable key in settings.Keys)
            {
                PropertyName pn = (PropertyName)((ObjectReference)key).ReferredObject;
                _Values[pn] = (string)((Scalar)settings.GetEntry(key)).Value;
            }
        }


        [ComVisible(true)]
        public string NameOld
        {
            get { return _Name; }
            set { _Name = value; }
        }

        [ComVisible(true)]
        public string LabelOld
        {
            get { return _Label; }
            set { _Label = value; }
        }


		[ComVisible(true)]
		public override string TypeName { get { return "Quaratia:Annotation"; } }

        [ComVisible(true)]
        public PersistableObject AnnotatedObject { get { return _AnnotatedObject; } }

        [ComVisible(true)]
        public bool IsEmpty
        {
            get
            {
                // Returns false at the first non-empty value. Values stored under names that the
                // current key doesn't list are ignored.
                foreach (PropertyName pn in EffectivePropertyKey.PropertyNames)
                {
                    string val = (string)_Values[pn];

                    if (val != null && val.Length > 0)
                        return false;
                }

                return true;
            }
        }

		[ComVisible(true)]
		public void SetPropertyValue(string propertyName, string propertyValue)
		{
			// make sure that the property name is defined
			if (!EffectivePropertyKey.IsPropertyDefined(propertyName))
				throw new DocumentPropertyException("You cannot add a property value for a property name that has not been defined."); 

			// make sure that the value has the properly type
			DocumentDataType dt = EffectivePropertyKey.GetPropertyDataType(propertyName);
			// Nothing is stored and Changed is not raised if either check throws.
			if (!DocumentData.DataIsOfType(propertyValue, dt))
				throw new DocumentPropertyException("The property value is not of the proper type.");

			PropertyName pn = EffectivePropertyKey.GetPropertyName(propertyName);
			_Values[pn] = propertyValue;

            OnChanged(EventArgs.Empty);
		}


		/// <summary>
		/// Checks and stores against the given key instead of EffectivePropertyKey.
		/// GetPropertyValue and IsEmpty still look values up through EffectivePropertyKey.
		/// </summary>
		[ComVisible(true)]
		public void SetPropertyValue(string propertyName, string propertyValue, DocumentPropertyKey pk)
		{
			// make sure that the property name is defined
			if (!pk.IsPropertyDefined(propertyName))
				throw new DocumentPropertyException("You cannot add a property value for a property name that has not been defined."); 

			// make sure that the value has the properly type
			DocumentDataType dt = pk.GetPropertyDataType(propertyName);
			if (!DocumentData.DataIsOfType(propertyValue, dt))
				throw new DocumentPropertyException("The property value is not of the proper type.");

			PropertyName pn = pk.GetPropertyName(propertyName);
			_Values[pn] = propertyValue;

            OnChanged(EventArgs.Empty);
        }

		[ComVisible(true)]
		public string GetPropertyValue(string propertyName)
		{
			// Never returns null. An undefined name, a missing table or an unset value all give
			// "".
			if (!EffectivePropertyKey.IsPropertyDefined(propertyName))
				return ""; 

            if (_Values != null)
            {
                PropertyName pn = EffectivePropertyKey.GetPropertyName(propertyName);

                string val = (string)_Values[pn];

                if (val == null)
                    val = "";

                return val;
            }
            else
            {
                return "";
            }
		}

        [ComVisible(true)]
		public DocumentPropertyKey EffectivePropertyKey
		{
			// Not cached: each access asks the containing document again, and it throws if there
			// is no annotated object.
			get { return ContainingDocument.GetPropertyKey(_AnnotatedObject.PropertyIdentifier); }
		}
	}
}
