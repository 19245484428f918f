/*
 * Storage roles: system disk is 1 and extended disk is 2; zero is not a member.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebStorageType : int
    {
        SystemDisk = 0x00000001,
        ExtendedDisk = 0x00000002,

    }
}
