/*
 * Lets a diagram hold a picture: ImageBox keeps it as an encoded byte stream plus a file
 * extension, draws it on a Graphics or exports HTML with an image file, and saves both values
 * through its associated context. A new picture is chosen through a shared OpenFileDialog:
 * GetEditor hands the dialog to the diagram editor, Editor_FileOk loads the file and asks about
 * autosizing, and an ImageBoxEdit is applied so the change can be undone and redone. ImageBoxEdit
 * captures the old image, size and extension when constructed and swaps them with the new ones on
 * Commit and RollBack.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using Style = Quaratia.Legacy.Version3_1.DocumentModel.Style;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using System.ComponentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// Undoable picture change; construct it before touching the box, since the constructor reads
	/// the current image, size and extension as the values RollBack restores.
	/// </summary>
	internal class ImageBoxEdit : DocumentEdit
	{
		private ImageBox _EditedObject;
		private Image _OldImage, _NewImage;
		private SizeF _OldSize, _NewSize;
		private string _OldExtension, _NewExtension;
		/// <summary>
		/// _WasRolledBack selects Commit's redo path, which reapplies the size recorded by the
		/// first commit.
		/// </summary>
		private bool _AutoResize, _WasRolledBack;


        public ImageBoxEdit(ImageBox ib, Image newImage, bool autoResize, string extension)
		{
			_EditedObject = ib;
			_OldImage = ib.DisplayedImage;
			_OldSize = ib.Size;
			_OldExtension = ib.ImageFileExtension;

			_NewImage = newImage;
			_AutoResize = autoResize;
			_NewExtension = extension;
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public ImageBox EditedObject
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get { return _EditedObject; }
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public DualSize OldSize
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get { return _OldSize; }
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public DualSize NewSize
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get { return _NewSize; }
		}

    /// <summary>
    /// The first Commit sets the picture, autosizes if asked and records the resulting Size in
    /// _NewSize; after a RollBack, Commit restores that size with SetSize instead of autosizing
    /// again. The extension is set before DisplayedImage in both paths because the setter reads it
    /// to pick the encoding and may replace it with ".png".
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void Commit()
		{
			if(_WasRolledBack)
			{
				_EditedObject.ImageFileExtension = _NewExtension;
				_EditedObject.DisplayedImage = _NewImage;
				_EditedObject.SetSize(_NewSize);
			}
			else
			{
				_EditedObject.ImageFileExtension = _NewExtension;
				_EditedObject.DisplayedImage = _NewImage;
				if(_AutoResize) _EditedObject.AutoResize();
				_NewSize = _EditedObject.Size;
			}
			base.Commit ();
		}

    /// <summary>
    /// Restores the old values in the same order as Commit, then flags the edit so the next Commit
    /// takes the redo path.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void RollBack()
		{
			_EditedObject.ImageFileExtension = _OldExtension;
			_EditedObject.DisplayedImage = _OldImage;
			_EditedObject.SetSize(_OldSize);
			_WasRolledBack = true;
			base.RollBack ();
		}
	}

	internal class ImageBox : RectangularDiagramObject, IEditableObject
	{
		/// <summary>
		/// Shared by every ImageBox; _DialogOwner remembers which instance has its FileOk handler
		/// attached so GetEditor can detach it first.
		/// </summary>
		private static OpenFileDialog _SaveDialog = new OpenFileDialog();
		private static ImageBox _DialogOwner;
		/// <summary>
		/// Encoded picture bytes from the DisplayedImage setter or LoadObjectData; null means no
		/// picture.
		/// </summary>
		private Stream _ImageBinaryStream;
		/// <summary>
		/// Extension with its dot, such as ".gif"; when empty, HTML export writes and links a .png
		/// file.
		/// </summary>
		private string _ImageFileExtension = "";
		private IDiagramEditor _DiagramEditor;


        public ImageBox(PersistableDocument doc) : base(doc) { }

        public ImageBox(PersistableDocument doc, Guid id) : base(doc, id) { }
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void Render(DiagramRenderingContext ctx)
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				this.Render((Graphics)ctx.Context);
			}
			else if( ctx.Type == DiagramRenderType.Html )
			{
				this.Render((HtmlRenderingContext)ctx.Context);
			}
			
			base.Render (ctx);
		}

		/// <summary>
		/// PNG or extensionless pictures get a span using the Internet Explorer AlphaImageLoader
		/// filter around a fully transparent img; other formats get a plain IMG tag. The image file
		/// is then written beside the HTML under the script object id, and save errors are
		/// swallowed so export goes on.
		/// </summary>
		private void Render(HtmlRenderingContext hrc)
		{
			string htmlUnits = UnitFunctions.HtmlUnits(this.ContainingDocument.MeasurementUnits);

			if( ImageFileExtension == ".png" || ImageFileExtension.Length == 0 )
			{
				System.Text.StringBuilder sb = hrc.Html;
				object[] args = {hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), this.RoundSingle(this.Rectangle.Width) + htmlUnits, this.RoundSingle(this.Rectangle.Height) + htmlUnits, GetImagePath(hrc.ResourcePath, hrc.CurrentScriptObjectId, ImageFileExtension)};

				sb.AppendFormat(String.Format("\r\n<span id={0} style=\"{1}\">\r\n<span style=\"position:absolute;left:0px;top:0px;width:{2};height:{3};\r\nfilter:progid:DXImageTransform.Microsoft.AlphaImageLoader(src='{4}',sizingMethod='scale');\r\n\"><img style=\"width:{2}; height:{3}; filter:progid:DXImageTransform.Microsoft.Alpha(opacity=0);\" \r\nsrc=\"{4}\" border=\"0\" alt=\"\"></span>\r\n</span>\r\n", args));
			}
			else
			{
				object[] args2 = {hrc.CurrentScriptObjectId, GetBaseStyles(hrc.ContainingReference), GetImagePath(hrc.ResourcePath, hrc.CurrentScriptObjectId, ImageFileExtension)};
				hrc.Html.AppendFormat(String.Format("\r\n<IMG id={0} src=\"{2}\" style=\"{1}\">\r\n", args2));
			}

			try
			{
				// MemoryBmp or an empty extension is saved as PNG, matching the .png name
				// GetImagePath builds for an empty extension; otherwise the raw format is kept.
				if( DisplayedImage.RawFormat.Equals(ImageFormat.MemoryBmp) == true || ImageFileExtension.Length == 0 )
					DisplayedImage.Save(hrc.FullResourcePath + "\\" + hrc.CurrentScriptObjectId + ".png", ImageFormat.Png);
				else
					DisplayedImage.Save(hrc.FullResourcePath + "\\" + hrc.CurrentScriptObjectId + ImageFileExtension, 
						DisplayedImage.RawFormat);
			}

			catch{}
		}

		/// <summary>
		/// For example resource path "res", id "obj7" and extension ".gif" give "res/obj7.gif"; an
		/// empty extension gives "res/obj7.png".
		/// </summary>
		private string GetImagePath(string resourcePath, string id, string extension)
		{
			string s;
			if( extension.Length > 0 )
			{
				s = resourcePath + "/" + id + extension;
			}
			else
			{
				s = resourcePath + "/" + id + ".png";
			}

			return s;
		}

    /// <summary>
    /// Left and top add the parent's offset, and the containing reference's offset only when a
    /// reference is given: Left 10, parent offset 5 and reference offset 20 give 35 with a
    /// reference and 15 without, each passed through RoundSingle.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override string GetBaseStyles(ReferenceDiagramObject containingReference)
		{
			string htmlUnits = UnitFunctions.HtmlUnits(ContainingDocument.MeasurementUnits);
			DualRectangle containingReferenceOffset = GetContainingReferenceOffset(containingReference);
			DualRectangle parentOffsetRectangle = GetParentOffsetRectangle();

			string format = 
				@"position:absolute; left:{0}" + htmlUnits + @"; top:{1}" + 
				htmlUnits + @"; width:{2}" + htmlUnits + @"; height:{3}" + htmlUnits + @";";

			string s = String.Format(_BaseCulture, format, 
				(containingReference == null ? RoundSingle(Rectangle.Left + parentOffsetRectangle.Left) : RoundSingle(Rectangle.Left + parentOffsetRectangle.Left + containingReferenceOffset.Left)),
				(containingReference == null ? RoundSingle(Rectangle.Top + parentOffsetRectangle.Top) : RoundSingle(Rectangle.Top + parentOffsetRectangle.Top + containingReferenceOffset.Top)),
				RoundSingle(Rectangle.Width), RoundSingle(Rectangle.Height));
			return s;
		}
		
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void RenderMove(DiagramRenderingContext ctx)
		{
			if( ctx.Type == DiagramRenderType.Graphics )
			{
				RenderMove((Graphics)ctx.Context);
			}
		}

		private void Render(Graphics gfx)
		{
			Render(gfx, Rectangle);
		}

		private void RenderMove(Graphics gfx)
		{
			Render(gfx, MovedRectangle);
		}
		
		/// <summary>
		/// Without a picture, draws a gray placeholder in pixels with the transform reset; Save and
		/// Restore return the caller's page unit and transform afterwards. With a picture, the
		/// image is stretched into rect.
		/// </summary>
		private void Render(Graphics gfx, RectangleF rect)
		{
			if( DisplayedImage == null )
			{
				DualRectangle t = DrawingFunctions.TransformRectangle(CoordinateSpace.Device, 
					CoordinateSpace.World, rect, gfx);
	
				GraphicsState gs = gfx.Save();
				gfx.PageUnit = System.Drawing.GraphicsUnit.Pixel;
				gfx.ResetTransform();
				gfx.DrawRectangle(Pens.Gray, (System.Drawing.Rectangle)t);
				gfx.FillRectangle(Brushes.Gray, (System.Drawing.Rectangle)t);
				gfx.Restore(gs);
			}
			else
				gfx.DrawImage(DisplayedImage, rect);
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public virtual bool CanEdit
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return true; }
        }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override string TypeName
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get { return "Quaratia:DiagramObject:ImageBox"; }
		}

    /// <summary>
    /// Returns the shared dialog to be shown modally; if box A opened it and then box B calls
    /// GetEditor, A's handler is detached so the file chosen for B does not change A.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public virtual object GetEditor(IDiagramEditor diagEd, out EditMode mode)
		{
			_DiagramEditor = diagEd;
			OpenFileDialog dlg = _SaveDialog;
			dlg.Filter = "GIF and JPEG (*.gif,*.jpg)|*.gif;*.jpg|Bitmap (.bmp)|*.bmp|" +
				"Windows Metafile (*.wmf)|*.wmf|XBM (*.xbm)|*.xbm|ART (*.art)|*.art|All files (*.*)|*.*";
			if(_DialogOwner != null) dlg.FileOk -= new CancelEventHandler(_DialogOwner.Editor_FileOk);
			dlg.FileOk += new CancelEventHandler(Editor_FileOk);
			_DialogOwner = this;
			mode = EditMode.ModalDialog;
			return dlg;
		}

		/// <summary>
		/// Detaches the handler only after a successful load; if loading throws, a message is shown
		/// and the handler stays. Otherwise it asks about autosizing and hands an ImageBoxEdit to
		/// the editor.
		/// </summary>
		private void Editor_FileOk (object sender, CancelEventArgs e) 
		{
			OpenFileDialog sd = _SaveDialog;
			System.Drawing.Image i = null;
			bool autoResize = false;
			string extension = "";

			try
			{
				i = LoadImage(sd.FileName, out extension);
				sd.FileOk -= new CancelEventHandler(Editor_FileOk);
			}

			catch( Exception )
			{
				MessageBox.Show(String.Format("There was an error loading {0}.", sd.FileName));
				return;
			}

			if( MessageBox.Show("Would you like to autosize to the image?", "Autosize", MessageBoxButtons.YesNo) 
				== DialogResult.Yes )
			{
				autoResize = true;
			}

			ImageBoxEdit edit = new ImageBoxEdit(this, i, autoResize, extension);
			_DiagramEditor.ApplyEdit(edit);
		}

    /// <summary>
    /// Maps the picture's pixel size through the parent's current transform, using a 1x1 bitmap
    /// only as a scratch Graphics, then moves the bottom-right resize box by that size minus its
    /// current offset and calls Resize.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public void AutoResize()
		{
			Image i = null;
			Graphics gfx = null;

			try
			{
				Image im = DisplayedImage;
				Rectangle r = new Rectangle(0, 0, im.Width, im.Height);
				i = new Bitmap(1,1);
				gfx = Graphics.FromImage(i);
				Parent.ApplyCurrentTransform(gfx);
				DualRectangle t = DrawingFunctions.TransformRectangle(CoordinateSpace.World, CoordinateSpace.Device, 
					r, gfx);
				ResizeBox rb = ResizeBoxes[ResizeBoxPosition.BottomRight];
				DualSize s = t.Size - rb.Offset;
				rb.MoveBox(s, ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown);
				this.Resize();
				gfx.Dispose();
				i.Dispose();
			}

			catch
			{
				// On failure the scratch objects are released and the user is told; a box left
				// with zero width or height has its bottom-right handle moved by 0.5 each way so
				// it does not stay collapsed.
				if(i != null) i.Dispose();
				if(gfx != null) gfx.Dispose();
				MessageBox.Show("This image could not be autosized.");
				if(this.Rectangle.Width == 0 || this.Rectangle.Height == 0)
				{
					ResizeBox rb = ResizeBoxes[ResizeBoxPosition.BottomRight];
					rb.MoveBox(new SizeF(0.5f, 0.5f), ResizeBoxMovementFreedom.LeftRight | ResizeBoxMovementFreedom.UpDown);
					this.Resize();
					
				}
			}
		}

		/// <summary>
		/// Missing files give null and an empty extension. The extension runs from the last dot:
		/// "logo.gif" gives ".gif"; no dot, or a dot at index 0, leaves it empty.
		/// </summary>
		private Image LoadImage(string filename, out string extension)
		{
			Image i = null;
			extension = "";
			if(File.Exists (filename))
			{
				i = Image.FromFile(filename);
				int index = filename.LastIndexOf(".");
				if(index > 0)
				{
					extension = filename.Substring(index);
				}
			}
			return i;
		}

    /// <summary>
    /// The extension must be set first because the DisplayedImage setter reads it when choosing the
    /// encoding.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public void LoadDisplayedImage(Image i, string extension)
		{
			_ImageFileExtension = extension;
			DisplayedImage = i;
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public Image DisplayedImage
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get{ return null; }

    // Null clears the stream and the extension. MemoryBmp images are stored as PNG; .wmf or .emf
    // in any case are drawn into a new Metafile recorded against a 1x1 bitmap's device context and
    // its bytes are stored; other images keep their raw format.
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            set
			{
				if(value == null)
				{
					_ImageBinaryStream = null;
					_ImageFileExtension = "";
				}
				else
				{
					MemoryStream s = new MemoryStream();
							
					if( value.RawFormat.Equals(ImageFormat.MemoryBmp) == true )
						value.Save(s, ImageFormat.Png);
					else
					{
						try
						{
							if(_ImageFileExtension.ToLower().Equals(".wmf") || _ImageFileExtension.ToLower().Equals(".emf"))
							{
								//Converts the wmf metafile into a double buffered image, so that any bitmap pixels
								//also	are rendered properly.
								MemoryStream tempMs = new MemoryStream();
								Image ti = new Bitmap(1,1);
								Graphics tig = Graphics.FromImage(ti);
								IntPtr hdc = tig.GetHdc();
								Metafile mf = new Metafile(tempMs, hdc);
								tig.ReleaseHdc(hdc);
								tig.Dispose();
								Graphics g = Graphics.FromImage(mf);
								g.DrawImage(value, new PointF(0, 0));
								g.Dispose();
								mf.Dispose();
								tempMs.WriteTo(s);
							}
							else
							{
								value.Save(s, value.RawFormat);
							}
						}
						catch(System.Exception)
						{
							// If we catch a generic GDI+ save exception, then assume we're dealing with an animated GIF.  
							// Animated GIFs are not supported by GDI+.  Therefore, just save as png so we don't get an exception.
							value.Save(s, ImageFormat.Png);
							_ImageFileExtension = ".png";							
						}
					}
					_ImageBinaryStream = s;
				}
			}
		}

    /// <summary>
    /// Setting this does not re-encode the stored bytes; it affects the next DisplayedImage
    /// assignment, HTML export and saving.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public string ImageFileExtension
		{
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            get { return _ImageFileExtension; }

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

            set { _ImageFileExtension = value; }
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override DiagramObject Copy(PersistableDocument newDoc)
		{
			ImageBox ib = (ImageBox)base.Copy (newDoc);
			ib._ImageBinaryStream = _ImageBinaryStream;
			ib._ImageFileExtension = ImageFileExtension;
			return ib;
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override TextEditCapabilities TextEditCapabilities
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return TextEditCapabilities.None;
            }
        }

        /// <summary>
        /// Writes both entries only when a stream exists, so a box without a picture saves neither
        /// key and loading keeps the defaults.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void CommitObjectData()
		{
			base.CommitObjectData();
			if(_ImageBinaryStream != null)
			{
				AssociatedContext.SaveEntry("displayed-image", new BinaryData(_ImageBinaryStream, AssociatedContext.DocumentContext));
				AssociatedContext.SaveEntry("image-extension", new Scalar(_ImageFileExtension, AssociatedContext.DocumentContext));
			}
		}

    [System.Runtime.InteropServices.ComVisibleAttribute(true)]

        public override void LoadObjectData()
		{
			base.LoadObjectData ();
			if(AssociatedContext.GetEntry("displayed-image") != null)
			{
				_ImageBinaryStream = ((BinaryData)AssociatedContext.GetEntry("displayed-image")).Data;
			}
			if(AssociatedContext.GetEntry("image-extension") != null)
			{
				_ImageFileExtension = (string)((Scalar)AssociatedContext.GetEntry("image-extension")).Value;
			}
		}
	}
}
