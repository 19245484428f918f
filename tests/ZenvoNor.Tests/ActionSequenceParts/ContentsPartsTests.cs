using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZenvoNor.ActionSequence.Parts;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.ActionSequenceParts
{
    // 022 ZipContents and UnzipContents run as the sequence engine runs a part: parameters set
    // with SetPartsParameter, then Invoke.
    public class ContentsPartsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "zn-zip-" + Guid.NewGuid().ToString("N"));

        public ContentsPartsTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "in", "sub"));
            File.WriteAllText(Path.Combine(folder, "in", "sub", "a.txt"), "alpha");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static Dictionary<string, object> Params(DirectoryContents input, DirectoryContents output)
        {
            return new Dictionary<string, object> { { ZipContents.INPUT, input }, { ZipContents.OUTPUT, output } };
        }

        [Fact]
        public void ZipThenUnzipGivesBackTheFiles()
        {
            var zip = new ZipContents();
            zip.SetPartsParameter("job-zip", 1, Params(
                new DirectoryContents { BaseFullPath = Path.Combine(folder, "in"), RelativeFilePathList = new[] { Path.Combine("sub", "a.txt") } },
                new DirectoryContents { BaseFullPath = folder, RelativeFilePathList = new[] { "c.zip" } }));
            zip.Invoke();

            Assert.True(File.Exists(Path.Combine(folder, "c.zip")));

            var unzip = new UnzipContents();
            var output = new DirectoryContents { BaseFullPath = Path.Combine(folder, "out"), RelativeFilePathList = new string[0] };
            Directory.CreateDirectory(output.BaseFullPath);
            unzip.SetPartsParameter("job-unzip", 1, Params(
                new DirectoryContents { BaseFullPath = folder, RelativeFilePathList = new[] { "c.zip" } }, output));
            unzip.Invoke();

            // Entries are extracted by their name alone, and the output lists them.
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(folder, "out", "a.txt")));
            Assert.Equal(new[] { "a.txt" }, output.RelativeFilePathList);
        }

        [Fact]
        public void ZipRefusesToOverwriteAnArchive()
        {
            File.WriteAllText(Path.Combine(folder, "c.zip"), "old");
            var zip = new ZipContents();
            zip.SetPartsParameter("job-zip", 1, Params(
                new DirectoryContents { BaseFullPath = Path.Combine(folder, "in"), RelativeFilePathList = new[] { Path.Combine("sub", "a.txt") } },
                new DirectoryContents { BaseFullPath = folder, RelativeFilePathList = new[] { "c.zip" } }));

            Assert.ThrowsAny<ArgumentException>(() => zip.Invoke());
            Assert.Equal("old", File.ReadAllText(Path.Combine(folder, "c.zip")));
        }
    }
}
