using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.UniversalConnector
{
    public class SmartGroupTransferTests
    {
        private static string Describe(SmartGroupCondition condition)
        {
            return condition.JoinType + " " + condition.TargetType + " " + condition.FormulaType + " " + condition.FormulaValue
                + "(" + string.Join(", ", (condition.ConditionList ?? new System.Collections.Generic.List<SmartGroupCondition>()).Select(Describe)) + ")";
        }

        // A smart group as the shell makes, exports, imports (its name changed in the file) and deletes it: the file
        // carries the condition tree, the imported group reads back with the same condition, and both are deleted.
        [Fact]
        public void ASmartGroupExportsImportsUnderAnotherNameAndBothAreDeleted()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            var category = new ServerGroup { Name = "sgt-" + tag, Type = ServerGroupType.Category };
            string parent = "operations:\\" + category.Name, file = Path.Combine(Path.GetTempPath(), "sgt-" + tag + ".xml");
            string made = null, imported = null;
            Exception[] after = null;
            try
            {
                ConnectorContractTests.WithAdmin(client =>
                {
                    client.CreateGroup(category);
                    client.CreateSmartGroupEx(parent + "\\sga-" + tag, "", "MachineName", "BeginWith", new[] { "h3" });
                    client.ExportSmartGroup(file, parent + "\\sga-" + tag);
                    File.WriteAllText(file, File.ReadAllText(file).Replace("sga-" + tag, "sgb-" + tag));
                    client.ImportSmartGroup(file, parent);
                    made = Describe(client.EnumerateSmartGroup(parent + "\\sga-" + tag).Single().Condition);
                    imported = Describe(client.EnumerateSmartGroup(parent + "\\sgb-" + tag).Single().Condition);
                    client.DeleteSmartGroupEx(parent + "\\sga-" + tag, false);
                    client.DeleteSmartGroupEx(parent + "\\sgb-" + tag, false);
                    after = new[] { "sga-", "sgb-" }.Select(name => Record.Exception(() => client.EnumerateSmartGroup(parent + "\\" + name + tag))).ToArray();
                });
            }
            finally
            {
                File.Delete(file);
                using (Transaction tx = global::ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                {
                    foreach (ServerGroup group in tx.GetDao<Dao.ServerGroup>().Enumerate().Where(g => g.Name == category.Name).ToList())
                    {
                        tx.GetDao<Dao.ServerGroup>().Delete(group);
                    }
                    tx.Commit();
                }
            }

            Assert.Contains("MachineName BeginsWith h3", made);
            Assert.Equal(made, imported);
            Assert.All(after, gone => Assert.Equal(global::ZenvoNor.UniversalConnector.Resource.ArgumentExceptionMessageGroupNotFound, Assert.IsType<System.ServiceModel.FaultException<ArgumentException>>(gone).Detail.Message));
        }
    }
}
