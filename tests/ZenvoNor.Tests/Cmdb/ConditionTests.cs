using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.Cmdb
{
    // A search condition from the GUI becomes the identifier query that the DAOs put into their
    // "WHERE x.Identifier IN ( {0} )"; the values travel as query parameters.
    public class ConditionTests
    {
        [Fact]
        public void TheMachineDaoFindsTheMachinesAConditionSelects()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string prefix = "cnd" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Guid web = Guid.NewGuid(), db = Guid.NewGuid();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (var machine in new[] { Tuple.Create(web, prefix + "-web"), Tuple.Create(db, prefix + "-db") })
                {
                    SqlCommand insert = new SqlCommand("INSERT INTO TBL_Machine (Identifier, Name) VALUES (@id, @name)", tx.DbConnection, tx.DbTransaction);
                    insert.Parameters.AddWithValue("@id", machine.Item1);
                    insert.Parameters.AddWithValue("@name", machine.Item2);
                    insert.ExecuteNonQuery();
                }
                var gui = new ConditionUtility.TargetCondition(ConditionJoinType.And);
                gui.AddString(ConditionTargetType.MachineName, ConditionFormulaType.BeginWith, prefix);
                gui.AddString(ConditionTargetType.MachineName, ConditionFormulaType.NotMatch, "-db");

                var ids = tx.GetDao<Dao.Machine>().GetMachineIds(ConditionUtility.GetCondition(ElementType.Machine, gui)).ToList();

                Assert.Equal(new[] { web }, ids);
                tx.Rollback();
            }
        }

        // The condition escapes LIKE's wildcards in T-SQL's form ([_]): a name holding one is found by it, and only it.
        [Fact]
        public void AValueHoldingAWildcardFindsTheMachineNamedSo()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string prefix = "cw" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Guid underscore = Guid.NewGuid(), other = Guid.NewGuid();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (var machine in new[] { Tuple.Create(underscore, prefix + "_1"), Tuple.Create(other, prefix + "x1") })
                {
                    SqlCommand insert = new SqlCommand("INSERT INTO TBL_Machine (Identifier, Name) VALUES (@id, @name)", tx.DbConnection, tx.DbTransaction);
                    insert.Parameters.AddWithValue("@id", machine.Item1);
                    insert.Parameters.AddWithValue("@name", machine.Item2);
                    insert.ExecuteNonQuery();
                }
                var gui = new ConditionUtility.TargetCondition(ConditionJoinType.And);
                gui.AddString(ConditionTargetType.MachineName, ConditionFormulaType.BeginWith, prefix + "_");

                var ids = tx.GetDao<Dao.Machine>().GetMachineIds(ConditionUtility.GetCondition(ElementType.Machine, gui)).ToList();

                Assert.Equal(new[] { underscore }, ids);
                tx.Rollback();
            }
        }

        // A machine account's out-of-band user is looked up in its user name (it was compared with the host name).
        [Fact]
        public void TheOutOfBandUserConditionFindsTheMachineOfThatAccountUser()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            string user = "oob" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Guid machine = Guid.NewGuid();
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                SqlCommand insert = new SqlCommand("INSERT INTO TBL_Machine (Identifier, Name) VALUES (@id, @name); INSERT INTO TBL_MachineAccount (Identifier, ParentId, UserName, Hostname) VALUES (@account, @id, @name, @host)", tx.DbConnection, tx.DbTransaction);
                insert.Parameters.AddWithValue("@id", machine);
                insert.Parameters.AddWithValue("@name", user);
                insert.Parameters.AddWithValue("@account", Guid.NewGuid());
                insert.Parameters.AddWithValue("@host", "bmc-" + user);
                insert.ExecuteNonQuery();
                var gui = new ConditionUtility.TargetCondition(ConditionJoinType.And);
                gui.AddString(ConditionTargetType.MachineAccountOobUser, ConditionFormulaType.Equal, user);

                var ids = tx.GetDao<Dao.Machine>().GetMachineIds(ConditionUtility.GetCondition(ElementType.Machine, gui)).ToList();

                Assert.Equal(new[] { machine }, ids);
                tx.Rollback();
            }
        }

        [Fact]
        public void ConditionsBuildTheirWhereClauseWithParameters()
        {
            var gui = new ConditionUtility.TargetCondition(ConditionJoinType.And);
            gui.AddString(ConditionTargetType.MachineName, ConditionFormulaType.BeginWith, "web_01");
            var either = gui.AddNested(ConditionJoinType.Or);
            either.AddString(ConditionTargetType.Location, ConditionFormulaType.Equal, "rack'1");
            either.AddString(ConditionTargetType.Department, ConditionFormulaType.NotMatch, "qa");
            GroupCondition condition = ConditionUtility.GetCondition(ElementType.Machine, gui);

            SqlParameterCollection parameters = new SqlCommand().Parameters;
            string sql = condition.BuildQuery(null, null, parameters);

            Assert.StartsWith("SELECT mac.Identifier FROM TBL_Machine AS mac ", sql);
            var values = parameters.Cast<SqlParameter>().ToDictionary(p => p.ParameterName, p => p.Value);
            Assert.Equal(3, values.Count);
            // LIKE wildcards in the value are escaped, the match position is added.
            string name = values.Single(v => (string)v.Value == "web[_]01%").Key;
            Assert.Contains("mac.Name LIKE " + name, sql);
            string location = values.Single(v => (string)v.Value == "rack'1").Key;
            Assert.Contains("mac.Location = " + location, sql);
            // Machine settings are compared per machine: no setting row may contain the text.
            string department = values.Single(v => (string)v.Value == "%qa%").Key;
            Assert.Contains("HAVING (((SUM(CASE WHEN (macset.Department LIKE " + department + ") THEN 1 ELSE 0 END) <= 0)))", sql);
            Assert.DoesNotContain("rack'1", sql);
            Assert.DoesNotContain("web", sql);
            // The nested group is ORed inside, then ANDed with the name.
            Assert.Matches(@"(?i)WHERE \(\(\(\(mac\d\.DSqlMatch IS NOT NULL Or macset\d\.DSqlMatch IS NOT NULL\)\)\) And \(mac\d\.DSqlMatch IS NOT NULL\)\)$", sql);
        }

        [Fact]
        public void AComparisonTheConditionDoesNotOfferIsRefused()
        {
            Assert.Equal(ConditionUtility.CheckConditionResult.Success, ConditionUtility.CheckConditionSetting(
                ConditionUtility.TargetView.ResourceView, ConditionTargetType.MachineName, ConditionFormulaType.Match, "web"));
            Assert.Equal(ConditionUtility.CheckConditionResult.FormulaError_Target, ConditionUtility.CheckConditionSetting(
                ConditionUtility.TargetView.ResourceView, ConditionTargetType.MachineName, ConditionFormulaType.LessEqual, "web"));
        }
    }
}
