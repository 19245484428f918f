/*
 * Client content type codes, with None as the zero default.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLbClientContentType : int
    {
        None  = 0, // NoSetting
        PC    = 1,
        imode = 2,
    }
}
