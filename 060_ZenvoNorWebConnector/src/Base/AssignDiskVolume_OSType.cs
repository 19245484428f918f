/*
 * OS type values: None is zero and each other member is a single distinct bit.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum AssignDiskVolume_OSType : int
    {
        None = 0x00000000,
        WN = 0x02000000,
        LX = 0x01000000
    }
}
