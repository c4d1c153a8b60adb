using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// A selectable list entry holding either a plain string or a PropertyName, together with a
	/// selected flag.
	/// </summary>
	internal class SelectObject : PersistableObject
	{
		private object _SelObject;
		private bool _Selected;

		public SelectObject(PersistableDocument doc, object obj, bool select)
			: base(doc)
		{
			_SelObject = obj;
			_Selected = select;
		}

		public SelectObject(PersistableDocument doc, Guid id)
			: base(doc, id)
		{
		}

		[ComVisible(true)]
		public object Object
		{
			get { return _SelObject; }
		}

		/// <summary>
		/// The string, or the name of the PropertyName.
		/// </summary>
		[ComVisible(true)]
		public string TextValue
		{
			get
			{
				string sVal = _SelObject as string;
				if (sVal == null)
					sVal = ((PropertyName)_SelObject).Name;
				return sVal;
			}
			set { _SelObject = value; }
		}

		[ComVisible(true)]
		public bool Selected
		{
			get { return _Selected; }
			set { _Selected = value; }
		}

		/// <summary>
		/// A copy in newDoc with the same value and flag; a PropertyName value is shared.
		/// </summary>
		[ComVisible(true)]
		public SelectObject Copy(PersistableDocument newDoc)
		{
			return (SelectObject)CopyToDocument(newDoc);
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:SelectObject"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			// A PropertyName is saved as a reference so it loads back as the same instance;
			// anything else is saved as its text.
			if (_SelObject is PropertyName)
				AssociatedContext.SaveEntry("object", new ObjectReference((PropertyName)_SelObject, AssociatedContext.DocumentContext));
			else
				AssociatedContext.SaveEntry("object", new Scalar(_SelObject.ToString(), AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("selected", new Scalar(_Selected.ToString(), AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_Selected = !((Scalar)AssociatedContext.GetEntry("selected")).Value.Equals("False");
			Saveable obj = AssociatedContext.GetEntry("object");
			if (obj is ObjectReference)
				_SelObject = ((ObjectReference)obj).ReferredObject;
			else
				_SelObject = ((Scalar)obj).Value;
		}
	}
}
