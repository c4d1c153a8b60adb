namespace Quaratia.Platform.Controls
{
    /// <summary>
    /// The values are those of the platform's message box buttons, which this type is cast to.
    /// SaveDiscardCancel has no platform counterpart and is shown as yes, no and cancel.
    /// </summary>
    internal enum AxMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
        SaveDiscardCancel = 5
    }
}
