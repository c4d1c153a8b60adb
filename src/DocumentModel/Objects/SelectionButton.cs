using System;
using System.Runtime.InteropServices;
using Quaratia.Drawing;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.Objects
{
    ///<summary>
    ///Represents an Selection Button control
    ///</summary>
    internal abstract class SelectionButton : TextRectangleBase
    {
        #region CONSTRUCTORS
        ///<summary>
        ///Create a new SelectionButton
        ///</summary>
        ///<param name="owner">The owner of this object, either a Project or another DiagramObject</param>
        public SelectionButton(PackageObject owner) : base(owner)
        {
            // Only newly created buttons get the placeholder text. Loaded buttons keep whatever
            // text the loaded data supplies.
            RichTextPanel.Text = RichTextObject.ENTER_TEXT;
        }

        ///<summary>
        ///Create a new SelectionButton
        ///</summary>
        ///<param name="owner">The owner of this object, either a Project or another DiagramObject</param>
        ///<param name="id">The id of an existing SelectionButton</param>
        public SelectionButton(PackageObject owner, Guid id) : base(owner, id)
        {
        }
        #endregion CONSTRUCTORS

        #region FIELDS

        ///<summary>
        ///Event raised when the Selection Button AlignmentChanges
        ///</summary>
        public event EventHandler AlignmentChanged;

        private bool _AlightSelectionButtonRight = false;

        private bool _Selected = false;

        private bool _Disabled = false;

        #endregion FIELDS

        #region PROPERTIES

        ///<summary>
        ///Indicates whether the Selection Button is Selected.
        ///</summary>
        [ComVisible(true)]
        public bool Selected
        {
            get { return _Selected; }
            set { _Selected = value; }
        }

        ///<summary>
        ///Indicates whether the Selection Button is Disabled
        ///</summary>
        [ComVisible(true)]
        public bool Disabled
        {
            get { return _Disabled; }
            // Unlike alignment, changing Selected or Disabled causes no relayout and raises no
            // event.
            set { _Disabled = value; }
        }

        ///<summary>
        ///Indicates whether the Selection Button should be aligned to the right
        ///</summary>
        [ComVisible(true)]
        public bool AlignSelectionButtonRight
        {
            get { return _AlightSelectionButtonRight; }
            set
            {
                // Store the value first, because UpdateRichTextLocation reads
                // AlignSelectionButtonRight. The event fires only after the size has been updated.
                _AlightSelectionButtonRight = value;
                UpdateRichTextLocation();
                OnAlignmentChanged(EventArgs.Empty);
            }
        }

        ///<inheritdoc/>
        [ComVisible(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            get
            {
                return
                    TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold |
                    TextEditCapabilities.Italic | TextEditCapabilities.Underline | TextEditCapabilities.FontFill |
                    TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter |
                    TextEditCapabilities.HorizontalAlignRight | TextEditCapabilities.VerticalAlignTop |
                    TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom |
                    TextEditCapabilities.StyleName;
            }
        }
        #endregion PROPERTIES

        #region CONSTANTS

        protected static readonly AxSizeF
            SELECTION_BUTTON_SIZE = new AxSizeF(14, 14); // SELECTION BUTTON SIZE INCLUDING PADDING.

        protected static readonly AxSizeF SELECTION_BUTTON_HTML_OFFSET = new AxSizeF(3, 4);

        private const float PADDING = 2;
        #endregion CONSTANTS

        #region METHODS

        ///<summary>
        ///Raises the AlignmentChanged event
        ///</summary>
        ///<param name="e">The event arguments</param>
        protected void OnAlignmentChanged(EventArgs e)
        {
            if (AlignmentChanged != null)
                AlignmentChanged(this, e);
        }

        /// <summary>
        /// Reserves horizontal room for the box beside the text. The box width is converted from
        /// the document's measurement units to pixels, so a pixel document reserves 14.
        /// </summary>
        protected override float AdditionalWidthPadding
        {
            get
            {
                DiagramUnits sourceUnits = ParentDocument.MeasurementUnits;
                const DiagramUnits targetUnits = DiagramUnits.Pixels;
                AxSizeF sizeToConvert = SELECTION_BUTTON_SIZE;
                return UnitFunctions.Convert(sourceUnits, targetUnits, sizeToConvert.Width);
            }
        }

        private static AxSizeF SelectionButtonHtmlOffset
        {
            get
            {
                return SELECTION_BUTTON_HTML_OFFSET;
            }
        }

        /// <summary>
        /// The rich text location for the SelectionButton
        /// </summary>
        protected override void UpdateRichTextLocation()
        {
            // Assumes the first child object is the RichTextPanel that holds the label.
            var r = (RichTextPanel)DiagramObjects[0];

            var richTextSize = r.Size;

            // With the box on the right, the text starts at the left padding. Otherwise it starts
            // after the box. For example, PaddingLeft 2 with 14 reserved gives x = 16.
            r.Location = new AxPointF(AlignSelectionButtonRight ? PaddingLeft : PaddingLeft + AdditionalWidthPadding, 0);

            var selectionRectangle = GetSelectionBoxRectangle();
            // The box is collapsed to a one-unit strip, so only its top position, not its full
            // height, can stretch the union.
            selectionRectangle = new AxRectangleF(selectionRectangle.Location, new AxSizeF(selectionRectangle.Width, 1));

            var textRectangle = new AxRectangleF((r.GetRelativeLocation(Location)), richTextSize);

            var boundingRect = DrawingFunctions.Union(selectionRectangle, textRectangle);

            // Only the height follows the content. The width the user set is kept.
            SetSize(new AxSizeF(Size.Width, boundingRect.Height));
        }

        ///<summary>
        ///Gets the rectangle that defines the Selection Button's control box.
        ///</summary>
        ///<remarks>The reference rectangle is exported as the BoundingRectangle of the SelectionButton in the plugin API</remarks>
        ///<param name="gfx">The Graphics device on which the rectangle will be drawn</param>
        ///<returns>A rectangle marking the location of the SelectionButton's control box.</returns>
        [ComVisible(true)]
        public virtual AxRectangleF GetSelectionBoxRectangle(IGraphics gfx)
        {
            var rectangle = Rectangle;

            var boxSize = SELECTION_BUTTON_SIZE;
            var paddingSize = new AxSizeF(PADDING, PADDING);
            // Only the padding is transformed from world to device space. The box size is used as
            // it stands.
            var devicePaddingSize = DrawingFunctions.TransformSize(AxCoordinateSpace.World, AxCoordinateSpace.Device, paddingSize, gfx);

            var verticalAlignment = VerticalAlignment;
            float y;
            switch (verticalAlignment)
            {
                case AxStringAlignment.Near:        
                    y = rectangle.Y + devicePaddingSize.Height;
                    break;
                case AxStringAlignment.Center:
                    // Centred, but never higher than top plus padding. For example, Y 0, height
                    // 30, padding 2: 15 - 7 = 8, and max(8, 2) = 8.
                    y = Math.Max(rectangle.Y + rectangle.Height / 2 - boxSize.Height / 2, rectangle.Y + devicePaddingSize.Height);
                    break;
                case AxStringAlignment.Far:
                    // Bottom-aligned and clamped the same way. For example, Y 0, height 30: 30 - 2
                    // - 14 = 14. A rectangle shorter than the box pins it at top plus padding.
                    y = Math.Max(rectangle.Y + rectangle.Height - devicePaddingSize.Height - boxSize.Height, rectangle.Y + devicePaddingSize.Height);
                    break;
                default:
                    // Any other alignment value is placed like Far.
                    y = Math.Max(rectangle.Y + rectangle.Height - devicePaddingSize.Height - boxSize.Height, rectangle.Y + devicePaddingSize.Height);
                    break;
            }

            // Horizontally the box sits flush against the left or right edge of the rectangle,
            // with no padding applied.
            return AlignSelectionButtonRight ?
                new AxRectangleF(rectangle.Right - boxSize.Width, y, boxSize.Width, boxSize.Height) :
                new AxRectangleF(rectangle.X, y, boxSize.Width, boxSize.Height);
        }

        ///<summary>
        ///Gets the Selection Button's control box in world coordinate space.
        ///</summary>
        [ComVisible(true)]
        public AxRectangleF GetSelectionBoxRectangle()
        {
            var g = AxPlatform.DrawingServices.GetPlatformGraphics();
            // The current transform must be applied before measuring, because padding is converted
            // to device space using this graphics.
            ApplyCurrentTransform(g);
            var returnRect = GetSelectionBoxRectangle(g);
            g.Dispose();
            return returnRect;
        }

        protected override bool AllowTextAlign()
        {
            return false;
        }
        #endregion METHODS

        /// <summary>
        /// Builds the CSS position of the check box relative to the object's own rectangle, shifted
        /// by the HTML offset. For example, a box at the left edge gives left equal to minus 3 in
        /// HTML units. positionType is inserted as given. The fixed culture keeps the decimal
        /// separator stable.
        /// </summary>
        [ComVisible(true)]
        public string GetSelectButtonBaseStyles(AxRectangleF refOffsetRect, string positionType)
        {
            var htmlUnits = UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
            var selectionBoxRect = GetSelectionBoxRectangle();
            var htmlOffset = SelectionButtonHtmlOffset;

            return String.Format(DiagramObject._BaseCulture,
                "position:" + positionType + "; left:{0}" + htmlUnits + "; top:{1}" + htmlUnits + ";",
                RectangularDiagramObject.RoundSingle(selectionBoxRect.Left - htmlOffset.Width - Rectangle.Left),
                RectangularDiagramObject.RoundSingle(selectionBoxRect.Top - htmlOffset.Height - Rectangle.Top),
                RectangularDiagramObject.RoundSingle(selectionBoxRect.Width),
                RectangularDiagramObject.RoundSingle(selectionBoxRect.Height));
        }
        #region PERSISTENCE

        ///<inheritdoc />
        public override void CommitObjectData()
        {
            base.CommitObjectData();
            // bool.ToString writes "True" or "False", which LoadObjectData compares against.
            AssociatedContext["selected-state"] = Selected.ToString();
            AssociatedContext["align-selection-button-right"] =
                _AlightSelectionButtonRight.ToString();
            AssociatedContext["disabled"] = Disabled.ToString();
        }

        ///<inheritdoc />
        public override void LoadObjectData()
        {
            base.LoadObjectData();
            // Anything other than exactly "False", including a missing entry, loads as true.
            Selected = ((string)AssociatedContext["selected-state"] != "False");
            // The field is set directly, so loading neither relays out the text nor raises
            // AlignmentChanged.
            _AlightSelectionButtonRight =
                ((string)AssociatedContext["align-selection-button-right"] != "False");
            Disabled = ((string)AssociatedContext["disabled"] != "False");
        }
        #endregion PERSISTENCE
    }
}
