namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kind of design document. Saved as an int under "document-type"; files older than the entry keep Unknown, which DocumentType reports as Standard.
    /// </summary>
    public enum DesignDocumentType
    {
        [ComVisible(true)]
        Unknown = 0,

        [ComVisible(true)]
        Standard = 1,

        [ComVisible(true)]
        WidgetLibrary = 2
    }
}
