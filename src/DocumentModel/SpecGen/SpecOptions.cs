using System;
using System.Runtime.InteropServices;
using Quaratia.DocumentModel.Saving;

namespace Quaratia.DocumentModel.SpecGen
{
	/// <summary>
	/// Spec generator options of a Word 2007 specification: the general options plus the path of
	/// the .docx file to write.
	/// </summary>
	[Serializable]
	public class SpecOptions : GeneratorSpecOptions
	{
		/// <summary>
		/// Instantiates a SpecOptions object with the default options and no output path.
		/// </summary>
		/// <param name="owner">The owning package object.</param>
		public SpecOptions(PackageObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Instantiates a SpecOptions object to be loaded.
		/// </summary>
		/// <param name="owner">The owning package object.</param>
		/// <param name="id">The unique identifier for this object.</param>
		public SpecOptions(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		private string _OutputDocxFilePath = "";
		[ComVisible(true)]
		public string OutputDocxFilePath
		{
			[ComVisible(true)]
			get { return _OutputDocxFilePath; }
			[ComVisible(true)]
			set { _OutputDocxFilePath = value; }
		}

		[ComVisible(true)]
		public override String TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:SpecGen:SpecOptions"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			AssociatedContext.SaveEntry("output-docx-file-path", new Scalar(_OutputDocxFilePath));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			_OutputDocxFilePath = (String)((Scalar)AssociatedContext.GetEntry("output-docx-file-path")).Value;
		}
	}
}
