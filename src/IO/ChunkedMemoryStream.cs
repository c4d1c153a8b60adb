using System.IO;

namespace Quaratia.IO
{
    /// <summary>
    /// The in-memory stream the platform hands out for large data (images, documents).
    /// </summary>
    public class ChunkedMemoryStream : MemoryStream
    {
    }
}
