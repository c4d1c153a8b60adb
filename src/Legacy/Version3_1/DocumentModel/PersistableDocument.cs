/*
 * Holds a diagram document's shared state: per-kind default styles, named custom styles, an
 * annotation per persisted object, property keys per identifier, a name and measurement units.
 * Most changes to these raise a matching event. A new document comes from the parameterless
 * constructor, which fills the default styles and annotates the document itself. A document built
 * with an id starts in the Loading state, gets its tables from LoadObjectData, and stays Loading
 * until FinishLoad raises FinishedLoading. ConvertFor35Stage1 builds the field sets and style
 * sheet that CommitObjectData writes out.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal abstract class PersistableDocument : PersistableObject
	{
        /// <summary>
        /// Keyed by the persisted object itself, so lookups use that object's own equality and hash
        /// code.
        /// </summary>
        private Hashtable _Annotations = new Hashtable();
        /// <summary>
        /// Keyed by property identifier strings such as "Quaratia::DiagramObject", with two colons.
        /// The style tables use a different key form with single colons.
        /// </summary>
        private Hashtable _PropertyKeyHash = new Hashtable();
        private bool _Loading;
        private DiagramUnits _MeasurementUnits = DiagramUnits.Pixels;
        /// <summary>
        /// Keyed by "Quaratia:DiagramObject:&lt;kind&gt;". A diagram object finds its entry through
        /// its TypeName.
        /// </summary>
        private Hashtable _DefaultStyles = new Hashtable();
        private Hashtable _CustomStyles = new Hashtable();
        private string _Name;

        /// <summary>
        /// Used when loading. No default styles are created here, so the style tables start empty
        /// and are filled only by LoadObjectData.
        /// </summary>
        protected PersistableDocument(Guid id) : base(null, id)
        {
            _Loading = true;
        }

        protected PersistableDocument() : this(true)
        {}

        /// <summary>
        /// With init false, the document starts with no default styles and no self-annotation.
        /// Loading is false in either case, so a later FinishLoad would throw.
        /// </summary>
        protected PersistableDocument(bool init) : base(null)
        {
            if (init)
            {
                InitDefaultStyles();
                Annotate(this);
            }
        }

        /// <summary>
        /// Later assignments win on a shared key. LoadObjectData and the CopyStyles method can
        /// replace these entries.
        /// </summary>
        private void InitDefaultStyles()
        {
            Style s;
            s = new Style(this);
            s.HorizontalAlignment = StringAlignment.Near;
            s.VerticalAlignment = StringAlignment.Center;
            _DefaultStyles["Quaratia:DiagramObject:Checkbox"] = s;

            s = new Style(this);
            s.FillColor = Color.White;
            s.HorizontalAlignment = StringAlignment.Near;
            s.VerticalAlignment = StringAlignment.Near;
            _DefaultStyles["Quaratia:DiagramObject:TextBox"] = s;

            s = new Style(this);
            s.HorizontalAlignment = StringAlignment.Center;
            s.VerticalAlignment = StringAlignment.Center;
            _DefaultStyles["Quaratia:DiagramObject:Button"] = s;

            s = new Style(this);
            _DefaultStyles["Quaratia:DiagramObject:ListBox"] = s;

            s = new Style(this);
            _DefaultStyles["Quaratia:DiagramObject:ComboBox"] = s;

            s = new Style(this);
            _DefaultStyles["Quaratia:DiagramObject:ImageBox"] = s;

            s = new Style(this);
            s.HorizontalAlignment = StringAlignment.Near;
            s.VerticalAlignment = StringAlignment.Center;
            _DefaultStyles["Quaratia:DiagramObject:RadioButton"] = s;

            s = new Style(this);
            s.VerticalAlignment = StringAlignment.Near;
            _DefaultStyles["Quaratia:DiagramObject:RichTextPanel"] = s;

            s = new Style(this);
            s.ForeColor = Color.Blue;
            s.Underline = true;
            _DefaultStyles["Quaratia:DiagramObject:Hyperlink"] = s;

            s = new Style(this);
            _DefaultStyles["Quaratia:DiagramObject:TextArea"] = s;

            s = new Style(this);
            s.BorderColor = Color.Black;
            s.BorderWidth = 1f;
            s.FillColor = Color.White;
            _DefaultStyles["Quaratia:DiagramObject:Rectangle"] = s;

            s = new Style(this);
            _DefaultStyles["Quaratia:DiagramObject:Reference"] = s;

            s = new Style(this);
            s.BorderColor = Color.Black;
            s.BorderWidth = 1.0f;
            _DefaultStyles["Quaratia:DiagramObject:Table"] = s;

            s = new Style(this);
            s.FillColor = Color.White;
            s.VerticalAlignment = StringAlignment.Near;
            _DefaultStyles["Quaratia:DiagramObject:TableCell"] = s;

            s = new Style(this);
            s.BorderWidth = 1.0f;
            s.BorderColor = Color.Black;
            _DefaultStyles["Quaratia:DiagramObject:HorizontalLine"] = s;

            s = new Style(this);
            s.BorderWidth = 1.0f;
            s.BorderColor = Color.Black;
            _DefaultStyles["Quaratia:DiagramObject:VerticalLine"] = s;
		
			s = new Style(this);
			_DefaultStyles["Quaratia:DiagramObject:ReferenceDiagramObject"] = s;
		}
        
        [ComVisible(true)]
        public Style GetDefaultStyle(string typeName)
        {
            // A kind with no entry gives null. The cast accepts null, so no exception is thrown.
            return (Style)_DefaultStyles[typeName];
        }

        [ComVisible(true)]
        public Style GetDefaultStyle(DiagramObject obj)
        {            
            return GetDefaultStyle(obj.TypeName);
        }

        [ComVisible(true)]
        public Style GetCustomStyle(string styleName)
        {
            // An unknown style name gives null rather than throwing.
            return (Style)_CustomStyles[styleName];
        }

        [ComVisible(true)]
        public Style[] CustomStyles
        {
            get
            {
                // A new array is built on each get, so changing its slots doesn't alter the table.
                // The order follows Hashtable enumeration, not insertion order.
                ArrayList a = new ArrayList(_CustomStyles.Values);
                return (Style[])a.ToArray(typeof(Style));
            }
        }

        [ComVisible(true)]
        public Style[] DefaultStyles
        {
            get
            {
                ArrayList a = new ArrayList(_DefaultStyles.Values);
                return (Style[])a.ToArray(typeof(Style));
            }
        }

        [ComVisible(true)]
        public bool IsValidCustomStyleName(string name, out string reason)
        {
            // Only duplicates are rejected. Any other name, including an empty one, passes with an
            // empty reason.
            if (_CustomStyles.ContainsKey(name))
            {
                reason = "That style name has already been used.";
                return false;
            }
            else
            {
                reason = "";
                return true;
            }
                
        }

        [ComVisible(true)]
        public void AddCustomStyle(string styleName, Style s)
        {
            // The name is set before Add. If Add throws on a duplicate key, the style keeps the
            // new name even though it was never stored. IsValidCustomStyleName lets callers detect
            // that case beforehand.
            s.Name = styleName;
            _CustomStyles.Add(styleName, s);
            OnCustomStylesAdded(new StyleEventArgs(s));
        }

        [ComVisible(true)]
        public void RemoveCustomStyle(string styleName)
        {
            // The style is fetched before removal so the event can carry it. An unknown name is
            // removed silently, and the event still fires.
            Style s = (Style)_CustomStyles[styleName];
            _CustomStyles.Remove(styleName);
            OnCustomStylesRemoved(new StyleEventArgs(s));
        }

        [ComVisible(true)]
        public string[] CustomStyleNames
        {
            get
            {
                string[] comparisons = new string[_CustomStyles.Count];
                int i = 0;
                // Names come out in Hashtable enumeration order, not in the order they were added.
                foreach (string comp in _CustomStyles.Keys)
                    comparisons[i++] = comp;

                return comparisons;
            }
        }

        [ComVisible(true)]
        public virtual string Name
        {
            get { return _Name; }
            set
            {
                // The event fires only when the value changes. While the current name is null,
                // every assignment raises NameChanged, even assigning null again.
                if (_Name == null || !_Name.Equals(value))
                {
                    _Name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        #region Events
        [method: ComVisible(true)]
        public event EventHandler NameChanged;
        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
            {
                NameChanged(this, e);
            }
        }

        [method: ComVisible(true)]
        public event EventHandler FinishedLoading;
        protected virtual void OnFinishedLoading(EventArgs e)
        {
            if (FinishedLoading != null)
            {
                FinishedLoading(this, e);
            }
        }

        [method: ComVisible(true)]
        public event AnnotationEventHandler AnnotationAdded;
        protected virtual void OnAnnotationAdded(AnnotationEventArgs e)
        {
            if (AnnotationAdded != null)
            {
                AnnotationAdded(this, e);
            }
        }

        [method: ComVisible(true)]
        public event AnnotationEventHandler AnnotationRemoved;
        protected virtual void OnAnnotationRemoved(AnnotationEventArgs e)
        {
            if (AnnotationRemoved != null)
            {
                AnnotationRemoved(this, e);
            }
        }

        [method: ComVisible(true)]
        public event MeasurementUnitsChangedEventHandler MeasurementUnitsChanged;
        protected virtual void OnMeasurementUnitsChanged(MeasurementUnitsChangedEventArgs e)
        {
            if (MeasurementUnitsChanged != null)
            {
                MeasurementUnitsChanged(this, e);
            }
        }

        [method: ComVisible(true)]
        public event StyleEventHandler CustomStylesAdded;
        protected virtual void OnCustomStylesAdded(StyleEventArgs e)
        {
            if (CustomStylesAdded != null)
            {
                CustomStylesAdded(this, e);
            }
        }

        [method: ComVisible(true)]
        public event StyleEventHandler CustomStylesRemoved;
        protected virtual void OnCustomStylesRemoved(StyleEventArgs e)
        {
            if (CustomStylesRemoved != null)
            {
                CustomStylesRemoved(this, e);
            }
        }
        #endregion

        #region Public Properties
        [ComVisible(true)]
        public DiagramUnits MeasurementUnits
        {
            get
            {
                return _MeasurementUnits;
            }
            set
            {
                // The previous units go into the event arguments so handlers can convert existing
                // measurements. The event fires even when the new value equals the old one.
                DiagramUnits oldUnits = _MeasurementUnits;
                _MeasurementUnits = value;
                OnMeasurementUnitsChanged(new MeasurementUnitsChangedEventArgs(oldUnits));
            }
        }

        [ComVisible(true)]
        public bool Loading
        {
            get
            {
                return _Loading;
            }
        }
        #endregion

        #region Public Methods

        [ComVisible(true)]
        public void FinishLoad()
        {
            // FinishLoad is valid only once per load. A second call, or a call on a document that
            // wasn't built for loading, throws.
            if (_Loading)
            {
                _Loading = false;
                // The RichTextPanel default is forced to Near before FinishedLoading fires.
                // Handlers therefore see that value whatever the file stored.
                Style s = (Style)_DefaultStyles["Quaratia:DiagramObject:RichTextPanel"];
                s.VerticalAlignment = StringAlignment.Near;
                OnFinishedLoading(EventArgs.Empty);
            }
            else
            {
                throw new Exception("FinishLoad called on a Document that is not loading");
            }
        }

        [ComVisible(true)]
        public Annotation Annotate(PersistableObject pObj)
        {
            // Annotating is idempotent. A second call for the same object returns the first
            // Annotation instead of replacing it.
            if (IsAnnotated(pObj))
            {
                return GetAnnotation(pObj);
            }
            else
            {
                Annotation a = new Annotation(this, pObj);
                AddAnnotation(pObj, a);
                return a;
            }
        }

        [ComVisible(true)]
        public void AddAnnotation(PersistableObject pObj, Annotation ann)
        {
            // The indexer replaces any annotation already held for the object, and AnnotationAdded
            // fires on replacement as well.
            _Annotations[pObj] = ann;
            OnAnnotationAdded(new AnnotationEventArgs(pObj));
        }

        [ComVisible(true)]
        public void RemoveAnnotation(PersistableObject pObj)
        {
            // The event is raised only when something was actually removed.
            if (_Annotations.ContainsKey(pObj))
            {
                _Annotations.Remove(pObj);
                OnAnnotationRemoved(new AnnotationEventArgs(pObj));
            }
        }

        [ComVisible(true)]
        public void CopyPropertyKeys(PersistableDocument newDoc)
        {
            foreach (string name in _PropertyKeyHash.Keys)
            {
                DocumentPropertyKey oldKey = (DocumentPropertyKey)this._PropertyKeyHash[name];
                // Keys that newDoc already holds are kept. Only identifiers it lacks get a copy
                // bound to newDoc.
                if (!newDoc._PropertyKeyHash.Contains(name))
                {
                    newDoc._PropertyKeyHash.Add(name, oldKey.Copy(newDoc));
                }
            }
        }

        [ComVisible(true)]
        public void CopyStyles(PersistableDocument newDoc)
        {
            // Unlike CopyPropertyKeys, this overwrites newDoc's entries that share a key. Entries
            // only newDoc has are left in place.
            foreach (string key in _DefaultStyles.Keys)
            {
                Style newStyle = ((Style)_DefaultStyles[key]).Copy(newDoc);
                newDoc._DefaultStyles[key] = newStyle;
            }

            foreach (string key in _CustomStyles.Keys)
            {
                Style newStyle = ((Style)_CustomStyles[key]).Copy(newDoc);
                newDoc._CustomStyles[key] = newStyle;
            }
        }
        #endregion

        #region Internal Methods
        [ComVisible(true)]
        public bool IsAnnotated(PersistableObject pObj)
        {
            return _Annotations.ContainsKey(pObj);
        }

        [ComVisible(true)]
        public Annotation GetAnnotation(PersistableObject pObj)
        {
            return (Annotation)_Annotations[pObj];
        }

        /// <summary>
        /// The key of a type's objects, named as their PropertyIdentifier is:
        /// "Quaratia::DiagramObject" for DiagramObject.
        /// </summary>
        [ComVisible(true)]
        public DocumentPropertyKey GetPropertyKey(Type type)
        {
            return GetPropertyKey("Quaratia::" + type.Name);
        }

        [ComVisible(true)]
        public DocumentPropertyKey GetPropertyKey(string propertyIdentifier)
        {
            // Keys are created on first request and cached. Every later request for the same
            // identifier returns that same instance.
            if (_PropertyKeyHash.ContainsKey(propertyIdentifier))
            {
                return (DocumentPropertyKey)_PropertyKeyHash[propertyIdentifier];
            }
            else
            {
                DocumentPropertyKey d = new DocumentPropertyKey(this, propertyIdentifier);
                _PropertyKeyHash.Add(propertyIdentifier, d);
                return d;
            }
        }
        #endregion

        #region 3.5 Conversions

        private AnnotationFieldSet _DiagramObjectAnnotationFieldSet = null;
        [ComVisible(true)]
        public AnnotationFieldSet DiagramObjectAnnotationFieldSet
        {
            get { return _DiagramObjectAnnotationFieldSet; }
        }
        private AnnotationFieldSet _PageFragmentAnnotationFieldSet = null;
        [ComVisible(true)]
        public AnnotationFieldSet PageFragmentAnnotationFieldSet
        {
            get { return _PageFragmentAnnotationFieldSet; }
        }
        private StyleSheet _StyleSheet = null;


        [ComVisible(true)]
        public void ConvertFor35Stage1()
        {
            _DiagramObjectAnnotationFieldSet = new AnnotationFieldSet(this);
            // The key is read straight from the table without calling GetPropertyKey. If
            // "Quaratia::DiagramObject" was never created or loaded, the field set gets null.
            _DiagramObjectAnnotationFieldSet.PropertyKey = 
                (DocumentPropertyKey)_PropertyKeyHash["Quaratia::DiagramObject"];

            _PageFragmentAnnotationFieldSet = new AnnotationFieldSet(this);
            // This reads the key back from the new field set and adds a "Default" text property to
            // it.
            DocumentPropertyKey dpk = this.PageFragmentAnnotationFieldSet.PropertyKey;
            dpk.AddProperty("Default", DocumentDataType.Text);

            // The style sheet takes both style tables as they stand at this call. Styles added
            // afterwards go only into this document's own tables.
            _StyleSheet = new StyleSheet(this);
            _StyleSheet.SetDefaultAndCustomStyles(_DefaultStyles, _CustomStyles);
        }
        #endregion

        #region Loading/Saving
        /// <summary>
        /// These fields are null until ConvertFor35Stage1 runs, so the references saved here point
        /// at whatever was built then. Annotations, property keys and the name are not written
        /// here.
        /// </summary>
        [ComVisible(true)]
        public override void CommitObjectData()
        {
			AssociatedContext.SaveEntry("diagram-object-annotation-field-set", new ObjectReference(_DiagramObjectAnnotationFieldSet, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("page-fragment-annotation-field-set", new ObjectReference(_PageFragmentAnnotationFieldSet, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("stylesheet", new ObjectReference(_StyleSheet, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("measurement-units", DiagramUnitsFunctions.GetString(_MeasurementUnits));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // Files older than 3.2 get two default styles adjusted after the whole load ends. A
            // handler is hooked on ContainingDocument for that purpose.
            if (AssociatedContext.DocumentContext.DocumentVersion < new Version(3, 2))
            {
                this.ContainingDocument.FinishedLoading += new EventHandler(ContainingDocument_FinishedLoading);
            }

            //annotations
            KeyedDictionary annotationDict = (KeyedDictionary)AssociatedContext.GetEntry("annotations");
            // Each entry maps a reference to the annotated object onto a reference to its
            // Annotation. Both are resolved to live objects before storing.
            Keyable[] keys = annotationDict.Keys;
            for(int i = 0; i < keys.Length; i++)
            {
                Keyable k = keys[i];
                ObjectReference key = k as ObjectReference;
                ObjectReference val = annotationDict.GetEntry(k) as ObjectReference;
                Annotation ann = (Annotation)val.ReferredObject;
                _Annotations[key.ReferredObject] = ann;
            }

            //property keys
            KeyedDictionary propertyKeyDict = (KeyedDictionary)AssociatedContext.GetEntry("property-keys");
            Keyable[] keys1 = propertyKeyDict.Keys;
            for(int i = 0; i < keys1.Length; i++)
            {
                Keyable k1 = keys1[i];
                // Property-key entries are keyed by a scalar holding the identifier string. Their
                // values are references to the key objects.
                string propName = (string)((Scalar)k1).Value;
                ObjectReference val1 = propertyKeyDict.GetEntry(k1) as ObjectReference;
                _PropertyKeyHash[propName] = val1.ReferredObject;
            }

            //if older than 3.1 add table, cell and line styles
            if (AssociatedContext.DocumentContext.DocumentVersion < new Version(3, 1))
            {
                // Files before 3.1 get table, cell and line defaults here. For a 3.0 file, the
                // default-styles entry read below still overrides these when it holds the same
                // key.
                Style s;
                s = new Style(this);
                s.BorderColor = Color.Black;
                s.BorderWidth = 1.0f;
                s.VerticalAlignment = StringAlignment.Near;
                _DefaultStyles["Quaratia:DiagramObject:Table"] = s;

                s = new Style(this);
                s.FillColor = Color.White;
                s.VerticalAlignment = StringAlignment.Near;
                _DefaultStyles["Quaratia:DiagramObject:TableCell"] = s;

                s = new Style(this);
                s.BorderWidth = 1.0f;
                s.BorderColor = Color.Black;
                _DefaultStyles["Quaratia:DiagramObject:HorizontalLine"] = s;

                s = new Style(this);
                s.BorderWidth = 1.0f;
                s.BorderColor = Color.Black;
                _DefaultStyles["Quaratia:DiagramObject:VerticalLine"] = s;
            }

			// These kinds are added for every file version. Files from version 3 on can replace
			// them through their stored default styles, which are read later.
			Style refStyle = new Style(this);
			_DefaultStyles["Quaratia:DiagramObject:ReferenceDiagramObject"] = refStyle;

            Style btnStyle = new Style(this);
            btnStyle.BorderColor = Color.Black;
            btnStyle.BorderWidth = 1f;
            btnStyle.HorizontalAlignment = StringAlignment.Center;
            btnStyle.FillColor = Color.White;
            _DefaultStyles["Quaratia:DiagramObject:ButtonShape"] = btnStyle;

            _DefaultStyles["Quaratia:DiagramObject:ImageMapRegion"] = new Style(this);

			Style iframeStyle = new Style(this);
			_DefaultStyles["Quaratia:DiagramObject:InlineFrame"] = iframeStyle;

			Style dynamicPanelStyle = new Style(this);
			_DefaultStyles["Quaratia:DiagramObject:DynamicPanel"] = dynamicPanelStyle;

            //if version 3 and above add name, custom styles and default styles
            if (AssociatedContext.DocumentContext.DocumentVersion.Major >= 3)
            {
                // From version 3 the file carries custom and default styles and a name. Stored
                // defaults are applied last, so they override any default set above. For example,
                // a stored Table entry replaces the one added for files before 3.1.
                KeyedDictionary customStyleDict = (KeyedDictionary)AssociatedContext.GetEntry("custom-styles");
                foreach (Keyable k in customStyleDict.Keys)
                {
                    Scalar s = (Scalar)k;
                    string key = (string)s.Value;
                    ObjectReference o = customStyleDict.GetEntry(k) as ObjectReference;
                    _CustomStyles[key] = o.ReferredObject;
                }

                KeyedDictionary defaultStyleDict = (KeyedDictionary)AssociatedContext.GetEntry("default-styles");
                foreach (Keyable k in defaultStyleDict.Keys)
                {
                    Scalar s = (Scalar)k;
                    string key = (string)s.Value;
                    ObjectReference o = defaultStyleDict.GetEntry(k) as ObjectReference;
                    Style style = (Style)o.ReferredObject;
                    _DefaultStyles[key] = style;
                }

                // Files before version 3 leave the name unset, so it stays null.
                _Name = (string)((Scalar)AssociatedContext.GetEntry("name")).Value;
            }

            Scalar units = (Scalar)AssociatedContext.GetEntry("measurement-units");
            // A file with no units entry falls back to Inches. New documents default to Pixels
            // instead.
            _MeasurementUnits = (units != null) ? DiagramUnitsFunctions.GetDiagramUnits(units.Value.ToString()) : DiagramUnits.Inches;
        }

        /// <summary>
        /// Runs once loading ends, after stored styles are in place, so it adjusts the loaded
        /// Rectangle and Hyperlink defaults.
        /// </summary>
        private void ContainingDocument_FinishedLoading(object sender, EventArgs e)
        {
            Style s = (Style)_DefaultStyles["Quaratia:DiagramObject:Rectangle"];
            s.HorizontalAlignment = StringAlignment.Center;

            s = (Style)_DefaultStyles["Quaratia:DiagramObject:Hyperlink"];
            s.VerticalAlignment = StringAlignment.Near;

            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in LoadObjectData. The adjustment therefore happens only once.
            this.ContainingDocument.FinishedLoading -= new EventHandler(ContainingDocument_FinishedLoading);
        }

        #endregion
	}
}
