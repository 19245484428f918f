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
        /// Counts every status from 0 through 9 as success, so Cancel_ByUser and the failure codes
        /// 1 to 5 pass this check while the IsSucceeded property on ApplicationExit accepts only
        /// Success.
        /// </summary>
        public static Boolean IsSucceeded(this ExitStatus status)
        {
            return 0 <= (int)status && (int)status <= 9;
        }
    }
}
