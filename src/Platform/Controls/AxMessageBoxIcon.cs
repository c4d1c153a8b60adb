namespace Quaratia.Platform.Controls
{
    /// <summary>
    /// The values are those of the platform's message box images, which this type is cast to.
    /// </summary>
    internal enum AxMessageBoxIcon
    {
        None = 0,
        Error = 16,
        Question = 32,
        Warning = 48,
        Information = 64
    }
}
