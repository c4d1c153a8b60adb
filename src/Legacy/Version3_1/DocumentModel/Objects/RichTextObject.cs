using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using Quaratia.Legacy.Version3_1.Editors;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// A text object whose text is kept as RTF, saved under "rtf".
	/// </summary>
	internal abstract class RichTextObject : TextObject
	{
		private string _Rtf = "";

		protected RichTextObject(PersistableDocument doc) : base(doc) { }
		protected RichTextObject(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public string Rtf
		{
			get { return _Rtf; }
			set { _Rtf = value; }
		}

		/// <summary>
		/// The plain text of the RTF. Setting it replaces the text and keeps the formatting the
		/// text starts with.
		/// </summary>
		[ComVisible(true)]
		public string Text
		{
			get
			{
				EnhancedRichTextBox box = new EnhancedRichTextBox();
				if (_Rtf.Length > 0)
					box.Rtf = _Rtf;
				string text = box.Text;
				box.Dispose();
				return text;
			}
			set
			{
				EnhancedRichTextBox box = new EnhancedRichTextBox();
				if (_Rtf.Length > 0)
					box.Rtf = _Rtf;
				box.Text = value;
				_Rtf = box.Rtf;
				box.Dispose();
			}
		}

		[ComVisible(true)]
		public override DiagramObject Copy(PersistableDocument newDoc)
		{
			RichTextObject copy = (RichTextObject)base.Copy(newDoc);
			copy._Rtf = _Rtf;
			return copy;
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			AssociatedContext.SaveEntry("rtf", new Scalar(_Rtf, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			_Rtf = (string)((Scalar)AssociatedContext.GetEntry("rtf")).Value;
		}
	}
}
