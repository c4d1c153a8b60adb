namespace Quaratia.Platform.Drawing
{
    /// <summary>
    /// A drawing state saved by IGraphics.Save, to be handed back to IGraphics.Restore.
    /// </summary>
    public interface IGraphicsState : System.IDisposable
    {
    }
}
