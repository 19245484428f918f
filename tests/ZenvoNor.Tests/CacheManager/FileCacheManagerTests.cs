using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenvoNor.Core.CacheManager;

namespace ZenvoNor.Tests.CacheManager
{
    // The console thumbnails are cached as encrypted files, one per machine and size.
    public class FileCacheManagerTests
    {
        [Fact]
        public void ValueIsStoredEncryptedReadBackAndRemovedWithItsFile()
        {
            string root = Path.Combine(Path.GetTempPath(), "cachetest-" + Guid.NewGuid().ToString("N"));
            var manager = new FileCacheManager<ScreenshotCacheKey>("screen", TimeSpan.FromMinutes(3), 50, NullLogger.Instance, root, true);
            manager.Enable = true;
            try
            {
                Guid vm = Guid.NewGuid();
                byte[] image = System.Text.Encoding.ASCII.GetBytes("thumbnail-bytes-of-vm");
                manager.Get(new ScreenshotCacheKey(vm, 160, 120)).Value = image;

                string file = Directory.GetFiles(Path.Combine(root, "screen")).Single();
                Assert.NotEqual(image, File.ReadAllBytes(file));
                Assert.Equal(image, manager.Get(new ScreenshotCacheKey(vm, 160, 120)).Value);
                Assert.Null(manager.Get(new ScreenshotCacheKey(vm, 320, 240)).Value);

                manager.RemoveByKey(key => key.Identifier == vm);
                Assert.False(File.Exists(file));
                Assert.Null(manager.Get(new ScreenshotCacheKey(vm, 160, 120)).Value);
            }
            finally
            {
                manager.Clean();
            }
        }
    }
}
