using System;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Runs a provider operation for a part: the part's cancel is checked first, the operation's
    /// messages go to the part's status description, its progress moves the part's progress
    /// (one share of TotalOperationCount each, CompletedOperationCount shares already done), and
    /// a failure or cancel of the operation is thrown to the part.
    /// </summary>
    public class ProviderOperation
    {
        private readonly PartBase caller;
        private readonly bool errorRetry;
        private readonly bool retryWithSSH;
        private readonly int startProgress;

        /// <summary>Number of provider operations the part runs through this object (0: progress is left alone).</summary>
        public int TotalOperationCount { get; set; }

        /// <summary>Number of those operations already completed.</summary>
        public int CompletedOperationCount { get; set; }

        /// <summary>Raised when a running operation reports progress.</summary>
        public event EventHandler ProgressChanged;

        public ProviderOperation(PartBase caller)
            : this(caller, false, false)
        {
        }

        /// <param name="caller">The part that runs the operations.</param>
        /// <param name="errorRetry">Kept as the callers give it.</param>
        /// <param name="retryWithSSH">Kept as the callers give it.</param>
        public ProviderOperation(PartBase caller, bool errorRetry, bool retryWithSSH)
        {
            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }
            this.caller = caller;
            this.errorRetry = errorRetry;
            this.retryWithSSH = retryWithSSH;
            this.startProgress = caller.Progress;
        }

        /// <summary>Runs the operation for the part given at construction and waits for its end.</summary>
        public void InvokeOperation<T>(T operation) where T : IOperation
        {
            InvokeOperation(operation, caller);
        }

        /// <summary>Runs the operation for the given part and waits for its end.</summary>
        public void InvokeOperation<T>(T operation, PartBase part) where T : IOperation
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }
            if (part == null)
            {
                part = caller;
            }
            if (part.IsCanceled)
            {
                throw new CancelException(Resource.CancelExceptionSimpleType);
            }

            EventHandler<MessageEventArgs> onMessage = delegate(object source, MessageEventArgs args)
            {
                if (args == null || args.Message == null)
                {
                    return;
                }
                if (args.Level == EventHistoryLevel.情報)
                {
                    part.StatusDescription = args.Message;
                    return;
                }
                part.StatusDescriptionWithLevel(source, args);
            };
            EventHandler onProgress = delegate(object source, EventArgs args)
            {
                if (TotalOperationCount > 0)
                {
                    int percentage = Math.Max(0, Math.Min(100, operation.ProgressPercentage));
                    int progress = (CompletedOperationCount * 100 + percentage) / TotalOperationCount;
                    part.Progress = Math.Max(startProgress, Math.Min(100, progress));
                }
                EventHandler handler = ProgressChanged;
                if (handler != null)
                {
                    handler(source, args);
                }
            };

            operation.MessageNotified += onMessage;
            operation.ProgressChanged += onProgress;
            try
            {
                operation.InvokeAsync();
                operation.WaitAsync();
            }
            finally
            {
                operation.MessageNotified -= onMessage;
                operation.ProgressChanged -= onProgress;
            }

            if (operation.Exception != null)
            {
                throw operation.Exception;
            }
            if (operation.Canceled || part.IsCanceled)
            {
                throw new CancelException(Resource.CancelExceptionSimpleType);
            }
        }
    }
}
