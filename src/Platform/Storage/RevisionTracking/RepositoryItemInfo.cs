namespace Quaratia.Platform.Storage.RevisionTracking
{
	/// <summary>
	/// This class represents Subversion information about a file or
	/// directory in a working copy.
	/// </summary>
	
	public class RepositoryItemInfo
	{
		#region Public getter properties
		/// <summary>
		/// Most recent author of this item
		/// </summary>
		public string LastAuthor { get; set; }
		
		/// <summary>
		/// Conflicted is derived from this value and has no setter of its own.
		/// </summary>
		public RepositoryItemState LocalState { get; set; }

		public RepositoryItemState RepoState { get; set; }
		
		public AxUri LocalUri { get; set; }

		public AxUri RepoUri { get; set; }
		
		/// <summary>
		/// Kept separately from LockInfo.
		/// </summary>
		public bool Locked { get; set; }
		
		public bool Conflicted { get { return LocalState == RepositoryItemState.Conflicted; } }
		
		public AxUri ConflictOldRevUri { get; set; }
		public AxUri ConflictNewRevUri { get; set; }

		public RepositoryItemLock LockInfo { get; set; }
		#endregion

	}
}
