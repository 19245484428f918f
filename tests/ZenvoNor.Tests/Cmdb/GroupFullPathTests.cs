using System;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Cmdb
{
    // A group found by its path (the shell's 'assign machine <group>', 053's GetCategoryOrModelByPath): the DAO
    // compares the '/' form of the path with the one the CMDB's FN_EnumerateGroupPath gives.
    public class GroupFullPathTests
    {
        [Fact]
        public void AGroupIsFoundByTheSlashPathItsFullPathGives()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            M.ServerGroup category = new M.ServerGroup { Name = "path-" + suffix, Type = ServerGroupType.Category };
            M.ServerGroup group = new M.ServerGroup { Name = "grp-" + suffix, Type = ServerGroupType.General };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                dao.Create(category);
                group.ParentGroupId = category.Identifier;
                dao.Create(group);
                tx.Commit();
            }
            try
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                    Assert.Equal(category.Name + "/" + group.Name, dao.GetFullPath(group, false));
                    Assert.Equal(group.Identifier, dao.GetByFullPath(category.Name + "/" + group.Name).Identifier);
                }
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    tx.GetDao<Dao.ServerGroup>().Delete(group);
                    tx.GetDao<Dao.ServerGroup>().Delete(category);
                    tx.Commit();
                }
            }
        }

        // 053's GetCategoryOrModelByPath: a path ending at a category gives the category's default model, a path
        // ending at a general group gives the group.
        [Fact]
        public void ACategorysPathGivesItsDefaultModelAndAGroupsPathTheGroup()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 8);
            M.ServerGroup category = new M.ServerGroup { Name = "cat-" + suffix, Type = ServerGroupType.Category };
            M.ServerGroup model = new M.ServerGroup { Name = "default", Type = ServerGroupType.General, SubType = ServerGroupSubType.DefaultModel };
            M.ServerGroup group = new M.ServerGroup { Name = "g", Type = ServerGroupType.General };
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup dao = tx.GetDao<Dao.ServerGroup>();
                dao.Create(category);
                model.ParentGroupId = group.ParentGroupId = category.Identifier;
                dao.Create(model);
                dao.Create(group);
                tx.Commit();
            }
            M.ServerGroup ofCategory = null, ofGroup = null;
            try
            {
                ZenvoNor.Tests.UniversalConnector.ConnectorContractTests.WithAdmin(client =>
                {
                    ofCategory = client.GetCategoryOrModelByPath(category.Name);
                    ofGroup = client.GetCategoryOrModelByPath(category.Name + "/g");
                });
            }
            finally
            {
                using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (M.ServerGroup g in new[] { group, model, category }) tx.GetDao<Dao.ServerGroup>().Delete(g);
                    tx.Commit();
                }
            }

            Assert.Equal(model.Identifier, ofCategory.Identifier);
            Assert.Equal(group.Identifier, ofGroup.Identifier);
        }
    }
}
