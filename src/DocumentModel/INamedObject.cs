namespace Quaratia.DocumentModel
{
    /// <summary>
    /// An object the user gives a name to (a page, a panel state, a dynamic panel).
    /// </summary>
    public interface INamedObject
    {
    }
}
