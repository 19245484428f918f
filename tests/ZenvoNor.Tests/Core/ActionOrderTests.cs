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
            string[] vmServerActions = ActionOrder.Actions(DescriptionAttribute.Constraint.VMS, new CultureInfo("en"))
                .Select(pair => pair.Key).ToArray();

            Assert.Contains("ApplyOptimizedPlacementRule", vmServerActions);
            Assert.DoesNotContain("AcpiShutdownMachine", vmServerActions);
        }
    }
}
