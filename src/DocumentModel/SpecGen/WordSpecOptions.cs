using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.SpecGen
{
	/// <summary>
	/// Spec options saved under the Word type name; they load and save as SpecOptions do.
	/// </summary>
	[Serializable]
	public class WordSpecOptions : SpecOptions
	{
		/// <summary>
		/// Instantiates a WordSpecOptions object to be loaded.
		/// </summary>
		/// <param name="owner">The owning package object.</param>
		/// <param name="id">The unique identifier for this object.</param>
		public WordSpecOptions(PackageObject owner, Guid id)
			: base(owner, id)
		{
		}

		[ComVisible(true)]
		public override String TypeName
		{
			[ComVisible(true)]
			get { return "Quaratia:SpecGen:WordSpecOptions"; }
		}
	}
}
