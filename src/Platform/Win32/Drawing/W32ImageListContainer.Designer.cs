namespace Quaratia.Platform.Win32.Drawing {
    partial class W32ImageListContainer {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(W32ImageListContainer));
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
            this._ServerMenuImageList = new System.Windows.Forms.ImageList(this.components);
            this._BorderWidthImageList = new System.Windows.Forms.ImageList(this.components);
            this._ArrowStylesImageList = new System.Windows.Forms.ImageList(this.components);
            this._LineStylesImageList = new System.Windows.Forms.ImageList(this.components);
            this._ServerIconModifiers = new System.Windows.Forms.ImageList(this.components);
            this._GeneratorImageList = new System.Windows.Forms.ImageList(this.components);
            this._MiscPackageImageList = new System.Windows.Forms.ImageList(this.components);
            this._TeamActionImageList = new System.Windows.Forms.ImageList(this.components);
            this._Word2007TemplateImageList = new System.Windows.Forms.ImageList(this.components);
            this._DiagramObjectImageList = new System.Windows.Forms.ImageList(this.components);
            this._TreeNodeImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // _BaseMenuImageList
            // 
            this._BaseMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_BaseMenuImageList.ImageStream")));
            this._BaseMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._BaseMenuImageList.Images.SetKeyName(0, "");
            this._BaseMenuImageList.Images.SetKeyName(1, "toolbaricons_03_open.png");
            this._BaseMenuImageList.Images.SetKeyName(2, "toolbaricons_04_save.png");
            this._BaseMenuImageList.Images.SetKeyName(3, "");
            this._BaseMenuImageList.Images.SetKeyName(4, "");
            this._BaseMenuImageList.Images.SetKeyName(5, "");
            this._BaseMenuImageList.Images.SetKeyName(6, "");
            this._BaseMenuImageList.Images.SetKeyName(7, "");
            this._BaseMenuImageList.Images.SetKeyName(8, "");
            this._BaseMenuImageList.Images.SetKeyName(9, "");
            this._BaseMenuImageList.Images.SetKeyName(10, "");
            this._BaseMenuImageList.Images.SetKeyName(11, "");
            this._BaseMenuImageList.Images.SetKeyName(12, "");
            this._BaseMenuImageList.Images.SetKeyName(13, "");
            this._BaseMenuImageList.Images.SetKeyName(14, "");
            this._BaseMenuImageList.Images.SetKeyName(15, "");
            this._BaseMenuImageList.Images.SetKeyName(16, "");
            this._BaseMenuImageList.Images.SetKeyName(17, "");
            this._BaseMenuImageList.Images.SetKeyName(18, "");
            this._BaseMenuImageList.Images.SetKeyName(19, "");
            this._BaseMenuImageList.Images.SetKeyName(20, "teamProject16x16.png");
            // 
            // _PageTreeImageList
            // 
            this._PageTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PageTreeImageList.ImageStream")));
            this._PageTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._PageTreeImageList.Images.SetKeyName(0, "");
            this._PageTreeImageList.Images.SetKeyName(1, "");
            this._PageTreeImageList.Images.SetKeyName(2, "");
            this._PageTreeImageList.Images.SetKeyName(3, "");
            this._PageTreeImageList.Images.SetKeyName(4, "");
            this._PageTreeImageList.Images.SetKeyName(5, "");
            this._PageTreeImageList.Images.SetKeyName(6, "");
            this._PageTreeImageList.Images.SetKeyName(7, "");
            this._PageTreeImageList.Images.SetKeyName(8, "");
            this._PageTreeImageList.Images.SetKeyName(9, "");
            this._PageTreeImageList.Images.SetKeyName(10, "");
            this._PageTreeImageList.Images.SetKeyName(11, "");
            this._PageTreeImageList.Images.SetKeyName(12, "");
            this._PageTreeImageList.Images.SetKeyName(13, "");
            // 
            // _TextEditImageList
            // 
            this._TextEditImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TextEditImageList.ImageStream")));
            this._TextEditImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._TextEditImageList.Images.SetKeyName(0, "");
            this._TextEditImageList.Images.SetKeyName(1, "");
            this._TextEditImageList.Images.SetKeyName(2, "");
            this._TextEditImageList.Images.SetKeyName(3, "");
            this._TextEditImageList.Images.SetKeyName(4, "");
            this._TextEditImageList.Images.SetKeyName(5, "");
            this._TextEditImageList.Images.SetKeyName(6, "");
            this._TextEditImageList.Images.SetKeyName(7, "");
            this._TextEditImageList.Images.SetKeyName(8, "");
            this._TextEditImageList.Images.SetKeyName(9, "");
            this._TextEditImageList.Images.SetKeyName(10, "");
            this._TextEditImageList.Images.SetKeyName(11, "");
            this._TextEditImageList.Images.SetKeyName(12, "");
            this._TextEditImageList.Images.SetKeyName(13, "");
            this._TextEditImageList.Images.SetKeyName(14, "");
            this._TextEditImageList.Images.SetKeyName(15, "");
            this._TextEditImageList.Images.SetKeyName(16, "linewidth.png");
            this._TextEditImageList.Images.SetKeyName(17, "linestyle.png");
            this._TextEditImageList.Images.SetKeyName(18, "lineendStyle.png");
            this._TextEditImageList.Images.SetKeyName(19, "Colour Picker.png");
            // 
            // _LinkEditorToolbarImageList
            // 
            this._LinkEditorToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LinkEditorToolbarImageList.ImageStream")));
            this._LinkEditorToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._LinkEditorToolbarImageList.Images.SetKeyName(0, "");
            this._LinkEditorToolbarImageList.Images.SetKeyName(1, "");
            this._LinkEditorToolbarImageList.Images.SetKeyName(2, "");
            this._LinkEditorToolbarImageList.Images.SetKeyName(3, "");
            this._LinkEditorToolbarImageList.Images.SetKeyName(4, "");
            // 
            // _PropertyTreeToolbarImageList
            // 
            this._PropertyTreeToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PropertyTreeToolbarImageList.ImageStream")));
            this._PropertyTreeToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._PropertyTreeToolbarImageList.Images.SetKeyName(0, "");
            // 
            // _PageTreeMenuImageList
            // 
            this._PageTreeMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PageTreeMenuImageList.ImageStream")));
            this._PageTreeMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._PageTreeMenuImageList.Images.SetKeyName(0, "");
            this._PageTreeMenuImageList.Images.SetKeyName(1, "");
            this._PageTreeMenuImageList.Images.SetKeyName(2, "");
            this._PageTreeMenuImageList.Images.SetKeyName(3, "");
            this._PageTreeMenuImageList.Images.SetKeyName(4, "");
            this._PageTreeMenuImageList.Images.SetKeyName(5, "");
            this._PageTreeMenuImageList.Images.SetKeyName(6, "");
            this._PageTreeMenuImageList.Images.SetKeyName(7, "");
            this._PageTreeMenuImageList.Images.SetKeyName(8, "");
            this._PageTreeMenuImageList.Images.SetKeyName(9, "");
            this._PageTreeMenuImageList.Images.SetKeyName(10, "");
            this._PageTreeMenuImageList.Images.SetKeyName(11, "QuaratiaSync.png");
            this._PageTreeMenuImageList.Images.SetKeyName(12, "Search.png");
            this._PageTreeMenuImageList.Images.SetKeyName(13, "Properties.png");
            this._PageTreeMenuImageList.Images.SetKeyName(14, "HideDPs.png");
            this._PageTreeMenuImageList.Images.SetKeyName(15, "ShowDPs.png");
            this._PageTreeMenuImageList.Images.SetKeyName(16, "EditAll.png");
            // 
            // _LinkEditorMenuImageList
            // 
            this._LinkEditorMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LinkEditorMenuImageList.ImageStream")));
            this._LinkEditorMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._LinkEditorMenuImageList.Images.SetKeyName(0, "");
            this._LinkEditorMenuImageList.Images.SetKeyName(1, "");
            this._LinkEditorMenuImageList.Images.SetKeyName(2, "");
            this._LinkEditorMenuImageList.Images.SetKeyName(3, "");
            this._LinkEditorMenuImageList.Images.SetKeyName(4, "");
            // 
            // _ToolboxImageList
            // 
            this._ToolboxImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ToolboxImageList.ImageStream")));
            this._ToolboxImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._ToolboxImageList.Images.SetKeyName(0, "");
            this._ToolboxImageList.Images.SetKeyName(1, "");
            this._ToolboxImageList.Images.SetKeyName(2, "");
            this._ToolboxImageList.Images.SetKeyName(3, "");
            this._ToolboxImageList.Images.SetKeyName(4, "");
            this._ToolboxImageList.Images.SetKeyName(5, "");
            this._ToolboxImageList.Images.SetKeyName(6, "");
            // 
            // _LibraryIconsImageList
            // 
            this._LibraryIconsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LibraryIconsImageList.ImageStream")));
            this._LibraryIconsImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._LibraryIconsImageList.Images.SetKeyName(0, "");
            this._LibraryIconsImageList.Images.SetKeyName(1, "");
            this._LibraryIconsImageList.Images.SetKeyName(2, "");
            this._LibraryIconsImageList.Images.SetKeyName(3, "");
            this._LibraryIconsImageList.Images.SetKeyName(4, "");
            this._LibraryIconsImageList.Images.SetKeyName(5, "");
            this._LibraryIconsImageList.Images.SetKeyName(6, "");
            this._LibraryIconsImageList.Images.SetKeyName(7, "");
            this._LibraryIconsImageList.Images.SetKeyName(8, "");
            this._LibraryIconsImageList.Images.SetKeyName(9, "");
            this._LibraryIconsImageList.Images.SetKeyName(10, "");
            this._LibraryIconsImageList.Images.SetKeyName(11, "");
            this._LibraryIconsImageList.Images.SetKeyName(12, "");
            this._LibraryIconsImageList.Images.SetKeyName(13, "");
            this._LibraryIconsImageList.Images.SetKeyName(14, "");
            this._LibraryIconsImageList.Images.SetKeyName(15, "");
            this._LibraryIconsImageList.Images.SetKeyName(16, "");
            this._LibraryIconsImageList.Images.SetKeyName(17, "");
            this._LibraryIconsImageList.Images.SetKeyName(18, "");
            this._LibraryIconsImageList.Images.SetKeyName(19, "");
            this._LibraryIconsImageList.Images.SetKeyName(20, "");
            this._LibraryIconsImageList.Images.SetKeyName(21, "");
            this._LibraryIconsImageList.Images.SetKeyName(22, "roundedRectangle.png");
            this._LibraryIconsImageList.Images.SetKeyName(23, "beveledRectangle.png");
            this._LibraryIconsImageList.Images.SetKeyName(24, "circle.png");
            this._LibraryIconsImageList.Images.SetKeyName(25, "file.png");
            this._LibraryIconsImageList.Images.SetKeyName(26, "diamond.png");
            this._LibraryIconsImageList.Images.SetKeyName(27, "triangle.png");
            this._LibraryIconsImageList.Images.SetKeyName(28, "semicircle.png");
            this._LibraryIconsImageList.Images.SetKeyName(29, "trapezoid.png");
            this._LibraryIconsImageList.Images.SetKeyName(30, "bracket.png");
            this._LibraryIconsImageList.Images.SetKeyName(31, "hexagon.png");
            this._LibraryIconsImageList.Images.SetKeyName(32, "parallelogram.png");
            this._LibraryIconsImageList.Images.SetKeyName(33, "Actor.png");
            this._LibraryIconsImageList.Images.SetKeyName(34, "QuaratiaDatabase.png");
            this._LibraryIconsImageList.Images.SetKeyName(35, "placeholder.png");
            this._LibraryIconsImageList.Images.SetKeyName(36, "QuaratiaHorizontalMenu.png");
            this._LibraryIconsImageList.Images.SetKeyName(37, "QuaratiaVerticalMenu.png");
            this._LibraryIconsImageList.Images.SetKeyName(38, "Tree View.png");
            // 
            // _WireframeMenuImageList
            // 
            this._WireframeMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_WireframeMenuImageList.ImageStream")));
            this._WireframeMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._WireframeMenuImageList.Images.SetKeyName(0, "");
            this._WireframeMenuImageList.Images.SetKeyName(1, "");
            this._WireframeMenuImageList.Images.SetKeyName(2, "");
            this._WireframeMenuImageList.Images.SetKeyName(3, "");
            this._WireframeMenuImageList.Images.SetKeyName(4, "");
            this._WireframeMenuImageList.Images.SetKeyName(5, "");
            this._WireframeMenuImageList.Images.SetKeyName(6, "");
            this._WireframeMenuImageList.Images.SetKeyName(7, "");
            this._WireframeMenuImageList.Images.SetKeyName(8, "");
            this._WireframeMenuImageList.Images.SetKeyName(9, "");
            this._WireframeMenuImageList.Images.SetKeyName(10, "");
            this._WireframeMenuImageList.Images.SetKeyName(11, "");
            this._WireframeMenuImageList.Images.SetKeyName(12, "");
            this._WireframeMenuImageList.Images.SetKeyName(13, "");
            this._WireframeMenuImageList.Images.SetKeyName(14, "");
            this._WireframeMenuImageList.Images.SetKeyName(15, "");
            this._WireframeMenuImageList.Images.SetKeyName(16, "");
            this._WireframeMenuImageList.Images.SetKeyName(17, "");
            this._WireframeMenuImageList.Images.SetKeyName(18, "");
            this._WireframeMenuImageList.Images.SetKeyName(19, "");
            this._WireframeMenuImageList.Images.SetKeyName(20, "");
            this._WireframeMenuImageList.Images.SetKeyName(21, "Note-Next.png");
            this._WireframeMenuImageList.Images.SetKeyName(22, "Note-Previous.png");
            this._WireframeMenuImageList.Images.SetKeyName(23, "Lock.png");
            this._WireframeMenuImageList.Images.SetKeyName(24, "Unlock.png");
            this._WireframeMenuImageList.Images.SetKeyName(25, "QuaratiaPointer.png");
            this._WireframeMenuImageList.Images.SetKeyName(26, "QuaratiaConnector.png");
            this._WireframeMenuImageList.Images.SetKeyName(27, "linestyle.png");
            this._WireframeMenuImageList.Images.SetKeyName(28, "lineendStyle.png");
            this._WireframeMenuImageList.Images.SetKeyName(29, "Spell Check.png");
            this._WireframeMenuImageList.Images.SetKeyName(30, "QuaratiaPointerIntersect.png");
            this._WireframeMenuImageList.Images.SetKeyName(31, "QuaratiaPointerContains.png");
            // 
            // _TextEditImageListDisabled
            // 
            this._TextEditImageListDisabled.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TextEditImageListDisabled.ImageStream")));
            this._TextEditImageListDisabled.TransparentColor = System.Drawing.Color.Transparent;
            this._TextEditImageListDisabled.Images.SetKeyName(0, "");
            this._TextEditImageListDisabled.Images.SetKeyName(1, "");
            this._TextEditImageListDisabled.Images.SetKeyName(2, "");
            this._TextEditImageListDisabled.Images.SetKeyName(3, "");
            this._TextEditImageListDisabled.Images.SetKeyName(4, "");
            this._TextEditImageListDisabled.Images.SetKeyName(5, "");
            this._TextEditImageListDisabled.Images.SetKeyName(6, "");
            this._TextEditImageListDisabled.Images.SetKeyName(7, "");
            this._TextEditImageListDisabled.Images.SetKeyName(8, "");
            this._TextEditImageListDisabled.Images.SetKeyName(9, "");
            this._TextEditImageListDisabled.Images.SetKeyName(10, "");
            this._TextEditImageListDisabled.Images.SetKeyName(11, "");
            this._TextEditImageListDisabled.Images.SetKeyName(12, "");
            this._TextEditImageListDisabled.Images.SetKeyName(13, "");
            this._TextEditImageListDisabled.Images.SetKeyName(14, "");
            this._TextEditImageListDisabled.Images.SetKeyName(15, "");
            this._TextEditImageListDisabled.Images.SetKeyName(16, "linewidth.png");
            // 
            // _TabbedWindowButtonIcons
            // 
            this._TabbedWindowButtonIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TabbedWindowButtonIcons.ImageStream")));
            this._TabbedWindowButtonIcons.TransparentColor = System.Drawing.Color.Transparent;
            this._TabbedWindowButtonIcons.Images.SetKeyName(0, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(1, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(2, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(3, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(4, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(5, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(6, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(7, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(8, "");
            this._TabbedWindowButtonIcons.Images.SetKeyName(9, "");
            // 
            // _LinkEditorIcons
            // 
            this._LinkEditorIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._LinkEditorIcons.ImageSize = new System.Drawing.Size(16, 16);
            this._LinkEditorIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _ReferenceToolbarImageList
            // 
            this._ReferenceToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ReferenceToolbarImageList.ImageStream")));
            this._ReferenceToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._ReferenceToolbarImageList.Images.SetKeyName(0, "");
            this._ReferenceToolbarImageList.Images.SetKeyName(1, "");
            this._ReferenceToolbarImageList.Images.SetKeyName(2, "");
            // 
            // _TemplateToolbarImageList
            // 
            this._TemplateToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TemplateToolbarImageList.ImageStream")));
            this._TemplateToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._TemplateToolbarImageList.Images.SetKeyName(0, "");
            this._TemplateToolbarImageList.Images.SetKeyName(1, "");
            this._TemplateToolbarImageList.Images.SetKeyName(2, "");
            // 
            // _ClassicToolbarImageList
            // 
            this._ClassicToolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ClassicToolbarImageList.ImageStream")));
            this._ClassicToolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._ClassicToolbarImageList.Images.SetKeyName(0, "");
            this._ClassicToolbarImageList.Images.SetKeyName(1, "");
            this._ClassicToolbarImageList.Images.SetKeyName(2, "");
            this._ClassicToolbarImageList.Images.SetKeyName(3, "");
            // 
            // _TableMenuImageList
            // 
            this._TableMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TableMenuImageList.ImageStream")));
            this._TableMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._TableMenuImageList.Images.SetKeyName(0, "");
            this._TableMenuImageList.Images.SetKeyName(1, "");
            this._TableMenuImageList.Images.SetKeyName(2, "");
            this._TableMenuImageList.Images.SetKeyName(3, "");
            this._TableMenuImageList.Images.SetKeyName(4, "");
            this._TableMenuImageList.Images.SetKeyName(5, "");
            this._TableMenuImageList.Images.SetKeyName(6, "");
            this._TableMenuImageList.Images.SetKeyName(7, "");
            // 
            // _ServerMenuImageList
            // 
            this._ServerMenuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ServerMenuImageList.ImageStream")));
            this._ServerMenuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._ServerMenuImageList.Images.SetKeyName(0, "");
            this._ServerMenuImageList.Images.SetKeyName(1, "");
            this._ServerMenuImageList.Images.SetKeyName(2, "");
            this._ServerMenuImageList.Images.SetKeyName(3, "");
            this._ServerMenuImageList.Images.SetKeyName(4, "");
            this._ServerMenuImageList.Images.SetKeyName(5, "");
            this._ServerMenuImageList.Images.SetKeyName(6, "");
            this._ServerMenuImageList.Images.SetKeyName(7, "");
            this._ServerMenuImageList.Images.SetKeyName(8, "");
            this._ServerMenuImageList.Images.SetKeyName(9, "");
            this._ServerMenuImageList.Images.SetKeyName(10, "");
            this._ServerMenuImageList.Images.SetKeyName(11, "");
            this._ServerMenuImageList.Images.SetKeyName(12, "");
            this._ServerMenuImageList.Images.SetKeyName(13, "");
            this._ServerMenuImageList.Images.SetKeyName(14, "");
            this._ServerMenuImageList.Images.SetKeyName(15, "");
            this._ServerMenuImageList.Images.SetKeyName(16, "");
            this._ServerMenuImageList.Images.SetKeyName(17, "");
            this._ServerMenuImageList.Images.SetKeyName(18, "");
            this._ServerMenuImageList.Images.SetKeyName(19, "");
            this._ServerMenuImageList.Images.SetKeyName(20, "");
            this._ServerMenuImageList.Images.SetKeyName(21, "");
            this._ServerMenuImageList.Images.SetKeyName(22, "");
            // 
            // _BorderWidthImageList
            // 
            this._BorderWidthImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_BorderWidthImageList.ImageStream")));
            this._BorderWidthImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._BorderWidthImageList.Images.SetKeyName(0, "Width1.png");
            this._BorderWidthImageList.Images.SetKeyName(1, "Width2.png");
            this._BorderWidthImageList.Images.SetKeyName(2, "Width3.png");
            this._BorderWidthImageList.Images.SetKeyName(3, "Width4.png");
            this._BorderWidthImageList.Images.SetKeyName(4, "Width5.png");
            // 
            // _ArrowStylesImageList
            // 
            this._ArrowStylesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ArrowStylesImageList.ImageStream")));
            this._ArrowStylesImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._ArrowStylesImageList.Images.SetKeyName(0, "Arrow-RevCrowL.png");
            this._ArrowStylesImageList.Images.SetKeyName(1, "Arrow-RevCrowR.png");
            this._ArrowStylesImageList.Images.SetKeyName(2, "Arrow-RevCrowBoth.png");
            this._ArrowStylesImageList.Images.SetKeyName(3, "Arrow-FillTriL.png");
            this._ArrowStylesImageList.Images.SetKeyName(4, "Arrow-FillTriR.png");
            this._ArrowStylesImageList.Images.SetKeyName(5, "Arrow-FillTriBoth.png");
            this._ArrowStylesImageList.Images.SetKeyName(6, "Arrow-SkinnyL.png");
            this._ArrowStylesImageList.Images.SetKeyName(7, "Arrow-SkinnyR.png");
            this._ArrowStylesImageList.Images.SetKeyName(8, "Arrow-SkinnyBoth.png");
            this._ArrowStylesImageList.Images.SetKeyName(9, "Arrow-DiamondL.png");
            this._ArrowStylesImageList.Images.SetKeyName(10, "Arrow-DiamondR.png");
            this._ArrowStylesImageList.Images.SetKeyName(11, "Arrow-DiamondBoth.png");
            // 
            // _LineStylesImageList
            // 
            this._LineStylesImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_LineStylesImageList.ImageStream")));
            this._LineStylesImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._LineStylesImageList.Images.SetKeyName(0, "LineStyle-Solid.png");
            this._LineStylesImageList.Images.SetKeyName(1, "LineStyle-LongDash.png");
            this._LineStylesImageList.Images.SetKeyName(2, "LineStyle-MedDash.png");
            this._LineStylesImageList.Images.SetKeyName(3, "LineStyle-ShortDash.png");
            this._LineStylesImageList.Images.SetKeyName(4, "LineStyle-DashDot.png");
            this._LineStylesImageList.Images.SetKeyName(5, "LineStyle-DashDotDot.png");
            this._LineStylesImageList.Images.SetKeyName(6, "LineStyle-LongDashShortDash.png");
            this._LineStylesImageList.Images.SetKeyName(7, "LineStyle-Dot.png");
            // 
            // _ServerIconModifiers
            // 
            this._ServerIconModifiers.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ServerIconModifiers.ImageStream")));
            this._ServerIconModifiers.TransparentColor = System.Drawing.Color.Transparent;
            this._ServerIconModifiers.Images.SetKeyName(0, "diamond.png");
            this._ServerIconModifiers.Images.SetKeyName(1, "circle.png");
            this._ServerIconModifiers.Images.SetKeyName(2, "circlestar.png");
            this._ServerIconModifiers.Images.SetKeyName(3, "triangle.png");
            this._ServerIconModifiers.Images.SetKeyName(4, "trianglestar.png");
            this._ServerIconModifiers.Images.SetKeyName(5, "square.png");
            this._ServerIconModifiers.Images.SetKeyName(6, "plus.png");
            this._ServerIconModifiers.Images.SetKeyName(7, "repoLock.png");
            this._ServerIconModifiers.Images.SetKeyName(8, "outdate.png");
            // 
            // _GeneratorImageList
            // 
            this._GeneratorImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_GeneratorImageList.ImageStream")));
            this._GeneratorImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._GeneratorImageList.Images.SetKeyName(0, "Export-HTML.png");
            this._GeneratorImageList.Images.SetKeyName(1, "Export-Word.png");
            this._GeneratorImageList.Images.SetKeyName(2, "Export-CSV.png");
            // 
            // _MiscPackageImageList
            // 
            this._MiscPackageImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_MiscPackageImageList.ImageStream")));
            this._MiscPackageImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._MiscPackageImageList.Images.SetKeyName(0, "annotations.png");
            this._MiscPackageImageList.Images.SetKeyName(1, "globalvars.png");
            this._MiscPackageImageList.Images.SetKeyName(2, "pageNotes.png");
            // 
            // _TeamActionImageList
            // 
            this._TeamActionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TeamActionImageList.ImageStream")));
            this._TeamActionImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._TeamActionImageList.Images.SetKeyName(0, "update-1.png");
            this._TeamActionImageList.Images.SetKeyName(1, "checkout.png");
            this._TeamActionImageList.Images.SetKeyName(2, "checkin.png");
            this._TeamActionImageList.Images.SetKeyName(3, "updateall.png");
            this._TeamActionImageList.Images.SetKeyName(4, "checkoutall.png");
            this._TeamActionImageList.Images.SetKeyName(5, "checkinall.png");
            this._TeamActionImageList.Images.SetKeyName(6, "Help-2.png");
            this._TeamActionImageList.Images.SetKeyName(7, "History.png");
            this._TeamActionImageList.Images.SetKeyName(8, "send.png");
            this._TeamActionImageList.Images.SetKeyName(9, "sendall.png");
            // 
            // _Word2007TemplateImageList
            // 
            this._Word2007TemplateImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_Word2007TemplateImageList.ImageStream")));
            this._Word2007TemplateImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._Word2007TemplateImageList.Images.SetKeyName(0, "simpleportraitstyle.png");
            this._Word2007TemplateImageList.Images.SetKeyName(1, "simplelandscapetwocolumn.png");
            this._Word2007TemplateImageList.Images.SetKeyName(2, "portraitstyle.png");
            this._Word2007TemplateImageList.Images.SetKeyName(3, "portraitstyletwocolumn.png");
            this._Word2007TemplateImageList.Images.SetKeyName(4, "landscapetwocolumn.png");
            this._Word2007TemplateImageList.Images.SetKeyName(5, "landscapetwocolumnlegal.png");
            // 
            // _DiagramObjectImageList
            // 
            this._DiagramObjectImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_DiagramObjectImageList.ImageStream")));
            this._DiagramObjectImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._DiagramObjectImageList.Images.SetKeyName(0, "Layers.png");
            this._DiagramObjectImageList.Images.SetKeyName(1, "QuaratiaDynamicPanel.png");
            // 
            // _TreeNodeImageList
            // 
            this._TreeNodeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_TreeNodeImageList.ImageStream")));
            this._TreeNodeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._TreeNodeImageList.Images.SetKeyName(0, "plus.gif");
            this._TreeNodeImageList.Images.SetKeyName(1, "minus.gif");
            this._TreeNodeImageList.Images.SetKeyName(2, "triangleright.png");
            this._TreeNodeImageList.Images.SetKeyName(3, "triangledown.png");
            // 
            // W32ImageListContainer
            // 
            this.Text = "tea";
            this.ResumeLayout(false);

        }
        
        private void InitializeServerIcons() {
            _ServerPageTreeImageList = CompositeImages(_PageTreeImageList, _ServerIconModifiers, new System.Drawing.Size(20, 16));
            _ServerGeneratorImageList = CompositeImages(_GeneratorImageList, _ServerIconModifiers, new System.Drawing.Size(20, 16));
            _ServerMiscPackageImageList = CompositeImages(_MiscPackageImageList, _ServerIconModifiers, new System.Drawing.Size(20, 16));
        }
        

        private static System.Windows.Forms.ImageList CompositeImages(System.Windows.Forms.ImageList baseImageList, System.Windows.Forms.ImageList modifierImageList, System.Drawing.Size size) {
            System.Windows.Forms.ImageList returnedImageList = new System.Windows.Forms.ImageList();

            // set image size
            returnedImageList.ImageSize = size;
            // get images
            System.Windows.Forms.ImageList.ImageCollection baseImages = baseImageList.Images;
            System.Windows.Forms.ImageList.ImageCollection modifierImages = modifierImageList.Images;
            // for each image
            foreach (System.Drawing.Image baseImg in baseImages) {
                // 20 px wide canvas
                System.Drawing.Bitmap composite = new System.Drawing.Bitmap(20, 16);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(composite);
                graphics.DrawImageUnscaled(baseImg, composite.Width - baseImg.Width, 0);
                // add to returned images
                returnedImageList.Images.Add(composite);
                graphics.Dispose();
            }
            foreach (System.Drawing.Image baseImg in baseImages) {
                foreach (System.Drawing.Image modImg in modifierImages) {
                    // 20 px wide canvas
                    System.Drawing.Bitmap composite = new System.Drawing.Bitmap(20, 16);
                    System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(composite);
                    graphics.DrawImageUnscaled(baseImg, composite.Width - baseImg.Width, 0);
                    graphics.DrawImageUnscaled(modImg, 0, 0);
                    // add to returned images
                    returnedImageList.Images.Add(composite);
                    graphics.Dispose();
                }
            }

            return returnedImageList;
        }

        #endregion

        private System.Windows.Forms.ImageList _BaseMenuImageList;
        private System.Windows.Forms.ImageList _PageTreeImageList;
        private System.Windows.Forms.ImageList _TextEditImageList;
        private System.Windows.Forms.ImageList _LinkEditorToolbarImageList;
        private System.Windows.Forms.ImageList _PropertyTreeToolbarImageList;
        private System.Windows.Forms.ImageList _PageTreeMenuImageList;
        private System.Windows.Forms.ImageList _LinkEditorMenuImageList;
        private System.Windows.Forms.ImageList _ToolboxImageList;
        private System.Windows.Forms.ImageList _LibraryIconsImageList;
        private System.Windows.Forms.ImageList _WireframeMenuImageList;
        private System.Windows.Forms.ImageList _TextEditImageListDisabled;
        private System.Windows.Forms.ImageList _TabbedWindowButtonIcons;
        private System.Windows.Forms.ImageList _LinkEditorIcons;
        private System.Windows.Forms.ImageList _ReferenceToolbarImageList;
        private System.Windows.Forms.ImageList _TemplateToolbarImageList;
        private System.Windows.Forms.ImageList _ClassicToolbarImageList;
        private System.Windows.Forms.ImageList _TableMenuImageList;
        private System.Windows.Forms.ImageList _ServerMenuImageList;
        private System.Windows.Forms.ImageList _BorderWidthImageList;
        private System.Windows.Forms.ImageList _ArrowStylesImageList;
        private System.Windows.Forms.ImageList _LineStylesImageList;
        private System.Windows.Forms.ImageList _GeneratorImageList;
        private System.Windows.Forms.ImageList _MiscPackageImageList;
        private System.Windows.Forms.ImageList _TeamActionImageList;
        private System.Windows.Forms.ImageList _ServerIconModifiers;
        private System.Windows.Forms.ImageList _ServerPageTreeImageList;
        private System.Windows.Forms.ImageList _ServerGeneratorImageList;
        private System.Windows.Forms.ImageList _ServerMiscPackageImageList;
        private System.Windows.Forms.ImageList _Word2007TemplateImageList;
        private System.Windows.Forms.ImageList _DiagramObjectImageList;
        private System.Windows.Forms.ImageList _TreeNodeImageList;
    }
}
