namespace Quaratia.DocumentModel
{
    /// <summary>
    /// A design document whose packages the team controller's status messages name "global".
    /// </summary>
    public class GlobalDocument : DesignDocument
    {
    }
}
