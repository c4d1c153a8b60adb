/*
 * Adds to a master's package record the way the master is placed on pages, saved as the integer
 * "master-mode" after the base package entries.
 */
using System;
using System.Runtime.InteropServices;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The package of a master, with the way the master is placed on pages.
	/// </summary>
	internal class MasterPackageInfo : PackageInfo
	{
		/// <summary>
		/// New masters start as normal objects placed on the page.
		/// </summary>
		private MasterMode _Mode = MasterMode.Normal;

		public MasterPackageInfo(PersistableDocument doc) : base(doc) { }
		public MasterPackageInfo(PersistableDocument doc, Guid id) : base(doc, id) { }

		[ComVisible(true)]
		public MasterMode Mode
		{
			get { return _Mode; }
			set { _Mode = value; }
		}

		[ComVisible(true)]
		public override string TypeName
		{
			get { return "Quaratia:MasterPackageInfo"; }
		}

		[ComVisible(true)]
		public override void CommitObjectData()
		{
			base.CommitObjectData();
			AssociatedContext.SaveEntry("master-mode", new Scalar((int)_Mode, AssociatedContext.DocumentContext));
		}

		[ComVisible(true)]
		public override void LoadObjectData()
		{
			base.LoadObjectData();
			// The stored scalar is read as an int, then cast to MasterMode; a number other than 0
			// or 1 still casts, giving an unnamed mode.
			_Mode = (MasterMode)(int)((Scalar)AssociatedContext.GetEntry("master-mode")).Value;
		}
	}
}
