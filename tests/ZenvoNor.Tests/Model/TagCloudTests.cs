using System.Linq;
using Xunit;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.Model
{
    // A tag cloud (051 TagCloud) ranks its droplets' counts over its level count, a free-tag cloud over one level fewer.
    public class TagCloudTests
    {
        // 95.49: a free-tag cloud ranks the same on every Calculate (each call took a level off the cloud's count).
        [Fact]
        public void AFreeTagCloudRanksTheSameOnEveryCalculate()
        {
            var cloud = new TagCloud(7, TagCloud.SummaryType.FreeTag);
            cloud.AddDroplets(new[] { new TagCloudDroplet("a", ConditionTargetType.MachineName, 1, 1), new TagCloudDroplet("b", ConditionTargetType.MachineName, 100, 100) });

            long[] first = cloud.Calculate().Select(d => d.Popularity).ToArray();
            long[] second = cloud.Calculate().Select(d => d.Popularity).ToArray();

            Assert.Equal(new long[] { 0, 5 }, first);
            Assert.Equal(first, second);
        }
    }
}
