/*
 * Renders a rectangle-style diagram object as HTML, CSS and JavaScript, backing its appearance
 * with PNG images drawn from the shape. Render first builds per-state style scripts through
 * GetStyleChangeScript, then produces the normal-state image, the container and image DIVs, the
 * child objects and an overlay carrying mouse handlers. GetImagePath either reuses an image
 * already produced for an identical shape or draws a new PNG through SaveImageToFile and registers
 * it for reuse. All output and shared state flows through the HtmlRenderingContext: its Html, Css,
 * Ie6Css and PreloadImages buffers, plus CurrentObject and ReferenceOffset, which Render changes
 * and restores around child rendering.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.International;
using Quaratia.Linq;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Quaratia.Tools;
using Quaratia.Tools.Scripting;

namespace Quaratia.DocumentModel.Objects
{
	internal class RectangleObjectBase : TextRectangleBase
	{
		#region Fields

		/// <summary>
		/// Includes the MouseOver, MouseDown, Selected and Disabled flags, matching the four states
		/// for which Render emits style-change scripts.
		/// </summary>
		[ComVisible(true)]
		public const TextEditCapabilities CAPABILITIES =
			TextEditCapabilities.FontFamily | TextEditCapabilities.FontSize | TextEditCapabilities.Bold |
			TextEditCapabilities.Italic | TextEditCapabilities.Underline | TextEditCapabilities.BulletedList |
			TextEditCapabilities.FontFill | TextEditCapabilities.Fill |
			TextEditCapabilities.HorizontalAlignLeft | TextEditCapabilities.HorizontalAlignCenter | TextEditCapabilities.HorizontalAlignRight |
			TextEditCapabilities.VerticalAlignTop | TextEditCapabilities.VerticalAlignMiddle | TextEditCapabilities.VerticalAlignBottom |
			TextEditCapabilities.BorderFill | TextEditCapabilities.BorderWidth | TextEditCapabilities.StyleName |
			TextEditCapabilities.LinePattern |
			TextEditCapabilities.FillWithGradient | TextEditCapabilities.FillWithAlpha | TextEditCapabilities.FillWithNoFill |
			TextEditCapabilities.BorderFillWithGradient | TextEditCapabilities.BorderFillWithAlpha | TextEditCapabilities.BorderFillWithNoFill |
			TextEditCapabilities.PaddingLeft | TextEditCapabilities.PaddingTop | TextEditCapabilities.PaddingRight | TextEditCapabilities.PaddingBottom |
			TextEditCapabilities.LineSpacing |
			TextEditCapabilities.MouseOver | TextEditCapabilities.MouseDown | TextEditCapabilities.Selected | TextEditCapabilities.Disabled;

		#endregion Fields

		#region Constructor

		protected RectangleObjectBase(PackageObject owner)
			: base(owner)
		{
		}

		protected RectangleObjectBase(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		#endregion Constructor

		#region Properties

		protected virtual string ShapeName
		{
			get
			{
				return Local.GetString("Rectangle");
			}
		}

		/// <summary>
		/// The base ignores writes and reports 0, but the value is part of the image reuse key in
		/// GetImagePath, so subclasses with rounded corners get separate images per radius.
		/// </summary>
		[ComVisible(true)]
		public virtual float CornerRadius
		{
			[ComVisible(true)]
			get { return 0; }
			[ComVisible(true)]
			set { }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:DiagramObject:RectangleObjectBase"; }
		}

		/// <summary>
		/// Gets a value indicating how text can be
		/// edited directly on the <see cref="DiagramObject"/>.
		/// </summary>
		/// <value>A <see cref="TextEditCapabilities"/> value.</value>
		[ComVisible(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			[ComVisible(true)]
			get { return CAPABILITIES; }
		}

		#endregion Properties

		#region Methods

		[ComVisible(true)]
		public override bool HandlesOwnHtmlLink()
		{
			return true;
		}

		/// <summary>
		/// Uses the context's current script object id as the prefix for every element id, CSS
		/// class and script variable this object emits.
		/// </summary>
		protected void Render(HtmlRenderingContext hrc)
		{
			Render(hrc, hrc.CurrentScriptObjectId);
		}

		[ComVisible(true)]
		public virtual bool HasImage(StyleState state)
		{
			return !StyleStateExtensions.GetStyle(state, this).IsNullOrEmpty();
		}

		/// <summary>
		/// Returns one JavaScript declaration holding a state's text style values and image
		/// reference, or an empty string when the state has no style or yields no values. With
		/// scriptId "w1" and state CSS name C, it declares "var Jsonw1C = {...};".
		/// </summary>
		private string GetStyleChangeScript(HtmlRenderingContext hrc, string scriptId, StyleState state)
		{
			var widgetStyle = StyleStateExtensions.GetStyle(state, this);
			if (widgetStyle.IsNullOrEmpty())
				return "";

			string cssName = StyleStateExtensions.GetCSSName(state);
			var styleValues = CSS.GetJavaScriptTextStyleValues(hrc.PageStyle, widgetStyle);
			if (HasImage(state))
			{
				// The state style is applied only while the image is drawn and then cleared, so
				// the file shows that state while later rendering sees the normal style again.
				SetStateStyle(widgetStyle, this);
				string path = GetImagePath(hrc, scriptId + cssName, true, state);
				SetStateStyle(null, this);
				// PNG or generated images are referenced through a CSS class under "imgclass",
				// which also picks up the IE6 rule; any other image goes out as a raw "imgsrc"
				// path.
				if (ExtensionFromPath(path) == ".png" || UseGeneratedImages(hrc, state))
				{
					AppendImageCss(hrc, scriptId + cssName, path);
					styleValues.Add("imgclass", scriptId + cssName);
				}
				else
				{
					styleValues.Add("imgsrc", path);
				}
			}

			if (styleValues.IsEmpty())
				return "";

			return string.Format("\n    var Json{0}{2} = {1};", scriptId, Json.GetJson(styleValues), cssName);
		}

		/// <summary>
		/// Returns the transparent placeholder when nothing would be drawn. With tryUseExisting, an
		/// image already produced for the same type, shape, radius, fills, line pattern, border
		/// width and size is reused and queued for preload; otherwise a new PNG is written and,
		/// with tryUseExisting, registered under that key.
		/// </summary>
		protected virtual string GetImagePath(HtmlRenderingContext hrc, string imageScriptObjectId, bool tryUseExisting, StyleState state)
		{
			string path = "resources/images/transparent.gif";
			string stateString = state.ToString();
			// The rest of the stuff affects whether to render it or not.
			if (!IsTransparent)
			{
				if (tryUseExisting)
				{
					path = hrc.GetExistingImagePath(stateString, TypeName, ShapeName, CornerRadius, Fill, BorderFill, LinePattern, BorderWidth, Size);
					if (path.Length > 0)
					{
						if (!hrc.PreloadImages.Contains(path))
							hrc.PreloadImages.Add(path);
						return path;
					}
				}
				bool foundInMaster;
				// tryMasters is false, so this call builds the path from the resource path and id
				// rather than from a master lookup.
				path = GetImagePath(hrc, hrc.ResourcePath, imageScriptObjectId, ".png", false, stateString, out foundInMaster);
				SaveImageToFile(hrc.FullResourcePath, imageScriptObjectId, hrc.PageStyle);
				if (tryUseExisting)
					hrc.AddShapeImageFileDefinitionToPath(stateString, TypeName, ShapeName, CornerRadius, Fill, BorderFill, LinePattern, BorderWidth, Size, path);
			}
			return path;
		}

		/// <summary>
		/// An object counts as transparent when its fill is transparent and the border is absent in
		/// any of three ways: width -1, no line pattern, or transparent border fill.
		/// </summary>
		protected virtual bool IsTransparent
		{
			get
			{
				return (BorderWidth == -1 || LinePattern == ConnectorLineStyle.None || BorderFill.IsTransparent) && Fill.IsTransparent;
			}
		}

		/// <summary>
		/// The image extends three units past each edge of the shape, so a 100 by 50 rectangle
		/// draws into a 106 by 56 image shifted by -3, -3.
		/// </summary>
		protected virtual AxRectangleF ImageOffset
		{
			get
			{
				return new AxRectangleF(-3f, -3f, 6f, 6f);
			}
		}

		protected virtual bool UseGeneratedImages(HtmlRenderingContext hrc, StyleState styleState)
		{
			return true;
		}

		private void Render(HtmlRenderingContext hrc, string currentScriptObjectId)
		{
			hrc.CurrentObject = this;
			string defaultStylesheet = "";
			defaultStylesheet += GetStyleChangeScript(hrc, currentScriptObjectId, StyleState.MouseOver);
			defaultStylesheet += GetStyleChangeScript(hrc, currentScriptObjectId, StyleState.MouseDown);
			defaultStylesheet += GetStyleChangeScript(hrc, currentScriptObjectId, StyleState.Selected);
			defaultStylesheet += GetStyleChangeScript(hrc, currentScriptObjectId, StyleState.Disabled);

			// Unlike the hover and down states, the normal-state image is always requested, and
			// its CSS is added when it is PNG or generated.
			bool genImages = UseGeneratedImages(hrc, StyleState.Normal);
			var path = GetImagePath(hrc, currentScriptObjectId + StyleStateExtensions.GetCSSName(StyleState.Normal), true, StyleState.Normal);
			var renderImage = ExtensionFromPath(path) == ".png" || genImages;
			if (renderImage)
				AppendImageCss(hrc, currentScriptObjectId + StyleStateExtensions.GetCSSName(StyleState.Normal), path);

			if (defaultStylesheet.Length > 0)
			{
				hrc.Html.AppendFormat("\n<script type=\"text/javascript\">{0}</script>\n", defaultStylesheet);
			}

			hrc.Html.AppendFormat("\n<DIV id={0} class=\"{0}\">", currentScriptObjectId + "_container");

			AppendCss(hrc, "." + currentScriptObjectId + "_container", GetSurroundBaseStyles(hrc.ReferenceOffset, hrc.PositionType));
			// When the parent already rendered an image containing this object, the object's own
			// image DIV is left out.
			if (!hrc.ParentRenderedImage)
			{
				var img = "";
				// A plain IMG tag is emitted only when the image is not supplied as a CSS
				// background class.
				if (!renderImage)
					img = string.Format("\n<IMG src=\"{0}\" class=\"raw_image\">", path);
				var containerClass = currentScriptObjectId + "_original";
				hrc.Html.AppendFormat(DiagramObject._BaseCulture, "\n<DIV id=\"{0}\" {1}>{2}</DIV>", currentScriptObjectId + "_img", renderImage ? ("class=\"" + containerClass + "\"") : "", img);
				AppendCss(hrc, "#" + currentScriptObjectId + "_img", GetBaseStylesNoBorderOffsetNoLocation(hrc.PositionType, ImageOffset));
			}

			// Children are positioned relative to this container, so the reference offset is the
			// unit rectangle while they render and is then restored for later siblings.
			var oldReferenceOffset = hrc.ReferenceOffset;
			hrc.ReferenceOffset = new AxRectangleF(0f, 0f, 1f, 1f);

			foreach (DiagramObject diagramObject in this.DiagramObjects)
			{
				hrc.CurrentObject = diagramObject; // restore as changed in the next step...
				diagramObject.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
			}

			hrc.CurrentObject = this; // restore as changed in the prior step...
			hrc.ReferenceOffset = oldReferenceOffset;

			hrc.Html.Append("\n</DIV>");

			//Render Links
			string linksText = "";
			// Hover and press handlers are attached only for states with a style; the
			// BringToFrontOnSwapOut flag is passed as lowercase "true" or "false" for JavaScript.
			if (!this[StyleState.MouseOver].IsNullOrEmpty())
			{
				linksText += "onmouseover=\"SetWidgetHover('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\" onmouseout=\"SetWidgetNotHover('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\"";
			}

			if (!this[StyleState.MouseDown].IsNullOrEmpty())
			{
				linksText += "onmousedown=\"SetWidgetMouseDown('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\" ontouchstart=\"SetWidgetMouseDown('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\" onmouseup=\"SetWidgetNotMouseDown('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\" ontouchend=\"SetWidgetNotMouseDown('" + currentScriptObjectId + "'," + hrc.BringToFrontOnSwapOut.ToString().ToLower() + ");\"";
			}

			AppendTransparentGif(hrc, currentScriptObjectId, linksText);
		}

		[ComVisible(true)]
		public static void AppendCss(HtmlRenderingContext hrc, string name, string styles)
		{
			// Each "; " starts a new indented line, so "a:1; b:2" for ".x" becomes ".x {", "a:1;",
			// "b:2", "}".
			hrc.Css.AppendFormat("{0} {{\n    {1}\n}}\n\n", name, styles.Replace("; ", ";\n    "));
		}

		[ComVisible(true)]
		public static void AppendImageCss(HtmlRenderingContext hrc, string id, string path, string styles = "")
		{
			hrc.Css.Append("." + id + " {\n    background-image: url('../" + path + "');");
			if (styles.Length > 0)
				hrc.Css.Append("\n" + styles.Replace("; ", ";\n    "));
			hrc.Css.Append("\n}\n\n");
			// PNG backgrounds also get an IE6-only rule that removes the background image and
			// loads the file through the AlphaImageLoader filter.
			if (ExtensionFromPath(path) == ".png")
			{
				hrc.Ie6Css.Append("* html ." + id + " {\r\n    background-image: none;\r\n    filter: progid:DXImageTransform.Microsoft.AlphaImageLoader(src=\"" + path + "\");\n}\n\n");
			}
		}

		private static string ExtensionFromPath(string path)
		{
			// Keeps the final dot, so "images/w1.png" gives ".png"; the comparisons above depend
			// on that dot.
			return path.Substring(path.LastIndexOf("."));
		}

		protected static string GetFullImagePathFromRelative(string fullResourcePath, string relativeImagePath)
		{
			// Replaces the last segment: "out/res/pages" with "img.png" gives "out/res/img.png";
			// with no slash, LastIndexOf gives -1 and only the relative path remains.
			return fullResourcePath.Substring(0, fullResourcePath.LastIndexOf("/") + 1) + relativeImagePath;
		}

		/// <summary>
		/// With tryMasters, a path recorded for subIdentifier is reused and foundInMaster is set.
		/// Otherwise it builds resourcePath/id plus extension, defaulting to ".png", and records
		/// it. Either way the path is added to PreloadImages once.
		/// </summary>
		[ComVisible(true)]
		public static string GetImagePath(HtmlRenderingContext hrc, string resourcePath, string id, string extension, bool tryMasters, string subIdentifier, out bool foundInMaster)
		{
			foundInMaster = false;
			string path = "";
			if (tryMasters)
				hrc.GetPathFromMasterObjectId(subIdentifier, ref path);
			if (path.Length == 0)
			{
				path = resourcePath + "/" + id + (!string.IsNullOrEmpty(extension) ? extension : ".png");
				// Braces are doubled, so the stored and returned path carries them escaped as in
				// .NET composite format strings.
				path = path.Replace("{", "{{").Replace("}", "}}");
				hrc.AddMasterObjectIdToPath(subIdentifier, path);
			}
			else
			{
				foundInMaster = true;
			}

			if (!hrc.PreloadImages.Contains(path))
				hrc.PreloadImages.Add(path);
			return path;
		}

		/// <summary>
		/// Draws the shape, widened by ImageOffset, into a PNG named after the script id. The work
		/// runs inside a platform autorelease pool that the finally block frees even when drawing
		/// or saving throws.
		/// </summary>
		private void SaveImageToFile(string path, string name, PageStyle style)
		{
			string imagePath = path + "/" + name + ".png";

			IntPtr autoreleasePool = AxPlatform.PlatformServices.CreateAutoreleasePool();
			try
			{
				var size = new AxSizeF(Rectangle.Width + ImageOffset.Width, Rectangle.Height + ImageOffset.Height);
				AxSizeF offset = new AxSizeF(Rectangle.X + ImageOffset.X, Rectangle.Y + ImageOffset.Y);
				IImage image = RenderToImage(style, size, offset);
				using (image)
					image.Save(imagePath, AxImageFormat.Png);
			}
			catch (Exception)
			{
			}

			finally
			{
				AxPlatform.PlatformServices.FreeAutoreleasePool(autoreleasePool);
			}
		}

		#endregion Methods
	}
}
