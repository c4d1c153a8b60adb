using System.IO;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Saving.Packaging
{
    /// <summary>
    /// Abstract Stream that compares each written span against the bytes at the same position in
    /// StreamBase and latches SeenChanges once any difference or shortfall appears; written data
    /// itself is never stored here.
    /// </summary>
    public abstract class DiffingStream : Stream
    {
        private Stream _StreamBase;
        // the stream we need to compare everything too
        [ComVisible(true)]
        public Stream StreamBase
        {
            [ComVisible(true)]
            get { return _StreamBase; }
            [ComVisible(true)]
            set { _StreamBase = value; }
        }

        private bool _SeenChanges = false;
        ///<summary>keeps track if this stream has seen changes since StreamBase was assigned</summary>
        [ComVisible(true)]
        public bool SeenChanges
        {
            [ComVisible(true)]
            get { return _SeenChanges; }
        }

        [ComVisible(true)]
        public override void Write(byte[] buffer, int offset, int count)
        {
            // check this if this stream has seed changes already, or if there is a Base Stream to compare to
            // if not, don't do the comparison
            if (!SeenChanges && StreamBase != null)
            {
                // get copy of the buffer
                var bufferCopy = new byte[buffer.Length];
                // The base is read into the same offset of a same-sized scratch array, so index i
                // in both arrays refers to the same stream position.
                var gotData = StreamBase.Read(bufferCopy, offset, count);

                // do this first so that we can catch if the stream is too small
                if (gotData != count)
                {
                    // A short read means the new content runs past the end of the base, which
                    // counts as a change.
                    _SeenChanges = true;
                    return;
                }

                // begin compare
                for (var i = offset; i < offset + count; i++)
                {
                    // check to see if we need to set flag for the class
                    if (buffer[i] != bufferCopy[i])
                    {
                        // The flag is latched and never reset here, so every later Write skips the
                        // comparison and leaves the base position where it stopped.
                        _SeenChanges = true;
                        return;
                    }
                }
            }
        }

        [ComVisible(true)]
        public override int Read(byte[] buffer, int offset, int count)
        {
            // check this if this stream has seed changes already, or if there is a Base Stream to compare to
            // if not, don't do the comparison
            if (!SeenChanges && StreamBase != null)
            {
                // get copy of the buffer
                var bufferCopy = new byte[buffer.Length];
                // Read consumes from the base and compares it with whatever the caller's buffer
                // already holds.
                var gotData = StreamBase.Read(bufferCopy, offset, count);

                // do this first so that we can catch if the stream is too small
                if (gotData != count)
                {
                    _SeenChanges = true;
                    return gotData;
                }

                // begin compare
                for (var i = offset; i < offset + count; i++)
                {
                    // check to see if we need to set flag for the class
                    if (buffer[i] != bufferCopy[i])
                    {
                        _SeenChanges = true;
                        return gotData;
                    }
                }
            }

            // we don't need to make a comparison
            return count;
        }

        [ComVisible(true)]
        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!SeenChanges && StreamBase != null)
            {
                // While still comparing, seeking moves the base so later comparisons line up with
                // the new position.
                return StreamBase.Seek(offset, origin);
            }

            // Without an active base, the requested offset is returned regardless of origin.
            return offset;
        }

        [ComVisible(true)]
        public override void Close()
        {
            // close stream if it's set
            if (StreamBase != null)
            {
                // Closing this stream also closes the base stream it was compared with.
                StreamBase.Close();
            }

            base.Close();
        }
    }
}
