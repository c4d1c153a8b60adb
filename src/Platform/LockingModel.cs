namespace Quaratia.Platform
{
    /// <summary>
    /// How the platform guards a resource shared between instances.
    /// </summary>
    internal enum LockingModel
    {
        Mutex
    }
}
