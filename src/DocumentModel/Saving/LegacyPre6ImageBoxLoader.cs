/*
 * Reads an image box's pre-6 saved properties from an ObjectPersistenceContext in two phases. The
 * constructor sets the tooltip and connector-point flag on the image box at once, and holds five
 * image references and an optional preserve-corners rectangle in readonly fields.
 * DoOnLoadComplete, which must run after the constructor, then applies them. The main image is
 * always assigned. Each non-empty state image is added as an image property to the style for its
 * state, reusing that state's existing style or starting from the owner's non-overridden style.
 */
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.DocumentModel.Objects;
using Quaratia.Platform;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Saving
{
    internal class LegacyPre6ImageBoxLoader
    {
        readonly HashedImageRef _Image;
        readonly HashedImageRef _MouseOverImage;
        readonly HashedImageRef _SelectedImage;
        readonly HashedImageRef _DisabledImage;
        readonly HashedImageRef _MouseDownImage;

        /// <summary>
        /// Assigned only when a preserve-corners-x key exists; DoOnLoadComplete applies it only
        /// when it differs from AxRectangleF.Empty.
        /// </summary>
        readonly AxRectangleF _PreserveCornersRectangle;

        public LegacyPre6ImageBoxLoader(ObjectPersistenceContext context, ImageBox imageBox)
        {
            // Each image is read from three keys (stream, extension, hash); an absent stream key
            // yields an empty reference that DoOnLoadComplete skips.
            _Image = SavingFunctions.GetHashedImageRefFromPre6Save(context, "displayed-image",
                                                            "image-extension", "image-hash");
            _MouseOverImage = SavingFunctions.GetHashedImageRefFromPre6Save(context, "rollover-image",
                                                       "rollover-image-extension", "rollover-image-hash");
            _MouseDownImage = SavingFunctions.GetHashedImageRefFromPre6Save(context, "mousedown-image",
                                                           "mousedown-image-extension", "mousedown-image-hash");
            _SelectedImage = SavingFunctions.GetHashedImageRefFromPre6Save(context, "selected-image",
                                                          "selected-image-extension", "selected-image-hash");
            _DisabledImage = SavingFunctions.GetHashedImageRefFromPre6Save(context, "disabled-image",
                                                          "disabled-image-extension", "disabled-image-hash");

            // Only a present alt-text replaces the tooltip, so an absent key keeps whatever
            // tooltip the image box already has.
            if (context["alt-text"] != null)
                imageBox.ToolTip = (string) context["alt-text"];

            // The string is compared with bool.TrueString using ordinary case-sensitive equality,
            // so only "True" turns the flag on.
            if (context["has-connector-points"] != null)
                imageBox.HasConnectorPoints = bool.TrueString == (string) context["has-connector-points"];

            // Only the x key is checked; y, width and height are cast without checks, so all four
            // are expected together.
            if (context["preserve-corners-x"] != null)
            {
                float x = (float) context["preserve-corners-x"];
                float y = (float) context["preserve-corners-y"];
                float width = (float) context["preserve-corners-width"];
                float height = (float) context["preserve-corners-height"];
                
                _PreserveCornersRectangle = new AxRectangleF(x, y, width, height);
            }
        }

        [ComVisible(true)]
        public void DoOnLoadComplete(ImageBox imageBox)
        {
            imageBox.Image = _Image;

            HashedImageRef mouseOverImage = _MouseOverImage;
            if (!mouseOverImage.IsEmpty())
            {
                // When the state has no style yet, one is built from the owner's non-overridden
                // style and attached by the assignment below. Without that assignment the new
                // style and its image would be lost.
                var mouseOverStyle = imageBox[StyleState.MouseOver] ?? WidgetStyle.GetNonOverriddenStyle(imageBox.Owner, "");
                mouseOverStyle.AddProp(new StyleProp<HashedImageRef>(_MouseOverImage,
                                  StyleDefinitions.IMAGE, true));

                imageBox[StyleState.MouseOver] = mouseOverStyle;
            }

            HashedImageRef mouseDownImage = _MouseDownImage;
            if (!mouseDownImage.IsEmpty())
            {
                var mouseDownStyle = imageBox[StyleState.MouseDown] ?? WidgetStyle.GetNonOverriddenStyle(imageBox.Owner, "");
                mouseDownStyle.AddProp(new StyleProp<HashedImageRef>(_MouseDownImage,
                                  StyleDefinitions.IMAGE, true));
                // The mouse-down and selected states also set ImageProp.ValueOverridden to the
                // image; the mouse-over and disabled states only add the property.
                mouseDownStyle.ImageProp.ValueOverridden = _MouseDownImage;

                imageBox[StyleState.MouseDown] = mouseDownStyle;
            }
            
            HashedImageRef selectedImage = _SelectedImage;
            if (!selectedImage.IsEmpty())
            {

                var selectedStyle = imageBox[StyleState.Selected] ?? WidgetStyle.GetNonOverriddenStyle(imageBox.Owner, "");
                selectedStyle.AddProp(new StyleProp<HashedImageRef>(_SelectedImage,
                                  StyleDefinitions.IMAGE, true));
                selectedStyle.ImageProp.ValueOverridden = _SelectedImage;

                imageBox[StyleState.Selected] = selectedStyle;
            }

            HashedImageRef disabledImage = _DisabledImage;
            if (!disabledImage.IsEmpty()) {
                var disabledStyle = imageBox[StyleState.Disabled] ?? WidgetStyle.GetNonOverriddenStyle(imageBox.Owner, "");
                disabledStyle.AddProp(new StyleProp<HashedImageRef>(_DisabledImage,
                                  StyleDefinitions.IMAGE, true));

                imageBox[StyleState.Disabled] = disabledStyle;
            }


            if (_PreserveCornersRectangle != AxRectangleF.Empty)
                imageBox.PreserveCornersRectangle = _PreserveCornersRectangle;
        }
    }
}
