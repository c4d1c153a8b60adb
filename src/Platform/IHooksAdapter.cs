namespace Quaratia.Platform
{
    /// <summary>
    /// The platform's native input hooks. No member is used yet.
    /// </summary>
    internal interface IHooksAdapter
    {
    }
}
