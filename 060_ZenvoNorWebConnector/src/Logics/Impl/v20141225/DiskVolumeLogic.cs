/*
 * Reuses the v20130406 disk volume logic and overrides only the disk volume factory, so it yields
 * v20141225 DiskVolume objects.
 */
using ZenvoNor.WebConnector.Models.Responses;
using ZenvoNor.WebConnector.Models.Responses.v20130406;
using ZenvoNor.WebConnector.Models.Responses.v20141225;

namespace ZenvoNor.WebConnector.Logics.Impl.v20141225
{
    internal class DiskVolumeLogic : ZenvoNor.WebConnector.Logics.Impl.v20130406.DiskVolumeLogic
    {
        internal override ZenvoNor.WebConnector.Models.Responses.v20130406.DiskVolume CreateDiskVolume()
        {
            // This compiles only because the v20141225 DiskVolume derives from the v20130406 type
            // in the signature.
            return new ZenvoNor.WebConnector.Models.Responses.v20141225.DiskVolume();
        }
    }
}
