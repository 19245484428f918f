using System;
using System.Linq;
using Xunit;
using ZenvoNor;
using ZenvoNor.DataAccess;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.DataAccess
{
    // 008 over the CMDB (the SQL Server stand-in): a group created through the data access layer
    // stands among the top groups, and a sibling of the same name is refused.
    public class ServerGroupTests
    {
        private static M.ServerGroup Group(string name, Guid parent)
        {
            M.ServerGroup group = new M.ServerGroup();
            group.Identifier = Guid.NewGuid();
            group.Name = name;
            group.ParentGroupId = parent;
            group.Type = ServerGroupType.Category;
            return group;
        }

        [Fact]
        public void ACreatedGroupStandsAtTheTopAndRefusesASiblingOfTheSameName()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.ServerGroup top = Group("grp-" + Guid.NewGuid().ToString("N").Substring(0, 8), Guid.Empty);
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(top);
            try
            {
                ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(Group("web", top.Identifier));

                Assert.Single(ZenvoNor.DataAccess.ServerGroup.EnumerateTop(), g => g.Identifier == top.Identifier && g.Name == top.Name);
                Assert.ThrowsAny<Exception>(() => ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(Group("web", top.Identifier)));
                Assert.Single(ZenvoNor.DataAccess.ServerGroup.Enumerate(top), g => g.Name == "web");
            }
            finally
            {
                ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree(top.Identifier);
            }
        }

        // 008 Role: a role key that a top group holds only for its operators is in use (the listing of every role key
        // read a group's operator and user keys only when it held an administrator key too).
        [Fact]
        public void ARoleKeyHeldOnlyForATopGroupsOperatorsIsInUse()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string key = "rk-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            M.ServerGroup top = Group("grp-" + Guid.NewGuid().ToString("N").Substring(0, 8), Guid.Empty);
            top.ExtendedParameters.Add(Role.RoleAdministrators, "");
            top.ExtendedParameters.Add(Role.RoleOperators, key);
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(top);
            try
            {
                Assert.False(Role.IsUnique(key));
            }
            finally
            {
                ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.DeleteGroupTree(top.Identifier);
            }
        }
    }
}
