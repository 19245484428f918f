/*
 * Maps a virtual controller's kind to fixed integers: a volume type number (IDE 0, SCSI 1, SATA 2,
 * any other 9) and a maximum bus number (IDE 2, all others 4). The checks run in IDE, SCSI, SATA
 * order, so the first match decides.
 */
using ZenvoNor.Provider.VM.VMware;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
  static class VirtualControllerExtension
  {
    internal static int GetVolumeTypeNumber(this VirtualController self)
    {
      if (VirtualControllerObject.IsVirtualIDEController(self))
      {
        return 0;
      }
      if (VirtualControllerObject.IsVirtualSCSIController(self))
      {
        return 1;
      }
      if (VirtualControllerObject.IsVirtualSATAController(self))
      {
        return 2;
      }
      return 9;
    }

    internal static int GetMaxBusNumber(this VirtualController self)
    {
      if (VirtualControllerObject.IsVirtualIDEController(self))
      {
        return 2;
      }
      if (VirtualControllerObject.IsVirtualSCSIController(self))
      {
        return 4;
      }
      if (VirtualControllerObject.IsVirtualSATAController(self))
      {
        return 4;
      }
      return 4;
    }
  }
}
