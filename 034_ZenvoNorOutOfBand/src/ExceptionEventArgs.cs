using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>The error that ended a SOL session's worker thread.</summary>
    public class ExceptionEventArgs : EventArgs
    {
        public Exception OccuredException { get; private set; }

        public ExceptionEventArgs(Exception occuredException)
        {
            this.OccuredException = occuredException;
        }
    }
}
