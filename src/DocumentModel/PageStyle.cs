/*
 * Holds a page's style settings and turns them into things callers can use directly. These
 * settings are the base style, page alignment, fill, a background image with its alignment and
 * repeat mode, and the sketch options: sketch factor, colour style, font and border width.
 * Initialize registers each setting with its default under a StyleDefinitions key, and every
 * property accessor fetches that setting back by the same key. GetBackgroundCss builds CSS
 * background declarations from the image settings through two private helpers. Base styles are
 * looked up in the parent document's PageStyleSheet. The sketch flags report which settings differ
 * from their defaults, and ApplySketchStyle uses them to rewrite the font and colour of text runs.
 */
using System;
using Quaratia.Constants;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;


namespace Quaratia.DocumentModel
{
    public class PageStyle : Style, ISketchStyle, IStyle
    {
        #region Constructors and Initialization
        #region Constructors
        public PageStyle() { }
        public PageStyle(PackageObject owner) : base(owner) { }
        public PageStyle(PackageObject owner, Guid id) : base(owner, id) { }
        #endregion Constructors
        

        /// <summary>
        /// Returns the same fixed identifier for every page style instance.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override string TypeName
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return "Quaratia:PageStyle"; }
        }

        /// <summary>
        /// Each accessor looks up the property Initialize registered under the same key and casts
        /// it. The cast only succeeds because Initialize registers that key with this exact
        /// property type.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<Guid> BaseStyleProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<Guid>)GetProp(StyleDefinitions.BASE_STYLE); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<LayoutAlignment> PageAlignmentProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<LayoutAlignment>)GetProp(StyleDefinitions.PAGE_ALIGNMENT); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public FillStyleProp FillProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (FillStyleProp)GetProp(StyleDefinitions.FILL); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<HashedImageRef> ImageProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<HashedImageRef>)GetProp(StyleDefinitions.IMAGE); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<LayoutAlignment> ImageHorizontalAlignmentProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<LayoutAlignment>)GetProp(StyleDefinitions.IMAGE_HORIZONTAL_ALIGNMENT); }
        }
        
        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<LayoutAlignment> ImageVerticalAlignmentProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<LayoutAlignment>)GetProp(StyleDefinitions.IMAGE_VERTICAL_ALIGNMENT); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public StyleProp<ImageRepeat> ImageRepeatProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<ImageRepeat>)GetProp(StyleDefinitions.IMAGE_REPEAT); }
        }

        /// <summary>
        /// Builds the image declarations from the repeat, horizontal and vertical alignment
        /// settings. For example, with the defaults RepeatNone, Near and Near, and "bg.png", it
        /// gives background-image url('bg.png'), position "left top", repeat "no-repeat" and no
        /// attachment line.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public string GetBackgroundCss(string filename)
        {
            const string format = "\r\n    background-image: {0};\r\n    background-position: {1};\r\n    background-repeat: {2};{3}";
            var repeatValue = GetRepeatCssValue();
            var positionValue = GetPositionCssValue();


            // Any vertical alignment other than Near (Center or Far) adds a fixed
            // background-attachment declaration. Near adds nothing.
            return String.Format(format, "url('" + filename + "')", positionValue, repeatValue,
                                 ImageVerticalAlignmentProp.Value != LayoutAlignment.Near ? "\r\n    background-attachment:fixed;" : "");
        }

        /// <summary>
        /// Maps the repeat setting to its CSS keyword. A value outside the four cases gives an
        /// empty string, which leaves the background-repeat declaration empty.
        /// </summary>
        private string GetRepeatCssValue()
        {
            switch (ImageRepeatProp.Value)
            {
                case ImageRepeat.RepeatNone:
                    return "no-repeat";
                case ImageRepeat.RepeatBoth:
                    return "repeat";
                case ImageRepeat.RepeatHorizontally:
                    return "repeat-x";
                case ImageRepeat.RepeatVertically:
                    return "repeat-y";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Joins the horizontal and vertical keywords with a space, for example Center and Far give
        /// "center bottom". An alignment outside the three cases contributes nothing, so the result
        /// could be " top" or "left ".
        /// </summary>
        private string GetPositionCssValue()
        {
            var value = "";
            switch (ImageHorizontalAlignmentProp.Value)
            {
                case LayoutAlignment.Near:
                    value += "left";
                    break;
                case LayoutAlignment.Center:
                    value += "center";
                    break;
                case LayoutAlignment.Far:
                    value += "right";
                    break;
            }
            value += " ";
            switch (ImageVerticalAlignmentProp.Value)
            {
                case LayoutAlignment.Near:
                    value += "top";
                    break;
                case LayoutAlignment.Center:
                    value += "center";
                    break;
                case LayoutAlignment.Far:
                    value += "bottom";
                    break;
            }
            return value;
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public IStyleProp<float> SketchFactorProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<float>)GetProp(StyleDefinitions.SKETCH_FACTOR); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IStyleProp<ColorStyle> ColorStyleProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<ColorStyle>)GetProp(StyleDefinitions.COLOR_STYLE); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IStyleProp<string> FontNameProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<string>)GetProp(StyleDefinitions.FONT_NAME); }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public IStyleProp<float> BorderWidthProp
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return (StyleProp<float>)GetProp(StyleDefinitions.BORDER_WIDTH); }
        }

        /// <summary>
        /// Registers every setting with its default. With these defaults the colour style is
        /// AppliedColor, the font is the applied-font string and the sketch factor and border width
        /// are 0. A freshly built page style therefore reports no sketch shape, image or text
        /// changes, and ApplySketchStyle leaves text untouched.
        /// </summary>
        protected override void Initialize()
        {
            AddProp(new StyleProp<Guid>(StyleSheet.DEFAULT_STYLE_GUID, StyleDefinitions.BASE_STYLE, true));
            AddProp(new StyleProp<LayoutAlignment>(LayoutAlignment.Near, StyleDefinitions.PAGE_ALIGNMENT, true));
            AddProp(new FillStyleProp(new SolidFill(AxColor.White), StyleDefinitions.FILL) { AllowAll = false });
            AddProp(new StyleProp<HashedImageRef>(HashedImageRef.EmptyImage, StyleDefinitions.IMAGE, true));
            AddProp(new StyleProp<LayoutAlignment>(LayoutAlignment.Near, StyleDefinitions.IMAGE_HORIZONTAL_ALIGNMENT, true));
            AddProp(new StyleProp<LayoutAlignment>(LayoutAlignment.Near, StyleDefinitions.IMAGE_VERTICAL_ALIGNMENT, true));
            AddProp(new StyleProp<ImageRepeat>(ImageRepeat.RepeatNone, StyleDefinitions.IMAGE_REPEAT, true));            
            AddProp(new StyleProp<float>(0, StyleDefinitions.SKETCH_FACTOR, true));
            AddProp(new StyleProp<ColorStyle>(ColorStyle.AppliedColor, StyleDefinitions.COLOR_STYLE, true));
            AddProp(new StyleProp<string>(SketchyGraphics.APPLIED_FONT_STRING, StyleDefinitions.FONT_NAME, true));
            AddProp(new StyleProp<float>(0, StyleDefinitions.BORDER_WIDTH, true));
        }
        #endregion Constructors and Initialization


        #region Methods
        /// <summary>
        /// Creates a new page style for the owner with the given name and with Overrides set to
        /// false. The name defaults to an empty string.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static PageStyle GetNonOverriddenStyle(PackageObject owner, string name="")
        {
            var dup = new PageStyle(owner) ;
            dup.Name = name;
            dup.Overrides = false;
            return dup;
        }
        
        /// <summary>
        /// Returns null when no base-style property exists or when it is not overridden, so the
        /// default base GUID set in Initialize alone never resolves to a style. Otherwise it looks
        /// up the stored GUID in the parent document's page style sheet.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override Style BaseStyle
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get
            {
                var basePageStyle = GetProp(StyleDefinitions.BASE_STYLE);
                return basePageStyle == null || !basePageStyle.Overridden ? null : ParentDocument.PageStyleSheet.GetPageStyle((Guid)basePageStyle.ValueAsObject);
            }
        }

        /// <summary>
        /// Resolution goes through the parent document's page style sheet, so a style without a
        /// parent document cannot resolve base styles.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override Style BaseStyleFromId(Guid id)
        {
            return ParentDocument.PageStyleSheet.GetPageStyle(id);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override Style BaseStyleFromName(string name)
        {
            return ParentDocument.PageStyleSheet.GetPageStyleFromName(name);
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// Gives 0 only when the colour style is overridden and is something other than
        /// AppliedColor; every other case gives 1. A non-overridden Grayscale value still yields 1.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public float ColorSaturation
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return  ColorStyleProp.Overridden && ColorStyleProp.Value != ColorStyle.AppliedColor ? 0 : 1; }
        }

        /// <summary>
        /// True when any shape-related sketch setting differs from its Initialize default: colour
        /// style, sketch factor or border width. This reads the values without checking whether
        /// they are overridden.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool HasSketchShapeChanges
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return ColorStyleProp.Value != ColorStyle.AppliedColor || SketchFactorProp.Value != 0 || BorderWidthProp.Value != 0; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool HasSketchImageChanges
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return ColorStyleProp.Value != ColorStyle.AppliedColor; }
        }

        /// <summary>
        /// True when the font name or the colour style differs from its default. ApplySketchStyle
        /// returns early on this flag.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool HasSketchTextChanges
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return FontNameProp.Value != SketchyGraphics.APPLIED_FONT_STRING || ColorStyleProp.Value != ColorStyle.AppliedColor; }
        }
        #endregion Properties


        /// <summary>
        /// Changes each run of the attributed string in place. It returns immediately when
        /// HasSketchTextChanges is false, so default settings cost no per-run work.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public void ApplySketchStyle(AxAttributedString attrString)
        {
            if (!HasSketchTextChanges) return;
            foreach(var textRun in attrString.Runs)
            {
                // Only a non-default font name is pushed onto the run, through the property's own
                // ApplyValue.
                if (FontNameProp.Value != SketchyGraphics.APPLIED_FONT_STRING) 
                    FontNameProp.ApplyValue(textRun, null);

                var colorStyleProp = ColorStyleProp;
                // Greyscale is applied only when the colour style is both overridden and
                // Grayscale. This matches the condition under which ColorSaturation returns 0.
                if (colorStyleProp.Overridden && colorStyleProp.Value == ColorStyle.Grayscale)
                {
                    // The cast expects every run's fore-ground fill to be a SolidFill. Its colour
                    // is replaced by a fully desaturated copy, saturation 0.
                    var saturatedColor = ((SolidFill) textRun.ForeGroundFill).Color.GetSaturatedColor(0f);
                    textRun.ForeGroundFill = new SolidFill(saturatedColor);
                }
            }
        }
    }
}
