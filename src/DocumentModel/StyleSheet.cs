/*
 * Holds a document's widget styles: a set of default styles keyed by widget type name, plus an
 * ordered list of user-defined custom styles. New documents build the defaults from
 * GetInitialWidgetStyle through InitDefaultStyles. Loading rebuilds those defaults, overlays the
 * saved ones, then OnLoadComplete migrates files saved by older versions. CommitObjectData writes
 * both collections back into the object's AssociatedContext as internal object references. Both
 * layouts of saved custom styles can be read, but only the list layout under "CustomStyles" is
 * written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform;
using Quaratia.International;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Linq.Collections;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// DefaultStyles and _CustomStyles are the only state, and every load and save step goes
	/// through them. GetDefaultStyle, GetCustomStyle and the name lookups return null rather than
	/// throwing when nothing matches.
	/// </summary>
	public class StyleSheet : PackageObject
	{
        /// <summary>
        /// A negative sentinel assigned as BorderWidth to the types that start with no positive
        /// border width. Any other type that has a border is given a width of 1 explicitly.
        /// </summary>
        public const float DEFAULT_NO_BORDER_WIDTH = -1;
		/// <summary>
		/// The 13 widget types that get a default style and that TYPE_NAME_DISPLAY exposes.
		/// InitDefaultStyles adds 10 more type names after these, for 23 default styles in all.
		/// </summary>
		public static readonly string[] TYPE_NAMES;

        /// <summary>
        /// Lazily maps each TYPE_NAMES entry through QuaratiaType.ToRegularName. The conversion
        /// runs again on each enumeration and keeps the array order.
        /// </summary>
        public static IEnumerable<string> TYPE_NAME_DISPLAY
        {
            get
            {
                foreach (string type in TYPE_NAMES)
                {
                    yield return QuaratiaType.ToRegularName(type);
                }
            }
        }

        /// <summary>
        /// Id and name of the implicit default entry that CustomStyleNamesToIds adds ahead of the
        /// custom styles.
        /// </summary>
        public static readonly Guid DEFAULT_STYLE_GUID;
        public static readonly string DEFAULT_STYLE_NAME;

		/// <summary>
		/// These Fill instances are created once and assigned by reference to every initial style
		/// that uses them.
		/// </summary>
		public static readonly Fill DEFAULT_RICH_TEXT_FILL;
        public static readonly Fill DEFAULT_BORDER_FILL;
        public static readonly Fill DEFAULT_NO_BORDER_FILL;
        public static readonly Fill DEFAULT_NO_BACKGROUND_FILL;

        static StyleSheet()
        {
            // Order matters only for enumeration: InitDefaultStyles and TYPE_NAME_DISPLAY both
            // walk this array front to back.
            TYPE_NAMES = new[]
                         {
                             "Quaratia:DiagramObject:ImageBox",
                             "Quaratia:DiagramObject:RichTextPanel",
                             "Quaratia:DiagramObject:Hyperlink",
                             "Quaratia:DiagramObject:ButtonShape",
                             "Quaratia:DiagramObject:Button",
                             "Quaratia:DiagramObject:TextBox",
                             "Quaratia:DiagramObject:TextArea",
                             "Quaratia:DiagramObject:ComboBox",
                             "Quaratia:DiagramObject:ListBox",
                             "Quaratia:DiagramObject:Checkbox",
                             "Quaratia:DiagramObject:RadioButton",
                             "Quaratia:DiagramObject:FlowShape",
                             "Quaratia:DiagramObject:TreeNodeObject"
                         };
            // A fixed literal Guid, so the default entry has the same id in every document.
            DEFAULT_STYLE_GUID = new Guid("627587b6-038d-43cc-a051-c114ac41ad32");
            // Localized once, when the type is first initialized, and stored in a static readonly
            // field, so it is not recomputed afterwards.
            DEFAULT_STYLE_NAME = Local.GetString("Default");
            DEFAULT_RICH_TEXT_FILL = new SolidFill(AxColor.FromArgb(51, 51, 51));
            DEFAULT_BORDER_FILL = new SolidFill(AxColor.FromArgb(121, 121, 121));
            DEFAULT_NO_BORDER_FILL = SolidFill.Transparent;
            DEFAULT_NO_BACKGROUND_FILL = SolidFill.Transparent;
        }

		/// <summary>
		/// Builds a fully populated sheet: all 23 default styles are created here, and the custom
		/// list starts empty.
		/// </summary>
		public StyleSheet(PersistableDocument parentDocument)
			: base(parentDocument)
		{
			DefaultStyles = new Dictionary<string, WidgetStyle>();
			_CustomStyles = new List<WidgetStyle>();
			InitDefaultStyles();
		}

		/// <summary>
		/// Leaves both collections empty. LoadObjectData fills them, and it calls InitDefaultStyles
		/// itself before applying the saved defaults.
		/// </summary>
		public StyleSheet(Guid id, Guid packageId)
			: base(id, packageId)
		{
			DefaultStyles = new Dictionary<string, WidgetStyle>();
			_CustomStyles = new List<WidgetStyle>();
		}

		/// <summary>
		/// The key is a widget type name such as "Quaratia:DiagramObject:Table". The setter can
		/// swap the whole dictionary, so code holding an older reference would no longer see
		/// changes.
		/// </summary>
		public Dictionary<string, WidgetStyle> DefaultStyles { get; set; }

        private List<WidgetStyle> _CustomStyles { get; set; }
        /// <summary>
        /// The setter copies the incoming sequence with ToList, so later changes to the source do
        /// not reach this sheet. A null value makes ToList throw.
        /// </summary>
        public IEnumerable<WidgetStyle> CustomStyles { get { return _CustomStyles; } set { _CustomStyles = value.ToList(); } }
        /// <summary>
        /// Builds a new map on every read, so changes made to the result are not stored.
        /// </summary>
        public TwoWayDictionary<string, Guid> CustomStyleNamesToIds
        {
            get
            { 
                var result = new TwoWayDictionary<string,Guid>();
                // The default pair goes in first, and the custom styles follow in list order.
                result[DEFAULT_STYLE_NAME] = DEFAULT_STYLE_GUID;
                foreach (var style in CustomStyles)
                    result[style.Name] = style.Id;
                return result;
            }
        }

        /// <summary>
        /// Deferred projection over the current list, one name per custom style, duplicates
        /// included.
        /// </summary>
        public IEnumerable<string> CustomStyleNames { get { return CustomStyles.Select(style => style.Name); } }

        public override string TypeName
		{
			get
			{
				return "Quaratia:StyleSheet";
			}
		}

        /// <summary>
        /// Returns null for an unknown type name instead of throwing the way the DefaultStyles
        /// indexer would.
        /// </summary>
        public WidgetStyle GetDefaultStyle(string typeName)
        {
            if (!DefaultStyles.ContainsKey(typeName))
                return null;
            return DefaultStyles[typeName];
        }

        /// <summary>
        /// Linear search in list order; the first match wins if ids repeat.
        /// </summary>
        public WidgetStyle GetCustomStyle(Guid id)
        {
            foreach (var style in CustomStyles)
                if (style.Id == id)
                    return style;
            return null;
        }

        /// <summary>
        /// Linear search by Name. The first match wins, and null means no match.
        /// </summary>
        public WidgetStyle GetCustomStyleFromName(string name)
        {
            foreach (var style in CustomStyles)
                if (style.Name == name)
                    return style;
            return null;
        }

        /// <summary>
        /// Same first-match search, but on LegacyName. It serves files that refer to styles by an
        /// older name.
        /// </summary>
        public WidgetStyle GetCustomStyleFromLegacyName(string name)
        {
            foreach (var style in CustomStyles)
                if (style.LegacyName == name)
                    return style;
            return null;
        }

		/// <summary>
		/// Appends with no duplicate check on Id or Name, so the lookups above would find only the
		/// first of any duplicates.
		/// </summary>
		public void AddCustomStyle(WidgetStyle style)
		{
			_CustomStyles.Add(style);
		}

        /// <summary>
        /// Always writes the newer layout, so re-saving a file that was loaded from the keyed
        /// "custom-styles" form converts it to the ordered "CustomStyles" list.
        /// </summary>
        public override void CommitObjectData()
        {
            base.CommitObjectData();

            var objectData = AssociatedContext;
            // An ordered list keeps the custom style order that LoadObjectData restores for files
            // saved at 6.0 or later.
            var customStyleList = new OrderedList();
            objectData["CustomStyles"] = customStyleList;
            foreach (var style in CustomStyles)
                customStyleList.Add(new InternalObjectReference(style));

            // Defaults are keyed by each style's Name rather than by the DefaultStyles key.
            // LoadObjectData reads these keys back as DefaultStyles keys.
            var styles = new KeyedDictionary();
            objectData["default-styles"] = styles;
            foreach (var style in DefaultStyles.Values)
                styles[style.Name] = new InternalObjectReference(style);

        }

        /// <summary>
        /// Order matters here. Custom styles are read first. Then every default is rebuilt, and
        /// only then are the saved defaults laid over them, so a type missing from the file keeps
        /// its initial style.
        /// </summary>
        public override void LoadObjectData()
        {
            base.LoadObjectData();

            var objectData = AssociatedContext;
            // Example: a file saved at 6.0 or later reads the "CustomStyles" list, while one saved
            // at 5.2 reads the keyed "custom-styles" dictionary, whose order comes from its key
            // enumeration.
            if (objectData.PackageContext.SavedVersion >= new Version(6, 0))
            {
                foreach (ObjectReference reference in ((OrderedList)objectData["CustomStyles"]))
                    _CustomStyles.Add((WidgetStyle)reference.ReferredObject);
            } else {
                // Only the values are used; the keys are not kept.
                var customStyles = (KeyedDictionary)objectData["custom-styles"];
                foreach (Scalar scalar in customStyles.Keys)
                {
                    _CustomStyles.Add((WidgetStyle)((ObjectReference)customStyles[scalar]).ReferredObject);
                }
            }

            // The saved defaults overwrite entries by key. A saved type not in the initial set,
            // such as Rectangle, is added as a new entry.
            InitDefaultStyles();
            var defaultStyles = (KeyedDictionary)objectData["default-styles"];
            foreach (Scalar scalar in defaultStyles.Keys)
            {
                DefaultStyles[(string)scalar.Value] = (WidgetStyle)((ObjectReference)defaultStyles[scalar]).ReferredObject;
            }
            // This uses <=, so a file saved at exactly 6.0 also drops these three keys, even
            // though it took the list branch above.
            if (objectData.PackageContext.SavedVersion <= new Version(6, 0))
            {
                DefaultStyles.Remove("Quaratia:DiagramObject:Rectangle");
                DefaultStyles.Remove("Quaratia:DiagramObject:Reference");
                DefaultStyles.Remove("Quaratia:DiagramObject:LabelObject");
            }
        }

        /// <summary>
        /// Migrations run in order of version. A file saved at 4.0 passes all three checks: it gets
        /// the connector fix, the image box fix and the 6.0 block. Every type used here is created
        /// by InitDefaultStyles, so GetDefaultStyle finds it and the calls do not hit null.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            var savedVersion = AssociatedContext.PackageContext.SavedVersion;
            if (savedVersion < new Version(4, 5, 0, 0))
            {
                //Horizontal align for connectors, so that connector labels line up.
                GetDefaultStyle("Quaratia:DiagramObject:Connector").HorizontalAlignmentProp.Value = AxStringAlignment.Center;
            }
            if (savedVersion < new Version(5, 2, 0, 0))
            {
                //Horizontal align for image boxes.
                GetDefaultStyle("Quaratia:DiagramObject:ImageBox").HorizontalAlignmentProp.Value = AxStringAlignment.Center;
            }
            // Files from before 6.0 get corrected tree node, rich text and table defaults,
            // refreshed availabilities, and a Repair of every default.
            if (savedVersion < new Version(6, 0, 0, 0))
            {
                var treeStyle = GetDefaultStyle("Quaratia:DiagramObject:TreeNodeObject");
                treeStyle.HorizontalAlignmentProp.Value = AxStringAlignment.Near;
                treeStyle.PaddingLeftProp.Value = 3;
                GetDefaultStyle("Quaratia:DiagramObject:RichTextPanel").VerticalAlignment = AxStringAlignment.Near;

                GetDefaultStyle("Quaratia:DiagramObject:TableCell").BorderWidth = 1;
                GetDefaultStyle("Quaratia:DiagramObject:Table").BorderWidth = 1;

                // Runs before the Repair loop, so each style's availability is already refreshed
                // when it is repaired.
                UpdateStyleAvailabilities();

                // Each style is passed a newly built initial style for its own Name.
                // GetInitialWidgetStyle gives null for a name it does not handle.
                foreach (var style in DefaultStyles.Values)
                    style.Repair(GetInitialWidgetStyle(style.Name));
            }
        }

        /// <summary>
        /// Replaces any existing entry for the name, which is what lets InitDefaultStyles reset a
        /// sheet during loading.
        /// </summary>
        private void InitializeDefaultStyle(string name)
        {
            DefaultStyles[name] = GetInitialWidgetStyle(name);
        }

        /// <summary>
        /// Every name passed here has a case in GetInitialWidgetStyle, so no null is stored.
        /// </summary>
        private void InitDefaultStyles()
        {
            foreach (string type in TYPE_NAMES)
            {
                InitializeDefaultStyle(type);
            }
            // These ten types get default styles but are not in TYPE_NAMES, so TYPE_NAME_DISPLAY
            // leaves them out.
            InitializeDefaultStyle("Quaratia:DiagramObject:ImageMapRegion");
            InitializeDefaultStyle("Quaratia:DiagramObject:InlineFrame");
            InitializeDefaultStyle("Quaratia:DiagramObject:DynamicPanel");
            InitializeDefaultStyle("Quaratia:DiagramObject:ReferenceDiagramObject");
            InitializeDefaultStyle("Quaratia:DiagramObject:Table");
            InitializeDefaultStyle("Quaratia:DiagramObject:TableCell");
            InitializeDefaultStyle("Quaratia:DiagramObject:MenuObject");
            InitializeDefaultStyle("Quaratia:DiagramObject:HorizontalLine");
            InitializeDefaultStyle("Quaratia:DiagramObject:VerticalLine");
            InitializeDefaultStyle("Quaratia:DiagramObject:Connector");
        }

        /// <summary>
        /// Returns a new WidgetStyle on each call, so callers can change the result without
        /// touching another style. Properties not set in an initializer keep WidgetStyle's own
        /// defaults. An unknown name returns null.
        /// </summary>
        private WidgetStyle GetInitialWidgetStyle(string name)
        {
            switch (name)
            {
                case "Quaratia:DiagramObject:ImageBox":
                    return new WidgetStyle(this, true, name)
                    {
                        HorizontalAlignment = AxStringAlignment.Center,
                        BorderFill = DEFAULT_BORDER_FILL,
                        BorderWidth = DEFAULT_NO_BORDER_WIDTH
                    };
                case "Quaratia:DiagramObject:RichTextPanel":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = DEFAULT_NO_BACKGROUND_FILL,
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        VerticalAlignment = AxStringAlignment.Near,
                        BorderWidth = DEFAULT_NO_BORDER_WIDTH
                    };
                case "Quaratia:DiagramObject:Hyperlink":
                        return new WidgetStyle(this, true, name)
                        {
                            Underline = true,
                            ForeGroundFill = new SolidFill(AxColor.Blue),
                            Fill = DEFAULT_NO_BACKGROUND_FILL,
                            BorderFill = DEFAULT_BORDER_FILL,
                            HorizontalAlignment = AxStringAlignment.Near,
                            VerticalAlignment = AxStringAlignment.Near,
                            BorderWidth = DEFAULT_NO_BORDER_WIDTH
                        };
                case "Quaratia:DiagramObject:ButtonShape":
                    return new WidgetStyle(this, true, name)
                           {ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                               Fill = new SolidFill(AxColor.White),
                               BorderFill = DEFAULT_BORDER_FILL,
                               HorizontalAlignment = AxStringAlignment.Center,
                               BorderWidth = 1};
                // No BorderWidth is set here, so the width is whatever WidgetStyle gives by
                // default, unlike ButtonShape above.
                case "Quaratia:DiagramObject:Button":
                    return new WidgetStyle(this, true, name)
                    {
                        Fill = DEFAULT_NO_BACKGROUND_FILL,
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Center,
                        VerticalAlignment = AxStringAlignment.Center,
                    };
                case "Quaratia:DiagramObject:TextBox":
                    return new WidgetStyle(this, true, name)
                    {
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        VerticalAlignment = AxStringAlignment.Near,
                    };
                case "Quaratia:DiagramObject:TextArea":
                    return new WidgetStyle(this, true, name)
                    {
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        VerticalAlignment = AxStringAlignment.Near,
                    };
                // ComboBox and ListBox share one style setup but still get separate instances.
                case "Quaratia:DiagramObject:ComboBox":
                case "Quaratia:DiagramObject:ListBox":
                    return new WidgetStyle(this, true, name)
                    {
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL
                    };

                case "Quaratia:DiagramObject:Checkbox":
                case "Quaratia:DiagramObject:RadioButton":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = DEFAULT_NO_BACKGROUND_FILL,
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        VerticalAlignment = AxStringAlignment.Near,
                        BorderWidth = DEFAULT_NO_BORDER_WIDTH
                    };
                // Gradient at 90 degrees with two stops at position 0 and two at position 1.
                case "Quaratia:DiagramObject:FlowShape":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = new LinearGradientFill
                        {
                            FillAngle = 90,
                            Stops = new[]
                                    {
                                        new GradientStop(0, AxColor.White),
                                        new GradientStop(0, AxColor.FromArgb(242, 242, 242)),
                                        new GradientStop(1, AxColor.FromArgb(228, 228, 228)),
                                        new GradientStop(1, AxColor.White)
                                    }
                        },
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Center,
                        BorderWidth = 1,
                    };

                case "Quaratia:DiagramObject:ImageMapRegion":
                case "Quaratia:DiagramObject:InlineFrame":
                case "Quaratia:DiagramObject:DynamicPanel":
                case "Quaratia:DiagramObject:ReferenceDiagramObject":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = DEFAULT_NO_BACKGROUND_FILL,
                        BorderFill = DEFAULT_BORDER_FILL,
                        BorderWidth = DEFAULT_NO_BORDER_WIDTH
                    };

                case "Quaratia:DiagramObject:Table":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL,
                        BorderWidth = 1,
                    };
                case "Quaratia:DiagramObject:TableCell":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        VerticalAlignment = AxStringAlignment.Near,
                    };
                case "Quaratia:DiagramObject:MenuObject":
                    return new WidgetStyle(this, true, name)
                    {
                        Fill = new SolidFill(AxColor.White),
                        BorderFill = DEFAULT_BORDER_FILL,
                        BorderWidth = 1
                    };

                case "Quaratia:DiagramObject:HorizontalLine":
                case "Quaratia:DiagramObject:VerticalLine":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        BorderFill = new SolidFill(AxColor.Black),
                        BorderWidth = 1
                    };
                case "Quaratia:DiagramObject:Connector":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        BorderFill = new SolidFill(AxColor.FromArgb(0, 153, 204)),
                        BorderWidth = 1,
                        HorizontalAlignment = AxStringAlignment.Center
                    };
                // PaddingLeftProp = { Value = 3 } is a nested initializer: it sets Value on the
                // existing property object instead of replacing it.
                case "Quaratia:DiagramObject:TreeNodeObject":
                    return new WidgetStyle(this, true, name)
                    {
                        ForeGroundFill = DEFAULT_RICH_TEXT_FILL,
                        Fill = DEFAULT_NO_BACKGROUND_FILL,
                        BorderFill = DEFAULT_BORDER_FILL,
                        HorizontalAlignment = AxStringAlignment.Near,
                        PaddingLeftProp = { Value = 3 },
                        BorderWidth = DEFAULT_NO_BORDER_WIDTH
                    };
                // Reached only for names with no case above.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Creates a temporary instance of each widget type, reads its TypeName and
        /// TextEditCapabilities, and disposes it at the end of the using block. The DefaultStyles
        /// indexer throws KeyNotFoundException if a TypeName is not already a key, so defaults must
        /// be initialized or loaded first.
        /// </summary>
        public void UpdateStyleAvailabilities()
        {
            using (var imageBox = new ImageBox(this))
                DefaultStyles[imageBox.TypeName].UpdateAvailability(imageBox.TextEditCapabilities);
            using (var rich = new RichTextPanel(this, false))
                DefaultStyles[rich.TypeName].UpdateAvailability(rich.TextEditCapabilities);
            using (var hyperlink = new Hyperlink(this))
                DefaultStyles[hyperlink.TypeName].UpdateAvailability(hyperlink.TextEditCapabilities);
            using (var buttonShape = new ButtonShape(this, ""))
                DefaultStyles[buttonShape.TypeName].UpdateAvailability(buttonShape.TextEditCapabilities);
            using (var button = new Button(this))
                DefaultStyles[button.TypeName].UpdateAvailability(button.TextEditCapabilities);
            using (var textbox = new TextBox(this))
                DefaultStyles[textbox.TypeName].UpdateAvailability(textbox.TextEditCapabilities);
            using (var textarea = new TextArea(this))
                DefaultStyles[textarea.TypeName].UpdateAvailability(textarea.TextEditCapabilities);
            using (var combo = new ComboBox(this))
                DefaultStyles[combo.TypeName].UpdateAvailability(combo.TextEditCapabilities);
            using (var list = new ListBox(this))
                DefaultStyles[list.TypeName].UpdateAvailability(list.TextEditCapabilities);
            using (var check = new Checkbox(this))
                DefaultStyles[check.TypeName].UpdateAvailability(check.TextEditCapabilities);
            using (var radio = new RadioButton(this))
                DefaultStyles[radio.TypeName].UpdateAvailability(radio.TextEditCapabilities);
            using (var flow = new FlowShape(this))
                DefaultStyles[flow.TypeName].UpdateAvailability(flow.TextEditCapabilities);
            // The tree node and menu constructors also take a Guid, so each temporary instance
            // gets a new one.
            using (var tree = new TreeNodeObject(this, Guid.NewGuid()))
                DefaultStyles[tree.TypeName].UpdateAvailability(tree.TextEditCapabilities);
            using (var imageMapRegion = new ImageMapRegion(this))
                DefaultStyles[imageMapRegion.TypeName].UpdateAvailability(imageMapRegion.TextEditCapabilities);
            using (var frame = new InlineFrame(this))
                DefaultStyles[frame.TypeName].UpdateAvailability(frame.TextEditCapabilities);
            using (var panel = new DynamicPanel(this))
                DefaultStyles[panel.TypeName].UpdateAvailability(panel.TextEditCapabilities);
            using (var reference = new ReferenceDiagramObject(this))
                DefaultStyles[reference.TypeName].UpdateAvailability(reference.TextEditCapabilities);
            using (var table = new Table(this))
                DefaultStyles[table.TypeName].UpdateAvailability(table.TextEditCapabilities);
            using (var cell = new TableCell(this))
                DefaultStyles[cell.TypeName].UpdateAvailability(cell.TextEditCapabilities);
            using (var menu = new MenuObject(this, Guid.NewGuid()))
                DefaultStyles[menu.TypeName].UpdateAvailability(menu.TextEditCapabilities);
            using (var horizontalLine = new HorizontalLine(this))
                DefaultStyles[horizontalLine.TypeName].UpdateAvailability(horizontalLine.TextEditCapabilities);
            using (var verticalLine = new VerticalLine(this))
                DefaultStyles[verticalLine.TypeName].UpdateAvailability(verticalLine.TextEditCapabilities);
            using (var connector = new Connector(this))
                DefaultStyles[connector.TypeName].UpdateAvailability(connector.TextEditCapabilities);
            using (var treenode = new TreeNodeObject(this, Guid.NewGuid()))
                DefaultStyles[treenode.TypeName].UpdateAvailability(treenode.TextEditCapabilities);
        }
	}
}
