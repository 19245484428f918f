using System;

using ZenvoNor;
using ZenvoNor.Model;
using System.Collections.ObjectModel;
using ZenvoNor.UniversalConnector;

namespace WebConsole.Business
{
    /// <summary>
    /// define interface of physical group operation.
    /// </summary>
    public interface IPhysicalGroupManager
    {
        /// <summary>
        /// Create a physicalGroups.
        /// </summary>
        /// <param name="physicalGroup">groupResource</param>
        /// <param name="managerIdentifier">physicalGroup manager identifier</param>
        /// <param name="physicalGroupIdentifier">physicalGroup identifier</param>
        void CreateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier);

        /// <summary>
        /// Update GroupResource.
        /// </summary>
        /// <param name="physicalGroup">physicalGroup</param>
        void UpdateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier);

        /// <summary>
        /// Delete GroupResource.
        /// </summary>
        /// <param name="physicalGroupIdentifier">physicalGroup identifier</param>
        /// <returns></returns>
        void DeleteResource(System.Guid physicalGroupIdentifier);

        /// <summary>
        /// Get a physicalGroup for ComputeService service.
        /// </summary>
        /// <param name="physicalGroupIdentifier">physicalGroup identifier</param>
        /// <returns>physicalGroup.</returns>
        ZenvoNor.Model.PhysicalGroup QueryResource(System.Guid physicalGroupIdentifier);

        /// <summary>
        /// Get all physicalGroups for ComputeService service.
        /// </summary>
        /// <returns>physicalGroup collection.</returns>
        ZenvoNor.Model.PhysicalGroupCollection EnumerateResource();

        /// <summary>
        /// Get toppest physicalGroups for ComputeService service.
        /// </summary>
        /// <returns>physicalGroup collection.</returns>
        ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceTop();

        /// <summary>
        /// Get all physicalGroups by parent physicalGroupIdentifier for ComputeService service.
        /// </summary>
        /// <param name="physicalGroupIdentifier">resource identifier</param>
        /// <returns>physicalGroup collection.</returns>
        ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);

        /// <summary>
        /// Get phisicalGroup list by machineId.
        /// </summary>
        /// <param name="machineIdentifier">machineId</param>
        /// <returns>PhysicalGroup Collection</returns>
        ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByMachineId(System.Guid machineIdentifier);

        /// <summary>
        /// Get phisicalGroup by physicalGroupId.
        /// </summary>
        /// <param name="physicalGroupIdentifier">physicalGroupId</param>
        /// <returns>PhysicalGroup</returns>
        ZenvoNor.Model.PhysicalGroup GetParentResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier);
    }
}
