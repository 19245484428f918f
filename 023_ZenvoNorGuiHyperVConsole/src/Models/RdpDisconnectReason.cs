using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    /// <summary>
    /// 切断理由 (OnDisconnected の discReason)
    /// </summary>
    public enum RdpDisconnectReason : uint
    {
        [Description("No information is available.")]
        disconnectReasonNoInfo = 0,

        [Description("Local disconnection.")]
        disconnectReasonLocalNotError = 1,

        [Description("Remote disconnection by user.")]
        disconnectReasonRemoteByUser = 2,

        [Description("Remote disconnection by server.")]
        disconnectReasonByServer = 3,

        [Description("DNS name lookup failure.")]
        disconnectReasonDNSLookupFailed = 260,

        [Description("Out of memory.")]
        disconnectReasonOutOfMemory = 262,

        [Description("Connection timed out.")]
        disconnectReasonConnectionTimedOut = 264,

        [Description("Socket connection failed.")]
        disconnectReasonSocketConnectFailed = 516,

        [Description("Out of memory.")]
        disconnectReasonOutOfMemory2 = 518,

        [Description("Host not found.")]
        disconnectReasonHostNotFound = 520,

        [Description("Windows Sockets send call failed.")]
        disconnectReasonWinsockSendFailed = 772,

        [Description("Out of memory.")]
        disconnectReasonOutOfMemory3 = 774,

        [Description("Invalid IP address specified.")]
        disconnectReasonInvalidIPAddr = 776,

        [Description("Windows Sockets recv call failed.")]
        disconnectReasonSocketRecvFailed = 1028,

        [Description("Internal error.")]
        disconnectReasonInternalError = 1032,

        [Description("DNS lookup failed.")]
        disconnectReasonDNSLookupFailed2 = 1288,

        [Description("Windows Sockets gethostbyname call failed.")]
        disconnectReasonGetHostByNameFailed = 1540,

        [Description("Timeout occurred.")]
        disconnectReasonTimeoutOccurred = 1544,

        [Description("The user name or password is incorrect.")]
        SSL_ERR_LOGON_FAILURE = 2055,

        [Description("Socket closed.")]
        disconnectReasonAtClientWinsockFDCLOSE = 2308,

        [Description("The account is disabled.")]
        SSL_ERR_ACCOUNT_DISABLED = 2567,

        [Description("No authority could be contacted for authentication.")]
        SSL_ERR_NO_AUTHENTICATING_AUTHORITY = 2825,

        [Description("Account restrictions prevent this user from signing in.")]
        SSL_ERR_ACCOUNT_RESTRICTION = 3335,

        [Description("The password has expired.")]
        SSL_ERR_PASSWORD_EXPIRED = 3591,

        [Description("The account is locked out.")]
        SSL_ERR_ACCOUNT_LOCKED_OUT = 3847,
    }
}
