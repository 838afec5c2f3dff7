/*
 * Base for streams that can only be read from start to end. Subclasses supply Read; the capability
 * flags allow reading only, and seeking, length, position and writing all throw
 * NotSupportedException.
 */
using System;
using System.IO;


namespace Obrotro.DeliveryServices.Clients.AuthManager.SdkInternal
{
    abstract class ForwardReadOnlyStream : Stream
    {
        /// <summary>
        /// AMHttpResponseDataStream implements this by pulling the next chunk from the native body.
        /// </summary>
        public override abstract int Read(byte[] buffer, int offset, int count);

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanTimeout
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Consumers must read until Read returns 0, as Length is unavailable.
        /// </summary>
        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A no-op, since nothing can be written that would need flushing.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
