/*
 * Internal list of disk controller kinds; NotRecommended is first, so it is value 0.
 */
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    enum DiskControllerType
    {
        NotRecommended,
        VirtualBusLogicController,
        VirtualLsiLogicController,
        VirtualIDEController,
    }
}
