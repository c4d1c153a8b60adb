namespace Quaratia.Platform.Storage.RevisionTracking
{
    /// <summary>
    /// Revision names that providers understand besides revision numbers.
    /// </summary>
    public static class RevisionTag
    {
        /// <summary>
        /// The latest revision in the repository.
        /// </summary>
        public const string Head = "HEAD";
    }
}
