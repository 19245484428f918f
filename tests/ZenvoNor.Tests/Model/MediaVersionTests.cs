using System;
using Xunit;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.Model
{
    // License registration (007 Dao.License) reads the two minimum media versions from the CMDB row
    // and checks a key's version against the one its edition bits select.
    public class MediaVersionTests
    {
        [Fact]
        public void EditionBitsSelectTheMinimumVersionTheKeyIsCheckedAgainst()
        {
            var media = new MediaVersion("3.2", "4.5");

            Assert.Equal("4.5", media.GetMediaVersion(EditionLicense.VpccStandard).ToString(2));
            Assert.Equal("4.5", media.GetMediaVersion(EditionLicense.Enterprise | EditionLicense.VpccStarter).ToString(2));
            Assert.Equal("3.2", media.GetMediaVersion(EditionLicense.Enterprise).ToString(2));
            Assert.Equal("3.2", media.GetMediaVersion(EditionLicense.None).ToString(2));
        }

        [Fact]
        public void AnUnreadableVersionInTheRowFallsBackToBothDefaults()
        {
            var media = new MediaVersion("9.9", "not-a-version");

            Assert.Equal(new Version("3.1"), media.TALTANOR);
            Assert.Equal(new Version("4.3"), media.VPCC);
        }
    }
}
