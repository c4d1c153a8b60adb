using System.IO;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// A stored block of bytes, such as an image or an embedded document.
	/// </summary>
	internal class BinaryData : Saveable
	{
		private Stream _Data;

		public BinaryData(Stream data, DocumentPersistenceContext ctx) : base(ctx)
		{
			_Data = data;
		}

		[ComVisible(true)]
		public Stream Data
		{
			[ComVisible(true)]
			get { return _Data; }
		}
	}
}
