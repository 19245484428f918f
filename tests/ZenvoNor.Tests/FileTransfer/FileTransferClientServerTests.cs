using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using ZenvoNor.FileTransfer;
using ZenvoNor.FileTransferConnector;
using ZenvoNor.FileTransferService;
using ZenvoNor.Gui.FileTransferClient;
using ZenvoNor.Model;

namespace ZenvoNor.Tests.FileTransfer
{
    // A transfer as the client and the service make it: 015's FileTransferServer opens its two hosts with
    // the endpoints of PvmService's App.config, a job registers the transfer under its ticket
    // (FileTransferInfo) and makes it ready, and 014's client (ApiService with ApiServiceCallback, with
    // FileTransferClient's App.config) connects, takes the context, waits for ready, uploads and completes.
    // Server and client run in AppDomains of their own (each reads its program's config, ports moved to
    // free ones), and the WCF work on a thread of its own.
    public class FileTransferClientServerTests
    {
        public class Server : MarshalByRefObject
        {
            public bool Start() { return FileTransferServer.Start(); }
            public void Stop() { FileTransferServer.Stop(); }

            public void Register(string ticket, string folder)
            {
                var context = new FileTransferContext { Id = ticket, DirectoryContents = new DirectoryContents { RelativeFilePathList = new[] { "disk.vhd" } } };
                FileTransferInfo.Add(new FileTransferInfo(context, folder));
            }

            public void Ready(string ticket) { Find(ticket).TransferReady(); }
            public bool IsCompleted(string ticket) { return Find(ticket).IsCompleted; }

            static FileTransferInfo Find(string ticket)
            {
                FileTransferInfo info;
                FileTransferInfo.Find(ticket, out info);
                return info;
            }
        }

        public class Client : MarshalByRefObject, IEndpoint
        {
            IApiService service;
            IApiServiceCallback callback;

            public string RemoteHostOrIp { get { return "127.0.0.1"; } }

            public void Connect(string ticket) { service = ServiceFactory.Create<ApiService, ApiServiceCallback>(ticket, this, out callback); }
            public string WaitForContext() { return service.WaitForFileTransferContext(5).Id; }
            public string WaitForReady() { return callback.WaitForReady(5).Id; }

            public long Upload(string name, string text)
            {
                var body = System.Text.Encoding.ASCII.GetBytes(text);
                return service.UploadFile(new UploadRequest { Id = service.Ticket, FileName = name, Size = body.Length, File = new MemoryStream(body) }).Size;
            }

            public void Complete() { service.Completed(); service.Disconnect(); }
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static AppDomain Domain(string name, string appConfig, int ctrlPort, int dataPort)
        {
            string config = Path.GetTempFileName();
            File.WriteAllText(config, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appConfig))
                .Replace(":26103/", ":" + ctrlPort + "/").Replace(":26104/", ":" + dataPort + "/"));
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            return AppDomain.CreateDomain(name, null, setup);
        }

        [Fact]
        public void TheClientUploadsAFileIntoTheTransferAndCompletesIt()
        {
            int ctrlPort = FreePort(), dataPort = FreePort();
            string ticket = Guid.NewGuid().ToString();
            string folder = Path.Combine(Path.GetTempPath(), "ft-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var server = (Server)Domain("FileTransferServer", "../../../../build/PvmService/App.config", ctrlPort, dataPort)
                .CreateInstanceAndUnwrap(typeof(Server).Assembly.FullName, typeof(Server).FullName);
            var client = (Client)Domain("FileTransferClient", "../../../../build/FileTransferClient/App.config", ctrlPort, dataPort)
                .CreateInstanceAndUnwrap(typeof(Client).Assembly.FullName, typeof(Client).FullName);

            string context = null, ready = null;
            long size = 0;
            bool started = false, completed = false;
            Exception failure = null;
            var worker = new Thread(() =>
            {
                try
                {
                    started = server.Start();
                    try
                    {
                        server.Register(ticket, folder);
                        client.Connect(ticket);
                        context = client.WaitForContext();
                        server.Ready(ticket);
                        ready = client.WaitForReady();
                        size = client.Upload("disk.vhd", "0123456789");
                        client.Complete();
                        completed = server.IsCompleted(ticket);
                    }
                    finally
                    {
                        server.Stop();
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            worker.Start();
            worker.Join();

            try
            {
                Assert.Null(failure);
                Assert.True(started);
                Assert.Equal(ticket, context);
                Assert.Equal(ticket, ready);
                Assert.Equal(10, size);
                Assert.Equal("0123456789", File.ReadAllText(Path.Combine(folder, "disk.vhd")));
                Assert.True(completed);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
