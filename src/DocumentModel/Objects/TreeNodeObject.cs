using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Quaratia.Constants;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Saving;
using Quaratia.International;
using Quaratia.Platform;
using Quaratia.Platform.Controls;
using Quaratia.Platform.Drawing;
using Wintellect.PowerCollections;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// A tree widget. The root node is the widget placed on the diagram; it has no row of its own
	/// and holds the settings of the whole tree (plus/minus, icons and their images). Every other
	/// node is a row made of an optional expander, a contained icon and a contained button shape
	/// that shows the text in the node's style, followed by its child nodes, indented, while it is
	/// expanded. Child nodes are kept in their own ordered list; DiagramObjects holds the button,
	/// the icon and the child nodes.
	/// </summary>
	internal class TreeNodeObject : RectangularDiagramContainer
	{
		private static readonly InteractionEventType[] SUPPORTED_EVENT_TYPES = new[] { InteractionEventType.OnClick, InteractionEventType.OnMouseOver, InteractionEventType.OnMouseOut };

		/// <summary>
		/// Width of the expander column, and the size of the expander image.
		/// </summary>
		private const float EXPANDER_WIDTH = 16;
		/// <summary>
		/// Side of the plus/minus box drawn when the tree has no expander images.
		/// </summary>
		private const float EXPANDER_BOX = 9;
		/// <summary>
		/// How far child nodes sit right of their parent's row.
		/// </summary>
		private const float INDENT = 16;
		private const float ICON_SIZE = 16;
		private const float ICON_GAP = 4;
		private const float NODE_WIDTH = 100;
		private const float NODE_HEIGHT = 20;

		private readonly List<TreeNodeObject> _ChildNodes = new List<TreeNodeObject>();
		private bool _IsExpanded = true;

		// Tree settings, used on the root only.
		private bool _ShowPlusMinus = true;
		private bool _ShowIcon = false;
		private HashedImageRef _PlusImage = HashedImageRef.EmptyImage;
		private HashedImageRef _MinusImage = HashedImageRef.EmptyImage;

		#region Constructors

		/// <summary>
		/// Creates a node with its button shape and icon. Nodes are placed in a tree through
		/// AddChildNode.
		/// </summary>
		public TreeNodeObject(PackageObject owner)
			: base(owner)
		{
			ButtonShape button = new ButtonShape(owner, Local.GetString("New Node"));
			button.CanBeSelected = false;
			button.AllowMove = false;
			// Contained only once it has this node as its parent, whose style it then shares, so
			// its text takes that style.
			DiagramObjects.Add(button);
			button.IsContained = true;
			button.SetSize(new AxSizeF(NODE_WIDTH, NODE_HEIGHT));
			button.SyncRichTextToStyle();

			ImageBox icon = new ImageBox(owner);
			icon.CanBeSelected = false;
			icon.AllowMove = false;
			icon.SetSize(new AxSizeF(ICON_SIZE, ICON_SIZE));
			DiagramObjects.Add(icon);
		}

		public TreeNodeObject(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		#endregion

		#region Properties

		[ComVisible(true)]
		public override string TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:DiagramObject:TreeNodeObject"; }
		}

		[ComVisible(true)]
		public override string FriendlyTypeName
		{
			[ComVisible(true)]
			get { return Local.GetString("Tree Node"); }
		}

		[ComVisible(true)]
		public override TextEditCapabilities TextEditCapabilities
		{
			[ComVisible(true)]
			get { return RectangleObjectBase.CAPABILITIES; }
		}

		[ComVisible(true)]
		public override IEnumerable<InteractionEventType> SupportedInteractionEventTypes
		{
			get { return SUPPORTED_EVENT_TYPES; }
		}

		/// <summary>
		/// A node under a collapsed parent is hidden along with its subtree.
		/// </summary>
		[ComVisible(true)]
		public override bool VisibleInEditor
		{
			[ComVisible(true)]
			get
			{
				TreeNodeObject parentNode = ParentNode;
				return base.VisibleInEditor && (parentNode == null || parentNode.IsExpanded);
			}
			[ComVisible(true)]
			set { base.VisibleInEditor = value; }
		}

		[ComVisible(true)]
		public TreeNodeObject ParentNode
		{
			[ComVisible(true)]
			get { return Parent as TreeNodeObject; }
		}

		[ComVisible(true)]
		public bool IsRoot
		{
			[ComVisible(true)]
			get { return ParentNode == null; }
		}

		[ComVisible(true)]
		public TreeNodeObject RootNode
		{
			[ComVisible(true)]
			get
			{
				TreeNodeObject node = this;
				while (node.ParentNode != null)
					node = node.ParentNode;
				return node;
			}
		}

		/// <summary>
		/// Null on the root, which has no row.
		/// </summary>
		[ComVisible(true)]
		public ButtonShape ContainedButtonShape
		{
			[ComVisible(true)]
			get { return DiagramObjects.OfType<ButtonShape>().FirstOrDefault(); }
		}

		/// <summary>
		/// Null on the root, which has no row.
		/// </summary>
		[ComVisible(true)]
		public ImageBox ContainedIcon
		{
			[ComVisible(true)]
			get { return DiagramObjects.OfType<ImageBox>().FirstOrDefault(); }
		}

		[ComVisible(true)]
		public IEnumerable<TreeNodeObject> ChildNodes
		{
			[ComVisible(true)]
			get { return _ChildNodes; }
		}

		[ComVisible(true)]
		public int NumberChildren
		{
			[ComVisible(true)]
			get { return _ChildNodes.Count; }
		}

		/// <summary>
		/// The sibling just before this node, or null for the first child.
		/// </summary>
		[ComVisible(true)]
		public TreeNodeObject SiblingBefore
		{
			[ComVisible(true)]
			get
			{
				int index = ParentNode.IndexOfChild(this);
				return index > 0 ? ParentNode._ChildNodes[index - 1] : null;
			}
		}

		[ComVisible(true)]
		public bool IsExpanded
		{
			[ComVisible(true)]
			get { return _IsExpanded; }
			[ComVisible(true)]
			set
			{
				if (_IsExpanded != value)
				{
					_IsExpanded = value;
					UpdateLayout();
					OnDataChanged(EventArgs.Empty);
				}
			}
		}

		[ComVisible(true)]
		public bool RootShowPlusMinus
		{
			[ComVisible(true)]
			get { return RootNode._ShowPlusMinus; }
			[ComVisible(true)]
			set
			{
				RootNode._ShowPlusMinus = value;
				UpdateLayout();
				OnDataChanged(EventArgs.Empty);
			}
		}

		[ComVisible(true)]
		public bool RootShowIcon
		{
			[ComVisible(true)]
			get { return RootNode._ShowIcon; }
			[ComVisible(true)]
			set
			{
				RootNode._ShowIcon = value;
				UpdateLayout();
				OnDataChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Expander image of a collapsed node; empty draws the plus box.
		/// </summary>
		[ComVisible(true)]
		public HashedImageRef RootPlusImage
		{
			[ComVisible(true)]
			get { return RootNode._PlusImage; }
			[ComVisible(true)]
			set
			{
				RootNode._PlusImage = value;
				OnDataChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Expander image of an expanded node; empty draws the minus box.
		/// </summary>
		[ComVisible(true)]
		public HashedImageRef RootMinusImage
		{
			[ComVisible(true)]
			get { return RootNode._MinusImage; }
			[ComVisible(true)]
			set
			{
				RootNode._MinusImage = value;
				OnDataChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region Tree Operations

		[ComVisible(true)]
		public int IndexOfChild(TreeNodeObject node)
		{
			return _ChildNodes.IndexOf(node);
		}

		/// <summary>
		/// Appends a new node as the last child.
		/// </summary>
		[ComVisible(true)]
		public TreeNodeObject AddChildNode()
		{
			return AddChildNode(NumberChildren);
		}

		[ComVisible(true)]
		public TreeNodeObject AddChildNode(int index)
		{
			return AddChildNode(index, new TreeNodeObject(Owner));
		}

		[ComVisible(true)]
		public TreeNodeObject AddChildNode(int index, TreeNodeObject node)
		{
			InsertNode(index, node);
			UpdateLayout();
			OnDataChanged(EventArgs.Empty);
			return node;
		}

		[ComVisible(true)]
		public void RemoveChildNode(int index)
		{
			RemoveNode(_ChildNodes[index]);
			UpdateLayout();
			OnDataChanged(EventArgs.Empty);
		}

		[ComVisible(true)]
		public void RemoveChildNodes(DiagramObjectCollection nodes)
		{
			foreach (TreeNodeObject node in nodes)
				RemoveNode(node);
			UpdateLayout();
			OnDataChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Moves each node, in list order, from this node to the given index under newParent
		/// (which may be this node). Each index applies to the children as they stand after the
		/// earlier moves.
		/// </summary>
		[ComVisible(true)]
		public void MoveChildNodes(List<Pair<TreeNodeObject, int>> nodes, TreeNodeObject newParent)
		{
			foreach (Pair<TreeNodeObject, int> pair in nodes)
			{
				RemoveNode(pair.First);
				newParent.InsertNode(pair.Second, pair.First);
			}
			UpdateLayout();
			OnDataChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Expands every node below this one.
		/// </summary>
		[ComVisible(true)]
		public void ExpandAllChildren()
		{
			foreach (TreeNodeObject node in _ChildNodes)
			{
				node._IsExpanded = true;
				node.ExpandAllChildren();
			}
			UpdateLayout();
			OnDataChanged(EventArgs.Empty);
		}

		/// <summary>
		/// A new sibling or child takes the look of the node it was made from.
		/// </summary>
		[ComVisible(true)]
		public void CopyIconAndStylesFrom(TreeNodeObject node)
		{
			CopyStyleFrom(node);
			ContainedIcon.Image = node.ContainedIcon.Image;
		}

		private void InsertNode(int index, TreeNodeObject node)
		{
			_ChildNodes.Insert(index, node);
			DiagramObjects.Add(node);
		}

		private void RemoveNode(TreeNodeObject node)
		{
			_ChildNodes.Remove(node);
			DiagramObjects.Remove(node);
		}

		#endregion

		#region Layout

		/// <summary>
		/// The root keeps its width; its height follows the visible nodes.
		/// </summary>
		[ComVisible(true)]
		public override void SetSize(AxSizeF newSize)
		{
			base.SetSize(newSize);
			if (IsRoot) Arrange(newSize.Width);
		}

		private void UpdateLayout()
		{
			TreeNodeObject root = RootNode;
			root.Arrange(root.Size.Width);
		}

		/// <summary>
		/// Lays out this node's row and its children within the given width and returns the
		/// node's height: its row, plus its children while it is expanded. Example: a node with
		/// two 20-high leaf children is 60 high expanded and 20 collapsed.
		/// </summary>
		private float Arrange(float width)
		{
			float top = 0;
			float childLeft = 0;
			if (!IsRoot)
			{
				ButtonShape button = ContainedButtonShape;
				ImageBox icon = ContainedIcon;
				float left = RootShowPlusMinus ? EXPANDER_WIDTH : 0;
				icon.VisibleInEditor = RootShowIcon;
				icon.Location = new AxPointF(left, (button.Size.Height - icon.Size.Height) / 2);
				if (RootShowIcon) left += icon.Size.Width + ICON_GAP;
				button.Location = new AxPointF(left, 0);
				button.SetSize(new AxSizeF(Math.Max(width - left, 1), button.Size.Height));
				top = button.Size.Height;
				childLeft = INDENT;
			}
			foreach (TreeNodeObject node in _ChildNodes)
			{
				node.Location = new AxPointF(childLeft, top);
				float height = node.Arrange(width - childLeft);
				if (IsRoot || IsExpanded) top += height;
			}
			base.SetSize(new AxSizeF(width, top));
			return top;
		}

		/// <summary>
		/// The expander square in this node's parent coordinates, centred on the row.
		/// </summary>
		private AxRectangleF GetExpanderRectangle()
		{
			float rowHeight = ContainedButtonShape.Size.Height;
			return new AxRectangleF(Location.X, Location.Y + (rowHeight - EXPANDER_WIDTH) / 2, EXPANDER_WIDTH, EXPANDER_WIDTH);
		}

		#endregion

		#region Rendering

		[ComVisible(true)]
		public override void Render(DiagramRenderingContext ctx)
		{
			switch (ctx.Type)
			{
				case DiagramRenderType.Graphics:
					// Children, the button and the icon are drawn by DrawObject; the node draws
					// only its expander.
					if (!IsRoot && NumberChildren > 0 && RootShowPlusMinus)
						DrawExpander((IGraphics)ctx.Context, GetExpanderRectangle(), IsExpanded);
					break;
				case DiagramRenderType.Html:
					// The root writes the whole tree; the nodes are written from there.
					if (IsRoot)
						Render((HtmlRenderingContext)ctx.Context);
					break;
			}
			base.Render(ctx);
		}

		/// <summary>
		/// Draws the tree's expander image, centred in rect, or a plus/minus box when there is none.
		/// </summary>
		private void DrawExpander(IGraphics gfx, AxRectangleF rect, bool expanded)
		{
			HashedImageRef imageRef = expanded ? RootMinusImage : RootPlusImage;
			IImage image = imageRef.IsEmpty() ? null : imageRef.DisplayImage;
			if (image != null)
			{
				gfx.DrawImage(image, new AxRectangleF(rect.X + (rect.Width - image.Width) / 2, rect.Y + (rect.Height - image.Height) / 2, image.Width, image.Height));
				return;
			}

			float left = rect.X + (rect.Width - EXPANDER_BOX) / 2;
			float top = rect.Y + (rect.Height - EXPANDER_BOX) / 2;
			AxPen pen = new AxPen(AxColor.DimGray, 1);
			gfx.FillRectangle(new AxSolidBrush(AxColor.White), left, top, EXPANDER_BOX, EXPANDER_BOX);
			gfx.DrawRectangle(pen, left, top, EXPANDER_BOX, EXPANDER_BOX);
			gfx.DrawLine(new AxPen(AxColor.Black, 1), left + 2, top + EXPANDER_BOX / 2, left + EXPANDER_BOX - 2, top + EXPANDER_BOX / 2);
			if (!expanded)
				gfx.DrawLine(new AxPen(AxColor.Black, 1), left + EXPANDER_BOX / 2, top + 2, left + EXPANDER_BOX / 2, top + EXPANDER_BOX - 2);
		}

		/// <summary>
		/// The tree is one positioned DIV; inside it the nodes flow top to bottom, so a node that
		/// is collapsed in the browser lets the rows below it move up. Each expander toggles its
		/// node's children DIV and swaps its image.
		/// </summary>
		private void Render(HtmlRenderingContext hrc)
		{
			string treeId = hrc.CurrentScriptObjectId;
			string plusPath = null;
			string minusPath = null;
			if (RootShowPlusMinus)
			{
				plusPath = SaveExpanderImage(hrc, treeId + "_plus", "plus", false);
				minusPath = SaveExpanderImage(hrc, treeId + "_minus", "minus", true);
			}

			hrc.Html.AppendFormat("\n<DIV id={0} style=\"{1}; overflow:visible\">", treeId, GetBaseStylesNoBorder(hrc.ReferenceOffset, hrc.PositionType));
			var savedOffset = hrc.ReferenceOffset;
			hrc.ReferenceOffset = new AxRectangleF(0, 0, 1, 1);
			foreach (TreeNodeObject node in _ChildNodes)
				node.RenderNode(hrc, plusPath, minusPath);
			hrc.CurrentObject = this;
			hrc.ReferenceOffset = savedOffset;
			hrc.Html.Append("\n</DIV>");
		}

		private void RenderNode(HtmlRenderingContext hrc, string plusPath, string minusPath)
		{
			string units = Quaratia.Drawing.UnitFunctions.HtmlUnits(ParentDocument.MeasurementUnits);
			hrc.CurrentObject = this;
			string nodeId = hrc.CurrentScriptObjectId;

			hrc.Html.AppendFormat(_BaseCulture, "\n<DIV id={0}_row style=\"position:relative; height:{1}{2};\">", nodeId, RoundSingle(ContainedButtonShape.Size.Height), units);
			if (plusPath != null && NumberChildren > 0)
			{
				AxRectangleF rect = GetExpanderRectangle();
				hrc.Html.AppendFormat(_BaseCulture,
					"\n<IMG id={0}_expander src=\"{1}\" style=\"position:absolute; left:0{5}; top:{4}{5}; width:{6}{5}; height:{6}{5}; cursor:pointer\" onclick=\"var c = document.getElementById('{0}_children'); var show = c.style.display == 'none'; c.style.display = show ? '' : 'none'; this.src = show ? '{3}' : '{2}';\">",
					nodeId, IsExpanded ? minusPath : plusPath, plusPath, minusPath, RoundSingle(rect.Y - Location.Y), units, EXPANDER_WIDTH);
			}
			if (RootShowIcon)
			{
				hrc.CurrentObject = ContainedIcon;
				ContainedIcon.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
			}
			// The button is written under this node's id, so the node's interactions and state
			// styles apply to it.
			hrc.CurrentObject = this;
			ContainedButtonShape.Render(new DiagramRenderingContext(hrc, DiagramRenderType.Html));
			hrc.Html.Append("\n</DIV>");

			if (NumberChildren > 0)
			{
				hrc.Html.AppendFormat(_BaseCulture, "\n<DIV id={0}_children style=\"position:relative; margin-left:{1}{2};{3}\">", nodeId, INDENT, units, IsExpanded ? "" : " display:none;");
				foreach (TreeNodeObject node in _ChildNodes)
					node.RenderNode(hrc, plusPath, minusPath);
				hrc.Html.Append("\n</DIV>");
			}
		}

		/// <summary>
		/// Writes an expander image for the HTML unless a master already has it, and returns its
		/// path. A failed write leaves the path in place, as the other widgets' images do.
		/// </summary>
		private string SaveExpanderImage(HtmlRenderingContext hrc, string name, string subIdentifier, bool expanded)
		{
			bool foundInMaster;
			string path = RectangleObjectBase.GetImagePath(hrc, hrc.ResourcePath, name, ".png", true, subIdentifier, out foundInMaster);
			if (!foundInMaster)
			{
				string fullFilePath = hrc.FullResourcePath + Path.DirectorySeparatorChar + name + ".png";
				try
				{
					IGraphics gfx;
					IImage image = AxPlatform.DrawingServices.CreateBitmapWithGraphics(EXPANDER_WIDTH, EXPANDER_WIDTH, out gfx);
					gfx.FillRectangle(new AxSolidBrush(AxColor.Transparent), 0, 0, EXPANDER_WIDTH, EXPANDER_WIDTH);
					DrawExpander(gfx, new AxRectangleF(0, 0, EXPANDER_WIDTH, EXPANDER_WIDTH), expanded);
					gfx.Dispose();
					image.Save(fullFilePath, AxImageFormat.Png);
					image.Dispose();
				}
				catch
				{
				}
			}
			return path;
		}

		#endregion

		#region Style

		/// <summary>
		/// The contained button shares this node's style but does not sync its own text, so the
		/// node does it.
		/// </summary>
		protected override void OnStylePropertyChanged(AxListEventArgs<StyleDefinitions> e)
		{
			ButtonShape button = ContainedButtonShape;
			if (button != null)
				button.SyncRichTextToStyle();
			base.OnStylePropertyChanged(e);
		}

		#endregion

		#region Persistence

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			AssociatedContext["expanded"] = _IsExpanded;

			// The child order is kept apart from "diagram-objects", which also holds the button
			// and the icon.
			var childNodes = new OrderedList();
			AssociatedContext.SaveEntry("child-nodes", childNodes);
			foreach (TreeNodeObject node in _ChildNodes)
				childNodes.SaveEntry(new InternalObjectReference(node));

			if (IsRoot)
			{
				AssociatedContext["show-plus-minus"] = _ShowPlusMinus;
				AssociatedContext["show-icon"] = _ShowIcon;
				AssociatedContext.SaveEntry("plus-image", SavingFunctions.GetKeyedDictionaryFromImage(_PlusImage));
				AssociatedContext.SaveEntry("minus-image", SavingFunctions.GetKeyedDictionaryFromImage(_MinusImage));
			}
		}

		/// <summary>
		/// Missing entries keep the defaults. Without a child list the child nodes are taken in
		/// the order of the loaded diagram objects.
		/// </summary>
		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			if (AssociatedContext["expanded"] != null)
				_IsExpanded = (bool)AssociatedContext["expanded"];

			OrderedList childNodes = (OrderedList)AssociatedContext.GetEntry("child-nodes");
			if (childNodes != null)
			{
				foreach (ObjectReference reference in childNodes)
					_ChildNodes.Add((TreeNodeObject)reference.ReferredObject);
			}
			else
			{
				_ChildNodes.AddRange(DiagramObjects.OfType<TreeNodeObject>());
			}

			if (AssociatedContext["show-plus-minus"] != null)
				_ShowPlusMinus = (bool)AssociatedContext["show-plus-minus"];
			if (AssociatedContext["show-icon"] != null)
				_ShowIcon = (bool)AssociatedContext["show-icon"];
			if (AssociatedContext["plus-image"] != null)
				_PlusImage = SavingFunctions.LoadImageFromKeyedDictionary((KeyedDictionary)AssociatedContext["plus-image"]);
			if (AssociatedContext["minus-image"] != null)
				_MinusImage = SavingFunctions.LoadImageFromKeyedDictionary((KeyedDictionary)AssociatedContext["minus-image"]);
		}

		#endregion
	}
}
