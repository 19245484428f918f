/*
 * Disk profile request kinds, where Modify is 3 and Disconnect is 4, so numeric order differs from
 * declaration order.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebDiskProfileRequest : int
    {

        None    = 0,
        Add     = 1,
        Delete  = 2,
        Disconnect = 4,
        Modify  = 3

    }
}
