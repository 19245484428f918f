using System;
using System.Collections.Generic;
using Caltetix.SystemMonitor.Performance;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// A resource pool of the report (a resource pool compound of the CMDB) with its resources,
    /// the group it is assigned to, the machine profiles of that group's tenant and its sub pools.
    /// </summary>
    internal class ResourcePoolData : ISysmonTargetData
    {
        public Model.ResourcePoolCompound Model { get; private set; }

        public Guid Id
        {
            get { return Model.Identifier; }
        }

        public List<Model.ResourcePool> Resources { get; private set; }
        public Model.ServerGroup AssignedGroup { get; private set; }
        public ResourcePoolData ParentResourcePool { get; private set; }
        public List<ResourcePoolData> SubResourcePools { get; private set; }
        public List<Model.MachineProfile> MachineProfiles { get; private set; }

        /// <summary>The pool's capacity, consumption and what remains, as placement sees them.</summary>
        public ResourcePoolSummary Summary { get; private set; }

        #region ISysmonTargetData

        public string Name
        {
            get { return Model.Name; }
        }

        /// <summary>The performance monitor knows a resource pool by its name.</summary>
        public string SysmonTargetPath
        {
            get { return Model.Name; }
        }

        public List<PerformanceDataSeries> Performance { get; set; }

        #endregion

        /// <summary>
        /// Reads a resource pool and, one level down, its sub pools.
        /// </summary>
        public static ResourcePoolData New(Model.ResourcePoolCompound rpc, ResourcePoolData parent, Transaction session)
        {
            var rpd = new ResourcePoolData { Model = rpc, ParentResourcePool = parent };
            if (rpc.ResourcePools == null)
            {
                rpc.ResourcePools = new List<Model.ResourcePool>(session.GetDao<Dao.ResourcePool>().Enumerate(rpc)).ToArray();
            }
            // The summary complements the pools' figures (consumption, and for a sub pool what
            // its children and machines take), so the resources are read after it.
            rpd.Summary = ResourceUtility.GetResourcePoolSummary(rpc, session);
            rpd.Resources = new List<Model.ResourcePool>(rpc.ResourcePools);
            foreach (var group in session.GetDao<Dao.ServerGroup>().EnumerateAssigned(rpc))
            {
                rpd.AssignedGroup = group;
                break;
            }
            if (rpd.AssignedGroup != null)
            {
                rpd.MachineProfiles = new List<Model.MachineProfile>(session.GetDao<Dao.MachineProfile>().EnumerateInTenant(rpd.AssignedGroup, rpc.ResourcePoolType));
            }
            if (parent == null)
            {
                rpd.SubResourcePools = new List<ResourcePoolData>();
                foreach (var sub in session.GetDao<Dao.ResourcePoolCompound>().Enumerate(rpc))
                {
                    rpd.SubResourcePools.Add(New(sub, rpd, session));
                }
            }
            return rpd;
        }
    }
}
