using System.Data.SqlClient;
using System.Linq;
using Xunit;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.Tests.Cmdb
{
    // A search condition from the GUI becomes the identifier query that the DAOs put into their
    // "WHERE x.Identifier IN ( {0} )"; the values travel as query parameters.
    public class ConditionTests
    {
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
