namespace Quaratia.Platform
{
    /// <summary>
    /// An object that wraps a platform-specific instance.
    /// </summary>
    public interface IPlatformObject
    {
        object NativeObject { get; }
    }
}
