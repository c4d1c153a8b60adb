namespace Quaratia.DocumentModel.SpecGen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kind of an item in the specification's page content order. Saved as an int under "content-list".
    /// </summary>
    public enum ContentType
    {
        [ComVisible(true)]
        ColumnBreak = 0,

        [ComVisible(true)]
        PageNote = 1,

        [ComVisible(true)]
        PageInteractions = 2,

        [ComVisible(true)]
        Screenshot = 3,

        [ComVisible(true)]
        WidgetTable = 4,

        [ComVisible(true)]
        MasterList = 5,

        [ComVisible(true)]
        MasterUsage = 6
    }
}
