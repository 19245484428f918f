using System;
using ZenvoNor.Model;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// The caller subscribes to both events before calling Invoke, and after completion reads
    /// Completed, Canceled and Exception to learn the result.
    /// </summary>
    public interface IPowerOperationUnit
    {
        /// <summary>
        /// The operation unit completed.
        /// </summary>
        event EventHandler OperationUnitCompleted;

        /// <summary>
        /// The progress changed.
        /// </summary>
        event EventHandler ProgressChanged;

        /// <summary>
        /// Gets Machine.
        /// </summary>
        Machine Machine { get; }

        /// <summary>
        /// Gets Exception.
        /// </summary>
        Exception Exception { get; }

        /// <summary>
        /// Gets a value indicating whether Completed.
        /// </summary>
        bool Completed { get; }

        /// <summary>
        /// Gets a value indicating whether Canceled.
        /// </summary>
        bool Canceled { get; }

        /// <summary>
        /// Gets ProgressPercentage.
        /// </summary>
        int ProgressPercentage { get; }

        #region Methods

        /// <summary>
        /// The invoke.
        /// </summary>
        /// <param name="isAsync">
        /// The is async.
        /// </param>
        void Invoke(bool isAsync);

        /// <summary>
        /// The cancel.
        /// </summary>
        void Cancel();

        #endregion
    }
}
