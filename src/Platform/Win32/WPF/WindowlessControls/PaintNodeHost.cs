using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

using Quaratia.Platform.Drawing;
using Quaratia.Platform.Win32.WPF.Drawing;


namespace Quaratia.Platform.Win32.WPF.WindowlessControls
{
	[ComVisible(true)]
	class PaintNodeHost : Canvas
	{
		/// <summary>
		/// Until ViewPort is assigned, this wide default decides which children count as visible.
		/// </summary>
		AxRectangleF _ViewPort = new AxRectangleF(-5000, -5000, 35000, 35000);
		public PaintNodeHost()
		{
		}
		
		
		static readonly List<Brush> _Brushes;
		static readonly Random _Rand;
		static PaintNodeHost()
		{
			List<Brush> brushes = new List<Brush>();
			brushes.Add(Brushes.Red);
			brushes.Add(Brushes.Orange);
			brushes.Add(Brushes.Yellow);
			brushes.Add(Brushes.Green);
			brushes.Add(Brushes.Blue);
			brushes.Add(Brushes.Indigo);
			brushes.Add(Brushes.Violet);
			_Brushes = brushes;
			_Rand = new System.Random();
			_DebugInvalidate = false;
		}
		bool _ShouldRender;
		[ComVisible(true)]
		public WPFHost Host { [ComVisible(true)] get; [ComVisible(true)] set; }
		[ComVisible(true)]
		public IPaintNode PaintNode { [ComVisible(true)] get; [ComVisible(true)] set; }
		static bool _DebugInvalidate;
		bool _BeingRemoved;
		[ComVisible(true)]
		public bool BeingRemoved { [ComVisible(true)] get { return _BeingRemoved; } [ComVisible(true)] set { _BeingRemoved = value; } }

		[ComVisible(true)]
		public AxRectangleF ViewPort
		{
			[ComVisible(true)]
			get
			{
				return _ViewPort;
			}
 			[ComVisible(true)]
			set
			{
				if (_ViewPort != value)
				{
					_ViewPort = value;
					UpdateVisibleChildren();
				}
			}
		}

		[ComVisible(true)]
		public void UpdateVisibleChildren()
		{
			// Each child is cast to PaintNodeHost, so any other element type in Children throws
			// InvalidCastException.
			foreach (PaintNodeHost child in this.Children)
			{
				UpdatePaintNodeRendering(child);
			}
		}

		[ComVisible(true)]
		public void UpdatePaintNodeRendering(PaintNodeHost child, bool forceRecurse = false)
		{
			// A child being removed keeps its last render flag and viewport.
			if (child.BeingRemoved) { return; }

			IPaintNode tempNode = child.PaintNode;

			AxRectangleF childBounds = tempNode.BoundingRectangle;
			if (PaintNode != null)
			{
				// The child's bounds are scaled by this node's scale so they compare with ViewPort
				// in the same space.
				childBounds = DrawingFunctions.Scale(childBounds, PaintNode.ScaleX, PaintNode.ScaleY);
			}

			// These children copy the parent's flag whatever their bounds. A flip forces
			// grandchildren to be revisited, since their viewport may not change.
			if (child.PaintNode.RenderWithParent)
			{
				if (child._ShouldRender != _ShouldRender)
				{
					child._ShouldRender = _ShouldRender;
					child.InvalidateVisual();
					forceRecurse = true;
				}
			}
			else
			{
				AxRectangleF intersection = DrawingFunctions.Intersect(ViewPort, childBounds);
				// An intersection with zero area, such as touching edges, counts as not visible.
				if (intersection.Area > 0.0f) //we want this control to be seen and invalidated.
				{
					if (!child._ShouldRender)
					{
						child._ShouldRender = true;
						child.InvalidateVisual();
					}
				}
				else if (child._ShouldRender) //we want this control to no longer be seen, and invalidated.
				{
					child._ShouldRender = false;
					child.InvalidateVisual();
				}
			}


			// The visible part moves into the child's own origin and is then unscaled. With
			// viewport (0,0,100,100), child (60,20,80,80) and scale 2, this gives (0,0,40,80) and
			// then (0,0,20,40).
			AxRectangleF intersectedView = DrawingFunctions.Translate(DrawingFunctions.Intersect(ViewPort, childBounds), -childBounds.X, -childBounds.Y);
			if (PaintNode != null)
			{
				intersectedView = DrawingFunctions.Scale(intersectedView, 1.0f / PaintNode.ScaleX, 1.0f / PaintNode.ScaleY);
			}
            
			child.ViewPort = intersectedView;

			if (forceRecurse)
			{
				foreach (PaintNodeHost grandChild in child.Children)
				{
					child.UpdatePaintNodeRendering(grandChild, true);
				}
			}
		}

		//We needed another stored variable representing our internal parent.  
		//This is because we need to store a reference to who we should say OUR parent is, without necessarily throwing that data in our DependencyProperties.  
		//The property Internalparent is set or removed by the owner of the PaintNodeHost
		internal PaintNodeHost InternalParent { get; set; }

		[ComVisible(true)]
		public void AddChild(PaintNodeHost child)
		{
			// All children are re-evaluated here, not only the new one.
			this.Children.Add(child);
			UpdateVisibleChildren();
			child.InternalParent = this;
		}

		[ComVisible(true)]
		public void RemoveChild(PaintNodeHost child)
		{
			this.Children.Remove(child);
			child.InternalParent = null;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			if (Host == null || PaintNode == null || this.BeingRemoved)
			{
				return;
			}

			if (!_ShouldRender)
			{
				//The reason we can't use the bounding rectangle for this, is that many of the painting functions in this library
				//also draw extra information outside of the bounding rectangle, and these are things that can't be trimmed if we
				//use that logic.

				return;
			}

			if (!_DebugInvalidate)
			{
				Host.Paint(drawingContext, PaintNode);
			}
			else
			{
				// In debug mode, painting into a group exposes its bounds so each repaint can be
				// tinted.
				DrawingGroup tempGroup = new DrawingGroup();
				DrawingContext tempGroupContext = tempGroup.Open();
				Host.Paint(tempGroupContext, PaintNode);
				tempGroupContext.Close();

				drawingContext.DrawDrawing(tempGroup);

				AxRectangleF bounds = PlatformConverterWPF2AX.ToAxRectangleF(tempGroup.Bounds);

				// Only areas under 200000 get the tint, for example 400 by 500 does not.
				if (bounds.Area < 200000.0f)
				{
					// The standard brushes are frozen, so the opacity change needs a clone.
					Brush tempBrush = _Brushes[_Rand.Next(_Brushes.Count)].Clone();
					tempBrush.Opacity = 0.2;

					drawingContext.DrawRectangle(tempBrush, null, tempGroup.Bounds);
				}
			}
		}
	}
}
