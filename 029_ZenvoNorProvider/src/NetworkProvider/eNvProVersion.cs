/*
 * Three version kinds; Unknown is listed first, so it is the default value.
 */
namespace ZenvoNor.Provider.NetworkProvider
{
    public enum eNvProVersion
    {
        Unknown,
        NetvisorPro,
        NetvisorProV
    }
}
