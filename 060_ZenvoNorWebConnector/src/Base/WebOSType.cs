/*
 * OS codes in which Windows and WindowsClient share the value 8, so converting 8 to a name may
 * return either one.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebOSType : int
    {
        None  = 0,
        WindowsServer = 1,
        WindowsClient = 8,
        Windows = 8,
        Linux = 2
    }
}
