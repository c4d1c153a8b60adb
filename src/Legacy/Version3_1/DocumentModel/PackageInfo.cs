using System;
using System.IO;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// One package of the converted document: the page, master or generator configuration it
	/// holds (saved as "package-id", a reference the current model reads as the package's id),
	/// its name and a preview image.
	/// </summary>
	internal class PackageInfo : PersistableObject
	{
		private PersistableObject _Package;
		private string _PackageName = "";
		private Stream _Preview;

		public PackageInfo(PersistableDocument doc) : base(doc) { }
		public PackageInfo(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public PersistableObject Package
		{
			get { return _Package; }
			set { _Package = value; }
		}

		[ComVisible(true)]
		public string PackageName
		{
			get { return _PackageName; }
			set { _PackageName = value; }
		}

		[ComVisible(true)]
		public Stream Preview
		{
			get { return _Preview; }
			set { _Preview = value; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:PackageInfo"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			AssociatedContext.SaveEntry("package-id", new ObjectReference(_Package, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("package-name", new Scalar(_PackageName, AssociatedContext.DocumentContext));
			AssociatedContext.SaveEntry("preview", new BinaryData(_Preview, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			_Package = ((ObjectReference)AssociatedContext.GetEntry("package-id")).ReferredObject;
			_PackageName = (string)((Scalar)AssociatedContext.GetEntry("package-name")).Value;
			_Preview = ((BinaryData)AssociatedContext.GetEntry("preview")).Data;
		}
	}
}
