/*
 * Implements IGraphics on a WPF DrawingContext, turning the platform's drawing calls into WPF
 * geometry, image and text drawing. Transforms and clips are not pushed at once. Each call records
 * them on the top WPFGraphicsState, which holds a sum matrix, a clip geometry and pending context
 * actions, and marks that state dirty. Every drawing call first runs UpdateDrawingContext to push
 * those pending actions onto the context. Save pushes a new state and Restore pops it, popping the
 * context once per push that state made, so the two must be paired. Color-matrix images are
 * rendered once into frozen bitmaps kept in a small static cache keyed by image and matrix.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF;
using Quaratia.Platform.Win32.WPF.Drawing;
using System.Windows.Shapes;
using Quaratia.Linq.Collections;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Quaratia.Linq;
using System.Linq;
using Quaratia.Platform.Win32.WPF.RichTextServices;
using System.Runtime.InteropServices;


namespace Quaratia.Platform.Win32.WPF.Drawing
{
    internal class WPFGraphics : W32PlatformObject, IGraphics
    {
        /// <summary>
        /// Used where no clip geometry is set: it is the area ExcludeClip cuts from and the area
        /// Clear fills, the rectangle at (-1000,-1000) with size 65000 by 65000.
        /// </summary>
        [ComVisible(true)]
        public static AxRectangleF LargeClipBound = new AxRectangleF(-1000,-1000,65000,65000);

        /// <summary>
        /// Empties the shared filtered-bitmap cache, so the next color-matrix draw renders its
        /// bitmap again.
        /// </summary>
        internal static void ClearCache() {
            FILTERED_IMAGE_CACHE.Clear();
        }
        
        [ComVisible(true)]
        public override object NativeObject
        {
            [ComVisible(true)]
            get {
                // Flushes pending transforms and clips before handing out the context, so code
                // drawing on it directly sees the same state as this class's own drawing calls.
                UpdateDrawingContext();
                return base.NativeObject;
            }
        }
        
        /// <summary>
        /// Static, so every instance shares it; with capacity 2 and value equality on the key,
        /// repeated draws of one image with one matrix reuse a single rendered bitmap.
        /// </summary>
        private static readonly ObjectCachePool<ImageFilterCacheKey, RenderTargetBitmap> FILTERED_IMAGE_CACHE = new ObjectCachePool<ImageFilterCacheKey, RenderTargetBitmap>(2); //cache the last two filters

        private DrawingContext _DrawingContext {
            get { return (DrawingContext)_NativeObject; }
        }

        /// <summary>
        /// The hash comes from the image alone, so keys for one image with different matrices share
        /// a hash and Equals tells them apart by the matrix entries.
        /// </summary>
        private class ImageFilterCacheKey{
            [ComVisible(true)]
            public float[][] Filter { [ComVisible(true)] get; [ComVisible(true)] set; }
            [ComVisible(true)]
            public WPFImage Image { [ComVisible(true)] get; [ComVisible(true)] set; }

            [ComVisible(true)]
            public override int GetHashCode() {
                return Image.GetHashCode();
            }

            [ComVisible(true)]
            public override bool Equals(object obj) {
                var ot = obj as ImageFilterCacheKey;
                if(ot==null) return false;
                if(Image != ot.Image) return false;
                // Compares only the first five rows and five columns, so both matrices need at
                // least that size or indexing throws IndexOutOfRangeException.
                for(int i=0;i<5;i++){
                    for (int j = 0; j < 5; j++) {
                        if (Filter[i][j] != ot.Filter[i][j]) return false;
                    }   
                }
                return true;
            }
            [ComVisible(true)]
            public static bool operator ==(ImageFilterCacheKey k1, ImageFilterCacheKey k2) {
                return ReferenceEquals(k1,k2) || k1.Equals(k2);
            }
            [ComVisible(true)]
            public static bool operator !=(ImageFilterCacheKey k1, ImageFilterCacheKey k2) {
                return !(k1 == k2);
            }
        }
        
        /// <summary>
        /// The bottom state is created by the constructor and the top one is current;
        /// UpdateDrawingContext walks them from bottom to top.
        /// </summary>
        private readonly Stack<WPFGraphicsState> _GraphicStates = new Stack<WPFGraphicsState>();
        
        /// <summary>
        /// Peek throws InvalidOperationException on an empty stack, which only more Restore calls
        /// than Save calls can cause.
        /// </summary>
        private WPFGraphicsState CurrentGraphicState {
            get {
                return _GraphicStates.Peek();
            }
        }

        public WPFGraphics(DrawingContext drawingContext)
        {
            // Starts with one state that refers back to this instance, so CurrentGraphicState is
            // valid from construction on.
            _GraphicStates.Push(new WPFGraphicsState{Graphics = this});
            _NativeObject = drawingContext;
        }


        [ComVisible(true)]
        public void Dispose() {
            // Does nothing when called off the context's dispatcher thread; otherwise closes the
            // context, which ends drawing into it.
            if (!_DrawingContext.CheckAccess()) {
                return;
            }
            _DrawingContext.Close();
        }


        [ComVisible(true)]
        public AxRectangleF ClipBounds {[ComVisible(true)]
        get { return CurrentGraphicState.AxClip; }
        }

        /// <summary>
        /// Fixed at 72 on both axes whatever the device.
        /// </summary>
        [ComVisible(true)]
        public float DpiX {[ComVisible(true)]
        get {return 72;}
        }

        [ComVisible(true)]
        public float DpiY {[ComVisible(true)]
        get {return 72;}
        }

        /// <summary>
        /// This and the following rendering-mode properties ignore assigned values and their
        /// getters return fixed defaults.
        /// </summary>
        [ComVisible(true)]
        public InterpolationMode InterpolationMode {[ComVisible(true)]
        get {
                return InterpolationMode.Default;
            }
            [ComVisible(true)]
        set {
            }
        }

        [ComVisible(true)]
        public float PageScale {[ComVisible(true)]
        get {
                return 1;
            }
            [ComVisible(true)]
        set {
            }
        }
        [ComVisible(true)]
        public AxGraphicsUnit PageUnit {[ComVisible(true)]
        get {
                return AxGraphicsUnit.Display;
            }
            [ComVisible(true)]
        set {
            }
        }

        [ComVisible(true)]
        public PixelOffsetMode PixelOffsetMode {[ComVisible(true)]
        get {
                return PixelOffsetMode.Default;
            }
            [ComVisible(true)]
        set {
            }
        }

        [ComVisible(true)]
        public AxSmoothingMode AxSmoothingMode {[ComVisible(true)]
        get {
                return AxSmoothingMode.Default;
            }
            [ComVisible(true)]
        set {
            }
        }

        [ComVisible(true)]
        public IGraphics BackingGraphics {[ComVisible(true)]
        get { return this; }
        }

        [ComVisible(true)]
        public void Clear(AxColor color)
        {
            UpdateDrawingContext();
            // Flushing first puts the fill under the current transform and clip. The area is the
            // clip's bounds, measured in that geometry's own coordinate space, or the large bounds
            // when there is no clip.
            var rect = CurrentGraphicState.Clip != null ? CurrentGraphicState.Clip.Bounds : PlatformConverterAX2WPF.ToWPFRect(LargeClipBound);
            //WPF bug, overflow error while converting rect to pixel
            if(double.IsInfinity(rect.X) || double.IsInfinity(rect.Y) || double.IsInfinity(rect.Width) || double.IsInfinity(rect.Height) || 
               double.IsNaN(rect.X) || double.IsNaN(rect.Y) || double.IsNaN(rect.Width) || double.IsNaN(rect.Height))
                rect = PlatformConverterAX2WPF.ToWPFRect(LargeClipBound);
                
            // Paints a pen-less rectangle over the area rather than erasing it, so a translucent
            // color blends with what is already drawn.
            this._DrawingContext.DrawRectangle(new SolidColorBrush(PlatformConverterAX2WPF.ToWPFColor(color)), null, rect);
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, AxPoint point) {
            // The destination size is the image's own Width and Height, so the image draws
            // unscaled at the point.
            DrawImage(image, point.X, point.Y, image.Width, image.Height);
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, AxPointF point) {
            DrawImage(image, (AxPoint)point);
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, int x, int y, int width, int height) {
            DrawImage(image, new AxRectangleF(x, y, width, height));
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, AxRectangleF rect, float[][] colorMatrix) {
            UpdateDrawingContext();
            // The cast accepts only WPFImage; any other IImage throws InvalidCastException.
            var img = ((WPFImage) image).ImageSource;
            //seems the black and white filter is performance-sensitive, maybe its for converting from float to double
            var key = new ImageFilterCacheKey { Filter = colorMatrix, Image = (WPFImage)image };
            // A null lookup result counts as a miss, and the image is then rendered through the
            // effect below.
            var filtered = FILTERED_IMAGE_CACHE[key];
            if (filtered == null) {
                // The source must be a bitmap; its pixel size sets the size of the rendered
                // output.
                var imageSource = (BitmapSource) img;
                // Effect rows are built from matrix columns, with Row1 taking entries [0][0] to
                // [3][0], so only the first four rows and three columns of colorMatrix are read;
                // Row4 is fixed at (0,0,0,1).
                var rect2 = new Rectangle {
                    Fill = new ImageBrush(img),
                    Effect = new Quaratia.Platform.Win32.WPF.Effects.ColorMatrixEffect {
                        Row1 = new System.Windows.Media.Media3D.Point4D(colorMatrix[0][0], colorMatrix[1][0], colorMatrix[2][0], colorMatrix[3][0]),
                        Row2 = new System.Windows.Media.Media3D.Point4D(colorMatrix[0][1], colorMatrix[1][1], colorMatrix[2][1], colorMatrix[3][1]),
                        Row3 = new System.Windows.Media.Media3D.Point4D(colorMatrix[0][2], colorMatrix[1][2], colorMatrix[2][2], colorMatrix[3][2]),
                        Row4 = new System.Windows.Media.Media3D.Point4D(0, 0, 0, 1)
                    }
                };
                var smallBound = new Size(imageSource.PixelWidth, imageSource.PixelHeight);
                // A Rectangle outside any visual tree gets no layout pass, so Measure and Arrange
                // are needed to give it the bitmap's pixel size before it is rendered; without
                // them it renders at zero size.
                rect2.Measure(smallBound); // this will measure rect
                rect2.Arrange(new Rect(smallBound)); // this will require rect min/max and measure size to stay inside
                // At 96 DPI one device-independent unit equals one pixel, so the output matches
                // the source's pixel dimensions, and Pbgra32 keeps alpha.
                filtered = new RenderTargetBitmap(imageSource.PixelWidth, imageSource.PixelHeight, 96.0, 96.0, PixelFormats.Pbgra32);
                filtered.Render(rect2);
                // Freezing makes the bitmap read-only and usable across threads, which a static
                // cache shared by every instance relies on.
                filtered.Freeze();
                FILTERED_IMAGE_CACHE[key] = filtered;
            }
            // The cached or new bitmap is drawn through the plain rectangle overload, which
            // flushes and draws without further filtering.
            DrawImage(new WPFImage(filtered), rect);
        }
         

        [ComVisible(true)]
        public void DrawImage(IImage image, AxRectangleF rect, float transparency) {
            UpdateDrawingContext();
            // The opacity wraps the whole draw and is popped last; these pushes and pops balance
            // inside the call, so they never count toward ContextPushes.
            _DrawingContext.PushOpacity(transparency);
            var imageSource = ((WPFImage)image).ImageSource;
            if (imageSource is DrawingImage) {
                //WPF has an issue that Geometry with thin line (1px) at (0.5px, 0.5px) offset would disappear when scaled to 0.75 and less
                //this is a workaround which will check if image is DrawingImage then push a compensation translation before drawing the image 
                var matrix = CurrentGraphicState.Transform.Value;
                // The shift is one device unit expressed in local units: with M11 = 0.75 it is
                // about 1.333, which the transform maps back to 1.
                var translation = 1 / matrix.M11;
                _DrawingContext.PushTransform(new TranslateTransform(translation, translation));
            }
            _DrawingContext.DrawImage(imageSource, rect.ToWPFRect());
            // Pops in reverse push order, the translation first and then the opacity.
            if (imageSource is DrawingImage) _DrawingContext.Pop();
            _DrawingContext.Pop();
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, AxRectangleF rect) {
            UpdateDrawingContext();
            var imageSource = ((WPFImage)image).ImageSource;
            _DrawingContext.DrawImage(imageSource, rect.ToWPFRect());
        }

        [ComVisible(true)]
        public void DrawImage(IImage image, AxRectangleF destRect, AxRectangleF srcRect, AxGraphicsUnit srcUnit) {
            UpdateDrawingContext();
            // A zero-size source would make the scale factors below divide by zero, so such calls
            // draw nothing.
            if(srcRect.Width == 0 || srcRect.Height == 0) return;
            // X and Y are truncated while width and height are rounded, then trimmed to the image:
            // X = 90.7 and Width = 20.4 on a 100-wide image give X = 90 and Width = 20, and since
            // 110 > 100 the width becomes 10.
            var intSrcRect = new Int32Rect((int)srcRect.X, (int)srcRect.Y, (int)Math.Round(srcRect.Width), (int)Math.Round(srcRect.Height));
            if (intSrcRect.X + intSrcRect.Width > image.Width) intSrcRect.Width = image.Width - intSrcRect.X;
            if (intSrcRect.Y + intSrcRect.Height > image.Height) intSrcRect.Height = image.Height - intSrcRect.Y;
            // A source rectangle lying wholly past the image edge ends up with a non-positive size
            // and draws nothing.
            if(intSrcRect.Width<=0 || intSrcRect.Height<=0) return;
            var axImage = (WPFImage) image;
            //use methods other than CroppdedBitmap to get better image quality
            var img = axImage.ImageSource as DrawingImage;
            // The scale factors use the untrimmed float source size, so trimming at the image edge
            // leaves the scale unchanged.
            var scaleX = destRect.Width/srcRect.Width;
            var scaleY = destRect.Height/srcRect.Height;
            if(img==null) {
                //bitmap, simple clip
                var oriImage = (BitmapSource)axImage.ImageSource;
                var croppedImage = new CroppedBitmap(oriImage, intSrcRect);
                var src = croppedImage as BitmapSource;
                // When the destination size matches the source size, the crop is drawn without a
                // scaling step.
                if(scaleX != 1 || scaleY != 1) {
                    src = new TransformedBitmap(croppedImage, new ScaleTransform(scaleX, scaleY));
                }
                _DrawingContext.DrawImage(src, destRect.ToWPFRect());
            } else {
                //drawingImage, geometry clip
                var imgDrawing = (DrawingGroup)img.Drawing.Clone();
                var clipGeometry = new RectangleGeometry(new Rect(0,0,intSrcRect.Width,intSrcRect.Height));
                var newTransform = new Matrix();
                // Translate followed by Scale shifts content by the source origin before scaling,
                // so the point (intSrcRect.X, intSrcRect.Y) lands at (0,0).
                newTransform.Translate(-intSrcRect.X, -intSrcRect.Y);
                newTransform.Scale(scaleX, scaleY);
                imgDrawing.Transform = new MatrixTransform(newTransform);
                imgDrawing.ClipGeometry = clipGeometry;
                //render drawing to bitmap
                var tempDrawingVisual = new DrawingVisual();
                using(var tempDrawing = tempDrawingVisual.RenderOpen()){
                    tempDrawing.DrawDrawing(imgDrawing);
                }
                // The target size truncates destRect's width and height to whole pixels at 96 DPI,
                // and the frozen result is drawn back into destRect.
                var rt = new RenderTargetBitmap((int)destRect.Width, (int)destRect.Height, 96, 96, PixelFormats.Default);
                rt.Render(tempDrawingVisual);
                rt.Freeze();
                _DrawingContext.DrawImage(rt, destRect.ToWPFRect());
            }
        }

        [ComVisible(true)]
        public void DrawLine(AxPen pen, AxPoint pt1, AxPoint pt2){
            DrawLine(pen, (AxPointF)pt1, (AxPointF)pt2);
        }
        [ComVisible(true)]
        public void DrawLine(AxPen pen, AxPointF pt1, AxPointF pt2){
            DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
        }
        [ComVisible(true)]
        public void DrawLine(AxPen pen, int x1, int y1, int x2, int y2) {
            DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
        }
        [ComVisible(true)]
        public void DrawLines(AxPen pen, AxPoint[] points) {
            //may not be efficient
            var path = new AxGraphicsPath();
            // Adds one segment per consecutive pair, so n points give n - 1 segments and fewer
            // than two points give an empty path.
            for (int i = 0; i < points.Length-1; i++) {
                path.AddLine((AxPointF)points[i], (AxPointF)points[i+1]);
            }
            // Going through DrawPath gives these lines the same pixel guidelines as every other
            // stroke.
            DrawPath(pen, path);
        }
        [ComVisible(true)]
        public void DrawLines(AxPen pen, AxPointF[] points) {
            DrawPath(pen, new AxGraphicsPath(points));
        }
        [ComVisible(true)]
        public void DrawLine(AxPen pen, float x1, float y1, float x2, float y2) {
            var path = new AxGraphicsPath();
            path.AddLine(x1, y1, x2, y2);
            DrawPath(pen, path);
        }
        [ComVisible(true)]
        public void DrawPath(AxPen pen, AxGraphicsPath path)
        {
            // Builds a GuidelineSet that snaps the stroke to device pixels and wraps only this one
            // geometry in it.
            UpdateDrawingContext();
            //antialias thin path
            var geom = path.ToWPFPathGeometry();
            var rect = geom.Bounds;
            var cpen = pen.ToWPFPen();
            var gl = new GuidelineSet();
            if(rect.Height > cpen.Thickness && rect.Width > cpen.Thickness) {
                // Half a device pixel in local units, using the x scale of the transform: at scale
                // 2, half = 0.25. Shapes bigger than the pen in both directions get one guide on
                // their left edge and one on their top edge.
                var half = 0.5/CurrentGraphicState.AxTransform.Elements[0];
                gl.GuidelinesX.Add(rect.Left + half);
                gl.GuidelinesY.Add(rect.Top + half);
            } else {
                // Shapes whose bounds are no wider or no taller than the pen take this branch;
                // here half is half the pen thickness in local units, so thickness 3 at scale 1
                // gives 1.5.
                var half = cpen.Thickness/2/CurrentGraphicState.AxTransform.Elements[0];
                //helper values
                var onePixelPen = cpen.Thickness <= 1 || cpen.Thickness % 2 == 1;
                var nonDashedPen = pen.DashStyle == AxDashStyle.Solid || pen.Width > 1;
                // When both width and height fit within the pen, only this first branch runs.
                // Solid or wide pens get guides exactly on the two edges of one axis, while thin
                // dashed pens get them offset by half; thin or odd pens also get offset guides on
                // the other axis.
                if(rect.Width <= cpen.Thickness) {
                    //horizontal line, affects vertical location
                    if(nonDashedPen) {
                        gl.GuidelinesY.Add(rect.Top);
                        gl.GuidelinesY.Add(rect.Bottom);
                    } else {
                        gl.GuidelinesY.Add(rect.Top + half);
                        gl.GuidelinesY.Add(rect.Bottom + half);
                    }
                    if(onePixelPen) {
                        gl.GuidelinesX.Add(rect.Left + half);
                        gl.GuidelinesX.Add(rect.Right + half);
                    }
                } else if(rect.Height <= cpen.Thickness) {
                    //vertical line, affects horizontal location
                    if(nonDashedPen) {
                        gl.GuidelinesX.Add(rect.Left);
                        gl.GuidelinesX.Add(rect.Right);
                    } else {
                        gl.GuidelinesX.Add(rect.Left + half);
                        gl.GuidelinesX.Add(rect.Right + half);
                    }
                    if(onePixelPen) {
                        gl.GuidelinesY.Add(rect.Top + half);
                        gl.GuidelinesY.Add(rect.Bottom + half);
                    }
                }
            }
            // The guideline push and pop balance inside the call, so they never count toward
            // ContextPushes.
            _DrawingContext.PushGuidelineSet(gl);
            _DrawingContext.DrawGeometry(null, cpen, geom);
            _DrawingContext.Pop();
        }

        [ComVisible(true)]
        public void DrawRectangle(AxPen pen, AxRectangle rect) {
            DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }

        [ComVisible(true)]
        public void DrawRectangle(AxPen pen, AxRectangleF rect) {
            DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
        }
        [ComVisible(true)]
        public void DrawRectangle(AxPen pen, float x, float y, float width, float height) {
            // Builds four explicit edges and closes the figure, then strokes it through DrawPath
            // so the guidelines apply.
            var rect = new AxRectangleF(x,y,width, height);
            var gp = new AxGraphicsPath();
            gp.AddLine(rect.Left, rect.Top, rect.Right, rect.Top);
            gp.AddLine(rect.Right, rect.Top, rect.Right, rect.Bottom);
            gp.AddLine(rect.Right, rect.Bottom, rect.Left, rect.Bottom);
            gp.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top);
            gp.CloseFigure();
            DrawPath(pen, gp);
        }

        [ComVisible(true)]
        public void DrawRectangle(AxPen pen, int x, int y, int width, int height) {
            DrawRectangle(pen, (float)x, (float)y, (float)width, (float)height);
        }

        [ComVisible(true)]
        public void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle) {
            DrawString(s, font, brush, layoutRectangle, AxStringFormat.GenericDefault);
        }

        [ComVisible(true)]
        public void DrawString(string s, AxFont font, AxBrush brush, AxRectangleF layoutRectangle, AxStringFormat format) {
            UpdateDrawingContext();
            // Only solid brushes work here, because the cast throws for any other AxBrush, and
            // only the brush's color reaches the text runs.
            var color = ((AxSolidBrush)brush).Color;
            var alignment=format.Alignment;
            var attStr = GetAttributedString(s, font, color, alignment);
            //vertical layout
            var newRect = layoutRectangle;
            var r = new WPFRichTextGraphics(attStr);
            // Every LineAlignment except Near is handled the same way. When the measured text is
            // shorter than the box, Y comes from dim.Center(layoutRectangle); text as tall as the
            // box or taller keeps the box's top.
            if(format.LineAlignment!=AxStringAlignment.Near) {
                var dim = r.GetRichTextHeight(layoutRectangle.Width);
                if(dim.Height < layoutRectangle.Height) {
                    var rct = dim.Center(layoutRectangle);
                    newRect.Y = rct.Y;
                }
            }
            r.DrawRichText(this, newRect, true, format.Trimming);
        }

        private static AxAttributedString GetAttributedString(string text, AxFont font, AxColor color, AxStringAlignment alignment) {
            // Null text becomes empty and CRLF becomes LF before splitting, so two lines joined by
            // either give two runs. Each run ends its own paragraph and carries the same font,
            // color and alignment.
            var runs =(text??"").Replace("\r\n", "\n").Split('\n')
                .Select(str=>new TextRun {
                    Text = str,
                    FontName = font.FontFamily.Name,
                    FontSize = font.SizeInPoints,
                    Bold = font.Bold,
                    Italic = font.Italic,
                    ForeGroundFill = new SolidFill(color),
                    Underline = font.Underline,
                    HorizontalAlignment = alignment,
                    EndsParagraph = true
                });
            return new AxAttributedString(runs);
        }
        [ComVisible(true)]
        public void ExcludeClip(AxRectangleF rect) {
            // With no clip set, the large bounds are the area the rectangle is cut from, so the
            // result covers everything except that rectangle.
            var rectGeom = new RectangleGeometry(rect.ToWPFRect());
            var currentClip = CurrentGraphicState.Clip;
            var res = new CombinedGeometry{
                Geometry1 = currentClip ?? new RectangleGeometry(LargeClipBound.ToWPFRect()),
                Geometry2 = rectGeom,
                GeometryCombineMode = GeometryCombineMode.Exclude,
            };
            CurrentGraphicState.Clip = res;
            // The combined geometry is queued as a pending action and flushed at once, so the
            // exclusion applies to the very next drawing call.
            CurrentGraphicState.ContextActions.Push(res);
            CurrentGraphicState.DirtyContext = true;
            UpdateDrawingContext();
        }

        [ComVisible(true)]
        public void SetClip(AxRectangleF rect, CombineMode combineMode) {
            // newClip is built from the rectangle as given, while this copy is shifted by the
            // current clip's translation before it is queued for the context.
            var arect = rect;
            Geometry newClip = new RectangleGeometry(arect.ToWPFRect());
            var currentClip = CurrentGraphicState.Clip;

            if(currentClip != null) {
                var transform = currentClip.Transform.Value;
                arect.Translate((float)transform.OffsetX, (float)transform.OffsetY);
            }
            // Replace keeps the new rectangle alone, and Intersect combines it with an existing
            // clip or keeps it alone. Union adds it to an existing clip; without one the clip
            // becomes null, which the other members read as no clip.
            switch (combineMode) {
                case CombineMode.Replace:
                    break;
                case CombineMode.Intersect:
                    if(currentClip != null) {
                        newClip = new CombinedGeometry(GeometryCombineMode.Intersect, currentClip, newClip);
                    } else {
                        //do nothing, newClip is already user defined rect
                    }
                    break;
                case CombineMode.Union:
                    newClip = currentClip != null ? new CombinedGeometry(GeometryCombineMode.Union, currentClip, newClip) : null;
                    break;
            }
            // The combined geometry becomes the state's clip, which Clear, ExcludeClip, Save and
            // the transform methods read.
            CurrentGraphicState.Clip = newClip;
            // The context receives the shifted rectangle, flushed immediately, and that push is
            // undone only when this state is restored.
            CurrentGraphicState.ContextActions.Push(new RectangleGeometry(arect.ToWPFRect()));
            CurrentGraphicState.DirtyContext = true;
            UpdateDrawingContext();
        }

        [ComVisible(true)]
        public void FillPath(AxBrush brush, AxGraphicsPath path)
        {
            UpdateDrawingContext();
            // Fills with no pen, so there is no stroke and no guideline snapping.
            _DrawingContext.DrawGeometry(brush.ToWPFBrush(), null, path.ToWPFPathGeometry());
        }

        [ComVisible(true)]
        public void FillRectangle(AxBrush brush, AxRectangle rect){
            FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }
        
        [ComVisible(true)]
        public void FillRectangle(AxBrush brush, AxRectangleF rect){
            FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
        }
        [ComVisible(true)]
        public void FillRectangle(AxBrush brush, float x, float y, float width, float height) {
            UpdateDrawingContext();
            // WPF's Rect throws on negative sizes, so such rectangles are skipped; zero sizes
            // still reach DrawRectangle.
            if(width < 0 || height < 0) return;
            _DrawingContext.DrawRectangle(brush.ToWPFBrush(), null, new Rect(x, y, width, height));
        }
        [ComVisible(true)]
        public void FillRectangle(AxBrush brush, int x, int y, int width, int height){
            FillRectangle(brush, (float)x, (float)y, (float)width, (float)height);
        }

        [ComVisible(true)]
        public IntPtr GetHdc()
        {
            // Always returns IntPtr.Zero, and ReleaseHdc below ignores whatever handle it is
            // given.
            return IntPtr.Zero;
        }

        [ComVisible(true)]
        public AxSizeF MeasureString(string text, AxFont font)
        {
            // A width of 10000 serves as a wrap width that ordinary text never reaches.
            return MeasureString(text, font, 10000);
        }

        [ComVisible(true)]
        public AxSizeF MeasureString(string text, AxFont font, float width) {
            var aText = GetAttributedString(text, font, AxColor.Black, AxStringAlignment.Near);
            // A non-positive width becomes 1 before measuring, and both sides are rounded up, so
            // 12.2 by 15.01 becomes 13 by 16.
            var textDim = new WPFRichTextGraphics(aText).GetSize(width <= 0 ? 1 : width);
            return new AxSizeF((float)Math.Ceiling(textDim.Width), (float)Math.Ceiling(textDim.Height));
        }

        [ComVisible(true)]
        public void ResetTransform()
        {
            // Undoes the scale and offset of the sum matrix: with M11 = 2 and OffsetX = 10,
            // scaling by 0.5 and then translating by -10 turns x' = 2x + 10 back into x' = x.
            // Rotation and skew terms are left as they are.
            var matrix = CurrentGraphicState.Transform.Value;
            ScaleTransform((float)(1 / matrix.M11), (float)(1 / matrix.M22));
            TranslateTransform(-(float)matrix.OffsetX, -(float)matrix.OffsetY);
        }
        private void UpdateDrawingContext(){
            // Reverse turns the stack's top-first order around, so dirty states push their pending
            // actions from the bottom of the stack to the top. Each push adds one to that state's
            // ContextPushes, which Restore uses to pop the same number from the context.
            foreach (var gs in _GraphicStates.Reverse() /*push start*/) {
                if (!gs.DirtyContext) continue;
                while (!gs.ContextActions.IsEmpty()) {
                    var action = gs.ContextActions.Pop();
                    // A pending action is either a Transform or a Geometry; anything that isn't a
                    // Transform is pushed as a clip.
                    var transform = action as Transform;
                    var clip = action as Geometry;
                    if (transform != null) {
                        _DrawingContext.PushTransform(transform);
                    } else {
                        _DrawingContext.PushClip(clip);
                    }
                    gs.ContextPushes++;
                }
                gs.DirtyContext = false;
            }
        }

        [ComVisible(true)]
        public void Restore(IGraphicsState gstate)
        {
            // Pops the newest state whatever the argument is, then pops exactly as many context
            // entries as its flushes pushed; pending actions not yet flushed are dropped along
            // with the state.
            var poped = _GraphicStates.Pop();
            while (poped.ContextPushes>0) {
                _DrawingContext.Pop();
                poped.ContextPushes--;
            }
        }

        [ComVisible(true)]
        public IGraphicsState Save()
        {
            // Returns the state that was current before the call; the new top state gets clones of
            // its transform and clip, so later changes leave the saved ones untouched.
            var cContext = _GraphicStates.Peek();
            _GraphicStates.Push(new WPFGraphicsState{Graphics = this, Transform = CurrentGraphicState.Transform.Clone(), Clip = CurrentGraphicState.Clip == null ? null : CurrentGraphicState.Clip.Clone()});
            return cContext;
        }

        //following function only update underlying transform matrix, it doesnt affect current DrawingContext. Call UpdateDrawingContext to push updates to context
        [ComVisible(true)]
        public void ScaleTransform(float sx, float sy)
        {
            // Scaling by 1 on both axes changes nothing and is skipped.
            if (sx == 1 && sy == 1) return;
            var matrix = CurrentGraphicState.Transform.Value;
            // Scale is prepended to the sum transform. The clip below is scaled by 1/sx and 1/sy so it
            // keeps its size on the surface; with sx = 2 the clip matrix gets a factor of 0.5.
            matrix.ScalePrepend(sx, sy);   
            CurrentGraphicState.Transform = new MatrixTransform(matrix);

            if(CurrentGraphicState.Clip != null) {
                var matrix2 = CurrentGraphicState.Clip.Transform.Value;
                matrix2.Scale(1 / sx, 1 / sy);
                var newClip = CurrentGraphicState.Clip.Clone();
                newClip.Transform = new MatrixTransform(matrix2);
                CurrentGraphicState.Clip = newClip;
            }
            

            // The same scale is queued as a local action, merged with a preceding pending
            // transform if there is one, and the dirty flag makes the next drawing call flush it.
            ApplyLocalTransform(new System.Windows.Media.ScaleTransform(sx, sy));

            CurrentGraphicState.DirtyContext = true;
		}

        [ComVisible(true)]
        public void TranslateTransform(AxPointF point) {
            TranslateTransform(point.X, point.Y);
        }

        [ComVisible(true)]
        public void TranslateTransform(float dx, float dy)
        {
            // A zero offset is skipped. The sum matrix is computed before ApplyLocalTransform and
            // assigned after it. The clip moves the other way: with dx = 10 its matrix gains a
            // prepended offset of -10, so it stays put on the surface.
            if (dx == 0 && dy == 0) return;
            //push local transform
            var matrix = CurrentGraphicState.Transform.Value;
            matrix.TranslatePrepend(dx, dy);
			
			if(CurrentGraphicState.Clip != null) {
                var matrix2 = CurrentGraphicState.Clip.Transform.Value;
                matrix2.TranslatePrepend(-dx, -dy);
                var newClip = CurrentGraphicState.Clip.Clone();
                newClip.Transform = new MatrixTransform(matrix2);
                CurrentGraphicState.Clip = newClip;
            }
            ApplyLocalTransform(new TranslateTransform(dx, dy));

            //restore sum transform
            CurrentGraphicState.Transform = new MatrixTransform(matrix);
            CurrentGraphicState.DirtyContext = true;
		}

        [ComVisible(true)]
        public void RotateTransform(float angle)
        {
            if (angle == 0) return;
            var matrix = CurrentGraphicState.Transform.Value;
            // The sum matrix rotates about its own current offset point, while the clip rotates by
            // the negative angle about its origin and the queued action rotates about the local
            // origin.
            matrix.RotateAt(angle, matrix.OffsetX, matrix.OffsetY);

            if(CurrentGraphicState.Clip != null) {
                var matrix2 = CurrentGraphicState.Clip.Transform.Value;
                matrix2.Rotate(-angle);
                var newClip = CurrentGraphicState.Clip.Clone();
                newClip.Transform = new MatrixTransform(matrix2);
                CurrentGraphicState.Clip = newClip;
            }
            CurrentGraphicState.Transform = new MatrixTransform(matrix);
            ApplyLocalTransform(new RotateTransform(angle));

            CurrentGraphicState.DirtyContext = true;
        }

        private void ApplyLocalTransform(Transform localTransform) {
            // Consecutive pending transforms merge into one: Append applies the new transform
            // first and the earlier one after, matching how two nested pushes act. A pending
            // translate (5,0) followed by a scale of 2 becomes one matrix mapping x to 2x + 5. A
            // pending clip on top stops the merge, which keeps the clip and transform order
            // intact.
            if (!CurrentGraphicState.ContextActions.IsEmpty()) {
                var last = CurrentGraphicState.ContextActions.Peek() as Transform;
                if (last != null) {
                    var matrix = localTransform.Value;
                    matrix.Append(last.Value);
                    CurrentGraphicState.ContextActions.Pop();
                    localTransform = new MatrixTransform(matrix);
                }
            }
            CurrentGraphicState.ContextActions.Push(localTransform);
        }

        [ComVisible(true)]
        public void TransformPoints(AxCoordinateSpace destSpace, AxCoordinateSpace srcSpace, AxPointF[] pts)
        {
            if (destSpace == srcSpace) return;
            // Uses only the scale entries 0 and 3 and the offsets 4 and 5, so rotation is ignored.
            // With xform[0] = 2 and xform[4] = 10, x = 20 becomes 5 for World and 50 for Device.
            // Page leaves points as they are.
            var xform = CurrentGraphicState.AxTransform.Elements;
            var translate = new AxPointF(xform[4], xform[5]);
            var scale = new AxPointF(xform[0], xform[3]);
            var newPts = new List<AxPointF>();
            // Results are gathered in a new list and copied back over the caller's array, so the
            // conversion happens in place.
            foreach(var pt in pts) {
                var result = pt;
                switch(destSpace) {
                    case AxCoordinateSpace.World:
                        result = new AxPointF((pt.X - translate.X) / scale.X, (pt.Y - translate.Y) / scale.Y);
            			break;
            		case AxCoordinateSpace.Page:
            			break;
            		case AxCoordinateSpace.Device:
            			result = new AxPointF(pt.X * scale.X + translate.X, pt.Y * scale.Y + translate.Y);
            			break;
            		}
                newPts.Add(result);
            }
            Array.Copy(newPts.ToArray(), pts, pts.Length);
        }

        [ComVisible(true)]
        public void FillPolygon(AxBrush brush, AxPointF[] pts)
        {
            // Gathers the points into one path, closes the figure and fills it through FillPath.
            AxGraphicsPath path = new AxGraphicsPath();
            for (int i = 0; i < pts.Length; i++)
            {
                path.AddLine(pts[i], pts[i]);
            }
            path.CloseFigure();
            FillPath (brush, path);
        }

        [ComVisible(true)]
        public void DrawEllipse(AxPen pen, AxRectangle rect){
            DrawEllipse(pen, (AxRectangleF)rect);
        }
        [ComVisible(true)]
        public void FillEllipse(AxBrush pen, AxRectangle rect){
            FillEllipse(pen, (AxRectangleF)rect);
        }

        [ComVisible(true)]
        public void DrawEllipse(AxPen pen, AxRectangleF rect)
        {
            // Ellipses go through a path, so stroking reuses DrawPath's guidelines and filling
            // reuses FillPath.
            AxGraphicsPath path = new AxGraphicsPath();
            path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
            DrawPath(pen, path);
        }

        [ComVisible(true)]
        public void FillEllipse(AxBrush pen, AxRectangleF rect)
        {
            AxGraphicsPath path = new AxGraphicsPath();
             path.AddEllipse(rect.X, rect.Y, rect.Width, rect.Height);
             FillPath(pen, path);
        }
        
        [ComVisible(true)]
        public void ReleaseHdc(IntPtr hdc)
        {
        }
    }
}
