/*
 * Wraps an already opened FileStream and passes every read, write, seek, flush and property query
 * straight to it. It also keeps counts shared by all instances: how many wrappers are open now,
 * how many were ever created, and a per-file tally keyed by the FileStream's Name. The constructor
 * raises all three counts. Close lowers the open count and the file's tally once, however often it
 * is called.
 */
using System.IO;
using Quaratia.Linq.Collections;

namespace Quaratia.Platform.Win32.Storage
{
    class AxStream : Stream
    {
        /// <summary>
        /// Shared by every instance. The constructor adds one for a file name and the first Close
        /// subtracts one, so the value tracks open wrappers on that file.
        /// </summary>
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public static readonly TypedHashtable<string, int> _FileNameToCount = new TypedHashtable<string,int>();

        private FileStream Stream { get; set; }

        public AxStream(FileStream stream)
        {
            this.Stream = stream;

            // Number of wrappers created and not yet closed, across all instances.
            _StreamsOpen++;
            // Total wrappers ever created. Close never lowers it.
            _StreamsOpened++;
            _FileNameToCount[stream.Name]++;
        }

        static int _StreamsOpen;
        static int _StreamsOpened;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public bool _HasBeenClosed;
        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Close()
        {
            if (!_HasBeenClosed)
            {
                // The inner stream is closed before the counters change. Its Name is still
                // readable afterwards, so the tally below finds the same key the constructor used.
                this.Stream.Close();

                _StreamsOpen--;
                _FileNameToCount[Stream.Name]--;
                _HasBeenClosed = true;
            }
            return;
        }




        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Flush()
        {
            Stream.Flush();
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override long Seek(long offset, SeekOrigin origin)
        {
            return Stream.Seek(offset, origin);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void SetLength(long value)
        {
            Stream.SetLength(value);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override int Read(byte[] buffer, int offset, int count)
        {
            return Stream.Read(buffer, offset, count);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override void Write(byte[] buffer, int offset, int count)
        {
            Stream.Write(buffer, offset, count);
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool CanRead
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Stream.CanRead; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool CanSeek
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Stream.CanSeek; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override bool CanWrite
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Stream.CanWrite; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override long Length
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get { return Stream.Length; }
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public override long Position
        {
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            get
            {
                return Stream.Position;
            }
            [System.Runtime.InteropServices.ComVisibleAttribute(true)]
            set
            {
                Stream.Position = value;
            }
        }
    }
}
