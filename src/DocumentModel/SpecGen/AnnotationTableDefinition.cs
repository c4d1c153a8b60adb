/*
 * Holds the settings for one generated annotation table: a header, several layout and filter
 * flags, a selectable column list and a list of filters. The Filter* properties read and write
 * only the first filter in the list. The Columns getter rebuilds its list through
 * GeneratorSpecOptions.InitializeFields, with fixed leading and trailing special fields.
 * CommitObjectData writes every setting into AssociatedContext as keyed entries, and
 * LoadObjectData reads them back. Loading leaves the raw column list and any PropertyNameId-based
 * filter fields in the TempSaving* properties until FinishExternalLoad sets them to null.
 * FilterInfo is the mutable field, comparator and value triple behind each filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quaratia.DocumentModel.Saving;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel.SpecGen
{
    /// <summary>
    /// A persistable table definition; its identity comes from the PackageObject base, and TypeName
    /// below is the type tag it is saved under.
    /// </summary>
    public class AnnotationTableDefinition : PersistableObject
    {
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static IEnumerable<string> ComparitorNames
        {
            get
            {
                var list = new List<string>();
                // Casts the integers 0 through 5 to FilterComparitor, so the list always has six
                // entries in integer order; any of those integers that matches no case below adds
                // an empty string rather than being skipped.
                for (int i = 0; i <= 5; i++)
                {
                    list.Add(GetFriendlyComparitorName((FilterComparitor)i));
                }
                return list;
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static string GetFriendlyComparitorName(FilterComparitor comp)
        {
            // Each comparator maps to a localized display string; a value with no case falls to
            // the default and yields an empty string.
            switch (comp)
            {
                case FilterComparitor.Equals:
                    return International.Local.GetString("equals");
                case FilterComparitor.DoesNotEqual:
                    return International.Local.GetString("does not equal");
                case FilterComparitor.Contains:
                    return International.Local.GetString("contains");
                case FilterComparitor.DoesNotContain:
                    return International.Local.GetString("does not contain");
                case FilterComparitor.IsOneOf:
                    return International.Local.GetString("is one of");
                case FilterComparitor.IsNotOneOf:
                    return International.Local.GetString("is not one of");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Column entries wrap either a PropertyName or a special-field friendly name (a string);
        /// CommitObjectData branches on which one it holds.
        /// </summary>
        private List<SelectObject> _Columns = new List<SelectObject>();
        /// <summary>
        /// The Filter* properties index element 0, so this list must hold at least one entry before
        /// they are used.
        /// </summary>
        private List<FilterInfo> _Filters = new List<FilterInfo>();

        /// <summary>
        /// Constructor for a new definition: besides the defaults, it seeds one blank Equals filter
        /// so the Filter* properties have an entry to index.
        /// </summary>
        public AnnotationTableDefinition(PackageObject owner)
            : base(owner)
        {
            // A TableIndex of -1 makes IsFirstTable false until a real position is assigned.
            TableIndex = -1;
            Header = International.Local.GetString("Widget Table");
            IncludeHeader = true;
            RemoveEmptyRows = false;
            RemoveEmptyColumns = true;
            OnlyWidgetsWithFootnotes = true;
            ApplyCustomFilter = false;
            FilterForAny = false;
            _Filters.Add(new FilterInfo("", FilterComparitor.Equals, ""));
        }

        /// <summary>
        /// Constructor used with an existing id: it sets the same defaults but adds no filter, so
        /// _Filters stays empty until LoadObjectData adds entries.
        /// </summary>
        public AnnotationTableDefinition(PackageObject owner, Guid id)
            : base(owner, id) 
        {
            TableIndex = -1;
            Header = International.Local.GetString("Widget Table");
            IncludeHeader = true;
            RemoveEmptyRows = false;
            RemoveEmptyColumns = true;
            OnlyWidgetsWithFootnotes = true;
            ApplyCustomFilter = false;
            FilterForAny = false;
        }

        private string _Header;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Header
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Header; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Header = value; }
        }

        private bool _IncludeHeader;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IncludeHeader
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _IncludeHeader; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _IncludeHeader = value; }
        }

        private bool _RemoveEmptyColumns;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool RemoveEmptyColumns
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _RemoveEmptyColumns; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _RemoveEmptyColumns = value; }
        }

        private bool _RemoveEmptyRows;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool RemoveEmptyRows
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _RemoveEmptyRows; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _RemoveEmptyRows = value; }
        }

        private bool _OnlyWidgetsWithFootnotes;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool OnlyWidgetsWithFootnotes
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _OnlyWidgetsWithFootnotes; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _OnlyWidgetsWithFootnotes = value; }
        }

        private bool _ApplyCustomFilter;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool ApplyCustomFilter
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _ApplyCustomFilter; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _ApplyCustomFilter = value; }
        }

        private bool _FilterForAny;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool FilterForAny
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _FilterForAny; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _FilterForAny = value; }
        }

        /// <summary>
        /// Exposes only the first filter's field; any further filters added by LoadObjectData are
        /// reachable only through _Filters.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public object FilterField
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Filters[0].Field; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Filters[0].Field = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string FilterFieldName
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get 
            {
                // FilterInfo.Field returns "" in place of null, so ToString below always has an
                // object to call on.
                var val = _Filters[0].Field;
                if (val is PropertyName)
                    return ((PropertyName)val).Name;
                else
                    return val.ToString();
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public FilterComparitor FilterComparitor
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Filters[0].Comparitor; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Filters[0].Comparitor = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string FilterValue
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Filters[0].Value; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Filters[0].Value = value; }
        }

        /// <summary>
        /// This is the property names, but they're packaged too nicely to directly use as the property names.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<SelectObject> Columns
        {
            // Every read re-runs InitializeAnnotationPropertyNames, which can change _Columns in
            // place before the list is returned.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { InitializeAnnotationPropertyNames(); return _Columns; }
            // Copies the incoming sequence, so later changes to the caller's list do not reach
            // this definition.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Columns = new List<SelectObject>(value); }
        }

        private void InitializeAnnotationPropertyNames()
        {
            // The column set is driven by the parent document's annotation field set key;
            // ParentDocument must be available whenever Columns is read.
            DocumentPropertyKey key = ParentDocument.DiagramObjectAnnotationFieldSet.PropertyKey;

            GeneratorSpecOptions.InitializeFields(_Columns, key,
                PreSpecialFields, TailSpecialFields, Owner);
        }
        
        /// <summary>
        /// The fields that will always be at the front of the list, in (usually determinisitic) order they should appear
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<AnnotationTableSpecialField> PreSpecialFields
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Returns a new array on each call, in the order Footnote, Label, Interactions.
                return new AnnotationTableSpecialField[]
                {
                    AnnotationTableSpecialField.Footnote,
                    AnnotationTableSpecialField.Label,
                    AnnotationTableSpecialField.Interactions
                };
            }
        }
        
        /// <summary>
        /// The fields that will always be at the back of the list, in (usually determinisitic) order they should appear
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public IEnumerable<AnnotationTableSpecialField> TailSpecialFields
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                // Also a new array on each call, in the order WidgetText, WidgetTooltip,
                // ListOptions.
                return new AnnotationTableSpecialField[]
                {
                    AnnotationTableSpecialField.WidgetText,
                    AnnotationTableSpecialField.WidgetTooltip,
                    AnnotationTableSpecialField.ListOptions
                };
            }
        }

        private int _TableIndex;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int TableIndex
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _TableIndex; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _TableIndex = value; }
        }

        private int _TableCount;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public int TableCount
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _TableCount; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _TableCount = value; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsFirstTable
        {
            // With the default TableIndex of -1 this is false.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return TableIndex == 0; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsLastTable
        {
            // For example, index 2 of a count of 3 gives true; a fresh object (index -1, count 0)
            // also gives true, because -1 equals 0 - 1.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return TableIndex == TableCount - 1; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool IsOnlyTable
        {
            // Both conditions are needed; index 0 alone is also true for the first of several
            // tables.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return TableIndex == 0 && TableCount == 1; }
        }
        
        #region implement PersistableObject

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override string TypeName
        {
            // The constant tag this type is saved under.
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return "Quaratia:SpecGen:AnnotationTableDefinition"; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void CommitObjectData()
        {
            // save table index
            AssociatedContext.SaveEntry("table-index", new Scalar(TableIndex));

            // save table count
            AssociatedContext.SaveEntry("table-count", new Scalar(TableCount));

            // save export name
            AssociatedContext.SaveEntry("header", new Scalar(Header));

            // save column names
            var ol = new OrderedList();
            foreach (var im in _Columns)
                ol.SaveEntry(new InternalObjectReference(im));

            OrderedList nsol = new OrderedList();
            AssociatedContext.SaveEntry("columns", nsol);
            // Each column becomes a dictionary holding element-type, then either property-name-id
            // or element-string, then selected, which is written as the bool's ToString text.
            foreach (SelectObject so in _Columns)
            {
                KeyedDictionary cd = new KeyedDictionary();
                nsol.SaveEntry(cd);
                // A PropertyName is saved by its id, not its name.
                if (so.Object is PropertyName)
                {
                    cd.SaveEntry("element-type", "PropertyNameId");
                    cd.SaveEntry("property-name-id", ((PropertyName)so.Object).PropertyNameId.ToString());
                }
                else
                {
                    cd["element-type"] = "String";
                    // Any other column object is cast to string and treated as a special field's
                    // friendly name. It is turned into its enum, then into the legacy name that is
                    // actually stored.
                    cd["element-string"] = AnnotationTableSpecialFieldFunctions.GetLegacyName(AnnotationTableSpecialFieldFunctions.GetEnumFromFriendlyName((string)so.Object));
                }
                cd.SaveEntry("selected", so.Selected.ToString());
            }

            // The flags are stored as bool ToString text ("True"/"False"), which Boolean.Parse
            // reads back in LoadObjectData.
            AssociatedContext.SaveEntry("include-header", new Scalar(IncludeHeader.ToString()));
            AssociatedContext.SaveEntry("remove-empty-columns", new Scalar(RemoveEmptyColumns.ToString()));
            AssociatedContext.SaveEntry("remove-empty-rows", new Scalar(RemoveEmptyRows.ToString()));
            AssociatedContext.SaveEntry("only-widgets-with-footnotes", new Scalar(OnlyWidgetsWithFootnotes.ToString()));
            AssociatedContext.SaveEntry("apply-custom-filter", new Scalar(ApplyCustomFilter.ToString()));
            AssociatedContext.SaveEntry("filter-for-any", new Scalar(FilterForAny.ToString()));

            OrderedList filterinfos = new OrderedList();
            AssociatedContext.SaveEntry("filterinfos", filterinfos);
            // Every filter writes exactly four scalars in a fixed order: a type tag, the field,
            // the comparator and the value. LoadObjectData relies on this stride of four.
            foreach (FilterInfo fi in _Filters)
            {
                if (fi.Field is PropertyName)
                {
                    // The tag "PropertyNameId" tells the loader to put the id into
                    // TempSavingFieldValues instead of into the filter's field.
                    filterinfos.SaveEntry(new Scalar("PropertyNameId"));
                    filterinfos.SaveEntry(new Scalar(((PropertyName)fi.Field).PropertyNameId.ToString()));
                }
                else
                {
                    filterinfos.SaveEntry(new Scalar("String"));
                    filterinfos.SaveEntry(new Scalar(fi.Field.ToString()));
                }
                // The comparator is stored as its integer value, and the loader casts it back the
                // same way.
                filterinfos.SaveEntry(new Scalar((int)fi.Comparitor));
                filterinfos.SaveEntry(new Scalar(fi.Value));
            }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public void FinishExternalLoad()
        {
            // Drops the temporary load state; after this, TempSavingColumns and
            // TempSavingFieldValues return null.
            _TempSavingColumns = null;
            _TempSavingFieldValues = null;
        }

        /// <summary>
        /// Holds the raw "columns" entry read by LoadObjectData; _Columns itself is not filled from
        /// it in this class.
        /// </summary>
        private OrderedList _TempSavingColumns;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public OrderedList TempSavingColumns
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _TempSavingColumns; }
        }

        // this is used by the filters for a PropertyNameId saving scheme
        private List<AxPair<int, string>> _TempSavingFieldValues;
        /// <summary>
        /// Each pair holds a filter's position in _Filters and the PropertyNameId string saved for
        /// it; that filter's field itself was loaded as null.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public List<AxPair<int, string>> TempSavingFieldValues
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _TempSavingFieldValues; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void LoadObjectData()
        {
            // load table index
            TableIndex = (int)((Scalar)AssociatedContext.GetEntry("table-index")).Value;

            // load table count
            TableCount = (int)((Scalar)AssociatedContext.GetEntry("table-count")).Value;

            // load header
            Header = (string)((Scalar)AssociatedContext.GetEntry("header")).Value;

            // save temporary saving column variable (must load later, in FinishExternalLoad)
            _TempSavingColumns = (OrderedList)AssociatedContext.GetEntry("columns");

            if (AssociatedContext.PackageContext.SavedVersion >= new Version(6, 0, 0, 0))
            {
                IncludeHeader = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("include-header")).Value.ToString());
                RemoveEmptyColumns = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("remove-empty-columns")).Value.ToString());
                RemoveEmptyRows = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("remove-empty-rows")).Value.ToString());
                OnlyWidgetsWithFootnotes = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("only-widgets-with-footnotes")).Value.ToString());
                ApplyCustomFilter = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("apply-custom-filter")).Value.ToString());
                FilterForAny = Boolean.Parse(((Scalar)AssociatedContext.GetEntry("filter-for-any")).Value.ToString());

                OrderedList filterinfos = (OrderedList)AssociatedContext.GetEntry("filterinfos");
                // The list is flat, four items per filter, so its length is expected to be a
                // multiple of four.
                var items = filterinfos.ToArray();

                _TempSavingFieldValues = new List<AxPair<int, string>>();
                // Steps four items at a time; for example, eight items give two filters, read from
                // positions 0 to 3 and 4 to 7.
                for (int i = 0; i < items.Length; i += 4)
                {
                    object field = null;
                    string fieldType = ((Scalar)items[i]).Value.ToString();
                    // The type tag written by CommitObjectData decides whether the next item is a
                    // PropertyNameId or a plain string field.
                    if (fieldType.Equals("PropertyNameId"))
                    {
                        // temp save, keyed by the index of the filter
                        _TempSavingFieldValues.Add(new AxPair<int, string>(_Filters.Count, ((Scalar)items[i + 1]).Value.ToString()));
                    }
                    else
                    {
                        // directly (yay)
                        field = ((Scalar)items[i + 1]).Value.ToString();
                    }
                    // The scalar is unboxed to int, then cast to the enum, reversing the integer
                    // write in CommitObjectData.
                    FilterComparitor comp = (FilterComparitor)(int)((Scalar)items[i + 2]).Value;
                    string value = ((Scalar)items[i + 3]).Value.ToString();
                    _Filters.Add(new FilterInfo(field, comp, value));
                }
            }
            else
            {
                // Older packages get one blank filter, so the Filter* properties still have an
                // element 0.
                _Filters.Add(new FilterInfo("", FilterComparitor.Equals, ""));
            }
        }
        #endregion
    }

    #region FilterInfo
    /// <summary>
    /// A mutable filter record: the field is a PropertyName or a string, compared against a string
    /// value using a comparator.
    /// </summary>
    internal class FilterInfo
    {
        private object _Field;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public object Field
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Field ?? ""; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Field = value; }
        }

        private FilterComparitor _Comparitor;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public FilterComparitor Comparitor
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Comparitor; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Comparitor = value; }
        }

        private string _Value;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string Value
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return _Value; }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set { _Value = value; }
        }

        /// <summary>
        /// Assigns through the properties; a null field passed here is stored and later read back
        /// as "".
        /// </summary>
        public FilterInfo(object field, FilterComparitor comp, string value)
        {
            Field = field;
            Comparitor = comp;
            Value = value;
        }
    }
    #endregion
}
