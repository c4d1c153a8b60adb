using System.Drawing;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor
{
	/// <summary>
	/// What one render pass draws into and how: Context is a Graphics for a Graphics pass and an
	/// HtmlRenderingContext for an Html pass. ReferenceMode and TemplateMode are set while
	/// objects of a reference or template are drawn, and the masks grey those objects out.
	/// </summary>
	internal class DiagramRenderingContext
	{
		private object _Context;
		private DiagramRenderType _Type;
		private bool _MaskFixedObjects;
		private bool _MaskReferenceObjects;

		public DiagramRenderingContext(object context, DiagramRenderType type)
			: this(context, type, false, false, false)
		{
		}

		public DiagramRenderingContext(object context, DiagramRenderType type,
			bool maskFixedObjects, bool maskHyperlinks, bool maskReferenceObjects)
		{
			_Context = context;
			_Type = type;
			_MaskFixedObjects = maskFixedObjects;
			_MaskReferenceObjects = maskReferenceObjects;
		}

		[ComVisible(true)]
		public object Context
		{
			[ComVisible(true)]
			get { return _Context; }
		}

		[ComVisible(true)]
		public DiagramRenderType Type
		{
			[ComVisible(true)]
			get { return _Type; }
		}

		[ComVisible(true)]
		public bool MaskFixedObjects
		{
			[ComVisible(true)]
			get { return _MaskFixedObjects; }
		}

		[ComVisible(true)]
		public bool MaskReferenceObjects
		{
			[ComVisible(true)]
			get { return _MaskReferenceObjects; }
		}

		[ComVisible(true)]
		public bool ReferenceMode { get; set; }

		[ComVisible(true)]
		public bool TemplateMode { get; set; }
	}
}
