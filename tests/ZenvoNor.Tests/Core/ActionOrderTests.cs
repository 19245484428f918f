using System.Globalization;
using System.Linq;
using Xunit;
using ZenvoNor.Core;

namespace ZenvoNor.Tests.Core
{
    // The designer lists the actions a target allows by the constraints of their descriptions.
    public class ActionOrderTests
    {
        [Fact]
        public void ActionsAreListedByTheConstraintsOfTheirDescriptions()
        {
            var listed = ActionOrder.Actions(DescriptionAttribute.Constraint.VMS, new CultureInfo("en")).ToArray();
            string[] vmServerActions = listed.Select(pair => pair.Key).ToArray();

            Assert.Contains("ApplyOptimizedPlacementRule", vmServerActions);
            Assert.DoesNotContain("AcpiShutdownMachine", vmServerActions);
            // in the culture asked for, each action once (the culture was ignored: one pair a language)
            Assert.Equal(vmServerActions.Distinct().Count(), vmServerActions.Length);
            Assert.All(listed, pair => Assert.Equal("en", pair.Value.CultureName));
        }
    }
}
