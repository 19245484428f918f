/*
 * Overrides the disk volume enumeration so the storage logic's EnumerateDiskVolume2 result, for
 * the given disk array and serial number, is returned wrapped in a v20141225 DiskVolumeList
 * response.
 */
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Logics;
using ZenvoNor.WebConnector.Models.Responses.v20141225;
namespace ZenvoNor.WebConnector.Api.DiskVolumes
{
  [SupportedVersion(ApiVersion.v20141225, ApiVersion.v20160708)]
  class EnumerateDiskVolume2 : EnumerateDiskVolume
  {
    public EnumerateDiskVolume2(string diskArray, string serialNumber)
      : base(diskArray, serialNumber)
    {
    }
    internal override object EnumerateDiskVolumeImpl()
    {
      var logic = LogicFactory.Get<IStorageLogic>();
      // The DiskArray and SerialNumber given to the base constructor are forwarded here unchanged.
      return new DiskVolumeList()
      {
        DiskVolumes = logic.EnumerateDiskVolume2(DiskArray, SerialNumber)
      };
    }
  }
}
