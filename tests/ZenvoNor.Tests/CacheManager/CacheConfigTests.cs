using System;
using Xunit;
using ZenvoNor.Core.CacheManager;
using ZenvoNor.Core.CacheManager.Properties;

namespace ZenvoNor.Tests.CacheManager
{
    // The cache's settings are clamped into their bounds before the managers use them.
    public class CacheConfigTests
    {
        [Fact]
        public void OutOfRangeSettingsAreClampedToTheirBounds()
        {
            Settings settings = new Settings();
            settings["Screenshot_MaxAge"] = TimeSpan.FromSeconds(10);
            settings["Screenshot_MaxCount"] = 500;
            settings["PurgeInterval"] = TimeSpan.FromMinutes(5);
            CacheConfig config = new CacheConfig(settings);

            Assert.Equal(TimeSpan.FromSeconds(30), config.Screenshot_MaxAge);
            Assert.Equal(200, config.Screenshot_MaxCount);
            Assert.Equal(TimeSpan.FromMinutes(5), config.PurgeInterval);
        }
    }
}
