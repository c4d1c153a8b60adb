namespace Quaratia.DocumentModel.SpecGen
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Columns of an annotation table that come from the widget rather than from an annotation field.
    /// </summary>
    public enum AnnotationTableSpecialField
    {
        [ComVisible(true)]
        Footnote = 0,

        [ComVisible(true)]
        Label = 1,

        [ComVisible(true)]
        Interactions = 2,

        [ComVisible(true)]
        WidgetText = 3,

        [ComVisible(true)]
        WidgetTooltip = 4,

        [ComVisible(true)]
        PageMasterId = 5,

        [ComVisible(true)]
        PageMaster = 6,

        [ComVisible(true)]
        PageMasterName = 7,

        [ComVisible(true)]
        PageMasterNumber = 8,

        [ComVisible(true)]
        MasterBehavior = 9,

        [ComVisible(true)]
        ObjectId = 10,

        [ComVisible(true)]
        FootnoteNumber = 11,

        [ComVisible(true)]
        ListOptions = 12
    }
}
