using System;
using System.Linq;
using Xunit;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using M = ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Tests.DataAccess
{
    // 008 Policy: a composite event written by ComposeEvent is read back by CheckCompositEvent, the
    // reader the resource event analyzer uses; a count-within-a-time condition ("InFixTime") parses.
    public class PolicyCompositEventTests
    {
        [Fact]
        public void ACountWithinATimeConditionIsReadBack()
        {
            var a = new M.PolicySettingCollection { new M.PolicySetting { ProviderId = "P", EventId = "E1" } };
            var b = new M.PolicySettingCollection { new M.PolicySetting { ProviderId = "P", EventId = "E2" } };
            var parameters = ZenvoNor.DataAccess.Policy.ComposeEvent(a, b, PolicyEventCompositType.InFixTime, 60, 3);

            var info = ZenvoNor.DataAccess.Policy.CheckCompositEvent(a[0], parameters);

            Assert.Equal(PolicyEventCompositType.InFixTime, info.compositType);
            Assert.Single(info.compoundEvents);
        }

        // UpdateOrder keeps the stored actions that the order names again and deletes the ones it leaves out (it deleted
        // every stored action).
        [Fact]
        public void AnUpdatedOrderKeepsTheActionsItNamesAndDeletesTheRest()
        {
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            var policy = new M.Policy { Name = "po-" + Guid.NewGuid().ToString("N").Substring(0, 8) };
            ZenvoNor.DataAccess.Policy.Create(policy);
            policy = ZenvoNor.DataAccess.Policy.GetPolicy(policy.Name);
            Func<string, ZenvoNor.DataAccess.PolicyActionOrder> order = name => new ZenvoNor.DataAccess.PolicyActionOrder
            {
                PolicyAction = new M.PolicyAction { Action = "ResetResult", Description = name, Type = PolicyActionType.ActionSequence },
                Parameters = new M.PolicyParametersCollection { new M.PolicyParameters { Parameter = name } },
            };
            ZenvoNor.DataAccess.Policy.CreateOrder(policy, new M.PolicySetting { ProviderId = "P", EventId = policy.Name }, new[] { order("kept"), order("dropped") });
            var stored = ZenvoNor.DataAccess.Policy.EnumerateOrder(policy).Single();
            ZenvoNor.DataAccess.Policy.UpdateOrder(stored.Key, stored.Value.Where(o => o.PolicyAction.Description == "kept").ToArray());

            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var actions = tx.GetDao<Dao.PolicyAction>().Enumerate(stored.Key).ToList();
                Assert.Equal(stored.Value.Single(o => o.PolicyAction.Description == "kept").PolicyAction.Identifier, actions.Single().Identifier);
            }
            ZenvoNor.DataAccess.Policy.DeleteOrder(stored.Key, null);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Policy>().Delete(policy);
                tx.Commit();
            }
        }
    }
}
