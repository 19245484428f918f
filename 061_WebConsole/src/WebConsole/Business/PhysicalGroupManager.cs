/*
 * Forwards physical group create, update, delete, query and enumeration requests to the inherited
 * WcfClient and hands its results back unchanged. Each method makes exactly one service call. A
 * FaultException from that call is rethrown as a TALTANORException built from the fault, so
 * callers handle one type for service faults. No state is kept between calls, and no argument is
 * checked before it is sent.
 */
namespace WebConsole.Business
{
    using System;
    using System.ServiceModel;
    using ZenvoNor;
    using ZenvoNor.Model;
    using WebConsole.Web.Util;

    /// <summary>
    /// Class of management for physicalgroup.
    /// </summary>
    public class PhysicalGroupManager : AbstractManager, IPhysicalGroupManager
    {
        #region MyRegion

        /// <summary>
        /// Create the PhysicalGroup.
        /// </summary>
        /// <param name="physicalGroup">Identifies the PhysicalGroup.</param>
        /// <param name="managerIdentifier">Identifies the ManagerIdentifier.</param>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroupIdentifier.</param>
        public void CreateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier)
        {
            try
            {
                // Every method here wraps a service FaultException in TALTANORException; any other
                // exception type passes through unchanged.
                WcfClient.CreateResource(physicalGroup, managerIdentifier, physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                // Throwing here replaces the fault for the caller; the caught fault is passed to
                // the wrapper's constructor.
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Update the PhysicalGroup.
        /// </summary>
        /// <param name="physicalGroup">Identifies the PhysicalGroup.</param>
        /// <param name="managerIdentifier">Identifies the ManagerIdentifier.</param>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroupIdentifier.</param>
        public void UpdateResource(ZenvoNor.Model.PhysicalGroup physicalGroup, System.Guid managerIdentifier, System.Guid physicalGroupIdentifier)
        {
            try
            {
                // Sends the full model together with both identifiers, in the same order as
                // CreateResource.
                WcfClient.UpdateResource(physicalGroup, managerIdentifier, physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Delete the PhysicalGroup.
        /// </summary>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroup.</param>
        public void DeleteResource(System.Guid physicalGroupIdentifier)
        {
            try
            {
                // Only the identifier is sent; the group is not loaded or checked first.
                WcfClient.DeleteResource(physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
        }

        /// <summary>
        /// Get the PhysicalGroup.
        /// </summary>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroup.</param>
        /// <returns>PhysicalGroup.</returns>
        public ZenvoNor.Model.PhysicalGroup QueryResource(System.Guid physicalGroupIdentifier)
        {
            // A fault throws instead of returning, so callers get exactly what the service
            // returned and never this preset null.
            ZenvoNor.Model.PhysicalGroup returnValue = null;
            try
            {
                // Guid is a value type, so the identifier can't be null; Guid.Empty is still
                // forwarded as is.
                returnValue = WcfClient.QueryResource(physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Get the PhysicalGroupCollection.
        /// </summary>
        /// <returns>PhysicalGroupCollection.</returns>
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResource()
        {
            // The preset empty collection is replaced by the service result, and a fault throws,
            // so callers always receive the service's own collection.
            ZenvoNor.Model.PhysicalGroupCollection returnValue = new ZenvoNor.Model.PhysicalGroupCollection();
            try
            {
                returnValue = WcfClient.EnumerateResource();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Get the PhysicalGroupCollection.
        /// </summary>
        /// <returns>PhysicalGroupCollection.</returns>
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceTop()
        {
            ZenvoNor.Model.PhysicalGroupCollection returnValue = new ZenvoNor.Model.PhysicalGroupCollection();
            try
            {
                // Same pattern as EnumerateResource; only the service operation differs.
                returnValue = WcfClient.EnumerateResourceTop();
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Get the PhysicalGroupCollection.
        /// </summary>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroup.</param>
        /// <returns>PhysicalGroupCollection.</returns>
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier)
        {
            ZenvoNor.Model.PhysicalGroupCollection returnValue = new ZenvoNor.Model.PhysicalGroupCollection();
            try
            {
                // Any narrowing by the given group identifier happens in the service; nothing is
                // filtered here.
                returnValue = WcfClient.EnumerateResourceByPhysicalGroupId(physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Get the PhysicalGroupCollection.
        /// </summary>
        /// <param name="machineIdentifier">Identifies the Machine.</param>
        /// <returns>PhysicalGroupCollection.</returns>
        public ZenvoNor.Model.PhysicalGroupCollection EnumerateResourceByMachineId(System.Guid machineIdentifier)
        {
            ZenvoNor.Model.PhysicalGroupCollection returnValue = new ZenvoNor.Model.PhysicalGroupCollection();
            try
            {
                // Selection by machine identifier is left to the service, and the result is passed
                // through unchanged.
                returnValue = WcfClient.EnumerateResourceByMachineId(machineIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Get the PhysicalGroup.
        /// </summary>
        /// <param name="physicalGroupIdentifier">Identifies the PhysicalGroup.</param>
        /// <returns>PhysicalGroup.</returns>
        public PhysicalGroup GetParentResourceByPhysicalGroupId(System.Guid physicalGroupIdentifier)
        {
            // Returns a single PhysicalGroup, not a collection; as in QueryResource, the value is
            // whatever the service sent back.
            PhysicalGroup returnValue = null;
            try
            {
                returnValue = WcfClient.GetParentResourceByPhysicalGroupId(physicalGroupIdentifier);
            }
            catch (FaultException ex)
            {
                throw new TALTANORException(ex);
            }

            return returnValue;
        }

        #endregion
    }
}
