/*
 * Session kinds coded 1 to 8; NoSetting is 1, so a default zero value matches no member.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLbSessionType : int
    {
        NoSetting = 1,
        Cookie    = 2,
        SSL       = 3,
        Sticky    = 4,
        SingleIPAddress = 5,
        RangeIPAddress = 6,
        URL = 7,
        ClientContentType = 8,
    }
}
