using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ZenvoNor
{
    /// <summary>
    /// Provides utility methods for streams.
    /// </summary>
    public class StreamUtility
    {
        /// <summary>
        /// Represents the method that handles before processing started of streams.
        /// </summary>
        public event Action OnProcessStarted = () => { };

        /// <summary>
        /// Represents the method that handles progress timeing of streams.
        /// </summary>
        public event Action<int> OnProgressChanged = i => { };

        /// <summary>
        /// Represents the method that handles after successful processing of streams.
        /// </summary>
        public event Action OnProcessSuccessed = () => { };

        /// <summary>
        /// Represents the method that handles after failed processing of streams.
        /// </summary>
        public event Action<Exception> OnProcessFailed = e => { };

        /// <summary>
        /// Represents the method that handles after finishing processing of streams.
        /// </summary>
        public event Action OnProcessCompleted = () => { };

        /// <summary>
        /// Represents the method that handles periodic reporting of streams.
        /// </summary>
        public event Action<int> OnReportProgress = i => { };

        /// <summary>
        /// Represents the method that handles checking cancel operation.
        /// </summary>
        public event Action ThrowIfCanceled = () => { };

        /// <summary>
        /// Gets a target streams.
        /// </summary>
        public IEnumerable<Stream> Target       { get; private set; }

        /// <summary>
        /// Gets a the size of acquisition range. If Zero, copy to end of stream.
        /// </summary>
        public long Size                        { get; private set; }

        /// <summary>
        /// Gets a second of report processed percentage.
        /// </summary>
        public int ReportSecond                 { get; private set; }

        /// <summary>
        /// Initialize a <see cref="StreamUtility"/> instance.
        /// </summary>
        /// <param name="target">A target streams</param>
        /// <param name="reportSecond">second of report processed percentage</param>
        internal StreamUtility(IEnumerable<Stream> target, int reportSecond)
        {
            this.Target         = target;
            this.ReportSecond   = reportSecond;
        }

        /// <summary>
        /// Initializes a <see cref="StreamUtility"/> instance.
        /// </summary>
        /// <param name="target">A target streams</param>
        /// <param name="size">The size of acquisition range</param>
        /// <param name="reportSecond">second of report processed percentage</param>
        public StreamUtility(IEnumerable<Stream> target, long size, int reportSecond) :
            this(target, reportSecond)
        {
            this.Size           = size;
        }

        /// <summary>
        /// Initializes a <see cref="StreamUtility"/> instance.
        /// </summary>
        /// <param name="target">A target streams</param>
        /// <param name="reportSecond">second of report processed percentage</param>
        public StreamUtility(IEnumerable<FileStream> target, int reportSecond) :
            this((IEnumerable<Stream>)target, reportSecond)
        {
            // calculate sum size
            this.Size           = target.Select(f => f.Length).Aggregate((a, b) => a + b);
        }

        /// <summary>
        /// Initializes a <see cref="StreamUtility"/> instance.
        /// </summary>
        /// <param name="target">A target stream</param>
        /// <param name="size">The size of acquisition range</param>
        /// <param name="reportSecond">second of report processed percentage</param>
        public StreamUtility(Stream target, long size, int reportSecond) :
            this(new Stream[] { target }, size, reportSecond)
        {
        }

        /// <summary>
        /// Initializes a <see cref="StreamUtility"/> instance.
        /// </summary>
        /// <param name="target">A target stream</param>
        /// <param name="reportSecond">second of report processed percentage</param>
        public StreamUtility(FileStream target, int reportSecond) :
            this(target, target.Length, reportSecond)
        {
        }

        #region ### PUBLIC ###
        /// <summary>
        /// Reads and copies the target streams as text to the stream.
        /// </summary>
        /// <param name="destination">The destination stream</param>
        /// <param name="bufferSize">The size of the buffer</param>
        /// <returns>The size of copied data</returns>
        public long CopyTo(Stream destination, int bufferSize)
        {
            // Running total shared across all sources, so each source continues the count where
            // the previous one stopped.
            long copiedSize = 0;

            // Disposing the writer also closes the destination stream; each reader likewise closes
            // its source when that source is done.
            using (var writer = new StreamWriter(destination, System.Text.Encoding.ASCII, bufferSize))
            foreach(var source in Target)
                using (var reader = new StreamReader(source, System.Text.Encoding.ASCII, false, bufferSize))
                    copiedSize = ProcessWithEvent(() => Copy(reader, writer, bufferSize, copiedSize));

            return copiedSize;
        }

        /// <summary>
        /// Reads and copies the target streams as bytes to the stream.
        /// </summary>
        /// <param name="destination">The destination stream</param>
        /// <param name="bufferSize">The size of the buffer</param>
        /// <returns>The size of copied data</returns>
        public long CopyByteTo(Stream destination, int bufferSize)
        {
            long copiedSize = 0;

            // Same ownership as the text copy: destination and every source are closed on return.
            using (var writer = new BinaryWriter(destination, System.Text.Encoding.ASCII))
            foreach(var source in Target)
                using (var reader = new BinaryReader(source, System.Text.Encoding.ASCII))
                    copiedSize = ProcessWithEvent(() => Copy(reader, writer, bufferSize, copiedSize));

            return copiedSize;
        }
        #endregion
        #region ### PRIVATE ###
        /// <summary>
        /// Process reading or wirting with event handlers.
        /// </summary>
        /// <param name="copyMethod">The mothod of copy</param>
        /// <returns>The size of copied data</returns>
        private long ProcessWithEvent(Func<long> copyMethod)
        {
            // Started, then Successed or Failed, then always Completed; runs once per source, not
            // once per call.
            OnProcessStarted();

            try
            {
                var result = copyMethod();
                OnProcessSuccessed();
                return result;
            }
            catch (Exception e)
            {
                OnProcessFailed(e);
                // Rethrows after notifying, so later sources are not copied.
                throw;
            }
            finally
            {
                OnProcessCompleted();
            }
        }

        /// <summary>
        /// Reads and copies text to the writer.
        /// </summary>
        /// <param name="source">The source reader</param>
        /// <param name="destination">The destination writer</param>
        /// <param name="bufferSize">The size of the buffer</param>
        /// <param name="copiedSize">The size already copied</param>
        /// <returns>The size of copied data</returns>
        private long Copy(StreamReader source, StreamWriter destination, int bufferSize, long copiedSize) =>
            CopyLoop<char>(buffer =>
            {
                // ReadBlock fills the buffer unless the source ends, so 0 means end of stream.
                var length = source.ReadBlock(buffer, 0, buffer.Length);
                if (length == 0)
                    return 0;

                destination.Write(buffer, 0, length);
                // Clearing is not needed for correctness, since only the first length items are
                // written.
                Array.Clear(buffer, 0, buffer.Length);
                return length;
            }, bufferSize, copiedSize);

        /// <summary>
        /// Reads and copies bytes to the writer.
        /// </summary>
        /// <param name="source">The source reader</param>
        /// <param name="destination">The destination writer</param>
        /// <param name="bufferSize">The size of the buffer</param>
        /// <param name="copiedSize">The size already copied</param>
        /// <returns>The size of copied data</returns>
        private long Copy(BinaryReader source, BinaryWriter destination, int bufferSize, long copiedSize) =>
            CopyLoop<byte>(buffer =>
            {
                // Read may return fewer bytes than requested before the end; only 0 ends the copy.
                var length = source.Read(buffer, 0, buffer.Length);
                if (length == 0)
                    return 0;

                destination.Write(buffer, 0, length);
                Array.Clear(buffer, 0, buffer.Length);
                return length;
            }, bufferSize, copiedSize);

        /// <summary>
        /// Repeats copying until the size is reached or the source ends.
        /// </summary>
        /// <param name="copy">The method of copying one buffer</param>
        /// <param name="bufferSize">The size of the buffer</param>
        /// <param name="copiedSize">The size already copied</param>
        /// <returns>The size of copied data</returns>
        private long CopyLoop<T>(Func<T[], int> copy, int bufferSize, long copiedSize)
        {
            var buffer      = new T[bufferSize];
            var nowValue    = 0;
            var reportedTime= DateTime.UtcNow;

            // Size 0 means copy until the source ends. Otherwise the last read is shortened so the
            // copy stops at Size.
            while (copiedSize < Size || Size == 0)
            {
                // Cancellation is checked before each buffer; the handler is expected to throw to
                // stop.
                ThrowIfCanceled();
                if (Size != 0 && Size - copiedSize < buffer.Length)
                    buffer = new T[(int)(Size - copiedSize)];
                var length = copy(buffer);
                if (length == 0)
                    break;

                copiedSize += length;

                nowValue = UpdateProgress(nowValue, copiedSize, ref reportedTime);
                ReportProgress(nowValue, ref reportedTime);

            }
            return copiedSize;
        }

        /// <summary>
        /// Update progress and return progress rate.
        /// </summary>
        /// <param name="nowValue">The number of processed</param>
        /// <param name="copiedSize">The number of copied value</param>
        /// <returns>The number of prepared</returns>
        private int UpdateProgress(int nowValue, long copiedSize, ref DateTime reportedTime)
        {
            // Percent of Size copied. Example: Size 250 with 150 copied reports 60. Size 0 has no
            // known end, so it reports 0.
            var preparedValue = Size > 0 ? (int)(copiedSize * 100 / Size) : 0;

            if (preparedValue != nowValue)
            {
                OnProgressChanged(preparedValue);
                // A progress change resets the report timer, so periodic reports only fire after
                // ReportSecond seconds with no change.
                reportedTime = DateTime.UtcNow;
            }

            return preparedValue;
        }

        /// <summary>
        /// Report processed rate value in 'ReportSecond' interval.
        /// </summary>
        /// <param name="rate">The number of reported</param>
        private void ReportProgress(int rate, ref DateTime reportedTime)
        {
            // if default or zero, skip
            if (ReportSecond <= 0)
                return;

            // True once more than ReportSecond seconds have passed since the last change or
            // report.
            var isOverInterval = (DateTime.UtcNow - reportedTime.AddSeconds(ReportSecond)).TotalSeconds > 0;
            if (isOverInterval)
            {
                OnReportProgress(rate);
                reportedTime = DateTime.UtcNow;
            }
        }
        #endregion
    }
}
