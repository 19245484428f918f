using System;
using System.Collections.Generic;

using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// define interface of parts operation.
    /// </summary>
    public interface IPartsManager
    {
        /// <summary>
        /// Get Parts List by machineId.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <returns>parts collection</returns>
        ZenvoNor.Model.PartsCollection EnumeratePartsByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Get Parts List by machineId and partstype.
        /// </summary>
        /// <param name="machineIdentifier">machine identifier</param>
        /// <param name="partsType">parts type</param>
        /// <returns>parts collection</returns>
        ZenvoNor.Model.PartsCollection EnumeratePartsByMachineIdAndType(System.Guid machineIdentifier, ZenvoNor.PartsType partsType);

        /// <summary>
        /// Get DevicePort List by parts identifier.
        /// </summary>
        /// <param name="partsIdentifier">parts key identifier</param>
        /// <returns>device port collection</returns>
        ZenvoNor.Model.DevicePortCollection EnumerateDevicePortByPartsId(System.Guid partsIdentifier);

        /// <summary>
        /// Get unused parts List by partsType.
        /// </summary>
        /// <param name="partsType">parts type</param>
        /// <returns>parts collection</returns>
        ZenvoNor.Model.PartsCollection EnumerateUnusedPartsByType(ZenvoNor.PartsType partsType);

        /// <summary>
        /// NIC information of machine.
        /// </summary>
        /// <param name="machineId">physcal machine's id.</param>
        /// <returns>NIC information</returns>
        List<Dictionary<string, object>> GetNicInformationOfMachine(System.Guid machineId);

        /// <summary>
        /// Get unused device port List by switchId.
        /// </summary>
        /// <param name="switchIdentifier">switch identifier</param>
        /// <returns>DevicePortCollection</returns>
        ZenvoNor.Model.DevicePortCollection EnumerateUnusedDevicePortBySwitchId(System.Guid switchIdentifier);

        /// <summary>
        /// Get DiskController List by parts identifier.
        /// </summary>
        /// <param name="partsIdentifier">parts key identifier</param>
        /// <returns>DiskControllerCollection</returns>
        ZenvoNor.Model.DiskControllerCollection EnumerateDiskControllerByPartsId(System.Guid partsIdentifier);

        /// <summary>
        /// Get DiskArray List by DiskContollerIdentifier.
        /// </summary>
        /// <param name="diskControllerIdentifier">DiskContollerIdentifier</param>
        /// <returns>DiskArray</returns>
        ZenvoNor.Model.DiskArray GetDiskArrayByDiskControllerId(System.Guid diskControllerIdentifier);

        /// <summary>
        /// Get DiskArray by parts identifier.
        /// </summary>
        /// <param name="partsIdentifier">parts key identifier</param>
        /// <returns>DiskArray</returns>
        ZenvoNor.Model.DiskArray GetDiskArrayByPartsId(System.Guid partsIdentifier);

        /// <summary>
        /// Get HBA Array by machineId.
        /// </summary>
        /// <param name="machineId">machine Id</param>
        /// <returns>HBA parts</returns>
        ZenvoNor.Model.Parts[] GetHbaInformationOfMachine(Guid machineId);

        /// <summary>
        /// Get Parts by GroupName.
        /// </summary>
        /// <param name="machineId">machne Id</param>
        /// <returns>MachineSocketInfo</returns>
        Dictionary<PartsGroup, Parts> GetMachineSocketInfo(System.Guid machineId);
    }
}
