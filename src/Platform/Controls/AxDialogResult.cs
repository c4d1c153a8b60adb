namespace Quaratia.Platform.Controls
{
    /// <summary>
    /// The values are those of the platform's dialog and message box results, which are cast
    /// straight to this type.
    /// </summary>
    internal enum AxDialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
