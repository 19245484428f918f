/*
 * Event data for an action on one machine: whether it completed or was canceled, any exception it
 * raised, and a progress percentage.
 */
using System;

namespace ZenvoNor
{
    public class MachineActionEventArgs : EventArgs
    {
        private Model.Machine machine;
        private bool completed;
        private bool canceled;
        private Exception exception;
        private int progressPercentage;

        /// <summary>
        /// The five values are fixed here and are read-only afterwards. Only OperationName can be
        /// set later, so it may still be null when a handler reads it.
        /// </summary>
        public MachineActionEventArgs(Model.Machine machine, bool completed, bool canceled, Exception exception, int progressPercentage)
        {
            this.machine = machine;
            this.completed = completed;
            this.canceled = canceled;
            this.exception = exception;
            this.progressPercentage = progressPercentage;
        }

        public Model.Machine Machine { get { return machine; } }

        public bool Completed { get { return completed; } }

        public bool Canceled { get { return canceled; } }

        public Exception Exception { get { return exception; } }

        public int ProgressPercentage { get { return progressPercentage; } }

        public string OperationName { get; set; }
    }
}
