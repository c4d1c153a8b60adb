/*
 * Holds the settings for generating an HTML prototype from a design document: fixed template and
 * resource paths under the application settings folder, a destination folder, display flags, a
 * link style and two lists of selectable fields. Each time one of the field lists is read through
 * its property, it is first matched against the document's current property keys by
 * InitializeFields. That method adds missing names as selected SelectObject entries and drops
 * entries whose names are no longer present or are repeated. CommitObjectData writes every setting
 * into the associated saving context, after the base data, as scalars and as ordered lists of
 * keyed dictionaries. LoadObjectData reads the same keys back in the same way, and keeps the two
 * saved lists as OrderedList objects in the temporary fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Xml.XPath;
using Quaratia.Legacy.Version3_1.DocumentModel.Interaction;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Generators
{
    /// <summary>
    /// Customized generator class for generator html prototypes.
    /// </summary>
    internal class HtmlPrototypeGeneratorConfiguration : GeneratorConfiguration
    {
        public HtmlPrototypeGeneratorConfiguration(PersistableDocument parentDocument) : base(parentDocument)
        { }

        public HtmlPrototypeGeneratorConfiguration(PersistableDocument parentDocument, Guid id)
            : base(parentDocument, id)
        { }

        /// <summary>
        /// The three template and resource paths are built from ApplicationFiles.SettingsPath when
        /// the object is created and are only exposed read-only; CommitObjectData does not save
        /// them.
        /// </summary>
        private string _FrameTemplatePath = ApplicationFiles.SettingsPath + "\\Prototype_Files\\FrameTemplate.html";
        private string _PrototypeTemplatePath = ApplicationFiles.SettingsPath + "\\Prototype_Files\\PrototypeTemplate.xml";
        private string _ResourcesFolder = ApplicationFiles.SettingsPath + "\\Prototype_Files\\Resources";

        [ComVisible(true)]
        public string PrototypeTemplatePath
        {
            [ComVisible(true)]
            get { return this._PrototypeTemplatePath; }
        }

        [ComVisible(true)]
        public string ResourcesFolder
        {
            [ComVisible(true)]
            get { return this._ResourcesFolder; }
        }

        [ComVisible(true)]
        public string FrameTemplatePath
        {
            [ComVisible(true)]
            get { return this._FrameTemplatePath; }
        }

        /// <summary>
        /// Starts empty for a new configuration, is written under "destination-folder" and is
        /// restored by a direct cast of the saved scalar value to string.
        /// </summary>
        private string _DestinationFolder = String.Empty;

        [ComVisible(true)]
        public string DestinationFolder
        {
            [ComVisible(true)]
            get { return this._DestinationFolder; }
            [ComVisible(true)]
            set { this._DestinationFolder = value; }
        }

        /// <summary>
        /// These defaults apply only until LoadObjectData overwrites them from saved data.
        /// </summary>
        private bool _ShowNotes = true;
        private bool _RichTextAsImage = false;

        [ComVisible(true)]
        public bool ShowNotes
        {
            [ComVisible(true)]
            get { return this._ShowNotes; }
            [ComVisible(true)]
            set { this._ShowNotes = value; }
        }

        /// <summary>
        /// Entries must be SelectObject instances, because InitializeFields casts each item and
        /// compares its TextValue.
        /// </summary>
        private ArrayList _NotesPropertyNameSelectObjects = new ArrayList();

        [ComVisible(true)]
        public ArrayList NotesPropertyNameSelectObjects
        {
            [ComVisible(true)]
            get
            {
                // Matching the list against the page fragment annotation fields before it is
                // returned means any read can add or remove entries, so callers get the same list
                // object, brought up to date.
                InitializeNotesPropertyNames();
                return _NotesPropertyNameSelectObjects;
            }
            [ComVisible(true)]
            set
            {
                _NotesPropertyNameSelectObjects = value;
            }
        }

        /// <summary>
        /// Holds SelectObject entries for the diagram object annotation fields plus the special
        /// "Label" entry.
        /// </summary>
        private ArrayList _ElementFields = new ArrayList();

        [ComVisible(true)]
        public ArrayList ElementFields
        {
            [ComVisible(true)]
            get
            {
                // Reconciles the list with the diagram object annotation keys and the "Label"
                // special field before returning it.
                InitializeElementFields();
                return _ElementFields;
            }
            [ComVisible(true)]
            set { _ElementFields = value; }
        }

        private bool _ShowAnnotations = true;
        private bool _UseLabels = true;

        [ComVisible(true)]
        public bool ShowAnnotations
        {
            [ComVisible(true)]
            get { return this._ShowAnnotations; }
            [ComVisible(true)]
            set { this._ShowAnnotations = value; }
        }

        [ComVisible(true)]
        public bool UseLabels
        {
            [ComVisible(true)]
            get { return this._UseLabels; }
            [ComVisible(true)]
            set { this._UseLabels = value; }
        }

        private PrototypeLinkStyle _LinkStyle = PrototypeLinkStyle.DisplayMultipleTargetsOnly;

        [ComVisible(true)]
        public PrototypeLinkStyle LinkStyle
        {
            [ComVisible(true)]
            get { return _LinkStyle; }
            [ComVisible(true)]
            set { _LinkStyle = value; }
        }

        [ComVisible(true)]
        public bool RichTextAsImage
        {
            [ComVisible(true)]
            get { return this._RichTextAsImage; }
            [ComVisible(true)]
            set { this._RichTextAsImage = value; }
        }

        [ComVisible(true)]
        public DesignDocument CurrentDocument
        {
            [ComVisible(true)]
            get
            {
                // The cast throws InvalidCastException when the containing document is not a
                // DesignDocument, and InitializeNotesPropertyNames relies on it.
                return (DesignDocument)ContainingDocument;
            }
        }

        /// <summary>
        /// Set by LoadObjectData to the ordered lists read from the "notes-property-names" and
        /// "annotation-property-names" entries.
        /// </summary>
        private Saving.OrderedList _TempSavingNotesPropertyNames;
        private Saving.OrderedList _TempSavingElementFields;

        private void InitializeElementFields()
        {
            DocumentPropertyKey diagramObjectKey = ContainingDocument.DiagramObjectAnnotationFieldSet.PropertyKey;

            // "Label" is passed as a special field, so it goes ahead of the property key names and
            // is stored as a plain string rather than a property name.
            this.InitializeFields(this._ElementFields, diagramObjectKey, new string[] { "Label" });
        }

        private void InitializeNotesPropertyNames()
        {
            DocumentPropertyKey pageKey = CurrentDocument.PageFragmentAnnotationFieldSet.PropertyKey;
            // No special fields, so the notes list is matched only against the page fragment
            // property key names.
            this.InitializeFields(this._NotesPropertyNameSelectObjects, pageKey, new string[] { });
        }

        /// <summary>
        /// Initializes the fields used for display.
        /// All objects regardless of type will be represented as an entry in that list.
        /// Initializes the first time it is gotten after deserialization.
        /// </summary>
        private void InitializeFields(ArrayList fieldsArrayList, DocumentPropertyKey propertyKey, string[] specialFields)
        {
            // This method takes into consideration the following:
            //      a) Object links may get added or removed from the document. The behavior should be that our saved notes get updated with the following scheme:
            //          1) If our saved notes contains links no longer contained in the document, they should be removed
            //          2) If the document has links unique from the ones our notes contains, they should be added to the list.
            // Build the combined link string array
            int length = specialFields.Length;
            // The combined array puts the special fields first and then the key names, e.g.
            // specialFields {"Label"} and KeyNames {"A","B"} give {"Label","A","B"}, with indexes
            // below length marking special fields.
            string[] fields = new string[propertyKey.KeyNames.Length + length];

            for (int i = 0; i < length; i++)
            {
                fields[i] = specialFields[i];
            }
            for (int j = length; j < fields.Length; j++)
            {
                fields[j] = propertyKey.KeyNames[j - length];
            }

            // Add the ones we don't already have.
            for (int i = 0; i < fields.Length; i++)
            {
                // The add pass runs before the delete pass, so entries that already exist keep
                // their object and selected state, and only new names are appended at the end.
                string myString = fields[i];
                bool b_containsString = false;
                foreach (SelectObject mySelectObject in fieldsArrayList)
                {
                    // Names are compared with case-sensitive string equality on TextValue, so
                    // entries that differ only in case count as different.
                    if (mySelectObject.TextValue.Equals(myString))
                    {
                        b_containsString = true;
                        break;
                    }
                }

                // New special fields wrap the raw string; new property entries wrap the object
                // returned by propertyKey.GetPropertyName, and both start selected.
                if (b_containsString == false)
                {
                    // The property isn't contained so we need to add it as a full select object
                    if (i < length)
                    {
                        // It is a special field, so just use a string
                        fieldsArrayList.Add(new SelectObject(
                            ContainingDocument,
                            myString,
                            true));
                    }
                    else
                    {
                        // It is an actual property, full select object.
                        fieldsArrayList.Add(new SelectObject(
                            ContainingDocument,
                            propertyKey.GetPropertyName(myString),
                            true));
                    }
                }
            }

            // Delete the ones we have extra
            do
            {
                // The loop walks backwards so that RemoveAt(i) only shifts entries that have
                // already been visited.
                for (int i = fieldsArrayList.Count - 1; i >= 0; i--)
                {
                    SelectObject propertySelectObject = (SelectObject)fieldsArrayList[i];

                    string fullPropertyName = propertySelectObject.TextValue;
                    // Check whether the values actually exist in our fields, if it doesn't then remove it
                    bool b_containsString = false;
                    foreach (string s in fields)
                    {
                        if (s.Equals(fullPropertyName))
                        {
                            b_containsString = true;
                            break;
                        }
                    }
                    // For a known name, the entry is kept only if no earlier entry has the same
                    // text, so the first occurrence survives, e.g. {A, B, A} becomes {A, B}.
                    if (b_containsString == true)
                    {
                        // A later entry repeating an earlier name is removed as well
                        for (int k = 0; k < i; k++)
                        {
                            if (fullPropertyName.Equals(((SelectObject)fieldsArrayList[k]).TextValue))
                            {
                                b_containsString = false;
                                break;
                            }
                        }
                    }
                    // This removes an entry whose name is no longer among the combined fields, or
                    // that repeats an earlier entry's name.
                    if (b_containsString == false)
                    {
                        // The property doesn't exist anymore so remove it from our list
                        fieldsArrayList.RemoveAt(i);
                    }
                }
            }
            while (fields.Length < fieldsArrayList.Count);
        }

        [ComVisible(true)]
        public override string TypeName
        {
            [ComVisible(true)]
            get { return "Quaratia:HtmlPrototypeGeneratorConfiguration"; }
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            // The base data is committed first, before this class adds its own entries to the same
            // context.
            base.CommitObjectData();

            this.AssociatedContext.SaveEntry("destination-folder", new Scalar(this._DestinationFolder, this.AssociatedContext.DocumentContext));
            // Booleans are stored as bool.ToString() text, i.e. "True" or "False".
            this.AssociatedContext.SaveEntry("show-notes", new Scalar(this._ShowNotes.ToString(), this.AssociatedContext.DocumentContext));

            // Notes Selected Values
            Saving.OrderedList notesPropertyNamesList = new Saving.OrderedList(AssociatedContext.DocumentContext);
            // The ordered list is registered in the context first and then filled, with one keyed
            // dictionary per entry.
            AssociatedContext.SaveEntry("notes-property-names", notesPropertyNamesList);
            // This iterates the backing field, not the property, so no reconciliation happens
            // here; the list is saved as it stood after its last read or set.
            foreach (SelectObject selectObject in this._NotesPropertyNameSelectObjects)
            {
                Saving.KeyedDictionary keyedDictionary = new Saving.KeyedDictionary(AssociatedContext.DocumentContext);
                notesPropertyNamesList.SaveEntry(keyedDictionary);

                // PropertyName objects are saved by their id; any other object, such as the
                // "Label" string, is saved by its ToString text.
                if (selectObject.Object is PropertyName)
                {
                    keyedDictionary.SaveEntry("element-type", "PropertyNameId");
                    keyedDictionary.SaveEntry("property-name-id", ((PropertyName)selectObject.Object).PropertyNameId.ToString());
                }
                else
                {
                    // It isn't, so just save it as a string
                    keyedDictionary.SaveEntry("element-type", "String");
                    keyedDictionary.SaveEntry("element-string", selectObject.Object.ToString());
                }
                // Every entry, whatever its element type, also records its selected flag as "True"
                // or "False".
                keyedDictionary.SaveEntry("selected", selectObject.Selected.ToString());
            }

            this.AssociatedContext.SaveEntry("show-annotations", new Scalar(this._ShowAnnotations.ToString(), this.AssociatedContext.DocumentContext));
            this.AssociatedContext.SaveEntry("use-labels", new Scalar(this._UseLabels.ToString(), this.AssociatedContext.DocumentContext));

            // Properties Selected Values
            Saving.OrderedList propertiesList = new Saving.OrderedList(AssociatedContext.DocumentContext);
            // The element fields use the same per-entry layout as the notes list, under the
            // "annotation-property-names" key.
            AssociatedContext.SaveEntry("annotation-property-names", propertiesList);
            foreach (SelectObject selectObject in this._ElementFields)
            {
                Saving.KeyedDictionary keyedDictionary = new Saving.KeyedDictionary(AssociatedContext.DocumentContext);
                propertiesList.SaveEntry(keyedDictionary);

                if (selectObject.Object is PropertyName)
                {
                    keyedDictionary.SaveEntry("element-type", "PropertyNameId");
                    keyedDictionary.SaveEntry("property-name-id", ((PropertyName)selectObject.Object).PropertyNameId.ToString());
                }
                else
                {
                    // It isn't, so just save it as a string
                    keyedDictionary.SaveEntry("element-type", "String");
                    keyedDictionary.SaveEntry("element-string", selectObject.Object.ToString());
                }
                keyedDictionary.SaveEntry("selected", selectObject.Selected.ToString());
            }

            // The link style is saved as text through PrototypeLinkStyleFunctions.GetString and
            // read back with GetPrototypeLinkStyle.
            AssociatedContext.SaveEntry("link-style", new Scalar(PrototypeLinkStyleFunctions.GetString(_LinkStyle), AssociatedContext.DocumentContext));
            AssociatedContext.SaveEntry("text-as-image", new Scalar(this._RichTextAsImage.ToString(), AssociatedContext.DocumentContext));
        }

        [ComVisible(true)]
        public override void LoadObjectData()
        {
            // The base data is loaded first, mirroring the order in CommitObjectData.
            base.LoadObjectData();

            // Direct casts are used, so an entry that is not a Scalar, or a value that is not a
            // string, throws InvalidCastException.
            this._DestinationFolder = (string)((Scalar)AssociatedContext.GetEntry("destination-folder")).Value;
            // Boolean.Parse throws on any text other than a true or false value, unlike the flags
            // below.
            this._ShowNotes = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("show-notes")).Value.ToString());

            // Notes selected values
            this._TempSavingNotesPropertyNames = (Saving.OrderedList)AssociatedContext.GetEntry("notes-property-names");

            // These flags compare against the exact text "False", so any other saved value,
            // including "false", loads as true.
            this._ShowAnnotations = !((Scalar)AssociatedContext.GetEntry("show-annotations")).Value.Equals("False");
            this._UseLabels = !((Scalar)AssociatedContext.GetEntry("use-labels")).Value.Equals("False");

            // Properties selected values
            this._TempSavingElementFields = (Saving.OrderedList)AssociatedContext.GetEntry("annotation-property-names");

            this._LinkStyle = PrototypeLinkStyleFunctions.GetPrototypeLinkStyle((string)((Scalar)AssociatedContext.GetEntry("link-style")).Value);
            this._RichTextAsImage = !((Scalar)AssociatedContext.GetEntry("text-as-image")).Value.Equals("False");
        }
    }
}
