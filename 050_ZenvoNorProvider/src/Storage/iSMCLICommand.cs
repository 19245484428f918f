namespace ZenvoNor.Provider.Storage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Implements base for Commands of the beldeRen CLI.
    /// </summary>
    public abstract class iSMCLICommand
    {
        /// <summary>
        /// Never assigned here, so it holds 0 unless set elsewhere.
        /// </summary>
        public static int EXIT_STATUS_SUCCESS;

        /// <summary>
        /// SSH connection of the beldeRen CLI.
        /// </summary>
        public iSMCLISshConnection Connection;

        /// <summary>Command name.</summary>
        public string Name
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>A list of retry target error codes.</summary>
        public List<int> RetryErrorList
        {
            // Returns the list itself, so callers can change it directly.
            get
            {
                return this.retryErrorList;
            }
            set
            {
                // The setter adds to the existing list and never removes, so 0x84 always stays a
                // retry code. Duplicate codes are skipped, and a null value throws.
                foreach (int error in value)
                {
                    if (!this.retryErrorList.Contains(error))
                    {
                        this.retryErrorList.Add(error);
                    }
                }
            }
        }

        /// <summary>
        /// Holds command base string.
        /// </summary>
        public abstract string CommandBaseString
        {
            get;
        }

        /// <summary>
        /// Holds a string of command.
        /// </summary>
        public abstract string CommandString
        {
            get;
        }

        /// <summary>
        /// Holds raw data from command output.
        /// </summary>
        public string RawData { get; set; }

        /// <summary>
        /// A list of retry target error codes.
        /// </summary>
        private List<int> retryErrorList = new List<int>() { 0x84 };

        /// <summary>
        /// Initializes a new instance of the iSMCLICommand class.
        /// </summary>
        /// <param name="conn">The beldeRen CLI connection.</param>
        public iSMCLICommand(iSMCLISshConnection conn)
        {
            this.Connection = conn;
        }

        /// <summary>
        /// Performs pre-processing to prepare to execute the command.
        /// </summary>
        public virtual void Preprocess()
        {
            // Clears output from any earlier run, so one command object can be invoked more than
            // once, as iSMiocShow is after a change.
            this.RawData = null;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        public void InvokeCommand()
        {
            // The connection runs the command and fills its output between the two hooks, so
            // subclasses parse results in Postprocess.
            this.Preprocess();
            this.Connection.Invoke(this);
            this.Postprocess();
        }

        /// <summary>
        /// Performs post-processing after the command was executed.
        /// </summary>
        public virtual void Postprocess()
        {
        }
    }
}
