namespace Quaratia.DocumentModel.Saving
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// An action to be taken against a team project package.
    /// </summary>
    public enum TeamPackageAction
    {
        /// <summary>
        /// Explicit values 0 to 4; Added is 0, the default.
        /// </summary>
        [ComVisible(true)]
        Added = 0,
	    
        [ComVisible(true)]
        Removed = 1,
        
        [ComVisible(true)]
        Moved = 2,

        [ComVisible(true)]
        Rename = 3,

        [ComVisible(true)]
        StatusChanged = 4
    }
}
