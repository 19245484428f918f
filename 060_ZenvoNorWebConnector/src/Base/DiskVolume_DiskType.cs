/*
 * Disk type values: None is zero, and Thin and Thick are separate bits.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum DiskVolume_DiskType : int
    {

        None  = 0x00000000,
        Thin  = 0x00001000,
        Thick = 0x00002000,
        
    }
}
