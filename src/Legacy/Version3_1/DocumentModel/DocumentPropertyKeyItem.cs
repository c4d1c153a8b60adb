/*
 * Describes one allowed value of a property key: a name kept in its own PropertyName object, a
 * data type, and select-list text with one entry per line. CommitObjectData writes three named
 * entries, and LoadObjectData reads the same names back with casts, so the keys and kinds must
 * stay in step. The Guid constructor leaves the fields unset, so Name would throw until
 * LoadObjectData has run.
 */
using System;
using System.Collections;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// DocumentPropertyKeyItem represents a possible value that a DocumentPropertyKey may have
	/// </summary>
	internal class DocumentPropertyKeyItem: PersistableObject
	{
		private PropertyName _PropertyName;
		private DocumentDataType _Type;
		
		/// <summary>
		/// Starting empty makes SelectListItems return an empty array rather than fail on Split.
		/// </summary>
		private string _SelectListText="";

		public DocumentPropertyKeyItem(PersistableDocument doc, string name, DocumentDataType type) : base(doc)
		{
			_PropertyName=new PropertyName(doc);
			_PropertyName.Name=name;
			
			_Type=type;
		}

		public DocumentPropertyKeyItem(PersistableDocument doc, Guid id) : base(doc, id)
		{
		}

		#region Properties
		
		[ComVisible(true)]
		public string Name
		{
			get{return _PropertyName.Name;}
		}

		[ComVisible(true)]
		public DocumentDataType Type
		{
			get{return _Type;}
		}

		[ComVisible(true)]
		public PropertyName PropertyName
		{
			get{return _PropertyName;}
		}

		[ComVisible(true)]
		public string[] SelectListItems
		{
			get
			{
				ArrayList finalValues=new ArrayList();
				// Splitting on both characters turns "A\r\nB" into "A", "", "B". The length check
				// below drops the empty pieces, giving {"A","B"}, and blank lines vanish too.
				string[] stringListItems=_SelectListText.Split(new char[]{'\n', '\r'});
				
				foreach (string item in stringListItems)
				{
					if (item.Length > 0)
					{
						finalValues.Add(item);
					}
				}
				return (string[])finalValues.ToArray(typeof(string));
			}
		}

		[ComVisible(true)]
		public string SelectListText
		{
			get{return _SelectListText;}
			set{_SelectListText=value;}
		}

		#endregion
		
		#region PersistableObject
		
		[ComVisible(true)]
		public override string TypeName
		{
			get{return "Quaratia:PropertyKeyItem";}
		}

		[ComVisible(true)]
		public override void CommitObjectData() 
		{
			AssociatedContext.SaveEntry("property-name", new ObjectReference(_PropertyName, this.AssociatedContext.DocumentContext));
			// The type is stored as a string and converted back by GetDocumentDataType on load.
			AssociatedContext.SaveEntry("data-type", new Scalar(DocumentDataTypeFunctions.GetString(_Type), this.AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("select-list", new Scalar(_SelectListText, this.AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			// Each cast assumes the entry was saved as the kind CommitObjectData writes: a
			// reference to a PropertyName, or a Scalar holding a string.
			_PropertyName=(PropertyName)(((ObjectReference)AssociatedContext.GetEntry("property-name")).ReferredObject);
			_Type=DocumentDataTypeFunctions.GetDocumentDataType((string)((Scalar)AssociatedContext.GetEntry("data-type")).Value);
			_SelectListText=(string)((Scalar)AssociatedContext.GetEntry("select-list")).Value;
		}

		#endregion
	}
}
