using ZenvoNor.Gui.Models;

namespace ZenvoNor.Gui.HyperVConsole.Models
{
    /// <summary>
    /// 致命的エラー (OnFatalError の errorCode)
    /// </summary>
    public enum RdpFatalError : uint
    {
        [Description("An unknown error has occurred.")]
        UnknownError = 0,

        [Description("Internal error code 1.")]
        InternalError1 = 1,

        [Description("An out-of-memory error has occurred.")]
        OutOfMemoryError = 2,

        [Description("A window-creation error has occurred.")]
        WindowCreationError = 3,

        [Description("Internal error code 2.")]
        InternalError2 = 4,

        [Description("Internal error code 3.")]
        InternalError3 = 5,

        [Description("Internal error code 4.")]
        InternalError4 = 6,

        [Description("An unrecoverable error has occurred during client connection.")]
        UnrecoverableError = 7,

        [Description("Winsock initialization error.")]
        WinsockInitializationError = 100,
    }
}
