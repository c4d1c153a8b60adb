namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Data type of an annotation field. Saved by name through DocumentDataTypeFunctions.
    /// </summary>
    public enum DocumentDataType
    {
        [ComVisible(true)]
        Text = 0,

        [ComVisible(true)]
        Number = 1,

        [ComVisible(true)]
        Date = 2,

        [ComVisible(true)]
        SelectList = 3,

        [ComVisible(true)]
        Hyperlink = 4,

        [ComVisible(true)]
        Workflow = 5
    }
}
