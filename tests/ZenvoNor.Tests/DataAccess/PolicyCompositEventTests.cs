using Xunit;
using ZenvoNor;
using M = ZenvoNor.Model;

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
    }
}
