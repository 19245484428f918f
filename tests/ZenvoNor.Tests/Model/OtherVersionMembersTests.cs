using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Logics;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Tests.UniversalConnector;

namespace ZenvoNor.Tests.Model
{
    // Members of other versions in this version's enums, as this version's jobs meet them.
    public class OtherVersionMembersTests
    {
        // A reply holding a member that is no data member can't be serialized (under Mono it is never sent):
        // every member of a data-contract enum is one or has the value of one ([Flags]: or of a combination).
        [Fact]
        public void EveryMemberOfADataContractEnumIsSerializable()
        {
            Func<FieldInfo, long> value = f => Convert.ToInt64(f.GetRawConstantValue());
            var missing = typeof(ServerGroup).Assembly.GetTypes().Where(t => t.IsEnum && t.IsDefined(typeof(DataContractAttribute), false)).SelectMany(t =>
            {
                var fields = t.GetFields(BindingFlags.Public | BindingFlags.Static);
                var members = fields.Where(f => f.IsDefined(typeof(EnumMemberAttribute), false)).Select(value).ToList();
                bool flags = t.IsDefined(typeof(FlagsAttribute), false);
                return fields.Where(f => !members.Contains(value(f))
                    && !(flags && value(f) == members.Where(m => (m & value(f)) == m).Aggregate(0L, (a, m) => a | m)))
                    .Select(f => t.FullName + "." + f.Name);
            });

            Assert.Empty(missing);
        }

        // A group updated with scale-out off (008 writes another version's ScaleInMode.None) reads back.
        [Fact]
        public void AGroupUpdatedWithScaleOutOffReadsBack()
        {
            ServerGroup category = new ServerGroup { Name = "scalein-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ServerGroupType.Category };
            ServerGroup read = null;
            Reservation table = null; // the reservation table the update reserves the group in, as the service holds it
            try { table = new Reservation(MappedFileMode.Host); } catch (System.IO.IOException) { }
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(category);
                    category = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, category.Name);
                    category.ScaleOutGroup = false;
                    client.UpdateGroup(category, false);
                    read = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, category.Name);
                });
            }
            finally
            {
                Delete(category.Name);
                if (table != null) table.Dispose();
            }

            Assert.Equal(ScaleInMode.None, read.ScaleInMode);
        }

        // `create smartgroup operations:/c/sg -target MachineName -formula Equal -value h1`, then `show smartgroup -detail`:
        // Equal, not EQUAL (BeginWith), which differs in case only.
        [Fact]
        public void ASmartGroupMadeWithFormulaEqualReadsBackEqual()
        {
            string category = "sg-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            SmartGroupDetail[] read = null;
            Reservation table = null; // the reservation table the creation locks the category in, as the service holds it
            try { table = new Reservation(MappedFileMode.Host); } catch (System.IO.IOException) { }
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(new ServerGroup { Name = category, Type = ServerGroupType.Category });
                    client.CreateSmartGroupEx("operations:\\" + category + "\\sg", "", "MachineName", "Equal", new[] { "h1" });
                    read = client.EnumerateSmartGroup("operations:\\" + category + "\\sg");
                });
            }
            finally
            {
                Delete(category);
                if (table != null) table.Dispose();
            }

            Assert.Equal(ConditionFormulaType.Equal, Assert.Single(Assert.Single(read).Condition.ConditionList).FormulaType);
        }

        // A REST group's OSType reads back under a name the same API reads as the same OS type.
        [Theory]
        [InlineData("Linux")]
        [InlineData("Windows")]
        [InlineData("WindowsServer")]
        public void AGroupsOSTypeReadsBackAsTheSameType(string written)
        {
            var stored = (OperatingSystemType)written.ToEnum<WebOSType>("OSType");

            Assert.Equal(stored, (OperatingSystemType)GroupLogic.ToOSTypeName(stored).ToEnum<WebOSType>("OSType"));
        }

        // `apply placement restriction` (shell `vmop apply-rule`, REST applyplacementrestriction) names a VM server model.
        [Fact]
        public void AVMServerModelsPlacementRestrictionsAreRead()
        {
            ServerGroup model = new ServerGroup { Name = "placement-" + Guid.NewGuid().ToString("N").Substring(0, 8), Type = ServerGroupType.VMServer };
            Exception refused = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(model);
                    model = client.QueryGroupByPath(global::ZenvoNor.DataAccess.ViewType.GroupView, model.Name);
                    refused = Record.Exception(() => { client.EnumeratePlacementRestrictionDetailByGroupId(model.Identifier); });
                });
            }
            finally
            {
                Delete(model.Name);
            }

            Assert.Null(refused);
        }

        // A tenant made as the shell and the web connector make it (Organization) is the tenant of its id.
        [Fact]
        public void ATenantsOrganizationGroupIsItsTenant()
        {
            string tenantId = "tenant-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ServerGroup tenant = new ServerGroup { Name = tenantId, Type = ServerGroupType.Category, SubType = ServerGroupSubType.Organization, TenantId = tenantId };
            try
            {
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.ServerGroup>().Create(tenant);
                    Assert.Equal(tenant.Identifier, global::ZenvoNor.UniversalConnector.ProfileUtility.GetTenant(tx, tenantId).Identifier);
                    tx.Commit();
                }
            }
            finally
            {
                Delete(tenantId);
            }
        }

        static void Delete(string name)
        {
            using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (ServerGroup group in tx.GetDao<Dao.ServerGroup>().Enumerate().Where(g => g.Name == name).ToList())
                {
                    tx.GetDao<Dao.ServerGroup>().Delete(group);
                }
                tx.Commit();
            }
        }
    }
}
