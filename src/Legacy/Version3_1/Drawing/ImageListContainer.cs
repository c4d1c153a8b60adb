/*
 * Loads a fixed set of icon strips from this class's embedded resources once and serves them
 * through static getters. The static constructor builds the single private instance, and its
 * constructor calls InitializeComponent. That method creates each ImageList inside the shared
 * components container, sets its image size and colour options, and fills it from the resource
 * entry named after its field. Every getter reads a field of that one instance, so all callers
 * share the same ImageList objects.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.Drawing
{
	/// <summary>
	/// The constructor is private, so the only instance is the one the static constructor creates
	/// for all getters.
	/// </summary>
	internal class ImageListContainer : Control
	{
		#region Constructors (1) 

		// singelton instance
		private ImageListContainer()
		{
			// Each list except _LinkEditorIcons gets its images from a resource named after its
			// field plus ".ImageStream"; _LinkEditorIcons gets no stream here and starts empty. If
			// a resource fails to load, the exception leaves the static constructor, and the type
			// then throws TypeInitializationException on this access and every later one.
			InitializeComponent();
		}

		#endregion Constructors 

		#region Properties (17) 

		/// <summary>
		/// Lists hold 16 by 16 images, except the link-editor and property-tree toolbar lists at 20
		/// by 20 and the library icons at 28 by 28.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList BaseMenuImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._BaseMenuImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList ClassicToolbarImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._ClassicToolbarImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList LibraryIconsImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._LibraryIconsImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList LinkEditorIcons
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._LinkEditorIcons; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList LinkEditorMenuImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._LinkEditorMenuImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList LinkEditorToolbarImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._LinkEditorToolbarImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList PageTreeImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._PageTreeImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList PageTreeMenuImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._PageTreeMenuImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList PropertyTreeToolbarImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._PropertyTreeToolbarImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList ReferenceToolbarImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._ReferenceToolbarImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList TableMenuImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._TableMenuImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList TabbedWindowButtonIcons
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._TabbedWindowButtonIcons; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList TemplateToolbarImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._TemplateToolbarImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList TextEditImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._TextEditImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList TextEditImageListDisabled
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._TextEditImageListDisabled; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList ToolboxImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._ToolboxImageList; }
		}

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		static public ImageList WireframeMenuImageList
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _SingeltonInstance._WireframeMenuImageList; }
		}

		#endregion Properties 

		#region Methods (1) 

		/// <summary>
		/// The runtime runs this once, before the first use of any static member, so every getter
		/// finds the instance built and the lists load on first request.
		/// </summary>
		static ImageListContainer()
		{
			_SingeltonInstance = new ImageListContainer();
		}

		#endregion Methods 
       


		#region Instance Variables (18) 

		/// <summary>
		/// Assigned once by the static constructor and never reassigned in this class.
		/// </summary>
		static ImageListContainer _SingeltonInstance;
		/// <summary>
		/// The link-editor toolbar and menu, property-tree toolbar, toolbox and tabbed-window lists
		/// set no ColorDepth and keep the ImageList default; the rest use 32-bit colour.
		/// </summary>
		ImageList _BaseMenuImageList;
		ImageList _PageTreeImageList;
		ImageList _TextEditImageList;
		ImageList _LinkEditorToolbarImageList;
		ImageList _PropertyTreeToolbarImageList;
		ImageList _PageTreeMenuImageList;
		ImageList _LinkEditorMenuImageList;
		ImageList _ToolboxImageList;
		ImageList _LibraryIconsImageList;
		ImageList _WireframeMenuImageList;
		ImageList _TextEditImageListDisabled;
		ImageList _TabbedWindowButtonIcons;
		ImageList _LinkEditorIcons;
		ImageList _ReferenceToolbarImageList;
		ImageList _TemplateToolbarImageList;
		ImageList _ClassicToolbarImageList;
		ImageList _TableMenuImageList;

		#endregion Instance Variables 

		/// <summary>
		/// Owns all seventeen ImageLists because each is constructed with it, so disposing this
		/// container disposes them too.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageListContainer));
			this._BaseMenuImageList = new System.Windows.Forms.ImageList(this.components);
			this._PageTreeImageList = new System.Windows.Forms.ImageList(this.components);
			this._TextEditImageList = new System.Windows.Forms.ImageList(this.components);
			this._LinkEditorToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this._PropertyTreeToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this._PageTreeMenuImageList = new System.Windows.Forms.ImageList(this.components);
			this._LinkEditorMenuImageList = new System.Windows.Forms.ImageList(this.components);
			this._ToolboxImageList = new System.Windows.Forms.ImageList(this.components);
			this._LibraryIconsImageList = new System.Windows.Forms.ImageList(this.components);
			this._WireframeMenuImageList = new System.Windows.Forms.ImageList(this.components);
			this._TextEditImageListDisabled = new System.Windows.Forms.ImageList(this.components);
			this._TabbedWindowButtonIcons = new System.Windows.Forms.ImageList(this.components);
			this._LinkEditorIcons = new System.Windows.Forms.ImageList(this.components);
			this._ReferenceToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this._TemplateToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this._ClassicToolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this._TableMenuImageList = new System.Windows.Forms.ImageList(this.components);
			// 
			// _BaseMenuImageList
			// 
			this._BaseMenuImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._BaseMenuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._BaseMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_BaseMenuImageList.ImageStream")));
			this._BaseMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _PageTreeImageList
			// 
			this._PageTreeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._PageTreeImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._PageTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PageTreeImageList.ImageStream")));
			this._PageTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _TextEditImageList
			// 
			this._TextEditImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._TextEditImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._TextEditImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TextEditImageList.ImageStream")));
			this._TextEditImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _LinkEditorToolbarImageList
			// 
			this._LinkEditorToolbarImageList.ImageSize = new System.Drawing.Size(20, 20);
			this._LinkEditorToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LinkEditorToolbarImageList.ImageStream")));
			this._LinkEditorToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _PropertyTreeToolbarImageList
			// 
			this._PropertyTreeToolbarImageList.ImageSize = new System.Drawing.Size(20, 20);
			this._PropertyTreeToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PropertyTreeToolbarImageList.ImageStream")));
			this._PropertyTreeToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _PageTreeMenuImageList
			// 
			this._PageTreeMenuImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._PageTreeMenuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._PageTreeMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PageTreeMenuImageList.ImageStream")));
			this._PageTreeMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _LinkEditorMenuImageList
			// 
			this._LinkEditorMenuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._LinkEditorMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LinkEditorMenuImageList.ImageStream")));
			this._LinkEditorMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _ToolboxImageList
			// 
			this._ToolboxImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._ToolboxImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ToolboxImageList.ImageStream")));
			this._ToolboxImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _LibraryIconsImageList
			// 
			this._LibraryIconsImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._LibraryIconsImageList.ImageSize = new System.Drawing.Size(28, 28);
			this._LibraryIconsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LibraryIconsImageList.ImageStream")));
			this._LibraryIconsImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _WireframeMenuImageList
			// 
			this._WireframeMenuImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._WireframeMenuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._WireframeMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_WireframeMenuImageList.ImageStream")));
			this._WireframeMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _TextEditImageListDisabled
			// 
			this._TextEditImageListDisabled.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._TextEditImageListDisabled.ImageSize = new System.Drawing.Size(16, 16);
			this._TextEditImageListDisabled.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TextEditImageListDisabled.ImageStream")));
			this._TextEditImageListDisabled.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _TabbedWindowButtonIcons
			// 
			this._TabbedWindowButtonIcons.ImageSize = new System.Drawing.Size(16, 16);
			this._TabbedWindowButtonIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TabbedWindowButtonIcons.ImageStream")));
			this._TabbedWindowButtonIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _LinkEditorIcons
			// 
			this._LinkEditorIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._LinkEditorIcons.ImageSize = new System.Drawing.Size(16, 16);
			this._LinkEditorIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _ReferenceToolbarImageList
			// 
			this._ReferenceToolbarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._ReferenceToolbarImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._ReferenceToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ReferenceToolbarImageList.ImageStream")));
			this._ReferenceToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _TemplateToolbarImageList
			// 
			this._TemplateToolbarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._TemplateToolbarImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._TemplateToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TemplateToolbarImageList.ImageStream")));
			this._TemplateToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _ClassicToolbarImageList
			// 
			this._ClassicToolbarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._ClassicToolbarImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._ClassicToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ClassicToolbarImageList.ImageStream")));
			this._ClassicToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _TableMenuImageList
			// 
			this._TableMenuImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._TableMenuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._TableMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TableMenuImageList.ImageStream")));
			this._TableMenuImageList.TransparentColor = System.Drawing.Color.Transparent;

		}

		#endregion InitializeComponent
	}
}
