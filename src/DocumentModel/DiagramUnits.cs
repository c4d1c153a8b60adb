namespace Quaratia.DocumentModel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Measurement units of a document. Saved by name through DiagramUnitsFunctions.
    /// </summary>
    public enum DiagramUnits
    {
        [ComVisible(true)]
        Inches = 0,

        [ComVisible(true)]
        Pixels = 1,

        [ComVisible(true)]
        Centimeters = 2
    }
}
