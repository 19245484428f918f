using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    /// <summary>
    /// 拡張切断理由 (ExtendedDisconnectReason)
    /// </summary>
    public enum RdpExtendedDisconnectReason : uint
    {
        [Description("No additional information is available.")]
        exDiscReasonNoInfo = 0,

        [Description("An application initiated the disconnection.")]
        exDiscReasonAPIInitiatedDisconnect = 1,

        [Description("An application logged off the client.")]
        exDiscReasonAPIInitiatedLogoff = 2,

        [Description("The server has disconnected the client because the client has been idle for a period of time longer than the designated time-out period.")]
        exDiscReasonServerIdleTimeout = 3,

        [Description("The server has disconnected the client because the client has exceeded the period designated for connection.")]
        exDiscReasonServerLogonTimeout = 4,

        [Description("The client's connection was replaced by another connection.")]
        exDiscReasonReplacedByOtherConnection = 5,

        [Description("No memory is available.")]
        exDiscReasonOutOfMemory = 6,

        [Description("The server denied the connection.")]
        exDiscReasonServerDeniedConnection = 7,

        [Description("The user cannot connect to the server due to insufficient access privileges.")]
        exDiscReasonServerInsufficientPrivileges = 9,

        [Description("The server does not accept saved user credentials and requires that the user enter their credentials for each connection.")]
        exDiscReasonServerFreshCredsRequired = 10,

        [Description("The disconnection was initiated by an administrative tool on the server in another session.")]
        exDiscReasonRpcInitiatedDisconnectByUser = 11,

        [Description("The disconnection was initiated by the user logging off their session on the server.")]
        exDiscReasonLogoffByUser = 12,
    }
}
