using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects;

namespace Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor
{
	/// <summary>
	/// Collects the HTML of one generated page. Each object drawn gets a script id ("u0", "u1",
	/// ...) that stays the same for the same object inside the same reference.
	/// </summary>
	internal class HtmlRenderingContext
	{
		private Hashtable _IdTable = new Hashtable();
		private int _IdCounter;
		private StringBuilder _Html = new StringBuilder(4000);

		[ComVisible(true)]
		public StringBuilder Html
		{
			[ComVisible(true)]
			get { return _Html; }
		}

		[ComVisible(true)]
		public DiagramObject CurrentObject { get; set; }

		/// <summary>
		/// The reference object the current object is drawn through, or null on the page itself.
		/// </summary>
		[ComVisible(true)]
		public ReferenceDiagramObject ContainingReference { get; set; }

		/// <summary>
		/// The page's resource folder name, relative to the page.
		/// </summary>
		[ComVisible(true)]
		public string ResourcePath { get; set; }

		[ComVisible(true)]
		public string FullResourcePath { get; set; }

		[ComVisible(true)]
		public bool RichTextAsImage { get; set; }

		/// <summary>
		/// The script id of CurrentObject in ContainingReference, made on first use.
		/// </summary>
		[ComVisible(true)]
		public string CurrentScriptObjectId
		{
			[ComVisible(true)]
			get
			{
				string key = GetKey(ContainingReference, CurrentObject);
				if (!_IdTable.Contains(key))
					_IdTable[key] = "u" + _IdCounter++;
				return (string)_IdTable[key];
			}
		}

		/// <summary>
		/// Looks up an id made by CurrentScriptObjectId; null for an object never drawn.
		/// </summary>
		[ComVisible(true)]
		public string GetScriptObjectId(ReferenceDiagramObject containingReference, DiagramObject obj)
		{
			return (string)_IdTable[GetKey(containingReference, obj)];
		}

		private static string GetKey(ReferenceDiagramObject containingReference, DiagramObject obj)
		{
			return (containingReference == null ? "" : containingReference.UniqueIdentifier.ToString()) + "/" + obj.UniqueIdentifier;
		}
	}
}
