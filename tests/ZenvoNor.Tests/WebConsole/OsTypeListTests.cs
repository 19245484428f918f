using System.Linq;
using WebConsole.Web.Util;
using Xunit;

namespace ZenvoNor.Tests.WebConsole
{
    // The console's OS lists (061 HostProfileUtility: the host profile form, as a group's host profile tab and the new-group
    // form) offer each OS type once, the group's own selected: Enum.GetValues gave every alias of other versions and
    // All (every bit), which matched each OS and was selected for every OS.
    public class OsTypeListTests
    {
        [Fact]
        public void EachOsTypeIsOfferedOnceAndTheGroupsOwnIsSelected()
        {
            var items = HostProfileUtility.initOSTypeComboxinResourceView(OperatingSystemType.Linux).menuitems;

            Assert.Equal(new[] { "WindowsServer", "Linux", "WindowsClient" }, items.Select(e => e.action).ToArray());
            Assert.Equal("Linux", items.Single(e => e.selected).action);
        }
    }
}
