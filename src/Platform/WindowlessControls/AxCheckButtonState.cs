namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Unselected is zero, so a new check button starts unselected.
    /// </summary>
    internal enum AxCheckButtonState
    {
        Unselected,
        Selected,
        Undetermined
    }
}
