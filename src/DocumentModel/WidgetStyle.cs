/*
 * Defines the style record attached to diagram widgets: a fixed set of typed style properties with
 * defaults, plain accessors over them, and capability-driven switches that mark which properties
 * an editor may offer. Initialize registers every property, and all typed getters,
 * UpdateAvailability, Repair and ToRichTextStyle look them up again by StyleDefinitions key, so a
 * property must be registered there before any of these can use it. GetCompositeStyle merges the
 * styles of several objects into one non-overriding style and then narrows availability to what
 * those objects support. For older files, LoadPre6Styles reads flat keyed values by saved version,
 * and OnLoadComplete finishes any fills whose conversion was deferred.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Drawing;
using Quaratia.DocumentModel.Saving;

using Quaratia;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Controls;
using Quaratia.Linq;
using System.Linq;

#endregion // Using Directives

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Unlike ImageProp and StateStylesProp, most Prop accessors return an interface, so a caller
    /// can read and set values and availability without knowing the concrete property class.
    /// </summary>
    public class WidgetStyle : Style, IWidgetStyle
    {
       

#region Constructors

        /// <summary>
        /// Repair uses this constructor when it is given no style, and takes default values from
        /// the result.
        /// </summary>
        public WidgetStyle() { }

        public WidgetStyle(PackageObject owner, bool allOverridden = false, string name = "")
            : base(owner) 
        {
            // When allOverridden is false the Overrides value set by the base constructor is left
            // as it is. It is not forced to false here; GetNonOverriddenStyle does that itself.
            if (allOverridden)
                Overrides = true;
            // Name is assigned after the base constructor has run. With the default argument, the
            // style gets an empty name rather than null.
            this.Name = name;
        }

        public WidgetStyle(PackageObject owner, Guid id) : base(owner, id) { }

#endregion

        /// <summary>
        /// The same fixed type string is returned for every WidgetStyle instance. It is not built
        /// from the runtime class.
        /// </summary>
        [ComVisible(true)]
        public override string TypeName { [ComVisible(true)] get { return "Quaratia:Style"; } }

        /// <summary>
        /// The order and the value types chosen here are a contract with the getters below: each
        /// getter casts what GetProp returns to the exact type registered here. Changing a type,
        /// for example registering FILL as a plain StyleProp&lt;Fill&gt;, would make the
        /// FillStyleProp casts in UpdateAvailability fail at run time.
        /// </summary>
        protected override void Initialize()
        {
            // The base style starts out pointing at the stylesheet's default style Guid. BaseStyle
            // still returns null until this property is overridden.
            AddProp(new StyleProp<Guid>(StyleSheet.DEFAULT_STYLE_GUID, StyleDefinitions.BASE_STYLE, true));

            AddProp(new StyleProp<string>(Style.DEFAULT_FONT_NAME, StyleDefinitions.FONT_NAME, true));
            AddProp(new StyleProp<float>(Style.DEFAULT_FONT_SIZE, StyleDefinitions.FONT_SIZE, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.BOLD, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.ITALIC, true));

            AddProp(new StyleProp<bool>(false, StyleDefinitions.UNDERLINE, true));

            // The foreground fill alone sets AllowAll to false at construction. The fill and
            // border fill instead have their Allow flags set later from capabilities in
            // UpdateAvailability.
            AddProp(new FillStyleProp(new SolidFill(AxColor.Black),
                                                      StyleDefinitions.FORE_GROUND_FILL) { AllowAll = false });

            AddProp(new FillStyleProp(new SolidFill(AxColor.White), StyleDefinitions.FILL));
            AddProp(new FillStyleProp(new SolidFill(AxColor.Black), StyleDefinitions.BORDER_FILL));

            AddProp(new StyleProp<AxStringAlignment>(AxStringAlignment.Center,
                                                                  StyleDefinitions.HORIZONTAL_ALIGNMENT, true));
            AddProp(new StyleProp<AxStringAlignment>(AxStringAlignment.Center,
                                                                  StyleDefinitions.VERTICAL_ALIGNMENT, true));

            AddProp(new StyleProp<float>(2, StyleDefinitions.PADDING_LEFT, true));
            AddProp(new StyleProp<float>(2, StyleDefinitions.PADDING_TOP, true));
            AddProp(new StyleProp<float>(2, StyleDefinitions.PADDING_RIGHT, true));
            AddProp(new StyleProp<float>(2, StyleDefinitions.PADDING_BOTTOM, true));

            AddProp(new StyleProp<float>(1, StyleDefinitions.BORDER_WIDTH, true));

            AddProp(new StyleProp<ConnectorLineStyle>(ConnectorLineStyle.Solid,
                                                                   StyleDefinitions.LINE_PATTERN, true));
            AddProp(new StyleProp<ArrowPair>(new ArrowPair(ConnectorArrowStyle.None, ConnectorArrowStyle.None),
                                                      StyleDefinitions.LINE_ENDS, true));

            AddProp(new StyleProp<bool>(false, StyleDefinitions.BULLETED_LIST, true));
            AddProp(new StyleProp<bool>(false, StyleDefinitions.NUMBERED_LIST, true));

            // A line spacing of 0 is the default; this code gives it no special meaning of its
            // own.
            AddProp(new StyleProp<float>(0, StyleDefinitions.LINE_SPACING, true));

            AddProp(new StyleProp<HashedImageRef>(HashedImageRef.EmptyImage, StyleDefinitions.IMAGE, false));

            // Each style starts with its own empty StateStylesList, so no two styles share a list
            // instance.
            AddProp(new StateStylesStyleProp(new StateStylesList(), StyleDefinitions.STATE_STYLES, true));
        }


        /// <summary>
        /// Untyped access by key, for COM callers that cannot use the generic Prop properties.
        /// </summary>
        [ComVisible(true)] public IStyleProp GetIProp(StyleDefinitions prop) { return GetProp(prop); }

        [ComVisible(true)] public IStyleProp<Guid> BaseStyleProp { [ComVisible(true)] get { return (StyleProp<Guid>)GetProp(StyleDefinitions.BASE_STYLE); } }

        [ComVisible(true)] public IStyleProp<string> FontNameProp { [ComVisible(true)] get { return (StyleProp<string>)GetProp(StyleDefinitions.FONT_NAME); } }
        [ComVisible(true)] public IStyleProp<float> FontSizeProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.FONT_SIZE); } }

        [ComVisible(true)] public IStyleProp<bool> BoldProp { [ComVisible(true)] get { return (StyleProp<bool>)GetProp(StyleDefinitions.BOLD); } }
        [ComVisible(true)] public IStyleProp<bool> ItalicProp { [ComVisible(true)] get { return (StyleProp<bool>)GetProp(StyleDefinitions.ITALIC); } }

        [ComVisible(true)] public IStyleProp<bool> UnderlineProp { [ComVisible(true)] get { return (StyleProp<bool>)GetProp(StyleDefinitions.UNDERLINE); } }

        [ComVisible(true)] public IStyleProp<Fill> ForeGroundFillProp { [ComVisible(true)] get { return (FillStyleProp)GetProp(StyleDefinitions.FORE_GROUND_FILL); } }
        [ComVisible(true)] public IStyleProp<Fill> FillProp { [ComVisible(true)] get { return (FillStyleProp)GetProp(StyleDefinitions.FILL); } }
        [ComVisible(true)] public IStyleProp<Fill> BorderFillProp { [ComVisible(true)] get { return (FillStyleProp)GetProp(StyleDefinitions.BORDER_FILL); } }

        [ComVisible(true)] public IStyleProp<AxStringAlignment> HorizontalAlignmentProp { [ComVisible(true)] get { return (StyleProp<AxStringAlignment>)GetProp(StyleDefinitions.HORIZONTAL_ALIGNMENT); } }
        [ComVisible(true)] public IStyleProp<AxStringAlignment> VerticalAlignmentProp { [ComVisible(true)] get { return (StyleProp<AxStringAlignment>)GetProp(StyleDefinitions.VERTICAL_ALIGNMENT); } }

        [ComVisible(true)] public IStyleProp<float> PaddingLeftProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.PADDING_LEFT); } }
        [ComVisible(true)] public IStyleProp<float> PaddingTopProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.PADDING_TOP); } }
        [ComVisible(true)] public IStyleProp<float> PaddingRightProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.PADDING_RIGHT); } }
        [ComVisible(true)] public IStyleProp<float> PaddingBottomProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.PADDING_BOTTOM); } }

        [ComVisible(true)] public IStyleProp<float> BorderWidthProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.BORDER_WIDTH); } }

        [ComVisible(true)] public IStyleProp<ConnectorLineStyle> LinePatternProp { [ComVisible(true)] get { return (StyleProp<ConnectorLineStyle>)GetProp(StyleDefinitions.LINE_PATTERN); } }
        [ComVisible(true)] public IStyleProp<ArrowPair> LineEndsProp { [ComVisible(true)] get { return (StyleProp<ArrowPair>)GetProp(StyleDefinitions.LINE_ENDS); } }

        [ComVisible(true)] public IStyleProp<float> LineSpacingProp { [ComVisible(true)] get { return (StyleProp<float>)GetProp(StyleDefinitions.LINE_SPACING); } }

        [ComVisible(true)] public IStyleProp<bool> BulletedListProp { [ComVisible(true)] get { return (StyleProp<bool>)GetProp(StyleDefinitions.BULLETED_LIST); } }
        [ComVisible(true)] public IStyleProp<bool> NumberedListProp { [ComVisible(true)] get { return (StyleProp<bool>)GetProp(StyleDefinitions.NUMBERED_LIST); } }

        /// <summary>
        /// Unlike the accessors above, ImageProp and StateStylesProp expose the concrete StyleProp
        /// class rather than an interface.
        /// </summary>
        [ComVisible(true)] public StyleProp<HashedImageRef> ImageProp { [ComVisible(true)] get { return (StyleProp<HashedImageRef>)GetProp(StyleDefinitions.IMAGE); } }

        [ComVisible(true)] public StyleProp<StateStylesList> StateStylesProp { [ComVisible(true)] get { return (StyleProp<StateStylesList>)GetProp(StyleDefinitions.STATE_STYLES); } }


        /// <summary>
        /// Each plain property forwards to the Value of its Prop accessor. Reads and writes
        /// therefore go through the same registered property object that availability and
        /// composition act on.
        /// </summary>
        [ComVisible(true)] public string FontName { [ComVisible(true)] get { return FontNameProp.Value; } [ComVisible(true)] set { FontNameProp.Value = value; } }
        [ComVisible(true)] public float FontSize { [ComVisible(true)] get { return FontSizeProp.Value; } [ComVisible(true)] set { FontSizeProp.Value = value; } }

        [ComVisible(true)] public bool Bold { [ComVisible(true)] get { return BoldProp.Value; } [ComVisible(true)] set { BoldProp.Value = value; } }
        [ComVisible(true)] public bool Italic { [ComVisible(true)] get { return ItalicProp.Value; } [ComVisible(true)] set { ItalicProp.Value = value; } }
        [ComVisible(true)] public bool Underline { [ComVisible(true)] get { return UnderlineProp.Value; } [ComVisible(true)] set { UnderlineProp.Value = value; } }

        [ComVisible(true)] public Fill ForeGroundFill { [ComVisible(true)] get { return ForeGroundFillProp.Value; } [ComVisible(true)] set { ForeGroundFillProp.Value = value; } }
        [ComVisible(true)] public Fill Fill { [ComVisible(true)] get { return FillProp.Value; } [ComVisible(true)] set { FillProp.Value = value; } }
        [ComVisible(true)] public Fill BorderFill { [ComVisible(true)] get { return BorderFillProp.Value; } [ComVisible(true)] set { BorderFillProp.Value = value; } }

        [ComVisible(true)] public AxStringAlignment HorizontalAlignment { [ComVisible(true)] get { return HorizontalAlignmentProp.Value; } [ComVisible(true)] set { HorizontalAlignmentProp.Value = value; } }
        [ComVisible(true)] public AxStringAlignment VerticalAlignment { [ComVisible(true)] get { return VerticalAlignmentProp.Value; } [ComVisible(true)] set { VerticalAlignmentProp.Value = value; } }

        [ComVisible(true)] public float BorderWidth { [ComVisible(true)] get { return BorderWidthProp.Value; } [ComVisible(true)] set { BorderWidthProp.Value = value; } }

        [ComVisible(true)] public ConnectorLineStyle LinePattern { [ComVisible(true)] get { return LinePatternProp.Value; } [ComVisible(true)] set { LinePatternProp.Value = value; } }
        [ComVisible(true)] public ArrowPair LineEnds { [ComVisible(true)] get { return LineEndsProp.Value; } [ComVisible(true)] set { LineEndsProp.Value = value; } }


        /// <summary>
        /// Maps each capability flag onto the Available flag of the matching property. The extra
        /// Allow flags on the fill and border fill limit which kinds of fill an editor may offer
        /// for them.
        /// </summary>
        [ComVisible(true)]
        public void UpdateAvailability(TextEditCapabilities capabilities)
        {
            BaseStyleProp.Available = TextEditCapabilitiesFunctions.StyleName(capabilities);

            FontNameProp.Available = TextEditCapabilitiesFunctions.FontFamily(capabilities);
            FontSizeProp.Available = TextEditCapabilitiesFunctions.FontSize(capabilities);
            BoldProp.Available = TextEditCapabilitiesFunctions.Bold(capabilities);
            ItalicProp.Available = TextEditCapabilitiesFunctions.Italic(capabilities);
            UnderlineProp.Available = TextEditCapabilitiesFunctions.Underline(capabilities);

            ForeGroundFillProp.Available = TextEditCapabilitiesFunctions.FontFill(capabilities);
            FillProp.Available = TextEditCapabilitiesFunctions.Fill(capabilities);
            BorderFillProp.Available = TextEditCapabilitiesFunctions.BorderFill(capabilities);

            ((FillStyleProp)FillProp).AllowGradient = TextEditCapabilitiesFunctions.FillWithGradient(capabilities);
            ((FillStyleProp)FillProp).AllowAlpha = TextEditCapabilitiesFunctions.FillWithAlpha(capabilities);
            ((FillStyleProp)FillProp).AllowNoFill = TextEditCapabilitiesFunctions.FillWithNoFill(capabilities);

            ((FillStyleProp)BorderFillProp).AllowGradient = TextEditCapabilitiesFunctions.BorderFillWithGradient(capabilities);
            ((FillStyleProp)BorderFillProp).AllowAlpha = TextEditCapabilitiesFunctions.BorderFillWithAlpha(capabilities);
            ((FillStyleProp)BorderFillProp).AllowNoFill = TextEditCapabilitiesFunctions.BorderFillWithNoFill(capabilities);

            // Availability for each alignment property is keyed to a single capability flag: right
            // alignment for horizontal and bottom alignment for vertical.
            HorizontalAlignmentProp.Available = TextEditCapabilitiesFunctions.HorizontalAlignRight(capabilities);
            VerticalAlignmentProp.Available = TextEditCapabilitiesFunctions.VerticalAlignBottom(capabilities);

            PaddingLeftProp.Available = TextEditCapabilitiesFunctions.PaddingLeft(capabilities);
            PaddingTopProp.Available = TextEditCapabilitiesFunctions.PaddingTop(capabilities);
            PaddingRightProp.Available = TextEditCapabilitiesFunctions.PaddingRight(capabilities);
            PaddingBottomProp.Available = TextEditCapabilitiesFunctions.PaddingBottom(capabilities);

            LineSpacingProp.Available = TextEditCapabilitiesFunctions.LineSpacing(capabilities);

            BorderWidthProp.Available = TextEditCapabilitiesFunctions.BorderWidth(capabilities);

            LinePatternProp.Available = TextEditCapabilitiesFunctions.LinePattern(capabilities);
            LineEndsProp.Available = TextEditCapabilitiesFunctions.LineEnds(capabilities);

            BulletedListProp.Available = TextEditCapabilitiesFunctions.BulletedList(capabilities);
            NumberedListProp.Available = TextEditCapabilitiesFunctions.NumberedList(capabilities);

            // The state-styles property keeps the full capability value as well as its Available
            // flag, so that it can work with the same capabilities later.
            StateStylesProp.Available = TextEditCapabilitiesFunctions.AnyState(capabilities);
            ((StateStylesStyleProp)StateStylesProp).Capabilities = capabilities;

            ImageProp.Available = TextEditCapabilitiesFunctions.Image(capabilities);
        }

        /// <summary>
        /// Overload for a selection: the objects are wrapped in a DiagramObjectCollection and its
        /// combined Capabilities() result is applied.
        /// </summary>
        [ComVisible(true)] public void UpdateAvailability(IEnumerable<DiagramObject> objects) { UpdateAvailability(new DiagramObjectCollection(objects).Capabilities()); }
        [ComVisible(true)] public void UpdateAvailability(DiagramObject obj) { UpdateAvailability(obj.TextEditCapabilities); }


        /// <summary>
        /// Overrides is forced to false after construction, whatever the base constructor set. With
        /// a null owner, as in GetCompositeStyle, this gives a default style not tied to any
        /// package object.
        /// </summary>
        [ComVisible(true)] public static WidgetStyle GetNonOverriddenStyle(PackageObject owner, string name = "") { return new WidgetStyle(owner, false, name) { Overrides = false }; }

        /// <summary>
        /// The sequence must not be empty, because First() throws InvalidOperationException. The
        /// sequence is enumerated several times (twice through First, once through Skip and again
        /// in UpdateAvailability), so a lazy sequence is re-evaluated each time.
        /// </summary>
        [ComVisible(true)]
        public static WidgetStyle GetCompositeStyle(IEnumerable<DiagramObject> objs, StyleState state = StyleState.Normal)
        {
            var ret = GetNonOverriddenStyle(objs.First().Owner);

            // The first object's style becomes the starting values of the result. With objects A,
            // B and C, A is copied here, then B and then C are merged into it in order by the
            // loop.
            ret.CopyStylePropertiesFrom(state.GetStyle(objs.First(), false), false);

            foreach (DiagramObject obj in objs.Skip(1))
            {
                // An object with no style for this state is merged as a default non-overriding
                // style, so every property key below still finds a counterpart.
                WidgetStyle s = state.GetStyle(obj, false) ?? GetNonOverriddenStyle(null);

                // Only the property names of the result are visited. CompositeWith is called on
                // the result's own property, with the other style's property of the same key as
                // argument.
                foreach (var styleDef in ret.PropNames)
                    ret.GetProp(styleDef).CompositeWith(s.GetProp(styleDef));
            }

            // Availability is worked out last, from the combined capabilities of all objects, so
            // it does not depend on which object came first.
            ret.UpdateAvailability(objs);

            return ret;
        }

        [ComVisible(true)]
        public override Style BaseStyle
        {
            [ComVisible(true)]
            get
            {
                // Returns null when the base-style property is missing or not overridden. Only an
                // overridden value is resolved, by Guid, through the parent document's stylesheet.
                var prop = GetProp(StyleDefinitions.BASE_STYLE);
                if (prop == null || !prop.Overridden)
                    return null;
                return ParentDocument.StyleSheet.GetCustomStyle((Guid)prop.ValueAsObject);
            }
        }

        /// <summary>
        /// Both lookups go through ParentDocument, so they need the style to be attached to a
        /// document.
        /// </summary>
        [ComVisible(true)] public override Style BaseStyleFromId(Guid id) { return ParentDocument.StyleSheet.GetCustomStyle(id); }
        [ComVisible(true)] public override Style BaseStyleFromName(string name) { return ParentDocument.StyleSheet.GetCustomStyleFromName(name); }


#region Saving

        private Drawing.LegacyFill _TempBorderFill;
        private Drawing.LegacyFill _TempFill;
        private Drawing.LegacyFill _TempForeGroundFill;

        /// <summary>
        /// Each legacy load gets a fresh Id, and the loaded name is kept in LegacyName. Initialize
        /// runs again so that every property exists with its default before the saved values
        /// overwrite some of them. Overrides is set to true.
        /// </summary>
        protected override void LoadPre6Styles(ObjectPersistenceContext context)
        {
            Id = Guid.NewGuid();
            LegacyName = Name;

            Initialize();
            Overrides = true;

            if (context.PackageContext.SavedVersion < new Version(4, 8))
            {
                ForeGroundFill = new SolidFill(AxColor.FromArgb((int)((Scalar)context["fore-color"]).Value));
                Fill = new SolidFill(AxColor.FromArgb((int)((Scalar)context["fill-color"]).Value));
                BorderFill = new SolidFill(AxColor.FromArgb((int)((Scalar)context["border-color"]).Value));
            }
            else if (context.PackageContext.SavedVersion <= new Version(5, 2, 0, 0))
            {
                // The referenced legacy fills are only stored here. Turning them into Fill values
                // is left to OnLoadComplete.
                _TempForeGroundFill = (Drawing.LegacySolidFill)((InternalObjectReference)context["fore-color"]).ReferredObject;
                _TempFill = (Drawing.LegacyFill)((InternalObjectReference)context["fill-color"]).ReferredObject;
                _TempBorderFill = (Drawing.LegacyFill)((InternalObjectReference)context["border-color"]).ReferredObject;
            }
            else
            {
                ForeGroundFill = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary)context["fore-color"]);
                Fill = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary)context["fill-color"]);
                BorderFill = SavingFunctions.LoadFillFromKeyedDictionary((KeyedDictionary)context["border-color"]);
            }

            FontName = (string)context["font-name"];
            // The saved font size is converted with the document's legacy base DPI, not stored as
            // read.
            FontSize = AxFont.ConvertToNewDpiSystem((float)context["font-size"], ParentDocument.LegacyDocumentBaseDPI);

            // bool.Parse accepts only "True" or "False", ignoring case and surrounding white
            // space. Any other text throws FormatException, and a missing value throws
            // ArgumentNullException.
            Bold = bool.Parse((string)context["font-bold"]);
            Italic = bool.Parse((string)context["font-italic"]);
            Underline = bool.Parse((string)context["font-underline"]);

            HorizontalAlignment = AlignmentFunctions.GetStringAlignment((string)context["horizontal-alignment"]);
            VerticalAlignment = AlignmentFunctions.GetStringAlignment((string)context["vertical-alignment"]);

            BorderWidth = (float)context["border-width"];

            // Line pattern and line ends are read only when a line pattern was saved. Otherwise
            // they keep the Solid and no-arrow defaults from Initialize.
            if (context["line-pattern"] != null)
            {
                LinePattern = (ConnectorLineStyle)((Scalar)context["line-pattern"]).Value;

                var s = (ConnectorArrowStyle)((Scalar)context["start-line-end"]).Value;
                var e = (ConnectorArrowStyle)((Scalar)context["end-line-end"]).Value;

                LineEnds = new ArrowPair(s, e);
            }
        }

        /// <summary>
        /// Each deferred legacy fill is converted, disposed and cleared, so a second call finds the
        /// fields null and converts nothing. The base handler runs only after all three fills are
        /// in place.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            if (_TempBorderFill != null)
            {
                BorderFill = SavingFunctions.LoadFillFromLegacyFill(_TempBorderFill);
                _TempBorderFill.Dispose();
                _TempBorderFill = null;
            }

            if (_TempFill != null)
            {
                Fill = SavingFunctions.LoadFillFromLegacyFill(_TempFill);
                _TempFill.Dispose();
                _TempFill = null;
            }

            if (_TempForeGroundFill != null)
            {
                ForeGroundFill = SavingFunctions.LoadFillFromLegacyFill(_TempForeGroundFill);
                _TempForeGroundFill.Dispose();
                _TempForeGroundFill = null;
            }

            base.OnLoadComplete(e);
        }

#endregion

        /// <summary>
        /// For each property whose value is not available, as ValueAvailableTo reports, the value
        /// with the same name is copied from the given style. When the given style is null, a newly
        /// constructed WidgetStyle supplies it instead.
        /// </summary>
        [ComVisible(true)]
        public void Repair(WidgetStyle style)
        {
            var newStyle = style ?? new WidgetStyle();
            foreach (var p in Props)
            {
                if (!p.ValueAvailableTo(p))
                    p.CopyValueFrom(newStyle.GetProp(p.Name), null);
            }
        }

        [ComVisible(true)]
        public RichTextStyle ToRichTextStyle()
        {
            // The rich-text style decides which names are carried over. For each of its names, the
            // property registered in this style under that key is added.
            var richTextStyle = new RichTextStyle(new TextRun());
            // ToList takes a snapshot of the names first, so the AddProp calls inside the loop do
            // not change the sequence being enumerated.
            foreach (var propName in richTextStyle.PropNames.ToList())
                richTextStyle.AddProp(GetProp(propName));
            return richTextStyle;
        }
    }
}
