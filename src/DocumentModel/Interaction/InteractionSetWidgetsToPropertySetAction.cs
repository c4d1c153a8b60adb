/*
 * Interaction action that gives each of several widgets, identified by diagram object paths, its
 * own selection change: set Selected, set NotSelected (shown as "Default"), or ToggleSelected. The
 * map is keyed with the comparer that DiagramObjectPath provides. Adding, changing or removing an
 * entry raises ActionChanged only when something really changes. Saving writes the map as one flat
 * ordered list of alternating path references and integer types. Loading reads those pairs into a
 * temporary list and moves them into the map only in OnLoadComplete, so LoadObjectData must run
 * before the load-complete step.
 */
using System;
using System.Collections.Generic;
using Quaratia.Linq;
using System.Linq;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;

namespace Quaratia.DocumentModel.Interaction
{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal class InteractionSetWidgetsToPropertySetAction : InteractionAction
    {
        /// <summary>
        /// The readonly field keeps one dictionary for the object's whole life. The map is changed
        /// in place, including through the IDictionary that the property exposes.
        /// </summary>
        private readonly Dictionary<DiagramObjectPath, StylePropertyValueSetActionType> _WidgetToPropertySetType =
            new Dictionary<DiagramObjectPath, StylePropertyValueSetActionType>(DiagramObjectPath.EqualityComparer);

        /// <summary>
        /// Holds the decoded pairs between LoadObjectData and OnLoadComplete. It stays null until a
        /// load happens.
        /// </summary>
        private List<KeyValuePair<DiagramObjectPath, StylePropertyValueSetActionType>>
            _TempLoadingWidgetToPropertySet;

        public InteractionSetWidgetsToPropertySetAction(PackageObject owner)
            : base(owner)
        {
        }

        public InteractionSetWidgetsToPropertySetAction(PackageObject owner, Guid id)
            : base(owner, id)
        {
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IDictionary<DiagramObjectPath, StylePropertyValueSetActionType> WidgetToPropertySetType
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return _WidgetToPropertySetType;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string Description
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return string.Format(Local.GetString("Set {0}"),
                                     WidgetToPropertSetText);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string WidgetToPropertSetText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Paths whose display name is the localized "Unidentified" are skipped. The others
                // are joined with a comma and a newline, for example "Button to Selected,\nLabel
                // to Default". When every path is skipped, or the map is empty, the placeholder
                // text is returned.
                if (_WidgetToPropertySetType.Count > 0)
                {
                    string displayname = "";
                    foreach (DiagramObjectPath dpp in _WidgetToPropertySetType.Keys)
                    {
                        string pathDisplayName = dpp.GetDiagramObjectPathDisplayName();
                        if (pathDisplayName != Local.GetString("Unidentified"))
                        {
                            if (displayname.Length > 0)
                                displayname += ",\n";
                            // The order follows the dictionary's key enumeration, not the order in
                            // which the widgets were added.
                            displayname += pathDisplayName + GetNormalOrSelectedText(dpp);
                        }
                    }
                    return displayname.Length > 0 ? displayname : Local.GetString("Widget to Selected State");
                }
                return Local.GetString("Widget to Selected State");
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetWidgetPathEditorText(DiagramObjectPath dpp)
        {
            return Local.GetString("Set ") + dpp.GetDiagramObjectPathDisplayName() +
                   string.Format(Local.GetString(" to {0}"), "<a>Selected State</a>");
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string GetNormalOrSelectedText(DiagramObjectPath path)
        {
            var partOfText = Local.GetString(" to ");
            // A path that is not in the map is described as " to Selected", which is the type
            // AddWidgetToPropertyValueSetAssociation would give it.
            if (!ContainsWidgetToPropertyValueSetAssociation(path))
                return partOfText + Local.GetString("Selected");
            StylePropertyValueSetActionType type = _WidgetToPropertySetType[path];
            switch (type)
            {
                case StylePropertyValueSetActionType.NotSelected:
                    return partOfText + Local.GetString("Default");
                case StylePropertyValueSetActionType.Selected:
                    return partOfText + Local.GetString("Selected");
                case StylePropertyValueSetActionType.ToggleSelected:
                    return partOfText + Local.GetString("Toggle Selected");
                // Enum values without a case give an empty suffix, so only the display name is
                // shown.
                default:
                    return "";
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public StylePropertyValueSetActionType GetPropertyValueSetType(DiagramObjectPath dpp)
        {
            // The dictionary indexer throws KeyNotFoundException for a path that has not been
            // added, so callers check ContainsWidgetToPropertyValueSetAssociation first.
            return _WidgetToPropertySetType[dpp];
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void SetWidgetToPropertyValueSetAssociation(DiagramObjectPath dpp, StylePropertyValueSetActionType type)
        {
            // The path must already be in the map, because reading the indexer throws for a
            // missing key. Writing the same type again raises no event.
            if (_WidgetToPropertySetType[dpp] != type)
            {
                _WidgetToPropertySetType[dpp] = type;
                OnActionChanged(EventArgs.Empty);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void AddWidgetToPropertyValueSetAssociation(DiagramObjectPath dpp)
        {
            if (!ContainsWidgetToPropertyValueSetAssociation(dpp))
            {
                // Newly added widgets start as Selected. Adding a path that is already present is
                // ignored and raises no event.
                _WidgetToPropertySetType[dpp] = StylePropertyValueSetActionType.Selected;
                OnActionChanged(EventArgs.Empty);
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ContainsWidgetToPropertyValueSetAssociation(DiagramObjectPath dpp)
        {
            // This is a linear scan with IsSameAs instead of a dictionary lookup. It is the
            // membership test that Add, Remove and GetNormalOrSelectedText rely on.
            foreach (DiagramObjectPath path in _WidgetToPropertySetType.Keys)
            {
                if (path.IsSameAs(dpp))
                {
                    return true;
                }
            }

            return false;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void RemoveWidgetToPropertyValueSet(DiagramObjectPath dpp)
        {
            if (ContainsWidgetToPropertyValueSetAssociation(dpp))
            {
                // The removal itself uses the dictionary's comparer to find the key that IsSameAs
                // matched above.
                _WidgetToPropertySetType.Remove(dpp);
                OnActionChanged(EventArgs.Empty);
            }
        }
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string EditorText
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return string.Format(Local.GetString("Set {0}"), "<a>Widget to Selected State</a>"); }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:InteractionSetWidgetsToPropertySetAction"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            // The list is attached to the context first and then filled. Each pair adds two
            // entries in a fixed order, path then type, which the loader reads back in steps of
            // two.
            OrderedList entry = new OrderedList();
            AssociatedContext.SaveEntry("widgetstopropertyvaluesets", entry);

            foreach (KeyValuePair<DiagramObjectPath, StylePropertyValueSetActionType> pair in _WidgetToPropertySetType)
            {
                entry.SaveEntry(new InternalObjectReference(pair.Key));
                // The type is stored as its integer value, so renumbering the enum would change
                // how saved files are read.
                entry.SaveEntry(new Scalar((int)pair.Value));
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            _TempLoadingWidgetToPropertySet =
                new List<KeyValuePair<DiagramObjectPath, StylePropertyValueSetActionType>>();

            // A missing entry leaves the temporary list empty, and the action loads with no
            // widgets.
            if (AssociatedContext.GetEntry("widgetstopropertyvaluesets") != null)
            {
                OrderedList entry = (OrderedList)AssociatedContext.GetEntry("widgetstopropertyvaluesets");
                Saveable[] propertyEntries = entry.ToArray();
                // Entries are read as path/type pairs. An odd count would make the type read one
                // past the end and throw.
                for (int i = 0; i < propertyEntries.Length; i += 2)
                {
                    var dpp = (DiagramObjectPath)((ObjectReference)propertyEntries.GetValue(i)).ReferredObject;
                    var type = (StylePropertyValueSetActionType)((Scalar)propertyEntries.GetValue(i + 1)).Value;
                    _TempLoadingWidgetToPropertySet.Add(new KeyValuePair<DiagramObjectPath, StylePropertyValueSetActionType>(dpp, type));
                }
            }
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            // Dictionary.Add throws ArgumentException when two loaded paths are equal under the
            // comparer. Entries are added to whatever the map already holds, without clearing it
            // first.
            foreach (KeyValuePair<DiagramObjectPath, StylePropertyValueSetActionType> keyValuePair in _TempLoadingWidgetToPropertySet)
                _WidgetToPropertySetType.Add(keyValuePair.Key, keyValuePair.Value);
            base.OnLoadComplete(e);
        }
    }
}
