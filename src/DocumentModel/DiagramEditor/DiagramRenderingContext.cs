/*
 * Holds the drawing target and the flags a diagram render pass reads: which object kinds to mask,
 * the editor modes, and which objects count as hidden. The public constructors differ only in the
 * context they store, an IGraphics or an HtmlRenderingContext, and in whether the caller picks the
 * five mask flags or all are set to true. Each one passes through the private constructor, which
 * also turns RenderPlainText on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaratia.Platform.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.DiagramEditor
{
	/// <summary>
	/// Helper class to set common state for drawing
	/// </summary>
	public class DiagramRenderingContext
	{
		public DiagramRenderingContext(IGraphics context, DiagramRenderType type)
			: this(type, true, true, true, true, true)
		{
			Context = context;
		}

		public DiagramRenderingContext(HtmlRenderingContext context, DiagramRenderType type)
			: this(type, true, true, true, true, true)
		{
			Context = context;
		}

		public DiagramRenderingContext(IGraphics context, DiagramRenderType type,
			bool maskFixed, bool maskRef, bool maskLinks, bool maskImageMaps, bool maskDynamicPanels)
			: this(type, maskFixed, maskRef, maskLinks, maskImageMaps, maskDynamicPanels)
		{
			Context = context;
		}

		private DiagramRenderingContext(DiagramRenderType type,
			bool maskFixed = true, bool maskRef = true, bool maskLinks = true, bool maskImageMaps = true, bool maskDynamicPanels = true)
		{
			this.Type = type;
			this.MaskFixedObjects = maskFixed;
			this.MaskReferenceObjects = maskRef;
			this.MaskHyperlinks = maskLinks;
			this.MaskImageMapRegions = maskImageMaps;
			this.MaskDynamicPanels = maskDynamicPanels;
	        this.RenderPlainText = true;
		}

	    /// <summary>
	    /// Typed as object because it holds either an IGraphics or an HtmlRenderingContext,
	    /// depending on the constructor used, so readers must cast it.
	    /// </summary>
	    [ComVisible(true)]
		public object Context { get; private set; }
	    [ComVisible(true)]
		public DiagramRenderType Type { get; private set; }
	    [ComVisible(true)]
		public bool MaskFixedObjects { get; private set; }
	    [ComVisible(true)]
		public bool MaskReferenceObjects { get; private set; }
	    [ComVisible(true)]
		public bool MaskImageMapRegions { get; private set; }
	    [ComVisible(true)]
		public bool MaskDynamicPanels { get; private set; }
	    [ComVisible(true)]
		public bool MaskHyperlinks { get; private set; }

	    /// <summary>
	    /// ReferenceMode, TemplateMode and IgnoreVisibilityInEditor stay false until set. Unlike
	    /// the mask flags, they can be changed after construction.
	    /// </summary>
	    [ComVisible(true)]
		public bool ReferenceMode { get; set; }
	    [ComVisible(true)]
		public bool TemplateMode { get; set; }
	    [ComVisible(true)]
		public bool IgnoreVisibilityInEditor { get; set; }
	    [ComVisible(true)]
		public bool RenderPlainText { get; set; }
	    [ComVisible(true)]
		public IEnumerable<Guid> NotVisibleDiagramObjectObjectIds { get; set; }

	    [ComVisible(true)]
		public bool DiagramObjectIsHidden(DiagramObject diagramObject)
		{
			// IgnoreVisibilityInEditor overrides everything and makes every object visible.
			// Otherwise an object is hidden if its UniqueIdentifier is in
			// NotVisibleDiagramObjectObjectIds (a null list counts as empty) or if VisibleInEditor
			// is false. For example, an object missing from the list but with VisibleInEditor
			// false is still hidden.
			return IgnoreVisibilityInEditor ? false :
				(NotVisibleDiagramObjectObjectIds != null && NotVisibleDiagramObjectObjectIds.Contains(diagramObject.UniqueIdentifier)) || !diagramObject.VisibleInEditor;
		}
	}
}
