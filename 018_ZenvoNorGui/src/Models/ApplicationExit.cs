/*
 * An exception that carries an ExitStatus, so code anywhere can end the program by throwing it and
 * the catcher reads the status; IsSucceeded is true only for Success, and a null message is stored
 * as an empty string.
 */
using System;

namespace ZenvoNor.Gui.Models
{
    public class ApplicationExit : Exception
    {
        public ExitStatus ExitStatus { get; set; }
        public Boolean IsSucceeded
        {
            get
            {
                return ExitStatus == ExitStatus.Success;
            }
        }

        public ApplicationExit(ExitStatus exitStatus)
            : this(exitStatus, null)
        {
        }

        public ApplicationExit(ExitStatus exitStatus, string message)
            : base(message ?? "")
        {
            ExitStatus = exitStatus;
        }

        public ApplicationExit(ExitStatus exitStatus, string message, Exception innerException)
            : base(message ?? "", innerException)
        {
            ExitStatus = exitStatus;
        }
    }
}
