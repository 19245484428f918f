using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Xunit;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM.Kvm;
using ZenvoNor.Provider.VM.Kvm.Libvirt;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using M = ZenvoNor.Model;

namespace ZenvoNor.Tests.Kvm
{
    /// <summary>
    /// The KVM host of these tests: Debian's libvirtd on 127.0.0.1 (TCP, no auth, no hypervisor
    /// drivers loaded), which serves libvirt's test driver to a qemu+tcp URI that names it
    /// (?name=test:///default). Its one domain "test" is running.
    /// </summary>
    public class LibvirtDaemon : IDisposable
    {
        public readonly int Port;
        private readonly Process daemon;
        private readonly string dir;

        public LibvirtDaemon()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            dir = Path.Combine(Path.GetTempPath(), "zn-libvirtd-" + Port);
            Directory.CreateDirectory(Path.Combine(dir, "drivers"));
            File.WriteAllText(Path.Combine(dir, "libvirtd.conf"),
                "listen_tls = 0\nlisten_tcp = 1\nauth_tcp = \"none\"\nlisten_addr = \"127.0.0.1\"\n" +
                "tcp_port = \"" + Port + "\"\nunix_sock_dir = \"" + dir + "\"\n");
            var start = new ProcessStartInfo(File.Exists("/usr/sbin/libvirtd") ? "/usr/sbin/libvirtd" : "libvirtd",
                "--listen -f " + Path.Combine(dir, "libvirtd.conf") + " -p " + Path.Combine(dir, "libvirtd.pid"));
            start.UseShellExecute = false;
            start.EnvironmentVariables["LIBVIRT_DRIVER_DIR"] = Path.Combine(dir, "drivers");
            daemon = Process.Start(start);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var c = new TcpClient()) { c.Connect(IPAddress.Loopback, Port); return; }
                }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException("libvirtd did not start listening on " + Port);
        }

        public Uri Url
        {
            get { return new Uri("qemu+tcp://127.0.0.1:" + Port + "/system?name=test:///default"); }
        }

        public void Dispose()
        {
            if (!daemon.HasExited) daemon.Kill();
            daemon.WaitForExit();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    // The power-off job as the service runs it: the KVM provider's factory makes it for a VM the
    // CMDB relates to its KVM host manager; the job finds the host in the CMDB, connects to it
    // through the manager's URL, reads the domain's state, powers it off and writes the new state
    // to the CMDB. libvirt keeps the test driver's state while a connection to it is open, so each
    // test holds one. A suspended domain is refused (libvirt's paused state reads as Suspend).
    public class KvmPowerOffJobTests : IClassFixture<LibvirtDaemon>, IDisposable
    {
        private static readonly Guid TestDomainUuid = new Guid("6695eb01-f6a4-8304-79aa-97f2502e193f");
        private readonly VirConnectPtr conn;
        private readonly M.Manager manager = new M.Manager();
        private readonly M.Machine vm = new M.Machine();

        public KvmPowerOffJobTests(LibvirtDaemon host)
        {
            conn = LibvirtWrapperBase.virConnectOpen(System.Text.Encoding.UTF8.GetBytes(host.Url.AbsoluteUri + "\0"));
            Assert.False(conn.IsInvalid);
            ZenvoNor.ConfigurationManagement.Cmdb.Default.Initialize();
            manager.Identifier = Guid.NewGuid();
            manager.Type = ManagerType.VMServer;
            manager.HostName = "127.0.0.1";
            manager.Url = host.Url;
            vm.Name = "test";
            vm.Uuid = TestDomainUuid;
            vm.Type = MachineType.VM | MachineType.KvmVirtualMachine;
            vm.PowerStatus = PowerStatus.On;
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.Manager>().Create(manager);
                tx.GetDao<Dao.Machine>().Create(vm);
                tx.GetDao<Dao.Machine>().Connect(manager, vm, vm.Uuid.ToString());
                tx.Commit();
            }
        }

        [Fact]
        public void PowerOffStopsTheDomainAndRecordsItInTheCmdb()
        {
            Assert.Equal(VirDomainState.VIR_DOMAIN_RUNNING, DomainState());

            IPowerOff job = new KvmProvider().PowerOff(manager, vm);
            job.Invoke();

            Assert.Null(job.Exception);
            Assert.Equal(VirDomainState.VIR_DOMAIN_SHUTOFF, DomainState());
            M.Machine stored = Stored();
            Assert.Equal(PowerStatus.Off, stored.PowerStatus);
            Assert.Equal(OperatingSystemStatus.Off, stored.OperatingSystemStatus);
        }

        [Fact]
        public void PowerOffRefusesASuspendedDomainAndLeavesItAndTheCmdbAsTheyAre()
        {
            Assert.Equal(0, LibvirtWrapperBase.virDomainSuspend(Domain()));

            IPowerOff job = new KvmProvider().PowerOff(manager, vm);
            job.Invoke();

            Assert.IsType<InvalidStateException>(job.Exception);
            Assert.Equal(VirDomainState.VIR_DOMAIN_PAUSED, DomainState());
            Assert.Equal(PowerStatus.On, Stored().PowerStatus);
        }

        public void Dispose()
        {
            // The provider keeps its connection to the host, so the domain is put back running.
            VirDomainState state = DomainState();
            if (state == VirDomainState.VIR_DOMAIN_PAUSED) LibvirtWrapperBase.virDomainResume(Domain());
            if (state == VirDomainState.VIR_DOMAIN_SHUTOFF) LibvirtWrapperBase.virDomainCreate(Domain());
            LibvirtWrapperBase.virConnectClose(conn);
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                tx.GetDao<Dao.ManagerRelation>().DeleteRelated(vm.Identifier);
                tx.GetDao<Dao.Machine>().Delete(vm);
                tx.GetDao<Dao.Manager>().Delete(manager);
                tx.Commit();
            }
        }

        private M.Machine Stored()
        {
            using (Transaction tx = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                return tx.GetDao<Dao.Machine>().Read(vm.Identifier);
            }
        }

        private VirDomainPtr Domain()
        {
            return LibvirtWrapperBase.virDomainLookupByName(conn, System.Text.Encoding.UTF8.GetBytes("test\0"));
        }

        private VirDomainState DomainState()
        {
            VirDomainPtr dom = Domain();
            var info = new VirDomainInfo();
            Assert.Equal(0, LibvirtWrapperBase.virDomainGetInfo(dom, info));
            dom.Free();
            return info.state;
        }
    }
}
