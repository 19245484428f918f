using System;
using System.IO;
using System.ServiceModel;
using Xunit;
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferConnector;
using ZenvoNor.FileTransferService;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.FileTransfer
{
    // Upload and download requests reach the connector's data service (FileTransferData) and are
    // checked against the transfer registered under their ticket (FileTransferInfo).
    public class FileTransferRequestTests : IDisposable
    {
        private readonly string folder;
        private readonly FileTransferInfo info;

        public FileTransferRequestTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "ft-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var context = new FileTransferContext
            {
                Id = Guid.NewGuid().ToString(),
                DirectoryContents = new DirectoryContents { RelativeFilePathList = new[] { "disk.vhd", "list.xml" } },
            };
            info = new FileTransferInfo(context, folder);
            FileTransferInfo.Add(info);
        }

        public void Dispose()
        {
            FileTransferInfo removed;
            FileTransferInfo.Remove(info.Context.Id, out removed);
            Directory.Delete(folder, true);
        }

        private UploadResponse Upload(string ticket, string name, string text)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(text);
            return new FileTransferData().UploadFile(new UploadRequest
            {
                Id = ticket, FileName = name, Size = body.Length, File = new MemoryStream(body),
            });
        }

        [Fact]
        public void AListedFileIsWrittenIntoTheTransferFolderAndReported()
        {
            FileTransferFragment completed = null;
            info.OnTransferCompleted += (o, e) => completed = e.Fragment;

            var response = Upload(info.Context.Id, "disk.vhd", "0123456789");

            Assert.Equal(10, response.Size);
            Assert.Equal("0123456789", File.ReadAllText(Path.Combine(folder, "disk.vhd")));
            Assert.NotNull(completed);
            Assert.True(completed.IsCompleted);
            Assert.Null(completed.ErrorMessage);
        }

        [Fact]
        public void UploadsOutsideTheListOrTheFolderOrForAnUnknownTicketAreRefused()
        {
            Assert.Throws<FaultException<ArgumentException>>(() => Upload(info.Context.Id, "other.bin", "x"));
            Assert.Throws<FaultException<ArgumentException>>(() => Upload(info.Context.Id, " ", "x"));
            Assert.Throws<FaultException<ArgumentException>>(() => Upload("no-such-ticket", "disk.vhd", "x"));
            // Without a list any name is taken, but it must stay inside the transfer's folder.
            info.Context.DirectoryContents.RelativeFilePathList = null;
            Assert.Throws<FaultException<ArgumentException>>(() => Upload(info.Context.Id, Path.Combine("..", "escape.txt"), "x"));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(folder), "escape.txt")));
        }

        [Fact]
        public void ACancelledTransferStopsTheUploadAndTellsTheFailure()
        {
            FileTransferFragment failed = null;
            info.OnTransferFailed += (o, e) => failed = e.Fragment;
            new FileTransferCtrl().CancelRequest(info.Context.Id);

            Assert.Throws<FaultException<FileTransferException>>(() => Upload(info.Context.Id, "disk.vhd", "0123456789"));
            Assert.True(info.IsCanceled);
            Assert.Equal("Canceled", failed.ErrorMessage);
            Assert.Throws<FaultException<ArgumentException>>(() => new FileTransferCtrl().CancelRequest("no-such-ticket"));
        }

        [Fact]
        public void ADownloadStreamsAListedFileAndRefusesOthers()
        {
            File.WriteAllText(Path.Combine(folder, "list.xml"), "<list/>");
            File.WriteAllText(Path.Combine(folder, "secret.txt"), "no");
            var data = new FileTransferData();

            var response = data.DownloadFile(new DownloadRequest { Id = info.Context.Id, FileName = "list.xml" });
            using (var reader = new StreamReader(response.File))
                Assert.Equal("<list/>", reader.ReadToEnd());
            Assert.Equal(7, response.Size);
            Assert.Equal(100L * 1048576L, response.LowerBoundSize);

            Assert.Throws<FaultException<ArgumentException>>(() => data.DownloadFile(new DownloadRequest { Id = info.Context.Id, FileName = "secret.txt" }));
            Assert.Throws<FaultException<FileTransferException>>(() => data.DownloadFile(new DownloadRequest { Id = info.Context.Id, FileName = "disk.vhd" }));
        }
    }
}
