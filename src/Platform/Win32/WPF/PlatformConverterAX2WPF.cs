/*
 * Converts the platform's Ax drawing values into their WPF counterparts, as extension methods:
 * points, rectangles, sizes, colors, brushes, pens, path geometries, matrices, text alignment,
 * fonts, data objects and mouse buttons. Rectangles and sizes clamp negative width and height to
 * zero, since WPF Rect and Size throw on negative dimensions. Brush conversion dispatches on the
 * brush's runtime type and freezes the result where it can, and pen conversion reuses that
 * dispatch for its fill. Path conversion folds every transform entry into one matrix first, then
 * builds a single figure from the drawing entries in order. Arcs are approximated by a Bézier
 * segment through the private geometry helpers.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;

using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF.Drawing;

using DPoint = System.Drawing.Point;
using SPoint = System.Windows.Point;
using DRectangle = System.Drawing.Rectangle;
using SSize = System.Windows.Size;

namespace Quaratia.Platform.Win32.WPF {
	static class PlatformConverterAX2WPF {
		[ComVisible(true)]
		public static SPoint ToWPFPoint(this AxPoint axpoint) {
			return new SPoint(axpoint.X, axpoint.Y);
		}
		
		[ComVisible(true)]
		public static SPoint ToWPFPoint(this AxPointF axpoint) {
			return new SPoint(axpoint.X, axpoint.Y);
		}

		[ComVisible(true)]
		public static SPoint[] ToWPFPoint(this AxPointF[] axpoint) {
			// Each element is converted in order, so the result has the input's length; a null
			// array makes Select throw ArgumentNullException.
			return axpoint.Select(p => p.ToWPFPoint()).ToList().ToArray();
		}
		
		/// <summary>
		/// X and Y are copied unchanged while negative sizes become zero, so a rectangle at X 10
		/// with width -5 becomes a zero-width rect at X 10 rather than one spanning 5 to 10.
		/// </summary>
		[ComVisible(true)]
		public static System.Windows.Rect ToWPFRect(this AxRectangle axrect) {
			return new System.Windows.Rect(
				axrect.X, axrect.Y,
				Math.Max( 0, axrect.Width),
				Math.Max( 0, axrect.Height)
			);	
		}
		
		[ComVisible(true)]
		public static System.Windows.Rect ToWPFRect(this AxRectangleF axrect) {
			return new System.Windows.Rect(
				axrect.X, axrect.Y,
				Math.Max( 0, axrect.Width),
				Math.Max( 0, axrect.Height)
			);	
		}

		/// <summary>
		/// Uses the same zero clamping as the rectangle conversions, because WPF Size also throws
		/// on negative width or height.
		/// </summary>
		[ComVisible(true)]
		public static SSize ToWPFSize(this AxSize axsize) {
		    return new SSize(
		        Math.Max( 0, axsize.Width),
		        Math.Max( 0, axsize.Height)
            );
		}

		[ComVisible(true)]
		public static SSize ToWPFSize(this AxSizeF axsize) {
			return new SSize(
				Math.Max( 0, axsize.Width),
				Math.Max( 0, axsize.Height)
			);
		}

		[ComVisible(true)]
		public static System.Windows.Media.Brush ToWPFBrush(this AxBrush axbrush) {
			System.Windows.Media.Brush brush = null;

			// Brush types are tested as solid, linear gradient, hatch and then texture; any other
			// type leaves brush null, and null is returned without freezing.
			if( axbrush is AxSolidBrush ) {
				var solidBrush = axbrush as AxSolidBrush;
				brush = new SolidColorBrush( solidBrush.Color.ToWPFColor() );
			} else if( axbrush is AxLinearGradientBrush ) {
				var gradientBrush = axbrush as AxLinearGradientBrush;
				// The variable's static type selects the specialised overload, so this call and
				// the hatch and texture calls below do not recurse into this method.
				brush = gradientBrush.ToWPFBrush();
			} else if( axbrush is AxHatchBrush ) {
				var hatchBrush = axbrush as AxHatchBrush;
				brush = hatchBrush.ToWPFBrush();
			} else if( axbrush is AxTextureBrush ) {
				var textureBrush = axbrush as AxTextureBrush;
				brush = textureBrush.ToWPFBrush();
			}

			// Freezing for efficiency.
			if(brush != null && brush.CanFreeze) {
				// A frozen brush can no longer be modified, so a caller that needs to change the
				// result must clone it first.
				brush.Freeze();
			}
			return brush;
		}

		/// <summary>
		/// Maps the fill angle onto absolute start and end points inside the brush rectangle. The
		/// gradient is therefore placed in drawing coordinates rather than relative to the bounds
		/// of whatever shape it fills.
		/// </summary>
		[ComVisible(true)]
		public static System.Windows.Media.Brush ToWPFBrush(this AxLinearGradientBrush axbrush) {
			// Gradient stop collection
			var gradientStops = axbrush.Stops;
			var stopCollection = new GradientStopCollection();
			foreach( var stop in gradientStops ) {
				// OffsetFraction becomes the WPF stop offset, where 0 is the start point and 1 is
				// the end point.
				stopCollection.Add( new System.Windows.Media.GradientStop( stop.StopColor.ToWPFColor(), stop.OffsetFraction ) );
			}

			SPoint startPoint;
			SPoint endPoint;

			GetStartEndPointsForGradientRectangle( axbrush.Rectangle.ToWPFRect(), axbrush.FillAngle, out startPoint, out endPoint );

			var brush = new LinearGradientBrush( stopCollection, startPoint, endPoint ) {
				MappingMode = BrushMappingMode.Absolute
			};

			return brush;
		}

		/// <summary>
		/// Finds the gradient axis through the rectangle's centre at the given angle, in degrees
		/// with y growing downwards. Start and end are placed where the perpendicular lines through
		/// two opposite corners cross that axis, so the whole rectangle lies between the 0 and 1
		/// stops.
		/// </summary>
		private static void GetStartEndPointsForGradientRectangle( System.Windows.Rect rect, float degreeAngle, out SPoint startPoint, out SPoint endPoint ) {
			// Normalize the angle to be between [0,360)
			var angle = degreeAngle % 360;
			// C# remainder keeps the dividend's sign, so -90 % 360 is -90, and adding 360 gives
			// 270.
			if( angle < 0 ) {
				angle += 360;
			}

			// Handle several special cases
			var midpoint = GetMidpoint( rect );

			// At 0, 90, 180 and 270 degrees one of the slope-form lines below would be vertical,
			// which slope form cannot represent, so these cases are set directly; 90 runs top to
			// bottom because y grows downwards.
			if( angle == 90 ) {
				startPoint = new SPoint( midpoint.X, rect.Top );
				endPoint = new SPoint( midpoint.X, rect.Bottom );
				return;
			}

			if( angle == 180 ) {
				startPoint = new SPoint( rect.Right, midpoint.Y );
				endPoint = new SPoint( rect.Left, midpoint.Y );
				return;
			}

			if( angle == 270 ) {
				startPoint = new SPoint( midpoint.X, rect.Bottom );
				endPoint = new SPoint( midpoint.X, rect.Top );
				return;
			}

			if( angle == 0 ) {
				startPoint = new SPoint( rect.Left, midpoint.Y );
				endPoint = new SPoint( rect.Right, midpoint.Y );
				return;
			}

			// Compute constants and starter points
			var rads = angle * Math.PI / 180;
			// The corner pair is chosen by quadrant, so that topleft is the corner the start
			// projects from and bottomright the one the end projects from. At 135 degrees the
			// direction points left and down, so the start comes from the top-right corner and the
			// end from the bottom-left.
			var topleft = rect.TopLeft;
			var bottomright = rect.BottomRight;

			if( angle > 270 ) {
				topleft = rect.BottomLeft;
				bottomright = rect.TopRight;
			} else if( angle > 180 ) {
				topleft = rect.BottomRight;
				bottomright = rect.TopLeft;
			} else if( angle > 90 ) {
				topleft = rect.TopRight;
				bottomright = rect.BottomLeft;
			}

			// Perform the linear algebra to find the good start / end points.
			var mline1 = Math.Tan( rads );
			var bline1 = GetY( midpoint.X, midpoint.Y, mline1, 0 );

			var mline2 = Math.Tan( rads - Math.PI / 2 );
			var bline2 = GetY( topleft.X, topleft.Y, mline2, 0 );

			var mline3 = Math.Tan( Math.PI / 2 + rads );
			var bline3 = GetY( bottomright.X, bottomright.Y, mline3, 0 );

			startPoint = GetIntersection( mline1, bline1, mline2, bline2 );
			endPoint = GetIntersection( mline1, bline1, mline3, bline3 );
		}
		
		private static SPoint GetMidpoint( System.Windows.Rect rect ) {
			return new SPoint( rect.X + rect.Width / 2, rect.Y + rect.Height / 2 );
		}

		/// <summary>
		/// Called with x = 0 it returns the y-intercept of the line through (x1, y1); for example,
		/// point (50, 50) with slope 1 gives 0.
		/// </summary>
		private static double GetY(double x1, double y1, double m, double x) {
			// Formula is (y - y1)/(x - x1) = m which can be solved for y.
			return y1 - m * (x1 - x);
		}

		/// <summary>
		/// Does the inverse of GetY; a zero slope divides by zero and gives an infinity or NaN
		/// under double arithmetic.
		/// </summary>
		private static double GetX( double x1, double y1, double m, double y ) {
			// Formula is (y - y1)/(x - x1) = m which can be solved for x.
			return x1 - (y1 - y) / m;
		}

		/// <summary>
		/// Equal slopes make the denominator zero, so x becomes infinite or NaN; the gradient code
		/// always passes an axis and a line perpendicular to it.
		/// </summary>
		private static SPoint GetIntersection(double m1, double b1, double m2, double b2) {
			// Formula is y = m1 * x + b1 = m2 * x + b2
			var x = (b2 - b1) / (m1 - m2);
			var y = m1 * x + b1;
			return new SPoint(x, y);
		}

		[ComVisible(true)]
		public static System.Windows.Media.Brush ToWPFBrush(this AxHatchBrush axbrush) {
		    // The hatch pattern itself comes from WPFHatchBrush, built from the style and the two
		    // converted colours.
		    return WPFHatchBrush.GetBrush(axbrush.HatchStyle, axbrush.ForegroundColor.ToWPFColor(), axbrush.BackgroundColor.ToWPFColor());
		}

		[ComVisible(true)]
		public static ImageBrush ToWPFBrush(this AxTextureBrush axbrush) {
			// The cast requires the texture to be a WPFImage, so any other image type throws
			// InvalidCastException.
			var wfpImage = (WPFImage) axbrush.Texture;
			var source = wfpImage.ImageSource;
			// Freezing the source first lets the brush built on it be frozen below; Freeze throws
			// if the source cannot be frozen.
			source.Freeze();

			// The image is drawn at its natural size and tiled from an absolute viewport of the
			// image's own width and height. Tiles therefore line up with the drawing origin, not
			// with the filled shape.
			var brush = new ImageBrush {
			                           	Stretch = Stretch.None,
			                           	AlignmentX = AlignmentX.Left,
			                           	AlignmentY = AlignmentY.Top,
			                           	TileMode = TileMode.Tile,
			                           	Viewport = new System.Windows.Rect(0, 0, source.Width, source.Height),
			                           	ViewportUnits = BrushMappingMode.Absolute,
			                           	ImageSource = source
			                           };
			brush.Freeze();
			return brush;
		}

		[ComVisible(true)]
		public static System.Windows.Media.Color ToWPFColor( this AxColor color ) {
			return System.Windows.Media.Color.FromArgb( color.A, color.R, color.G, color.B );
		}

		[ComVisible(true)]
		public static System.Windows.Media.PenLineCap ToWPFDashCap(this AxDashCap cap) {
			switch( cap ) {
				case AxDashCap.Flat:
					return System.Windows.Media.PenLineCap.Flat;
				case AxDashCap.Round:
					return System.Windows.Media.PenLineCap.Round;
				default:
					return (System.Windows.Media.PenLineCap) cap;
			}
		}

		[ComVisible(true)]
		public static System.Windows.Media.PenLineJoin ToWPFLineJoin(this LineJoin join) {
			switch( join ) {
			case LineJoin.Miter:
				return System.Windows.Media.PenLineJoin.Miter;
			case LineJoin.Bevel:
				return System.Windows.Media.PenLineJoin.Bevel;
			case LineJoin.Round:
				return System.Windows.Media.PenLineJoin.Round;
			case LineJoin.MiterClipped:
				return System.Windows.Media.PenLineJoin.Miter;
			default:
				return (System.Windows.Media.PenLineJoin)join;
			}
		}

		[ComVisible(true)]
		public static System.Windows.Media.Pen ToWPFPen( this AxPen axpen ) {
		    // The fill goes through the general brush dispatch, so it arrives already frozen where
		    // possible.
		    var brush = axpen.Brush.ToWPFBrush();
            
		    // A width of zero becomes 1, so a zero-width pen still draws a one-unit line; other
		    // widths pass through unchanged.
		    var width = (axpen.Width == 0) ? 1 : axpen.Width;
			var pen = new System.Windows.Media.Pen( brush, width ) {
                DashCap = PenLineCap.Square,
                LineJoin = axpen.LineJoin.ToWPFLineJoin(),
            };

			// Handling dash styles
			var dash = axpen.DashStyle;
			switch( dash ) {
				case AxDashStyle.Solid:
					pen.DashStyle = System.Windows.Media.DashStyles.Solid;
					break;
				case AxDashStyle.Dash:
					// The shared DashStyles instances are frozen, so Dash is cloned before its
					// offset can be set.
					pen.DashStyle = System.Windows.Media.DashStyles.Dash.Clone();
					pen.DashStyle.Offset = 0;
					break;
				case AxDashStyle.Dot:
					pen.DashStyle = System.Windows.Media.DashStyles.Dot;
					break;
				case AxDashStyle.DashDot:
					pen.DashStyle = System.Windows.Media.DashStyles.DashDot;
					break;
				case AxDashStyle.DashDotDot:
					pen.DashStyle = System.Windows.Media.DashStyles.DashDotDot;
					break;
				case AxDashStyle.Custom:
					var patt = axpen.DashPattern;
					// Pattern entries become dash and gap lengths, which WPF measures in multiples
					// of the pen width, starting with no offset.
					var dpatt = patt.Select( val => (double)val ).ToArray();
					pen.DashStyle = new System.Windows.Media.DashStyle( dpatt, 0 );
					break;
				default:
					// An unknown dash style throws instead of falling back to a default.
					throw new ArgumentOutOfRangeException();
			}

            // Freezing comes last because the dash style is assigned after the pen is constructed.
            pen.Freeze();
		    return pen;

		}

		[ComVisible(true)]
		public static PathGeometry ToWPFPathGeometry( this AxGraphicsPath axpath ) {
			var geo = new PathGeometry();

			// Properties that we're going to need to set
			var figureHasStarted = false;
			var startPoint = new AxPointF();
			var isClosedFigure = false;
			var finalMatrix = Matrix.Identity;

			// Pre-process to obtain the final matrix.
			foreach( var pathInfoData in axpath.PathInfo ) {
				if( pathInfoData.PathType == PathDataType.Transform ) {
					var transformData = (AxGraphicsPath.TransformData) pathInfoData;
					var matrix = transformData.TransformMatrix.ToWPFMatrix();
					// Append multiplies the new matrix after the existing one, so earlier
					// transforms act on points first.
					finalMatrix.Append(matrix);
				}
			}

			// Perform real operations
			var segmentCollection = new PathSegmentCollection();
			foreach( var pathInfoData in axpath.PathInfo ) {
				var type = pathInfoData.PathType;
				switch( type ) {
					case PathDataType.Arc:
						var arcData = (AxGraphicsPath.ArcData) pathInfoData;
						AxPointF arcStart;
						AddArcSegment( segmentCollection, arcData, out arcStart );
						// Only the first drawing entry fixes the figure's start point; later
						// entries only add segments, each continuing from where the previous one
						// ended.
						if(! figureHasStarted) {
							startPoint = arcStart;
							figureHasStarted = true;
						}
						break;
					case PathDataType.Close:
						// This only sets a flag, and the single figure is built after the loop, so
						// a close anywhere in the path closes the whole figure.
						isClosedFigure = true;
						break;
					case PathDataType.Ellipse:
						var ellipseData = (AxGraphicsPath.EllipseData) pathInfoData;
						var midpoint = new SPoint(ellipseData.X + ellipseData.Width/2, ellipseData.Y + ellipseData.Height/2);
						// Ellipses become separate EllipseGeometry children rather than segments
						// of the figure; if an ellipse comes first, its centre still becomes the
						// figure's start.
						geo.AddGeometry( new EllipseGeometry( midpoint, ellipseData.Width/2, ellipseData.Height/2 ) );

						if( ! figureHasStarted) {
							startPoint = midpoint.ToAxPointF();
							figureHasStarted = true;
						}
						break;
					case PathDataType.Line:
						var lineData = (AxGraphicsPath.LineData) pathInfoData;
						if(! figureHasStarted) {
							startPoint = lineData.Start;
							figureHasStarted = true;
						}
						// Only the line's end becomes a segment; its Start is read only when the
						// line is the first entry.
						segmentCollection.Add( new LineSegment( lineData.End.ToWPFPoint(), true ) );
						break;
					case PathDataType.Transform:
						break;
					case PathDataType.Curve:
						// NOTE: Curve has no implementation on the GDI+ side.  Not implemented here.
						break;
					case PathDataType.Bezier:
						var curveData = (AxGraphicsPath.BezierData) pathInfoData;
						// Point 0 is the curve's start and is used only for a first entry, while
						// points 1, 2 and 3 become the two control points and the end; fewer than
						// four points throws IndexOutOfRangeException.
						var curvePoints = curveData.ControlPoints;
						if( ! figureHasStarted) {
							startPoint = new AxPointF( curvePoints[0].X, curvePoints[0].Y );
							figureHasStarted = true;
						}
						segmentCollection.Add( new BezierSegment(
							curvePoints[1].ToWPFPoint(),
							curvePoints[2].ToWPFPoint(),
							curvePoints[3].ToWPFPoint(),
							true )
						);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

			}

			// All segments share this one figure, and the geometry's transform also applies to the
			// ellipse children added above.
			var figure = new PathFigure( startPoint.ToWPFPoint(), segmentCollection, isClosedFigure );
			geo.Figures.Add(figure);
			geo.Transform = new MatrixTransform(finalMatrix);
			return geo;
		}

		/// <summary>
		/// Builds one cubic Bézier on a circle of radius Width/2 around the bounding-box centre,
		/// then rotates it to the middle of the sweep. For sweeps over 90 degrees it also stretches
		/// y by Height/Width toward the ellipse. The rotated start of the arc is returned through
		/// startingPoint.
		/// </summary>
		private static void AddArcSegment( PathSegmentCollection segments, AxGraphicsPath.ArcData arcData, out AxPointF startingPoint ) {

			// NOTE: Graphics.DrawArc() et al. draw an elipse inside a bounding
			//       box defined by two points: (X, Y) and (X + Width, Y + Height).
			//       StartAngle parameter specifies the angle between the x-axis
			//       (with the origin of the ellipse at the same coords as the left
			//       corner of the bbox) and the start point. Angles are measured
			//       _clockwise_.
			//       SweepAngle is the angle swept clockwise.
			//       This function makes use of that very weird convention to 
			//       draw the arc demanded by the path info version (for some reason the floating point
			//       coordinates in Argument includes only the left corner as opposed to
			//       the whole bbox).

			var radiusx = arcData.Width/2;
			var centerx = arcData.X + radiusx;
			var centery = arcData.Y + arcData.Height/2;

			// WPF and GDI+ have different conventions for drawing an arc. GDI+ measures
			// angles from the +ve horizontal axis and increments clockwise to get to the
			// start point. WPF lets you assume that the arc is going to be drawn in the
			// +ve x,+ve y direction and that it'll automatically take care of intersecting
			// from the end point.
			var offsetAngleRad = MathAdditions.ToRadian( arcData.StartAngle );

			var arcRad = MathAdditions.ToRadian( arcData.SweepAngle );

			double prevAngle = 0;
			startingPoint = new AxPointF();

			// This height-to-width ratio is the vertical scale applied below to sweeps over 90
			// degrees.
			var arcScaleY = arcData.Height/arcData.Width;

			// Uses the "Approximation of circle section with Bezier curves" method.
			for( var i = 1; i <= 1; i +=1 ) {
				// The loop body runs once, with i equal to 1, so the segment spans the whole
				// sweep; a 90-degree sweep gives a half angle of 45 degrees.
				var currAngle = Math.Abs( i * 1.0f ) * arcRad;

				var halfAngle = (currAngle - prevAngle) / 2;	

				// These hold the arc's start, (r cos h, -r sin h), in a frame where the arc is
				// symmetric about the x-axis; the end is its mirror image.
				var cosHalfAngle = (float)(radiusx * Math.Cos( halfAngle ) );
				var sinHalfAngle = (float)(	radiusx * -Math.Sin( halfAngle ) );

				// This is the first control point of the usual cubic approximation of a symmetric
				// circular arc. For radius 1 and h of 45 degrees, the start is (0.707, -0.707) and
				// this point is about (1.098, -0.317). A zero sweep makes sin h zero, so ay
				// becomes NaN.
				var ax = (float)(radiusx * ((4 - Math.Cos( halfAngle )) / 3));
				var ay = (float)(radiusx * ((1 - Math.Cos( halfAngle )) * (Math.Cos( halfAngle ) - 3) / (3 * Math.Sin( halfAngle ))));

				// Flip the signs
				var bx = ax;
				var by = -ay;
				var cx = cosHalfAngle;
				var cy = -sinHalfAngle;

				// Translate to origin + relocate
				CircleTranslate( cosHalfAngle, sinHalfAngle, centerx, centery, offsetAngleRad + currAngle - halfAngle, out cosHalfAngle, out sinHalfAngle );
				CircleTranslate( ax, ay, centerx, centery, offsetAngleRad + currAngle - halfAngle, out ax, out ay );
				CircleTranslate( bx, by, centerx, centery, offsetAngleRad + currAngle - halfAngle, out bx, out by );
				CircleTranslate( cx, cy, centerx, centery, offsetAngleRad + currAngle - halfAngle, out cx, out cy );

				// Run the scaling if we're significantly more than 1 quadrant off.
				if( arcData.SweepAngle > 90 ) {
					// Only y is scaled, about the centre, so x keeps the circle's horizontal
					// radius, and sweeps of 90 degrees or less stay circular.
					sinHalfAngle = centery + (sinHalfAngle - centery) * arcScaleY;
					ay = centery + (ay - centery) * arcScaleY;
					by = centery + (by - centery) * arcScaleY;
					cy = centery + (cy - centery) * arcScaleY;
				}

				if (i == 1) {
					startingPoint = new AxPointF( cosHalfAngle, sinHalfAngle );
				}

				segments.Add( new BezierSegment(
					new System.Windows.Point( ax, ay ),
					new System.Windows.Point( bx, by ),
					new System.Windows.Point( cx, cy ),
					true
				));

				prevAngle = currAngle;
			}  // end for loop

		}
		
		/// <summary>
		/// Applies the standard 2-D rotation about the origin, then offsets by (dx, dy) and narrows
		/// to float. With y downwards a positive angle turns clockwise on screen, so (1, 0) rotated
		/// by 90 degrees becomes (0, 1).
		/// </summary>
		private static void CircleTranslate( double x, double y, double dx, double dy, double rad, out float newx, out float newy ) {
			var nx = (float)(x * Math.Cos( rad ) - y * Math.Sin( rad ));
			var ny = (float)(x * Math.Sin( rad ) + y * Math.Cos( rad ));

			nx += (float)dx;
			ny += (float)dy;

			newx = nx;
			newy = ny;
		}

		[ComVisible(true)]
		public static Matrix ToWPFMatrix( this AxMatrix axmatrix ) {
			var elements = axmatrix.Elements;
			// The first six elements go in order to M11, M12, M21, M22, OffsetX and OffsetY, so
			// the array needs at least six entries.
			var matrix = new System.Windows.Media.Matrix( elements[0], elements[1], elements[2], elements[3], elements[4], elements[5] );

			// Each recorded operation is replayed with a Prepend method, so it acts on points
			// before the matrix built so far; rotation angles are in degrees.
			foreach( AxMatrix.MatrixOperation operation in axmatrix.Operations ) {
				var opEnum = operation.Operation;

				switch( opEnum ) {
					case MatrixOperationType.Rotate:
						var rotateop = (AxMatrix.RotateOperation) operation;
						matrix.RotatePrepend( rotateop.Angle );
						break;
					case MatrixOperationType.Translate:
						var transop = (AxMatrix.TranslateOperation) operation;
						matrix.TranslatePrepend( transop.DX, transop.DY );
						break;
					case MatrixOperationType.Scale:
						var scaleop = (AxMatrix.ScaleOperation) operation;
						matrix.ScalePrepend( scaleop.DX, scaleop.DY );
						break;
					default:
						// An unknown operation type throws instead of being skipped.
						throw new ArgumentOutOfRangeException();
				}
			}

			return matrix;
		}

		[ComVisible(true)]
		public static System.Windows.TextAlignment ToWPFTextAlignment( this AxStringAlignment alignment ) {
			// Near and Far map to Left and Right; any other value returns -1 cast to
			// TextAlignment.
			switch( alignment ) {
				case AxStringAlignment.Near:
					return System.Windows.TextAlignment.Left;
				case AxStringAlignment.Center:
					return System.Windows.TextAlignment.Center;
				case AxStringAlignment.Far:
					return System.Windows.TextAlignment.Right;
				default:
					return (System.Windows.TextAlignment)(-1);
			}
		}

		[ComVisible(true)]
		public static System.Windows.Media.Typeface ToWPFTypeFace( this AxFont font, out float emSize ) {
			// Converts points to WPF units at 96 per inch and 72 points per inch, so 12 pt gives
			// 12 * 96 / 72 = 16.
			emSize = ((font.SizeInPoints) * 96 / 72);
			return font.ToWPFTypeFace();
		}

		[ComVisible(true)]
		public static System.Windows.Media.Typeface ToWPFTypeFace( this AxFont font ) {
			// Only the family name, italic and bold carry over; stretch is always Normal and the
			// weight is either Bold or Normal.
			var axfamily = font.FontFamily;
			var family = new System.Windows.Media.FontFamily(axfamily.Name);
			var style = font.Italic ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
			var weight = font.Bold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			return new System.Windows.Media.Typeface( family, style, weight, System.Windows.FontStretches.Normal );
		}

		[ComVisible(true)]
		public static System.Windows.Media.Transform ToWPFTransform( this AxMatrix axmatrix ) {
			return new System.Windows.Media.MatrixTransform( axmatrix.ToWPFMatrix() );
		}

		[ComVisible(true)]
		public static System.Windows.DataObject ToWPFDataObject(this AxDataObject axDataObject) {
			// The provider's native object is cast directly, so any object that is not a WPF
			// DataObject throws InvalidCastException.
			return (System.Windows.DataObject) axDataObject.Provider.NativeObject;
		}

		[ComVisible(true)]
		public static System.Windows.Media.FontFamily ToWPFFontFamily(this AxFontFamily axFontFamily) {
			var fontFamily = new System.Windows.Media.FontFamily(axFontFamily.Name);
			return fontFamily;
		}

		[ComVisible(true)]
		public static System.Windows.Input.MouseButton ToWPFMouseButton(this global::Quaratia.Platform.WindowlessControls.MouseEventArgs e) {
			// Any button value not listed falls back to Left.
			switch (e.Button) {
				case Platform.WindowlessControls.AxMouseButtons.Left:
					return System.Windows.Input.MouseButton.Left;
				case Platform.WindowlessControls.AxMouseButtons.Right:
					return System.Windows.Input.MouseButton.Right;
				case Platform.WindowlessControls.AxMouseButtons.Middle:
					return System.Windows.Input.MouseButton.Middle;
				case Platform.WindowlessControls.AxMouseButtons.XButton1:
					return System.Windows.Input.MouseButton.XButton1;
				case Platform.WindowlessControls.AxMouseButtons.XButton2:
					return System.Windows.Input.MouseButton.XButton2;
				default:
					return System.Windows.Input.MouseButton.Left;
			}
		}
	}
}
