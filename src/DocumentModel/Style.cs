using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A set of style properties, one per StyleDefinitions name, registered by Initialize. A
    /// property counts as set on this style when it is Overridden; a style with no overridden
    /// property is empty.
    /// </summary>
    public abstract class Style : PersistableObject, IStyle
    {
        public const string DEFAULT_FONT_NAME = "Arial";
        public const float DEFAULT_FONT_SIZE = 13;

        private readonly Dictionary<StyleDefinitions, StyleProp> _Props = new Dictionary<StyleDefinitions, StyleProp>();
        private Guid _Id;
        private string _Name = "";

        /// <summary>
        /// Raised when a value, Indeterminate or Overridden of one of the properties changes.
        /// </summary>
        public event EventHandler<AxStylePropEventArgs> PropertyChanged;

        protected Style() : base(null)
        {
            _Id = UniqueIdentifier;
            Initialize();
        }

        protected Style(PackageObject owner) : base(owner)
        {
            _Id = UniqueIdentifier;
            Initialize();
        }

        /// <summary>
        /// The loading constructor registers no properties; LoadObjectData does.
        /// </summary>
        protected Style(PackageObject owner, Guid id) : base(owner, id)
        {
            _Id = id;
        }

        protected abstract void Initialize();

        [ComVisible(true)]
        public string Name
        {
            [ComVisible(true)]
            get { return _Name; }
            [ComVisible(true)]
            set { _Name = value; }
        }

        /// <summary>
        /// The name a style had in a file saved before 6.0.
        /// </summary>
        [ComVisible(true)]
        public string LegacyName { [ComVisible(true)] get; [ComVisible(true)] set; }

        /// <summary>
        /// The id that base-style properties refer to. It starts as the unique identifier and is
        /// saved with the style, so copies keep it.
        /// </summary>
        [ComVisible(true)]
        public Guid Id
        {
            [ComVisible(true)]
            get { return _Id; }
            [ComVisible(true)]
            set { _Id = value; }
        }

        [ComVisible(true)]
        public IEnumerable<StyleDefinitions> PropNames
        {
            [ComVisible(true)]
            get { return _Props.Keys; }
        }

        [ComVisible(true)]
        public IEnumerable<StyleProp> Props
        {
            [ComVisible(true)]
            get { return _Props.Values; }
        }

        /// <summary>
        /// Sets Overridden on every property.
        /// </summary>
        [ComVisible(true)]
        public bool Overrides
        {
            [ComVisible(true)]
            set
            {
                foreach (var prop in _Props.Values)
                    prop.Overridden = value;
            }
        }

        [ComVisible(true)]
        public abstract Style BaseStyle { [ComVisible(true)] get; }

        [ComVisible(true)]
        public abstract Style BaseStyleFromId(Guid id);

        [ComVisible(true)]
        public abstract Style BaseStyleFromName(string name);

        /// <summary>
        /// Registers the property under its name, replacing a property registered before under the
        /// same name in its place.
        /// </summary>
        [ComVisible(true)]
        public void AddProp(StyleProp prop)
        {
            StyleProp old;
            if (_Props.TryGetValue(prop.Name, out old))
                old.Changed -= Prop_Changed;
            _Props[prop.Name] = prop;
            prop.Changed += Prop_Changed;
        }

        /// <summary>
        /// Null for a name this style has no property for.
        /// </summary>
        [ComVisible(true)]
        public StyleProp GetProp(StyleDefinitions name)
        {
            StyleProp prop;
            return _Props.TryGetValue(name, out prop) ? prop : null;
        }

        /// <summary>
        /// Drops the properties whose value is mixed, so the style holds only determinate ones.
        /// </summary>
        [ComVisible(true)]
        public void RemoveIndeterminiteProps()
        {
            RemoveProps(p => p.Indeterminate);
        }

        /// <summary>
        /// Drops the properties that are not set on this style.
        /// </summary>
        [ComVisible(true)]
        public void RemoveNonOverriddenProps()
        {
            RemoveProps(p => !p.Overridden);
        }

        private void RemoveProps(Func<StyleProp, bool> which)
        {
            foreach (var prop in _Props.Values.Where(which).ToList())
            {
                prop.Changed -= Prop_Changed;
                _Props.Remove(prop.Name);
            }
        }

        private void Prop_Changed(object sender, AxStylePropEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        [ComVisible(true)]
        public bool IsEmpty()
        {
            return !_Props.Values.Any(p => p.Overridden);
        }

        [ComVisible(true)]
        public static bool IsNullOrEmpty(Style style)
        {
            return style == null || style.IsEmpty();
        }

        /// <summary>
        /// Copies each property of the given style that this style also has. Without
        /// copyAvailability, properties unavailable here are left as they are.
        /// </summary>
        [ComVisible(true)]
        public void CopyStylePropertiesFrom(IStyle style, bool copyAvailability = false)
        {
            var from = style as Style;
            if (from == null) return;
            foreach (var prop in _Props.Values)
            {
                var fromProp = from.GetProp(prop.Name);
                if (fromProp != null)
                    prop.CopyFrom(fromProp, copyAvailability, Owner);
            }
        }

        /// <summary>
        /// A new style, nothing overridden, holding for each property the edit that would make
        /// the other style's property take this style's value (see StyleProp.GetEdit).
        /// </summary>
        [ComVisible(true)]
        public T GetEdit<T>(T other, bool checkValue) where T : Style, new()
        {
            var edit = new T();
            edit.Overrides = false;
            foreach (var prop in _Props.Values)
            {
                var otherProp = other.GetProp(prop.Name);
                if (otherProp == null) continue;
                var propEdit = prop.GetEdit(otherProp, checkValue);
                if (propEdit != null)
                    edit.AddProp(propEdit);
            }
            return edit;
        }

        #region Saving

        /// <summary>
        /// Reads a style saved before 6.0; the name is already read.
        /// </summary>
        protected virtual void LoadPre6Styles(ObjectPersistenceContext context)
        {
        }

        [ComVisible(true)]
        public override void CommitObjectData()
        {
            var context = AssociatedContext;
            context["Name"] = Name;
            context["Id"] = Id;
            if (LegacyName != null)
                context["LegacyName"] = LegacyName;
            var props = new OrderedList();
            foreach (var prop in _Props.Values)
                props.Add(prop.GetKeyedDictionary());
            context["Props"] = props;
        }

        /// <summary>
        /// The properties are registered by Initialize first; each saved property then replaces
        /// the registered one of its name, loaded as the same property class. Saved names that
        /// this style does not register are skipped.
        /// </summary>
        [ComVisible(true)]
        public override void LoadObjectData()
        {
            var context = AssociatedContext;
            if (context.PackageContext.SavedVersion < new Version(6, 0))
            {
                Name = (string)context["style-name"] ?? "";
                LoadPre6Styles(context);
                return;
            }

            Name = (string)context["Name"];
            Id = (Guid)context["Id"];
            LegacyName = (string)context["LegacyName"];

            Initialize();
            foreach (KeyedDictionary propDict in (OrderedList)context["Props"])
            {
                var registered = GetProp((StyleDefinitions)(int)propDict["Name"]);
                if (registered == null) continue;
                var load = registered.GetType().GetMethod("Load", BindingFlags.Public | BindingFlags.Static);
                AddProp((StyleProp)load.Invoke(null, new object[] { propDict }));
            }
        }

        #endregion
    }

    public static class StyleExtensions
    {
        /// <summary>
        /// True for a null style or one with no overridden property.
        /// </summary>
        [ComVisible(true)]
        public static bool IsNullOrEmpty(this Style style)
        {
            return Style.IsNullOrEmpty(style);
        }

        /// <summary>
        /// A new style of the same owner, name and id holding copies of every property, with
        /// availability.
        /// </summary>
        [ComVisible(true)]
        public static T Clone<T>(this T style) where T : Style, new()
        {
            var clone = new T();
            clone.SetOwner(style.Owner);
            clone.Name = style.Name;
            clone.Id = style.Id;
            clone.LegacyName = style.LegacyName;
            clone.CopyStylePropertiesFrom(style, true);
            return clone;
        }
    }
}
