namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Edit kinds for the site tree map; SetDiagramType is the only one.
    /// </summary>
    internal enum SiteTreeMapEditType 
    {
        /// <summary>
        /// New diagram type.
        /// </summary>
        [ComVisible(true)]
        SetDiagramType = 0
    }
}
