using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.UniversalConnector
{
    /// <summary>
    /// Replies of the connector that the web console's model, host and policy settings read, through 053's server in a
    /// ServiceHost on 127.0.0.1 and 001's client, logged on as admin/admin.
    /// </summary>
    public class ConsoleSettingsReplyTests
    {
        // The built-in zones with their display texts, then TimeZone.xml's UTC, whose code is the default time zone's.
        [Fact]
        public void TheTimeZoneListHoldsTheBuiltInZonesAndTheConfFoldersUtc()
        {
            TimeZoneInformation[] zones = null;
            ConnectorContractTests.WithAdmin(client => zones = client.EnumerateTimeZones());

            Assert.Equal("(UTC+09:00) Osaka, Sapporo, Tokyo", zones.Single(z => z.TimeZoneCode == 235).Display);
            TimeZoneInformation utc = zones.Last();
            Assert.Equal("UTC", utc.TimeZoneName);
            Assert.Equal("301", utc.TimeZoneCode.ToString());
        }

        // The console asks for a general group's own machine profile: none set, an empty one named after the group.
        [Fact]
        public void AGeneralGroupsMachineProfileIsEmptyWhereNoneIsSet()
        {
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            M.ServerGroup category = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "cat-" + name, Type = ServerGroupType.Category };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(category);
            M.ServerGroup general = new M.ServerGroup { Identifier = Guid.NewGuid(), Name = "grp-" + name, Type = ServerGroupType.General, ParentGroupId = category.Identifier };
            ZenvoNor.DataAccess.ServerGroup.CreateServerGroup(general);

            M.MachineProfile profile = null;
            try
            {
                ConnectorContractTests.WithAdmin(client => profile = client.GetMachineProfile(ElementType.ServerGroup, general.Identifier, Guid.Empty));
            }
            finally
            {
                ConnectorContractTests.DeleteGroupTree(category.Identifier);
            }

            Assert.Equal("grp-" + name, profile.ComputerSystemProfile.SourceName);
            Assert.Empty(profile.NetworkProfiles);
        }

        // A policy whose action takes a parameter naming a model of the event's target (Modelobject): the reply
        // reaches the client.
        [Fact]
        public void APolicysSettingsAndActionsReachTheClient()
        {
            string name = "pol-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ZenvoNor.DataAccess.Policy.Create(new M.Policy { Name = name, Type = PolicyType.LogicalGroup });
            M.Policy policy = ZenvoNor.DataAccess.Policy.GetPolicy(name);
            ZenvoNor.DataAccess.PolicyActionOrder order = new ZenvoNor.DataAccess.PolicyActionOrder();
            order.PolicyAction = new M.PolicyAction { Action = "Notify", Type = PolicyActionType.ActionSequence, Description = "notify" };
            order.Parameters.Add(new M.PolicyParameters { ParameterIndex = 0, Type = PolicyParametersType.Modelobject, Parameter = "Group", Description = "TargetGroup" });
            ZenvoNor.DataAccess.Policy.CreateOrder(policy, new M.PolicySetting { ProviderId = "Test", EventId = "E1", Description = "event E1" }, new[] { order });

            Dictionary<M.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> orders = null;
            ConnectorContractTests.WithAdmin(client => orders = client.GetPolicyActionOrder(policy.Identifier));

            KeyValuePair<M.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> setting = Assert.Single(orders);
            Assert.Equal("E1", setting.Key.EventId);
            Assert.Equal(PolicyParametersType.Modelobject, Assert.Single(Assert.Single(setting.Value).Parameters).Type);
        }

        // The console's policy add from the standard template (PolicyAddAction): the policy is made with the template's
        // event setting (the template held none, which the reader can't take, and no policy was made).
        [Fact]
        public void APolicyIsMadeFromTheStandardTemplate()
        {
            string name = "std-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Dictionary<M.PolicySetting, ZenvoNor.DataAccess.PolicyActionOrder[]> orders = null;
            ConnectorContractTests.WithAdmin(client => client.CreatePolicy(new M.Policy { Name = name, Type = PolicyType.LogicalGroup }, "Standard Policy"));
            M.Policy policy = ZenvoNor.DataAccess.Policy.GetPolicy(name);
            ConnectorContractTests.WithAdmin(client => orders = client.GetPolicyActionOrder(policy.Identifier));

            Assert.NotEmpty(orders);
        }

        // The operating log (OperatingLogAction's search, EnumerateLogHistory) finds the connector's lines by their
        // account, the lines typed as the console shows their account and address (they carried none, typed as
        // another version's UserOperation).
        [Fact]
        public void TheConnectorsLogLinesAreFoundByTheirAccount()
        {
            M.ManagementLogHistory[] lines = null;
            ConnectorContractTests.WithAdmin(client => { });
            ZenvoNor.DataAccess.ManagementLog.ManagementLogQueueWorkerThread(100000);
            ConnectorContractTests.WithAdmin(client =>
            {
                var search = new Dictionary<string, string> { { "TargetInformation", "admin" }, { "TargetIPAddress", "" }, { "SearchKey", "" },
                    { "UserEvent", "ON" }, { "PolicyEvent", "ON" }, { "SystemEvent", "ON" } };
                lines = client.EnumerateLogHistory(Guid.Empty, DateTime.MaxValue, -1, EventHistoryLevel.Normal, search).ToArray();
            });

            Assert.NotEmpty(lines);
            Assert.All(lines, l => Assert.Equal("admin", l.TargetInformation));
            Assert.Contains(lines, l => l.EventType == EventHistoryNumberType.UniversalConnectorEvent && l.Message.StartsWith("LogOn"));
        }
    }
}
