using System;
using Xunit;
using ZenvoNor.OptimalPlacement;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.OptimalPlacement
{
    // The placement's dependency rules as the connector's CreateServerDependency calls them
    // (DependencyUtility against Cmdb.Default and the SQL Server stand-in): a chain a -> b -> c is
    // stored; c -> a, which closes a loop, and a -> a are refused, and the chain stays as it was.
    public class DependencyRuleTests
    {
        [Fact]
        public void ALinkClosingALoopAndASelfLinkAreRefused()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            M.DependencySetting setting = new M.DependencySetting();
            setting.Identifier = Guid.NewGuid();
            setting.Name = "dep-" + setting.Identifier.ToString("N").Substring(0, 8);
            setting.Enabled = DependencyOperationType.Startup;
            DependencyUtility.CreateDependencySetting(setting);
            try
            {
                Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
                DependencyUtility.CreateServerDependency(new[] { Link(setting, a, b), Link(setting, b, c) });

                ArgumentException loop = Assert.Throws<ArgumentException>(
                    () => DependencyUtility.CreateServerDependency(new[] { Link(setting, c, a) }));
                Assert.Contains("- -> -", loop.Message);
                Assert.Throws<ArgumentException>(
                    () => DependencyUtility.CreateServerDependency(new[] { Link(setting, a, a) }));

                // A link that extends the chain without a loop is still accepted.
                DependencyUtility.CreateServerDependency(new[] { Link(setting, c, Guid.NewGuid()) });
            }
            finally
            {
                DependencyUtility.DeleteDependencySetting(new[] { setting.Identifier });
            }
        }

        private static M.ServerDependency Link(M.DependencySetting setting, Guid source, Guid destination)
        {
            M.ServerDependency link = new M.ServerDependency();
            link.Identifier = Guid.NewGuid();
            link.DependencySettingId = setting.Identifier;
            link.SourceId = source;
            link.DestinationId = destination;
            return link;
        }
    }
}
