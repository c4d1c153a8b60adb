/*
 * An image diagram object that draws the image from its style chain in one of two ways. With no
 * corner rectangle set, the image is stretched over the box. With one set, it is drawn as nine
 * patches whose corners keep their pixel size. Setting the corner rectangle, resizing, or changing
 * the image style rebuilds the paired SrcRects/DestRects lists, which Render reads by index 0 to
 * 8. HTML output finds or writes one image file per style state, and a button shape's look can be
 * copied by turning each of its state styles into a bitmap. Saving stores the connector flag and
 * the corner rectangle, while files older than version 6 hand off to a legacy loader that runs
 * once loading completes.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Linq;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// Editable image object; the nine-patch lists and the corner rectangle are per instance, but
	/// the connector point table is shared by every ImageBox.
	/// </summary>
	internal class ImageBox : RectangleObjectBase, IEditableObject
	{
		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new[] { InteractionEventType.OnClick, InteractionEventType.OnMouseOver, InteractionEventType.OnMouseOut };

		/// <summary>
		/// Static, so every ImageBox hands out the same dictionary instance; it is built eagerly by
		/// the owner-only constructor and lazily by the ConnectorPoints getter.
		/// </summary>
		private static SortedDictionary<string, ConnectorPoint> _ConnectorPoints;

		/// <summary>
		/// AxRectangleF.Empty selects plain stretched drawing; otherwise X, Y, Right and Bottom are
		/// fractions of the image size, e.g. X = 0.25 on a 40 px wide image gives a 10 px left
		/// margin.
		/// </summary>
		private AxRectangleF _PreserveCornersRectangle = AxRectangleF.Empty;

		/// <summary>
		/// Only set by LoadObjectData for files saved before version 6; OnLoadComplete runs it and
		/// then clears it.
		/// </summary>
		private LegacyPre6ImageBoxLoader _LegacyPre6Loader;

		#region Constructors

		public ImageBox(PackageObject owner)
			: base(owner)
		{
			SrcRects = new List<AxRectangleF>();
			DestRects = new List<AxRectangleF>();

			InitializeConnectorPoints();
		}

		/// <summary>
		/// Unlike the owner-only constructor this one does not build the connector table; the
		/// ConnectorPoints getter fills it on first use instead.
		/// </summary>
		public ImageBox(PackageObject owner, Guid id) : base(owner, id)
		{
			SrcRects = new List<AxRectangleF>();
			DestRects = new List<AxRectangleF>();
		}

		/// <summary>
		/// Places one point at the middle of each edge, with a direction opposite to that edge (top
		/// points Down, left points Right), and replaces the shared table wholesale.
		/// </summary>
		private static void InitializeConnectorPoints()
		{
			var connectorPoints = new SortedDictionary<string, ConnectorPoint>
			{
				{ "top", new ConnectorPoint { Direction = ConnectorPointDirection.Down, UnitRelativeLocation = new AxPointF(0.5f, 0) }},
				{ "left", new ConnectorPoint { Direction = ConnectorPointDirection.Right, UnitRelativeLocation = new AxPointF(0, 0.5f) }},
				{ "right", new ConnectorPoint { Direction = ConnectorPointDirection.Left, UnitRelativeLocation = new AxPointF(1, 0.5f) }},
				{ "bottom", new ConnectorPoint { Direction = ConnectorPointDirection.Up, UnitRelativeLocation = new AxPointF(0.5f, 1) }}
			};

			_ConnectorPoints = connectorPoints;
		}

		#endregion

		#region Properties

		[ComVisible(true)]
		public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
		{
			get { return SUPPORTED_EVENT_TYPES; }
		}

		[ComVisible(true)]
		public AxRectangleF PreserveCornersRectangle
		{
			get { return _PreserveCornersRectangle; }
			// Rebuilds the nine patches right away so drawing matches the new corners;
			// LoadObjectData writes the field directly and skips this.
			set
			{
				_PreserveCornersRectangle = value;
				InitializeSrcAndDestRects();
			}
		}

		[ComVisible(true)]
		public bool HasConnectorPoints { get; set; }

		[ComVisible(true)]
		public override IDictionary<string, ConnectorPoint> ConnectorPoints
		{
			// Returns null, not an empty dictionary, when HasConnectorPoints is false, so callers
			// must allow for null.
			get
			{
				if (!HasConnectorPoints)
				{
					return null;
				}

				if (_ConnectorPoints == null)
				{
					InitializeConnectorPoints();
				}

				return _ConnectorPoints;
			}
		}

		#endregion

		#region Rendering

		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			// Graphics contexts use the private raster Render below and Html contexts use the base
			// HTML renderer; any other render type reaches only the base.Render(ctx) call that
			// follows for every type.
			switch (ctx.Type)
			{
				case DiagramRenderType.Graphics:
					Render((IGraphics)ctx.Context);
					break;
				case DiagramRenderType.Html:
					base.Render((HtmlRenderingContext)ctx.Context);
					break;
			}
			base.Render(ctx);
		}

		/// <summary>
		/// Generated images are forced whenever nine-patch mode is on or sketch images changed;
		/// otherwise only PNG or extension-less images use them, e.g. ".jpg" returns false.
		/// </summary>
		protected override bool UseGeneratedImages(HtmlRenderingContext hrc, StyleState styleState)
		{
			var wasResized = _PreserveCornersRectangle != AxRectangleF.Empty;
			var sketchImagesUpdated = hrc.HasSketchImageChanges;
			if (wasResized || sketchImagesUpdated)
				return true;

			var style = styleState.GetStyle(this);
			var ext = style.ImageProp.Value.ImageFileExtension;
			return string.IsNullOrEmpty(ext) || ext.EndsWith("png");
		}

		[ComVisible(true)]
		public override bool HasImage(StyleState state)
		{
			// True only when the state's style explicitly overrides its image property, not when
			// the image is merely inherited.
			var style = state.GetStyle(this);
			return style != null && style.ImageProp != null && style.ImageProp.Overridden;
		}

		protected override string GetImagePath(HtmlRenderingContext hrc, string id, bool tryUseExisting, StyleState state)
		{
			return GetImagePathHelper(state, hrc, id);
		}

		/// <summary>
		/// Always reads the image from the style chain, not from the given state's style. With no
		/// image data it returns a transparent placeholder and sets the image's extension to
		/// ".gif". A cached path keyed by state, generated flag, hash, corner rectangle and Size is
		/// reused and queued for preloading once. Otherwise it tries the base generator, and falls
		/// back to writing the original image to a new file. The new path is then registered so the
		/// next lookup with the same key hits.
		/// </summary>
		private string GetImagePathHelper(StyleState state, HtmlRenderingContext hrc, string scriptObjectId)
		{
			var image = (HashedImageRef) Chain[StyleDefinitions.IMAGE];
			if (image.ImageBinaryStream == null)
			{
				image.ImageFileExtension = ".gif";
				return "resources/images/transparent.gif";
			}

			bool useGenerated = UseGeneratedImages(hrc, state);
			string path = hrc.GetExistingImagePath(state.ToString(), useGenerated, image.ImageHash, _PreserveCornersRectangle, Size);
			if (path.Length > 0)
			{
				// The check keeps each path at most once in the preload list when several objects
				// share an image.
				if (!hrc.PreloadImages.Contains(path))
				{
					hrc.PreloadImages.Add(path);
				}
				return path;
			}

			if (useGenerated)
			{
				path = base.GetImagePath(hrc, scriptObjectId, false, state);
			}

			if (path.Length == 0)
			{
				bool dummy;
				// The out flag from the base overload is not needed here; the path uses the
				// image's own extension.
				path = GetImagePath(hrc, hrc.ResourcePath, scriptObjectId, image.ImageFileExtension, false, state.ToString(), out dummy);

				string fullPath = GetFullImagePathFromRelative(hrc.FullResourcePath, path);
				SaveHashedImageToFile(image, fullPath);
			}

			hrc.AddImageBoxImageFileDefinitionToPath(state.ToString(), image.ImageHash, _PreserveCornersRectangle, Size, path);
			return path;
		}

		protected override bool IsTransparent { get { return false; } }

		protected override AxRectangleF ImageOffset { get { return new AxRectangleF(0, 0, 0, 0); } }

		[ComVisible(true)]
		public IImage DisplayImage
		{
			get
			{
				// No null check on Image, so an image must be present on the style chain before
				// this is read.
				var image = Image;
				return image.DisplayImage;
			}
		}

		[ComVisible(true)]
		public HashedImageRef Image
		{
			get { return (HashedImageRef) Chain[StyleDefinitions.IMAGE]; }
			set { Chain[StyleDefinitions.IMAGE] = value; }
		}

		protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
		{
			// The rects depend on DisplayImage.Size, so a new image needs new patches before
			// listeners are told of the change.
			if (e.Contains(StyleDefinitions.IMAGE)) InitializeSrcAndDestRects();
			base.OnStylePropertyChanged(e);
		}

		private void Render(IGraphics gfx)
		{
			Render(gfx, Rectangle);
		}

		/// <summary>
		/// Returns early when there is no display image. Nearest-neighbour sampling with half-pixel
		/// offset is set, and the saved graphics state is restored at the end so those settings do
		/// not leak to later drawing.
		/// </summary>
		private void Render(IGraphics gfx, AxRectangleF rect)
		{
			var image = DisplayImage;
			if (image == null)
				return;

			var saveState = gfx.Save();
			gfx.InterpolationMode = InterpolationMode.NearestNeighbor;
			gfx.PixelOffsetMode = PixelOffsetMode.Half;

			if (_PreserveCornersRectangle == AxRectangleF.Empty)
			{
				gfx.DrawImage(image, rect);
			}
			else
			{
				// Covers objects whose corner rectangle was loaded without going through the
				// setter, which leaves the lists empty.
				if (DestRects.IsEmpty())
				{
					InitializeSrcAndDestRects();
				}

				// Draws all nine entries; placeholders for skipped patches are empty rects.
				// DestRects are relative to (0,0), so Location is added to place them on the page.
				for (int i = 0; i < 9; ++i)
				{
					var destRect = DestRects[i];
					if (rect != AxRectangleF.Empty)
						gfx.DrawImage(image, new AxRectangleF(destRect.Location + Location, destRect.Size), SrcRects[i], AxGraphicsUnit.Pixel);
				}
			}

			gfx.Restore(saveState);
		}

		#endregion

		[ComVisible(true)]
		public void CopyButtonShapeToImage(ButtonShape buttonShape, bool withText, PageStyle pageStyle)
		{
			// The image takes the button's normal-state style first; state styles are then filled
			// in one by one below.
			Style = Style.Clone(); //the image may be a copy of the styling of a master
			Style.CopyStylePropertiesFrom(buttonShape.Style, false);
			// Get the bitmap, using the buttonShape's position, so that the text will show up.
			// Buttons have a special extra 1 pixel worth of width and height to accomidate the border offset, compensate here
			var extraOffset = new AxRectangleF(0, 0, 1, 1);
			// Example: a 100×30 button at (10,20) gives imageSize 101×31 and imageOffset (10,20),
			// since extraOffset only adds to width and height.
			var imageSize = new AxSizeF(buttonShape.Rectangle.Width + extraOffset.Width, buttonShape.Rectangle.Height + extraOffset.Height);
			var imageOffset = new AxSizeF(buttonShape.Rectangle.X + extraOffset.X, buttonShape.Rectangle.Y + extraOffset.Y);

			// Rendering the states calls SetStateStyle on the shape, so a copy is used to leave
			// the original button's styles untouched.
			var tempShape = (ButtonShape) buttonShape.Copy(Owner);
			// If we do not have text at this point, we still might with withText if the ButtonShape is 
			// an image (a member of an image-based hotspot map).  We do not want to later set the disabled
			// text, even if withText is true, unless the text now exists.
			var renderText = !string.IsNullOrEmpty(tempShape.Text) && withText;

			var normalBitmap = tempShape.GetBitmapWithText(renderText, pageStyle, extraOffset, imageSize, imageOffset);
			Image = GetHashedImageRefFromImage(normalBitmap);

			// Each state that has its own style on the button gets its own bitmap; states with no
			// style are skipped inside the helper.
			CopyButtonShapeStyleStateToImage(StyleState.MouseOver, tempShape, pageStyle, renderText, extraOffset, imageSize, imageOffset);
			CopyButtonShapeStyleStateToImage(StyleState.MouseDown, tempShape, pageStyle, renderText, extraOffset, imageSize, imageOffset);
			CopyButtonShapeStyleStateToImage(StyleState.Selected, tempShape, pageStyle, renderText, extraOffset, imageSize, imageOffset);
			CopyButtonShapeStyleStateToImage(StyleState.Disabled, tempShape, pageStyle, renderText, extraOffset, imageSize, imageOffset);

			// We only want tooltips without text - we don't want the tooltip to be redundant
			if (!string.IsNullOrEmpty(buttonShape.Text) && renderText == false)
			{
				AttributedString = buttonShape.AttributedString.Clone();
			}

			if (buttonShape.Annotation != null)
			{
				Annotation = (Annotation) buttonShape.Annotation.Copy(Owner);
			}

			// Interaction, name, tooltip and identifier are carried over so the image reacts and
			// is addressed like the button it replaces.
			InteractionMap = (InteractionTreeMap) buttonShape.InteractionMap.Copy(Owner);
			Name = buttonShape.Name;
			ToolTip = buttonShape.ToolTip;
			SetUniqueIdentifier(buttonShape.UniqueIdentifier);
		}

		/// <summary>
		/// Arguments are passed through positionally to GetBitmapWithText in the same order the
		/// normal-state bitmap used. The state gets a fresh non-overridden style filled with the
		/// button's state properties. The button is then switched to that state so the bitmap shows
		/// it, and the result is stored as that state's overridden image.
		/// </summary>
		private void CopyButtonShapeStyleStateToImage(StyleState styleState, ButtonShape bs, PageStyle style, bool renderText,
		                                              AxRectangleF imageOffset, AxSizeF imageSize, AxSizeF borderSize)
		{
			var origImageStyle = bs[styleState];
			if (origImageStyle.IsNullOrEmpty())
				return;

			var whiteOut = WidgetStyle.GetNonOverriddenStyle(Owner);
			whiteOut.UpdateAvailability(this);
			whiteOut.CopyStylePropertiesFrom(bs[styleState]);
			this[styleState] = whiteOut;
			bs.SetStateStyle(origImageStyle, bs);
			var bitmap = bs.GetBitmapWithText(renderText, style, imageOffset, imageSize, borderSize);
			styleState.GetStyle(this).ImageProp.Value = GetHashedImageRefFromImage(bitmap);
			styleState.GetStyle(this).ImageProp.Overridden = true;
		}

		/// <summary>
		/// Null yields the shared empty image. In-memory bitmaps, or any format whose save throws,
		/// are written as PNG with ".png". Otherwise the raw format is kept and the extension stays
		/// at its default, since no caller here passes one.
		/// </summary>
		private static HashedImageRef GetHashedImageRefFromImage(IImage image, string extension = "")
		{
			if (image == null)
			{
				return HashedImageRef.EmptyImage;
			}

			var stream = AxPlatform.PlatformServices.CreateLargeMemoryStream();

			if (image.RawFormat.Equals(AxImageFormat.MemoryBmp))
			{
				image.Save(stream, AxImageFormat.Png);
				extension = ".png";
			}
			else
			{
				try
				{
					image.Save(stream, image.RawFormat);
				}
				catch (Exception)
				{
					image.Save(stream, AxImageFormat.Png);
					extension = ".png";
				}
			}

			return new HashedImageRef(stream, extension);
		}

		/// <summary>
		/// Keeps the decoded image's own format only when it is not an in-memory bitmap and the
		/// reference has an extension; otherwise writes PNG. Any exception is swallowed, so a
		/// failed write leaves no file and reports nothing.
		/// </summary>
		private static void SaveHashedImageToFile(HashedImageRef imageRef, string fullPath)
		{
			try
			{
				var origImage = AxPlatform.DrawingServices.ImageFromStream(imageRef.ImageBinaryStream);
	
				var saveFormat = origImage.RawFormat != AxImageFormat.MemoryBmp && imageRef.ImageFileExtension.Length > 0 ? origImage.RawFormat : AxImageFormat.Png;
				origImage.Save(fullPath, saveFormat);	
			}
			catch
			{
			}
		}

		#region IEditableObject Members

		[ComVisible(true)]
		public bool CanEdit { get { return true; } }

		[ComVisible(true)]
		public override string TypeName { get { return "Quaratia:DiagramObject:ImageBox"; } }

		[ComVisible(true)]
		public override string FriendlyTypeName { get { return Local.GetString("Image"); } }

		/// <summary>
		/// Besides text formatting this exposes the four extra style states and the image, matching
		/// what CopyButtonShapeToImage fills in.
		/// </summary>
		[ComVisible(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			get
			{
				return
					TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize |
					TextEditCapabilities.Bold | TextEditCapabilities.Italic | TextEditCapabilities.Underline |
					TextEditCapabilities.FontFill |
					TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight |
					TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom |
					TextEditCapabilities.StyleName |
					TextEditCapabilities.PaddingLeft | TextEditCapabilities.PaddingTop | TextEditCapabilities.PaddingRight | TextEditCapabilities.PaddingBottom |
					TextEditCapabilities.MouseOver | TextEditCapabilities.MouseDown | TextEditCapabilities.Selected | TextEditCapabilities.Disabled |
					TextEditCapabilities.Image;
			}
		}

		#endregion

		protected override void OnResized(EventArgs e)
		{
			// Patch sizes depend on the box size, so they are rebuilt before base resize handling
			// runs.
			InitializeSrcAndDestRects();
			base.OnResized(e);
		}

		#region Helper methods and properties for dealing with the nine-patch

		/// <summary>
		/// Both lists always hold nine entries after a rebuild, in row order: top-left, top-middle,
		/// top-right, middle-left, middle, middle-right, bottom-left, bottom-middle, bottom-right.
		/// Skipped patches are kept as Empty so indices stay fixed.
		/// </summary>
		private List<AxRectangleF> SrcRects { get; set; }
		private List<AxRectangleF> DestRects { get; set; }

		/// <summary>
		/// Does nothing when not in nine-patch mode, leaving the lists as they were.
		/// </summary>
		private void InitializeSrcAndDestRects()
		{
			// We dont want to bother with any of this if we are not resizable
			if (_PreserveCornersRectangle == AxRectangleF.Empty)
			{
				return;
			}

			var destRectangle = Rectangle;
			destRectangle = new AxRectangleF(0, 0, destRectangle.Width, destRectangle.Height);

			// in a nine patch, there are three rows and colums of "patches" that each scale and translate independantly
			// when you resize an image in the nine-patch mode, all the patch are translated and scaled to create the new image
			// this method calculates the src and dest rects for each patch

			// we start off by making the rects that represent the border between the areas
			// these "margin" rects are essential to the way we generate the nine patches
			SrcRects.Clear();
			DestRects.Clear();
			var size = DisplayImage.Size;

			AxRectangleF topLeftMargin = new AxRectangleF();
			AxRectangleF horizontalUnscaled = new AxRectangleF();
			AxRectangleF bottomRightMargin = new AxRectangleF();

			// Setup top left
			topLeftMargin.X = 0;
			topLeftMargin.Y = 0;
			// Margins are rounded to whole pixels and clamped at zero, so a negative fraction
			// yields an empty margin.
			topLeftMargin.Width = (float) Math.Round(Math.Max(size.Width*_PreserveCornersRectangle.X, 0));
			topLeftMargin.Height = (float) Math.Round(Math.Max(size.Height*_PreserveCornersRectangle.Y, 0));

			// Setup bottom right from the perspective of the src image
			bottomRightMargin.X = (float) Math.Round(Math.Min(size.Width*_PreserveCornersRectangle.Right, size.Width + 1));
			bottomRightMargin.Y = (float) Math.Round(Math.Min(size.Height*_PreserveCornersRectangle.Bottom, size.Height + 1));
			bottomRightMargin.Width = Math.Max(size.Width - bottomRightMargin.X, 0);
			bottomRightMargin.Height = Math.Max(size.Height - bottomRightMargin.Y, 0);

			horizontalUnscaled.X = topLeftMargin.Right;
			horizontalUnscaled.Y = topLeftMargin.Bottom;
			horizontalUnscaled.Width = Math.Max(bottomRightMargin.X - topLeftMargin.Right, 0);
			horizontalUnscaled.Height = Math.Max(bottomRightMargin.Y - topLeftMargin.Bottom, 0);

			// The middle column is drawn only when the box is at least as wide as both corners
			// together. Example: a 30×30 image with corners at 0.2..0.8 has 6 px margins and an 18
			// px centre; 30 - 18 = 12 ≤ 100, so a 100 px wide box keeps full corners and the
			// middle stretches to 88 px.
			bool PrserveWidth = size.Width - horizontalUnscaled.Width <= destRectangle.Width;
			bool PrserveHeight = size.Height - horizontalUnscaled.Height <= destRectangle.Height;

			AxRectangleF src = new AxRectangleF(topLeftMargin.Location, topLeftMargin.Size);
			AxRectangleF dest = new AxRectangleF
			                    	{
			                    		X = destRectangle.X,
			                    		Y = destRectangle.Y
			                    	};

			float desiredWidth;
			// Shrink case: each corner loses half the shortfall. Example: margins 6 and 6 in an 8
			// px wide box give desiredWidth = (12 - 8) / 2 = 2, so the left patch becomes 4 px; a
			// shortfall larger than the other margin is doubled up.
			if (!PrserveWidth)
			{
				desiredWidth = (topLeftMargin.Width + bottomRightMargin.Width - destRectangle.Width)/2;
				if (desiredWidth > bottomRightMargin.Width)
				{
					desiredWidth += desiredWidth - bottomRightMargin.Width;
				}
				src.Width = topLeftMargin.Width - desiredWidth;
			}
			dest.Width = Math.Max(src.Width, 0);

			float desiredHeight;
			if (!PrserveHeight)
			{
				desiredHeight = (topLeftMargin.Height + bottomRightMargin.Height - destRectangle.Height)/2;
				if (desiredHeight > bottomRightMargin.Height)
				{
					desiredHeight += desiredHeight - bottomRightMargin.Height;
				}
				src.Height = topLeftMargin.Height - desiredHeight;
			}

			dest.Height = Math.Max(src.Height, 0);

			// top left
			SrcRects.Add(src);
			DestRects.Add(dest);

			// top middle
			// NOTE: The height doesn't need to be calculated since it is the same as the left/right
			AxRectangleF topMiddle = new AxRectangleF
					{
						X = dest.Right,
						Y = destRectangle.Y,
						Height = dest.Height
					};

			// When width is not preserved, topMiddle keeps width 0, so the top-right patch starts
			// right where the top-left one ends.
			if (PrserveWidth)
			{
				src = new AxRectangleF(horizontalUnscaled.X, topLeftMargin.Y, horizontalUnscaled.Width, dest.Height);
				topMiddle.Width = Math.Max(destRectangle.Width - (topLeftMargin.Width + bottomRightMargin.Width), 0);

				// Edge case to stop "Cuttoff" pixels (see ImageBox1.jpg unit test for oddity that this fixes )
				if (bottomRightMargin.Width == 0)
					topMiddle.Width += 1;
				SrcRects.Add(src);
				DestRects.Add(topMiddle);
			}
			else
			{
				// We will never use this rect, but still need to add something to the collection to keep things consistant
				SrcRects.Add(AxRectangleF.Empty);
				DestRects.Add(AxRectangleF.Empty);
			}


			// top right
			src = new AxRectangleF(bottomRightMargin.X, topLeftMargin.Y, bottomRightMargin.Width, dest.Height);
			AxRectangleF topRight = new AxRectangleF
			       	{
			       		X = topMiddle.Right,
			       		Y = destRectangle.Y,
			       		Height = dest.Height
			       	};

			// Mirrors the left column but trims from the image's left side of the right margin and
			// adds one pixel. With the 8 px example this gives src width 6 - 2 + 1 = 5 starting at
			// x = 25.
			if (!PrserveWidth)
			{
				desiredWidth = (topLeftMargin.Width + bottomRightMargin.Width - destRectangle.Width)/2;
				if (desiredWidth > topLeftMargin.Width)
				{
					desiredWidth += desiredWidth - topLeftMargin.Width;
				}
				src.Width = bottomRightMargin.Width - desiredWidth + 1;
				src.X = bottomRightMargin.Right - src.Width;
			}

			topRight.Width = Math.Max(src.Width, 0);

			SrcRects.Add(src);
			DestRects.Add(topRight);

			// middle left
			// NOTE: We do not need to calculate the width because it has the same width as the top left rect
			AxRectangleF middleLeft = new AxRectangleF
			                  	{
			                  		X = dest.X,
			                  		Y = dest.Bottom,
			                  		Width = dest.Width
			                  	};

			if (PrserveHeight)
			{
				// Mirrors the top-middle case for rows, using the top-left width so the column
				// lines up.
				src = new AxRectangleF(topLeftMargin.X, horizontalUnscaled.Y, dest.Width, horizontalUnscaled.Height);
				middleLeft.Height = Math.Max(destRectangle.Height - (topLeftMargin.Height + bottomRightMargin.Height), 0);

				// Edge case to stop "Cuttoff" pixels (see ImageBox1.jpg unit test for oddity that this fixes )
				if (bottomRightMargin.Height == 0)
					middleLeft.Height += 1;
				SrcRects.Add(src);
				DestRects.Add(middleLeft);
			}
			else
			{
				// We will never use this rect, but still need to add something to the collection to keep things consistant
				SrcRects.Add(AxRectangleF.Empty);
				DestRects.Add(AxRectangleF.Empty);
			}

			//middle
			AxRectangleF middle = new AxRectangleF
			        	{
			        		X = middleLeft.Right,
			        		Y = topMiddle.Bottom,
			        		Width = topMiddle.Width,
			        		Height = middleLeft.Height
			        	};

			// The centre patch needs both axes preserved; if either axis shrinks it is left out.
			if (PrserveWidth && PrserveHeight)
			{
				src = new AxRectangleF(horizontalUnscaled.Location, horizontalUnscaled.Size);
				SrcRects.Add(src);
				DestRects.Add(middle);
			}
			else
			{
				// We will never use this rect, but still need to add something to the collection to keep things consistant
				SrcRects.Add(AxRectangleF.Empty);
				DestRects.Add(AxRectangleF.Empty);
			}

			// middle right
			AxRectangleF middleRight = new AxRectangleF
			                  	{
			                  		X = middle.Right,
			                  		Y = topRight.Bottom,
			                  		Width = topRight.Width,
			                  		Height = middleLeft.Height
			                  	};

			if (PrserveHeight)
			{
				// Starts at the right edge minus the top-right width, so it stays aligned with a
				// right column that was trimmed on shrink.
				src = new AxRectangleF(        
					bottomRightMargin.Right - topRight.Width,
					horizontalUnscaled.Y,
					topRight.Width,
					horizontalUnscaled.Height);

				SrcRects.Add(src);
				DestRects.Add(middleRight);
			}
			else
			{
				// We will never use this rect, but still need to add something to the collection to keep things consistant
				SrcRects.Add(AxRectangleF.Empty);
				DestRects.Add(AxRectangleF.Empty);
			}

			// bottom left
			// NOTE: We do not need to calculate the width of the rect, since it is the same as the top left's
			src = new AxRectangleF(
				topLeftMargin.X,
				bottomRightMargin.Y,
				dest.Width,
				bottomRightMargin.Height);

			AxRectangleF unscaledRow = new AxRectangleF
			                       	{
			                       		X = dest.X,
			                       		Y = middleLeft.Bottom,
			                       		Width = dest.Width
			                       	};

			// Same trimming as the top-right patch but vertical: the bottom row is taken from the
			// image's bottom edge upward, plus one pixel.
			if (!PrserveHeight)
			{
				desiredHeight = (topLeftMargin.Height + bottomRightMargin.Height - destRectangle.Height)/2;
				if (desiredHeight > topLeftMargin.Height)
				{
					desiredHeight += desiredHeight - topLeftMargin.Height;
				}

				src.Height = bottomRightMargin.Height - desiredHeight + 1;
				src.Y = bottomRightMargin.Bottom - src.Height;
			}
			unscaledRow.Height = Math.Max(src.Height, 0);


			SrcRects.Add(src);
			DestRects.Add(unscaledRow);

			// bottom center
			src = new AxRectangleF(        
				horizontalUnscaled.X,
				bottomRightMargin.Bottom - unscaledRow.Height,
				horizontalUnscaled.Width,
				unscaledRow.Height);

			AxRectangleF bottomMiddle = new AxRectangleF
			        	{
			        		X = unscaledRow.Right,
			        		Y = unscaledRow.Y,
			        		Width = topMiddle.Width,
			        		Height = unscaledRow.Height
			        	};

			if (PrserveWidth)
			{
				SrcRects.Add(src);
				DestRects.Add(bottomMiddle);
			}
			else
			{
				// We will never use this rect, but still need to add something to the collection to keep things consistant
				SrcRects.Add(AxRectangleF.Empty);
				DestRects.Add(AxRectangleF.Empty);
			}

			// bottom right
			src = new AxRectangleF(
				bottomRightMargin.Right - topRight.Width,
				bottomRightMargin.Bottom - unscaledRow.Height,
				topRight.Width,
				unscaledRow.Height);

			// Its size comes straight from the src rect, so the corner is drawn without scaling.
			AxRectangleF bottomRight = new AxRectangleF
								{
									X = topRight.X,
									Y = middleRight.Bottom,
									Width = src.Width,
									Height = src.Height
								};

			SrcRects.Add(src);
			DestRects.Add(bottomRight);
		}

		#endregion

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			// Writes after the base so these two keys sit beside the base object's saved data in
			// the same context.
			base.CommitObjectData();
			var context = AssociatedContext;
			context["HasConnectorPoints"] = HasConnectorPoints;
			context["PreserveCornersRectangle"] = PreserveCornersRectangle.GetKeyedDictionaryFromRectangle();
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			var context = AssociatedContext;
			// Files from version 6 on must contain both keys; the casts throw if either is missing
			// or of another type. The corner field is set directly, and Render rebuilds the
			// patches later when it finds the lists empty.
			if (context.PackageContext.SavedVersion >= new Version(6, 0))
			{
				HasConnectorPoints = (bool)context["HasConnectorPoints"];
				_PreserveCornersRectangle = ((KeyedDictionary)context["PreserveCornersRectangle"]).LoadRectangleFromKeyedDictionary();
			}
			else
			{
				// Older files are read after loading finishes, when OnLoadComplete hands the
				// object to this loader.
				_LegacyPre6Loader = new LegacyPre6ImageBoxLoader(context, this);
			}
		}

		protected override void OnLoadComplete(EventArgs e)
		{
			base.OnLoadComplete(e);
			// Cleared after one run so a later load-complete event does not apply the legacy data
			// again.
			if (_LegacyPre6Loader != null)
			{
				_LegacyPre6Loader.DoOnLoadComplete(this);
				_LegacyPre6Loader = null;
			}
		}
	}
}
