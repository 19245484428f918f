using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;

namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    /// The body of an upload made of several files sent one after another (HttpFileAccess.Upload),
    /// written from its caller: Length is their total size and Position how much of it has been
    /// sent, for the progress. The streams stay the caller's to close.
    /// </summary>
    internal sealed class MultiStreamContent : HttpContent
    {
        private readonly List<Stream> streams;
        private long position;

        public MultiStreamContent(IEnumerable<Stream> streams)
        {
            this.streams = streams.ToList();
            this.Length = this.streams.Sum(s => s.Length);
        }

        /// <summary>Total bytes of all the streams.</summary>
        public long Length { get; private set; }

        /// <summary>Bytes sent so far.</summary>
        public long Position
        {
            get { return Interlocked.Read(ref this.position); }
        }

        protected override async System.Threading.Tasks.Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[81920];
            foreach (var source in this.streams)
            {
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);
                    Interlocked.Add(ref this.position, read);
                }
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = this.Length;
            return true;
        }
    }
}
