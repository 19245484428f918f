/*
 * Pairs Remote Desktop logon result codes with readable messages, each member carrying its text in
 * a Description attribute. The first group, 0 to 3, holds logon event codes. The second group
 * holds arbitration, access and status error codes. Casting a received code to this enum and
 * reading the attribute gives the message to show.
 */
using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    /// <summary>
    /// ロゴン
    /// イベント用引数
    /// </summary>
    public enum RdpLogonError : uint
    {
        // Logon Notification Event codes.
        [Description("The logon failed because the logon credentials are not valid.")]
        LOGON_FAILED_BAD_PASSWORD = 0x0,
        [Description("The password is expired. The user must update their password to continue logging on.")]
        LOGON_FAILED_UPDATE_PASSWORD = 0x1,
        [Description("Another logon or post-logon error occurred. The Remote Desktop client displays a logon screen to the user.")]
        LOGON_FAILED_OTHER = 0x2,
        [Description("The Remote Desktop client displays a dialog box that contains important information for the user.")]
        LOGON_WARNING = 0x3,
        // Logon Notification Error codes.
        [Description("Winlogon is displaying the Disconnect Refused dialog box.")]
        ARBITRATION_CODE_REFUSED_DIALOG = 0xfffffff9,
        /// <summary>
        /// The arbitration codes run consecutively from 0xfffffff9 to 0xfffffffe. Read as signed
        /// 32-bit values they are -7 to -2, and ERROR_CODE_ACCESS_DENIED's 0xffffffff is -1.
        /// </summary>
        [Description("Winlogon is displaying the No Permissions dialog box.")]
        ARBITRATION_CODE_NOPERM_DIALOG = 0xfffffffa,
        [Description("Winlogon is displaying the Session Contention dialog box.")]
        ARBITRATION_CODE_BUMP_OPTIONS = 0xfffffffb,
        [Description("Winlogon is displaying the Reconnect dialog box.")]
        ARBITRATION_CODE_RECONN_OPTIONS = 0xfffffffc,
        [Description("Winlogon is ending silently.")]
        ARBITRATION_CODE_CONTINUE_TERMINATE = 0xfffffffd,
        [Description("Winlogon is continuing with the logon process.")]
        ARBITRATION_CODE_CONTINUE_LOGON = 0xfffffffe,
        [Description("The user was denied access.")]
        ERROR_CODE_ACCESS_DENIED = 0xffffffff,
        /// <summary>
        /// The STATUS_ values lie above int.MaxValue; for example, 0xc000006d is 3221225581. An
        /// int-backed enum could not hold them without unchecked casts, so the backing type is
        /// uint.
        /// </summary>
        [Description("The attempted logon is not valid. This is due to either an incorrect user name or incorrect authentication information.")]
        STATUS_LOGON_FAILURE = 0xc000006d,
        [Description("The user name and authentication information are valid, but authentication was blocked due to restrictions on the user account, such as time-of-day restrictions.")]
        STATUS_ACCOUNT_RESTRICTION = 0xc000006e,
        /// <summary>
        /// This text is identical to LOGON_FAILED_UPDATE_PASSWORD's, so the message alone does not
        /// tell which of the two codes arrived.
        /// </summary>
        [Description("The password is expired. The user must update their password to continue logging on.")]
        STATUS_PASSWORD_MUST_CHANGE = 0xc0000224,
    }
}
