using System;
using System.Collections.Generic;
using Xunit;
using ZenvoNor.ConfigurationManagement.Condition.Core;

namespace ZenvoNor.Tests.Cmdb
{
    // Condition SQL templates carry tags that are turned into literal values before the query runs.
    public class SqlElementExtractTests
    {
        [Fact]
        public void EnumTagsBecomeTheirValuesAndAUnionOfSelects()
        {
            string sql = SqlElementExtract.SpecialTagToLiteralValue(
                "WHERE t.Kind = <enum:any>ZenvoNor.UniversalConnector.PvmResetKind:Job</enum:any>");
            Assert.Equal("WHERE t.Kind = 1", sql);

            string all = SqlElementExtract.SpecialTagToLiteralValue(
                "(<enum:all>ZenvoNor.UniversalConnector.PvmResetKind:Kind</enum:all>)");
            Assert.Equal("(SELECT 0 AS Kind UNION ALL SELECT 1 AS Kind)", all);

            string some = SqlElementExtract.SpecialTagToLiteralValue(
                "<enum:all>ZenvoNor.UniversalConnector.PvmResetKind:Kind:Hw</enum:all>");
            Assert.Equal("SELECT 1 AS Kind", some);
        }

        [Fact]
        public void BadTagsAreRefused()
        {
            Assert.Throws<FormatException>(() => SqlElementExtract.SpecialTagToLiteralValue(
                "<enum:any>No.Such.Type:Job</enum:any>"));
            Assert.Throws<FormatException>(() => SqlElementExtract.SpecialTagToLiteralValue(
                "<enum:all>ZenvoNor.UniversalConnector.PvmResetKind:Kind:Hw,Job</enum:all>"));
        }
    }
}
