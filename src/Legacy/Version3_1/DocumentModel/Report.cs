using System;
using System.Collections;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The 3.1 specification settings: where the report goes, how many documents it is split into,
	/// and the annotation fields listed in its element tables.
	/// </summary>
	internal class Report : PersistableObject
	{
		private string _ReportPath = "";
		private int _NumberDocs = 1;
		private ArrayList _ElementTableFields = new ArrayList();

		public Report(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public string ReportPath
		{
			get { return _ReportPath; }
		}

		[ComVisible(true)]
		public int NumberDocs
		{
			get { return _NumberDocs; }
		}

		/// <summary>
		/// The SelectObjects of the element table as loaded, not matched against the document's
		/// current fields.
		/// </summary>
		[ComVisible(true)]
		public ArrayList ElementTableFieldsNoInitialize
		{
			get { return _ElementTableFields; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:Report"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("report-path", new Scalar(_ReportPath, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("number-docs", new Scalar(_NumberDocs, AssociatedContext.DocumentContext));
			OrderedList fields = new OrderedList(AssociatedContext.DocumentContext);
			AssociatedContext.SaveEntry("element-table-fields", fields);
			foreach (SelectObject so in _ElementTableFields)
				fields.SaveEntry(new ObjectReference(so, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_ReportPath = (string)((Scalar)AssociatedContext.GetEntry("report-path")).Value;
			_NumberDocs = (int)((Scalar)AssociatedContext.GetEntry("number-docs")).Value;
			OrderedList fields = (OrderedList)AssociatedContext.GetEntry("element-table-fields");
			foreach (ObjectReference or in fields.Entries)
				_ElementTableFields.Add((SelectObject)or.ReferredObject);
		}
	}
}
