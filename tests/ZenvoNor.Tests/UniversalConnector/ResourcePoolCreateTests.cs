using System;
using System.Linq;
using System.ServiceModel;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    // 053's resource pool creation as the shell's 'resourcepool create' calls it: a root pool (-root) on a general group
    // with a VM server model, then a sub pool under it with the shell's resource list (every kind, left out at 0);
    // the root's monitor thresholds, which the console's category pool tab reads by the root's kinds.
    public class ResourcePoolCreateTests
    {
        [Fact]
        public void AGeneralGroupWithAVmServerModelTakesARootPoolAndASubPool()
        {
            string name = "rp-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Func<ResourcePoolCompound> rootPool = () => new ResourcePoolCompound { Name = name, ResourcePoolType = ResourcePoolType.Shared,
                ResourcePoolSetting = new ResourcePoolSetting { Type = VcpuAllocationType.VcpusPerCore, VcpuAllocationValue = 4 } };
            ResourcePoolCompound root = null, sub = null;
            System.Collections.Generic.Dictionary<ResourceType, ResourceSummaryThreshold> thresholds = null;
            Exception again = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(new ServerGroup { Name = name, Type = ServerGroupType.Category });
                    ServerGroup category = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name);
                    client.CreateGroup(new ServerGroup { Name = name + "-g", Type = ServerGroupType.General, ParentGroupId = category.Identifier, Priority = 1 });
                    ServerGroup general = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name + "\\" + name + "-g");
                    client.CreateGroup(new ServerGroup { Name = name + "-m", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier, Priority = 1 });

                    client.CreateResourcePool(general.Identifier, rootPool(), Guid.Empty);
                    root = client.GetResourcePoolByName(name).Keys.Single();
                    thresholds = client.GetResourceSummaryThreshold(root.Identifier);
                    client.CreateSubResourcePool(root.Identifier, new ResourcePoolCompound { Name = name + "-sub", ResourcePoolType = ResourcePoolType.Shared,
                        ResourcePools = new[] { ResourceType.ComputerSystem, ResourceType.Vcpu, ResourceType.Memory, ResourceType.LogicalDisk }
                            .Select(t => new ResourcePool { Type = t, Excluded = true }).ToArray() }, Guid.Empty);
                    sub = client.GetResourcePoolByName(name + "-sub").Keys.Single();
                    again = Record.Exception(() => client.CreateResourcePool(general.Identifier, rootPool(), Guid.Empty));
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (ResourcePoolCompound pool in tx.GetDao<Dao.ResourcePoolCompound>().Enumerate().Where(p => p.Name == name).ToList())
                    {
                        tx.GetDao<Dao.ResourcePoolCompound>().Delete(pool);
                    }
                    foreach (string group in new[] { name + "-m", name + "-g", name })
                    {
                        tx.GetDao<Dao.ServerGroup>().Enumerate().Where(g => g.Name == group).ToList().ForEach(tx.GetDao<Dao.ServerGroup>().Delete);
                    }
                    tx.Commit();
                }
            }

            Assert.Equal(4, root.ResourcePoolSetting.VcpuAllocationValue);
            Assert.Equal(root.Identifier, sub.ParentId);
            // the console's pool lists read a root's thresholds by its kinds
            Assert.Empty(new[] { ResourceType.Vcpu, ResourceType.Memory, ResourceType.LogicalDisk }.Except(thresholds.Keys));
            Assert.Equal(string.Format(global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageAlreadyRegistered, name),
                Assert.IsType<FaultException<ArgumentException>>(again).Detail.Message);
        }

        // 97/54: a dedicated pool takes a group outside a shared pool above it: the walk for the nearest dedicated
        // pool stops at the shared one (a shared pool that was dedicated to a group kept it, and that group was required).
        [Fact]
        public void ADedicatedPoolUnderASharedOneTakesAGroupOutsideTheSharedPoolsGroup()
        {
            string name = "rq-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Guid categoryId = Guid.Empty;
            Exception refused = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(new ServerGroup { Name = name, Type = ServerGroupType.Category });
                    categoryId = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name).Identifier;
                    var generals = new[] { "g1", "g2" }.Select(g =>
                    {
                        client.CreateGroup(new ServerGroup { Name = g, Type = ServerGroupType.General, ParentGroupId = categoryId, Priority = 1 });
                        ServerGroup general = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, name + "\\" + g);
                        client.CreateGroup(new ServerGroup { Name = g + "-m", Type = ServerGroupType.VMServer, ParentGroupId = general.Identifier, Priority = 1 });
                        return general;
                    }).ToList();
                    Func<string, ResourcePoolCompound> pool = n => client.GetResourcePoolByName(name + n).Keys.Single();
                    client.CreateResourcePool(generals[0].Identifier, new ResourcePoolCompound { Name = name, ResourcePoolType = ResourcePoolType.Shared,
                        ResourcePoolSetting = new ResourcePoolSetting { Type = VcpuAllocationType.VcpusPerCore, VcpuAllocationValue = 4 } }, Guid.Empty);
                    client.CreateSubResourcePool(pool("").Identifier, new ResourcePoolCompound { Name = name + "-a", ResourcePoolType = ResourcePoolType.Dedicated }, generals[0].Identifier);
                    ResourcePoolCompound a = pool("-a");
                    a.ResourcePoolType = ResourcePoolType.Shared;
                    client.UpdateSubResourcePool(a, generals[0].Identifier);
                    client.CreateSubResourcePool(a.Identifier, new ResourcePoolCompound { Name = name + "-b", ResourcePoolType = ResourcePoolType.Dedicated }, Guid.Empty);
                    refused = Record.Exception(() => client.CreateSubResourcePool(pool("-b").Identifier,
                        new ResourcePoolCompound { Name = name + "-c", ResourcePoolType = ResourcePoolType.Dedicated }, generals[1].Identifier));
                });
            }
            finally
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    var pools = tx.GetDao<Dao.ResourcePoolCompound>();
                    foreach (string n in new[] { "-c", "-b", "-a", "" })
                    {
                        pools.Enumerate().Where(p => p.Name == name + n).ToList().ForEach(pools.Delete);
                    }
                    tx.Commit();
                }
                if (categoryId != Guid.Empty)
                {
                    ConnectorContractTests.DeleteGroupTree(categoryId);
                }
            }
            Assert.Null(refused);
        }
    }
}
