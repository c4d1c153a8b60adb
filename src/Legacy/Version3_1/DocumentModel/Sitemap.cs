using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The 3.1 site map: a tree whose nodes each stand for a page. A node below the root gets a
	/// new page the first time its page is asked for; the root has none.
	/// </summary>
	internal class Sitemap : TreeMap
	{
		public Sitemap(PersistableDocument doc) : base(doc) { }
		public Sitemap(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:Sitemap"; }
		}

		[ComVisible(true)]
		public Page GetPage(Node node)
		{
			Page page = (Page)GetObjectFromNode(node);
			if (page == null && node != Tree)
			{
				page = new Page(ContainingDocument);
				AssignObjectToNode(node, page);
			}
			return page;
		}

		/// <summary>
		/// Gives a node that has no page yet the page p.
		/// </summary>
		[ComVisible(true)]
		public void SetPage(Node node, Page p)
		{
			AssignObjectToNode(node, p);
		}

		[ComVisible(true)]
		public Page GetPageByPageFragmentIdentifier(Guid id)
		{
			foreach (Node n in Tree.All)
			{
				Page p = (Page)GetObjectFromNode(n);
				if (p != null && p.PageFragmentIdentifier == id)
					return p;
			}
			return null;
		}

		[ComVisible(true)]
		public bool PageExists(string name)
		{
			foreach (Node n in Tree.All)
			{
				Page p = (Page)GetObjectFromNode(n);
				if (p != null && p.Name == name)
					return true;
			}
			return false;
		}

		/// <summary>
		/// format with the first number from 1 that names no page yet.
		/// </summary>
		[ComVisible(true)]
		public string GetUniqueUnusedName(string format)
		{
			int i = 1;
			while (PageExists(string.Format(format, i)))
				i++;
			return string.Format(format, i);
		}

		protected override Saveable GetSaveable(object data, DocumentPersistenceContext docCtx)
		{
			return new ObjectReference((PersistableObject)data, docCtx);
		}

		protected override object LoadSaveable(Saveable savedData)
		{
			return ((ObjectReference)savedData).ReferredObject;
		}
	}
}
