using System;

namespace ZenvoNor.Gui.Models
{
    public enum ExitStatus : int
    {
        Success = 0,
        Fail_Unknown = int.MinValue,
        Fail_Unhandled = 1,
        Fail_UnhandledDuringStartup = 2,
        Fail_InvalidArgument = 3,
        Fail_FailStart = 4,
        Fail_FailStop = 5,
        SetupProgramCancelled = 7,
        RebootRequired = 8,
        Cancel_ByUser = 9,
        CredSspNotSupported = 10,
        CredSspNotEnabled = 11,
        SetupProgramFailed = 12,
    }

    public static class ExitStatusExtensions
    {
        /// <summary>
        /// Counts only Success as success, so Cancel_ByUser and the failure codes fail this check,
        /// as with the IsSucceeded property on ApplicationExit.
        /// </summary>
        public static Boolean IsSucceeded(this ExitStatus status)
        {
            return status == ExitStatus.Success;
        }
    }
}
