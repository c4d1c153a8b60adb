using System.IO;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving
{
    /// <summary>
    /// A stream of bytes saved as it is.
    /// </summary>
    public class BinaryData : Saveable
    {
        public BinaryData(Stream data)
        {
            Data = data;
        }

        [ComVisible(true)]
        public Stream Data { [ComVisible(true)] get; private set; }
    }
}
