/*
 * OS type bit values; DF is an alias of None, so both are zero.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum CreateDiskVolume_OSType : int
    {
        None = 0x00000000,
        DF   = None,
        WN   = 0x02000000,
        WG   = 0x04000000,
        LX   = 0x01000000
    }
}
